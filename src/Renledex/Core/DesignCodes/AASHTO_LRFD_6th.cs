/*
 * Evaluates numbered design-code equations, figures and tables as plain arithmetic on doubles,
 * with no shared state between calls. The load-factor lookup runs in three steps: tab_3_4_1d1
 * dispatches on LimitState to one private method per state. That method turns the LoadType into a
 * column number through tab_3_4_1d1_Column and switches on it. In most states, column 0 is passed
 * on to tab_3_4_1d2. Results come back as arrays of one or two factors, and columns a state does
 * not list give a single 0. The foundation table methods interpolate between stored rows through
 * Interpolation<double>.Linear.
 */
using System;
using Renledex.Utilities;
using Renledex.Core.Math;

namespace Renledex.Core.DesignCodes
{
    /// <summary>
    /// Has no fields, so every result depends only on the arguments of that call.
    /// </summary>
    public static class AASHTO_LRFD_6th
    {
        /// <summary>
        /// Builds its result from A_s, f_s, d_s, fp_c and b. Any nonzero A_ps or Ap_s throws
        /// NotImplementedException before any further arithmetic.
        /// </summary>
        public static double eq_5_7_3_1_1d1(double A_ps, double f_ps, double d_p, double A_s, double f_s, double d_s, double Ap_s, double fp_s, double dp_s, double fp_c, double b, double b_w, double h_f)
        {         
            // beta1 falls 0.05 per unit of fp_c above 4. For example, fp_c = 6 gives 0.75, fp_c =
            // 3 gives 0.90 (cut to 0.85), and fp_c = 10 gives 0.55 (raised to 0.65). The result is
            // therefore linear only for fp_c from 4 to 8.
            double beta1 = 0.85 - (fp_c - 4) * 0.05;

#region Figure out  beta1 
//AASHTO 5-78
            if (beta1 > 0.85)
                beta1 = 0.85;

            // Lower clamp, so very large fp_c cannot drive beta1, and with it c, toward zero or
            // below.
            if (beta1 < 0.65)
                beta1 = 0.65;

#endregion

            if (A_ps != 0)
                throw new NotImplementedException();

            if (Ap_s != 0)
                throw new NotImplementedException();

            // c is the A_s * f_s term spread over 0.85 * fp_c * beta1 * b. For example, A_s = 2,
            // f_s = 60, fp_c = 4, beta1 = 0.85 and b = 12 give 120 / 34.68, about 3.46. If fp_c or
            // b is zero, the double division yields infinity or NaN rather than throwing.
            double c = A_s * f_s / (0.85 * fp_c * beta1 * b);

            // The lever arm is d_s less half of beta1 * c. With the numbers above and d_s = 20,
            // this is 120 * (20 - 1.47), about 2223.5.
            return A_s * f_s * (d_s - beta1 * c / 2); //AASHTO 5-129
            
        }

        /// <summary>
        /// Figure 3.11.6.3-1
        /// </summary>
        public static double fig_3_11_6_3d1a(double b_f, double Z, double Z_2, double d)
        {
            // The branch turns on Z against Z_2. For example, b_f = 10, Z = 4 and Z_2 = 6 give 14,
            // while Z = 8 gives 5 + 4 + d. At Z equal to Z_2 the first branch is taken.
            if (Z <= Z_2)
                return b_f + Z;
            else 
                return b_f / 2d + Z / 2d + d;
        }

        /// <summary>
        /// A D_1 of zero gives infinity or NaN under double arithmetic instead of an exception. The
        /// same holds for the two sibling methods below, which return the same ratio.
        /// </summary>
        public static double fig_3_11_6_3d1b(double P_v, double D_1)
        {
            return P_v / D_1;
        }

        public static double fig_3_11_6_3d1c(double P_v, double D_1, double L, double Z)
        { 
            return P_v / D_1;
        }

        public static double fig_3_11_6_3d1d(double P_v, double D_1)
        {
            return P_v / D_1;
        }

        /// <summary>
        /// The declaration order fixes the underlying integers, StrengthI = 0 through FatigueII =
        /// 12. Both tab_3_4_1d1 overloads list all thirteen members.
        /// </summary>
        public enum LimitState
        {
           StrengthI, StrengthII, StrengthIII, StrengthIV, StrengthV, ExtremeEventI, ExtremeEventII, ServiceI, ServiceII, ServiceIII, ServiceIV, FatigueI, FatigueII
        }

