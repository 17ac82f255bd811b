/*
 * Passes a bound double through the RAD_DEG extension for display and parses edited text back
 * through DEG_RAD, so the two directions use opposite extensions.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class DegreesToRadiansConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a boxed double, including null, shows as null.
            if (!(value is double))
                return null;

            return ((double) value).RAD_DEG();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
                return null;

            double degrees = 0.0;

            // Text that does not parse sets nothing, so the stored angle is kept.
            if (!double.TryParse((string) value, out degrees))
                return DependencyProperty.UnsetValue;

            return degrees.DEG_RAD();
        }
    }
}
