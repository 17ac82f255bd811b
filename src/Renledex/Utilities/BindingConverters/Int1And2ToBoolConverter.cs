/*
 * Yields true when the bound value is a boxed int equal to 1 or 2 and false for anything else,
 * including null; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public partial class Int1And2ToBoolConverter : IValueConverter
    {
        /// <summary>
        /// True when the value is 1 or 2.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed long or short equal to 1 fails the int check and gives false.
            return (value is int && ((int)value == 1 || (int)value == 2));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Not Implemented");
        }
    }
}
