/*
 * Plane vector helpers for rotation, the unsigned angle between two vectors, and the dot product.
 */
using System;
using System.Windows;

namespace Renledex.Utilities.ExtensionMethods
{
    public static class VectorExtensions
    {
        /// <summary>
        /// The angle is in radians, and a positive angle turns +X toward +Y; for example, (1, 0)
        /// rotated by π/2 gives about (0, 1).
        /// </summary>
        public static Vector Rotate(this Vector self, double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);

            double x = self.X;
            double y = self.Y;

            Vector rV = new Vector();
            rV.X = (cos * x) - (sin * y);
            rV.Y = (sin * x) + (cos * y);
            return rV;
        }

        public static double AngleBetween(this Vector self, Vector v)
        {
            var sca = self.Dot(v);
            var len = Math.Sqrt(self.X * self.X + self.Y * self.Y) * Math.Sqrt(v.X * v.X + v.Y * v.Y);
            // Rounding to six places keeps a ratio such as 1.0000000002 inside Acos's domain. The
            // result lies between 0 and π, and a zero-length vector gives NaN.
            return Math.Acos(Math.Round(sca / len, 6));
        }

        public static double Dot(this Vector self, Vector v)
        {
            return self.X * v.X + self.Y * v.Y;
        }
    }
}
