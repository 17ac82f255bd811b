using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public partial class Int1And2ToBoolNegConverter : IValueConverter
    {

        /// <summary>
        /// One-way binding only; writing back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("Not Implemented");
        }
    }
}
