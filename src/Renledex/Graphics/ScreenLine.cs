/*
 * Represents a two-point line segment that also carries a stroke thickness and a colour, set to 1
 * and black by both constructors.
 */
using System.Windows.Media;
using Renledex.Core;
using Renledex.Core.Geometry;

namespace Renledex.Graphics
{
    public class ScreenLine : LineSegment2D
    {
        public double Thickness;
        /// <summary>
        /// Holds a colour value rather than a Brush object.
        /// </summary>
        public System.Windows.Media.Color Brush;


        public ScreenLine(double x1, double y1, double x2, double y2) : base(x1, y1, x2, y2)
        {
            Thickness = 1;
            Brush = Colors.Black;
        }

        public ScreenLine(Point2D pt1, Point2D pt2) : base(pt1, pt2)
        {
            Thickness = 1;
            Brush = Colors.Black;
        }
    }
}
