/*
 * Four IValueConverter classes turn strings into bool, double, long or int values in Convert and
 * turn those values back into strings in ConvertBack. The numeric converters pass the culture to
 * parsing and formatting; the bool converter ignores it and falls back to a default instead of
 * throwing on non-string or non-bool input.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Quarovan.WPFLib.Common
{
    /*****************************************************************
     * <Summary>
     * 真偽値コンバーター
     * </Summary>
     *****************************************************************/
    public class BoolConverter : IValueConverter
    {
        /// <summary>
        /// Used in both directions when the input has the wrong type.
        /// </summary>
        static readonly bool Default = true;

        #region IValueConverter メンバ

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Null or any non-bool input yields "True", the text of Default.
            if (value is bool == false){
                bool defbool = Default;
                return defbool.ToString();
            }
            return ((bool)value).ToString();
        }

        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Non-string input, null included, returns Default; a string that bool.Parse rejects
            // throws FormatException.
            string val = value as string;
            if (val == null)
                return Default;

            return bool.Parse(val);
        }

        #endregion
    }
    /*****************************************************************
     * <Summary>
     * 倍精度浮動小数値コンバーター クラス
     * </Summary>
     *****************************************************************/
    public class DoubleConverter : IValueConverter
    {
        #region IValueConverter メンバ

        public object ConvertBack(object value, Type targetType
            , object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed double and throws on anything else. The output
            // follows the culture: 1.5 formats as "1,5" in a culture that uses a decimal comma.
            return ((double)value).ToString(culture);
        }

        public object Convert(object value, Type targetType
            , object parameter, CultureInfo culture)
        {
            // Non-string input becomes null here, and Double.Parse then throws instead of
            // returning a default.
            string val = value as string;
            return Double.Parse(val, culture);
        }

        #endregion
    }
    /// <summary>
    ///  長整数コンバーター クラス
    /// </summary>
    public class LongConverter : IValueConverter
    {
        #region IValueConverter メンバ

        public object ConvertBack(object value, Type targetType
            , object parameter, CultureInfo culture)
        {
            // Same rules as DoubleConverter: the value must be a boxed long, and the text follows
            // the culture.
            return ((long)value).ToString(culture);
        }

        public object Convert(object value, Type targetType
            , object parameter, CultureInfo culture)
        {
            string val = value as string;

            return long.Parse(val, culture);
        }

        #endregion
    }
    /// <summary>
    ///  整数コンバーター クラス
    /// </summary>
    public class IntConverter : IValueConverter
    {
        #region IValueConverter メンバ

        public object ConvertBack(object value, Type targetType
            , object parameter, CultureInfo culture)
        {
            // The int is unboxed and widened to double before formatting, so 42 becomes "42".
            return ((double)((int)value)).ToString(culture);
        }

        public object Convert(object value, Type targetType
            , object parameter, CultureInfo culture)
        {
            string val = value as string;

            // Non-string input reaches int.Parse as null and throws.
            return int.Parse(val, culture);
        }

        #endregion
    }
}
