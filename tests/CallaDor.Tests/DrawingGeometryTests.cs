using System.Collections.Generic;
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using Renledex.Graphics.Dimension;
using Xunit;

namespace CallaDor.Tests
{
    public class DrawingGeometryTests
    {
        [Fact]
        public void DimensionExtensionHeightsStayWithTheirPointsWhenPointsAreGivenRightToLeft()
        {
            // Horizontal projection line along y = 0, so x' = x and the height is y itself.
            // Points are given right to left: (10, 5) then (0, 2).
            var points = new List<Point2D> { new Point2D(10, 5), new Point2D(0, 2) };
            var line = new LineSegment2D(new Point2D(0, 0), new Point2D(10, 0));

            Dimension.CreateDimensions(out List<LineSegment2D> extents, out List<LeaderedDim> labels, points, line,
                new List<double> { 1 }, 1, -1, -2, -3, 4);

            // After sorting, the extension at x = 0 must keep height 2 and the one at x = 10 height 5.
            Assert.Equal(0, extents[0].End.X, 9);
            Assert.Equal(2, extents[0].End.Y, 9);
            Assert.Equal(10, extents[1].End.X, 9);
            Assert.Equal(5, extents[1].End.Y, 9);
        }

        [Fact]
        public void LineTransformationRotatesItsPointsBeforeTranslatingThem()
        {
            // Q turns a quarter about z, (x, y) -> (-y, x); t = (10, 20, 0).
            // (1, 2) -> (-2, 1) + t = (8, 21); (3, 0) -> (0, 3) + t = (10, 23).
            var line = new Line(new Point(1, 2, 0), new Point(3, 0, 0));
            var q = new Matrix(3, 3);
            q[0, 1] = -1;
            q[1, 0] = 1;
            q[2, 2] = 1;
            var t = new Vector(3);
            t.data[0] = 10;
            t.data[1] = 20;

            line.LinearTransformation(ref q, ref t);

            Assert.Equal(8, line.pts[0].X, 9);
            Assert.Equal(21, line.pts[0].Y, 9);
            Assert.Equal(10, line.pts[1].X, 9);
            Assert.Equal(23, line.pts[1].Y, 9);
        }
    }
}
