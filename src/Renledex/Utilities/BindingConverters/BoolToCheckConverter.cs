/*
 * Turns a nullable boolean binding value into a check mark for true, a cross for false and an
 * empty string for null; converting back throws.
 */
using System;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class BoolToCheckConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing to bool? throws for a boxed value of any other type.
            var b = (bool?) value;

            if (b != null && b == true)
                return "✓";
            else if (b != null && b == false)
                return "✗";

            // Null reaches here because it fails both tests.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
