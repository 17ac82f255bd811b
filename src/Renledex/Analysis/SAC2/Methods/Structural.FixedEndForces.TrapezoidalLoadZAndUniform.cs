using Renledex.Utilities;
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    /// <summary>
    /// Calculates the Fixed End Force a particular member experiences against 
    /// an applied load.
    /// </summary>
    public static partial class Structural
    {
        #region Methods

        /// <summary>
        /// Calculates the fixed end forces in a member due to a trapezoidal
        /// load configuration
        /// </summary>
        /// <param name="a">Starting point of Trapezoid</param>
        /// <param name="b">Ending point of Trapezoid</param>
        /// <param name="q">Vector that contains the applied Loads at the start [0]
        /// and the end [1] of the Trapezoid</param>
        /// <param name="flexibility">12 X 12 Symmetric Matrix Containing the flexbility
        /// properties of a member</param>
        /// <param name="inputData">Data Structure that contains all information about model
        /// buildt in the structural builder program</param>
        /// <param name="len">Length of member</param>
        /// <param name="elem">Number of element currently being tested</param>
        /// <returns>12 element vector of fixed end forces</returns>
        public static double[] FixedEndForce_TrapezoidalLoad_z(double a, double b,
            double[] q, double[,] flexibility, InputData inputData, 
            double len, int elem)
        {
            // The load is measured from the far end: C = len - b and the upper limit len - a, so
            // every integral below runs over the reversed coordinate.
            var extent = new LoadExtent();
            extent.b = b;
            extent.a = a;
            extent.len = len;

            double[] fixEndF = new double[12];
            bool inverted;
            // CON[elem, 4] is the header row of this member's block in MemSections; the sections
            // follow at headerRow + 1 through headerRow + nSections.
            int headerRow = inputData.CON[elem, 4];
            int nSections = Convert.ToInt16(inputData.MemSections[headerRow, 0]);
            // Bending in this plane couples flexibility terms 2 and 4, so only that 2x2 block is
            // inverted to solve the end moment and shear.
            var flexInverse = new double[,]
            {
                {flexibility[2, 2], flexibility[2, 4]},
                {flexibility[2, 4], flexibility[4, 4]}
            };
            flexInverse = Inverse2x2(flexInverse, out inverted);
            // A singular block leaves all fixed end forces at zero rather than throwing.
            if (!inverted)
                return fixEndF;

            var load = new TrapezoidLoad();
            load.Extent = extent;
            load.C = load.Extent.len - load.Extent.b;
            // Splits the trapezoid into a uniform part of magnitude min(|q0|,|q1|) and a
            // triangular remainder in A and B. Example: q = {5, 8} gives A = 0, B = 3 and a
            // uniform part of 5; q = {-5, -8} gives A = 0, B = -3 and a uniform part of -5.
            if (q[0] > 0)
            {
                load.A = q[0] - Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
                load.B = q[1] - Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
            }
            else
            {
                load.A = q[0] + Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
                load.B = q[1] + Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
            }

            var delta = Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
            Func<double, double> uniformMoment = load.UniformMoment;

            // The uniform part takes the sign of q[0], matching the split above; changes here
            // affect both the triangular and the uniform contributions.
            if (q[0] < 0)
            {
                delta = delta * (-1.0);
            }

            // The triangular part is skipped when the load has no varying component, leaving
            // fixEndF at zero before the uniform part is added.
            if (load.A != 0 || load.B != 0)
            {
                var tri = new TriangularLoad();
                tri.Load = load;
                Func<double, double> intensity = tri.Load.Intensity;
                Func<double, double> shear = tri.Load.Shear;
                Func<double, double> moment = tri.Load.Moment;
                // Cv and Cm are the shear and moment of the triangular load at C, negated so the
                // adjusted functions vanish at the start of the load; M4 must be set before the
                // moment swap below.
                tri.Cv = -shear(tri.Load.C);
                shear = tri.AdjustedShear;
                tri.M4 = tri.EvaluateM4;
                if (tri.Cv != 0)
                    moment = tri.AdjustedMoment;
                tri.Cm = -1.0 * moment(tri.Load.C);
                if (tri.Cv != 0)
                    moment = tri.CorrectedMoment;
                else
                    moment = tri.UncorrectedMoment;

                double integralDec = Integral_2(load.C, len - a, 1.0, 1.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);

                double integralDen = Integral_2(load.C, len - a, 1.0, 0.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);

                // xbar is the centroid of the triangular load, the first moment of intensity
                // divided by its resultant.
                tri.xbar = integralDec / integralDen;
                double shearAtLoadEnd = shear(len - a);
                Func<double, double> leverArm = tri.ResidualMoment;
                double rotationIn = 0.0;
                double displacementIn = 0.0;
                double rotationBeyond = 0.0;
                double displacementBeyond = 0.0;
                double shearIn = 0.0;
                double shearBeyond = 0.0;
                // Each section contributes only over the part of the load that overlaps it
                // (wCheck) and over the unloaded span beyond the load end (sCheck). If no case
                // matches, the limits stay at zero and the section adds nothing.
                for (var i = 0; i < nSections; i++)
                {
                    var secId = Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]);
                    var inertiaExponent = inputData.secProps.Pointer[secId, 2];
                    var secStart = inputData.MemSections[headerRow + 1 + i, 0];
                    var secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                    var secLen = secEnd - secStart;
                    var iyStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 0];
                    var iyEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 0];
                    var aszStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 4];
                    var aszEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 4];
                    var elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                    var shearMod = elastMod / (2 * (1 + inputData.MatProp[
                                          Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 1]));
                    // An inertia exponent of zero is treated as 1 before it is passed to the
                    // inertia integrals.
                    if (inertiaExponent == 0)
                        inertiaExponent = 1;
                    double wCheckL = 0.0;
                    double wCheckU = 0.0;
                    double sCheckL = 0.0;
                    double sCheckU = 0.0;
                    // The four cases clip [C, len - a] to the section range [secStart, secEnd].
                    // A section whose start equals C while the load extends past its end takes
                    // the last case.
                    if (load.C >= secStart && len - a <= secEnd)
                    {
                        wCheckL = load.C;
                        wCheckU = len - a;
                    }
                    else if (load.C < secStart && len - a <= secEnd && len - a > secStart)
                    {
                        wCheckL = secStart;
                        wCheckU = len - a;
                    }
                    else if (load.C < secStart && len - a > secEnd)
                    {
                        wCheckL = secStart;
                        wCheckU = secEnd;
                    }
                    else if (load.C >= secStart && len - a > secEnd && load.C < secEnd)
                    {
                        wCheckL = load.C;
                        wCheckU = secEnd;
                    }

                    // Past the load end the moment comes from the resultant shearAtLoadEnd alone,
                    // so only the part of the section beyond len - a is integrated with the
                    // residual moment.
                    if (len - a <= secStart)
                    {
                        sCheckL = secStart;
                        sCheckU = secEnd;
                    }
                    else if (len - a > secStart && len - a <= secEnd)
                    {
                        sCheckL = len - a;
                        sCheckU = secEnd;
                    }

                    rotationIn += Integral_2(wCheckL, wCheckU, 1.0, 1.0, elastMod, moment, InertiaY, iyStart, iyEnd, secLen, inertiaExponent);
                    displacementIn += Integral_2(wCheckL, wCheckU, 1.0, 0.0, elastMod, moment, InertiaY, iyStart, iyEnd, secLen, inertiaExponent);
                    // Shear flexibility is added only when both end shear properties are non-zero;
                    // otherwise shear deformation is ignored for that section.
                    if (aszStart != 0 && aszEnd != 0)
                    {
                        shearIn += Integral_2(wCheckL, wCheckU, 1.0, 0.0, shearMod, shear,
                            ShearAreaZ, aszStart, aszEnd, secLen);
                    }

                    rotationBeyond += Integral_2(sCheckL, sCheckU, shearAtLoadEnd, 1.0, elastMod, leverArm, InertiaY, iyStart, iyEnd, secLen, inertiaExponent);
                    displacementBeyond += Integral_2(sCheckL, sCheckU, shearAtLoadEnd, 0.0, elastMod, leverArm, InertiaY, iyStart, iyEnd, secLen, inertiaExponent);
                    if (aszStart != 0 && aszEnd != 0)
                    {
                        shearBeyond += Integral_1(sCheckL, sCheckU, shearAtLoadEnd, 0.0, 0.0, 0.0, 1.0, shearMod, ShearAreaZ, aszStart, aszEnd, secLen);
                    }
                }

                // The total rotation-type term sums bending inside and beyond the load with shear
                // inside and beyond it.
                double rotationTerm = rotationIn + rotationBeyond + shearIn + shearBeyond;

                #region Determine fep due to the triangular part

                double displacementTerm = -1.0 * (displacementIn + displacementBeyond);
                double[] mLeft = new double[] {rotationTerm, displacementTerm};
                // Applying the inverse of the flexibility block to the two compatibility terms
                // gives the end moment and shear needed to close the deformation.
                mLeft = mvMultiply(flexInverse, mLeft);
                double endShear = -mLeft[0];
                double endMoment = -mLeft[1];
                double resultant = Integral_2(load.C, len - a, 1.0, 0.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);
                double centroidNum = Integral_2(load.C, len - a, 1.0, 1.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);
                double centroidDen = Integral_2(load.C, len - a, 1.0, 0.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);
                // The centroid is recomputed here with the same integrals as before, so xbar
                // matches resultant used just below.
                tri.xbar = centroidNum / centroidDen;

                // Equilibrium of the whole member: the start shear balances the resultant plus
                // the solved end shear, and the start moment balances the moment of the resultant
                // about the start plus the end forces.
                fixEndF[2] = -1.0 * (resultant + endShear);
                fixEndF[4] = -1.0 * (endMoment - resultant * (len - tri.xbar) - endShear * len);
                fixEndF[8] = endShear;
                fixEndF[10] = endMoment;

                #endregion
            }

            // The uniform part is added on top of the triangular results, so fixEndF[2],
            // fixEndF[4], fixEndF[8] and fixEndF[10] accumulate here.
            if (delta != 0)
            {
                double shearIn = 0.0;
                double rotationIn = 0.0;
                double displacementIn = 0.0;
                double rotationBeyond = 0.0;
                double displacementBeyond = 0.0;
                double shearBeyond = 0.0;
                for (int i = 0; i < nSections; i++)
                {
                    var secId = Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 2]);
                    var secStart = inputData.MemSections[headerRow + 1 + i, 0];
                    var secEnd = inputData.MemSections[headerRow + 1 + i, 1];
                    var secLen = secEnd - secStart;
                    var iyStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 0];
                    var iyEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 0];
                    var aszStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 4];
                    var aszEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 4];
                    var elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 0];
                    var shearMod = elastMod / (2 * (1 + inputData.MatProp[
                                           Convert.ToInt16(inputData.MemSections[headerRow + 1 + i, 3]), 1]));
                    var inertiaExponent = inputData.secProps.Pointer[secId, 2];
                    if (inertiaExponent == 0)
                        inertiaExponent = 1;
                    double wCheckL = 0.0;
                    double wCheckU = 0.0;
                    double sCheckL = 0.0;
                    double sCheckU = 0.0;
                    if (load.C >= secStart && len - a <= secEnd)
                    {
                        wCheckL = load.C;
                        wCheckU = len - a;
                    }
                    else if (load.C < secStart && len - a <= secEnd && len - a > secStart)
                    {
                        wCheckL = secStart;
                        wCheckU = len - a;
                    }
                    else if (load.C < secStart && len - a > secEnd)
                    {
                        wCheckL = secStart;
                        wCheckU = secEnd;
                    }
                    else if (load.C >= secStart && len - a > secEnd && load.C < secEnd)
                    {
                        wCheckL = load.C;
                        wCheckU = secEnd;
                    }

                    if (len - a <= secStart)
                    {
                        sCheckL = secStart;
                        sCheckU = secEnd;
                    }
                    else if (len - a > secStart && len - a <= secEnd)
                    {
                        sCheckL = len - a;
                        sCheckU = secEnd;
                    }

                    rotationIn = rotationIn + Integral_1(
                        wCheckL, wCheckU, delta, load.C, 2.0,
                        1.0, 2.0, elastMod, InertiaY, iyStart,
                        iyEnd, secLen, inertiaExponent);

                    displacementIn = displacementIn + Integral_1(
                        wCheckL, wCheckU, delta, load.C, 2.0, 0.0,
                        2.0,
                        elastMod, InertiaY, iyStart, iyEnd,
                        secLen, inertiaExponent);

                    if (aszStart != 0 && aszEnd != 0)
                    {
                        shearIn += Integral_1(
                            wCheckL, wCheckU, delta, load.C,
                            1.0, 0.0, 1.0, shearMod, ShearAreaZ,
                            aszStart, aszEnd, secLen);
                    }

                    // Beyond the load the uniform resultant delta * (b - a) acts as a point load,
                    // which is why it replaces the intensity in these integrals.
                    rotationBeyond += Integral_2(
                        sCheckL, sCheckU, delta * (b - a), 1.0, elastMod, uniformMoment,
                        InertiaY, iyStart, iyEnd, secLen, inertiaExponent);

                    displacementBeyond += Integral_2(
                        sCheckL, sCheckU, delta * (b - a), 0.0, elastMod, uniformMoment,
                        InertiaY, iyStart, iyEnd, secLen, inertiaExponent);

                    if (aszStart != 0 && aszEnd != 0)
                    {
                        shearBeyond += Integral_1(sCheckL, sCheckU,
                            delta * (b - a),
                            0.0, 0.0, 0.0, 1.0, shearMod, ShearAreaZ, aszStart, aszEnd, secLen);
                    }
                }

                double bendingTerm = rotationIn + rotationBeyond;
                double displacementTerm = (-1.0) * (displacementIn + displacementBeyond);
                double shearTerm = shearIn + shearBeyond;
                double rotationTerm = bendingTerm + shearTerm;
                double[] mLeft = new double[] {rotationTerm, displacementTerm};
                mLeft = mvMultiply(flexInverse, mLeft);
                double endShear = (-1.0) * mLeft[0];
                double endMoment = (-1.0) * mLeft[1];
                double uniformLoad = delta * (b - a);
                // xBar is the centroid of the uniform block from a to b; it divides by
                // delta * (b - a), which is non-zero inside this branch only when b differs from
                // a.
                double xBar = Integral_1(a, b, delta, 0.0, 0.0, 1.0, 1.0, 1.0,
                                Area, 1.0, 1.0, 1.0) / (delta * (b - a));
                double startShear = (-1.0) * (endShear + uniformLoad);
                // Note the sign here is opposite to fixEndF[4] in the triangular part; both are
                // summed into the same entry.
                double startMoment = (-1.0) * (endMoment - uniformLoad * xBar - endShear * len);
                fixEndF[2] = fixEndF[2] + startShear;
                fixEndF[4] = fixEndF[4] + startMoment;
                fixEndF[8] = fixEndF[8] + endShear;
                fixEndF[10] = fixEndF[10] + endMoment;
            }

            return fixEndF;
        }

        /// <summary>
        /// Each non-zero load component is handled independently and writes its own entries of
        /// fixEndF: x to 0 and 6, y to 1, 5, 7 and 11, and z to 2, 4, 8 and 10.
        /// </summary>
        public static double[] FixedEndForce_UniformLoad(double udlx, double udly, double udlz, double len,
            double[,] flexibility, InputData inputData, int elem)
        {
            var headerRow = inputData.CON[elem, 4];
            int nSections = Convert.ToInt16(inputData.MemSections[headerRow, 0]);
            double[] fixEndF = new double[12];
            bool inverted;

            if (udlx != 0)
            {
                // Determine fep due to axial force
                double strainE = 0.0;
                for (int memSecCount = 0; memSecCount < nSections; memSecCount++)
                {
                    var secStart = inputData.MemSections[headerRow + 1 + memSecCount, 0];
                    var secEnd = inputData.MemSections[headerRow + 1 + memSecCount, 1];
                    var secLen = secEnd - secStart;
                    var E = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + memSecCount, 3]), 0];
                    double areaStart = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + memSecCount, 2]), 0], 5];
                    double areaEnd = inputData.secProps.Data[inputData.secProps.Pointer[Convert.ToInt16(inputData.MemSections[headerRow + 1 + memSecCount, 2]), 1], 5];
                    strainE += Integral_1(secStart, secEnd, udlx, 0, 0, 1.0, 1.0, E, Area, areaStart, areaEnd, secLen);
                }

                // The axial case uses the single flexibility term [0,0]; a zero term there gives
                // an infinite or NaN result rather than a skip.
                fixEndF[6] = -strainE / flexibility[0, 0];
                // The start axial force balances the total load udlx * len minus the far end
                // reaction.
                fixEndF[0] = -(udlx * len + fixEndF[6]);
            }

            if (udly != 0)
            {
                // Determine fep due Bending moment about z
                double mnya = 0.0;
                double mnyb = 0.0;
                double mnyc = 0.0;
                for (var nn = 0; nn < nSections; nn++)
                {
                    var secId = Convert.ToInt16(inputData.MemSections[headerRow + 1 + nn, 2]);
                    var secStart = inputData.MemSections[headerRow + 1 + nn, 0];
                    var secEnd = inputData.MemSections[headerRow + 1 + nn, 1];
                    var secLen = secEnd - secStart;
                    var elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + nn, 3]), 0];
                    var shearMod = elastMod / (2 * (1 + inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + nn, 3]), 1]));
                    var izStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 1];
                    var izEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 1];
                    var asyStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 3];
                    var asyEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 3];
                    // Bending about z reads Pointer column 3 for the inertia exponent, while
                    // bending about y reads column 2.
                    int inertiaExponent = inputData.secProps.Pointer[secId, 3];
                    if (inertiaExponent == 0)
                        inertiaExponent = 1;
                    mnya += Integral_1(secStart, secEnd, udly, 0.0, 0.0, 3.0, 2.0, elastMod, InertiaZ, izStart, izEnd,
                        secLen, inertiaExponent);
                    mnyb += Integral_1(secStart, secEnd, udly, 0.0, 0.0, 2.0, 2.0, elastMod,
                        InertiaZ, izStart, izEnd, secLen, inertiaExponent);
                    if (asyStart != 0 && asyEnd != 0)
                    {
                        mnyc += Integral_1(secStart, secEnd, udly, 0.0,
                            0.0, 1.0, 1.0, shearMod, ShearAreaY, asyStart, asyEnd, secLen);
                    }
                }

                var rotationTerm = mnya + mnyc;
                var flexY = new double[,]
                {
                    {flexibility[1, 1], flexibility[1, 5]},
                    {flexibility[1, 5], flexibility[5, 5]}
                };
                // If the block cannot be inverted the y and z results stay zero.
                var inverseY = Inverse2x2(flexY, out inverted);

                if (inverted)
                {
                    var mLeft1 = new double[] {rotationTerm, mnyb};
                    mLeft1 = mvMultiply(inverseY, mLeft1);
                    var endShear = (-1.0) * mLeft1[0];
                    var endMoment = (-1.0) * mLeft1[1];
                    var resultant = udly * len;
                    // xBar is the centroid of the full-length uniform load, len / 2 for a constant
                    // intensity; it divides by udly * len, so len must be non-zero.
                    var xBar = Integral_1(0.0, len, udly, 0.0, 0.0, 1.0, 1.0, 1.0,
                            Area,
                            1.0, 1.0, 1.0) / resultant;
                    var startShear = (-1.0) * (endShear + resultant);
                    var startMoment = (-1.0) * (endMoment + resultant * (len - xBar) + endShear * len);
                    fixEndF[1] = startShear;
                    fixEndF[5] = startMoment;
                    fixEndF[7] = endShear;
                    fixEndF[11] = endMoment;
                }
            }

            if (udlz != 0)
            {
                // Determine fep due Bending moment about y
                double mnza = 0.0;
                double mnzb = 0.0;
                double mnzc = 0.0;
                for (var nn = 0; nn < nSections; nn++)
                {
                    var secId = Convert.ToInt16(inputData.MemSections[headerRow + 1 + nn, 2]);
                    var secStart = inputData.MemSections[headerRow + 1 + nn, 0];
                    var secEnd = inputData.MemSections[headerRow + 1 + nn, 1];
                    var secLen = secEnd - secStart;
                    var elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + nn, 3]), 0];
                    var shearMod = elastMod / (2 * (1 + inputData.MatProp[Convert.ToInt16(inputData.MemSections[headerRow + 1 + nn, 3]), 1]));
                    var iyStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 0];
                    var iyEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 0];
                    var aszStart = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 4];
                    var aszEnd = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 4];
                    int inertiaExponent = inputData.secProps.Pointer[secId, 2];
                    if (inertiaExponent == 0)
                        inertiaExponent = 1;
                    mnza += Integral_1(secStart, secEnd, udlz, 0.0, 0.0, 3.0, 2.0, elastMod, InertiaY, iyStart, iyEnd,
                        secLen, inertiaExponent);
                    // This term is negated as it accumulates, whereas mnyb for the y direction is
                    // not; the sign differs with the axis.
                    mnzb += (-1.0) * Integral_1(secStart, secEnd, udlz, 0.0, 0.0, 2.0, 2.0, elastMod,
                                InertiaY, iyStart, iyEnd, secLen, inertiaExponent);
                    if (aszStart != 0 && aszEnd != 0)
                    {
                        mnzc += Integral_1(secStart, secEnd, udlz, 0.0,
                            0.0, 1.0, 1.0, shearMod, ShearAreaZ, aszStart, aszEnd, secLen);
                    }
                }

                var rotationTerm = mnza + mnzc;
                var flexZ = new double[,]
                {
                    {flexibility[2, 2], flexibility[2, 4]},
                    {flexibility[2, 4], flexibility[4, 4]}
                };
                var inverseZ = Inverse2x2(flexZ, out inverted);

                if (inverted)
                {
                    var mLeft2 = new double[] {rotationTerm, mnzb};
                    mLeft2 = mvMultiply(inverseZ, mLeft2);
                    var endShear = (-1.0) * mLeft2[0];
                    var endMoment = (-1.0) * mLeft2[1];
                    var resultant = udlz * len;
                    var xBar = Integral_1(0.0, len, udlz, 0.0, 0.0, 1.0, 1.0, 1.0,
                            Area,
                            1.0, 1.0, 1.0) / resultant;
                    var startShear = (-1.0) * (endShear + resultant);
                    // The moment sign is reversed compared with the y direction at the matching
                    // step.
                    var startMoment = (-1.0) * (endMoment - resultant * (len - xBar) - endShear * len);
                    fixEndF[2] = startShear;
                    fixEndF[4] = startMoment;
                    fixEndF[8] = endShear;
                    fixEndF[10] = endMoment;
                }
            }

            return fixEndF;
        }
        #endregion
    }
}
