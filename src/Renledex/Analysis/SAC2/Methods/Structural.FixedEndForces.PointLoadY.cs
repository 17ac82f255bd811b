/*
 * Computes the fixed-end forces of a member under concentrated transverse loads in local y,
 * including shear deformation as well as bending. Each load adds its value to shear and its value
 * times its ay distance to moment. Every section at or beyond the load's by position adds bending
 * integrals against z inertia, plus a shear integral where shear areas are given. The bending and
 * shear parts are summed into deltaPhi, and the inverted flexibility block at rows and columns 1
 * and 5 turns (deltaPhi, deltaTheta) into the far-end shear and moment. Equilibrium over len then
 * gives the near-end shear and moment, and a singular block leaves every force at zero.
 */
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static Double[] FixedEndForce_PointLoad_Y(Double[] py, Double[] ay, Double[] by, Double len, Double[,] flexibility, InputData inputData, Int32 elem, Int32 nPtLoads)
        {
            var FEF = new Double[12];
            Int32 i = inputData.CON[elem, 4];
            Int32 nSections = Convert.ToInt16(inputData.MemSections[i, 0]);
            Double moment = 0.0;
            Double shear = 0.0;
            Double deltaPhiM = 0.0;
            Double deltaTheta = 0.0;
            // deltaPhiV holds only the shear-deformation part, which is added to the bending part
            // after all loads are processed.
            Double deltaPhiV = 0.0;
            Double deltaPhi;


            for (Int32 k = 0; k < nPtLoads; k++)
            {
                Double loadValue = py[k];
                Double fromFarEnd = by[k];
                Double fromStart = ay[k];
                shear = shear + loadValue;
                // loadValue * fromStart adds each load's moment, e.g. 10 at 3.0 adds 30.
                moment = moment + loadValue * fromStart;

                for (Int32 j = 0; j < nSections; j++)
                {
                    Double secStart = inputData.MemSections[i + 1 + j, 0];
                    Double elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 0];
                    Double poisson = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 1];
                    // Shear modulus G = E / (2(1 + ν)); it is the modulus passed with ShearAreaY.
                    Double shearMod = elastMod / (2.0 * (1 + poisson));
                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + j, 2]);
                    Double secEnd = inputData.MemSections[i + 1 + j, 1];
                    Double segLen = secEnd - secStart;
                    Double asyStart = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 3];
                    Double asyEnd = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 3];
                    Int32 exponentEntry;
                    exponentEntry = inputData.secProps.Pointer[indS, 3];
                    Int32 inertiaExponent;
                    if (exponentEntry == 0) inertiaExponent = 1; else inertiaExponent = exponentEntry;

                    Double izStart = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 1];
                    Double izEnd = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 1];

                    // Take sections 0–2 and 2–5. A load at 3.0 skips the first section and
                    // integrates the second from 3.0. A load at exactly 2.0 counts the whole
                    // second section, and one at 5.0 or beyond adds nothing.
                    if (fromFarEnd <= secStart)
                    {
                        // Unlike the moment and axial cases, these bending calls receive the load
                        // position fromFarEnd and a 1.0. The deltaPhiM and deltaTheta calls differ
                        // only in one weight argument.
                        deltaPhiM = deltaPhiM + Integral_1(secStart, secEnd, loadValue, fromFarEnd, 1.0, 1.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                        deltaTheta = deltaTheta + Integral_1(secStart, secEnd, loadValue, fromFarEnd, 1.0, 0.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);

                        // Sections whose start or end shear area is zero add no shear term, so a
                        // member with no shear areas is treated as bending only.
                        if (asyStart != 0 && asyEnd != 0)
                        {
                            deltaPhiV = deltaPhiV + Integral_1(secStart, secEnd, loadValue, 0.0, 0.0, 0.0, 1.0, shearMod, ShearAreaY, asyStart, asyEnd, segLen);
                        }
                    }
                    else if (fromFarEnd > secStart && fromFarEnd < secEnd)
                    {
                        deltaPhiM = deltaPhiM + Integral_1(fromFarEnd, secEnd, loadValue, fromFarEnd, 1.0, 1.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                        deltaTheta = deltaTheta + Integral_1(fromFarEnd, secEnd, loadValue, fromFarEnd, 1.0, 0.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                        if (asyStart != 0 && asyEnd != 0)
                        {
                            deltaPhiV = deltaPhiV + Integral_1(fromFarEnd, secEnd, loadValue, 0.0, 0.0, 0.0, 1.0, shearMod, ShearAreaY, asyStart, asyEnd, segLen);
                        }
                    }
                }
            }

            // Total transverse end displacement is the bending part plus the shear part.
            deltaPhi = deltaPhiM + deltaPhiV;

            var flex = new Double[,]
                          {
                              {flexibility[1, 1], flexibility[1, 5]},
                              {flexibility[1, 5], flexibility[5, 5]}
                          };

            var flexInverse = new Double[2, 2];
            Boolean dfInvertible;
            flexInverse = Inverse2x2(flex, out dfInvertible);

            if (!dfInvertible) return FEF;
            var local = new[] { deltaPhi, deltaTheta };
            local = mvMultiply(flexInverse, local);
            var cForce = -local[0];
            var cMoment = -local[1];

            // Moment balance over len. For example, moment 30, cMoment -12, cForce -6 and len 5
            // give cMomentEW = -(30 - 12 - 30) = 12.
            var cMomentEW = -1.0 * (moment + cMoment + cForce * len);
            // The two end shears balance the total load. For example, shear 10 and cForce -6 give
            // startShear = -(-6 + 10) = -4.
            var startShear = -1.0 * (cForce + shear);

            FEF[11] = cMoment;
            FEF[5] = cMomentEW;

            FEF[1] = startShear;
            FEF[7] = cForce;

            return FEF;
        }
    }
}
