using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// A small plate welded onto a large embedded stud plate. The covers place the small plate on
    /// the large one: LeftCover and RightCover are the distances from the large plate's side
    /// edges to the small plate's, and TopCover is the distance from the large plate's top edge to
    /// the small plate's rear edge.
    /// </summary>
    [Serializable]
    public class WeldedConnection : StaticEntity
    {
        private EmbeddedStudPlate largePlate;
        private Plate smallPlate;
        private Weld plateWeld;
        private double leftCover;
        private double rightCover;
        private double topCover;

        /// <summary>
        /// The small plate starts centred across the large plate, its rear edge on the large
        /// plate's top edge. For example, a 4 wide plate on a 6 wide one has covers of 1 and 1.
        /// </summary>
        public WeldedConnection(EmbeddedStudPlate large, Plate small, Weld weld) : base()
        {
            LargePlate = large;
            SmallPlate = small;
            PlateWeld = weld;
            LeftCover = (large.Width - small.Width) / 2.0;
            RightCover = LeftCover;
        }

        public EmbeddedStudPlate LargePlate
        {
            get { return largePlate; }
            set { SetField(ref largePlate, value, "LargePlate"); }
        }

        public Plate SmallPlate
        {
            get { return smallPlate; }
            set { SetField(ref smallPlate, value, "SmallPlate"); }
        }

        public Weld PlateWeld
        {
            get { return plateWeld; }
            set { SetField(ref plateWeld, value, "PlateWeld"); }
        }

        public double LeftCover
        {
            get { return leftCover; }
            set { SetField(ref leftCover, value, "LeftCover"); }
        }

        public double RightCover
        {
            get { return rightCover; }
            set { SetField(ref rightCover, value, "RightCover"); }
        }

        public double TopCover
        {
            get { return topCover; }
            set { SetField(ref topCover, value, "TopCover"); }
        }

        /// <summary>
        /// Lays out the weld lines in the small plate's frame: x across its width from its left
        /// edge, y along its length from its rear edge, so LeftCover and TopCover move them onto
        /// the large plate. A rear-edge weld is one line of the weld's length centred on the rear
        /// edge; side welds are two lines of that length, one on each side edge, running from the
        /// rear edge. The demand is shared evenly along the whole weld, so the resultant is a force
        /// per unit length. For example, a demand of 10 on two side welds 2 long gives 2.5.
        /// </summary>
        public void WeldLoading(double demand, out List<LineSegment2D> weldLines, out double resultant)
        {
            weldLines = new List<LineSegment2D>();
            double length = PlateWeld.Length;
            double width = SmallPlate.Width;

            if (PlateWeld.WeldLocation == PlateWeldLocations.RearEdge)
            {
                weldLines.Add(new LineSegment2D((width - length) / 2.0, 0, (width + length) / 2.0, 0));
            }
            else
            {
                weldLines.Add(new LineSegment2D(0, 0, 0, length));
                weldLines.Add(new LineSegment2D(width, 0, width, length));
            }

            resultant = demand / weldLines.Sum(line => line.Length());
        }
    }
}
