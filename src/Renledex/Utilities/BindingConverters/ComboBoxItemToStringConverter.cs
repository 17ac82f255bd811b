/*
 * Wraps a bound value in a new ComboBoxItem for a selection binding and reads the item's content
 * back as a string; null passes through unwrapped.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class ComboBoxItemToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hack in for null
            if ((value == null ? 0 : 1) == 0)
                return value;

            return new ComboBoxItem {Content = value};
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Content that is not a string comes back as null.
            return (value as ComboBoxItem).Content as string;
        }
    }
}
