/*
 * Computes the fixed-end force terms of a member that carries a trapezoidal load, either along its
 * axis (x) or across it (y), by a flexibility method over a member split into sections that each
 * have their own material and section properties. Each method splits the end intensities q[0] and
 * q[1] into a uniform part delta and a linear remainder A, B, solves the two parts separately and
 * sums their end forces. For each part, the loaded span from len - b to len - a and the span from
 * len - a to len are clipped to every section, and section integrals from Integral_1 and
 * Integral_2 are summed into end terms. These terms become redundant end forces through the member
 * flexibility, using its [0, 0] entry for x and the inverse of a 2x2 block for y. The remaining
 * end forces then follow from equilibrium.
 */
using System;
using System.Linq;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {

        /// <summary>
        /// Fills only entries 0 and 6 of the 12-entry result, and all others stay zero. The loaded
        /// span runs from len - b to len - a measured from the left end, so b is expected to be at
        /// least a. Column 4 of row elem in inputData.CON gives the header row of the member's
        /// section table in MemSections.
        /// </summary>
        public static double[] FixedEndForce_TrapezoidalLoad_x(double a, double b, double[] q, double[,] flexibility, InputData inputData, double len, int elem)
        {
            #region Trapezoidal Load

            // load carries a, b and len. Its AxialForce delegate supplies the linear distribution
            // once A and B are set below.
            TrapezoidalLoadX load = new TrapezoidalLoadX();
            load.b = b;
            load.a = a;
            load.len = len;

            double[] fixEndF = new double[12];

            // The header row of MemSections holds the section count in column 0. Section rows
            // follow at headerRow + 1 + i, with start and end positions in columns 0 and 1, the
            // section number in column 2 and the material number in column 3.
            int headerRow = inputData.CON[elem, 4];
            int nSections = Convert.ToInt16(inputData.MemSections[headerRow, 0]);

            /*Global Origin Ends At Left Support*/
            double C = load.len - load.b;
            // The uniform part delta is the smaller magnitude of the two end intensities, and the
            // remainder keeps A + delta = q[0] and B + delta = q[1]. For example q = {2, 5} gives
            // delta = 2, A = 0, B = 3, and q = {-4, 1} gives delta = 1, A = -5, B = 0.
            load.A = q[0] - Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
            load.B = q[1] - Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
            Func<double, double> LinearDist = load.AxialForce;
            double delta = Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));

            // The linear remainder is solved first and assigns fixEndF[0] and fixEndF[6] directly.
            // The uniform part below adds to them, so when there is no remainder those entries
            // start from zero.
            if (load.A != 0 || load.B != 0)
            {
                AxialCorrectionX correction = new AxialCorrectionX();
                correction.Load = load;
                // Cv is the negated uncorrected axial force at C, the start of the loaded span. It
                // is stored before LinearDist is switched to the corrected distribution, which
                // endForce and the section integrals then use.
                correction.Cv = -LinearDist(C);
                LinearDist = correction.AxialForce;
                // This is the axial force that the linear part leaves at len - a, the far end of
                // the loaded span. Beyond that point it acts as a constant force and is integrated
                // separately into axialBeyond.
                double endForce = LinearDist(len - a);
                double axialIn = 0.0;
                double axialBeyond = 0.0;

                // Each section contributes the part of the loaded span and the part of the span
                // beyond len - a that lies inside it. With len = 10, a = 2, b = 6 (loaded span 4
                // to 8) and sections 0–5 and 5–10, the first section gets loaded 4 to 5 and
                // nothing beyond, and the second gets loaded 5 to 8 and beyond 8 to 10.
                for (int i = 0; i < nSections; i++)
                {
                    double secStart = inputData.MemSections[headerRow + 1 + i, 0];
                    double secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                    double SectionLength = secEnd - secStart;
                    // E comes from column 0 of the material row. The area at the section's start
                    // and end comes from column 5 of the secProps.Data rows named by Pointer
                    // columns 0 and 1, and both are passed to Area together with the section
                    // length.
                    double E = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                    double areaStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 0], 5];
                    double areaEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 1], 5];

                    // Four cases clip the loaded span to the section: span inside it, span ending
                    // in it, section inside the span, and span starting in it. When the section
                    // lies wholly outside the span, no case matches and both limits stay zero,
                    // which makes the range empty.
                    double loadedFrom = 0, loadedTo = 0;
                    double beyondFrom = 0, beyondTo = 0;
                    if (C >= secStart && len - a <= secEnd)
                    {
                        loadedFrom = C;
                        loadedTo = len - a;
                    }
                    else if (C < secStart && len - a <= secEnd && len - a > secStart)
                    {
                        loadedFrom = secStart;
                        loadedTo = len - a;
                    }
                    else if (C < secStart && len - a > secEnd)
                    {
                        loadedFrom = secStart;
                        loadedTo = secEnd;
                    }
                    else if (C >= secStart && len - a > secEnd && C < secEnd)
                    {
                        loadedFrom = C;
                        loadedTo = secEnd;
                    }

                    // The beyond part is the whole section when the section starts at or past len
                    // - a, or runs from len - a to the section end when len - a falls inside it.
                    // Sections before len - a get none.
                    if (len - a <= secStart)
                    {
                        beyondFrom = secStart;
                        beyondTo = secEnd;
                    }
                    else if (len - a > secStart && len - a <= secEnd)
                    {
                        beyondFrom = len - a;
                        beyondTo = secEnd;
                    }

                    // axialIn integrates the corrected linear distribution over the clipped loaded
                    // span. axialBeyond integrates the constant endForce over the beyond span.
                    // Both use the section's E and Area.
                    axialIn += Integral_2(loadedFrom, loadedTo, 1, 0, E, LinearDist, new Func<double, double, double, double, double>(Area), areaStart, areaEnd, SectionLength);
                    axialBeyond += Integral_1(beyondFrom, beyondTo, endForce, 0, 0, 0, 1, E, new Func<double, double, double, double, double>(Area), areaStart, areaEnd, SectionLength);
                }

                // The summed term divided by the axial flexibility flexibility[0, 0] gives the
                // right-end force. fixEndF[0] then follows from equilibrium, so fixEndF[0] +
                // fixEndF[6] = -endForce.
                double Hz = axialIn + axialBeyond;
                fixEndF[6] = -Hz / flexibility[0, 0];
                fixEndF[0] = -1 * (endForce + fixEndF[6]);
            }

            // The uniform part has intensity delta over the loaded span. Its total delta * (b - a)
            // also acts as the constant force beyond len - a.
            if (delta != 0)
            {
                double Bz = 0, Bx = 0;

                for (int i = 0; i < nSections; i++)
                {
                    double secStart = inputData.MemSections[headerRow + 1 + i, 0];
                    double secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                    double SectionLength = secEnd - secStart;
                    double E = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                    double areaStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 0], 5];
                    double areaEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 1], 5];

                    double loadedFrom = 0, loadedTo = 0;
                    double beyondFrom = 0, beyondTo = 0;
                    if (C >= secStart && len - a <= secEnd)
                    {
                        loadedFrom = C;
                        loadedTo = len - a;
                    }
                    else if (C < secStart && len - a <= secEnd && len - a > secStart)
                    {
                        loadedFrom = secStart;
                        loadedTo = len - a;
                    }
                    else if (C < secStart && len - a > secEnd)
                    {
                        loadedFrom = secStart;
                        loadedTo = secEnd;
                    }
                    else if (C >= secStart && len - a > secEnd && C < secEnd)
                    {
                        loadedFrom = C;
                        loadedTo = secEnd;
                    }

                    if (len - a <= secStart)
                    {
                        beyondFrom = secStart;
                        beyondTo = secEnd;
                    }
                    else if (len - a > secStart && len - a <= secEnd)
                    {
                        beyondFrom = len - a;
                        beyondTo = secEnd;
                    }

                    // Bz integrates delta, with C as its offset, over the clipped loaded span. Bx
                    // integrates the constant total delta * (b - a) over the clipped beyond span.
                    Bz += Integral_1(loadedFrom, loadedTo, delta, C, 1, 0, 1, E, new Func<double, double, double, double, double>(Area), areaStart, areaEnd, SectionLength);
                    Bx += Integral_1(beyondFrom, beyondTo, delta * (b - a), 0, 0, 0, 1, E, new Func<double, double, double, double, double>(Area), areaStart, areaEnd, SectionLength);
                }

                // The redundant Hx / flexibility[0, 0] is subtracted at the right end and added
                // back at the left. The sum of the two entries therefore changes by exactly
                // -uniformLoad, which keeps equilibrium with the total uniform load.
                double Hx = Bz + Bx;
                double uniformLoad = delta * (b - a);
                fixEndF[6] = fixEndF[6] - Hx / flexibility[0, 0];
                fixEndF[0] = fixEndF[0] - uniformLoad + Hx / flexibility[0, 0];
            }
            #endregion
            // Entries 0 and 6 hold the combined results of both parts.
            return fixEndF;
        }



        /// <summary>
        /// Returns the fixed end forces of a trapezoidal load on the respective member.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="q"></param>
        /// <param name="flexibility"></param>
        /// <param name="inputData"></param>
        /// <param name="len"></param>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static double[] FixedEndForce_TrapezoidalLoad_y(double a, double b, double[] q, double[,] flexibility, InputData inputData, double len, int elem)
        {
            #region Trapezoidal Load

            // Fills entries 1 and 7 with the Cv terms and entries 5 and 11 with the Cx terms. It
            // uses the same a, b, len and section-table layout as the axial method.
            TrapezoidalLoadY load = new TrapezoidalLoadY();
            load.b = b;
            load.a = a;
            load.len = len;

            double[] fixEndF = new double[12];

            int headerRow = inputData.CON[elem, 4];
            int nSections = Convert.ToInt16(inputData.MemSections[headerRow, 0]);
            // The 2x2 flexibility block that couples entries 1 and 5 is inverted once. When
            // Inverse2x2 reports through inverted that it did not invert, the whole calculation is
            // skipped and an all-zero array is returned.
            double[,] flexInverse = new double[,] { { flexibility[1, 1], flexibility[1, 5] }, { flexibility[1, 5], flexibility[5, 5] } };
            bool inverted;
            flexInverse = Inverse2x2(flexInverse, out inverted);
            if (inverted)
            {
                // shape wraps load. Its A and B start at zero and are set once the split of q is
                // known.
                LoadShapeY shape = new LoadShapeY();
                shape.Load = load;
                shape.A = 0;
                shape.B = 0;

                //Global Origin Ends At Left Support
                shape.C = shape.Load.len - shape.Load.b;
                double C = shape.C;

                double delta = Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));

                // delta takes the sign of q[0], matching the offset of the linear remainder, so a
                // downward uniform part keeps its sign in the integrals below.
                if (q[0] < 0)
                    delta *= -1;

                // ShearDist is the uniform shape's shear. It is used only for the uniform part's
                // beyond-span integrals.
                Func<double, double> ShearDist = shape.UniformShear;

                // These accumulators are declared at this level but filled only in the uniform
                // block further down.
                double uniformShearIn = 0.0;
                double uniformShearBeyond = 0.0;

                // The smaller magnitude is subtracted or added depending on the sign of q[0],
                // matching the sign given to delta, so A + delta = q[0] and B + delta = q[1] hold
                // in both branches. For q = {-6, -2} this gives delta = -2, A = -4, B = 0.
                if (q[0] > 0)
                {
                    shape.A = q[0] - Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
                    shape.B = q[1] - Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
                }

                else
                {
                    shape.A = q[0] + Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
                    shape.B = q[1] + Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
                }

                // Under this split A - B always equals q[0] - q[1], so the linear part is solved
                // exactly when the two end intensities differ by more than 1e-09.
                if (Math.Abs(shape.A - shape.B) > 1e-09)
                {
                    ShearCorrectionY correction = new ShearCorrectionY();
                    correction.Shape = shape;

                    // The three distributions start as the shape's intensity, shear and moment.
                    // ShearDist1 and ShearDist2 are then replaced in a fixed order, because each
                    // correction constant is computed from whichever delegate is current at that
                    // moment.
                    Func<double, double> LinearDist = correction.Shape.Intensity;
                    Func<double, double> ShearDist1 = correction.Shape.Shear;
                    Func<double, double> ShearDist2 = correction.Shape.Moment;

                    // Cv, the negated shear at C, must be set before the corrected shear or any
                    // moment variant is evaluated. correction.M4 receives the corrected-moment
                    // delegate itself, not a value.
                    correction.Cv = -ShearDist1(C);
                    ShearDist1 = correction.CorrectedShear;
                    correction.M4 = correction.CorrectedMoment;

                    // Cm is taken from the shear-corrected moment when Cv is nonzero and from the
                    // plain moment otherwise. The same test then picks the final moment delegate,
                    // either MomentWithEndForces or MomentWithEndMoment.
                    if (correction.Cv != 0)
                        ShearDist2 = correction.MomentWithShear;

                    correction.Cm = -1 * ShearDist2(C);

                    if (correction.Cv != 0)
                        ShearDist2 = correction.MomentWithEndForces;

                    else
                        ShearDist2 = correction.MomentWithEndMoment;

                    // xbar is the ratio of two integrals of the intensity over the loaded span
                    // that differ only in their fourth argument, with unit area and len as the
                    // length argument. It is set before endShear and the loop, so any correction
                    // delegate that reads xbar sees this value. It is recomputed after the loop.
                    double Cv1tq = Integral_2(C, len - a, 1, 1, 1, LinearDist, new Func<double, double, double, double, double>(Area), 1, 1, len);
                    double Cx1tq = Integral_2(C, len - a, 1, 0, 1, LinearDist, new Func<double, double, double, double, double>(Area), 1, 1, len);

                    correction.xbar = Cv1tq / Cx1tq;
                    // endShear is the corrected shear at len - a. It is the factor for the
                    // constant-shear delegate Ydist over the beyond span.
                    double endShear = ShearDist1(len - a);
                    Func<double, double> Ydist = correction.ConstantShear;

                    // H terms integrate the moment over the loaded span, B terms the constant end
                    // shear beyond it, and S terms the shear deformation. The z and x variants
                    // differ in the fourth integral argument.
                    double Hz = 0, Hx = 0, Bz = 0, Bx = 0, Sz = 0, Sx = 0;

                    for (int i = 0; i < nSections; i++)
                    {
                        double secStart = inputData.MemSections[headerRow + 1 + i, 0];
                        double secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                        double SectionLength = secEnd - secStart;
                        double E = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                        // G is E / (2(1 + nu)), with nu taken from column 1 of the material row.
                        // For example E = 200 and nu = 0.25 give 80.
                        double G = E / (2 * (1 + inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 1]));
                        // The moment of inertia comes from column 1 and the shear area from column
                        // 3 of the secProps rows named by Pointer columns 0 and 1.
                        double izStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 0], 1];
                        double izEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 1], 1];
                        double asyStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 0], 3];
                        double asyEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 1], 3];
                        int sectionNo = Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]);
                        // The exponent in Pointer column 3 is passed to InertiaZ, and a stored
                        // zero is treated as 1.
                        int inertiaExponent = inputData.secProps.Pointer[sectionNo, 3];
                        if (inertiaExponent == 0) inertiaExponent = 1;

                        // The clipping matches the axial method. When len - a equals secEnd
                        // exactly, neither beyond case matches and the beyond range stays empty,
                        // which has zero width in any case.
                        double loadedFrom = 0, loadedTo = 0;
                        double beyondFrom = 0, beyondTo = 0;
                        if (C >= secStart && len - a <= secEnd)
                        {
                            loadedFrom = C;
                            loadedTo = len - a;
                        }
                        else if (C < secStart && len - a <= secEnd && len - a > secStart)
                        {
                            loadedFrom = secStart;
                            loadedTo = len - a;
                        }
                        else if (C < secStart && len - a > secEnd)
                        {
                            loadedFrom = secStart;
                            loadedTo = secEnd;
                        }
                        else if (C >= secStart && len - a > secEnd && C < secEnd)
                        {
                            loadedFrom = C;
                            loadedTo = secEnd;
                        }

                        if (len - a <= secStart)
                        {
                            beyondFrom = secStart;
                            beyondTo = secEnd;
                        }
                        else if (len - a > secStart && len - a < secEnd)
                        {
                            beyondFrom = len - a;
                            beyondTo = secEnd;
                        }

                        Hz += Integral_2(loadedFrom, loadedTo, 1, 1, E, ShearDist2, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        Hx += Integral_2(loadedFrom, loadedTo, 1, 0, E, ShearDist2, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        // Shear terms are added only when both end shear areas are nonzero, so a
                        // section without a shear area contributes no shear deformation.
                        if (asyStart != 0 && asyEnd != 0)
                        {
                            Sz += Integral_2(loadedFrom, loadedTo, 1, 0, G, ShearDist1, new Func<double, double, double, double, double>(ShearAreaY), asyStart, asyEnd, SectionLength);
                        }
                        Bz += Integral_2(beyondFrom, beyondTo, endShear, 1, E, Ydist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        Bx += Integral_2(beyondFrom, beyondTo, endShear, 0, E, Ydist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        if (asyStart != 0 && asyEnd != 0)
                        {
                            Sx += Integral_1(beyondFrom, beyondTo, endShear, 0, 0, 0, 1, G, new Func<double, double, double, double, double>(ShearAreaY), asyStart, asyEnd, SectionLength);
                        }
                    }

                    // M3e01 sums the rotation-type terms, including shear deformation, and M4e01
                    // sums the displacement-type terms. The order must match the rows of
                    // flexInverse.
                    double M3e01 = Hz + Bz + Sz + Sx, M4e01 = Hx + Bx;
                    // Multiplying by flexInverse gives the linear part's two redundants, which are
                    // negated into Cv01 and Cx01.
                    double[] Rz01 = new double[] { M3e01, M4e01 };
                    Rz01 = mvMultiply(flexInverse, Rz01);
                    double Cv01 = -Rz01[0];
                    double Cx01 = -Rz01[1];
                    // totalLoad is the resultant of the linear intensity over the loaded span.
                    // Mc1tx2 balances it against Cv01.
                    double totalLoad = Integral_2(C, len - a, 1, 0, 1, LinearDist, new Func<double, double, double, double, double>(Area), 1, 1, len);
                    double Mc1tx2 = -1 * (totalLoad + Cv01);
                    // xbar is recomputed with a length argument of 1 instead of len, replacing the
                    // in-loop value. It serves as the resultant's position in the moment balance.
                    double Cv1t = Integral_2(C, len - a, 1, 1, 1, LinearDist, new Func<double, double, double, double, double>(Area), 1, 1, 1);
                    double Cx1t = Integral_2(C, len - a, 1, 0, 1, LinearDist, new Func<double, double, double, double, double>(Area), 1, 1, 1);
                    correction.xbar = Cv1t / Cx1t;
                    // Moments are taken about the left end: Cx01, the resultant at lever arm len -
                    // xbar, and Cv01 at lever arm len. For example Cx01 = 0, totalLoad = 6, len =
                    // 10, xbar = 4 and Cv01 = -3 give Cx1 = -(0 + 36 - 30) = -6.
                    double Cx1 = -1 * (Cx01 + totalLoad * (len - correction.xbar) + Cv01 * len);
                    // These are plain assignments, so the uniform part, which adds to the same
                    // four entries, has to run after them.
                    fixEndF[1] = Mc1tx2; fixEndF[5] = Cx1; fixEndF[7] = Cv01; fixEndF[11] = Cx01;
                }

                // The uniform part runs whether or not the linear part did. loadStart to loadEnd
                // is the loaded span, and beyondStart to beyondEnd runs from its end to the right
                // end of the member.
                if (delta != 0)
                {
                    double Hz0 = 0, Bz0 = 0, Hx0 = 0, Bx0 = 0;
                    double loadStart = C, loadEnd = len - a, beyondStart = len - a, beyondEnd = len;

                    for (int i = 0; i < nSections; i++)
                    {
                        double secStart = inputData.MemSections[headerRow + 1 + i, 0];
                        double secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                        double SectionLength = secEnd - secStart;
                        double E = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                        double izStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 0], 1];
                        double izEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 1], 1];
                        int sectionNo = Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]);
                        int inertiaExponent = inputData.secProps.Pointer[sectionNo, 3];
                        if (inertiaExponent == 0) inertiaExponent = 1;
                        // Shear deformation of the uniform part over the loaded span and beyond it,
                        // for the part of each within this section, when both shear areas are
                        // nonzero.
                        double G = E / (2 * (1 + inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 1]));
                        double asyStart = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 0], 3];
                        double asyEnd = inputData.secProps.Data[inputData.secProps.Pointer[sectionNo, 1], 3];
                        if (asyStart != 0 && asyEnd != 0)
                        {
                            // Here the clipping uses Math.Max and Math.Min and is skipped when the
                            // overlap is empty, rather than using the case tests applied to
                            // bending.
                            if (Math.Max(loadStart, secStart) < Math.Min(loadEnd, secEnd))
                                uniformShearIn += Integral_1(Math.Max(loadStart, secStart), Math.Min(loadEnd, secEnd), delta, C, 1, 0, 1, G, new Func<double, double, double, double, double>(ShearAreaY), asyStart, asyEnd, SectionLength);
                            if (Math.Max(beyondStart, secStart) < Math.Min(beyondEnd, secEnd))
                                uniformShearBeyond += Integral_1(Math.Max(beyondStart, secStart), Math.Min(beyondEnd, secEnd), delta * (b - a), 0, 0, 0, 1, G, new Func<double, double, double, double, double>(ShearAreaY), asyStart, asyEnd, SectionLength);
                        }

                        // Four cases clip the loaded span for bending: span inside the section,
                        // section inside the span, span ending in it, and span starting in it.
                        // Sections outside the span add nothing.
                        if (secStart <= loadStart && loadEnd <= secEnd)
                        {
                            Hx0 += Integral_1(loadStart, loadEnd, delta, C, 2, 0, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Hz0 += Integral_1(loadStart, loadEnd, delta, C, 2, 1, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                        else if (loadStart <= secStart && secEnd <= loadEnd)
                        {
                            Hx0 += Integral_1(secStart, secEnd, delta, C, 2, 0, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Hz0 += Integral_1(secStart, secEnd, delta, C, 2, 1, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                        else if (loadStart <= secStart && loadEnd <= secEnd && secStart < loadEnd)
                        {
                            Hx0 += Integral_1(secStart, loadEnd, delta, C, 2, 0, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Hz0 += Integral_1(secStart, loadEnd, delta, C, 2, 1, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                        else if (secStart <= loadStart && secEnd <= loadEnd && loadStart < secEnd)
                        {
                            Hx0 += Integral_1(loadStart, secEnd, delta, C, 2, 0, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Hz0 += Integral_1(loadStart, secEnd, delta, C, 2, 1, 2, E, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                    }

                    // A second pass integrates the uniform shear over the part of the beyond span
                    // in each section. It uses the total uniform load delta * (b - a) as the
                    // factor and the same four clipping cases.
                    for (int i = 0; i < nSections; i++)
                    {
                        double secStart = inputData.MemSections[headerRow + 1 + i, 0];
                        double secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                        double SectionLength = secEnd - secStart;
                        double E = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                        double izStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 0], 1];
                        double izEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]), 1], 1];
                        int sectionNo = Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]);
                        int inertiaExponent = inputData.secProps.Pointer[sectionNo, 3];
                        if (inertiaExponent == 0) inertiaExponent = 1;

                        if (secStart <= beyondStart && beyondEnd <= secEnd)
                        {
                            Bz0 += Integral_2(beyondStart, beyondEnd, delta * (b - a), 1, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Bx0 += Integral_2(beyondStart, beyondEnd, delta * (b - a), 0, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                        else if (beyondStart <= secStart && secEnd <= beyondEnd)
                        {
                            Bz0 += Integral_2(secStart, secEnd, delta * (b - a), 1, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Bx0 += Integral_2(secStart, secEnd, delta * (b - a), 0, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                        else if (beyondStart <= secStart && beyondEnd <= secEnd && secStart < beyondEnd)
                        {
                            Bz0 += Integral_2(secStart, beyondEnd, delta * (b - a), 1, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Bx0 += Integral_2(secStart, beyondEnd, delta * (b - a), 0, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                        else if (secStart <= beyondStart && secEnd <= beyondEnd && beyondStart < secEnd)
                        {
                            Bz0 += Integral_2(beyondStart, secEnd, delta * (b - a), 1, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                            Bx0 += Integral_2(beyondStart, secEnd, delta * (b - a), 0, E, ShearDist, new Func<double, double, double, double, double, double>(InertiaZ), izStart, izEnd, SectionLength, inertiaExponent);
                        }
                    }

                    // M1e02 and M2e02 use the same z and x grouping as M3e01 and M4e01 of the
                    // linear part.
                    double M1e02 = Hz0 + Bz0;
                    double M2e02 = Hx0 + Bx0;
                    // The shear-deformation terms uniformShearIn and uniformShearBeyond come from
                    // the first loop above. They stay zero when the shear areas are zero.
                    double M3e02 = M1e02 + uniformShearIn + uniformShearBeyond;
                    // The uniform part's redundants come from the same inverse flexibility and are
                    // negated into Cv02 and Cx02.
                    double[] Rz02 = new double[] { M3e02, M2e02 };
                    Rz02 = mvMultiply(flexInverse, Rz02);
                    double Cv02 = -Rz02[0];
                    double Cx02 = -Rz02[1];
                    double uniformLoad = delta * (b - a);
                    // xBar divides an integral of delta taken from a to b by the total uniform
                    // load. With delta = 2, a = 2 and b = 6, the divisor is 8.
                    double xBar = Integral_1(a, b, delta, 0, 0, 1, 1, 1, new Func<double, double, double, double, double>(Area), 1, 1, 1) / (delta * (b - a));
                    // Mc2 and Cx2 follow from equilibrium with the uniform load and its lever arm
                    // xBar. They are added to the linear part's values so the two parts combine.
                    double Mc2 = -1 * (Cv02 + uniformLoad);
                    double Cx2 = -1 * (Cx02 + uniformLoad * xBar + Cv02 * len);
                    fixEndF[1] = fixEndF[1] + Mc2;
                    fixEndF[5] = fixEndF[5] + Cx2;
                    fixEndF[7] = fixEndF[7] + Cv02;
                    fixEndF[11] = fixEndF[11] + Cx02;
                }
            }

            // The result is all zeros when the flexibility block was not inverted. Otherwise
            // entries 1, 5, 7 and 11 hold the sum of both parts.
            return fixEndF;

            #endregion

        }
    }
}
