// Stand-in for devDept Eyeshot's entities (a renderer that is not rebuilt): only the members CallaDor calls.
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    /// <summary>
    /// Base of everything an EntityList holds. Each entity keeps the axis-aligned box around the
    /// geometry it was built from (Min/Max, both null when empty); nothing is tessellated or drawn.
    /// </summary>
    public abstract class Entity
    {
        internal Point3D Min;
        internal Point3D Max;

        public int LayerIndex { get; set; }

        /// <summary>Black: the stand-in has no per-entity colour.</summary>
        public System.Drawing.Color Color { get; } = System.Drawing.Color.Black;

        public float LineWeight { get; } = 1f;

        internal bool IsEmpty
        {
            get { return Min == null; }
        }

        /// <summary>Makes the box the one around the points (empty when there are none).</summary>
        internal void SetBox(IEnumerable<Point3D> points)
        {
            Min = Max = null;
            foreach (Point3D p in points) Include(p, p);
        }

        /// <summary>Grows the box to take in the box from 'min' to 'max'.</summary>
        internal void Include(Point3D min, Point3D max)
        {
            if (min == null) return;
            if (Min == null)
            {
                Min = min;
                Max = max;
                return;
            }
            Min = new Point3D(Math.Min(Min.X, min.X), Math.Min(Min.Y, min.Y), Math.Min(Min.Z, min.Z));
            Max = new Point3D(Math.Max(Max.X, max.X), Math.Max(Max.Y, max.Y), Math.Max(Max.Z, max.Z));
        }

        internal void Include(Entity other)
        {
            Include(other.Min, other.Max);
        }

        /// <summary>The box swept along (dx, dy, dz): itself plus its shifted copy.</summary>
        internal void Extrude(double dx, double dy, double dz)
        {
            if (IsEmpty) return;
            Include(Shift(Min, dx, dy, dz), Shift(Max, dx, dy, dz));
        }

        /// <summary>The box of an ellipse (or circle) with radii rx along the plane's first axis and ry along its second.</summary>
        internal void SetEllipse(Plane plane, Point3D center, double rx, double ry)
        {
            double hx = Math.Sqrt(Square(rx * plane.AxisX.X) + Square(ry * plane.AxisY.X));
            double hy = Math.Sqrt(Square(rx * plane.AxisX.Y) + Square(ry * plane.AxisY.Y));
            double hz = Math.Sqrt(Square(rx * plane.AxisX.Z) + Square(ry * plane.AxisY.Z));
            Min = Shift(center, -hx, -hy, -hz);
            Max = Shift(center, hx, hy, hz);
        }

        internal static Point3D Shift(Point3D p, double dx, double dy, double dz)
        {
            return new Point3D(p.X + dx, p.Y + dy, p.Z + dz);
        }

        private static double Square(double value)
        {
            return value * value;
        }
    }

    /// <summary>Marks the entities that are curves: Line, Circle, Ellipse, CompositeCurve.</summary>
    public interface ICurve
    {
    }

    /// <summary>
    /// A solid, kept as its axis-aligned box. Translate moves the box; Rotate keeps the box around
    /// the rotated corners. Boolean operations work on the boxes (see Difference and Union).
    /// </summary>
    public class Solid : Entity
    {
        public Solid()
        {
        }

        /// <summary>A copy of another solid's box and layer.</summary>
        public Solid(Solid another)
        {
            CopyFrom(another);
        }

        /// <summary>Lowest corner of the box; null for an empty solid.</summary>
        public Point3D BoxMin
        {
            get { return Min; }
        }

        /// <summary>Highest corner of the box; null for an empty solid.</summary>
        public Point3D BoxMax
        {
            get { return Max; }
        }

        public void Translate(double dx, double dy, double dz)
        {
            if (IsEmpty) return;
            Min = Shift(Min, dx, dy, dz);
            Max = Shift(Max, dx, dy, dz);
        }

        public void Translate(Vector3D delta)
        {
            Translate(delta.X, delta.Y, delta.Z);
        }

        /// <summary>
        /// Right-handed rotation by angleInRadians about the axis through the origin. The box
        /// becomes the axis-aligned box of its eight rotated corners (exact for quarter turns about
        /// X, Y or Z, up to rounding; larger than the shape for other angles).
        /// </summary>
        public void Rotate(double angleInRadians, Vector3D axis)
        {
            if (IsEmpty) return;
            var k = new Vector3D(axis.X, axis.Y, axis.Z);
            k.Normalize();
            double cos = Math.Cos(angleInRadians), sin = Math.Sin(angleInRadians);
            var corners = new List<Point3D>();
            foreach (double x in new[] { Min.X, Max.X })
            foreach (double y in new[] { Min.Y, Max.Y })
            foreach (double z in new[] { Min.Z, Max.Z })
            {
                // Rodrigues: v cos + (k × v) sin + k (k · v)(1 − cos).
                double dot = k.X * x + k.Y * y + k.Z * z;
                corners.Add(new Point3D(
                    x * cos + (k.Y * z - k.Z * y) * sin + k.X * dot * (1 - cos),
                    y * cos + (k.Z * x - k.X * z) * sin + k.Y * dot * (1 - cos),
                    z * cos + (k.X * y - k.Y * x) * sin + k.Z * dot * (1 - cos)));
            }
            SetBox(corners);
        }

        /// <summary>Box from the origin to (width, depth, height) along X, Y, Z.</summary>
        public static Solid CreateBox(double width, double depth, double height)
        {
            return CreateBox<Solid>(width, depth, height);
        }

        /// <summary>Box from the origin to (width, depth, height) along X, Y, Z.</summary>
        public static T CreateBox<T>(double width, double depth, double height) where T : Solid, new()
        {
            return Create<T>(new Point3D(0, 0, 0), new Point3D(width, depth, height));
        }

        /// <summary>Cylinder on the Z axis from z = 0 to z = height; slices (tessellation) is not used.</summary>
        public static T CreateCylinder<T>(double radius, double height, int slices) where T : Solid, new()
        {
            return Create<T>(new Point3D(-radius, -radius, 0), new Point3D(radius, radius, height));
        }

        /// <summary>Sphere centred on the origin; slices and stacks (tessellation) are not used.</summary>
        public static T CreateSphere<T>(double radius, int slices, int stacks) where T : Solid, new()
        {
            return Create<T>(new Point3D(-radius, -radius, -radius), new Point3D(radius, radius, radius));
        }

        /// <summary>
        /// a minus b. Null when the boxes do not overlap with some volume (touching is not
        /// overlapping) or either solid is empty, as a real boolean that has nothing to cut returns
        /// null. Where they overlap, the stand-in does not carve the box: it returns a one-element
        /// array holding the first solid itself, unchanged.
        /// </summary>
        public static T[] Difference<T>(T a, Solid b) where T : Solid
        {
            if (a.IsEmpty || b.IsEmpty || !Overlap(a, b, false)) return null;
            return new[] { a };
        }

        /// <summary>
        /// a united with b, as new solids of a's type (the inputs are not changed). When the boxes
        /// overlap or touch (or one is empty): one solid whose box holds both boxes, on a's layer.
        /// When they are apart: two solids, copies of a and of b, each on its own layer. Never null.
        /// </summary>
        public static T[] Union<T>(T a, Solid b) where T : Solid, new()
        {
            var first = new T();
            first.CopyFrom(a);
            if (a.IsEmpty || b.IsEmpty || Overlap(a, b, true))
            {
                first.Include(b);
                return new[] { first };
            }
            var second = new T();
            second.CopyFrom(b);
            return new[] { first, second };
        }

        /// <summary>One new solid whose box holds the boxes of all the solids, on the first one's layer.</summary>
        public static Solid Union(IEnumerable<Solid> solids)
        {
            var result = new Solid();
            Solid first = solids.FirstOrDefault();
            if (first != null) result.LayerIndex = first.LayerIndex;
            foreach (Solid solid in solids) result.Include(solid);
            return result;
        }

        /// <summary>Draws nothing: the stand-in has no renderer.</summary>
        protected virtual void DrawEdges(DrawParams data)
        {
        }

        /// <summary>Draws nothing: the stand-in has no renderer.</summary>
        protected virtual void DrawSilhouettes(DrawSilhouettesParams data)
        {
        }

        internal static T Create<T>(Point3D corner1, Point3D corner2) where T : Solid, new()
        {
            var solid = new T();
            solid.SetBox(new[] { corner1, corner2 });
            return solid;
        }

        private void CopyFrom(Solid another)
        {
            Min = another.Min;
            Max = another.Max;
            LayerIndex = another.LayerIndex;
        }

        private static bool Overlap(Solid a, Solid b, bool touchingCounts)
        {
            if (touchingCounts)
                return a.Min.X <= b.Max.X && b.Min.X <= a.Max.X
                    && a.Min.Y <= b.Max.Y && b.Min.Y <= a.Max.Y
                    && a.Min.Z <= b.Max.Z && b.Min.Z <= a.Max.Z;
            return a.Min.X < b.Max.X && b.Min.X < a.Max.X
                && a.Min.Y < b.Max.Y && b.Min.Y < a.Max.Y
                && a.Min.Z < b.Max.Z && b.Min.Z < a.Max.Z;
        }
    }

    /// <summary>A polygon mesh, kept as the box around its vertices.</summary>
    public class Mesh : Entity
    {
        /// <summary>
        /// Only the value the callers name. Callers also cast a raw 5 to this type; C# accepts
        /// any int for an enum, and the stand-in does not use the nature.
        /// </summary>
        public enum natureType
        {
            RichSmooth
        }

        /// <summary>An empty mesh.</summary>
        public Mesh(natureType nature)
        {
        }

        /// <summary>The flat polygon through the points.</summary>
        public static Mesh CreatePlanar(IList<Point3D> outline, natureType nature)
        {
            var mesh = new Mesh(nature);
            mesh.SetBox(outline);
            return mesh;
        }

        /// <summary>The flat area inside a closed curve; tolerance (tessellation) is not used.</summary>
        public static Mesh CreatePlanar(ICurve contour, double tolerance, natureType nature)
        {
            var mesh = new Mesh(nature);
            mesh.Include((Entity)contour);
            return mesh;
        }

        /// <summary>
        /// Adds another entity's geometry to this mesh (the box grows to hold it). Callers pass
        /// either no flags or (true, true); the stand-in does not use them.
        /// </summary>
        public void MergeWith(Entity other, bool flag1 = false, bool flag2 = false)
        {
            Include(other);
        }

        /// <summary>Nothing to do: the stand-in keeps no separate vertices to join.</summary>
        public void Weld()
        {
        }

        /// <summary>Sweeps the mesh along (dx, dy, dz): the box takes in its shifted copy.</summary>
        public void ExtrudePlanar(double dx, double dy, double dz)
        {
            Extrude(dx, dy, dz);
        }

        /// <summary>A new solid with this mesh's box.</summary>
        public Solid ConvertToSolid()
        {
            var solid = new Solid();
            solid.Include(this);
            return solid;
        }
    }

    /// <summary>A four-cornered face.</summary>
    public class Quad : Entity
    {
        public Quad(Point3D p1, Point3D p2, Point3D p3, Point3D p4)
        {
            SetBox(new[] { p1, p2, p3, p4 });
        }

        /// <summary>Corners given in the plane's coordinates.</summary>
        public Quad(Plane plane, Point2D p1, Point2D p2, Point2D p3, Point2D p4)
        {
            SetBox(new[] { p1, p2, p3, p4 }.Select(p => plane.PointAt(p.X, p.Y)));
        }

        /// <summary>One mesh with the quad's box.</summary>
        public Mesh[] GetPolygonMeshes()
        {
            return PolygonMeshes(this);
        }

        internal static Mesh[] PolygonMeshes(Entity face)
        {
            var mesh = new Mesh(default(Mesh.natureType));
            mesh.Include(face);
            return new[] { mesh };
        }
    }

    /// <summary>A three-cornered face.</summary>
    public class Triangle : Entity
    {
        public Triangle(Point3D p1, Point3D p2, Point3D p3)
        {
            SetBox(new[] { p1, p2, p3 });
        }

        /// <summary>One mesh with the triangle's box.</summary>
        public Mesh[] GetPolygonMeshes()
        {
            return Quad.PolygonMeshes(this);
        }
    }

    public class Circle : Entity, ICurve
    {
        /// <summary>Circle in a plane parallel to 'plane', centred on the model point 'center'.</summary>
        public Circle(Plane plane, Point3D center, double radius)
        {
            SetEllipse(plane, center, radius, radius);
        }

        /// <summary>Circle centred on the plane's origin.</summary>
        public Circle(Plane plane, double radius) : this(plane, plane.Origin, radius)
        {
        }
    }

    public class Ellipse : Entity, ICurve
    {
        /// <summary>Centre in the plane's coordinates; radiusX along its first axis, radiusY along its second.</summary>
        public Ellipse(Plane plane, Point2D center, double radiusX, double radiusY)
        {
            SetEllipse(plane, plane.PointAt(center.X, center.Y), radiusX, radiusY);
        }
    }

    public class Line : Entity, ICurve
    {
        public Line(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            SetBox(new[] { new Point3D(x1, y1, z1), new Point3D(x2, y2, z2) });
        }
    }

    /// <summary>Curves joined end to end; kept as the box around them all.</summary>
    public class CompositeCurve : Entity, ICurve
    {
        public CompositeCurve(IEnumerable<ICurve> curves)
        {
            foreach (ICurve curve in curves) Include((Entity)curve);
        }
    }

    /// <summary>A text label; kept as a point at the plane's origin (its size is not computed).</summary>
    public class Text : Entity
    {
        public enum alignmentType
        {
            MiddleCenter
        }

        public Text(Plane plane, string text, double height, alignmentType alignment)
        {
            SetBox(new[] { plane.Origin });
        }
    }

    /// <summary>The flat area inside a closed curve, from which solids and meshes are made.</summary>
    public class Region : Entity
    {
        public Region(ICurve contour)
        {
            Include((Entity)contour);
        }

        /// <summary>The region swept along 'direction'; tolerance (tessellation) and nature are not used.</summary>
        public Mesh ExtrudeAsMesh(Vector3D direction, double tolerance, Mesh.natureType nature)
        {
            var mesh = new Mesh(nature);
            mesh.Include(this);
            mesh.Extrude(direction.X, direction.Y, direction.Z);
            return mesh;
        }

        /// <summary>The region swept along (dx, dy, dz); tolerance (tessellation) is not used.</summary>
        public Solid ExtrudeAsSolid(double dx, double dy, double dz, double tolerance)
        {
            var solid = new Solid();
            solid.Include(this);
            solid.Extrude(dx, dy, dz);
            return solid;
        }

        /// <summary>
        /// The region swept along the rail. Kept plain: the rail's box grown on every side by the
        /// region's largest half-size (its radius, for a circle). Tolerance and method are not used.
        /// </summary>
        public T SweepAsSolid<T>(ICurve rail, double tolerance, sweepMethodType method) where T : Solid, new()
        {
            var path = (Entity)rail;
            var solid = new T();
            if (path.IsEmpty || IsEmpty) return solid;
            double r = Math.Max(Max.X - Min.X, Math.Max(Max.Y - Min.Y, Max.Z - Min.Z)) / 2;
            solid.Include(Shift(path.Min, -r, -r, -r), Shift(path.Max, r, r, r));
            return solid;
        }
    }
}
