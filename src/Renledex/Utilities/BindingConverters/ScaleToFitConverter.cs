/*
 * Builds a uniform ScaleTransform that fits a Path into an available area. The area's width and
 * height come from values[1] and values[2], minus the Path's margins, and are divided by the
 * Path's actual size. The factor DoubleExtensionMethods.Min picks from the two ratios is used on
 * both axes, keeping proportions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Utilities.RangeValidation;

namespace Renledex.Utilities.BindingConverters
{
    public class ScaleToFitConverter: IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var child = values[0] as Path;
            var width = (double)values[1] - child.Margin.Left - child.Margin.Right;
            var height = (double)values[2] - child.Margin.Top - child.Margin.Bottom;
            // Example: a 50-wide, 20-high Path with no margins in a 200 by 100 area gives ratios 4
            // and 5; with Min returning 4, the Path is drawn four times larger.
            var scaleX = width / child.ActualWidth;
            var scaleY = height / child.ActualHeight;
            var scale = DoubleExtensionMethods.Min(scaleX, scaleY);
            return new ScaleTransform(scale, scale);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
