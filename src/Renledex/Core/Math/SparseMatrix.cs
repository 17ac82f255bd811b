/*
 * Stores a square matrix row by row as nonzero column indexes and values, and solves linear
 * systems A x = b on it. Both conjugate gradient solvers call Mult at every step to form A times a
 * direction vector, while Gauss-Seidel and forward substitution walk the stored rows directly.
 * Rows can be given ready-made or built from a dense array, which drops zero entries. No solver
 * changes the stored rows; results go into x, which ConjGrad and its preconditioned variant also
 * read as the starting guess.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Renledex.Core.Math
{
    public class SparseMatrix
    {
        #region Data

        /// <summary>
        /// One entry per matrix row; each row's columns and values arrays are parallel, and count
        /// gives how many of their entries are used.
        /// </summary>
        private RowData[] rowData;

        #endregion

        #region Public Methods

        public SparseMatrix(RowData[] data)
        {
            rowData = data;
        }

        public SparseMatrix(double[,] data)
        {
            // Only the first dimension is read, so the array is treated as n by n and columns
            // beyond n are ignored.
            var n = data.GetLength(0);

            //convert to sparsematix
            rowData = new RowData[n];
            for (var i = 0; i < n; i++)
            {
                var columnList = new List<int>();
                var valueList = new List<double>();

                // Columns are scanned in increasing order, so each row's column list comes out
                // sorted, with lower-triangle entries before the diagonal as ForwardSubstitution
                // expects.
                for (var j = 0; j < n; j++)
                    if (data[i, j] != 0)
                    {
                        columnList.Add(j);
                        valueList.Add(data[i, j]);
                    }

                var rowDataTemp = new RowData();
                rowDataTemp.columns = columnList.ToArray();
                rowDataTemp.values = valueList.ToArray();
                rowDataTemp.count = columnList.Count;

                rowData[i] = rowDataTemp;
            }
        }

        /// <summary>
        /// Sums only the first n products, so longer arrays are accepted; neither array is written.
        /// </summary>
        public static double Dot(ref double[] a, ref double[] b, int n)
        {
            var
                sum = 0.0;
            for (var i = 0; i < n; i++)
                sum += a[i]*b[i];
            return sum;
        }

        /// <summary>
        /// Conjugate gradient for a symmetric positive definite matrix, starting from the values
        /// already in x and updating x in place. It runs at most n iterations and stops early once
        /// the residual norm drops below 1e-10.
        /// </summary>
        public void ConjGrad(ref double[] b, ref double[] x)
        {
            var n = rowData.Count();
            double[] s;
            int i;
            double d;
            double
                alpha;
            int j;
            double
                rr_new;
            double
                beta;
            int k;
            var Ax = Mult(x);
            var r = new double[n];

            for (i = 0; i < n; i++)
                r[i] = b[i] - Ax[i];

            s = new double[n];
            for (i = 0; i < n; i++)
                s[i] = r[i]; //copier-method, in case we want to do some operations on s

            var rr=Dot(ref r, ref r, n);

            for (j = 0; j < n; j++)
            {
                var As=Mult(s);
                // alpha is the step length along s: r·r divided by s·As.
                alpha = rr/Dot(ref s, ref As, n);
                for (k = 0; k < n; k++)
                    x[k] = x[k] + alpha*s[k];
                for (k = 0; k < n; k++)
                    r[k] = r[k] - alpha*As[k];
                rr_new = Dot(ref r, ref r, n);
                if (System.Math.Sqrt(rr_new) < 1e-10)
                {
                    rr = rr_new;
                    break;
                }

                // beta, the new r·r over the old r·r, makes the next direction conjugate to the
                // previous ones with respect to A.
                beta = rr_new/rr;
                for (k = 0; k < n; k++)
                    s[k] = r[k] + beta*s[k];

                rr = rr_new;
            }
            // A residual still above the tolerance after n steps triggers Debugger.Break; x keeps
            // its last estimate either way.
            if (System.Math.Sqrt(rr)> 1e-10)
                Debugger.Break();
        }

        /// <summary>
        /// Preconditioned conjugate gradient: z = M_inv * r is the preconditioned residual, and r·z
        /// takes the place of r·r in the step and direction formulas. It runs up to 10n iterations
        /// and stops when sqrt(r·r / n) falls below 0.1; for n = 4 that means r·r &lt; 0.04.
        /// </summary>
        public void ConjGrad_JacobiPreconditioner(ref double[] b, ref double[] x)
        {
            var l = 0.1;
            var n = rowData.Count();
            double[] Ax;
            var r = new double[n];
            int k;
            double[] M_inv;
            int j;
            double[] z;
            int i;
            double[] p;
            double a;
            int m;
            double rzold;
            double rznew;
            int q;
            double aux;

            Ax = Mult(x);
            for (i = 0; i < n; i++)
                r[i] = b[i] - Ax[i];
            // ExtractJacobi returns all ones, so z equals r here.
            M_inv = ExtractJacobi();
            z = new double[n];
            for (i = 0; i < n; i++)
                z[i] = M_inv[i]*r[i];
            p = new double[n];
            for (i = 0; i < n; i++)
                p[i] = z[i];
            rzold = Dot(ref r, ref z, n);
            for (k = 0; k < 10*n; k++)
            {
                var Ap=Mult(p);
                a = rzold/Dot(ref p, ref Ap, n);
                for (i = 0; i < n; i++)
                    x[i] = x[i] + a*p[i];
                for (j = 0; j < n; j++)
                    r[j] = r[j] - a*Ap[j];
                // r·r is used only for the stopping test; when the loop continues, rznew is
                // recomputed as r·z, which the direction update needs.
                rznew = Dot(ref r, ref r, n);
                if (System.Math.Sqrt(rznew/n) < l)
                {
                    rzold = rznew;
                    break;
                }
                else
                {
                    for (q = 0; q < n; q++)
                        z[q] = M_inv[q]*r[q];
                    rznew = Dot(ref r, ref z, n);
                }
                aux = rznew/rzold;
                for (m = 0; m < n; m++)
                    p[m] = z[m] + aux*p[m];
                rzold = rznew;
            }
            // Tests the last stored value: after an early break that is r·r, after the full loop
            // it is r·z.
            if (System.Math.Sqrt(rzold/n) >= l)
                Debugger.Break();
        }

        /// <summary>
        /// Solves L x = b for the lower triangle including the diagonal, top row first, so each
        /// x[i] uses only x values already computed, and returns false on a stored zero diagonal.
        /// Example: rows [2] and [1, 4] with b = (4, 10) give x0 = 2, then x1 = (10 - 1*2) / 4 = 2.
        /// </summary>
        public bool ForwardSubstitution(double[] b, out double[] x)
        {
            var n = b.Length;
            x = new double[n];

            for (var i = 0; i < n; i++)
            {
                x[i] = b[i];
                for (var j = 0; j < rowData[i].count; j++)
                {
                    if (rowData[i].columns[j] < i)
                        x[i] -= rowData[i].values[j]*x[rowData[i].columns[j]];
                    else if (rowData[i].columns[j] == i)
                    {
                        if (rowData[i].values[j] == 0)
                            return false;

                        x[i] /= rowData[i].values[j];
                        // Leaving the row at the diagonal skips the entries stored after it; a row
                        // with no stored diagonal leaves x[i] as b[i] minus the lower terms,
                        // undivided.
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Iterates from x = 0, updating x[i] in place so that later rows in the same sweep already
        /// use the new values. It stops when the sum of squared changes over a sweep is at most
        /// tolerance, or after maxIterations sweeps, and reports whether the tolerance was met.
        /// </summary>
        public bool GaussSeidel(ref double[] b, out double[] x, double tolerance,
            int maxIterations)
        {
            var n = b.Length;

            //initialize x to 0
            x = new double[n];

            for (var i = 0; i < n; i++)
                x[i] = 0;

            SparseMatrix
                DL;
            SparseMatrix U;
            GaussSeidelMatricies(out DL, out U);

            var dif = 0.0;
            var iter = 0;

            do
            {
                dif = 0.0;

                for (var i = 0; i < n; i++)
                {
                    var
                        aux1 = 0.0;
                    var aux2 = 0.0;

                    for (var j = 0; j < rowData[i].count; j++)
                    {
                        // aux1 is the full row product A[i]·x, diagonal included, so x[i] + (b[i]
                        // - aux1) / A[i][i] equals the usual Gauss-Seidel value (b[i] -
                        // off-diagonal sum) / A[i][i].
                        aux1 += rowData[i].values[j]*x[rowData[i].columns[j]];
                        if (rowData[i].columns[j] == i)
                            aux2 = rowData[i].values[j];
                    }

                    var
                        x_new = x[i] + ((1/aux2)*(b[i] - aux1));
                    dif += System.Math.Pow(x_new - x[i], 2);
                    x[i] = x_new;
                }

                iter++;
            } while ((dif > tolerance) && (iter < maxIterations));

            if (dif > tolerance)
                return false;
            return true;
        }

        /// <summary>
        /// Returns A v from the stored entries only; the length of v sets how many rows are
        /// computed, so v needs one element per row.
        /// </summary>
        public double[] Mult(double[] v)
        {
            var n = v.Length;

            double[] r;
            r = new double[n];

            for (var i = 0; i < n; i++)
            {
                r[i] = 0;
                for (var j = 0; j < rowData[i].count; j++)
                    r[i] += rowData[i].values[j]*v[rowData[i].columns[j]];
            }

            return r;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns one 1.0 per row, which ConjGrad_JacobiPreconditioner multiplies into the
        /// residual entry by entry.
        /// </summary>
        private double[] ExtractJacobi()
        {
            var M_inv = new double[rowData.Length];
            for (var i = 0; i < rowData.Length; i++)
                M_inv[i] = 1.0;
            return M_inv;
        }

        /// <summary>
        /// Splits A into DL, holding each row's entries at or left of the diagonal, and U, holding
        /// those to its right, so that DL + U equals A with the column order in each row kept.
        /// </summary>
        private void GaussSeidelMatricies(out SparseMatrix DL, out SparseMatrix U)
        {
            //copy nonzeros from A to DL and U...
            var n = rowData.Length;

            var rowDL2 = new RowData[n];
            var rowU2 = new RowData[n];
            var columns1 = new List<int>();
            var values1 = new List<double>();
            RowData rowDL;
            var columns2 = new List<int>();
            var values2 = new List<double>();
            RowData rowU;

            for (var i = 0; i < n; i++)
            {
                columns1 = new List<int>();
                values1 = new List<double>();

                columns2 = new List<int>();
                values2 = new List<double>();

                for (var j = 0; j < rowData[i].count; j++)
                {
                    if (rowData[i].columns[j] < i)
                    {
                        columns1.Add(rowData[i].columns[j]);
                        values1.Add(rowData[i].values[j]);
                    }
                    else if (rowData[i].columns[j] == i)
                    {
                        columns1.Add(rowData[i].columns[j]);
                        values1.Add(rowData[i].values[j]);
                    }
                    else
                    {
                        columns2.Add(rowData[i].columns[j]);
                        values2.Add(rowData[i].values[j]);
                    }
                }

                rowDL = new RowData
                        {
                            count = columns1.Count,
                            columns = columns1.ToArray(),
                            values = values1.ToArray()
                        };

                rowU = new RowData
                       {
                           count = columns2.Count,
                           columns = columns2.ToArray(),
                           values = values2.ToArray()
                       };

                rowDL2[i] = rowDL;
                rowU2[i] = rowU;
            }
            DL = new SparseMatrix(rowDL2);
            U = new SparseMatrix(rowU2);
        }

        #endregion

        /// <summary>
        /// One sparse row: the first count entries of columns and values pair a column index with
        /// its nonzero value.
        /// </summary>
        public class RowData
        {
            public int[] columns;
            public int count;
            public double[] values;
        }
    }
}