        /// <summary>
        /// The values are positional from DC = 0. The int overload of tab_3_4_1d1 casts plain
        /// integers to this enum, so inserting or reordering members changes what those integers
        /// select.
        /// </summary>
        public enum LoadType
        {
                 DC, DD_alpha, DD_lambda, DD_drilled, DW,
                 EH_active, EH_atRest, EH_aep, EV_os, EV_ret, EV_rigBur, EV_rigFra,
                 EV_metCul, EV_plaCul, EV_other, ES, EL, PS, CR, SH,
                 LL, IM, CE, BR, PL, LS,
                 WA, WS, WL,
                 FR, TU, TG, SE,
                 EQ, BL, IC, CT, CV
        }

        /// <summary>
        /// The state is consulted only for DC: StrengthIV gives 1.50 and any other state gives
        /// 1.25. Most types return two factors, but EH_aep, EV_os and EL return one, so callers
        /// must check Length. Types not listed here throw NotImplementedException, and that
        /// includes PS, CR and SH even though tab_3_4_1d1_Column puts them in column 0.
        /// </summary>
        public static double[] tab_3_4_1d2(LimitState state, LoadType type)
        {
            switch (type)
            {
                case LoadType.DC:
                    if (state == LimitState.StrengthIV)
                        return new double[2] { 1.50, 0.9 };
                    else return new double[2] { 1.25, 0.9 };

                case LoadType.DD_alpha: return new double[2] { 1.40, 0.25 };
                case LoadType.DD_lambda: return new double[2] { 1.05, 0.3 };
                case LoadType.DD_drilled: return new double[2] { 1.25, 0.35 };
                case LoadType.DW: return new double[2] { 1.50, 0.65 };

                case LoadType.EH_active: return new double[2] { 1.50, 0.90 };
                case LoadType.EH_atRest: return new double[2] { 1.35, 0.90 };
                // One factor only, unlike its neighbours.
                case LoadType.EH_aep: return new double[1] { 1.35 };

                case LoadType.EV_os: return new double[1] { 1 };
                case LoadType.EV_ret: return new double[2] { 1.35, 1.00 };
                case LoadType.EV_rigBur: return new double[2] { 1.30, 0.9 };
                case LoadType.EV_rigFra: return new double[2] { 1.35, 0.9 };
                case LoadType.EV_metCul: return new double[2] { 1.50, 0.9 };
                case LoadType.EV_plaCul: return new double[2] { 1.30, 0.9 };
                case LoadType.EV_other: return new double[2] { 1.95, 0.9 };
                case LoadType.ES: return new double[2] { 1.50, 0.75 };

                case LoadType.EL: return new double[1] { 1 };

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The int is cast to LoadType without a range check, which C# allows. An integer with no
        /// named member falls to the default of tab_3_4_1d1_Column and throws
        /// NotImplementedException there.
        /// </summary>
        public static double[] tab_3_4_1d1(LimitState state, int type)
        {
            switch (state)
            {
                case LimitState.StrengthI: return tab_3_4_1d1_StrengthI((LoadType)type);
                case LimitState.StrengthII: return tab_3_4_1d1_StrengthII((LoadType)type);
                case LimitState.StrengthIII: return tab_3_4_1d1_StrengthIII((LoadType)type);
                case LimitState.StrengthIV: return tab_3_4_1d1_StrengthIV((LoadType)type);
                case LimitState.StrengthV: return tab_3_4_1d1_StrengthV((LoadType)type);

                case LimitState.ExtremeEventI: return tab_3_4_1d1_ExtremeEventI((LoadType)type);
                case LimitState.ExtremeEventII: return tab_3_4_1d1_ExtremeEventII((LoadType)type);

                case LimitState.ServiceI: return tab_3_4_1d1_ServiceI((LoadType)type);
                case LimitState.ServiceII: return tab_3_4_1d1_ServiceII((LoadType)type);
                case LimitState.ServiceIII: return tab_3_4_1d1_ServiceIII((LoadType)type);
                case LimitState.ServiceIV: return tab_3_4_1d1_ServiceIV((LoadType)type);

                case LimitState.FatigueI: return tab_3_4_1d1_FatigueI((LoadType)type);
                case LimitState.FatigueII: return tab_3_4_1d1_FatigueII((LoadType)type);

            default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Identical dispatch to the int overload, but it takes the enum directly.
        /// </summary>
        public static double[] tab_3_4_1d1(LimitState state, LoadType type)
        {
            switch (state)
            {
                case LimitState.StrengthI: return tab_3_4_1d1_StrengthI(type);
                case LimitState.StrengthII: return tab_3_4_1d1_StrengthII(type);
                case LimitState.StrengthIII: return tab_3_4_1d1_StrengthIII(type);
                case LimitState.StrengthIV: return tab_3_4_1d1_StrengthIV(type);
                case LimitState.StrengthV: return tab_3_4_1d1_StrengthV(type);

                case LimitState.ExtremeEventI: return tab_3_4_1d1_ExtremeEventI(type);
                case LimitState.ExtremeEventII: return tab_3_4_1d1_ExtremeEventII(type);

                case LimitState.ServiceI: return tab_3_4_1d1_ServiceI(type);
                case LimitState.ServiceII: return tab_3_4_1d1_ServiceII(type);
                case LimitState.ServiceIII: return tab_3_4_1d1_ServiceIII(type);
                case LimitState.ServiceIV: return tab_3_4_1d1_ServiceIV(type);

                case LimitState.FatigueI: return tab_3_4_1d1_FatigueI(type);
                case LimitState.FatigueII: return tab_3_4_1d1_FatigueII(type);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Column 0 returns 1.0 here directly, without consulting tab_3_4_1d2, so every column-0
        /// type gets the same single factor. Columns 3 and 6 give two factors. Columns 9 to 13 are
        /// absent and give {0}.
        /// </summary>
        private static double[] tab_3_4_1d1_ServiceI(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return new double[1] { 1.0 };
                case 1: return new double[1] { 1.0 };
                case 2: return new double[1] { 1.0 };
                case 3: return new double[2] { 0.3, 0.0 };
                case 4: return new double[1] { 1.0 };
                case 5: return new double[1] { 1.0 };
                case 6: return new double[2] { 1.2, 1.0 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Columns 3 and 4 are not listed, so WS and WL fall to the default {0} in this state.
        /// Column 1 gives 1.3.
        /// </summary>
        private static double[] tab_3_4_1d1_ServiceII(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return new double[1] { 1.0 };
                case 1: return new double[1] { 1.3 };
                case 2: return new double[1] { 1.0 };
                case 5: return new double[1] { 1.0 };
                case 6: return new double[2] { 1.2, 1.0 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Same layout as ServiceII, except column 1 (LL, IM, CE, BR, PL, LS) gets 0.8.
        /// </summary>
        private static double[] tab_3_4_1d1_ServiceIII(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return new double[1] { 1.0 };
                case 1: return new double[1] { 0.8 };
                case 2: return new double[1] { 1.0 };
                
                case 5: return new double[1] { 1.0 };
                case 6: return new double[2] { 1.2, 1.0 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Column 1 is absent, so those six types give {0}. Column 7 (TG) is also absent and gives
        /// {0}, while column 8 (SE) throws.
        /// </summary>
        private static double[] tab_3_4_1d1_ServiceIV(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return new double[1] { 1.0 };
                case 2: return new double[1] { 1.0 };

                case 3: return new double[2] { 0.7, 0.0 };

                case 5: return new double[1] { 1.0 };
                case 6: return new double[2] { 1.2, 1.0 };
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Only column 1 carries a factor in this state. All other columns, column 0 included, give
        /// {0}.
        /// </summary>
        private static double[] tab_3_4_1d1_FatigueI(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 1: return new double[1] { 1.50 };

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Same shape as FatigueI, with 0.75 in place of 1.50 for column 1.
        /// </summary>
        private static double[] tab_3_4_1d1_FatigueII(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 1: return new double[1] { 0.75 };

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Column 0 defers to tab_3_4_1d2, so DC gets {1.25, 0.9} here, and PS, CR and SH throw
        /// from that method's default.
        /// </summary>
        private static double[] tab_3_4_1d1_StrengthII(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {

                case 0: return tab_3_4_1d2(LimitState.StrengthII, type);
                case 1: return new double[1] { 1.35 };
                case 2: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 6: return new double[2] { 1.2, 0.50 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default: return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Column 1 is not listed, so LL and the other column-1 types get {0}. Column 3 (WS) gets
        /// two factors.
        /// </summary>
        private static double[] tab_3_4_1d1_StrengthIII(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return tab_3_4_1d2(LimitState.StrengthIII, type);

                // The case order within the switch does not matter, because C# case labels are
                // matched by value.
                case 3: return new double[2] { 1.40, 0.00 };
                case 2: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 6: return new double[2] { 1.2, 0.50 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Passing StrengthIV is what makes tab_3_4_1d2 give DC 1.50 instead of 1.25. Columns 1, 3,
        /// 4, 7 and 8 are absent and give {0} rather than throwing.
        /// </summary>
        private static double[] tab_3_4_1d1_StrengthIV(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return tab_3_4_1d2(LimitState.StrengthIV, type);
                case 2: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 6: return new double[2] { 1.2, 0.50 };

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// This method passes StrengthI to tab_3_4_1d2. Since that method only singles out
        /// StrengthIV, the factors match what StrengthV would give. Every column from 0 to 8 is
        /// listed here.
        /// </summary>
        private static double[] tab_3_4_1d1_StrengthV(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {

                // As StrengthI, so DC resolves to {1.25, 0.9}.
                case 0: return tab_3_4_1d2(LimitState.StrengthI, type);
                case 1: return new double[1] { 1.35 };
                case 2: return new double[1] { 1.00 };
                case 3: return new double[2] { 0.40, 0.00 };
                case 4: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 6: return new double[2] { 1.2, 0.50 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Column 1 gets 1.75. Columns 3 and 4 (WS, WL) and columns 9 to 13 fall to {0}.
        /// </summary>
        private static double[] tab_3_4_1d1_StrengthI(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {

                case 0: return tab_3_4_1d2(LimitState.StrengthI, type);
                case 1: return new double[1] { 1.75 };
                case 2: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 6: return new double[2] { 1.2, 0.50 };
                case 7: throw new NotImplementedException();
                case 8: throw new NotImplementedException();

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Columns 10 to 13 (BL, IC, CT, CV) each give 1.00, while column 9 (EQ) is absent and
        /// gives {0}.
        /// </summary>
        private static double[] tab_3_4_1d1_ExtremeEventII(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0:  return tab_3_4_1d2(LimitState.ExtremeEventII, type);
                case 1: return new double[1] { 0.50 };
                case 2: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 10: return new double[1] { 1.00 };
                case 11: return new double[1] { 1.00 };
                case 12: return new double[1] { 1.00 };
                case 13: return new double[1] { 1.00 };

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// Column 9 (EQ) gives 1.00 here. Column 1 throws, and columns 10 to 13 give {0}.
        /// </summary>
        private static double[] tab_3_4_1d1_ExtremeEventI(LoadType type)
        {
            int col = tab_3_4_1d1_Column(type);

            switch (col)
            {
                case 0: return tab_3_4_1d2(LimitState.ExtremeEventI, type);
                case 1: throw new NotImplementedException();
                case 2: return new double[1] { 1.00 };
                case 5: return new double[1] { 1.00 };
                case 9: return new double[1] { 1.00 };

                default:
                    return new double[1] { 0 };
            }
        }

        /// <summary>
        /// The column numbers are the switch keys in every per-state method, so changing a mapping
        /// here changes the factor for that type in all thirteen states. Twenty types share column
        /// 0 and six share column 1. Each of the other twelve types has a column to itself, so all
        /// 38 enum members are mapped and the default is reached only through out-of-range casts.
        /// </summary>
        private static int tab_3_4_1d1_Column(LoadType type)
        {
            switch (type)
            {
                case LoadType.DC: return 0;
                case LoadType.DD_alpha: return 0;
                case LoadType.DD_lambda: return 0;
                case LoadType.DD_drilled: return 0;
                case LoadType.DW: return 0;
                case LoadType.EH_active: return 0;
                case LoadType.EH_atRest: return 0;
                case LoadType.EH_aep: return 0;
                case LoadType.EV_metCul: return 0;
                case LoadType.EV_os: return 0;
                case LoadType.EV_plaCul: return 0;
                case LoadType.EV_other: return 0;
                case LoadType.EV_ret: return 0;
                case LoadType.EV_rigBur: return 0;
                case LoadType.EV_rigFra: return 0;
                case LoadType.ES: return 0;
                case LoadType.EL: return 0;
                case LoadType.PS: return 0;
                case LoadType.CR: return 0;
                case LoadType.SH: return 0;

                case LoadType.LL: return 1;
                case LoadType.IM: return 1;
                case LoadType.CE: return 1;
                case LoadType.BR: return 1;
                case LoadType.PL: return 1;
                case LoadType.LS: return 1;

                case LoadType.WA: return 2;
                case LoadType.WS: return 3;
                case LoadType.WL: return 4;

                case LoadType.FR: return 5;
                case LoadType.TU: return 6;
                case LoadType.TG: return 7;
                case LoadType.SE: return 8;
                case LoadType.EQ: return 9;
                case LoadType.BL: return 10;
                case LoadType.IC: return 11;

                case LoadType.CT: return 12;
                case LoadType.CV: return 13;

                default:
                    throw new NotImplementedException();
            }
        }

        #region 5.7.5

        public static double eq_5_7_5d2(double fc, double A1, double m)
        {
            // This is a plain product. For example, fc = 4, A1 = 100 and m = 1.5 give 510.
            return 0.85 * fc * A1 * m;
        }

        public static double eq_5_7_5d3(double A2, double A1)
        {
            // The square root of A2 / A1 is passed to Min against 2. For example, A2 = 2.25 * A1
            // gives 1.5, and A2 = 9 * A1 gives sqrt 3, which is held at 2.
            return DoubleExtensionMethods.Min(DoubleExtensionMethods.Sqrt(A2 / A1), 2);
        }

        public static double eq_5_7_5d4(double A2, double A1)
        {
            // The same ratio scaled by 0.75 and held at 1.5. A2 = A1 gives 0.75, and A2 = 4 * A1
            // already reaches 1.5.
            return DoubleExtensionMethods.Min(0.75 * DoubleExtensionMethods.Sqrt(A2 / A1), 1.5);
        }

        #endregion

        #region 5.10.7

        public static double eq_5_10_8d1(double b, double h, double fy)
        {
            // fy is capped at 75 before use, so larger yield values give the same ratio as 75.
            double minimum = 75;

            if (fy > minimum)
                fy = minimum;

            // For example, b = h = 12 and fy = 60 give 187.2 / 2880, about 0.065, which the check
            // below lifts to 0.11. b = h = 48 gives about 0.26, which is returned as is. fy = 0
            // with positive b and h gives infinity, which becomes 0.6.
            double Ac_min = 1.3 * b * h / (2 * (b + h) * fy);

            if (Ac_min < 0.11)
                return 0.11;

            if (Ac_min > 0.6)
                return 0.6;

            return Ac_min;
        }

        #endregion

        public static double eq_5_13_3_6_3d1(double BetaC, double fc, double bo, double dv)
        {
            // The first expression is the smaller one only when BetaC is at least 2, because then
            // 0.126 / BetaC is at most 0.063. For example, BetaC = 1 gives the coefficient 0.126,
            // and BetaC = 4 gives 0.0945.
            return DoubleExtensionMethods.Min((0.063 + 0.126 / BetaC) * DoubleExtensionMethods.Sqrt(fc) * bo * dv, 0.126 * DoubleExtensionMethods.Sqrt(fc) * bo * dv);
        }

        public static double eq_10_6_3_1_1d1(double phi_b, double q_n)
        {
            return phi_b * q_n;
        }

        /// <summary>
        /// Row index is the whole-number part of phi_f and col picks one of three columns. The
        /// table has 46 rows, so phi_f must lie from 0 to 45 and col from 0 to 2, or indexing
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static double tab_10_6_3_1_2ad1(double phi_f, int col)
        {
            double[,] tab = new double[,]
            {
                { 5.14,	1.0,	0.0 },
                { 5.4,	1.1,	0.1 },
                { 5.6,	1.2,	0.2 },
                { 5.9,	1.3,	0.2 },
                { 6.2,	1.4,	0.3 },
                { 6.5,	1.6,	0.5 },
                { 6.8,	1.7,	0.6 },
                { 7.2,	1.9,	0.7 },
                { 7.5,	2.1,	0.9 },
                { 7.9,	2.3,	1.0 },
                { 8.4,	2.5,	1.2 },
                { 8.8,	2.7,	1.4 },
                { 9.3,	3.0,	1.7 },
                { 9.8,	3.3,	2.0 },
                { 10.4,	3.6,	2.3 },
                { 11.0,	3.9,	2.7 },
                { 11.6,	4.3,	3.1 },
                { 12.3,	4.8,	3.5 },
                { 13.1,	5.3,	4.1 },
                { 13.9,	5.8,	4.7 },
                { 14.8,	6.4,	5.4 },
                { 15.8,	7.1,	6.2 },
                { 16.9,	7.8,	7.1 },
                { 18.1,	8.7,	8.2 },
                { 19.3,	9.6,	9.4 },
                { 20.7,	10.7,	10.9 },
                { 22.3,	11.9,	12.5 },
                { 23.9,	13.2,	14.5 },
                { 25.8,	14.7,	16.7 },
                { 27.9,	16.4,	19.3 },
                { 30.1,	18.4,	22.4 },
                { 32.7,	20.6,	26.0 },
                { 35.5,	23.2,	30.2 },
                { 38.6,	26.1,	35.2 },
                { 42.2,	29.4,	41.1 },
                { 46.1,	33.3,	48.0 },
                { 50.6,	37.8,	56.3 },
                { 55.6,	42.9,	66.2 },
                { 61.4,	48.9,	78.0 },
                { 67.9,	56.0,	92.3 },
                { 75.3,	64.2,	109.4 },
                { 83.9,	73.9,	130.2 },
                { 93.7,	85.4,	155.6 },
                { 105.1,99,186.5},
                { 118.4,115.3,224.6},
                { 133.9,134.9,271.8 }
            };

            double ceiling = System.Math.Ceiling(phi_f);
            double floor = System.Math.Floor(phi_f);

            // A whole-number phi_f reads its row directly. This also avoids a zero divisor in the
            // line below.
            if (ceiling == floor)
                return tab[(int)ceiling, col];

            // c is the fractional part of phi_f. For example, 30.4 gives ceiling 31 and floor 30,
            // so c = 1 - 0.6 = 0.4, and rows 30 and 31 are passed with that weight.
            double c = 1 - (ceiling - phi_f) / (ceiling - floor);

            return Renledex.Core.Math.Interpolation<double>.Linear(tab[(int)floor, col], tab[(int)ceiling, col], c);
        }

        /// <summary>
        /// Three rows of two columns. D_w is placed against D_f and against 1.5 * B + D_f to choose
        /// the pair of rows and the weight.
        /// </summary>
        public static double tab_10_6_3_1_2ad2(double D_w, double D_f, double B, int col)
        {
            double[,] tab = new double[3, 2]
            {
                { 0.50, 0.50},
                {1.00, 0.50},
                {1.00, 1.00}
            };

            int a = 1;
            int b = 2;
            double c = 0;

            // Between D_f and 1.5 * B + D_f, c reduces to (D_w - D_f) / (1.5 * B). For example, B
            // = 4, D_f = 2 and D_w = 5 give 3 / 6 = 0.5 between rows 1 and 2.
            if (D_w >= D_f && D_w < (1.5 * B + D_f))
            {
                a = 1;
                b = 2;
                c = 1 - (1.5 * B + D_f - D_w) / (1.5 * B);
            }
            else if (D_w < D_f)
            {
                // Above the depth D_f, c reduces to D_w / D_f. For example, D_f = 4 and D_w = 1
                // give 0.25 between rows 0 and 1.
                a = 0;
                b = 1;
                c = 1 - (D_f - D_w) / D_f;
            }
            else
            {
                // At or beyond 1.5 * B + D_f, row 2 is returned without interpolation. The initial
                // values of a, b and c are overwritten on every path that reaches the
                // interpolation.
                return tab[2, col];
            }

            return Renledex.Core.Math.Interpolation<double>.Linear(tab[a, col], tab[b, col], c);
        }

        public static double tab_10_6_3_1_2ad3(double phi_f, double B, double L, double N_q, double N_c, int col)
        {
            // Only an exact zero takes this branch; any nonzero phi_f, however small, uses the
            // formulas below. Here N_q and N_c are not read.
            if (phi_f == 0)
            {
                // For example, B = 2 and L = 10 give 1.04. Any col other than 0 gives 1.
                if (col == 0)
                    return 1 + B / (5.0 * L);

                return 1;
            }
            else
            {
                // With B = 2 and L = 10: col 0 scales 0.2 by N_q / N_c; col 1 with phi_f = 45
                // degrees gives 1.2; any other col gives 0.92.
                if (col == 0)
                    return 1 + B / L * N_q / N_c;

                else if (col == 1)
                    return 1 + B / L * System.Math.Tan(phi_f * System.Math.PI / 180);

                return 1 - 0.4 * B / L;
            }
        }

        public static double tab_10_6_3_1_2ad4(double phi_f, double D_f, double B)
        {
            // Three groups of four entries starting at indices 0, 4 and 8. The lookup picks a
            // position within a group from D_f / B, then blends two adjacent groups by phi_f.
            double[] tab = new double[12]
            {
                1.20,1.30,1.35,1.40,
                1.20,1.25,1.30,1.35,
                1.15,1.20,1.25,1.30
            };

            // These defaults, groups 0 and 4, stand for phi_f of 37 or less. Only the phi_f > 37
            // branch moves a and b.
            int a = 0;
            int b = 4;
            double c; int d;
            double e; double f;

            // phi_f above 37 blends groups 4 and 8 with c = (phi_f - 37) / 5. Otherwise groups 0
            // and 4 are blended with c = (phi_f - 32) / 5. So c lies in 0 to 1 for phi_f from 32
            // to 42.
            if (phi_f > 37)
            {
                a = 4;
                b = 8;
                c = (phi_f - 37) / 5.0;
            }
            else
            {
                c = (phi_f - 32) / 5.0;
            }

            double rt = D_f / B;
            // For D_f / B above 4, e = (rt - 4) / 4 spans 4 to 8. For example, rt = 6 gives e =
            // 0.5 between entries 2 and 3.
            if (rt > 4)
            {
                d = 2;
                e = (rt - 4) / 4;
                double j = Renledex.Core.Math.Interpolation<double>.Linear(tab[a + d], tab[a + d + 1], e);
                f = Renledex.Core.Math.Interpolation<double>.Linear(tab[b + d], tab[b + d + 1], e);
                return Renledex.Core.Math.Interpolation<double>.Linear(j, f, c);
            }
            else if (rt > 2)
            {
                // Entries a + 1 and a + 2 are used, with e running from 0 to 1 as rt goes from 2
                // to 4. For example, phi_f = 35 and rt = 3 give a = 0, b = 4 and c = 0.6. Entries
                // 1 and 2, then 5 and 6, are blended at e = 0.5, and the two results are blended
                // at 0.6.
                d = 1;
                e = (rt - 2) / 2;
                double i = Renledex.Core.Math.Interpolation<double>.Linear(tab[a + d], tab[a + d + 1], e);
                f = Renledex.Core.Math.Interpolation<double>.Linear(tab[b + d], tab[b + d + 1], e);
                return Renledex.Core.Math.Interpolation<double>.Linear(i, f, c);
            }

            // For D_f / B of 2 or less, entries 0 and 1 are blended with e = rt - 1. e stays
            // within 0 to 1 only for rt from 1 to 2.
            d = 0;
            e = rt - 1;
            double h = Renledex.Core.Math.Interpolation<double>.Linear(tab[a + d], tab[a + d + 1], e);
            f = Renledex.Core.Math.Interpolation<double>.Linear(tab[b + d], tab[b + d + 1], e);
            return Renledex.Core.Math.Interpolation<double>.Linear(h, f, c);
        }

        public static double tab_10_5_5_2_2d1(int check, int type)
        {
            // Any check outside 0 and 1 returns 0 instead of throwing.
            if (check < 0 || check > 1)
                return 0;

            // With check 0, types 0 and 1 give 0.50, type 5 gives 0.55, and every other type,
            // negatives included, gives 0.45.
            if (check == 0)
            {
                switch (type)
                {
                    case 0: return 0.50;
                    case 1: return 0.50;
                    case 5: return 0.55;

                    default:
                        return 0.45;
                }
            }

            // Only check 1 reaches here: types 1, 2 and 4 have their own values, and all others
            // give 0.90.
            switch (type)
            {
                case 1: return 0.80;
                case 2: return 0.85;
                case 4: return 0.50;

                default:
                    return 0.90;
            }
        }

        public static double eq_10_6_3_1_2ad1(double c, double N_cm, double gamma, double D_f, double N_qm, double C_wq, double B, double N_gammam, double C_wgamma)
        {
            // Three summed terms. For example, c = 2, N_cm = 5, gamma = 0.1, D_f = 3, N_qm = 4,
            // C_wq = 1, B = 6, N_gammam = 2 and C_wgamma = 0.5 give 10 + 1.2 + 0.3 = 11.5.
            return c * N_cm + gamma * D_f * N_qm * C_wq + 0.5 * gamma * B * N_gammam * C_wgamma;
        }

        public static double eq_10_6_3_1_2ad2(double N_c, double s_c, double i_c)
        {
            // Each of these three is a straight product of its arguments, so any zero factor makes
            // the result zero.
            return N_c * s_c * i_c;
        }

        public static double eq_10_6_3_1_2ad3(double N_q, double s_q, double d_q, double i_q)
        {
            return N_q * s_q * d_q * i_q;
        }

        public static double eq_10_6_3_1_2ad4(double N_gamma, double s_gamma, double i_gamma)
        {
            return N_gamma * s_gamma * i_gamma;
        }

        public static double eq_10_6_3_1_2ad5(double n, double H, double c, double B, double L, double N_c)
        {
            // For example, n = 2, H = 10, c = 1, B = 2, L = 5 and N_c = 5 give 1 - 20 / 50 = 0.6.
            // A zero in the denominator gives infinity or NaN, not an exception.
            return 1 - n * H / (c * B * L * N_c);
        }

        public static double eq_10_6_3_1_2ad6(double i_q, double N_q)
        {
            // For example, i_q = 0.8 and N_q = 11 give 0.8 - 0.02 = 0.78. N_q = 1 makes the
            // divisor zero.
            return i_q - (1 - i_q) / (N_q - 1);
        }

        public static double eq_10_6_3_1_2ad7(double n, double H, double V, double c, double B, double L, double phi_f)
        {
            // phi_f is in degrees and is converted to radians for Math.Tan. For example, H = 10, V
            // = 40, c = 0 and n = 2 give 0.75 squared, 0.5625. With phi_f = 0 and a positive c * B
            // * L, the tangent is 0, so H is divided by infinity and the result is 1.
            return System.Math.Pow(1 - H / (V + c * B * L / System.Math.Tan(phi_f * System.Math.PI / 180)), n);
        }

        public static double eq_10_6_3_1_2ad8(double n, double H, double V, double c, double B, double L, double phi_f)
        {
            // Same base as the method above, raised to n + 1. With the numbers above it is 0.75
            // cubed, 0.421875.
            return System.Math.Pow(1 - H / (V + c * B * L / System.Math.Tan(phi_f * System.Math.PI / 180)), n + 1);
        }

        public static double eq_10_6_3_1_2ad9(double B, double L, double theta)
        {
            // theta is in degrees. At theta = 0 only the L / B term survives. With B equal to L
            // both fractions are 1.5, and since cos squared plus sin squared is 1, the result is
            // 1.5 at any angle.
            return (2 + L / B) / (1 + L / B) * System.Math.Pow(System.Math.Cos(theta * System.Math.PI / 180), 2) + (2 + B / L) / (1 + B / L) * System.Math.Pow(System.Math.Sin(theta * System.Math.PI / 180), 2);
        }

        public static double eq_10_6_3_4d1(double phi_t, double R_tau, double phi_ep, double R_ep)
        {
            // A sum of two factored products; either resistance can be zero to drop its term.
            return phi_t * R_tau + phi_ep * R_ep;
        }

        public static double eq_10_6_3_4d2(double V, double tan_delta)
        {
            return V * tan_delta;
        }

        /// <summary>
        /// For example, V = 100, B = 10 and e = 1 give 12.5. e = B / 2 makes the divisor zero.
        /// </summary>
        public static double eq_11_6_3_2d1(double V, double B, double e)
        {
            return V / (B - 2 * e);
        }

        public static double eq_11_6_3_2d2(double V, double B, double e)
        {
            // For example, V = 100, B = 10 and e = 1 give 10 * 1.6 = 16. At e = B / 6 this gives
            // 2V / B, the same as the method two below.
            return V / B * (1 + 6 * e / B);
        }

        public static double eq_11_6_3_2d3(double V, double B, double e)
        {
            // With the same numbers this gives 10 * 0.4 = 4. The result turns negative once e
            // exceeds B / 6.
            return V / B * (1 - 6 * e / B);
        }

        public static double eq_11_6_3_2d4(double V, double B, double e)
        {
            // For example, V = 100, B = 12 and e = 2 give 200 / 12, about 16.7. This equals 2V / B
            // at e = B / 6, matching the method two above.
            return 2 * V / (3 * (B / 2 - e));
        }

        public static double eq_11_6_3_2d5(double V = 0, double B = 0, double e = 0)
        {
            return 0;
        }
    }
}
