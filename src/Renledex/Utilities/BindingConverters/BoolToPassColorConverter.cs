/*
 * Maps a nullable boolean to a brush: green for true, red for false and black for null; converting
 * back throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Renledex.Utilities.BindingConverters
{
    public class BoolToPassColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws if the value is neither null nor a boxed bool.
            var b = (bool?) value;

            if (b != null && b == true)
                return Brushes.Green;
            else if (b != null && b == false)
                return Brushes.Red;

            // Null falls through both tests and gets the neutral black brush.
            return Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
