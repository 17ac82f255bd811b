// Stand-in for devDept Eyeshot's geometry types (a renderer that is not rebuilt): only the members CallaDor calls.
using System;

namespace devDept.Geometry
{
    /// <summary>A point in model space. Read-only: the callers only read it.</summary>
    public class Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double DistanceTo(Point3D other)
        {
            double dx = other.X - X, dy = other.Y - Y, dz = other.Z - Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>{ X, Y, Z }.</summary>
        public double[] ToArray()
        {
            return new[] { X, Y, Z };
        }

        public static Point3D operator +(Point3D p, Vector3D v)
        {
            return new Point3D(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }

        public static Point3D operator *(double factor, Point3D p)
        {
            return new Point3D(factor * p.X, factor * p.Y, factor * p.Z);
        }
    }

    /// <summary>
    /// A direction. A class with settable coordinates: the project's extension methods
    /// (Vector3DExtensions) change the vectors they are given. There is deliberately no instance
    /// Dot method, so that self.Dot(v) keeps binding to the project's extension method.
    /// </summary>
    public class Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>The vector from 'from' to 'to'.</summary>
        public Vector3D(Point3D from, Point3D to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z)
        {
        }

        /// <summary>From { X, Y, Z }.</summary>
        public Vector3D(double[] coordinates) : this(coordinates[0], coordinates[1], coordinates[2])
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        /// <summary>Scales this vector to length 1 in place; a zero vector is left as it is.</summary>
        public void Normalize()
        {
            double length = Length;
            if (length == 0) return;
            X /= length;
            Y /= length;
            Z /= length;
        }

        // A new vector on each read, since vectors can be changed.
        public static Vector3D AxisX { get { return new Vector3D(1, 0, 0); } }
        public static Vector3D AxisY { get { return new Vector3D(0, 1, 0); } }
        public static Vector3D AxisZ { get { return new Vector3D(0, 0, 1); } }
    }

    /// <summary>A point in a plane's own coordinates (see Plane).</summary>
    public class Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    /// <summary>
    /// A plane through the origin with two in-plane axes; a Point2D (x, y) on it is the model point
    /// x·AxisX + y·AxisY. XY: axes X and Y (normal Z). ZX: axes Z and X (normal Y).
    /// </summary>
    public class Plane
    {
        internal readonly Point3D Origin;
        internal readonly Vector3D AxisX;
        internal readonly Vector3D AxisY;

        private Plane(Vector3D axisX, Vector3D axisY)
        {
            Origin = new Point3D(0, 0, 0);
            AxisX = axisX;
            AxisY = axisY;
        }

        public static Plane XY { get; } = new Plane(new Vector3D(1, 0, 0), new Vector3D(0, 1, 0));
        public static Plane ZX { get; } = new Plane(new Vector3D(0, 0, 1), new Vector3D(1, 0, 0));

        /// <summary>The model point at plane coordinates (x, y).</summary>
        internal Point3D PointAt(double x, double y)
        {
            return new Point3D(
                Origin.X + x * AxisX.X + y * AxisY.X,
                Origin.Y + x * AxisX.Y + y * AxisY.Y,
                Origin.Z + x * AxisX.Z + y * AxisY.Z);
        }
    }
}
