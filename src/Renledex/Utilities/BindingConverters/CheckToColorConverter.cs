/*
 * Colours text by the marks BoolToCheckConverter produces: dark green if it contains a check mark,
 * dark red if it contains a cross, and black otherwise or for non-string input.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Renledex.Utilities.BindingConverters
{
    public class CheckToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var s = value as string;

            if (s == null)
                return Brushes.Black;

            // The check mark is tested first, so text holding both marks is green.
            if (s.Contains("✓"))
                return Brushes.DarkGreen;
            else if (s.Contains("✗"))
                return Brushes.DarkRed;

            return Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
