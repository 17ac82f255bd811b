using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        #region Trapezoidal load distributions

        // The trapezoidal fixed-end force routines integrate over the coordinate measured from the
        // j end: a load given from a to b (measured from the i end) occupies [C, len - a] with
        // C = len - b, so the intensity A (at a) sits at len - a and B (at b) sits at C. In that
        // coordinate the member is a cantilever fixed at the i end and free at the j end. The
        // classes below give the load intensity w(x), the shear V(x) (the integral of w) and the
        // moment M(x) (the integral of V) of that cantilever. The "uncorrected" shear and moment
        // are plain antiderivatives taken from x = 0; the callers add the constants Cv and Cm so
        // that both vanish at the start of the load, x = C. Beyond the load end the moment is the
        // resultant times the lever arm x - xbar.

        /// <summary>
        /// Axial trapezoidal load. A is the intensity at a and B the intensity at b.
        /// </summary>
        private sealed class TrapezoidalLoadX
        {
            public double a;
            public double b;
            public double len;
            public double A;
            public double B;

            /// <summary>
            /// Antiderivative from 0 of the intensity B + (A - B)(x - C)/(b - a), with C = len - b.
            /// </summary>
            public double AxialForce(double x)
            {
                double C = len - b;
                double slope = (b - a) != 0 ? (A - B) / (b - a) : 0.0;
                return B * x + slope * (x * x / 2.0 - C * x);
            }
        }

        /// <summary>
        /// Axial force of the linear part shifted by Cv, so that it is zero at the load start.
        /// </summary>
        private sealed class AxialCorrectionX
        {
            public TrapezoidalLoadX Load;
            public double Cv;

            public double AxialForce(double x)
            {
                return Load.AxialForce(x) + Cv;
            }
        }

        /// <summary>
        /// Extent of a transverse (local y) trapezoidal load.
        /// </summary>
        private sealed class TrapezoidalLoadY
        {
            public double a;
            public double b;
            public double len;
        }

        /// <summary>
        /// Linear remainder of a local y trapezoidal load: A at a, B at b, C = len - b.
        /// </summary>
        private sealed class LoadShapeY
        {
            public TrapezoidalLoadY Load;
            public double A;
            public double B;
            public double C;

            /// <summary>
            /// Lever arm of the uniform resultant beyond the load end: x minus the centroid of the
            /// uniform part, C + (b - a) / 2.
            /// </summary>
            public double UniformShear(double x)
            {
                return x - (C + (Load.len - Load.a)) / 2.0;
            }

            /// <summary>
            /// Load intensity w(x): B at x = C, A at x = len - a.
            /// </summary>
            public double Intensity(double x)
            {
                double slope = ((Load.b - Load.a) != 0 ? (A - B) / (Load.b - Load.a) : 0.0);
                return B + slope * (x - C);
            }

            /// <summary>
            /// Uncorrected shear, the antiderivative of Intensity from 0.
            /// </summary>
            public double Shear(double x)
            {
                double slope = ((Load.b - Load.a) != 0 ? (A - B) / (Load.b - Load.a) : 0.0);
                return B * x + slope * (x * x / 2.0 - C * x);
            }

            /// <summary>
            /// Uncorrected moment, the antiderivative of Shear from 0.
            /// </summary>
            public double Moment(double x)
            {
                double slope = ((Load.b - Load.a) != 0 ? (A - B) / (Load.b - Load.a) : 0.0);
                return B * x * x / 2.0 + slope * (x * x * x / 6.0 - C * x * x / 2.0);
            }
        }

        /// <summary>
        /// Shear and moment of the linear y load corrected to vanish at the load start. Cv is
        /// minus the uncorrected shear at C, Cm minus the moment at C, M4 the uncorrected moment
        /// and xbar the centroid of the linear load.
        /// </summary>
        private sealed class ShearCorrectionY
        {
            public LoadShapeY Shape;
            public double Cv;
            public double Cm;
            public Func<double, double> M4;
            public double xbar;

            /// <summary>
            /// V(x) = the integral of w from C to x.
            /// </summary>
            public double CorrectedShear(double x)
            {
                return Shape.Shear(x) + Cv;
            }

            /// <summary>
            /// The moment before the constants are added; the caller stores it in M4.
            /// </summary>
            public double CorrectedMoment(double x)
            {
                return Shape.Moment(x);
            }

            /// <summary>
            /// Moment with the shear constant integrated in, M4(x) + Cv * x; read at C to get Cm.
            /// </summary>
            public double MomentWithShear(double x)
            {
                return M4(x) + Cv * x;
            }

            /// <summary>
            /// M(x) = the integral of V from C to x when Cv is nonzero.
            /// </summary>
            public double MomentWithEndForces(double x)
            {
                return M4(x) + Cv * x + Cm;
            }

            /// <summary>
            /// M(x) = the integral of V from C to x when Cv is zero.
            /// </summary>
            public double MomentWithEndMoment(double x)
            {
                return M4(x) + Cm;
            }

            /// <summary>
            /// Lever arm of the resultant beyond the load end, x - xbar.
            /// </summary>
            public double ConstantShear(double x)
            {
                return x - xbar;
            }
        }

        /// <summary>
        /// Extent of a transverse (local z) trapezoidal load.
        /// </summary>
        private sealed class LoadExtent
        {
            public double a;
            public double b;
            public double len;
        }

        /// <summary>
        /// Linear remainder of a local z trapezoidal load: A at a, B at b, C = len - b.
        /// </summary>
        private sealed class TrapezoidLoad
        {
            public LoadExtent Extent;
            public double C;
            public double A;
            public double B;

            /// <summary>
            /// Lever arm of the uniform resultant beyond the load end: x minus the centroid of the
            /// uniform part, C + (b - a) / 2.
            /// </summary>
            public double UniformMoment(double x)
            {
                return x - (C + (Extent.len - Extent.a)) / 2.0;
            }

            /// <summary>
            /// Load intensity w(x): B at x = C, A at x = len - a.
            /// </summary>
            public double Intensity(double x)
            {
                double slope = ((Extent.b - Extent.a) != 0 ? (A - B) / (Extent.b - Extent.a) : 0.0);
                return B + slope * (x - C);
            }

            /// <summary>
            /// Uncorrected shear, the antiderivative of Intensity from 0.
            /// </summary>
            public double Shear(double x)
            {
                double slope = ((Extent.b - Extent.a) != 0 ? (A - B) / (Extent.b - Extent.a) : 0.0);
                return B * x + slope * (x * x / 2.0 - C * x);
            }

            /// <summary>
            /// Uncorrected moment, the antiderivative of Shear from 0.
            /// </summary>
            public double Moment(double x)
            {
                double slope = ((Extent.b - Extent.a) != 0 ? (A - B) / (Extent.b - Extent.a) : 0.0);
                return B * x * x / 2.0 + slope * (x * x * x / 6.0 - C * x * x / 2.0);
            }
        }

        /// <summary>
        /// Shear and moment of the linear z load corrected to vanish at the load start; the fields
        /// have the same meaning as in ShearCorrectionY.
        /// </summary>
        private sealed class TriangularLoad
        {
            public TrapezoidLoad Load;
            public double Cv;
            public double Cm;
            public Func<double, double> M4;
            public double xbar;

            /// <summary>
            /// V(x) = the integral of w from C to x.
            /// </summary>
            public double AdjustedShear(double x)
            {
                return Load.Shear(x) + Cv;
            }

            /// <summary>
            /// The moment before the constants are added; the caller stores it in M4.
            /// </summary>
            public double EvaluateM4(double x)
            {
                return Load.Moment(x);
            }

            /// <summary>
            /// M4(x) + Cv * x; read at C to get Cm.
            /// </summary>
            public double AdjustedMoment(double x)
            {
                return M4(x) + Cv * x;
            }

            /// <summary>
            /// M(x) = the integral of V from C to x when Cv is nonzero.
            /// </summary>
            public double CorrectedMoment(double x)
            {
                return M4(x) + Cv * x + Cm;
            }

            /// <summary>
            /// M(x) = the integral of V from C to x when Cv is zero.
            /// </summary>
            public double UncorrectedMoment(double x)
            {
                return M4(x) + Cm;
            }

            /// <summary>
            /// Lever arm of the resultant beyond the load end, x - xbar.
            /// </summary>
            public double ResidualMoment(double x)
            {
                return x - xbar;
            }
        }

        #endregion

        #region Releases and rigid end zones

        /// <summary>
        /// Condenses the released DoFs (Releases row releaseNo - 1, flag 1 = released) out of the
        /// 12x12 local stiffness: K_cc - K_cr inverse(K_rr) K_rc, one DoF at a time, leaving zero rows
        /// and columns at the released DoFs.
        /// </summary>
        public static void Modify_Release_K(ref double[,] K, int releaseNo, int[,] Releases)
        {
            int row = Math.Abs(releaseNo) - 1;
            double scale = 0.0;
            for (int d = 0; d < 12; d++)
                scale = Math.Max(scale, Math.Abs(K[d, d]));

            for (int r = 0; r < 12; r++)
            {
                if (Releases[row, r] != 1) continue;

                double pivot = K[r, r];
                // A pivot that is zero (a DoF with no stiffness left) cannot be condensed; its
                // row and column are only cleared.
                if (Math.Abs(pivot) > 1e-12 * scale)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        if (i == r || K[i, r] == 0) continue;
                        double factor = K[i, r] / pivot;
                        for (int j = 0; j < 12; j++)
                        {
                            if (j == r) continue;
                            K[i, j] = K[i, j] - factor * K[r, j];
                        }
                    }
                }

                for (int j = 0; j < 12; j++)
                {
                    K[r, j] = 0;
                    K[j, r] = 0;
                }
            }
        }

        /// <summary>
        /// Condenses the fixed-end forces with the same elimination as Modify_Release_K:
        /// F_c - K_cr inverse(K_rr) F_r, with zero force at the released DoFs. K is not changed.
        /// </summary>
        public static void Modify_Release_FEF(ref double[] F, double[,] K, int releaseNo, int[,] Releases)
        {
            int row = Math.Abs(releaseNo) - 1;
            double[,] k = new double[12, 12];
            Equate(ref k, K, 12, 12);
            double scale = 0.0;
            for (int d = 0; d < 12; d++)
                scale = Math.Max(scale, Math.Abs(k[d, d]));

            for (int r = 0; r < 12; r++)
            {
                if (Releases[row, r] != 1) continue;

                double pivot = k[r, r];
                if (Math.Abs(pivot) > 1e-12 * scale)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        if (i == r || k[i, r] == 0) continue;
                        double factor = k[i, r] / pivot;
                        F[i] = F[i] - factor * F[r];
                        for (int j = 0; j < 12; j++)
                        {
                            if (j == r) continue;
                            k[i, j] = k[i, j] - factor * k[r, j];
                        }
                    }
                }

                F[r] = 0;
                for (int j = 0; j < 12; j++)
                {
                    k[r, j] = 0;
                    k[j, r] = 0;
                }
            }
        }

        /// <summary>
        /// Moves the element stiffness from the faces of the rigid end zones to the nodes:
        /// K = H^T K H. RigidEnd[itemNo - 1, 0] is the rigid length at the i end and
        /// RigidEnd[itemNo - 1, 1] at the j end, both along local x. The face displacements are
        /// u_face = u_node + theta x e, with e = +ei * x at the i end and -ej * x at the j end.
        /// </summary>
        public static void Modify_RigidEndZone_K(ref double[,] K, int itemNo, double[,] RigidEnd)
        {
            if (RigidEnd == null) return;

            double ei = RigidEnd[Math.Abs(itemNo) - 1, 0];
            double ej = RigidEnd[Math.Abs(itemNo) - 1, 1];

            double[,] H = new double[12, 12];
            for (int d = 0; d < 12; d++)
                H[d, d] = 1.0;
            H[1, 5] = ei;
            H[2, 4] = -ei;
            H[7, 11] = -ej;
            H[8, 10] = ej;

            K = mmMultiply(Transpose(H), mmMultiply(K, H));
        }

        /// <summary>
        /// Moves the fixed-end forces from the faces of the rigid end zones to the nodes:
        /// F = H^T F, with H as in Modify_RigidEndZone_K (the node moments pick up the face
        /// shears times the rigid lengths).
        /// </summary>
        public static void Modify_RigidEndZone_FEF(ref double[] F, int itemNo, double[,] RigidEnd)
        {
            if (RigidEnd == null) return;

            double ei = RigidEnd[Math.Abs(itemNo) - 1, 0];
            double ej = RigidEnd[Math.Abs(itemNo) - 1, 1];

            double[,] H = new double[12, 12];
            for (int d = 0; d < 12; d++)
                H[d, d] = 1.0;
            H[1, 5] = ei;
            H[2, 4] = -ei;
            H[7, 11] = -ej;
            H[8, 10] = ej;

            F = mvMultiply(Transpose(H), F);
        }

        #endregion

        #region Reactions and moment diagram

        /// <summary>
        /// Support reactions [node, dof]: the element end forces turned to global axes
        /// (T^T f), summed at both end nodes, less the applied nodal loads, kept only where
        /// restraints.DOF is nonzero. Columns 0..2 are forces and 3..5 moments.
        /// </summary>
        public static double[,] Reactions(int[,] CON, InputData.Restraints restraints, double[,] NodalLoads,
            double[,,] T, double[,,] FElement, int nels)
        {
            int nNodes = restraints.DOF.GetLength(0);
            int nDOF = Math.Min(6, restraints.DOF.GetLength(1));
            double[,] R = new double[nNodes, 6];

            for (int el = 0; el < nels; el++)
            {
                double[,] Te = Slice(T, 12, 12, el);
                double[] f = Slice(FElement, 12, el);
                double[] fg = mvMultiply(Transpose(Te), f);

                int inode = CON[el, 0];
                int jnode = CON[el, 1];
                for (int d = 0; d < 6; d++)
                {
                    R[inode, d] += fg[d];
                    R[jnode, d] += fg[d + 6];
                }
            }

            for (int n = 0; n < nNodes; n++)
            {
                for (int d = 0; d < 6; d++)
                {
                    if (d >= nDOF || restraints.DOF[n, d] == 0)
                    {
                        R[n, d] = 0;
                        continue;
                    }

                    if (NodalLoads != null && n < NodalLoads.GetLength(0) && d < NodalLoads.GetLength(1))
                        R[n, d] -= NodalLoads[n, d];
                }
            }

            return R;
        }

        /// <summary>
        /// Moment diagram [nPts + 1, 2] (x, M) of an element. It starts from Reaction[1] (the
        /// i-end moment from DiagramReactions, -F5 / 12) and adds the trapezoid-rule integral of
        /// the shear diagram V, divided by 12 like the reaction. Point moments recorded in
        /// Loads.Moment (value, distance from the i end) step the diagram by -M / 12 at the
        /// stations beyond them, the same way an i-end moment enters.
        /// </summary>
        public static double[,] MomentDiagram(int nPts, double length, double[] Reaction, MemberLoads Loads,
            double[,] V)
        {
            double dx = length / nPts;
            double[,] M = new double[nPts + 1, 2];

            for (int n = 0; n <= nPts; n++)
                M[n, 0] = dx * n;

            M[0, 1] = Reaction[1];
            for (int n = 1; n <= nPts; n++)
            {
                M[n, 1] = M[n - 1, 1] + 0.5 * (V[n - 1, 1] + V[n, 1]) * dx / 12.0;
            }

            if (Loads.Type != null && Loads.Type.Length > 2 && Loads.Type[2] == 1 && Loads.Moment != null)
            {
                for (int m = 0; m < Loads.Moment.GetLength(0); m++)
                {
                    for (int n = 0; n <= nPts; n++)
                    {
                        if (M[n, 0] > Loads.Moment[m, 1])
                            M[n, 1] = M[n, 1] - Loads.Moment[m, 0] / 12.0;
                    }
                }
            }

            return M;
        }

        #endregion
    }
}
