using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class AddCheckConverter : IMultiValueConverter
    {
        /// <summary>
        /// If any binding is unset, the parameter is returned with no mark.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            for (var i = 0; i < values.Length; i++)
            {
                // If the value is NOK, return the Parameter string as is.
                if (values[i] == DependencyProperty.UnsetValue)
                    return (string) parameter;
            }

            // Retrieve the target value and reset threshold.
            var targetValue = (double) values[0];
            // values[0] and values[1] must be boxed doubles, or the cast throws
            // InvalidCastException.
            var resetThreshold = (double) values[1];

            // Subsequent values are factors for the reset threshold.
            for (var i = 2; i < values.Count(); i++)
                resetThreshold *= (double) values[i];

            // ✓ when the threshold reaches or exceeds the target, equality included; otherwise ✗.
            // The parameter text follows the mark.
            return (resetThreshold >= targetValue) ? string.Format("✓{0}", (string) parameter) : string.Format("✗{0}", (string) parameter);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
