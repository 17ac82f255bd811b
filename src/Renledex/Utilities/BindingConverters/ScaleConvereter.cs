/*
 * Multiplies a bound number by the scale given as the converter parameter, and divides by it on
 * the way back, so a round trip restores the value.
 */
using System;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class ScaleConvereter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var scale = System.Convert.ToDouble(parameter);
            var val = System.Convert.ToDouble(value);

            return scale * val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With parameter 2, a source value of 5 shows as 10 and an edited 10 is stored as 5.
            var scale = System.Convert.ToDouble(parameter);

            return System.Convert.ToDouble(value) / scale;
        }
    }
}
