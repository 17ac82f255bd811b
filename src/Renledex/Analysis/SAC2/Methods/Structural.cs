/*
 * Assembles boundary conditions into a global stiffness system and solves it. A penalty term
 * imposes prescribed displacements, coupled and uncoupled springs add stiffness at node equations,
 * and a Jacobi-preconditioned conjugate gradient solver returns the displacements. A node and a
 * local degree of freedom (0 to 5) are mapped to a global equation through ID, where the spring
 * routines treat -1 as a degree of freedom with no equation. The stiffness routines change the
 * Kglobal array passed in, and the penalty factor comes from the largest stiffness present when
 * Add_ImposedDeflection runs, so it depends on what was added before it.
 */
using System;
namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        /// <summary>
        /// Imposes prescribed displacements by the penalty method: a very large stiffness goes on
        /// the equation's diagonal and the matching force on the right side, so solving gives that
        /// equation a displacement close to the prescribed value. Each row of inputs.Imposed is
        /// node, direction, deflection.
        /// </summary>
        public static void Add_ImposedDeflection(Structural.InputData inputs,
            int[,] ID, ref double[,] Kglobal, ref double[] ForceTotal)
        {
            // Scans every entry of Kglobal and uses its first dimension for both indices, so the
            // matrix is treated as square. The maximum starts at 0, so if no entry is positive the
            // penalty is 0 and nothing changes.
            double largestStiffness = 0;
            for (int j = 0; j < Kglobal.GetLength(0); j++)
                for (int k = 0; k < Kglobal.GetLength(0); k++)
                    if (Kglobal[j, k] > largestStiffness)
                        largestStiffness = Kglobal[j, k];
            // Example: a largest stiffness of 2,000 gives a penalty of 2,000,000. A deflection of
            // 0.01 then adds 20,000 to the force, so the equation reads about 2,000,000·u = 20,000
            // and u ≈ 0.01.
            largestStiffness *= 1000;

            int rows = 0;
            int glDOF = 0;
            // A null Imposed table leaves rows at 0, so the loop is skipped.
            if (inputs.Imposed != null) rows = inputs.Imposed.GetLength(0);

            for (int iTheImpose = 0; iTheImpose < rows; iTheImpose++)
            {
                // Convert.ToInt16 rounds a fractional node value to the nearest integer and throws
                // OverflowException outside the Int16 range. The direction below is truncated by
                // its cast instead.
                int nodeNumber = Convert.ToInt16(inputs.Imposed[iTheImpose, 0]);

                double deflection = inputs.Imposed[iTheImpose, 2];

                if (double.IsNaN(deflection)) continue; //not a valid imposed deflection!!!!

                int direction = (int)inputs.Imposed[iTheImpose, 1];
                glDOF = ID[nodeNumber, direction];
                // Two rows for the same degree of freedom accumulate: the diagonal gains 2P and
                // the force P·(d1 + d2), so the result is about the mean of d1 and d2.
                Kglobal[glDOF, glDOF] += largestStiffness;

                ForceTotal[glDOF] += largestStiffness * deflection;
            }
        }

        /// <summary>
        /// For each row of CoupledSprings_Nodes (node, stiffness choice), adds a full 6x6 spring
        /// matrix onto the node's six equations. Choice 0 takes Stiffness_1 and any other value
        /// takes Stiffness_2, so every spring with the same choice adds the same matrix.
        /// </summary>
        public static double[,] AddCoupledSpringStiffness(
            InputData.Restraints restraints, int[,] ID,
            double[,] Kglobal)
        {
            int stiffnessChoice;
            int iESpring;
            int[] spr_ID;
            int[] masterSlaveNeq;
            int springCount = restraints.CoupledSprings_Nodes.GetLength(0);

            for (int intSpring = 0; intSpring < springCount; intSpring++)
            {
                int master_node = restraints.CoupledSprings_Nodes[intSpring, 0];
                stiffnessChoice = restraints.CoupledSprings_Nodes[intSpring, 1];
                // spr_ID holds the master node's six equation numbers in degree-of-freedom order.
                spr_ID = new int[6];
                for (iESpring = 0; iESpring < 6; iESpring++)
                    spr_ID[iESpring] = ID[master_node, iESpring];
                masterSlaveNeq = new int[6];
                Equate(ref masterSlaveNeq, spr_ID, 6);
                // After this copy, masterSlaveNeq holds the same numbers as spr_ID whatever Equate
                // left in it, so rows and columns both index the master node's equations.
                for (int iNode = 0; iNode < 6; iNode++)
                {
                    masterSlaveNeq[iNode] = spr_ID[iNode];
                }
                for (int row = 0; row < 6; row++)
                    for (int col = 0; col < 6; col++)
                    {
                        int rowEquation = masterSlaveNeq[row];
                        int colEquation = spr_ID[col];
                        // Rows or columns at degrees of freedom numbered -1 are dropped, so only
                        // the part of the spring matrix acting on numbered equations is added.
                        if (rowEquation != -1 && colEquation != -1)
                        {
                            if (stiffnessChoice == 0)
                            {
                                Kglobal[rowEquation, colEquation] =
                                    Kglobal[rowEquation, colEquation] +
                                    restraints.Stiffness_1[row, col];
                            }
                            else
                            {
                                Kglobal[rowEquation, colEquation] =
                                    Kglobal[rowEquation, colEquation] +
                                    restraints.Stiffness_2[row, col];
                            }
                        }
                    }
            }
            // The returned reference is the same array that was passed in and changed in place.
            return Kglobal;
        }

        /// <summary>
        /// Adds single-direction springs to the diagonal only. Each row of Uncoupled_Spring is a
        /// node in column 0 followed by six stiffnesses in columns 1 to 6, one per degree of
        /// freedom. For example, the row {3, 0, 500, 0, 0, 0, 0} adds 500 to the diagonal of node
        /// 3's second degree of freedom.
        /// </summary>
        public static double[,] AddUncoupledSpringStiffness(InputData.Restraints restraints, int[,] ID, double[,] Kglobal)
        {
            var springs = restraints.Uncoupled_Spring;
            for (int i = 0; i < springs.GetLength(0); i++)
                for (int j = 0; j < 6; j++)
                {
                    int node = Convert.ToInt16(restraints.Uncoupled_Spring[i, 0]);
                    // Degrees of freedom without an equation ignore their spring value.
                    if (ID[node, j] == -1)
                        continue;
                     Kglobal[ID[node, j], ID[node, j]] = Kglobal[ID[node, j], ID[node, j]] + restraints.Uncoupled_Spring[i, j + 1];
                         //to the diagonal the additional stiffness of the spring
                }
            return Kglobal;
        }

        /// <summary>
        /// Builds a vector of F's length that keeps F only at degree of freedom 0 of each element's
        /// two end nodes and is zero elsewhere. Columns 0 and 1 of CON give the end nodes of the
        /// first nels elements. A node shared by several elements gets the same value assigned
        /// again rather than summed, so its load counts once.
        /// </summary>
        public static double[] ApplyOnlyGravietyLoads(double[] F, int[,] CON, int[,] ID, int nels)
        {
            double[] ele_load = new double[F.GetLength(0)];
            int i, j;
            int[] eft;
            for (i = 0; i < nels; i++)
            {

                int iend = CON[i, 0];
                int jend = CON[i, 1];
                eft = new int[12];

                for (j = 0; j < 6; j++)
                {
                    eft[j] = ID[iend, j];
                    eft[j + 6] = ID[jend, j];
                }

                // An end whose first degree of freedom has no equation keeps zero.
                if (eft[0] != -1) ele_load[eft[0]] = F[eft[0]];//i
                if (eft[6] != -1) ele_load[eft[6]] = F[eft[6]];//j

            }
            return ele_load;
        }

        /// <summary>
        /// Linearly interpolates area from iendArea at X = 0 to jendArea at X = len. For example,
        /// 0.02, 0.01, len 4 and X 2 give slope -0.0025 and area 0.015. len must be nonzero, and an
        /// X outside 0 to len extrapolates.
        /// </summary>
        public static double Area(double iendArea, double jendArea, double len, double X)
        {
            double slope = (jendArea - iendArea) / len;
            double intercept = iendArea;
            return slope * X + intercept;
        }



        /// <summary>
        /// Solves A·x = b by conjugate gradients preconditioned with A's diagonal, which needs A
        /// symmetric positive definite with no zero diagonal entry. Convergence is judged by the
        /// root mean square of A·x − b against epsilon. A supplied x0 is the starting guess and is
        /// overwritten by each iterate, so the returned array is the caller's own.
        /// </summary>
        public static double[] CGSolve(double epsilon, double[] b, double[,] A, double[] x0 = null)
        {

            double e, f, ff;
            double[] r1, p, t, y, ap, v, x1;
            int it;
            int N = b.Length;
            if (x0 == null)
            {
                x0 = new double[N];
                //no x0 is given set to 0'es
                for (int i = 0; i < N; i++)
                {
                    x0[i] = 0.0;
                }
            }

            v = new double[N];
            t = new double[N];
            ap = new double[N];
            x1 = new double[N];
            y = new double[N];
            r1 = new double[N];
            p = new double[N];
            f = 0.0;
            ff = 0.0;
            for (int i = 0; i < N; i++)
            {
                t[i] = 0.0;
                for (int j = 0; j < N; j++)
                {
                    t[i] = t[i] + A[i, j] * x0[j];
                }
                // The residual is kept as A·x − b, the negative of the usual sign, which is why
                // search directions below are built from −y.
                r1[i] = t[i] - b[i];
                f = f + r1[i] * r1[i];
            }

            // Example: residual entries 3 and 4 with N = 2 give sqrt((9 + 16) / 2) ≈ 3.54.
            f = Math.Sqrt(f / N);
            if (f < epsilon)
            {
                return x0;
            }
            // The loop runs until the residual falls below epsilon, for at most N steps, which
            // solve the system in exact arithmetic.
            for (it = 1; f >= epsilon && it <= N; it++)
            {
                //first solve the system
                for (int k = 0; k < N; k++)
                {
                    // Jacobi preconditioning: each residual entry is divided by the matching
                    // diagonal entry.
                    y[k] = r1[k] / A[k, k];
                }
                //first dotproduct
                f = 0;
                // Inside the loop f no longer holds the RMS norm but r·y, and ff keeps the
                // previous iteration's r·y for the ratio e.
                for (int k = 0; k < N; k++)
                {
                    f = f + r1[k] * y[k];
                }
                if (it == 1)
                {
                    for (int k = 0; k < N; k++)
                    {
                        p[k] = -y[k];
                    }
                }
                else
                {
                    e = f / ff;

                    for (int k = 0; k < N; k++)
                    {
                        v[k] = -y[k] + e * p[k];
                        // v and p end up equal, so both update branches for x1 below move along
                        // the same direction.
                        p[k] = v[k];
                    }
                }
                ff = f;
                for (int j = 0; j < N; j++)
                {
                    double summ = 0;
                    for (int k = 0; k < N; k++)
                    {
                        summ = summ + A[j, k] * p[k];
                    }
                    ap[j] = summ;
                }
                //ok so nu kan vi beräkna a ur
                //ap*a=f
                double sumap = 0;
                for (int j = 0; j < N; j++)
                {
                    sumap = sumap + p[j] * ap[j];
                }
                // The step length is r·y divided by p·A·p, which must be nonzero.
                double a = f / sumap;
                //now the new solution x1
                if (it == 1)
                {
                    for (int j = 0; j < N; j++)
                    {
                        x1[j] = x0[j] + a * p[j];
                    }
                }
                else
                {
                    for (int j = 0; j < N; j++)
                    {
                        x1[j] = x0[j] + a * v[j];
                    }
                }

                // This incremental residual is overwritten by the direct A·x1 − b computed in the
                // next loop, so later steps use the residual of x1 itself.
                for (int i = 0; i < N; i++)
                {
                    ap[i] = a * ap[i];
                    r1[i] = r1[i] + ap[i];
                }
                f = 0;
                for (int i = 0; i < N; i++)
                {
                    double ax = 0;
                    for (int q = 0; q < N; q++)
                    {
                        ax = ax + A[i, q] * x1[q];
                    }
                    r1[i] = ax - b[i];
                    f = f + Math.Pow(r1[i], 2.0);
                    // x0 tracks the latest iterate, so the final return gives the last solution
                    // even when N steps end without reaching epsilon.
                    x0[i] = x1[i];

                }
                // The same RMS measure as the first test against epsilon.
                f = Math.Sqrt(f / N);
                if (f < epsilon)
                {

                    break;
                }
            }
            return x0;
        }

        /// <summary>
        /// For each of the first nels elements, a nonzero code in CON column 2 selects, by its
        /// absolute value, a 1-based row of Release. Columns 0 to 5 of that row flag the i end and
        /// columns 6 to 11 the j end, with 1 meaning released. A listed combination throws
        /// ArgumentOutOfRangeException with parameter "Release" and the row number as the actual
        /// value; otherwise the method returns 0.
        /// </summary>
        public static int Check_Releases_Legal(int[,] Release, int[,] CON, int nels)
        {
            for (int ie = 0; ie < nels; ie++)
            {
                int ER = CON[ie, 2];
                // Code 0 means the element has no releases, so it is not checked.
                if (ER != 0)
                {
                    int relnumb = Math.Abs(ER);
                    // The first four checks reject the same column at both ends: 0 with 6, 1 with
                    // 7, 2 with 8, and 3 with 9. Messages report the zero-based loop index ie as
                    // the element number.
                    if (Release[relnumb - 1, 6] == 1 && Release[relnumb - 1, 0] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                             ("Axial releases at both ends is not allowed for element number " + ie)
                             );
                    }
                    if (Release[relnumb - 1, 1] == 1 && Release[relnumb - 1, 7] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                            ("Shear releases at both ends in local y is not allowed for element number " + ie)
                            );
                    }
                    if (Release[relnumb - 1, 2] == 1 && Release[relnumb - 1, 8] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                            ("Shear releases at both ends in local z is not allowed for element number " + ie)
                            );
                    }
                    if (Release[relnumb - 1, 3] == 1 && Release[relnumb - 1, 9] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release", relnumb,
                            ("Torsion releases at both ends is not allowed for element number " + ie)
                            );

                    }

                    // Column 1, or column 7 in the next check, is rejected together with both
                    // columns 5 and 11. The last two checks pair column 2 or 8 with both columns 4
                    // and 10 in the same way.
                    if (Release[relnumb - 1, 1] == 1 && Release[relnumb - 1, 5] == 1
                        && Release[relnumb - 1, 11] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                            ("Shear release about local y axis at one iend and " +
                             "moment release about local " +
                            "z axis at both ends is not allowed for " +
                            "element number " + ie)
                            );
                    }
                    if (Release[relnumb - 1, 7] == 1 && Release[relnumb - 1, 5] == 1
                        && Release[relnumb - 1, 11] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                            ("Shear release about local y axis at one jend and " +
                             "moment release about local " +
                            "z axis at both ends is not allowed for " +
                            "element number " + ie)
                            );
                    }

                    if (Release[relnumb - 1, 2] == 1 && Release[relnumb - 1, 4] == 1
                        && Release[relnumb - 1, 10] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                            ("Shear release about local z axis at one iend and " +
                             "moment release about local " +
                            "y axis at bnoth ends is not allowed for " +
                            "element number " + ie)
                            );
                    }
                    if (Release[relnumb - 1, 8] == 1 && Release[relnumb - 1, 4] == 1
                        && Release[relnumb - 1, 10] == 1)
                    {
                        throw new System.ArgumentOutOfRangeException(
                            "Release",
                            relnumb,
                            ("Shear release about local z axis at one jend and " +
                             "moment release about local " +
                            "y axis at bnoth ends is not allowed for " +
                            "element number " + ie)
                            );
                    }
                }
            }
            // Reached only when no element matched a rejected combination.
            return 0;
        }
    }
}
