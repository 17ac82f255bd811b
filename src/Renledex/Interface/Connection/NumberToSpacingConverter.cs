using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Renledex.Interface.Connection
{
    /// <summary>
    /// Rebar Converter between number of bars to spacing (common spacing only)
    /// </summary>
    public class NumberToSpacingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double d = (double)value;

            // Spacing is 12 divided by the bar count, e.g. 4 bars give 3.0; 0 bars give positive
            // infinity.
            return (12.0 / d);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The same reciprocal turns a typed spacing back into a count, e.g. "3" gives 4.
            return (12.0 / Double.Parse((String)value));
        }
    }
}
