using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Renledex.Core.Geometry
{
    /// <summary>
    /// A set of polygons handled as one shape, such as a section made of several pieces. Each
    /// polygon keeps its own winding: counterclockwise pieces are solid and clockwise pieces
    /// (NegativePolygon) are openings, so their signed areas subtract from the total.
    /// </summary>
    [Serializable]
    public class MultiPolygon : StaticEntity, IRenledexWrite, IRenledexRead<MultiPolygon>, IPolygon, IEnumerable<Polygon>
    {
        #region Constructors

        /// <summary>
        /// Constructor. The list starts empty, so callers can add to Polygons straight away.
        /// </summary>
        public MultiPolygon()
        {
            Polygons = new List<Polygon>();
        }

        #endregion // Constructors

        #region Properties

        private List<Polygon> _Polygons;

        /// <summary>
        /// The pieces of the shape. The list is used as it is, not copied.
        /// </summary>
        public List<Polygon> Polygons
        {
            get { return _Polygons; }
            set { _Polygons = value; }
        }

        /// <summary>
        /// Number of pieces
        /// </summary>
        public int Count
        {
            get { return Polygons.Count; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Add a polygon as another piece. The polygon itself is stored, not a copy.
        /// </summary>
        public void Add(Polygon polygon)
        {
            Polygons.Add(polygon);
        }

        /// <summary>
        /// Sum of the signed areas of the pieces, so openings (clockwise pieces) subtract.
        /// </summary>
        public double Area()
        {
            var area = 0.0;

            foreach (var polygon in Polygons)
            {
                area += polygon.Area();
            }

            return area;
        }

        /// <summary>
        /// Calculate the maximum X and Y points of all the pieces. With no pieces both values are
        /// negative infinity, as for an empty Polygon.
        /// </summary>
        public Point2D BoxMax()
        {
            var maxX = double.NegativeInfinity;
            var maxY = double.NegativeInfinity;

            foreach (var polygon in Polygons)
            {
                var max = polygon.BoxMax();
                maxX = System.Math.Max(maxX, max.X);
                maxY = System.Math.Max(maxY, max.Y);
            }

            return new Point2D(maxX, maxY);
        }

        /// <summary>
        /// Calculate the minimum X and Y points of all the pieces. With no pieces both values are
        /// positive infinity, as for an empty Polygon.
        /// </summary>
        public Point2D BoxMin()
        {
            var minX = double.PositiveInfinity;
            var minY = double.PositiveInfinity;

            foreach (var polygon in Polygons)
            {
                var min = polygon.BoxMin();
                minX = System.Math.Min(minX, min.X);
                minY = System.Math.Min(minY, min.Y);
            }

            return new Point2D(minX, minY);
        }

        /// <summary>
        /// Centroid of the whole shape: the pieces' centroids weighted by their signed areas, so an
        /// opening pulls the centroid away from itself.
        /// </summary>
        public Point2D Centroid()
        {
            double area = 0, Qx = 0, Qy = 0;

            foreach (var polygon in Polygons)
            {
                var a = polygon.Area();
                var c = polygon.Centroid();

                area += a;
                Qx += a * c.X;
                Qy += a * c.Y;
            }

            var Cx = Qx / area;
            var Cy = Qy / area;

            // As in Polygon.Centroid, a zero total area gives the origin instead of an invalid
            // point.
            if (double.IsInfinity(Cx) || double.IsNaN(Cx) || double.IsInfinity(Cy) || double.IsNaN(Cy))
                return new Point2D();

            return new Point2D(Cx, Cy);
        }

        /// <summary>
        /// A point is inside when the solid pieces containing it outnumber the openings containing
        /// it. A point in an opening is outside, a point on an edge shared by two solid pieces is
        /// inside, and a point on the edge of an opening is outside. Zero-area pieces are ignored.
        /// </summary>
        public bool ContainsPoint(Point2D point)
        {
            var count = 0;

            foreach (var polygon in Polygons)
            {
                if (!polygon.ContainsPoint(point))
                    continue;

                // The sign is taken from Area() rather than the cached NegativePolygon value,
                // because callers reverse vertex lists after building polygons.
                var area = polygon.Area();

                if (area > 0)
                    count++;
                else if (area < 0)
                    count--;
            }

            return count > 0;
        }

        /// <summary>
        /// Deep copy: every piece is copied with Polygon.Copy.
        /// </summary>
        public MultiPolygon Copy()
        {
            var copy = new MultiPolygon();

            foreach (var polygon in Polygons)
            {
                copy.Polygons.Add(polygon.Copy());
            }

            return copy;
        }

        /// <summary>
        /// All the vertices of all the pieces, piece after piece, each piece still closed by its
        /// repeated first vertex. The list is new but the points are the pieces' own objects.
        /// </summary>
        public List<Point2D> GetAllVerticies()
        {
            var verticies = new List<Point2D>();

            foreach (var polygon in Polygons)
            {
                verticies.AddRange(polygon.GetAllVerticies());
            }

            return verticies;
        }

        /// <summary>
        /// The edges of all the pieces, as copies.
        /// </summary>
        public List<LineSegment2D> GetLines()
        {
            var lines = new List<LineSegment2D>();

            foreach (var polygon in Polygons)
            {
                lines.AddRange(polygon.GetLines());
            }

            return lines;
        }

        /// <summary>
        /// Get the height of the shape
        /// </summary>
        public double Height()
        {
            return BoxMax().Y - BoxMin().Y;
        }

        /// <summary>
        /// Second moment of area about the horizontal axis through the centroid of the whole shape.
        /// Polygon.InertiaXX is about each piece's own centroid and carries the piece's sign, so
        /// each piece is moved to the common centroid with the parallel-axis term A·dy², using the
        /// signed area; openings subtract.
        /// </summary>
        public double InertiaXX()
        {
            var Y0 = Centroid().Y;
            var val = 0.0;

            foreach (var polygon in Polygons)
            {
                var dy = polygon.Centroid().Y - Y0;
                val += polygon.InertiaXX() + polygon.Area() * dy * dy;
            }

            if (double.IsNaN(val))
                return 0;

            return val;
        }

        /// <summary>
        /// Second moment of area about the vertical axis through the centroid of the whole shape,
        /// combined as in InertiaXX.
        /// </summary>
        public double InertiaYY()
        {
            var X0 = Centroid().X;
            var val = 0.0;

            foreach (var polygon in Polygons)
            {
                var dx = polygon.Centroid().X - X0;
                val += polygon.InertiaYY() + polygon.Area() * dx * dx;
            }

            if (double.IsNaN(val))
                return 0;

            return val;
        }

        /// <summary>
        /// The part of the shape inside the rectangle P, worked out piece by piece with
        /// Polygon.Intersection. Copies of the pieces and of P are used, so neither this shape nor
        /// P is changed. As with Polygon.Intersection, null is returned when nothing is inside.
        /// </summary>
        public MultiPolygon Intersection(Polygon P)
        {
            var pieces = new List<Polygon>();

            foreach (var polygon in Polygons)
            {
                // Polygon.Intersection rotates both polygons in place and leaves P rotated, so
                // each piece gets its own copy of P.
                var part = polygon.Copy().Intersection(P.Copy());

                if (part != null)
                    pieces.AddRange(part.Polygons);
            }

            if (pieces.Count == 0)
                return null;

            return new MultiPolygon() { Polygons = pieces };
        }

        /// <summary>
        /// Calculate the length of the perimeter: the sum of the pieces' perimeters, openings
        /// included.
        /// </summary>
        public double Perimeter()
        {
            var p = 0.0;

            foreach (var polygon in Polygons)
            {
                p += polygon.Perimeter();
            }

            return p;
        }

        /// <summary>
        /// Rotate every piece in place by ang (radians, counterclockwise) about pt.
        /// </summary>
        public void Rotate(Point2D pt, double ang)
        {
            foreach (var polygon in Polygons)
            {
                polygon.Rotate(pt, ang);
            }
        }

        /// <summary>
        /// The part of the shape outside the rectangle P, worked out piece by piece with
        /// Polygon.Subtraction. Copies of the pieces and of P are used, so neither this shape nor
        /// P is changed. As with Polygon.Intersection, null is returned when nothing is left.
        /// </summary>
        public MultiPolygon Subtraction(Polygon P)
        {
            var pieces = new List<Polygon>();

            foreach (var polygon in Polygons)
            {
                var part = polygon.Copy().Subtraction(P.Copy());

                if (part != null)
                    pieces.AddRange(part.Polygons);
            }

            if (pieces.Count == 0)
                return null;

            return new MultiPolygon() { Polygons = pieces };
        }

        /// <summary>
        /// Adds P in place as another piece. Pieces are not merged, so P should not overlap the
        /// existing pieces, or the overlap is counted twice by Area and the inertias.
        /// </summary>
        public void Union(Polygon P)
        {
            Polygons.Add(P);
        }

        /// <summary>
        /// Get the width of the shape
        /// </summary>
        public double Width()
        {
            return BoxMax().X - BoxMin().X;
        }

        #endregion // Methods

        #region IEnumerable

        public IEnumerator<Polygon> GetEnumerator()
        {
            return Polygons.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion // IEnumerable

        #region IRenledexRead

        /// <summary>
        /// Read from a file. A leading false flag, as written by RenledexWriter for a null object,
        /// gives an empty MultiPolygon.
        /// </summary>
        public new static MultiPolygon Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var hasValue = reader.ReadBoolean();

            var value = new MultiPolygon();

            if (!hasValue)
                return value;

            return value.ReadFile(ref reader, ref references, checkReferences);
        }

        public virtual void ReadData_V1_1_0_0(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The base data is read without a reference id, matching WriteFile.
            base.ReadFile(ref reader, ref references, false);

            var no = reader.ReadInt32();
            Polygons = new List<Polygon>();
            for (int i = 0; i < no; i++)
            {
                Polygons.Add(Polygon.Read(ref reader, ref references, checkReferences));
            }
        }

        /// <summary>
        /// Read from a file. The order must match WriteFile: reference id (when checkReferences),
        /// type name, version, base data, piece count, then the pieces.
        /// </summary>
        public new MultiPolygon ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            if (checkReferences)
            {
                // An id seen before returns the object already read, so a shared shape stays
                // shared. A new id is registered before the body is read.
                var streamID = reader.ReadInt32();

                if (references.ContainsKey(streamID))
                    return (MultiPolygon)references[streamID];

                references.Add(streamID, this);
            }

            // The type name and version are read only to advance the stream.
            reader.ReadString();
            reader.ReadString();

            ReadData_V1_1_0_0(ref reader, ref references, checkReferences);

            return this;
        }

        #endregion // IRenledexRead

        #region IRenledexWrite

        public new void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // A shape already written is stored only by its id.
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

            var value = typeof(MultiPolygon);

            writer.Write(value.FullName);
            writer.Write(value.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);
            writer.Write(Polygons.Count);

            foreach (var item in Polygons)
            {
                // Each piece goes through RenledexWriter.Write, which puts the null flag that
                // Polygon.Read expects in front of it.
                var polygon = item;
                writer.Write(ref polygon, ref references, checkReferences);
            }
        }

        #endregion // IRenledexWrite
    }
}
