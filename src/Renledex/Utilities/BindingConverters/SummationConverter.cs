/*
 * Adds up any number of bound numbers and returns the total as a string, formatted with the
 * converter parameter when that is a string.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class SummationConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // One unresolved binding makes the whole result null instead of a partial sum.
                if (values[i] == DependencyProperty.UnsetValue)
                {
                    return null;
                }
            }

            var total = 0.0;
            for(var i=0;i<values.Length;i++)
            {
                var val = values[i];

                // Each value must be a boxed int or double; ints are unboxed as int first because
                // unboxing a boxed int straight to double throws.
                total += val is int ? (int)val : (double)val;
            }

            // Example: 2 and 3.5 with parameter F2 give the text 5.50.
            return parameter is string ? total.ToString((string)parameter) : total.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
