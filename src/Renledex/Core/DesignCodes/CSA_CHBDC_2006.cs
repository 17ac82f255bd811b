/*
 * Looks up load factors by limit state and load type, and evaluates a bearing resistance, a
 * concrete strength term and a shear capacity. tab_3_1 returns one fixed factor for most state and
 * load pairs. For permanent loads at ultimate states it defers to tab_3_2, where the caller's row
 * selects a pair of factors. ShearCapacity converts its inputs and then calls eq_8_4_1_8_1 with
 * the Normal concrete type. All members are static and hold no state.
 */
using System;

namespace Renledex.Core.DesignCodes
{
    using Math = System.Math;
    public static class CSA_CHBDC_2006
    {
        #region LoadFactors

        /// <summary>
        /// Picks the coefficient in eq_8_4_1_8_1; Low, and any value not matched there, gets the
        /// smallest one, 0.3.
        /// </summary>
        public enum ConcreteType
        {
            Normal, SemiLow, Low
        }

        /// <summary>
        /// In tab_3_1, a state not named in a load type's branch gives that load a factor of 0,
        /// except for D, E and P, which fall through to tab_3_2.
        /// </summary>
        public enum LimitState
        {
            FLS_1,
            SLS_1,
            SLS_2,
            ULS_1,
            ULS_2,
            ULS_3,
            ULS_4,
            ULS_5,
            ULS_6,
            ULS_7,
            ULS_8,
            ULS_9

            // FLS - Fatigue Limit State
        }




        /// <summary>
        /// D, E and P are the only types for which tab_3_1 can return a two-element pair from
        /// tab_3_2; every other type gets a single factor.
        /// </summary>
        public enum LoadType
        {
            D, // Permenant
            E, // Permenant
            P, // Permenant
            L, // Transient
            K, // Transient
            W, // Transient
            V, // Transient
            S, // Transient
            EQ, // Transient
            F, // Transient
            A, // Transient
            H  // Transient
        }


        /// <summary>
        /// Returns a one-element array, or, for D, E and P under a ULS state (D except at ULS_9),
        /// the tab_3_2 pair for tab3_2row; otherwise tab3_2row is ignored. For example, (ULS_1, D,
        /// 2) gives {1.5, 0.65}, (ULS_9, D, 2) gives {1.35}, and (ULS_9, E, 2) still gives {1.5,
        /// 0.65}. Each call allocates a new array.
        /// </summary>
        public static double[] tab_3_1(LimitState state, LoadType type, int tab3_2row)
        {
            switch (type)
            {
                case LoadType.D:
                    // ULS_9 is tested first, so D never reaches tab_3_2 for that state.
                    if (state == LimitState.ULS_9)
                    {
                        return new double[] { 1.35 };
                    }
                    else if (state == LimitState.SLS_1 || state == LimitState.FLS_1)
                    {
                        return new double[] { 1 };
                    }
                    else if (state == LimitState.SLS_2)
                    {
                        return new double[] { 0 };
                    }
                    else
                    {
                        return tab_3_2(tab3_2row);
                    }

                case LoadType.E:
                    if (state == LimitState.SLS_1 || state == LimitState.FLS_1)
                    {
                        return new double[] { 1 };
                    }
                    else if (state == LimitState.SLS_2)
                    {
                        return new double[] { 0 };
                    }
                    else
                    {
                        return tab_3_2(tab3_2row);
                    }

                case LoadType.P:
                    if (state == LimitState.SLS_1 || state == LimitState.FLS_1)
                    {
                        return new double[] { 1 };
                    }
                    else if (state == LimitState.SLS_2)
                    {
                        return new double[] { 0 };
                    }
                    else
                    {
                        return tab_3_2(tab3_2row);
                    }

                case LoadType.L:
                    if (state == LimitState.FLS_1)
                    {
                        return new double[] { 1 };
                    }
                    else if (state == LimitState.SLS_1 || state == LimitState.SLS_2)
                    {
                        return new double[] { 0.9 };
                    }
                    else if (state == LimitState.ULS_1)
                    {
                        return new double[] { 1.7 };
                    }
                    else if (state == LimitState.ULS_2)
                    {
                        return new double[] { 1.6 };
                    }
                    else if (state == LimitState.ULS_3)
                    {
                        return new double[] { 1.4 };
                    }
                    else
                    {
                        return new double[] { 0 };
                    }


                case LoadType.K:
                    if (state == LimitState.SLS_1)
                    {
                        return new double[] { 0.8 };
                    }
                    else if (state == LimitState.ULS_2)
                    {
                        return new double[] { 1.15 };
                    }
                    else if (state == LimitState.ULS_3)
                    {
                        return new double[] { 1.0 };
                    }
                    else if (state == LimitState.ULS_4)
                    {
                        return new double[] { 1.25 };
                    }
                    else
                    {
                        return new double[] { 0 };
                    }

                case LoadType.W:
                    if (state == LimitState.ULS_2)
                    {
                        return new double[] { 0.45 };
                    }
                    else if (state == LimitState.ULS_3)
                    {
                        return new double[] { 1.5 };
                    }
                    else if (state == LimitState.ULS_4)
                    {
                        return new double[] { 0.8 };
                    }
                    else
                    {
                        return new double[] { 0 };
                    }


                case LoadType.V:
                    if (state == LimitState.ULS_3)
                    {
                        return new double[] { 0.45 };
                    }

                    return new double[] { 0 };


                case LoadType.S:
                    if (state == LimitState.SLS_1)
                    {
                        return new double[] { 1 };
                    }
                    else
                    {
                        return new double[] { 0 };
                    }


                case LoadType.EQ:
                    if (state == LimitState.ULS_5)
                    {
                        return new double[] { 1 };
                    }

                    return new double[] { 0 };


                case LoadType.F:
                    if (state == LimitState.ULS_6)
                    {
                        return new double[] { 1.3 };
                    }

                    return new double[] { 0 };


                case LoadType.A:
                    if (state == LimitState.ULS_7)
                    {
                        return new double[] { 1.3 };
                    }

                    return new double[] { 0 };

                // H shares the default branch, so any LoadType value not named above is treated as
                // H and gets 1 only at ULS_8.
                case LoadType.H:
                default:
                    if (state == LimitState.ULS_8)
                    {
                        return new double[] { 1 };
                    }

                    return new double[] { 0 };
            }
        }

