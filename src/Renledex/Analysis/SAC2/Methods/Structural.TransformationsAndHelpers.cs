/*
 * Builds a 12x12 coordinate transformation matrix for each member of a 3D frame model and stacks
 * them along the third index of a 12x12xnels array. It also supplies small vector and matrix
 * helpers. One builder works out each member's 3x3 rotation from its end coordinates and Length,
 * with a fixed rule for vertical members. The other sets the local axes from a third node using
 * two normalised cross products. Both repeat the 3x3 rotation over the four groups of three
 * degrees of freedom. The remaining helpers copy arrays, pull out rows and columns, take column
 * extremes, interpolate a tapered width, and compute determinants and adjoints by cofactor
 * expansion.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static double[,,] TransformationMatrix_BetaAngle(double[,] XYZ, int[,] CON, double[] Length, int nels)
        {
            int
                i,
                j;
            double
                cx, cy,
                xi, yi, zi, xj, yj, zj,
                P, p, cz, wY, wZ, xy, dE;
            double[,] mt = new double[3, 3];
            double[,,] R = new double[12, 12, nels];

            for (i = 0; i < nels; i++)
            {
                // mt is reused across members, and each case below writes only some of its
                // entries, so clearing it stops values from the previous member leaking into this
                // one.
                Zero(ref mt, 3, 3);

                j = CON[i, 0];
                xi = XYZ[j, 0];
                yi = XYZ[j, 1];
                zi = XYZ[j, 2];

                j = CON[i, 1];
                xj = XYZ[j, 0];
                yj = XYZ[j, 1];
                zj = XYZ[j, 2];

                // A member counts as vertical when its ends share x and y; P would then be zero
                // and the general formulas would divide by it. Example: (0,0,0) to (0,0,5) has zj
                // > zi, giving rows (0,0,1), (0,1,0), (-1,0,0).
                if (xi == xj && yi == yj)             //  If this member is vertical,
                {
                    // Ends where zj is not above zi, including equal z, take the mirrored matrix
                    // whose local x points down the global z axis.
                    if (!(zj > zi))
                    {
                        mt[0, 2] = -1;
                        mt[1, 1] = 1;
                        mt[2, 0] = 1;
                    }
                    else
                    {          //  then the  transformation
                        mt[0, 2] = 1;            //  matrix is as follows.
                        mt[1, 1] = 1;
                        mt[2, 0] = -1;
                    }
                }
                else
                {                    //  If this member is not vertical,
                    // The direction cosines divide by the supplied Length, not a distance
                    // recomputed from XYZ, so Length[i] must match the coordinates for the rows to
                    // have unit length.
                    dE = Length[i];
                    cx = (xj - xi) / dE;
                    cy = (yj - yi) / dE;
                    cz = (zj - zi) / dE; //  then the transformation matrix
                    P = Math.Sqrt(cx * cx + cy * cy); //  is as follows.

                    // Only members whose ends differ in all three coordinates use this branch.
                    // Here dE is reused as the plan angle atan2(cy, cx), and its sine and cosine
                    // rotate the second and third rows.
                    if (xi != xj && yi != yj && zi != zj)
                    {
                        dE = Math.Atan2(cy, cx);
                        wZ = -cy / P;
                        p = cx / P;
                        mt[0, 0] = cx;
                        mt[1, 0] = (-cx * cz * Math.Sin(dE) - cy * Math.Cos(dE)) / P;
                        mt[2, 0] = (-cx * cz * Math.Cos(dE) + cy * Math.Sin(dE)) / P;
                        mt[0, 1] = cy;
                        mt[1, 1] = (-cy * cz * Math.Sin(dE) + cx * Math.Cos(dE)) / P;
                        mt[2, 1] = (-cy * cz * Math.Cos(dE) - cx * Math.Sin(dE)) / P;
                        mt[0, 2] = cz;
                        mt[1, 2] = Math.Sin(dE) * P;
                        mt[2, 2] = Math.Cos(dE) * P;
                    }
                    else
                    {
                        // Example for (0,0,0) to (3,4,0) with length 5: cx=0.6, cy=0.8, cz=0 and
                        // P=1, giving rows (0.6,0.8,0), (-0.8,0.6,0), (0,0,1).
                        wZ = -cy / P;
                        wY = -(cx * cz) / P;
                        xy = -(cy * cz) / P;
                        mt[0, 0] = cx;
                        mt[1, 0] = wZ;
                        mt[2, 0] = wY;
                        mt[0, 1] = cy;
                        mt[1, 1] = cx / P;
                        mt[2, 1] = xy;
                        mt[0, 2] = cz;
                        mt[1, 2] = 0;
                        mt[2, 2] = P;
                    }
                }
                // The same mt is passed with row and column offsets 0, 3, 6 and 9, one for each
                // group of three of the twelve degrees of freedom in member i's slice.
                PartialSliceInsertion(ref R, mt, 0, 0, i);
                PartialSliceInsertion(ref R, mt, 3, 3, i);
                PartialSliceInsertion(ref R, mt, 6, 6, i);
                PartialSliceInsertion(ref R, mt, 9, 9, i);
            }
            return R;
        }
        // Constructs a transformation matrix for each member
        // R = coordinate system transformation matrix.
        public static double[,,] TransformationMatrix_kNodes(int[,] CON, double[,] XYZ, int nels)
        {
            int i, j, kk, jj;
            double[] wMembL, wMembP,
                     wResu = new double[3];

            double[,] S = new double[12, 12];

            double[,,] R = new double[12, 12, nels];

            for (i = 0; i < nels; i++)
            {          // i represents a particular member while j designations which node is to be used for the calculation
                // Column 0 is the reference node for both ElementDC calls. Column 1 gives the
                // member direction, and column 2 gives a node that fixes how the local axes are
                // turned about it.
                j = CON[i, 0]; // cosines of direction and kk is used to break the resulting matrix into 3x3 submatrices
                int k1 = CON[i, 1];  // inside the R matrix when storing values from S.
                int k2 = CON[i, 2];
                double[] kl1 = ElementDC(j, k1, XYZ);
                wMembL = kl1;
                double[] kl2 = ElementDC(j, k2, XYZ);
                wMembP = kl2;

                // wResu is the unit normal to the plane of the two directions, and wMembP is
                // rebuilt as the unit vector in that plane perpendicular to the member. The third
                // node must not lie on the member's line, or the first cross product has zero
                // length and its normalisation divides by zero.
                wResu = CrossProduct(wMembL, wMembP);
                wMembP = CrossProduct(wResu, wMembL);
                // A fresh S for each member keeps one member's entries out of the next.
                S = new double[12, 12];
                kk = 0;

                // For kk = 0, 3, 6 and 9, the three axes are written as the columns of a 3x3 block
                // on the diagonal, so after the transpose each block holds the axes as rows.
                do
                {
                    for (jj = 0; jj < 3; jj++)
                    {
                        S[kk + jj, kk] = wMembL[jj];
                        S[kk + jj, kk + 1] = wMembP[jj];
                        S[kk + jj, kk + 2] = wResu[jj];

                    }
                    kk += 3;
                } while (!(kk >= 12));

                S = Transpose(S);
                SliceInsertion(ref R, S, 12, 12, i);
            }

            return R;
        }
        /// <summary>
        /// Interpolates linearly from jendwidth at X = 0 to iendwidth at X = len. Example:
        /// iendwidth 10, jendwidth 20, len 4 and X 1 give 20 - 10/4*1 = 17.5. A len of zero divides
        /// by zero.
        /// </summary>
        public static double Width(double iendwidth, double jendwidth, double len, double X)
        {
            double width = jendwidth - iendwidth;
            width /= len;
            width *= X;
            return jendwidth - width;
        }
        /// <summary>
        /// Each entry is the signed determinant of the minor returned by Minor, and the transpose
        /// of that cofactor matrix is the adjoint. Because the determinant is recursive, the cost
        /// grows factorially with size.
        /// </summary>
        private static double[,] Adjoint(double[,] m)
        {
            int rows = m.GetLength(0), i, j;
            int cols = m.GetLength(1);
            double[,] adj;

            if (rows != cols) throw new ArgumentOutOfRangeException("Dimension", rows, "The matrix must be square!");

            adj = new double[rows, cols];

            for (i = 0; i < rows; i++)
            {
                for (j = 0; j < cols; j++)
                {
                    adj[i, j] = Math.Pow(-1, i + j) * Determinant(Minor(m, i, j));
                }
            }



            return Transpose(adj);
        }
        private static double[] CrossProduct(double[] p, double[] q)
        {
            double[] T = new double[3];

            T[0] = (p[1] * q[2]) - (p[2] * q[1]);
            T[1] = (p[2] * q[0]) - (p[0] * q[2]);
            T[2] = (p[0] * q[1]) - (p[1] * q[0]);

            // The result is scaled to unit length, so parallel or zero input vectors give t = 0
            // and NaN components.
            double t = (Math.Sqrt((T[0] * T[0]) + (T[1] * T[1]) + (T[2] * T[2])));
            T[0] = T[0] / t;
            T[1] = T[1] / t;
            T[2] = T[2] / t;

            return T;
        }
        private static double Determinant(double[,] m)
        {
            int rows = m.GetLength(0);
            int cols = m.GetLength(1);
            if (rows != cols)
                throw new ArgumentOutOfRangeException("Dimension", rows, "The matrix must be square!");

            // Expansion runs along the first row and recurses on each minor until it reaches a 1x1
            // matrix; the sign alternates with the column index.
            if (rows == 1)
                return m[0, 0];

            double d = 0;
            for (int i = 0; i < rows; i++)
            {
                d += Math.Pow(-1, i) * m[0, i] * Determinant(Minor(m, 0, i));
            }

            return d;
        }
        private static double DotProduct(double[] a, double[] b)
        {
            // The length is taken from a, so b must have at least as many elements.
            int i, n = a.GetLength(0);
            double DP = 0;

            for (i = 0; i < n; i++)
            {
                DP = DP + a[i] * b[i];
            }
            return DP;
        }
        /// <summary>
        /// These Equate overloads copy the leading elements of b into an array a that must already
        /// be allocated at least that large; nothing is resized.
        /// </summary>
        private static void Equate(ref int[] a, int[] b, int n)
        {
            for (int i = 0; i < n; i++)
            {
                a[i] = b[i];
            }
        }
        private static void Equate(ref double[] a, double[] b, int n)
        {
            for (int i = 0; i < n; i++)
            {
                a[i] = b[i];
            }
        }
        private static void Equate(ref double[,] a, double[,] b, int r, int c)
        {
            int i, j;

            for (i = 0; i < r; i++)
            {
                for (j = 0; j < c; j++)
                {
                    a[i, j] = b[i, j];
                }
            }

        }
        private static void Equate(ref double[,,] a, double[,,] b, int r, int c, int n)
        {
            int i, j, k;

            for (i = 0; i < r; i++)
            {
                for (j = 0; j < c; j++)
                {
                    for (k = 0; k < n; k++)
                    {
                        a[i, j, k] = b[i, j, k];
                    }
                }
            }
        }
        /// <summary>
        /// This overload appends every element of b to the end of a without clearing a first.
        /// </summary>
        private static void Equate(ref List<double> a, List<double> b)
        {
            int i;
            double value;
            int max = b.Count();
            for (i = 0; i < max; i++)
            {
                value = b.ElementAt(i);
                a.Add(value);
            }
        }
        /// <summary>
        /// Returns the first r entries of column n.
        /// </summary>
        private static double[] ExtractColumn(double[,] a, int r, int n)
        {
            int i;
            double[] d = new double[r];

            for (i = 0; i < r; i++)
            {
                d[i] = a[i, n];
            }
            return d;
        }
        private static double[] ExtractRow(double[,] a, int c, int n)
        {        // extracts the nth occurence of a row
            int i;                             // from matrix a with c columns

            double[] d = new double[c];

            for (i = 0; i < c; i++)
            {
                d[i] = a[n, i];
            }
            return d;
        }
        private static double[] Extremes(double[,] m, int col, int nr)
        {              // in m(row,row,row,row) returns the extreme values of columns,
            int i;                                    // res[0] = maximum, res[1] = minimum
            double max = 0,                             // col index of the column,
            min = 0,                                    // nr number of rows
            value = 0;
            // max and min start at 0, so the result always spans zero. An all-positive column
            // reports a minimum of 0, an all-negative one a maximum of 0, and nr of 0 gives {0,
            // 0}.
            for (i = 0; i < nr; i++)
            {
                value = m[i, col];
                if (value > max)
                {
                    max = value;
                }
                if (value < min)
                {
                    min = value;
                }
            }
            return new double[] { max, min };       //return from the previous loop the max and min values
        }              //res[0] = maximum value, res[1] = minimum value
    }
}
