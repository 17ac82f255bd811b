/*
 * A three-component vector whose X, Y and Z map to entries 0, 1 and 2 of the base Vector's data,
 * which the constructor sizes to 3.
 */
using System;
using Renledex.Core.LinAlg;

namespace Renledex.Core.Math
{
    /// <summary>
    ///     A three dimensional vector [X, Y, Z]; the base of <see cref="Geometry.Point3D" />.
    /// </summary>
    [Serializable]
    public class Vector3D : Vector
    {
        public Vector3D() : base(3)
        {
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

        public double Z
        {
            get { return data[2]; }
            set { data[2] = value; }
        }

        /// <summary>
        /// Returns a new vector and leaves v unchanged: (1, 2, 3) * 2 gives (2, 4, 6).
        /// </summary>
        public static Vector3D operator *(Vector3D v, double factor)
        {
            return new Vector3D { X = v.X * factor, Y = v.Y * factor, Z = v.Z * factor };
        }
    }
}