        /// <summary>
        /// In every row the first entry is at least 1 and the second at most 1. Any row outside 0
        /// to 10, including a negative one, returns {1.05, 0.92}.
        /// </summary>
        public static double[] tab_3_2(int row) // row is as per CL 3.5.3
        {
            if (row == 0)
            {
                return new double[] { 1.1, 0.95 };
            }
            else if (row == 1)
            {
                return new double[] { 1.2, 0.9 };
            }
            else if (row == 2)
            {
                return new double[] { 1.5, 0.65 };
            }
            else if (row == 3)
            {
                return new double[] { 1.25, 0.8 };
            }
            else if (row == 4)
            {
                return new double[] { 1.1, 0.9 };
            }
            else if (row == 5)
            {
                return new double[] { 1.25, 0.8 };
            }
            else if (row == 6)
            {
                return new double[] { 1.25, 0.5 };
            }
            else if (row == 7)
            {
                return new double[] { 1.25, 0.8 };
            }
            else if (row == 8)
            {
                return new double[] { 1.25, 0.8 };
            }
            else if (row == 9)
            {
                return new double[] { 1.25, 0.8 };
            }
            else if (row == 10)
            {
                return new double[] { 1.1, 0.9 };
            }
            else
            {
                return new double[] { 1.05, 0.92 };
            }
        }
        #endregion

        #region Equations

        #region 6.7 Bearing

