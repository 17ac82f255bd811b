using Renledex.Core.LinAlg;
using System;

namespace Renledex.Core.Geometry
{
    [Serializable]
    public class Line : IEquatable<Line>
    {
        /// <summary>
        /// the points of the segment, to be used by other objects
        /// </summary>
        public Point[] pts;

        /// <summary>
        /// Purely virtual line constructor with no points
        /// </summary>
        public Line()
        {
            // Both entries start null, and Equals treats a line with a null point as unequal to
            // everything.
            pts = new Point[2];
        }

        /// <summary>
        /// Instatiable line outside of point/edge collection
        /// </summary>
        /// <param name="point_a">First line segment point</param>
        /// <param name="point_b">Second line segment point</param>
        public Line(Point point_a, Point point_b)
        {
            pts = new Point[] { point_a, point_b };
        }

        /// <summary>
        /// Copy of another line, with points of its own
        /// </summary>
        public Line(Line line)
        {
            pts = new Point[] { new Point(line.pts[0]), new Point(line.pts[1]) };
        }

        /// <summary>
        /// determines if this line and line_2 are coplanar
        /// </summary>
        /// <param name="line_2">line segment to challenge</param>
        /// <returns>whether or not the lines are coplanar</returns>
        public bool Coplanar(Line line_2)
        {
            Vector this_1 = pts[1].coor - pts[0].coor;
            Vector a_1 = line_2.pts[1].coor - line_2.pts[0].coor;
            Vector o_1 = pts[1].coor - line_2.pts[1].coor;

            // Coplanar only when the scalar triple product of both directions and a vector joining
            // the two lines is exactly zero. No tolerance is applied, so rounded coordinates can
            // make coplanar lines report false.
            if (this_1.TripleProduct(ref a_1, ref o_1) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Moves points in segment according to given transformation data
        /// </summary>
        /// <param name="Q">Cartesian transformation matrix</param>
        /// <param name="t">translation vector</param>
        public void LinearTransformation(ref Matrix Q, ref Vector t)
        {
            // Both points are changed in place with the same Q and t.
            Q.LinearTransformation(ref pts[0].coor, ref t);
            Q.LinearTransformation(ref pts[1].coor, ref t);
        }
        
        /// <summary>
        /// Finds a point that lies on both this and a second segments extended to infinity, if said point exists
        /// </summary>
        /// <param name="intersect">The point discovered to lie on the interesection between the two line segments</param>
        /// <param name="line_2">The second, challenging line</param>
        /// <returns>Whether the two line segments intersect</returns>
        public virtual bool Intersection(out Point intersect, Line line_2)
        {
            // This default point is what callers receive whenever the method returns false.
            intersect = new Point();        // creates a new point, returned as is if the lines fail to intersect
            if (!Coplanar(line_2))          // validates that the two lines are coplanar, and therefore will intersect somewhere
                return false;
            
            double[] a_1 = new double[2];
            double[] b_1;
            double[] m_1;
            double[] m_2;

            #region Setup Data
            m_1 = new double[2]
               {
                    SlopeY(),
                    SlopeZ()
               };
            m_2 = new double[2]
               {
                    line_2.SlopeY(),
                    line_2.SlopeZ()
               };
            // Identical y- and z-slopes mean the lines are parallel or the same line. No single
            // point exists, and intersect keeps its default value.
            if (m_1[0] == m_2[0] && m_1[1] == m_2[1])
                return false;
            a_1[0] = InterceptY(m_1[0]);
            a_1[1] = InterceptZ(m_1[1]);
            b_1 = new double[2]
               {
                    line_2.InterceptY(m_2[0]),
                    line_2.InterceptZ(m_2[1])
               };
            #endregion

            // Setting the y-projections equal gives a_1 + m_1*x = b_1 + m_2*x, so x = (b_1 -
            // a_1)/(m_1 - m_2). For example, m_1=1, a_1=0, m_2=-1, b_1=2 gives x=1 and y=1.
            // When the y-slopes match, the z-projections are set equal instead.
            int k = m_1[0] != m_2[0] ? 0 : 1;
            intersect.coor.data[0] = (b_1[k] - a_1[k]) / (m_1[k] - m_2[k]);
            intersect.coor.data[1] = m_1[0] * intersect.coor.data[0] + a_1[0];
            // z is taken from this line's z-projection only. The other line's z values are not
            // checked against it.
            intersect.coor.data[2] = m_1[1] * intersect.coor.data[0] + a_1[1];

            return true;
        }

        /// <summary>
        /// Calculates the y-intercept of a line of slope 'slope'
        /// </summary>
        /// <param name="slope">The slope of whatever line is required</param>
        /// <returns>The y-intercept of said line</returns>
        public virtual double InterceptY(double slope = double.MaxValue)
        {
            // double.MaxValue is a sentinel meaning "compute the slope from the points". A caller
            // passing that exact slope also gets it recomputed.
            if (slope == double.MaxValue)
                slope = SlopeY();
            return pts[0].coor.data[1] - slope * pts[0].coor.data[0];
        }

        /// <summary>
        /// Calculates the z-intercept of a line of slope 'slope'
        /// </summary>
        /// <param name="slope">The slope of whatever line is required</param>
        /// <returns>The z-intercept of said line</returns>
        public virtual double InterceptZ(double slope = double.MaxValue)
        {
            if (slope == double.MaxValue)
                slope = SlopeZ();
            return pts[0].coor.data[2] - slope * pts[0].coor.data[0];
        }

        /// <summary>
        /// Computes the y-slope of the line segment
        /// </summary>
        /// <returns>The y-slope of the line</returns>
        public virtual double SlopeY()
        {
            double dX = pts[0].coor.data[0] - pts[1].coor.data[0];
            // A line with no change in x gets +infinity here instead of a division.
            if (dX == 0)
                return double.PositiveInfinity;
            return (pts[0].coor.data[1] - pts[1].coor.data[1]) / dX;
        }

        /// <summary>
        /// computes the z-slope of the line segment
        /// </summary>
        /// <returns>The z-slope of the line</returns>
        public virtual double SlopeZ()
        {
            // There is no zero-dx guard here. A constant-x line yields an IEEE infinity or NaN
            // from the division.
            return (pts[0].coor.data[2] - pts[1].coor.data[2]) / (pts[0].coor.data[0] - pts[1].coor.data[0]);
        }

        /// <summary>
        /// Determines if this line segment, when extended infinitely, intersects with a segment, completely open
        /// </summary>
        /// <param name="intersect">point of intersection, if success</param>
        /// <param name="line_2">third segment</param>
        /// <returns>Whether or not an intersection exists</returns>
        public virtual bool Intersection(out Point intersect, LineSegment line_2)
        {
            // The work is handed to LineSegment's own overload, with this line as its argument.
            return line_2.Intersection(out intersect, this);
        }

        public bool Equals(Line other)
        {
            if (other == null || pts[0] == null || pts[1] == null)
                return false;
            if (other.pts[0] == null || other.pts[1] == null)
                return false;
            
            double m = SlopeY();
            double m_2 = other.SlopeY();
            double b = InterceptY(m);
            double b_2 = other.InterceptY(m_2);
            // Lines built from different points compare equal only when slope and intercept come
            // out bit-identical in both projections.
            if (m != m_2 || b != b_2)
                return false;

            double m_z = SlopeZ();
            double m_z_2 = other.SlopeZ();
            double b_z = InterceptZ(m_z);
            double b_z_2 = other.InterceptZ(m_z_2);
            if (m_z != m_z_2 || b_z != b_z_2)
                return false;


            return true;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || pts[0] == null || pts[1] == null)
                return false;

            Line contestant = obj as Line;
            if (contestant == null || contestant.pts[0] == null || contestant.pts[1] == null)
                return false;

            return Equals(contestant);
        }

        public static bool operator ==(Line line1, Line line2)
        {
            // The casts to object keep the null check from calling this operator again.
            if ((object) line1 == null || (object) line2 == null)
                return Object.Equals(line1, line2);

            return line1.Equals(line2);
        }

        public static bool operator !=(Line line1, Line line2)
        {
            if (line1 == null || line2 == null)
                return !Object.Equals(line1, line2);

            return !line1.Equals(line2);
        }

        public override int GetHashCode()
        {
            // Built from the same slopes and intercepts that Equals compares.
            return SlopeY().GetHashCode() ^ InterceptY().GetHashCode() ^ SlopeZ().GetHashCode() ^ InterceptZ().GetHashCode();
        }

        /// <summary>
        /// Determines if a point is on a given non-segment line
        /// </summary>
        /// <param name="point">Point to verify</param>
        /// <returns>Whether or not the point lies on the line</returns>
        public virtual bool OnLine(Point point)
        {
            Vector ab = pts[1].coor - pts[0].coor;
            Vector hu = pts[0].coor - point.coor;
            // A coincident point must be caught first. Otherwise hu has zero length and the cosine
            // below becomes 0/0.
            if (pts[0].coor == point.coor)
                return true;

            // This is the cosine of the angle between the direction and the vector to the point.
            // Exactly 1 or -1 means parallel or anti-parallel, so the point is on the line. The
            // comparison is exact, so rounding can reject points that lie on the line.
            double pausenaphigh = ab.Dot(hu) / (ab.L2Norm() * hu.L2Norm());
            if (pausenaphigh == -1)
                return true;
            else if (pausenaphigh != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Determines whether two line segments are colinear
        /// </summary>
        /// <param name="line">line to challenge</param>
        /// <returns>Whether the two are colinear</returns>
        public virtual bool Colinear(Line line)
        {
            // Coplanarity is checked first. The test below then checks both of the other
            // line's points.
            if (!Coplanar(line))
                return false;

            Vector ab = pts[1].coor - pts[0].coor;
            Vector hu = pts[0].coor - line.pts[0].coor;
            // Sharing a first point leaves only the other line's second point to check.
            if (pts[0].coor == line.pts[0].coor)
                return OnExtendedLine(line.pts[1]);

            double pausenaphigh = ab.Dot(hu) / (ab.L2Norm() * hu.L2Norm());
            if (pausenaphigh == -1)
                return OnExtendedLine(line.pts[1]);
            else if (pausenaphigh != 1)
                return false;

            return OnExtendedLine(line.pts[1]);
        }

        private bool OnExtendedLine(Point point)
        {
            Vector ab = pts[1].coor - pts[0].coor;
            Vector hu = pts[0].coor - point.coor;
            if (pts[0].coor == point.coor)
                return true;
            double cos = ab.Dot(hu) / (ab.L2Norm() * hu.L2Norm());
            return cos == 1 || cos == -1;
        }

        /// <summary>
        /// Evaluates the value and location of a point along the line, when a X value is given
        /// </summary>
        /// <param name="x">X value point to be evaluated in the line</param>
        /// <returns>Point discovered at the location along the line</returns>
        public Point EvalX(double x)
        {
            Point point = new Point();

            point.X = x;
            double difference = (x - pts[0].X);
            point.Y = pts[0].Y;
            point.Z = pts[0].Z;

            // At x equal to pts[0].X the slopes are never evaluated, so the first point's Y and Z
            // come back even for constant-x lines. For points (0,0,0) and (2,4,6), x=1 gives
            // (1,2,3).
            if (difference != 0)
            {
                point.Y = SlopeY() * difference + pts[0].Y;

                point.Z += SlopeZ() * difference;
            }

            return point;
        }

    }
}
