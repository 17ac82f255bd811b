using System;
using Renledex.Core.Geometry;
using Renledex.Core.Section;
using Renledex.Core.Entity;
using Renledex.Core.BoundaryConditions;

namespace Renledex.Analysis.StrutAndTie
{
    [Serializable]
    public class BoundaryCondition
    {
        /// <summary>
        /// Plain fields with no change notification, unlike the entity classes.
        /// </summary>
        public int vertex;
        public int dof;
        public double value;
    }
    // a member that stores the min and max value of a given property in a member
    [Serializable]
    public class MemberEnvelope:StaticEntity
    {
        /// <summary>
        /// Starts at +infinity and Max at -infinity so the first compared value replaces each;
        /// until then Min &gt; Max.
        /// </summary>
        double min = double.PositiveInfinity;
        public double Min
        {
            get { return min; }
            set { this.SetField(ref min, value); }
        }
        double max = double.NegativeInfinity;
        public double Max
        {
            get { return max; }
            set { this.SetField(ref max, value); }
        }
    }

    #region struts and nodal zones
    /// <summary>
    /// A nodal zone comprising of 3 lines, defining their boundaries.
    /// </summary>
    [Serializable]
    public class NodalZone:StaticEntity
    {
        LineSegment2D face1;
        public LineSegment2D Face1 { get { return face1; } set { this.SetField(ref face1, value); } }
        LineSegment2D face2;
        public LineSegment2D Face2 { get { return face2; } set { this.SetField(ref face2, value); } }
        LineSegment2D face3;
        public LineSegment2D Face3 { get { return face3; } set { this.SetField(ref face3, value); } }
    }
    #endregion
}
