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

            double[] d = new double[12];
            bool inverted;
            // CON[elem, 4] is the header row of this member's block in MemSections; the sections
            // follow at sec + 1 through sec + numOfSec.
            int sec = inputData.CON[elem, 4];
            int numOfSec = Convert.ToInt16(inputData.MemSections[sec, 0]);
            // Bending in this plane couples flexibility terms 2 and 4, so only that 2x2 block is
            // inverted to solve the end moment and shear.
            var i3 = new double[,]
            {
                {flexibility[2, 2], flexibility[2, 4]},
                {flexibility[2, 4], flexibility[4, 4]}
            };
            i3 = Inverse2x2(i3, out inverted);
            // A singular block leaves all fixed end forces at zero rather than throwing.
            if (!inverted)
                return d;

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

            var r1 = Math.Min(Math.Abs(q[0]), Math.Abs(q[1]));
            Func<double, double> uniformMoment = load.UniformMoment;

            // The uniform part takes the sign of q[0], matching the split above; changes here
            // affect both the triangular and the uniform contributions.
            if (q[0] < 0)
            {
                r1 = r1 * (-1.0);
            }

            // The triangular part is skipped when the load has no varying component, leaving d at
            // zero before the uniform part is added.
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
                double u = shear(len - a);
                Func<double, double> u1 = tri.ResidualMoment;
                double M4Int = 0.0;
                double bzInt = 0.0;
                double M3Int = 0.0;
                double M2Int = 0.0;
                double m2 = 0.0;
                double av = 0.0;
                // Each section contributes only over the part of the load that overlaps it
                // (wCheck) and over the unloaded span beyond the load end (sCheck). If no case
                // matches, the limits stay at zero and the section adds nothing.
                for (var z = 0; z < numOfSec; z++)
                {
                    var secId = Convert.ToInt16(inputData.MemSections[sec + 1 + z, 2]);
                    var TRAPz3 = inputData.secProps.Pointer[secId, 2];
                    var udldd = inputData.MemSections[sec + 1 + z, 0];
                    var udlcc = inputData.MemSections[sec + 1 + z, 1];
                    var j1 = udlcc - udldd;
                    var A4 = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 0];
                    var bx = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 0];
                    var s6 = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 4];
                    var t = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 4];
                    var v = inputData.MatProp[(int) Convert.ToInt16(inputData.MemSections[sec + 1 + z, 3]), 0];
                    var x3 = v / (2 * (1 + inputData.MatProp[
                                          (int) Convert.ToInt16(inputData.MemSections[sec + 1 + z, 3]), 1]));
                    // A section type of zero is treated as 1 before it is passed to the inertia
                    // integrals.
                    if (TRAPz3 == 0)
                        TRAPz3 = 1;
                    double wCheckL = 0.0;
                    double wCheckU = 0.0;
                    double sCheckL = 0.0;
                    double sCheckU = 0.0;
                    // The four cases clip [C, len - a] to the section range [udldd, udlcc]. A
                    // section whose start equals C while the load extends past its end takes
                    // the last case.
                    if (load.C >= udldd && len - a <= udlcc)
                    {
                        wCheckL = load.C;
                        wCheckU = len - a;
                    }
                    else if (load.C < udldd && len - a <= udlcc && len - a > udldd)
                    {
                        wCheckL = udldd;
                        wCheckU = len - a;
                    }
                    else if (load.C < udldd && len - a > udlcc)
                    {
                        wCheckL = udldd;
                        wCheckU = udlcc;
                    }
                    else if (load.C >= udldd && len - a > udlcc && load.C < udlcc)
                    {
                        wCheckL = load.C;
                        wCheckU = udlcc;
                    }

                    // Past the load end the moment comes from the resultant u alone, so only the
                    // part of the section beyond len - a is integrated with the residual moment.
                    if (len - a <= udldd)
                    {
                        sCheckL = udldd;
                        sCheckU = udlcc;
                    }
                    else if (len - a > udldd && len - a <= udlcc)
                    {
                        sCheckL = len - a;
                        sCheckU = udlcc;
                    }

                    M4Int += Integral_2(wCheckL, wCheckU, 1.0, 1.0, v, moment, InertiaY, A4, bx, j1, TRAPz3);
                    bzInt += Integral_2(wCheckL, wCheckU, 1.0, 0.0, v, moment, InertiaY, A4, bx, j1, TRAPz3);
                    // Shear flexibility is added only when both end shear properties are non-zero;
                    // otherwise shear deformation is ignored for that section.
                    if (s6 != 0 && t != 0)
                    {
                        m2 += Integral_2(wCheckL, wCheckU, 1.0, 0.0, x3, shear,
                            ShearAreaZ, s6, t, j1);
                    }

                    M3Int += Integral_2(sCheckL, sCheckU, u, 1.0, v, u1, InertiaY, A4, bx, j1, TRAPz3);
                    M2Int += Integral_2(sCheckL, sCheckU, u, 0.0, v, u1, InertiaY, A4, bx, j1, TRAPz3);
                    if (s6 != 0 && t != 0)
                    {
                        av += Integral_1(sCheckL, sCheckU, u, 0.0, 0.0, 0.0, 1.0, x3, ShearAreaZ, s6, t, j1);
                    }
                }

                // The total rotation-type term sums bending inside and beyond the load with shear
                // inside and beyond it.
                double wInt = M4Int + M3Int + m2 + av;

                #region Determine fep due to the triangular part

                double n1 = -1.0 * (bzInt + M2Int);
                double[] mLeft = new double[] {wInt, n1};
                // Applying the inverse of the flexibility block to the two compatibility terms
                // gives the end moment and shear needed to close the deformation.
                mLeft = mvMultiply(i3, mLeft);
                double mStart = -mLeft[0];
                double vStart = -mLeft[1];
                double x5 = Integral_2(load.C, len - a, 1.0, 0.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);
                double centroidNum = Integral_2(load.C, len - a, 1.0, 1.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);
                double centroidDen = Integral_2(load.C, len - a, 1.0, 0.0, 1.0,
                    intensity, Area, 1.0, 1.0, 1.0);
                // The centroid is recomputed here with the same integrals as before, so xbar
                // matches x5 used just below.
                tri.xbar = centroidNum / centroidDen;

                // Equilibrium of the whole member: the start shear balances the resultant x5 plus
                // the solved end shear, and the start moment balances the moment of the resultant
                // about the start plus the end forces.
                d[2] = -1.0 * (x5 + mStart);
                d[4] = -1.0 * (vStart - x5 * (len - tri.xbar) - mStart * len);
                d[8] = mStart;
                d[10] = vStart;

                #endregion
            }

            // The uniform part is added on top of the triangular results, so d[2], d[4], d[8] and
            // d[10] accumulate here.
            if (r1 != 0)
            {
                double xb = 0.0;
                double mx = 0.0;
                double qq = 0.0;
                double m4 = 0.0;
                double v1 = 0.0;
                double m2 = 0.0;
                for (int z = 0; z < numOfSec; z++)
                {
                    var secId = Convert.ToInt16(inputData.MemSections[sec + 1 + z, 2]);
                    var udldd = inputData.MemSections[sec + 1 + z, 0];
                    var udlcc = inputData.MemSections[sec + 1 + z, 1];
                    var y1 = udlcc - udldd;
                    var A3 = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 0];
                    var A5 = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 0];
                    var w4 = inputData.secProps.Data[inputData.secProps.Pointer[secId, 0], 4];
                    var u2 = inputData.secProps.Data[inputData.secProps.Pointer[secId, 1], 4];
                    var t1 = inputData.MatProp[(int) Convert.ToInt16(inputData.MemSections[sec + 1 + z, 3]), 0];
                    var x6 = t1 / (2 * (1 + inputData.MatProp[
                                           (int) Convert.ToInt16(inputData.MemSections[sec + 1 + z, 3]), 1]));
                    var secType = inputData.secProps.Pointer[secId, 2];
                    if (secType == 0)
                        secType = 1;
                    double wCheckL = 0.0;
                    double wCheckU = 0.0;
                    double sCheckL = 0.0;
                    double sCheckU = 0.0;
                    if (load.C >= udldd && len - a <= udlcc)
                    {
                        wCheckL = load.C;
                        wCheckU = len - a;
                    }
                    else if (load.C < udldd && len - a <= udlcc && len - a > udldd)
                    {
                        wCheckL = udldd;
                        wCheckU = len - a;
                    }
                    else if (load.C < udldd && len - a > udlcc)
                    {
                        wCheckL = udldd;
                        wCheckU = udlcc;
                    }
                    else if (load.C >= udldd && len - a > udlcc && load.C < udlcc)
                    {
                        wCheckL = load.C;
                        wCheckU = udlcc;
                    }

                    if (len - a <= udldd)
                    {
                        sCheckL = udldd;
                        sCheckU = udlcc;
                    }
                    else if (len - a > udldd && len - a <= udlcc)
                    {
                        sCheckL = len - a;
                        sCheckU = udlcc;
                    }

                    mx = mx + Integral_1(
                        wCheckL, wCheckU, r1, load.C, 2.0,
                        1.0, 2.0, t1, InertiaY, A3,
                        A5, y1, secType);

                    qq = qq + Integral_1(
                        wCheckL, wCheckU, r1, load.C, 2.0, 0.0,
                        2.0,
                        t1, InertiaY, A3, A5,
                        y1, secType);

                    if (w4 != 0 && u2 != 0)
                    {
                        xb += Integral_1(
                            wCheckL, wCheckU, r1, load.C,
                            1.0, 0.0, 1.0, x6, ShearAreaZ,
                            w4, u2, y1);
                    }

                    // Beyond the load the uniform resultant r1 * (b - a) acts as a point load,
                    // which is why it replaces the intensity in these integrals.
                    m4 += Integral_2(
                        sCheckL, sCheckU, r1 * (b - a), 1.0, t1, uniformMoment,
                        InertiaY, A3, A5, y1, secType);

                    v1 += Integral_2(
                        sCheckL, sCheckU, r1 * (b - a), 0.0, t1, uniformMoment,
                        InertiaY, A3, A5, y1, secType);

                    if (w4 != 0 && u2 != 0)
                    {
                        m2 += Integral_1(sCheckL, sCheckU,
                            r1 * (b - a),
                            0.0, 0.0, 0.0, 1.0, x6, ShearAreaZ, w4, u2, y1);
                    }
                }

                double cm2 = mx + m4;
                double iy = (-1.0) * (qq + v1);
                double j2 = xb + m2;
                double k2 = cm2 + j2;
                double[] mLeft = new double[] {k2, iy};
                mLeft = mvMultiply(i3, mLeft);
                double n1 = (-1.0) * mLeft[0];
                double vs = (-1.0) * mLeft[1];
                double m1 = r1 * (b - a);
                // x2 is the centroid of the uniform block from a to b; it divides by r1 * (b - a),
                // which is non-zero inside this branch only when b differs from a.
                double x2 = Integral_1(a, b, r1, 0.0, 0.0, 1.0, 1.0, 1.0,
                                Area, 1.0, 1.0, 1.0) / (r1 * (b - a));
                double v2 = (-1.0) * (n1 + m1);
                // Note the sign here is opposite to d[4] in the triangular part; both are summed
                // into the same entry.
                double z1 = (-1.0) * (vs - m1 * x2 - n1 * len);
                d[2] = d[2] + v2;
                d[4] = d[4] + z1;
                d[8] = d[8] + n1;
                d[10] = d[10] + vs;
            }

            return d;
        }

        /// <summary>
        /// Each non-zero load component is handled independently and writes its own entries of d: x
        /// to 0 and 6, y to 1, 5, 7 and 11, and z to 2, 4, 8 and 10.
        /// </summary>
        public static double[] FixedEndForce_UniformLoad(double udlx, double udly, double udlz, double len,
            double[,] flexibility, InputData inputData, int elem)
        {
            var mem_total = inputData.CON[elem, 4];
            int numOfSec = Convert.ToInt16(inputData.MemSections[mem_total, 0]);
            double[] d = new double[12];
            bool inverted;

            if (udlx != 0)
            {
                // Determine fep due to axial force
                double strainE = 0.0;
                for (int memSecCount = 0; memSecCount < numOfSec; memSecCount++)
                {
                    var secStart = inputData.MemSections[mem_total + 1 + memSecCount, 0];
                    var secEnd = inputData.MemSections[mem_total + 1 + memSecCount, 1];
                    var secLen = secEnd - secStart;
                    var E = inputData.MatProp[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + memSecCount, 3]), 0];
                    double areaStart = inputData.secProps.Data[inputData.secProps.Pointer[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + memSecCount, 2]), 0], 5];
                    double areaEnd = inputData.secProps.Data[inputData.secProps.Pointer[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + memSecCount, 2]), 1], 5];
                    strainE += Integral_1(secStart, secEnd, udlx, 0, 0, 1.0, 1.0, E, Area, areaStart, areaEnd, secLen);
                }

                // The axial case uses the single flexibility term [0,0]; a zero term there gives
                // an infinite or NaN result rather than a skip.
                d[6] = -strainE / flexibility[0, 0];
                // The start axial force balances the total load udlx * len minus the far end
                // reaction.
                d[0] = -(udlx * len + d[6]);
            }

            if (udly != 0)
            {
                // Determine fep due Bending moment about z
                double mnya = 0.0;
                double mnyb = 0.0;
                double mnyc = 0.0;
                for (var nn = 0; nn < numOfSec; nn++)
                {
                    var kmem = Convert.ToInt16(inputData.MemSections[mem_total + 1 + nn, 2]);
                    var etaU = inputData.MemSections[mem_total + 1 + nn, 0];
                    var etaL = inputData.MemSections[mem_total + 1 + nn, 1];
                    var delEta = etaL - etaU;
                    var E1 = inputData.MatProp[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + nn, 3]), 0];
                    var G1 = E1 / (2 * (1 + inputData.MatProp[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + nn, 3]), 1]));
                    var izStart = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 0], 1];
                    var izEnd = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 1], 1];
                    var distY = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 0], 3];
                    var distZ = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 1], 3];
                    // Bending about z reads Pointer column 3 for the section type, while bending
                    // about y reads column 2.
                    int checkDist = inputData.secProps.Pointer[kmem, 3];
                    if (checkDist == 0)
                        checkDist = 1;
                    mnya += Integral_1(etaU, etaL, udly, 0.0, 0.0, 3.0, 2.0, E1, InertiaZ, izStart, izEnd,
                        delEta, checkDist);
                    mnyb += Integral_1(etaU, etaL, udly, 0.0, 0.0, 2.0, 2.0, E1,
                        InertiaZ, izStart, izEnd, delEta, checkDist);
                    if (distY != 0 && distZ != 0)
                    {
                        mnyc += Integral_1(etaU, etaL, udly, 0.0,
                            0.0, 1.0, 1.0, G1, ShearAreaY, distY, distZ, delEta);
                    }
                }

                var cm1 = mnya + mnyc;
                var flexY = new double[,]
                {
                    {flexibility[1, 1], flexibility[1, 5]},
                    {flexibility[1, 5], flexibility[5, 5]}
                };
                // If the block cannot be inverted the y and z results stay zero.
                var inverseY = Inverse2x2(flexY, out inverted);

                if (inverted)
                {
                    var mLeft1 = new double[] {cm1, mnyb};
                    mLeft1 = mvMultiply(inverseY, mLeft1);
                    var m5 = (-1.0) * mLeft1[0];
                    var v1 = (-1.0) * mLeft1[1];
                    var w = udly * len;
                    // u is the centroid of the full-length uniform load, len / 2 for a constant
                    // intensity; it divides by udly * len, so len must be non-zero.
                    var u = Integral_1(0.0, len, udly, 0.0, 0.0, 1.0, 1.0, 1.0,
                            Area,
                            1.0, 1.0, 1.0) / w;
                    var v3 = (-1.0) * (m5 + w);
                    var x1 = (-1.0) * (v1 + w * (len - u) + m5 * len);
                    d[1] = v3;
                    d[5] = x1;
                    d[7] = m5;
                    d[11] = v1;
                }
            }

            if (udlz != 0)
            {
                // Determine fep due Bending moment about y
                double mnza = 0.0;
                double mnzb = 0.0;
                double mnzc = 0.0;
                for (var nn = 0; nn < numOfSec; nn++)
                {
                    var kmem = Convert.ToInt16(inputData.MemSections[mem_total + 1 + nn, 2]);
                    var etaU = inputData.MemSections[mem_total + 1 + nn, 0];
                    var etaL = inputData.MemSections[mem_total + 1 + nn, 1];
                    var delEta = etaL - etaU;
                    var E1 = inputData.MatProp[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + nn, 3]), 0];
                    var G1 = E1 / (2 * (1 + inputData.MatProp[(int)Convert.ToInt16(inputData.MemSections[mem_total + 1 + nn, 3]), 1]));
                    var iyStart = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 0], 0];
                    var iyEnd = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 1], 0];
                    var distY = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 0], 4];
                    var distZ = inputData.secProps.Data[inputData.secProps.Pointer[kmem, 1], 4];
                    int checkDist = inputData.secProps.Pointer[kmem, 2];
                    if (checkDist == 0)
                        checkDist = 1;
                    mnza += Integral_1(etaU, etaL, udlz, 0.0, 0.0, 3.0, 2.0, E1, InertiaY, iyStart, iyEnd,
                        delEta, checkDist);
                    // This term is negated as it accumulates, whereas mnyb for the y direction is
                    // not; the sign differs with the axis.
                    mnzb += (-1.0) * Integral_1(etaU, etaL, udlz, 0.0, 0.0, 2.0, 2.0, E1,
                                InertiaY, iyStart, iyEnd, delEta, checkDist);
                    if (distY != 0 && distZ != 0)
                    {
                        mnzc += Integral_1(etaU, etaL, udlz, 0.0,
                            0.0, 1.0, 1.0, G1, ShearAreaZ, distY, distZ, delEta);
                    }
                }

                var cm2 = mnza + mnzc;
                var flexZ = new double[,]
                {
                    {flexibility[2, 2], flexibility[2, 4]},
                    {flexibility[2, 4], flexibility[4, 4]}
                };
                var inverseZ = Inverse2x2(flexZ, out inverted);

                if (inverted)
                {
                    var mLeft2 = new double[] {cm2, mnzb};
                    mLeft2 = mvMultiply(inverseZ, mLeft2);
                    var m5 = (-1.0) * mLeft2[0];
                    var v1 = (-1.0) * mLeft2[1];
                    var w = udlz * len;
                    var u = Integral_1(0.0, len, udlz, 0.0, 0.0, 1.0, 1.0, 1.0,
                            Area,
                            1.0, 1.0, 1.0) / w;
                    var v3 = (-1.0) * (m5 + w);
                    // The moment sign is reversed compared with the y direction at the matching
                    // step.
                    var x1 = (-1.0) * (v1 - w * (len - u) - m5 * len);
                    d[2] = v3;
                    d[4] = x1;
                    d[8] = m5;
                    d[10] = v1;
                }
            }

            return d;
        }
        #endregion
    }
}
