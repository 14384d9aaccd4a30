/*
 * WPF value converters that hand their work to ParameterText. ParameterConverter parses text as
 * the type given at construction and formats values back. TimeToLongConverter does the same for
 * tick counts. Text is always handled in invariant culture, whatever culture the binding passes.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Quarovan.WPFLib.Common.PhotoMovie;

namespace Quarovan.WPFLib.Converters
{
    /// <summary>
    /// 型で決まるパラメータ文字列のコンバータ（Convert: 文字列→値、ConvertBack: 値→文字列）
    /// </summary>
    public class ParameterConverter : IValueConverter
    {
        private readonly Type _type;

        public ParameterConverter(Type type)
        {
            _type = type;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value throws InvalidCastException at the cast.
            return ParameterText.Parse(_type, (string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ParameterText.Format(value);
        }
    }

    /// <summary>
    /// 時間（100ns単位の整数 または "hh:mm:ss.fffffff"）とlongのコンバータ
    /// </summary>
    public class TimeToLongConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ParameterText.ParseTime((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ParameterText.FormatTime((long)value);
        }
    }
}
