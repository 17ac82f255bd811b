/*
 * Numerical helpers for the structural analysis: five-point Gauss quadrature over a member segment
 * and small dense-matrix tools for inversion, linear solves and arithmetic. GaussPoints fills a
 * node/weight table that each Integral_1 and Integral_2 overload maps from [-1,1] onto [lower,
 * upper], and each overload divides an integrand by a section value evaluated at the local
 * distance from lower. The matrix helpers work on rectangular double[,] arrays and signal singular
 * input either by returning a zero matrix or through a success flag that the caller must read.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Renledex.Core;
using Renledex.Core.Voids;
using Renledex.Core.Reinforcement;
using Renledex.Core.Connection;
using Renledex.Utilities.RangeValidation;
using Renledex.Analysis.SAC2.Results;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        #region Structural

       
        #region PCA_Code_HelperMethods
        /// <summary>
        /// Fills row i of W with a node on [-1,1] (column 0) and its weight (column 1); the weights
        /// in each case add up to about 2, the length of that interval. Any n other than 1 to 5,
        /// including 10, takes the default branch and writes ten rows, so W must then have at least
        /// ten rows or the writes throw IndexOutOfRangeException.
        /// </summary>
        private static void GaussPoints(ref double[,] W, int n)
        {
            // W(i,j) where i ... integration point; j = 0: location, j = 1: weight
            switch (n)
            {
                case 1:
                    {
                        W[0, 0] = 0.000;
                        W[0, 1] = 2.0;
                        return;
                    }
                case 2:
                    {
                        W[0, 0] = 0.5773502691896257;
                        W[0, 1] = 1.0;
                        W[1, 0] = -0.5773502691896257;
                        W[1, 1] = 1.0;
                        return;
                    }
                case 3:
                    {
                        W[0, 0] = -0.774566692;
                        W[0, 1] = 0.5555555556;
                        W[1, 0] = 0.000;
                        W[1, 1] = 0.8888888889;
                        W[2, 0] = 0.774566692;
                        W[2, 1] = 0.5555555556;
                        return;
                    }
                case 4:
                    {
                        W[0, 0] = -0.8611363116;
                        W[0, 1] = 0.3478548451;
                        W[1, 0] = -0.3399810436;
                        W[1, 1] = 0.6521451549;
                        W[2, 0] = 0.8611363116;
                        W[2, 1] = 0.3478548451;
                        W[3, 0] = 0.3399810436;
                        W[3, 1] = 0.6521451549;
                        return;
                    }
                case 5:
                    {
                        W[0, 0] = 0.000;
                        W[0, 1] = 0.5688888888888889;
                        W[1, 0] = -0.5384693101056831;
                        W[1, 1] = 0.4786286704993665;
                        W[2, 0] = 0.5384693101056831;
                        W[2, 1] = 0.4786286704993665;
                        W[3, 0] = -0.906179845938664;
                        W[3, 1] = 0.2369268850561891;
                        W[4, 0] = 0.906179845938664;
                        W[4, 1] = 0.2369268850561891;
                        return;
                    }
                case 10:
                default:
                    {
                        W[0, 0] = -0.97390653;
                        W[0, 1] = 0.06667134;
                        W[1, 0] = -0.86506337;
                        W[1, 1] = 0.14945135;
                        W[2, 0] = -0.67940957;
                        W[2, 1] = 0.21908636;

                        W[3, 0] = -0.43339539;
                        W[3, 1] = 0.26926672;
                        W[4, 0] = -0.14887434;
                        W[4, 1] = 0.29552422;
                        W[5, 0] = 0.14887434;
                        W[5, 1] = 0.29552422;

                        W[6, 0] = 0.43339539;
                        W[6, 1] = 0.26926672;
                        W[7, 0] = 0.67940957;
                        W[7, 1] = 0.21908636;
                        W[8, 0] = 0.86506337;
                        W[8, 1] = 0.14945135;
                        W[9, 0] = 0.97390653;
                        W[9, 1] = 0.06667134;
                        return;
                    }
            }

        }
        #endregion
        #region PCA_CODE_HelperMethods
        /// <summary>
        /// Five-point Gauss quadrature over [lower, upper] of
        /// c*(x-b)^m*x^e / (n*prop*sectionValue), where sectionValue is F evaluated at the
        /// distance from lower.
        /// </summary>
        private static double Integral_1(double lower, double upper, double c, double b, double m, double e, double n, double prop, Func<double, double, double, double, double> F, double arg1, double arg2, double arg3)
        {
            //lower = location of Node
            //upper = location on next Node
            //lower or upper values are used for the lower and upper integration limits
            double IntegratedForce = 0;
            int i;
            int n_points = 5;
            double[,] gauss = new double[n_points, 2];

            GaussPoints(ref gauss, n_points);

            for (i = 0; i < n_points; i++)
            {
                double x;
                double modulusFactor;

                // Maps the node t from [-1,1] onto [lower, upper]; for lower = 0, upper = 2 and t
                // = 0 this gives x = 1, and the matching scale factor 0.5*(upper-lower) below is
                // 1.
                x = .5 * (lower + upper) + .5 * (upper - lower) * gauss[i, 0];
                double sectionValue = 0;
                
               
                // Equal arg1 and arg2 are treated as a constant section, so F is skipped and arg1
                // itself is the section value; otherwise F receives the distance x - lower
                // measured from the start of the segment.
                if (arg1 == arg2)
                {
                    sectionValue = arg1;
                }
                else
                {
                    sectionValue = F(arg1, arg2, arg3, x - lower);

                }

                // Math.Pow returns NaN for a negative x - b raised to a non-integer m, and that
                // NaN then carries into the sum.
                double numerator = (c * Math.Pow((x - b), m) * Math.Pow(x, e));

                modulusFactor = n * prop;

                // A zero sectionValue, n or prop makes this term infinite or NaN, and that carries
                // into the sum.
                double force = ((numerator / modulusFactor) * (1 / sectionValue) );
                // Each term is weighted by the Gauss weight and by the half-length of the
                // interval, which is the Jacobian of the mapping above.
                double force_1 = (force * (.5 * (upper - lower)) * gauss[i, 1]);
                IntegratedForce += force_1;
            }
            return IntegratedForce;
        }

        /// <summary>
        /// Same quadrature as the four-argument overload, except that F takes arg4 as a fifth
        /// argument after the local distance.
        /// </summary>
        private static double Integral_1(double lower, double upper, double c, double b, double m, double e, double n, double prop, Func<double, double, double, double, double, double> F, double arg1, double arg2, double arg3, double arg4)
        {
            double IntegratedForce = 0;
            int i;
            int n_points = 5;
            double[,] gauss = new double[n_points, 2];

            GaussPoints(ref gauss, n_points);

            for (i = 0; i < n_points; i++)
            {
                double x;
                double modulusFactor;

                x = .5 * (lower + upper) + .5 * (upper - lower) * gauss[i, 0];
                double sectionValue = 0;
                if(arg1 == arg2)
                {
                    sectionValue = arg1;
                }
                else
                {
                    sectionValue = F(arg1, arg2, arg3, x - lower, arg4);
                   
                }
               
                double numerator = (c* Math.Pow((x - b), m) * Math.Pow(x, e));

                modulusFactor = n * prop;

                // As in the other overload, a zero section value, n or prop leaves an infinite or
                // NaN term in the sum.
                double force = ((numerator / modulusFactor) * (1 /sectionValue)); 
                double force_1 = (force * (.5 * (upper - lower)) * gauss[i, 1]);
                IntegratedForce += force_1;
            }
            return IntegratedForce;
        }
        /// <summary>
        /// Works like Integral_1, but the numerator uses the caller's function G(x) instead of
        /// (x-b)^m and divides only by prop, with no n factor.
        /// </summary>
        private static double Integral_2(double lower, double upper, double c, double e, double prop, Func < double, double> G, Func<double, double, double, double, double> F, double arg1, double arg2, double arg3)
        {
            double IntegratedForce = 0;

            int i;
            int n_points = 5;
            // gauss = [x, w]
            double[,] gauss = new double[n_points, 2];

            GaussPoints(ref gauss, n_points);
            for (i = 0; i < n_points; i++)
            {
                double x;
                double modulusFactor;

                x = .5 * (lower + upper) + .5 * (upper - lower) * gauss[i, 0];
                double sectionValue = 0;
                if (arg1 == arg2)
                {
                    sectionValue = arg1;
                }
                else
                {
                    sectionValue = F(arg1, arg2, arg3, x - lower);

                }

                // G is evaluated at the absolute position x, while F below receives the distance
                // from lower.
                double numerator = c * G(x) * Math.Pow(x, e);

                modulusFactor = (prop );

                double force = (numerator / modulusFactor)*(1 / sectionValue);
                double force_1 = (force * (.5 * (upper - lower)) * gauss[i, 1]);
                IntegratedForce += force_1;
            }
            return IntegratedForce;
        }

        /// <summary>
        /// Five-argument F variant of Integral_2; arg4 is passed through to F unchanged.
        /// </summary>
        private static double Integral_2(double lower, double upper, double c, double e, double prop, Func<double, double> G, Func<double, double, double, double, double, double> F, double arg1, double arg2, double arg3, double arg4)
        {
            double IntegratedForce = 0;

            int i;
            int n_points = 5;
            // gauss = [x, w]
            double[,] gauss = new double[n_points, 2];

            GaussPoints(ref gauss, n_points);
            for (i = 0; i < n_points; i++)
            {
                double x;
                double modulusFactor;

                x = .5 * (lower + upper) + .5 * (upper - lower) * gauss[i, 0];
                double sectionValue = 0;
                if (arg1 == arg2)
                {
                    sectionValue = arg1;
                }
                else
                {
                    sectionValue = F(arg1, arg2, arg3, x - lower, arg4);

                }

                double numerator = c * G(x) * Math.Pow(x, e);

                modulusFactor = (prop);

                double force = (numerator / modulusFactor) * (1 / sectionValue);
                double force_1 = (force * (.5 * (upper - lower)) * gauss[i, 1]);
                IntegratedForce += force_1;
            }
            return IntegratedForce;
        }
        /// <summary>
        /// Computes the inverse as the Adjoint result divided entry by entry by the Determinant
        /// result.
        /// </summary>
        private static double[,] Inverse(double[,] m)
        {
            int i,j ;
            int n = m.GetLength(0);
            int mm = m.GetLength(1);
            double[,] Inv = new double[n, mm];
            double det = Determinant(m);
            // Only an exact zero determinant is caught, and it returns the all-zero n by mm
            // matrix, so callers cannot tell that from a real result without checking it; a tiny
            // non-zero determinant still divides through.
            if (det == 0)
            {
                return Inv;
            }
            else
            {
                m = Adjoint(m);

                for (i = 0; i < n; i++)
                    for (j = 0; j < mm; j++)
                        Inv[i, j] = m[i, j] / det;
            }
            return Inv;
        }
        /// <summary>
        /// Closed-form 2x2 inverse: swap the diagonal, negate the off-diagonal and scale by 1/det.
        /// For [[2,1],[1,1]] det is 1, giving [[1,-1],[-1,2]].
        /// </summary>
        private static double[,] Inverse2x2(double[,] M, out bool success)
        {
            double aa = M[0, 0];
            double bb = M[0, 1];
            double cc = M[1, 0];
            double dd = M[1, 1];
            success = true;
            // A zero determinant makes this division infinite rather than throwing, and NaN input
            // makes it NaN; both are caught just below.
            double invdet = 1 / (aa * dd - bb * cc);

            // inv = A^-1
            if (double.IsInfinity(invdet) || double.IsNaN(invdet))
            {
                success = false;
            }

            // The matrix is returned even when success is false, and its entries are then infinite
            // or NaN, so callers must check success before use.
            return new double[,] { { invdet * dd, -1 * invdet * bb }, { -1 * invdet * cc, invdet * aa } };
        }
        /// <summary>
        /// Solves A x = b by Gaussian elimination with partial pivoting and back substitution.
        /// success is only ever set to false here, so the caller must set it to true beforehand. An
        /// empty A makes the x[n - 1] access throw.
        /// </summary>
        private static double[] LinearSolve(double [,] A, double [] b, ref bool success)
        {
            int n = A.GetLength(0);
            int i, k, j;

            double[] x;
            x = new double[n];
            // create the augmented matrix.
            double[,] augmented;

            augmented = new double[n, n + 1];
            // The augmented copy keeps A and b untouched; column n holds the right-hand side.
            for (i = 0; i < n; i++)
            {
                for (j = 0; j < n; j++)
                {
                    augmented[i, j] = A[i, j];
                }
                augmented[i, n] = b[i];
            }

            // adjust A to reduced row echelon form
            for (k = 0; k < n - 1; k++)
            {
                // get maximum P in the kth column.
                // paritial pivoting - row swapping.
                for (i = k + 1; i < n; i++)
                {
                    // Each row that beats the current pivot in magnitude is passed to mSwapRows
                    // with row k, so the comparison always uses the latest pivot value.
                    if (Math.Abs(augmented[i, k]) > Math.Abs(augmented[k, k]))
                    {
                        mSwapRows(ref augmented, k, i);
                    }
                }

                for (i = k + 1; i < n; i++)
                {
                    double term = augmented[i, k] / augmented[k, k];
                    // A zero multiplier means the row already has a zero in column k and needs no
                    // update.
                    if (term == 0)
                    {
                        continue;
                    }
                    // The update starts at column k+1, so the entry below the pivot is never
                    // cleared; back substitution never reads it, so the result is unaffected.
                    for (j = k + 1; j < n + 1; j++)
                    {
                        augmented[i, j] = augmented[i, j] - term * augmented[k, j];
                    }
                }
            }

            // A zero final pivot gives infinity or NaN here and is reported through success.
            x[n - 1] = augmented[n - 1, n] / augmented[n - 1, n - 1];
            if (0 == augmented[n - 1, n - 1])
            {
                success = false;
            }
            // Back substitution from the second-to-last row upward. For A = [[1,2],[3,4]] and b =
            // [5,6], the pivot swap gives rows [3,4,6] and [1,2,5], elimination leaves [0,2/3,3],
            // so x1 = 4.5 and x0 = (6 - 4*4.5)/3 = -4.
            for (int m = n - 2; m > -1; m--)
            {
                double sum = 0;
                for (j = m + 1; j < n; j++)
                {
                    sum += augmented[m, j] * x[j];
                }
                x[m] = (augmented[m, n] - sum) / augmented[m, m];
                // The test comes after the division, so x[m] may already be infinite or NaN when
                // success is cleared; the loop still runs to the end.
                if (0 == augmented[m, m])
                {
                    success = false;
                }
            }
            return x;
        }






        /// <summary>
        /// Element-wise sum sized from a; b must be at least as large in both dimensions or the
        /// loop throws.
        /// </summary>
        private static double[,] MatrixAdd(double[,] a, double[,] b)
        {
            int rows = a.GetLength(0);
            int cols = a.GetLength(1);
            double[,] c = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    c[i, j] = a[i, j] + b[i, j];
                }
            }

            return c;
        }
        /// <summary>
        /// Element-wise difference a - b, sized from a, with the same size requirement on b as
        /// MatrixAdd.
        /// </summary>
        private static double[,] MatrixSub(double[,] a, double[,] b)
        {
            int rows = a.GetLength(0);
            int cols = a.GetLength(1);
            double[,] c = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    c[i, j] = a[i, j] - b[i, j];
                }
            }

            return c;
        }
        /// <summary>
        /// Returns a copy of m without the given row and column, as used for cofactors; for a 3x3
        /// matrix with row 0 and col 1 it keeps rows 1 and 2 and columns 0 and 2.
        /// </summary>
        private static double[,] Minor(double[,] m, int row, int col)
        {
            int i, j, ii, jj;
            int n = m.GetLength(0);
            int nm = m.GetLength(1);
            double[,] result = new double[n - 1, nm - 1];
            i = j = ii = jj = 0;
            for (i = 0; i < n; i++)
            {
                // ii and jj advance only for kept entries, so the result is packed without gaps; a
                // row or col outside the matrix leaves one index too many and the write throws.
                if (i == row) continue;
                jj = 0;
                for (j = 0; j < nm; j++)
                {
                    if (j == col) continue;
                    result[ii, jj] = m[i, j];
                    jj++;
                }
                ii++;
            }
            return result;
        }
        # endregion
        #endregion
    }
}
