/*
 * Turns a numeric bound value into the parameter divided by that value, so a size given in the
 * parameter gets smaller as the value gets larger.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FilterStudio.TransformInteraction
{
    public class HandleSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter
            , CultureInfo culture)
        {
            var pstr = parameter as string;
            if(pstr != null)
            {
               var p = double.Parse(pstr, System.Globalization.CultureInfo.InvariantCulture);
               var v = (double)value;
               if(v != 0)
               {
                   // With parameter "8" and a value of 2 this returns 4; a zero value or a
                   // non-string parameter returns the value unchanged.
                   return p / v;
               }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
