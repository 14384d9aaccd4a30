/*
 * Converts a string to a value of enum T with Enum.Parse, and a T value back to its name; any
 * non-T input gives an empty string.
 */
using System;
using System.Windows.Data;

namespace Quarovan.WPFLib.Common
{
    public class EnumConverter<T> : IValueConverter
    {
        public object ConvertBack(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is T == false){
                return string.Empty;
            }

            return value.ToString();
        }

        public object Convert(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            string val = value as string;

            // Enum.Parse is case-sensitive here and throws on null input or unknown names.
            return Enum.Parse(typeof(T), val); ;
        }
    }
}
