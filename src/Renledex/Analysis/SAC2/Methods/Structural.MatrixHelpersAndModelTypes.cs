/*
 * Provides dense-array helpers for the structural analysis class, along with the plain data
 * holders it works on. The helpers cover matrix and vector products, transposes, row and column
 * swaps, element-wise vector sums, and copying 2-D blocks or vectors into and out of one layer of
 * a 3-D array, where the third index picks the layer. The product, transpose and sum helpers
 * return new arrays. The swap, insertion and Zero routines change the array passed in. None of
 * them checks dimensions, so callers must pass sizes that agree. AnalysisModel,
 * AnalysisStaticLoads and InputData are field containers: their constructors create only nested
 * objects, and every array stays null until code assigns it.
 */
using System.Collections.Generic;
using Renledex.Core;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        #region Helper Methods

        /// <summary>
        /// multiply matrix * matrix
        /// </summary>
        static double[,] mmMultiply(double[,] a, double[,] b)
        {
            // The result takes a's row count and b's column count, so a 2x3 times a 3x4 gives a
            // 2x4. The dot products line up only when a's column count equals b's row count.
            int a_rows = a.GetLength(0);
            int a_cols = a.GetLength(1);
            double[,] result = new double[a_rows, b.GetLength(1)];
            double[] rowArray = null;
            double[] columnArray = null;
            int b_rows = b.GetLength(0);
            int b_cols = b.GetLength(1);
            for (int row = 0; row < a_rows; row++)
            {
                // Each row of a is extracted once and reused against every column of b. Each
                // result entry is the DotProduct of that row and the column taken by
                // ExtractColumn.
                rowArray = ExtractRow(a, a_cols, row);
                for (int col = 0; col < b_cols; col++)
                {
                    columnArray = new double[b_rows];
                    columnArray = ExtractColumn(b, b_rows, col);
                    result[row, col] = DotProduct(rowArray, columnArray);
                }
            }

            return result;
        }

        /// <summary>
        /// multiply matrix * matrix
        /// </summary>
        static double[,] mmMultiply(double[,] a, double[,] b, int a_rows, int a_cols, int b_rows, int b_cols)
        {
            // Dimensions come from the arguments instead of GetLength, so the result is a_rows by
            // b_cols whatever the arrays' actual sizes. The caller must keep these counts
            // consistent with a and b.
            double[,] result = new double[a_rows, b_cols];
            double[] rowArray = null;
            double[] columnArray = null;
            int row;
            int col;
            for (row = 0; row < a_rows; row++)
            {
                rowArray = new double[a_cols];
                rowArray = ExtractRow(a, a_cols, row);
                for (col = 0; col < b_cols; col++)
                {
                    columnArray = new double[b_rows];
                    columnArray = ExtractColumn(b, b_rows, col);
                    result[row, col] = DotProduct(rowArray, columnArray);
                }
            }
            return result;
        }

        /// <summary>
        /// swap columns in a matrix
        /// </summary>
        static void mSwapCols(ref double[,] a, int col1, int col2)
        {
            // n is the row count. Exchanging the col1 and col2 entries in every row swaps the two
            // whole columns, and col1 equal to col2 leaves the matrix unchanged.
            int n = a.GetLength(0);
            for (int i = 0; i < n; i++)
            {
                double temp = a[i, col1];
                a[i, col1] = a[i, col2];
                a[i, col2] = temp;
            }
        }

        /// <summary>
        /// swap rows in a matrix
        /// </summary>
        static void mSwapRows(ref double[,] a, int row1, int row2)
        {
            // n is the column count, so the loop swaps every entry of the two rows.
            int n = a.GetLength(1);
            for (int i = 0; i < n; i++)
            {
                double temp = a[row1, i];
                a[row1, i] = a[row2, i];
                a[row2, i] = temp;
            }
        }

        /// <summary>
        /// matrix * vector
        /// </summary>
        static double[] mvMultiply(double[,] A, double[] x)
        {
            // Each sol[i] is the dot product of row i with x, so x needs at least cols entries.
            // For example, [[1,2],[3,4]] times [1,1] gives [3,7].
            int rows = A.GetLength(0);
            int cols = A.GetLength(1);

            double[] sol = new double[rows];
            double sum = 0.0;

            for (int i = 0; i < rows; i++)
            {
                // The sum is reset for each row; otherwise each entry would include the totals of
                // earlier rows.
                sum = 0.0;
                for (int j = 0; j < cols; j++)
                    sum += A[i, j] * x[j];
                sol[i] = sum;
            }
            return sol;
        }

        /// <summary>
        /// Copies all of b into layer n of a with its top-left corner at (RowStart, ColStart),
        /// leaving the rest of the layer as it was. For example, a 2x2 b with RowStart 3 and
        /// ColStart 0 fills a[3..4, 0..1, n], so a needs at least 5 rows.
        /// </summary>
        static void PartialSliceInsertion(ref double[,,] a, double[,] b, int RowStart, int ColStart, int n)
        {
            int numberOfRows = b.GetLength(0);
            int numberOfCols = b.GetLength(1);
            for (int i = RowStart; i < numberOfRows + RowStart; i++)
                for (int j = ColStart; j < numberOfCols + ColStart; j++)
                    a[i, j, n] = b[i - RowStart, j - ColStart];
        }

        /// <summary>
        /// Copies the leading r by c block of layer n into a new array. Entries of the layer beyond
        /// r or c are not read.
        /// </summary>
        static double[,] Slice(double[,,] a, int r, int c, int n)
        {
            double[,] b = new double[r, c];
            for (int i = 0; i < r; i++)
                for (int j = 0; j < c; j++)
                    b[i, j] = a[i, j, n];
            return b;
        }

        /// <summary>
        /// Vectors are kept in column 0 of a layer, so this reads the first r rows of that column.
        /// It pairs with the vector SliceInsertion overload.
        /// </summary>
        static double[] Slice(double[,,] a, int r, int n)
        {
            double[] b = new double[r];
            for (int i = 0; i < r; i++)
                b[i] = a[i, 000, n];
            return b;
        }

        /// <summary>
        /// Writes the leading r by c block of b into layer n, the reverse of the matching Slice.
        /// Other entries of the layer keep their values.
        /// </summary>
        static void SliceInsertion(ref double[,,] a, double[,] b, int r, int c, int n)
        {
            for (int i = 0; i < r; i++)
                for (int j = 0; j < c; j++)
                    a[i, j, n] = b[i, j];
        }

        /// <summary>
        /// Stores the first r entries of b in column 0 of layer n, where the vector Slice overload
        /// reads them back.
        /// </summary>
        static void SliceInsertion(ref double[,,] a, double[] b, int r, int n)
        {
            for (int i = 0; i < r; i++)
                a[i, 000, n] = b[i];
        }

        /// <summary>
        /// scalar * vector
        /// </summary>
        static double[] svMultiply(double[] a, double b, int n)
        {
            // Only the first n entries are scaled, so a must have at least n entries.
            double[] c = new double[n];
            for (int i = 0; i < n; i++)
                c[i] = a[i] * b;
            return c;
        }

        /// <summary>
        /// transpose matrix
        /// </summary>
        static double[,] Transpose(double[,] a)
        {
            // b has the dimensions reversed, and b[i, j] takes a[j, i]. For example, a 2x3 matrix
            // becomes 3x2.
            int rows = a.GetLength(0);
            int cols = a.GetLength(1);
            double[,] b = new double[cols, rows];
            for (int i = 0; i < cols; i++)
                for (int j = 0; j < rows; j++)
                    b[i, j] = a[j, i];
            return b;
        }

        /// <summary>
        /// add vectors
        /// </summary>
        static double[] VectorAdd(double[] a, double[] b)
        {
            // The length comes from a, so b must be at least as long as a, and any extra entries
            // of b are ignored.
            int n = a.GetLength(0);
            double[] o = new double[n];
            for (int i = 0; i < n; i++)
                o[i] = a[i] + b[i];
            return o;
        }

        static double[] VectorAdd(double[] a, double[] b, int len)
        {
            // Adds only the first len entries, and both inputs need at least that many.
            double[] vector = new double[len];
            for (int i = 0; i < len; i++)
                vector[i] = a[i] + b[i];
            return vector;
        }

        static double[] VectorSub(double[] a, double[] b, int len)
        {
            // Computes a minus b element-wise over the first len entries.
            double[] vector = new double[len];
            for (int i = 0; i < len; i++)
                vector[i] = a[i] - b[i];
            return vector;
        }

        static void vSwapRows(ref double[] a, int row1, int row2)
        {
            // Exchanges the two entries in place. Equal indices leave the vector unchanged.
            double temp = a[row1];
            a[row1] = a[row2];
            a[row2] = temp;
        }

        /// <summary>
        /// initializers
        /// </summary>
        static void Zero(ref double[,] a, int r, int c)
        {
            // Clears only the leading r by c block, and entries outside it keep their values.
            for (int i = 0; i < r; i++)
                for (int j = 0; j < c; j++)
                    a[i, j] = 0;
        }

        #endregion Helper Methods

        #region Structural Model

        /// <summary>
        /// Represents and controls Structural Analysis Algorithm
        /// </summary>
        public class AnalysisModel
        {
            /// <summary>
            /// local displacements
            /// </summary>
            public double[,,] DC;

            /// <summary>
            /// local reactions
            /// </summary>
            public double[,,] DS;

            /// <summary>
            /// modified displacements
            /// </summary>
            public double[,,] dtilde;

            /// <summary>
            /// locator index
            /// </summary>
            public int[,] ID;

            /// <summary>
            /// global structural matrix
            /// </summary>
            public double[,] Kglobal;

            /// <summary>
            /// global element flexibility matrix
            /// </summary>
            public double[,,] khat;

            /// <summary>
            /// global element flexibility matrix, old copy
            /// </summary>
            public double[,,] khat_old;

            /// <summary>
            /// member length
            /// </summary>
            public double[] Length;

            /// <summary>
            /// transformation matrix,
            /// </summary>
            public double[,,] T;
        }

        #endregion Structural Model

        #region Loading

        /// <summary>
        /// all static loadings
        /// </summary>
        public class AnalysisStaticLoads
        {
            public Mem mem;

            public double[,] NodalLoads;

            public int[,] Pointer;

            /// <summary>
            /// Only mem (with its four load families) is created here. NodalLoads, Pointer and every
            /// array inside mem stay null until they are assigned.
            /// </summary>
            public AnalysisStaticLoads()
            {
                this.mem = new Mem();
            }

            /// <summary>
            /// static loadings
            /// </summary>
            public class Mem
            {
                /// <summary>
                ///  element global end forces
                /// </summary>
                public Global global;

                /// <summary>
                ///  element local end forces
                /// </summary>
                public Local local;

                public Others others;

                /// <summary>
                ///  loading locator index
                /// </summary>
                public int[,] Pointer;

                /// <summary>
                ///  distributed projected loads
                /// </summary>
                public Projected projected;

                /// <summary>
                /// The four load families are created empty; the load builders fill their arrays.
                /// </summary>
                public Mem()
                {
                    global = new Global();
                    local = new Local();
                    others = new Others();
                    projected = new Projected();
                }

                public class Global
                {
                    public LoadStruct Moment;

                    public LoadStruct Point;

                    public int[,] Pointer;

                    public LoadStruct Trapezoidal;

                    public double[,] Uniform;
                }

                /// <summary>
                /// Has the same members as Global plus DistMoments.
                /// </summary>
                public class Local
                {
                    public double[,] DistMoments;

                    public LoadStruct Moment;

                    public LoadStruct Point;

                    public int[,] Pointer;

                    public LoadStruct Trapezoidal;

                    public double[,] Uniform;
                }

                /// <summary>
                /// Other Loadings
                /// </summary>
                public class Others
                {
                    public int[,] Pointer;

                    public double[,] Strain;

                    public double[,] Temp;
                }

                /// <summary>
                /// Holds only the trapezoidal and uniform families, with their own Pointer.
                /// </summary>
                public class Projected
                {
                    public int[,] Pointer;

                    public LoadStruct Trapezoidal;

                    public double[,] Uniform;
                }
            }
        }

        #endregion Loading

        #region Data

        /// <summary>
        /// material data
        /// </summary>
        public class InputData
        {
            /// <summary>
            /// end nodes of each member
            /// </summary>
            public int[,] CON;

            public double[,] Imposed;

            public double[,] MatProp;

            /// <summary>
            /// section information
            /// </summary>
            public double[,] MemSections;

            public double[,] NodalMass;
            public int[,] Releases;
            public Restraints restraints;
            public double[,] RigidEndLength;
            public SecProps secProps;

            public double[,] XYZ;

            public double[,] XYZ_Datum;

            /// <summary>
            /// Only secProps and restraints are created here. The arrays, including restraints.DOF,
            /// stay null until assigned, so the two methods below need XYZ, Imposed and
            /// restraints.DOF set first.
            /// </summary>
            public InputData()
            {
                this.secProps = new SecProps();
                this.restraints = new Restraints();
            }

            internal void ChangeEBCToImposedDeflection(int imposedIndex, int nodeIndex, int dof, double value)
            {
                // Row imposedIndex of Imposed holds the node, the degree of freedom and the value,
                // with the node and dof stored as doubles. Imposed needs at least imposedIndex + 1
                // rows and three columns.
                Imposed[imposedIndex, 0] = nodeIndex;
                Imposed[imposedIndex, 1] = dof;
                Imposed[imposedIndex, 2] = value;

                // Zero marks the dof as free under the DOF convention. Without this the dof would
                // still count as a support even though it now has an imposed value.
                restraints.DOF[nodeIndex, dof] = 0;
            }

            internal List<int> GetSupportIndicies(int dof)
            {
                // Returns, in ascending order, the indices of nodes whose DOF flag at column dof
                // is nonzero. The node count is taken from XYZ, so DOF must have at least as many
                // rows. For example, DOF rows [1,0], [0,0] and [2,1] with dof 0 give [0, 2], and
                // an all-zero column gives an empty list.
                List<int> supportIndicies = new List<int>();
                int numNodes = this.XYZ.GetLength(0);
                for (int i = 0; i < numNodes; ++i)
                    if (this.restraints.DOF[i, dof] != 0) supportIndicies.Add(i);
                return supportIndicies;
            }

            public class Restraints
            {
                public bool CoupledSprings_Choice;
                public int[,] CoupledSprings_Nodes;

                /// <summary> nodal boundary conditions... 0 = free, nonzero = restrained </summary>
                public int[,] DOF;

                public double[,] Stiffness_1;
                public double[,] Stiffness_2;

                /// <summary> member values Structural Module 'Releases' in the interface </summary>
                public double[,] Uncoupled_Spring;

                public bool UncoupledSprings_Choice;
            }

            public class SecProps
            {
                public double[,] Data;
                public int[,] Pointer;
            }
        }

        #endregion Data
    }
}
