/*
 * Computes the fixed-end forces of a member under a uniform moment q about its local y axis. Each
 * section adds deltaPhi and deltaTheta integrals against its y inertia, and the two calls differ
 * only in one weight argument. The flexibility block at rows and columns 2 and 4 is inverted and
 * applied to (-deltaPhi, deltaTheta) to get the far-end shear and moment. The near-end moment
 * follows by equilibrium with the summed length, and a singular block leaves every force at zero.
 */
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static Double[] FixedEndForce_DistributedMoments_Y(Double q, Double[,] flexibility, InputData inputData, Int32 elem)
        {
            var FEF = new Double[12];
            // The loop bounds admit only row CON[elem, 4], so the body runs once.
            for (Int32 i = inputData.CON[elem, 4]; i < (inputData.CON[elem, 4] + 1); i++)
            {
                Int32 nSections = Convert.ToInt16(inputData.MemSections[i, 0]);
                Double elemLen = 0.0;
                Double deltaPhi = 0.0;
                Double deltaTheta = 0.0;

                for (Int32 j = 0; j < nSections; j++)
                {
                    Double secStart = inputData.MemSections[i + 1 + j, 0];
                    Double elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 0];

                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + j, 2]);
                    Double secEnd = inputData.MemSections[i + 1 + j,1];
                    Double len = secEnd - secStart;
                    Int32 exponentEntry;
                    // Column 2 of the pointer row gives the y-inertia exponent, and a zero there
                    // is read as 1.
                    exponentEntry = inputData.secProps.Pointer[indS, 2];
                    Int32 inertiaExponent;
                    if (exponentEntry == 0) inertiaExponent = 1; else inertiaExponent = exponentEntry;
                    Double iyStart = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 0];
                    Double iyEnd = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 0];

                    // Accumulate the segment lengths to give the lever arm of the end shear.
                    elemLen = elemLen + len;
                    deltaPhi = deltaPhi + Integral_1(secStart, secEnd, q, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaY, iyStart, iyEnd, len, inertiaExponent);
                    deltaTheta = deltaTheta + Integral_1(secStart, secEnd, q, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaY, iyStart, iyEnd, len, inertiaExponent);
                }

                var flex = new Double[,]
                              {
                                  {flexibility[2, 2], flexibility[2, 4]},
                                  {flexibility[2, 4], flexibility[4, 4]}
                              };

                var flexInverse = new Double[2, 2];
                Boolean dfInvertible;
                flexInverse = Inverse2x2(flex, out dfInvertible);

                if (!dfInvertible) return FEF;
                // Unlike the z-axis methods, deltaPhi enters this vector with its sign reversed.
                var local = new[] {-deltaPhi, deltaTheta};
                local = mvMultiply(flexInverse, local);
                var cForce = -local[0];
                var cMomentbw = -local[1];
                // elemLen holds the summed element length, the lever arm of the cForce term.
                var cMomentew = -1.0*(q + cMomentbw - cForce*elemLen);

                // For this axis, indices 2 and 8 hold the near and far end shears, and 4 and 10
                // hold the near and far end moments.
                FEF[8] = cForce;
                FEF[2] = -cForce;

                FEF[4] = cMomentew;
                FEF[10] = cMomentbw;

            }
            return FEF;

        }
    }
}
