/*
 * Turns a tick count (100 ns units) into fixed "hh:mm:ss.ff" text for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FilterStudio
{
    /// <summary>
    /// 時間（100ns単位のlong）を "hh:mm:ss.ff" で表示する
    /// </summary>
    public class TimeTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed long, or the unboxing throws. For example, 12,345,000,000
            // ticks is 1234.5 s and shows as 00:20:34.50. hh is only the hours part, so whole days
            // are dropped.
            return TimeSpan.FromTicks((long)value).ToString(@"hh\:mm\:ss\.ff", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so a two-way binding that writes back throws.
            throw new NotImplementedException();
        }
    }
}
