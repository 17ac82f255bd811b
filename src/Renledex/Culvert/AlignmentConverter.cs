/*
 * Builds a margin that shifts an element so the chosen horizontal and vertical alignment lands on
 * its origin. The first two bound values are read as doubles and turned into negated offsets. If
 * the third value is a RotateTransform of plus or minus 90 degrees, the offsets are swapped. The
 * result is returned as the Thickness's left and top.
 */
using System;
using System.Globalization;

using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Renledex.Culvert
{
    public class AlignmentConverter : IMultiValueConverter
    {
        private HorizontalAlignment _horizontal;
        private VerticalAlignment _vertical;

        public AlignmentConverter(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            _horizontal = horizontalAlignment;
            _vertical = verticalAlignment;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double xOffset;
            double yOffset;

            // If either input is unset, the result is UnsetValue, so the target keeps its default
            // and the double casts are not attempted.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }
            else
            {
                xOffset = (double)values[0];
                yOffset = (double)values[1];
            }

            // An input of 40 gives 0 for Left, -20 for Center and -40 for Right. Stretch matches
            // no case, so the raw value is kept.
            switch (_horizontal)
            {
                case HorizontalAlignment.Left:
                    xOffset = 0;
                    break;
                case HorizontalAlignment.Center:
                    xOffset = -xOffset / 2;
                    break;
                case HorizontalAlignment.Right:
                    xOffset = -xOffset;
                    break;
            }

            switch (_vertical)
            {
                case VerticalAlignment.Top:
                    yOffset = 0;
                    break;
                case VerticalAlignment.Bottom:
                    yOffset = -yOffset;
                    break;
                case VerticalAlignment.Center:
                    yOffset = -yOffset / 2;
                    break;
            }

            // Only an absolute angle of exactly 90 swaps the offsets. For example, Right/Top with
            // 40 and 20 gives (-40, 0), which becomes (0, -40) under the rotation.
            if (values[2] is RotateTransform && Math.Abs((values[2] as RotateTransform).Angle) == 90)
            {
                // we swap the x and y offsets when we apply the rotation transform.
                double temp = xOffset;
                xOffset = yOffset;
                yOffset = temp;
            }

            return new Thickness(xOffset, yOffset, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
