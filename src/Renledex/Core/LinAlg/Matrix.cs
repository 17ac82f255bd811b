using System;
using System.Linq;
using Renledex.Utilities;

namespace Renledex.Core.LinAlg
{
    using Math = System.Math;
    /// <summary>
    /// Dense row-major matrix; rows and columns must match the dimensions of data, which every
    /// constructor here keeps in step.
    /// </summary>
    [Serializable]
    public class Matrix
    {
        public double[,] data;

        public int columns;
        public int rows;
        /// <summary>
        /// Constructor for Serialize
        /// </summary>
        public Matrix()
        { }

        /// <summary>
        /// Create a matrix [0..r,0..c] and initialize all elements to 0.0d;
        /// </summary>
        /// <param name="r">Number of rows</param>
        /// <param name="c">Number of columns</param>
        public Matrix(int r, int c)
        {
            columns = c;
            data = new double[r, c];
            rows = r;
        }

        public double this[int i, int j]
        {
            get
            {
                return data[i, j];
            }
            set
            {
                data[i, j] = value;
            }
        }

        /// <summary>
        /// Copy matrix values from another matrix. The elements are in a new memory (Matrix values are not connected with each other).
        /// </summary>
        public Matrix(Matrix A)
        {
            columns = A.columns;
            rows = A.rows;
            data = new double[rows, columns];

            for (int i = 0; i < rows; i++)
                for (int j = 0; j < columns; j++)
                {
                    data[i, j] = A.data[i, j];
                }
        }
        /// <summary>
        /// Copies a rowCount x colCount block starting at (rowStart, colStart); the block must lie
        /// inside this matrix or the indexer throws.
        /// </summary>
        internal Matrix ExtractSubMatrix(int rowStart, int colStart, int rowCount, int colCount)
        {
            var tempMatrix = new Matrix(rowCount, colCount);

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    tempMatrix[i, j] = this[rowStart + i, colStart + j];
                }
            }

            return tempMatrix;
        }

        /// <summary>
        /// Matrix and vector multiplication y = A * x , A is std_matrix
        /// </summary>
        /// <param name="x">Input vector</param>
        /// <param name="b">Product of std_matrix and vector x</param>
        public void Mult(ref Vector x, ref Vector b)
        {
            // b must have at least rows entries and x at least columns; each b entry is reset
            // before summing, so b may hold old values.
            for (int i = 0; i < rows; i++)
            {
                b.data[i] = 0.0d;

                for (int j = 0; j < columns; j++)
                {
                    b.data[i] += data[i, j] * x.data[j];
                }
            }
        }

        /// <summary>
        /// Transposed product b = A^T * x: x needs rows entries and b needs columns entries.
        /// </summary>
        public void MultT(ref Vector x, ref Vector b)
        {
            for (int j = 0; j < columns; j++)
            {
                b.data[j] = 0.0d;

                for (int i = 0; i < rows; i++)
                {
                    b.data[j] += data[i, j] * x.data[i];
                }
            }
        }

        /// <summary>
        /// Replaces a with this matrix times a, plus t.
        /// </summary>
        public void LinearTransformation(ref Vector a, ref Vector t)
        {
            Vector b = new Vector(a.Length());

            Mult(ref a, ref b);
            a.Zero();
            a.Summation(ref b);
            a.Summation(ref t);
        }

        /// <summary>
        /// Overwrites the block at (r, c) with tempMatrix; entries outside that block are left as
        /// they are.
        /// </summary>
        internal void InsertMatrix(Matrix tempMatrix, int r, int c)
        {
            for (int i = 0; i < tempMatrix.rows; i++)
            {
                for (int j = 0; j < tempMatrix.columns; j++)
                {
                    this[r + i, c + j] = tempMatrix[i, j];
                }
            }
        }

        /// <summary>
        /// Solve the std_matrix: 
        /// 
        /// std_matrix*X = V;
        /// 
        /// the std_matrix must be the size of rows=V.Length;
        /// </summary>
        /// <param name="v">Right hand side vector</param>
        public Vector LinearSolve(Vector v)
        {
            // Works on deep clones so this matrix and v are left unchanged by the elimination.
            Matrix A = (Matrix)this.DeepClone();
            Vector result = (Vector)v.DeepClone();

            //http://rosettacode.org/wiki/Gaussian_elimination#C.23
            int c, i, j;

            //Forward Elimination
            for (c = 0; c < columns; c++)                                   //for each pivot column
            {
                // Partial pivoting: moving the largest magnitude onto the diagonal keeps the
                // multipliers at or below 1 in size and limits rounding growth.
                int ip = A.AbsMaxColumnIndex(c, c);                         //highest absolut value in column c
                if (ip != c)                                                //if element is not on diagonal
                {
                    // The right-hand side must be swapped with the rows, or the solution would
                    // belong to a permuted system.
                    A.SwapRows(ip, c);                                      //swap rows 
                    double temp = result[ip];                               //Swap result rows
                    result[ip] = result[c];
                    result[c] = temp;
                }

                for (i = c + 1; i < rows; i++)                              //for each row
                {
                    if (A[i, c] != 0.0d)                                    //If pivot element is not 0
                    {
                        // Multiplier that zeroes A[i, c]; for example A[i,c]=2 and A[c,c]=4 give
                        // -0.5.
                        double nywM = -A[i, c] / A[c, c];

                        // Starts at column c because entries left of c in both rows are already
                        // zero.
                        for (int q = c; q < columns; q++)
                        {
                            A[i, q] = A[i, q] + A[c, q] * nywM;
                        }
                        result[i] = result[i] + result[c] * nywM;
                    }
                }
            }

            //Backwards substitution
            for (i = rows - 1; i >= 0; i--)
            {
                // Subtracts the already solved unknowns j > i from row i, working from the last
                // row upward.
                for (j = columns - 1; j > i; j--)
                {
                    result[i] = result[i] - A[i, j] * result[j];
                }

                // A zero pivot here yields an infinity or NaN, with no exception for double
                // division.
                result[i] = result[i] / A[i, i];
            }

            return result;
        }

        /// <summary>
        /// Swap rows
        /// </summary>
        /// <param name="iRow">Row one</param>
        /// <param name="jRow">Row two</param>
        void SwapRows(int iRow, int jRow)
        {
            // Early return when the rows match leaves the matrix untouched.
            if (iRow == jRow)
                return;

            for (int i = 0; i < columns; i++)
            {
                double temp = this[iRow, i];

                this[iRow, i] = this[jRow, i];
                this[jRow, i] = temp;
            }
        }

        /// <summary>
        /// Searches in same column with the biggest valued element
        /// </summary>
        /// <param name="col">column</param>
        /// <param name="startRow">start row</param>
        int AbsMaxColumnIndex(int col, int startRow)
        {
            // Returns -1 when every entry from startRow down is zero; LinearSolve would then pass
            // -1 to SwapRows and fail on the index.
            int index = -1;
            double tempdouble = 0.0d;

            for (int i = startRow; i < rows; i++)
            {
                // Strict greater-than keeps the first row on ties.
                if (Math.Abs(this[i, col]) > Math.Abs(tempdouble))
                {
                    tempdouble = this[i, col];
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Scale all the elements of the std_matrix
        /// </summary>
        public void Scale(double scale)
        {
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    data[i, j] *= scale;
                }
            }
        }

        /// <summary>
        /// b has the length of displacements, so this assumes a square matrix.
        /// </summary>
        internal Vector Mult(Vector displacements)
        {
            Vector b = new Vector(displacements.Length());

            Mult(ref displacements, ref b);
            return b;
        }
    }
}
