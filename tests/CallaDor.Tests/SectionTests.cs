using System.Collections.Generic;
using System.Linq;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Core.Section;
using Renledex.Core.Voids;
using Xunit;

namespace CallaDor.Tests
{
    public class SectionTests
    {
        [Fact]
        public void RectangularSectionPropertiesAndBoundingBoxFollowItsOrgin()
        {
            // 12 wide by 8 high with its lower-left corner at (2, 3).
            var section = new RectangularSection(12, 8) { Orgin = new Point2D(2, 3) };
            section.UpdateSectionProperties();

            // A = 12*8 = 96; centroid (2 + 6, 3 + 4) = (8, 7).
            Assert.Equal(96, section.Area, 9);
            Assert.Equal(8, section.Cx, 9);
            Assert.Equal(7, section.Cy, 9);
            // Izz = 12*8^3/12 = 512; Iyy = 8*12^3/12 = 1152.
            Assert.Equal(512, section.Izz, 9);
            Assert.Equal(1152, section.Iyy, 9);
            // Sb = St = 512/4 = 128; Sl = Sr = 1152/6 = 192.
            Assert.Equal(128, section.Sb, 9);
            Assert.Equal(128, section.St, 9);
            Assert.Equal(192, section.Sl, 9);
            // Box spans x 2..14 and y 3..11, with y up: Top is the larger y.
            Assert.Equal(11, section.BoundingBox.Top, 9);
            Assert.Equal(3, section.BoundingBox.Bottom, 9);
            Assert.Equal(2, section.BoundingBox.Left, 9);
            Assert.Equal(14, section.BoundingBox.Right, 9);
        }

        [Fact]
        public void PolygonalSectionWithRectangularVoidSubtractsTheVoid()
        {
            // Outer 12 x 8 from (0,0); void 8 wide x 4 high at (2,3), so it spans x 2..10, y 3..7.
            // RectangularVoid reverses its vertices, as the member code does for its voids.
            var voidPolygon = new RectangularVoid { Width = 8, Height = 4, Orgin = new Point2D(2, 3) }.GetPolygon();
            var section = new PolygonalSection();
            section.Polygon.Add(Polygon.CreateRectangle(12, 8));
            section.Polygon.Add(voidPolygon);
            section.UpdateSectionProperties();

            // A = 96 - 32 = 64.
            Assert.Equal(64, section.Area, 9);
            // Cy = (96*4 - 32*5)/64 = 224/64 = 3.5; Cx stays 6 (void centred).
            Assert.Equal(3.5, section.Cy, 9);
            Assert.Equal(6, section.Cx, 9);
            // Izz = [512 + 96*(4-3.5)^2] - [8*4^3/12 + 32*(5-3.5)^2] = 536 - (42.667 + 72) = 421.333.
            Assert.Equal(421.3333333, section.Izz, 6);
            // Sb = Izz / (3.5 - 0) = 120.381; St = Izz / (8 - 3.5) = 93.630.
            Assert.Equal(120.3809524, section.Sb, 6);
            Assert.Equal(93.6296296, section.St, 6);

            // The same shape, as the member code tests void corners against a combined outline:
            // a point in the void is outside, a point in the 3 in bottom flange is inside.
            Assert.False(section.Polygon.ContainsPoint(new Point2D(6, 5)));
            Assert.True(section.Polygon.ContainsPoint(new Point2D(6, 1.5)));
        }

        [Fact]
        public void InsulatedWallSectionAtZeroAndFullComposite()
        {
            // Width 12, insulation 2, bottom wythe 3, top wythe 3 (the argument order used by
            // CompressionMember.CreateSection): bottom wythe y 0..3, top wythe y 5..8.
            var wall = new InsulatedWallSection(12, 2, 3, 3) { _compDeflection = 0, _compUltimate = 1 };

            // Non-composite, bottom wythe alone: A = 36, Cy = 1.5, Izz = 12*3^3/12 = 27.
            wall.SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);
            Assert.Equal(36, wall.Area, 9);
            Assert.Equal(1.5, wall.Cy, 9);
            Assert.Equal(27, wall.Izz, 9);

