using Renledex.Analysis.SAC2.Methods;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Renledex.Core.Geometry
{
    [Serializable]
    public class Polygon : StaticEntity, IRenledexWrite, IRenledexRead<Polygon>, IPolygon
    {
        /// <summary>
        /// Create a rectangle
        /// </summary>
        public static Polygon CreateRectangle(double w, double h)
        {
            // The first corner is repeated at the end because every loop in this class pairs
            // vertex i with i + 1 and never wraps around. A 2 by 3 rectangle built here is
            // counterclockwise, so Area() returns +6.
            return new Polygon(new List<Point2D>()
            {
                new Point2D(0,0),
                new Point2D(w,0),
                new Point2D(w,h),
                new Point2D(0,h),
                new Point2D(0,0)
            });
        }

        /// <summary>
        /// Read from a file
        /// </summary>
        public static Polygon Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Files store a leading flag. When it is false, nothing more is read and an empty
            // polygon is returned instead of null.
            var hasValue = reader.ReadBoolean();

            var value = new Polygon();

            if (!hasValue)
                return value;

            value = value.ReadFile(ref reader, ref references, checkReferences);

            return value;
        }

        /// <summary>
        /// Calculate the area of the polygon
        /// </summary>
        public double Area()
        {
            // This is the shoelace sum over consecutive pairs, so the vertex list must already be
            // closed. Counterclockwise order gives a positive area and clockwise gives a negative
            // one, and NegativePolygon relies on that sign.
            var area = 0.0;
            Point2D pt;

            // A closed triangle has four entries, so anything under three cannot enclose an area.
            if (Verticies.Count < 3)
                return 0;

            for (int i = 0; i < Verticies.Count - 1; i++)
            {
                var pt1 = Verticies[i];
                pt = Verticies[i + 1];
                area += pt1.X * pt.Y -
                        pt.X * pt1.Y;
            }

            area = area / 2;

            // A NaN coordinate is reported as zero area rather than passed on to callers.
            if (!double.IsNaN(area))
                return area;

            return 0;
        }

        /// <summary>
        /// Calculate the maximum X and Y points of a polygon
        /// </summary>
        public Point2D BoxMax()
        {
            // With no vertices, the result stays at negative infinity. BoxMin mirrors this with
            // positive infinity, so Width and Height become negative infinity.
            var maxX = Double.NegativeInfinity;
            var maxY = double.NegativeInfinity;

            foreach (var pt in Verticies)
            {
                maxX = System.Math.Max(maxX, pt.X);
                maxY = System.Math.Max(maxY, pt.Y);
            }

            return new Point2D(maxX, maxY);
        }

        /// <summary>
        /// Calculate the minimum X and Y points of a polygon
        /// </summary>
        public Point2D BoxMin()
        {
            var minX = double.PositiveInfinity;
            var minY = double.PositiveInfinity;

            foreach (var pt in Verticies)
            {
                minX = System.Math.Min(minX, pt.X);
                minY = System.Math.Min(minY, pt.Y);
            }

            return new Point2D(minX, minY);
        }

        /// <summary>
        /// Calculate the Centroid location of a polygonal shape
        /// </summary>
        public Point2D Centroid()
        {
            double Cx = 0, Cy = 0;
            // The centroid needs the signed area. Both sums carry the same sign, so the result
            // holds for either winding.
            var area = Area();
            for (int i = 0; i < Verticies.Count - 1; i++)
            {
                var pt1 = Verticies[i];
                var pt2 = Verticies[i + 1];

                Cx += (pt1.X + pt2.X) * (pt1.X * pt2.Y - pt2.X * pt1.Y);
                Cy += (pt1.Y + pt2.Y) * (pt1.X * pt2.Y - pt2.X * pt1.Y);
            }

            // A zero area, for example from a degenerate or open shape, makes these divisions
            // infinite or NaN.
            Cx = Cx / (6 * area);
            Cy = Cy / (6 * area);

            // In that case the origin is returned instead of an invalid point.
            if (double.IsInfinity(Cx) || double.IsNaN(Cx) || double.IsInfinity(Cy) || double.IsNaN(Cx))
                return new Point2D();

            return new Point2D(Cx, Cy);
        }

        /// <summary>
        /// Determine whether a point is internal, external or on the perimeter of a polygon.
        /// </summary>
        public bool ContainsPoint(Point2D p)
        {
            int count = 0;
            var polygonCount = Verticies.Count;

            if (polygonCount < 3)
                return false;

            // The test casts a horizontal ray from p toward +X and counts the edges it crosses. An
            // odd count means p is inside.
            var end = new Point2D(double.MaxValue, p.Y);

            for (int i = 0; i < polygonCount - 1; i++)
            {
                if (DoIntersect(Verticies[i], this.Verticies[i + 1], p, end))
                {
                    // A point on the perimeter returns true straight away; an edge that only runs
                    // along the ray is not a crossing.
                    if (Orientation(Verticies[i], p, Verticies[i + 1]) == 0)
                    {
                        if (OnSegment(Verticies[i], p, Verticies[i + 1]))
                            return true;
                        continue;
                    }

                    // Half-open rule: an edge counts only when it straddles the ray's height, so a
                    // vertex on the ray is counted once, not by both of its edges.
                    if ((Verticies[i].Y > p.Y) != (Verticies[i + 1].Y > p.Y))
                        count++;
                }
            }

            return count % 2 == 1;
        }

        /// <summary>
        /// Get all verticies for the polygon
        /// </summary>
        public List<Point2D> GetAllVerticies()
        {
            return Verticies;
        }

        public List<LineSegment2D> GetLines()
        {
            var lines = new List<LineSegment2D>();

            for (int i = 0; i < Verticies.Count - 1; i++)
            {
                lines.Add(new LineSegment2D(Verticies[i].Copy(), Verticies[i + 1].Copy()));
            }

            return lines;
        }

        /// <summary>
        /// Get the height of a polygon
        /// </summary>
        public double Height()
        {
            var high = BoxMax();
            var low = BoxMin();

            return high.Y - low.Y;
        }

        /// <summary>
        /// Calculate the inertia of the polygon around the XX axis
        /// </summary>
        public double InertiaXX()
        {
            var val = 0.0;

            if (Verticies.Count < 3)
                return 0;

            // Each edge adds the second moment of the strip under it, split into a rectangle (a1)
            // and a triangle (a2). That contribution is then moved to the centroid height Y0 with
            // the parallel-axis term.
            var Y0 = Centroid().Y;

            double dX, y, dY, a1, y1, a2, y2;
            for (int i = 0; i < Verticies.Count - 1; i++)
            {
                dX = Verticies[i + 1].X - Verticies[i].X;
                y = Verticies[i].Y;
                dY = Verticies[i + 1].Y - Verticies[i].Y;

                a1 = dX * y;
                y1 = 0.5 * y;

                var A = dX * y * y * y / 12;
                a2 = 0.5 * dX * dY;
                y2 = y + dY / 3;
                var A2 = dX * dY * dY * dY / 36;
                var A0 = a1 + a2;
                double y01;
                // A vertical edge has dX = 0, so it adds no area. The zero check avoids dividing
                // by it.
                if (A0 != 0)
                {
                    y01 = (a1 * y1 + a2 * y2) / A0;
                }
                else
                {
                    y01 = 0;
                }
                var I0 = A + A2 + a1 * (y1 - y01) * (y1 - y01) + a2 * (y2 - y01) * (y2 - y01);
                // Going counterclockwise, the sum of dX * y is minus the area. Subtracting makes a
                // counterclockwise polygon give a positive moment.
                val -= I0 + A0 * (Y0 - y01) * (Y0 - y01);
            }

            if (double.IsNaN(val))
                return 0;

            return val;
        }

        /// <summary>
        /// Calculate the inertia of the polygon around the YY axis
        /// </summary>
        public double InertiaYY()
        {
            var val = 0.0;

            if (Verticies.Count < 3)
                return 0;

            // This is the same strip method as InertiaXX with X and Y swapped. Here the sum of dY
            // * x is plus the area for counterclockwise order, so terms are added.
            var X0 = Centroid().X;

            double dY, x, dX, a1, x1, a2, x2;
            for (int i = 0; i < Verticies.Count - 1; i++)
            {
                dY = Verticies[i + 1].Y - Verticies[i].Y;
                x = Verticies[i].X;
                dX = Verticies[i + 1].X - Verticies[i].X;

                a1 = dY * x;
                x1 = 0.5 * x;

                var A = dY * x * x * x / 12;
                a2 = 0.5 * dY * dX;
                x2 = x + dX / 3;
                var A2 = dY * dX * dX * dX / 36;
                var A0 = a1 + a2;

                double x01;
                if (A0 != 0)
                {
                    x01 = (a1 * x1 + a2 * x2) / A0;
                }
                else
                {
                    x01 = 0;
                }

                var I0 = A + A2 + a1 * (x1 - x01) * (x1 - x01) + a2 * (x2 - x01) * (x2 - x01);
                val += I0 + A0 * (X0 - x01) * (X0 - x01);
            }

            if (double.IsNaN(val))
                return 0;

            return val;
        }

        /// <summary>
        /// Calculate the intersection of the polygon and another polygon
        /// </summary>
        public MultiPolygon Intersection(Polygon P)
        {
            var pol1 = new Point2D() { X = 0, Y = 0 };

            //Pull the polygons horizontal and find the strip P covers
            LevelStrip(P, pol1, out var rotationAngle, out var pos, out var wid);

            //Do the intersection
            var intersection = PolygonSplitter.RectangularIntersection(this, pos, wid);

            // Only this polygon and the pieces are turned back to the original orientation.
            Rotate(pol1, rotationAngle);

            for (int i = 0; i < intersection.Count; i++)
            {
                intersection[i].Rotate(pol1, rotationAngle);
            }

            // A null result means the strip misses the section. Callers must handle null, not an
            // empty MultiPolygon.
            if (intersection.Count == 0)
                return null;

            return new MultiPolygon() { Polygons = intersection };
        }

        /// <summary>
        /// Calculate what is left of the polygon once the rectangle P is taken away: the pieces
        /// below P's strip and the pieces above it. It is worked out like Intersection, with the
        /// same clipping routine run on the two ranges outside the strip. This polygon and P are
        /// both turned back to their original orientation. Like Intersection, null is returned
        /// when nothing is left.
        /// </summary>
        public MultiPolygon Subtraction(Polygon P)
        {
            var pol1 = new Point2D() { X = 0, Y = 0 };

            LevelStrip(P, pol1, out var rotationAngle, out var pos, out var wid);

            // An empty range (pos = 0 when the strip reaches the bottom, or wid = 1 when it reaches
            // the top) gives no pieces.
            var remainder = PolygonSplitter.RectangularIntersection(this, 0, pos);
            remainder.AddRange(PolygonSplitter.RectangularIntersection(this, wid, 1));

            Rotate(pol1, rotationAngle);
            P.Rotate(pol1, rotationAngle);

            for (int i = 0; i < remainder.Count; i++)
            {
                remainder[i].Rotate(pol1, rotationAngle);
            }

            if (remainder.Count == 0)
                return null;

            return new MultiPolygon() { Polygons = remainder };
        }

        /// <summary>
        /// Shared first step of Intersection and Subtraction. P is read as a four-corner rectangle;
        /// this polygon and P are rotated in place about pol1 (the origin) by -rotationAngle so the
        /// long side of P lies along X. pos and wid are then the bottom and top of P's strip as
        /// fractions of this polygon's height measured up from its lowest point, with pos raised
        /// to at least 0 and wid lowered to at most 1.
        /// </summary>
        private void LevelStrip(Polygon P, Point2D pol1, out double rotationAngle, out double pos, out double wid)
        {
            // P is read as a four-corner rectangle. The first row of order holds the long side and
            // the second row holds the opposite side.
            var order = new int[2, 2] { { 0, 1 }, { 2, 3 } };

            var l1 = System.Math.Sqrt(System.Math.Pow(P.Verticies[1].Y - P.Verticies[0].Y, 2) + System.Math.Pow(P.Verticies[1].X - P.Verticies[0].X, 2));
            var l2 = System.Math.Sqrt(System.Math.Pow(P.Verticies[2].Y - P.Verticies[1].Y, 2) + System.Math.Pow(P.Verticies[2].X - P.Verticies[1].X, 2));

            // When the second side is at least as long as the first, the long side is taken as 1-2
            // and the opposite side as 3-0.
            if (!(l1 > l2))
                order = new int[2, 2] { { 1, 2 }, { 3, 0 } };

            // Atan of dy/dx levels the long side with the X axis. A vertical side divides by zero,
            // which gives plus or minus pi/2.
            rotationAngle = System.Math.Atan((P.Verticies[order[0, 1]].Y - P.Verticies[order[0, 0]].Y) / (P.Verticies[order[0, 1]].X - P.Verticies[order[0, 0]].X));

            Rotate(pol1, -rotationAngle);
            // Both polygons are rotated in place about the origin. This changes the vertices of
            // the caller's polygon P.
            P.Rotate(pol1, -rotationAngle);

            //Pull the polygon perpendicular with the part we are looking at
            var takeOut = System.Math.Min(1, Biaxial.RelativeLocation(this, P.Verticies[order[0, 0]].Y));
            var takeThrough = System.Math.Min(1, Biaxial.RelativeLocation(this, P.Verticies[order[1, 0]].Y));

            if (takeOut < takeThrough)
            {
                pos = takeOut;
                wid = takeThrough;
            }
            else
            {
                pos = takeThrough;
                wid = takeOut;
            }

            if (pos < 0)
            {
                pos = 0;
            }
            if (wid > 1)
            {
                wid = 1;
            }
        }

        /// <summary>
        /// Calculate the length of the perimeter of the polygonal shape
        /// </summary>
        public double Perimeter()
        {
            var p = 0.0;

            for (int i = 0; i < Verticies.Count - 1; i++)
            {
                var l = Verticies[i].DistanceTo(Verticies[i + 1]);
                p += l;
            }

            return p;
        }

        public virtual void ReadData_V1_1_0_0(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The base data is read without reference ids, which matches WriteFile writing it with
            // checkReferences false.
            base.ReadFile(ref reader, ref references, false);

            var no = reader.ReadInt32();
            Verticies = new List<Point2D>();
            for (int i = 0; i < no; i++)
            {
                var val = Point2D.Read(ref reader, ref references, checkReferences);
                Verticies.Add(val);
            }
        }

        /// <summary>
        /// Read from a file
        /// </summary>
        public Polygon ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The order here must match WriteFile: optional id, type name, version string, base
            // data, vertex count, then the points. The type name and version are read only to
            // advance the stream.
            var streamID = -1;

            if (checkReferences)
                streamID = reader.ReadInt32();

            // A reference id seen before returns the object already built, so shared polygons stay
            // shared after loading.
            if (references.ContainsKey(streamID) && checkReferences)
            {
                return ((Polygon)references[streamID]);
            }

            if (checkReferences)
            {
                references.Add(streamID, this);
            }

            var fileType = reader.ReadString();
            var fileVersion = reader.ReadString();

            ReadData_V1_1_0_0(ref reader, ref references, checkReferences);

            return this;
        }

        /// <summary>
        /// Each vertex is replaced with a new point. Vertices that shared one object become
        /// separate objects.
        /// </summary>
        public void Rotate(Point2D pt, double ang)
        {
            if (ang == 0)
                return;

            for (int i = 0; i < Verticies.Count; i++)
            {
                Verticies[i] = RotatePoint(Verticies[i], pt, ang);
            }
        }

        /// <summary>
        /// Move the polygon
        /// </summary>
        public void Translate(double dx, double dy)
        {
            // A point already in the list is skipped, so a vertex object listed twice is moved
            // once. One example is the closing vertex from CreateElipse.
            var list = new List<Point2D>();
            foreach (var p in Verticies)
            {
                if (!list.Contains(p))
                {
                    p.Translate(dx, dy);

                    list.Add(p);
                }
            }
        }

        /// <summary>
        /// Calculate the union of the polygon and another polygon
        /// </summary>
        public void Union(Polygon P)
        {
        }

        /// <summary>
        /// Get the width of the polygon
        /// </summary>
        public double Width()
        {
            var high = BoxMax();
            var low = BoxMin();

            return high.X - low.X;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // A polygon already written is stored only by its id, and the reader returns the
            // cached instance for that id.
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // Ids are handed out in write order, starting at the current dictionary count.
                var id = references.Count;
                references.Add(this, id);
                writer.Write(id);
            }

            var value = typeof(Polygon);

            writer.Write(value.FullName);
            writer.Write(value.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);
            writer.Write(Verticies.Count);

            foreach (var item in Verticies)
            {
                var point = item;
                writer.Write(ref point, ref references, checkReferences);
            }
        }

        /// <summary>
        /// Create a elipse
        /// </summary>
        internal static Polygon CreateElipse(double _width, double _height, int segments)
        {
            // segments must be positive. Zero divides by zero here and leaves verts empty, so
            // verts[0] fails.
            var interval = 2 * System.Math.PI / segments;

            double theta = 0;
            var verts = new List<Point2D>();

            for (int i = 0; i < segments; i++)
            {
                var x = _width / 2 * System.Math.Cos(theta);
                var y = _height / 2 * System.Math.Sin(theta);

                verts.Add(new Point2D(x, y));
                theta += interval;
            }

            // The same object as the first point closes the loop, so Translate moves it once.
            verts.Add(verts[0]);

            return new Polygon(verts);
        }

        /// <summary>
        /// Create a rectanle
        /// </summary>
        internal static Polygon CreateRectangle(Point2D point2D1, Point2D point2D2, double v)
        {
            var lin = new LineSegment2D(point2D1, point2D2);

            // The slope's arctangent gives the direction from point2D1 to point2D2. v is the
            // thickness across that direction.
            var rot = System.Math.Atan(lin.Slope());

            var len = point2D1.DistanceTo(point2D2);

            var polygon = CreateRectangle(len, v);

            polygon.Translate(-polygon.BoxMin().X, -polygon.BoxMin().Y);
            // After this shift, the rectangle is centred on the origin. It is rotated about its
            // centre before being moved to the segment midpoint.
            polygon.Translate(-len / 2, -v / 2);

            polygon.Rotate(new Point2D(), rot);

            var mid = lin.MidPoint();

            polygon.Translate(mid.X, mid.Y);

            return polygon;
        }

        /// <summary>
        /// Create a triangle
        /// </summary>
        internal static Polygon CreateTriangle(double _width, double _height)
        {
            return new Polygon(new List<Point2D>()
            {
                new Point2D(0,0),
                new Point2D(_width,0),
                new Point2D(0,_height),
                new Point2D(0,0)
            });
        }

        /// <summary>
        /// The points are copied deeply. The cached NegativePolygon value is not copied, so the
        /// copy works out its sign again.
        /// </summary>
        internal Polygon Copy()
        {
            var newPolygon = new Polygon();

            foreach (var item in Verticies)
            {
                newPolygon.Verticies.Add(item.Copy());
            }

            return newPolygon;
        }

        internal Polygon Interpolate(double loc1, Polygon val2, double loc2, double loc, InterpolationTypes method)
        {
            // Blending needs vertices that match one to one. Lists of different lengths return
            // null.
            if (Verticies.Count != val2.Verticies.Count)
                return null;

            var val = new Polygon();

            for (int i = 0; i < Verticies.Count; i++)
            {
                var v = Verticies[i].Interpolate(loc1, val2.Verticies[i], loc2, loc, method);

                val.Verticies.Add(v);
            }

            return val;
        }

        static Point2D RotatePoint(Point2D pointToRotate, Point2D centerPoint, double theta)
        {
            var cosTheta = System.Math.Cos(theta);
            var sinTheta = System.Math.Sin(theta);

            return new Point2D()
            {
                X =
                    (cosTheta * (pointToRotate.X - centerPoint.X) -
                    sinTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.X),
                Y =
                    (sinTheta * (pointToRotate.X - centerPoint.X) +
                    cosTheta * (pointToRotate.Y - centerPoint.Y) + centerPoint.Y)
            };
        }

        bool DoIntersect(Point2D p1, Point2D q1, Point2D p2, Point2D q2)
        {
            int o1 = Orientation(p1, q1, p2);
            int o2 = Orientation(p1, q1, q2);
            int o3 = Orientation(p2, q2, p1);
            int o4 = Orientation(p2, q2, q1);

            if (o1 != o2 && o3 != o4)
                return true;

            if (o1 == 0 && OnSegment(p1, p2, q1))
                return true;

            if (o2 == 0 && OnSegment(p1, q2, q1))
                return true;

            if (o3 == 0 && OnSegment(p2, p1, q2))
                return true;

            if (o4 == 0 && OnSegment(p2, q1, q2))
                return true;

            return false;
        }

        bool OnSegment(Point2D p, Point2D q, Point2D r)
        {
            // This is only a bounding-box test. It means "on the segment" only when the three
            // points are already known to be collinear.
            if (q.X <= System.Math.Max(p.X, r.X) &&
                q.X >= System.Math.Min(p.X, r.X) &&
                q.Y <= System.Math.Max(p.Y, r.Y) &&
                q.Y >= System.Math.Min(p.Y, r.Y))
                return true;

            return false;
        }

        int Orientation(Point2D p, Point2D q, Point2D r)
        {
            var val = (q.Y - p.Y) * (r.X - q.X) -
                      (q.X - p.X) * (r.Y - q.Y);

            // A value within 1e-16 of zero counts as collinear. The tolerance is absolute, so it
            // does not scale with coordinate size.
            if (System.Math.Abs(val) < 1e-16)
                return 0;

            // The result is 1 for clockwise and 2 for counterclockwise turns of p, q, r.
            return (val > 0) ? 1 : 2;
        }

        public List<Point2D> Verticies;
        private bool? _NegativePolygon;

        /// <summary>
        /// Constructor
        /// </summary>
        public Polygon()
        {
            Verticies = new List<Point2D>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Polygon(List<Point2D> verts)
        {
            Verticies = verts;
        }

        /// <summary>
        /// Return whether or not the polygon is a positive polygon or a negative polygon
        /// </summary>
        public bool? NegativePolygon
        {
            get
            {
                // The sign is worked out once and cached. Editing vertices afterwards does not
                // refresh it unless the value is set again.
                if (!_NegativePolygon.HasValue)
                {
                    _NegativePolygon = Area() < 0;
                }

                return _NegativePolygon;
            }
            set { SetField(ref _NegativePolygon, value); }
        }
    }
}