        /// <summary>
        /// Sums three products: one led by c, one by the pressure p, and one by 0.5 * gamma * B.
        /// Each is weighted by coefficients 0, 1 and 2 from AASHTO_LRFD_6th.tab_10_6_3_1_2ad1 for
        /// phi and by factors built from B2 and delta. phi must be nonzero because it divides
        /// delta, and B2 and L must be nonzero for p.
        /// </summary>
        public static double eq_6_7_2(double c, double phi, double B, double e, double L, double Q, double gamma, double delta)
        {
            double tanPhi = AASHTO_LRFD_6th.tab_10_6_3_1_2ad1(phi, 0);

            // Uses the absolute eccentricity, so B = 3 with e = -0.25 or e = 0.25 both give B2 =
            // 2.5.
            double B2 = B - 2 * (Math.Abs(e));
            double iq = 1 + B2 / L * AASHTO_LRFD_6th.tab_10_6_3_1_2ad1(phi, 1) / tanPhi;

            // delta = 9 gives ic = 0.9^2 = 0.81; delta = 90 makes ic 0.
            double ic = (1 - delta / 90) * (1 - delta / 90);

            double isc = 1 - 0.4 * (B2 / L);

            double it = (1 - delta / phi) * (1 - delta / phi);

            double p = Q / (B2 * L);

            double qmin = c * tanPhi * iq * ic + p * AASHTO_LRFD_6th.tab_10_6_3_1_2ad1(phi, 1) * iq * ic + 0.5 * gamma * B * AASHTO_LRFD_6th.tab_10_6_3_1_2ad1(phi, 2) * isc * it;
            return qmin;
        }



            #endregion

        #region 8.4.1.8.1

        /// <summary>
        /// Multiplies the square root of fc by 0.4 for Normal, 0.34 for SemiLow and 0.3 otherwise;
        /// fc = 25 gives 2.0, 1.7 and 1.5. A negative fc gives NaN.
        /// </summary>
        public static double eq_8_4_1_8_1(ConcreteType type, double fc)
        {
            switch (type)
            {
                case ConcreteType.SemiLow:
                    {
                        return 0.34 * Math.Sqrt(fc);
                    }
                case ConcreteType.Normal:
                    {
                        return 0.4 * Math.Sqrt(fc);
                    }
                default:
                    return 0.3 * Math.Sqrt(fc);
            }
        }

        #endregion

        /// <summary>
        /// The parameters Mu, Nu and Vu are reassigned with their converted values before fpo reads
        /// them. The result is a single product of ex, b, the capped strength term, bv and dv.
        /// </summary>
        public static double ShearCapacity(double Mu, double d, double Nu, double Vu, double Es, double As, double h, double ag, double bv, double fc, double Ec, double Ac)
        {
            Mu = Mu * 1.356; // lbs * ft to N * m
            Nu = Nu * 4.448; // lbs to N
            Vu = Vu * 4.448; // lbs to N
            // The larger of 0.9d and 0.72h is scaled by 25.4; d = 20 and h = 24 give 18 * 25.4 =
            // 457.2.
            double dv = Math.Max(0.9 * d, 0.72 * h) * 25.4;
            // Moment and shear enter as absolute values but Nu keeps its sign, so a large negative
            // Nu makes fpo negative; the denominator holds only the Es * As term.
            double fpo = (Math.Abs(Mu) / (dv / 1000) + 0.5 * Nu + Math.Abs(Vu)) / (2 * (Es * 6894.8 * As * 0.0006452));

            // A negative fpo is recomputed with Ec * Ac added to the denominator; for positive Ec
            // and Ac this shrinks its magnitude and keeps its sign.
            if (fpo < 0)
            {
                fpo = (Math.Abs(Mu) / (dv / 1000) + 0.5 * Nu + Math.Abs(Vu)) / (2 * (Ec * 6894.8 * Ac * 0.0006452 + Es * 6894.8 * As * 0.0006452));
            }
            // With dv = 457.2 and ag = 0.75, sZe = 16002 / 34.05 ≈ 470.0.
            double sZe = dv * 35.0 / (ag * 25.4 + 15.0);
            double b = 0.75;
            // A larger fpo or sZe lowers ex; fpo = 0.001 with sZe = 470 gives 520 / (2.5 * 1470) ≈
            // 0.1415.
            double ex = 520.0 / ((1.0 + 1500.0 * fpo) * (1000.0 + sZe));
            double fc_N = eq_8_4_1_8_1(ConcreteType.Normal, fc * 0.0068948);
            // The cap applies once the converted fc exceeds 64, since 0.4 * sqrt(64) = 3.2.
            fc_N = Math.Min(3.2, fc_N);

            return 2.5 * ex * b * fc_N * (bv * 25.4) * (dv) * 0.000224809;
        }

        #endregion
    }
}
