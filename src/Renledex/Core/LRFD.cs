/*
 * Computes factored or nominal capacities of reinforced concrete members. Flexure comes from a
 * rectangular stress block with a strain-based resistance factor. Sectional shear comes from a
 * fixed-point iteration over two interpolated tables. Two-way shear and bearing are handed to
 * equation methods in DesignCodes.AASHTO_LRFD_6th. The methods keep no state and share nothing
 * between calls, and the two FlexuralCapacity overloads run the same steps, the second also
 * reporting the resistance factor it picked.
 */
using Renledex.Utilities;

namespace Renledex.Core
{
    public static class RCDesign
    {
        /// <summary>
        /// Contains procedures for reinforced concrete based on the AASHTO design codes.
        /// </summary>
        public static class LRFD
        {
            /// <summary>
            /// Returns phi·As·fs·(d − a/2)/12, where d is the depth to the bar centre and the
            /// strain in that steel decides both fs and phi.
            /// </summary>
            public static double FlexuralCapacity(double fy, double fc, double b, double h, double cc, double barDia, double As, double Es)
            {
                // Depth to the bar centre is height less cover less half the bar diameter, e.g.
                // h=24, cc=2, barDia=1 gives 21.5; a negative depth returns 0 before any division.
                double dist = h - cc - barDia / 2;
                if (dist < 0)
                    return 0;

                double b1 = 0.85;
                // The stress-block factor drops 0.05 per unit of fc above 4 and is floored at
                // 0.65: fc=6 gives 0.75, while fc=10 would give 0.55 and is raised to 0.65.
                if (fc > 4) b1 = 0.85 - (fc - 4) * 0.05;
                b1 = System.Math.Max(b1, 0.65);

                //Calculate a and check for tension controlled moment capacity
                double a = As * fy / (0.85 * fc * b); // just solved for a with C = As*fy
                // Neutral-axis depth under the assumption that the steel yields; the steel strain
                // then follows from strain varying linearly with depth, with 0.003 at the
                // compression face.
                double c = a / b1;
                double et = 0.003;
                double epsT = (dist - c) / c * et;
                double fs = fy;

                // Double check if tension controlled.
                double epsYield = fy / Es;
                // A steel strain below yield breaks the yielding assumption, so c is solved again
                // with the steel stress taken as Es times its strain.
                if (epsT < epsYield)
                {
                    #region Compression-Controlled
                    // Discriminant of 0.85·fc·b·b1·c² + Es·As·0.003·c − Es·As·0.003·d = 0, the
                    // force balance between the concrete block and elastic steel; the next step
                    // takes the positive root, with 1.7 being 2·0.85.
                    double q = Es * As * et * (Es * As * et) + 4 * (0.85 * fc * b * b1) * (Es * As * et * dist);
                    if (q > 0)
                        q = System.Math.Sqrt(q);
                    else
                        q = 0;
                    c = (q - Es * As * et) / (1.7 * fc * b * b1);
                    epsT = (dist - c) / c * et;
                    fs = epsT * Es;
                    #endregion
                }

                double phi;
                // Phi is 0.75 up to a strain of 0.002, 0.9 from 0.005, and linear between. Since
                // d/c − 1 equals epsT/0.003, the middle branch is 0.65 + 50·epsT, so 0.002 gives
                // 0.75 and 0.005 gives 0.9 and the branches meet.
                if (epsT <= 0.002)
                    phi = 0.75;
                else if (epsT >= 0.005)
                    phi = 0.9;
                else
                    phi = 0.65 + 0.15 * (dist / c - 1);

                // The division by 12 rescales the moment; ShearCapacity multiplies its moment
                // input by 12, the inverse step.
                double MomentCapacity = phi * As * fs * (dist - a / 2) / 12.0;
                return MomentCapacity;
            }

            /// <summary>
            /// Same steps as the overload above, also passing out the resistance factor it chose.
            /// </summary>
            public static double FlexuralCapacity(double fy, double fc, double b, double h, double cc, double barDia, double As, double Es, out double tempPhi)
            {
                double dist = h - cc - barDia / 2;
                // Set before the early return because an out parameter must be assigned on every
                // path, so a negative depth reports 0.9 with a capacity of 0.
                tempPhi = 0.9;
                if (dist < 0)
                    return 0;

                double b1 = 0.85;
                if (fc > 4) b1 = 0.85 - (fc - 4) * 0.05;
                b1 = System.Math.Max(b1, 0.65);

                //Calculate a and check for tension controlled moment capacity
                double a = As * fy / (0.85 * fc * b); // just solved for a with C = As*fy
                double cTest = a / b1;
                double et = 0.003;
                double epsT = (dist - cTest) / cTest * et;
                double fs = fy;

                // Double check if tension controlled.
                double epsYield = fy / Es;
                if (epsT < epsYield)
                {
                    #region Compression-Controlled
                    double q = Es * As * et * (Es * As * et) + 4 * (0.85 * fc * b * b1) * (Es * As * et * dist);
                    if (q > 0)
                        q = System.Math.Sqrt(q);
                    else
                        q = 0;
                    cTest = (q - Es * As * et) / (1.7 * fc * b * b1);
                    epsT = (dist - cTest) / cTest * et;
                    fs = epsT * Es;
                    #endregion
                }

                if (epsT <= 0.002)
                    tempPhi = 0.75;
                else if (epsT >= 0.005)
                    tempPhi = 0.9;
                else
                    tempPhi = 0.65 + 0.15 * (dist / cTest - 1);

                double MomentCapacity = tempPhi * As * fs * (dist - a / 2) / 12.0;
                return MomentCapacity;
            }

