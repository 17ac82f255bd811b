/*
 * Assembles fixed-end forces into Qload: each element's local forces are rotated to global axes by
 * its transposed transformation matrix and added at its equation numbers, then the totals are
 * negated.
 */
namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static void FixedEndForceGlobal(int[,] CON, int[,] ID, double[,,] T, double[,,] FEF, int nels, 
            int neq, int dofno, ref double[] Qload)
        {
            var R = T.GetLength(0);
            var C = T.GetLength(1);
            var fefCols = FEF.GetLength(1);
            // Slots 0–5 hold the first node's six ID entries, slots 6–11 the second node's.
            var eqvec = new int[6 * 2];
            var i = 0;
            int iNode = 0, jNode = 0;
            double[,] memberT = { { } }, localFef = { { } }, globalFef = { { } };
            while (i < nels)
            {
                iNode = CON[i, 0];
                jNode = CON[i, 1];
                var k = 0;
                while (k < 6)
                {
                    eqvec[k] = ID[iNode, k];
                    eqvec[k + 6] = ID[jNode, k];
                    k += 1;
                }
                memberT = new double[C, R];
                memberT = Slice(T, R, C, i);
                localFef = new double[C, fefCols];
                localFef = Slice(FEF, R, fefCols, i);
                globalFef = new double[C, fefCols];
                // Only column 0 of this product is read below.
                globalFef = mmMultiply(Transpose(memberT), localFef, C, R, C, fefCols);
                var l = 0;
                while (l < 12)
                {
                    // An ID entry of -1 has no equation, so that component is dropped.
                    if (eqvec[l] != -1)
                        Qload[eqvec[l]] += globalFef[l, 0];
                    l += 1;
                }

                i += 1;
            }

            var m = 0;
            // Flips Qload[0] through Qload[dofno] inclusive; for dofno = 5, six entries change
            // sign.
            while (m < dofno + 1)
            {
                Qload[m] = -1 * Qload[m];
                m += 1;
            }
        }
    }
}
