/*
 * Divides the first of two bound doubles by the second for a multi-binding and returns the
 * absolute ratio, capped at 99; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class CapacityRatioConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var ratio = 0.0;

            // Both values must be boxed doubles, since an unboxing cast to double throws for a
            // boxed int; a zero divisor gives the cap of 99 rather than infinity or NaN.
            if (((double) values[1]) != 0.0)
                ratio = ((double) values[0])/((double) values[1]);

            else
                ratio = 99.0;

            // For example, -30/10 gives 3, while 500/2 = 250 is clamped to 99.
            if (Math.Abs(ratio) > 99.0)
                return 99.0;

            return Math.Abs(ratio);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
