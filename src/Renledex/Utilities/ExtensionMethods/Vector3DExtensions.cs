/*
 * Adds helpers to devDept's Vector3D: AngleBetween takes the arccosine of the dot product over the
 * two lengths, and Bisector writes into self the sum of the two inputs after each is normalized.
 */
using devDept.Geometry;
using System;

namespace Renledex.Utilities.ExtensionMethods
{
    public static class Vector3DExtensions
    {
        public static double AngleBetween(this Vector3D self, Vector3D V)
        {
            var dot = self.Dot(V);

            var cos = dot / (self.Length * V.Length);

            // The result is in radians, from 0 to π. A zero-length vector makes the division 0/0,
            // so the angle comes back NaN.
            return Math.Acos(cos);
        }

        public static double Dot(this Vector3D self, Vector3D V)
        {
            return self.X * V.X + self.Y * V.Y + self.Z * V.Z;
        }

        public static void Bisector(this Vector3D self, Vector3D v1, Vector3D v2)
        {
            v1.Normalize();
            Vector3D axis1 = v1;

            v2.Normalize();
            Vector3D axis2 = v2;

            // The sum is not normalized. For example, (1,0,0) and (0,2,0) become (1,0,0) and
            // (0,1,0), and self is set to (1,1,0), whose length is √2.
            self.X = axis1.X + axis2.X;
            self.Y = axis1.Y + axis2.Y;
            self.Z = axis1.Z + axis2.Z;

        }

    }
}
