using System;

namespace Renledex.Core.LinAlg
{
    /// <summary>
    /// 3x3 rotation matrix; the default constructor yields all zeros, not the identity.
    /// </summary>
    [Serializable]
    public class RotationMatrix : Matrix
    {
        public RotationMatrix()
            : base(3, 3)
        {

        }
        /// <summary>
        /// Copy contructor
        /// </summary>
        public RotationMatrix(Matrix A)
            : base(A)
        { }

        /// <summary>
        /// Creation of a 3x3 rotation matrix using 3 vectors in premise of unit length
        /// </summary>
        /// <param name="i">First rotated unit vector</param>
        /// <param name="j">Second rotated unit vector</param>
        /// <param name="k">Third rotated unit vector</param>
        public RotationMatrix(Vector i, Vector j, Vector k)
            : base(3, 3)
        {
            Vector e_x = new Vector(3),
                e_y = new Vector(3),
                e_z = new Vector(3);

            e_x.data[0] = 1.0d;
            e_y.data[1] = 1.0d;
            e_z.data[2] = 1.0d;

            this.data[0, 0] = e_x.Dot(i);
            this.data[1, 0] = e_x.Dot(j);
            this.data[2, 0] = e_x.Dot(k);

            this.data[0, 1] = e_y.Dot(i);
            this.data[1, 1] = e_y.Dot(j);
            this.data[2, 1] = e_y.Dot(k);

            this.data[0, 2] = e_z.Dot(i);
            this.data[1, 2] = e_z.Dot(j);
            this.data[2, 2] = e_z.Dot(k);
        }
    }
}