            /// <summary>
            /// Computes the shear capacity of concrete structures.
            /// </summary>
            public static double ShearCapacity(double Mu, double dv, double Nu, double Vu, double Es, double As, double h, double ag, double bv, double fc, double Ec, double Ac, bool nominal)
            {
                double beta;
                // table feeds the theta values and table2 the beta values, each 8 rows by 11
                // columns; rows follow the spacing breakpoints in rowSxe and columns follow the
                // strain breakpoints used in the lookups below.
                double[,] table = new double[,]
                {{25.4,25.5,25.9,26.4,27.7,28.9,30.9,32.4,33.7,35.6,37.2},
                {27.6,27.6,28.3,29.3,31.6,33.5,36.3,38.4,40.1,42.7,44.7},
                {29.5,29.5,29.7,31.1,34.1,36.5,39.9,42.4,44.4,47.4,49.7},
                {31.2,31.2,31.2,32.3,36,38.8,42.7,45.5,47.6,50.9,53.4},
                {34.1,34.1,34.1,34.2,38.9,42.3,46.9,50.1,52.6,56.3,59},
                {36.6,36.6,36.6,36.6,41.2,45,50.2,53.7,56.3,60.2,63},
                {40.8,40.8,40.8,40.8,44.5,49.2,55.1,58.9,61.8,65.8,68.6},
                {44.3,44.3,44.3,44.3,47.1,52.3,58.7,62.8,65.7,69.7,72.4}};
                double[,] table2 = new double[,]
                {{6.36, 6.06, 5.56, 5.15, 4.41, 3.91, 3.26, 2.86, 2.58, 2.21, 1.96},
                {5.78, 5.78, 5.38, 4.89, 4.05, 3.52, 2.88, 2.5, 2.23, 1.88, 1.65},
                {5.34, 5.34, 5.27, 4.73, 3.82, 3.28, 2.64, 2.26, 2.01, 1.68, 1.46},
                {4.99, 4.99, 4.99, 4.61, 3.65, 3.09, 2.46, 2.09, 1.85, 1.52, 1.31},
                {4.46, 4.46, 4.46, 4.43, 3.39, 2.82, 2.19, 1.84, 1.6, 1.3, 1.1},
                {4.06, 4.06, 4.06, 4.06, 3.2, 2.62, 2.0, 1.66, 1.43, 1.14, 0.95},
                {3.5, 3.5, 3.5, 3.5, 2.92, 2.32, 1.72, 1.4, 1.18, 0.92, 0.75},
                {3.1, 3.1, 3.1, 3.1, 2.71, 2.11, 1.52, 1.21, 1.01, 0.76, 0.62}};

                double c = 0;
                // c holds the previous theta; starting it at 0 against a theta of 30 makes the
                // loop body run at least once.
                double theta = 30; // initial guess

                // Crack spacing parameter
                double sxe = dv * 1.38 / (ag + 0.63);
                // Spacing above 80 is capped so it lands on the last row with frac of 1.
                if (sxe > 80)
                    sxe = 80;

                // Interpolate the table rows for the crack spacing
                double[] betaRow = new double[11];
                double[] thetaRow = new double[11];
                // frac is measured within the band between the previous row and the selected row.
                // For example, sxe = 25 gives frac = 0.5, halfway through the 20 to 30 band.
                double[] rowSxe = new double[] { 5, 10, 15, 20, 30, 40, 60, 80 };
                // The row is the first breakpoint at or above sxe, so values up to 5 use row 0 and
                // values above 60 use row 7.
                int row;
                if (sxe <= 5)
                    row = 0;
                else if (sxe <= 10)
                    row = 1;
                else if (sxe <= 15)
                    row = 2;
                else if (sxe <= 20)
                    row = 3;
                else if (sxe <= 30)
                    row = 4;
                else if (sxe <= 40)
                    row = 5;
                else if (sxe <= 60)
                    row = 6;
                else
                    row = 7;
                double frac = row == 0 ? 0 : (sxe - rowSxe[row - 1]) / (rowSxe[row] - rowSxe[row - 1]);

                // Each column is blended between the previous row and the chosen row by frac,
                // giving one 11-entry theta row and one beta row that both lookups read.
                for (int col = 0; col < 11; col++)
                {
                    // The first row is used without blending.
                    if (row == 0)
                    {
                        betaRow[col] = table2[row, col];
                        thetaRow[col] = table[row, col];
                    }
                    else
                    {
                        betaRow[col] = (table2[row, col] - table2[row - 1, col]) * frac + table2[row - 1, col];
                        thetaRow[col] = (table[row, col] - table[row - 1, col]) * frac + table[row - 1, col];
                    }
                }

                // Declared outside the loop because the beta lookup after it uses the strain from
                // the last iteration.
                double epsx = 0;
                double m = 0;
                // Fixed-point iteration: theta gives a strain, and the strain gives a new theta
                // from thetaRow, until successive values differ by less than about 0.0316 degrees,
                // whose square is 0.001.
                while (System.Math.Pow(c - theta, 2) > 0.001)
                {
                    // Test for convergence
                    if (m++ > 1000)
                    {
                        // After 1000 passes without settling, theta is averaged with the previous
                        // value and the counter reset, which pulls a pair of alternating values
                        // toward their midpoint.
                        theta = 0.5 * (theta + c);
                        m = 0;
                    }
                    c = theta;

                    // Calculate epsx
                    epsx = System.Math.Abs(Mu * 12) / dv + 0.5 * Nu + 0.5 * System.Math.Abs(Vu) * 1 / System.Math.Tan(System.Math.PI / 180 * theta);
                    epsx /= Es * As;
                    // A negative strain is recomputed with the concrete stiffness Ec·Ac added to
                    // the steel stiffness in the denominator.
                    if (epsx < 0)
                    {
                        epsx = System.Math.Abs(Mu * 12) / dv + 0.5 * Nu + 0.5 * System.Math.Abs(Vu) * 1 / System.Math.Tan(System.Math.PI / 180 * theta);
                        epsx /= 2 * (Ec * Ac + Es * As);
                    }

                    #region Lookup
                    // Piecewise linear lookup on strain×1000 against the breakpoints −0.2, −0.1,
                    // −0.05, 0, 0.125, 0.25, 0.5, 0.75, 1, 1.5 and 2, with the end columns used
                    // outside them. For example, 0.375 lies halfway between 0.25 and 0.5 and gives
                    // the mean of thetaRow[5] and thetaRow[6].
                    if (epsx * 1000 <= -0.2)
                        theta = thetaRow[0];
                    else if (epsx * 1000 <= -0.1)
                        theta = thetaRow[0] + (thetaRow[1] - thetaRow[0]) * (epsx * 1000 + 0.2) / (0.1);
                    else if (epsx * 1000 <= (-0.05))
                        theta = thetaRow[1] + (thetaRow[2] - thetaRow[1]) * (epsx * 1000 + 0.1) / (0.05);
                    else if (epsx * 1000 <= 0)
                        theta = thetaRow[2] + (thetaRow[3] - thetaRow[2]) * (epsx * 1000 + 0.05) / (0.05);
                    else if (epsx * 1000 <= 0.125)
                        theta = thetaRow[3] + (thetaRow[4] - thetaRow[3]) * (epsx * 1000 - 0.0) / (0.125);
                    else if (epsx * 1000 <= 0.25)
                        theta = thetaRow[4] + (thetaRow[5] - thetaRow[4]) * (epsx * 1000 - 0.125) / (0.125);
                    else if (epsx * 1000 <= 0.5)
                        theta = thetaRow[5] + (thetaRow[6] - thetaRow[5]) * (epsx * 1000 - 0.25) / (0.25);
                    else if (epsx * 1000 <= 0.75)
                        theta = thetaRow[6] + (thetaRow[7] - thetaRow[6]) * (epsx * 1000 - 0.5) / (0.25);
                    else if (epsx * 1000 <= 1.0)
                        theta = thetaRow[7] + (thetaRow[8] - thetaRow[7]) * (epsx * 1000 - 0.75) / (0.25);
                    else if (epsx * 1000 <= 1.5)
                        theta = thetaRow[8] + (thetaRow[9] - thetaRow[8]) * (epsx * 1000 - 1.0) / (0.5);
                    else if (epsx * 1000 <= 2.0)
                        theta = thetaRow[9] + (thetaRow[10] - thetaRow[9]) * (epsx * 1000 - 1.5) / (0.5);
                    else
                        theta = thetaRow[10];
                    #endregion
                }

                // Find beta based on epsx
                if (epsx * 1000 <= -0.2)
                {
                    // The beta lookup repeats the theta breakpoints, applied to the strain from
                    // the final iteration.
                    beta = betaRow[0];
                }
                else if (epsx * 1000 <= -0.1)
                {
                    beta = betaRow[0] + (betaRow[1] - betaRow[0]) * (epsx * 1000 + 0.2) / (0.1);
                }
                else if (epsx * 1000 <= (-0.05))
                {
                    beta = betaRow[1] + (betaRow[2] - betaRow[1]) * (epsx * 1000 + 0.1) / (0.05);
                }
                else if (epsx * 1000 <= 0)
                {
                    beta = betaRow[2] + (betaRow[3] - betaRow[2]) * (epsx * 1000 + 0.05) / (0.05);
                }
                else if (epsx * 1000 <= 0.125)
                {
                    beta = betaRow[3] + (betaRow[4] - betaRow[3]) * (epsx * 1000 - 0.0) / (0.125);
                }
                else if (epsx * 1000 <= 0.25)
                {
                    beta = betaRow[4] + (betaRow[5] - betaRow[4]) * (epsx * 1000 - 0.125) / (0.125);
                }
                else if (epsx * 1000 <= 0.5)
                {
                    beta = betaRow[5] + (betaRow[6] - betaRow[5]) * (epsx * 1000 - 0.25) / (0.25);
                }
                else if (epsx * 1000 <= 0.75)
                {
                    beta = betaRow[6] + (betaRow[7] - betaRow[6]) * (epsx * 1000 - 0.5) / (0.25);
                }
                else if (epsx * 1000 <= 1.0)
                {
                    beta = betaRow[7] + (betaRow[8] - betaRow[7]) * (epsx * 1000 - 0.75) / (0.25);
                }
                else if (epsx * 1000 <= 1.5)
                {
                    beta = betaRow[8] + (betaRow[9] - betaRow[8]) * (epsx * 1000 - 1.0) / (0.5);
                }
                else if (epsx * 1000 <= 2.0)
                {
                    beta = betaRow[9] + (betaRow[10] - betaRow[9]) * (epsx * 1000 - 1.5) / (0.5);
                }
                else
                {
                    beta = betaRow[10];
                }

                // The factor is 0.90 for a factored result, or 1 when nominal is true.
                double phi = 0.90;
                if (nominal)
                    phi = 1;
                // phi·0.0316·beta·√fc·bv·dv is passed with 0 to DoubleExtensionMethods.Max from
                // Renledex.Utilities.
                return DoubleExtensionMethods.Max(phi * 0.0316 * beta * System.Math.Sqrt(fc) * bv * dv, 0);
            }
            public static double TwoWayShearCapacity(double BetaC, double fc, double bo, double dv, bool nominal)
            {
                // The two-way shear itself comes from eq_5_13_3_6_3d1, and only the factor is
                // applied here.
                double TwoWayShear = DesignCodes.AASHTO_LRFD_6th.eq_5_13_3_6_3d1(BetaC, fc, bo, dv);

                double phi = 0.90;
                if (nominal)
                    phi = 1;
                return phi * TwoWayShear;
            }
            public static double BearingCapacity_Factored(double A2, double A1, double fc, bool uniform, bool nominal)
            {
                // The modification factor m comes from eq_5_7_5d3 when uniform is true and from
                // eq_5_7_5d4 otherwise; either way it is passed into eq_5_7_5d2.
                double m;
                if (uniform)
                    m = DesignCodes.AASHTO_LRFD_6th.eq_5_7_5d3(A2, A1);
                else
                    m = DesignCodes.AASHTO_LRFD_6th.eq_5_7_5d4(A2, A1);

                double PBearing = DesignCodes.AASHTO_LRFD_6th.eq_5_7_5d2(fc, A1, m);

                // The bearing factor is 0.7, or 1 when nominal is true.
                double phic = 0.7;
                if (nominal)
                    phic = 1;

                return phic * PBearing;
            }
            /// <summary>
            /// Same steps as BearingCapacity_Factored with no factor applied, so it gives the same
            /// result as that method called with nominal true.
            /// </summary>
            public static double BearingCapacity_Nominal(double A2, double A1, double fc, bool uniform)
            {
                double m;
                if (uniform)
                    m = DesignCodes.AASHTO_LRFD_6th.eq_5_7_5d3(A2, A1);
                else
                    m = DesignCodes.AASHTO_LRFD_6th.eq_5_7_5d4(A2, A1);

                double PBearing = DesignCodes.AASHTO_LRFD_6th.eq_5_7_5d2(fc, A1, m);

                return PBearing;
            }
        }
    }
}
