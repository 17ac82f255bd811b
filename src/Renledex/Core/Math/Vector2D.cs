using System;
using Renledex.Core.LinAlg;

namespace Renledex.Core.Math
{
    /// <summary>
    ///     A two dimensional vector [X, Y]; the base of <see cref="Geometry.Point2D" />.
    /// </summary>
    [Serializable]
    public class Vector2D : Vector
    {
        public Vector2D() : base(2)
        {
        }

        public Vector2D(double x, double y) : base(2)
        {
            X = x;
            Y = y;
        }

        public double X
        {
            get { return data[0]; }
            set { data[0] = value; }
        }

        public double Y
        {
            get { return data[1]; }
            set { data[1] = value; }
        }

        /// <summary>
        ///     The unsigned angle to another vector, in radians (0 to pi).
        /// </summary>
        public double AngleBetween(Vector2D v)
        {
            // Rounding keeps the cosine inside [-1, 1] so that Acos gives no NaN.
            return System.Math.Acos(System.Math.Round(Dot(v) / (L2Norm() * v.L2Norm()), 6));
        }

        /// <summary>
        ///     Rotates this vector counterclockwise in place by an angle in radians.
        /// </summary>
        public void Rotate(double angle)
        {
            double cos = System.Math.Cos(angle);
            double sin = System.Math.Sin(angle);
            double x = X;
            X = x * cos - Y * sin;
            Y = x * sin + Y * cos;
        }

        public Vector2D Scale(double factor)
        {
            return new Vector2D(X * factor, Y * factor);
        }

        public static Vector2D operator *(Vector2D v, double factor)
        {
            return v.Scale(factor);
        }

        public static Vector2D operator *(double factor, Vector2D v)
        {
            return v.Scale(factor);
        }

        public static Vector2D operator +(Vector2D v1, Vector2D v2)
        {
            return new Vector2D(v1.X + v2.X, v1.Y + v2.Y);
        }
    }
}
