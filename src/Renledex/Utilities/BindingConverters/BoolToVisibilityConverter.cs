/*
 * Maps a bool to Visible or Collapsed for WPF bindings and back; anything but a boxed true, null
 * included, collapses.
 */
using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public partial class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible maps back to true; Hidden and Collapsed both give false.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
