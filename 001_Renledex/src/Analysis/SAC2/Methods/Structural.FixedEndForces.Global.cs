namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        /// <summary>
        /// Adds each member's fixed-end forces, rotated to global axes by the transpose of its
        /// transformation matrix, into Qload at free DOFs, then negates entries 0..dofno to give
        /// equivalent nodal loads.
        /// </summary>
        public static void FixedEndForceGlobal(int[,] CON, int[,] ID, double[,,] T, double[,,] FEF, int nels, 
            int neq, int dofno, ref double[] Qload)
        {
            var R = T.GetLength(0);
            var C = T.GetLength(1);
            var b = FEF.GetLength(1);
            var eqvec = new int[6 * 2];
            var i = 0;
            int iel1 = 0, iel2 = 0;
            double[,] T1 = { { } }, Fed = { { } }, M = { { } };
            while (i < nels)
            {
                iel1 = CON[i, 0];
                iel2 = CON[i, 1];
                var k = 0;
                while (k < 6)
                {
                    // First six entries come from the start node, last six from the end node,
                    // matching the 12 rows of the member vector.
                    eqvec[k] = ID[iel1, k];
                    eqvec[k + 6] = ID[iel2, k];
                    k += 1;
                }
                T1 = new double[C, R];
                T1 = Slice(T, R, C, i);
                Fed = new double[C, b];
                Fed = Slice(FEF, R, b, i);
                M = new double[C, b];
                M = mmMultiply(Transpose(T1), Fed, C, R, C, b);
                var l = 0;
                while (l < 12)
                {
                    // A -1 in ID marks a restrained DOF, which receives no load.
                    if (eqvec[l] != -1)
                        Qload[eqvec[l]] += M[l, 0];
                    l += 1;
                }

                i += 1;
            }

            var m = 0;
            // Runs to dofno inclusive, so Qload needs at least dofno+1 entries.
            while (m < dofno + 1)
            {
                Qload[m] = -1 * Qload[m];
                m += 1;
            }
        }
    }
}