            // Fully composite: A = 72, Cy = (36*1.5 + 36*6.5)/72 = 4, Izz = 2*27 + 2*36*2.5^2 = 504.
            wall.SetPercentComposite(InsulatedWallSection.CompositeStates.Ultimate);
            Assert.Equal(72, wall.Area, 9);
            Assert.Equal(4, wall.Cy, 9);
            Assert.Equal(504, wall.Izz, 9);
            // Extreme fibres 4 in either side: Sb = St = 504/4 = 126.
            Assert.Equal(126, wall.Sb, 9);
            Assert.Equal(126, wall.St, 9);
        }

        [Fact]
        public void SubtractingAStripLeavesTheRectangleLessTheStripAndAMissedStripLeavesItInPlace()
        {
            // 10 x 10 square less a strip 2 thick crossing it fully: 100 - 10*2 = 80, in two 4 x 10
            // pieces. Horizontal strip y 4..6 (long side first), then vertical strip x 4..6 (long
            // side second, so the code turns both shapes by 90 degrees and back).
            var horizontal = Polygon.CreateRectangle(20, 2);
            horizontal.Translate(-5, 4);
            var vertical = Polygon.CreateRectangle(2, 20);
            vertical.Translate(4, -5);

            foreach (var strip in new[] { horizontal, vertical })
            {
                var rest = Polygon.CreateRectangle(10, 10).Subtraction(strip);

                Assert.Equal(80, rest.Area(), 6);
                Assert.Equal(new[] { 40.0, 40.0 }, rest.Polygons.Select(p => System.Math.Round(p.Area(), 6)));
                // The pieces are turned back into the square's place, 0..10 both ways.
                Assert.Equal(0, rest.BoxMin().X, 6);
                Assert.Equal(0, rest.BoxMin().Y, 6);
                Assert.Equal(10, rest.BoxMax().X, 6);
                Assert.Equal(10, rest.BoxMax().Y, 6);
            }

            // A vertical strip x 14..16 misses the square: no intersection, and the square, turned
            // by 90 degrees to level the strip, is turned back to 0..10 both ways.
            var beside = Polygon.CreateRectangle(2, 20);
            beside.Translate(14, -5);
            var square = Polygon.CreateRectangle(10, 10);
            Assert.Null(square.Intersection(beside));
            Assert.Equal(0, square.BoxMin().X, 6);
            Assert.Equal(0, square.BoxMin().Y, 6);
            Assert.Equal(10, square.BoxMax().X, 6);
            Assert.Equal(10, square.BoxMax().Y, 6);
        }

        [Fact]
        public void ContainsPointCountsARayThroughAVertexOnce()
        {
            // A square turned 45 degrees (what BaseSection.Rotate makes of a square section for
            // biaxial bending), corners (0,-1), (1,0), (0,1), (-1,0). Its centre (0,0) is inside,
            // but the ray from it towards +x passes through the corner (1,0), shared by two edges.
            var diamond = new Polygon(new List<Point2D>
            {
                new Point2D(0, -1), new Point2D(1, 0), new Point2D(0, 1), new Point2D(-1, 0), new Point2D(0, -1)
            });

            Assert.True(diamond.ContainsPoint(new Point2D(0, 0)));
        }

        [Fact]
        public void BoundRegionClipsBothEndsToTheRange()
        {
            // 10 wide, 4 high at x = 0 growing linearly to 8 high at x = 10, bounded to 2..6:
            // heights 4 + 4 * 2/10 = 4.8 at the new start and 4 + 4 * 6/10 = 6.4 at the new end.
            var region = new Region<BaseSection> { iEnd = new RectangularSection(10, 4), jEnd = new RectangularSection(10, 8), InterpolationMethod = InterpolationTypes.Linear };
            region.End.X = 10;
            region.BoundRegion(2, 6);

            Assert.Equal(2, region.Start.X, 9);
            Assert.Equal(6, region.End.X, 9);
            Assert.Equal(4.8, region.iEnd.Height, 9);
            Assert.Equal(6.4, region.jEnd.Height, 9);
        }
    }
}
