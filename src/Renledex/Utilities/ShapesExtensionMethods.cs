/*
 * Gives a WPF Line the axis-aligned rectangle spanned by its two endpoints.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;

namespace Renledex.Utilities
{
    public static class ShapesExtensionMethods
    {
        /// <summary>
        /// Get Line Boundary
        /// </summary>
        /// <returns>Boundary rectangle</returns>
        public static Rect Bounds(this Line self)
        {
            // The extreme starting values are always replaced by the first Max and Min calls, so
            // the result depends only on the endpoints. For example, X1=5, X2=2, Y1=1, Y2=4 gives
            // Rect(2, 1, 3, 3). A horizontal or vertical line gets zero height or zero width.
            double maxX = Double.MinValue;
            double maxY = Double.MinValue;
            double minX = Double.MaxValue;
            double minY = Double.MaxValue;

            maxX = Math.Max(maxX, self.X1);
            maxX = Math.Max(maxX, self.X2);
            minX = Math.Min(minX, self.X1);
            minX = Math.Min(minX, self.X2);
            maxY = Math.Max(maxY, self.Y1);
            maxY = Math.Max(maxY, self.Y2);
            minY = Math.Min(minY, self.Y1);
            minY = Math.Min(minY, self.Y2);
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }
    }
}
