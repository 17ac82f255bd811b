/*
 * Computes the fixed-end forces of a member under a uniform moment q about its local z axis. Each
 * section adds deltaPhi and deltaTheta integrals against its z inertia; the deltaTheta call is
 * given the running length elemLen. The flexibility block at rows and columns 1 and 5 is inverted
 * and applied to the two sums to get the far-end shear and moment. Moment equilibrium with elemLen
 * then gives the near-end moment, and a singular block leaves all forces at zero.
 */
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static Double[] FixedEndForce_DistributedMoments_Z(Double q, Double[,] flexibility, InputData inputData, Int32 elem)
        {
            var FEF = new Double[12];
            // The loop bounds admit only row CON[elem, 4], so the body runs exactly once per call.
            for (Int32 i = inputData.CON[elem, 4]; i < (inputData.CON[elem, 4] + 1); i++)
            {
                Int32 nSections = Convert.ToInt16(inputData.MemSections[i, 0]);
                Double deltaPhi = 0.0;
                Double deltaTheta = 0.0;
                Double elemLen = 0.0;

                for (Int32 j = 0; j < nSections; j++)
                {
                    Double secStart = inputData.MemSections[i + 1 + j, 0];
                    Double elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 0];
                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + j, 2]);
                    Double secEnd = inputData.MemSections[i + 1 + j, 1];
                    Double len = secEnd - secStart;
                    Int32 exponentEntry;
                    // Column 3 of the pointer row gives the z-inertia exponent, and a zero entry
                    // is read as 1.
                    exponentEntry = inputData.secProps.Pointer[indS, 3];
                    Int32 inertiaExponent;
                    if (exponentEntry == 0) inertiaExponent = 1; else inertiaExponent = exponentEntry;
                    Double izStart = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 1];
                    Double izEnd = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 1];
                    // elemLen is the cumulative length of the segments so far, e.g. 2.0 then
                    // 5.0 for segments of 2.0 and 3.0. The rotation integral uses this running
                    // value.
                    elemLen = elemLen + len;
                    deltaPhi = deltaPhi + Integral_1(secStart, secEnd, q, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaZ, izStart, izEnd, len, inertiaExponent);
                    deltaTheta = deltaTheta + Integral_1(secStart, secEnd, q, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaZ, izStart, izEnd, elemLen, inertiaExponent);
                }

                var flex = new Double[,]
                              {
                                  {flexibility[1, 1], flexibility[1, 5]},
                                  {flexibility[1, 5], flexibility[5, 5]}
                              };


                var flexInverse = new Double[2, 2];
                Boolean dfInvertible;
                flexInverse = Inverse2x2(flex, out dfInvertible);

                // Returning here leaves every entry of FEF at zero.
                if (!dfInvertible) return FEF;
                var local = new[] {deltaPhi, deltaTheta};
                local = mvMultiply(flexInverse, local);
                var cForce = -local[0];
                var cMomentbw = -local[1];
                // For example, cMomentbw -3, cForce 1.5 and elemLen 4 give cMomentew = -(-3 + 6) =
                // -3.
                var cMomentew = -1.0*(cMomentbw + cForce*elemLen);

                FEF[11] = cMomentbw;
                FEF[5] = cMomentew;

                // The end shears are equal and opposite, at index 1 for the near end and 7 for the
                // far end.
                FEF[1] = -cForce;
                FEF[7] = cForce;
            }
            return FEF;
        }
    }
}
