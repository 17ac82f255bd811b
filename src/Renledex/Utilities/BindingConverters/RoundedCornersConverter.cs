/*
 * Turns two bound sizes into a uniform CornerRadius equal to half of what
 * DoubleExtensionMethods.Min gives for the height and width.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Renledex.Utilities.RangeValidation;

namespace Renledex.Utilities.BindingConverters
{
    public class RoundedCornersConverter: IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Make sure that all of the values are set to a value and not UnsetValue.
            foreach (object value in values)
            {
                // If any binding is not yet resolved, a zero CornerRadius is returned rather than
                // casting UnsetValue to double, which would throw.
                if (value == DependencyProperty.UnsetValue)
                {
                    return new CornerRadius();
                }
            }

            // values[0] is the height and values[1] the width, both boxed doubles; for a 40 by 100
            // canvas with Min giving 40, every corner gets radius 20.
            double canvasHeight = (double)values[0];
            double canvasWidth = (double)values[1];
            return new CornerRadius(DoubleExtensionMethods.Min(canvasHeight, canvasWidth) / 2);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
