/*
 * Computes the end torques of a member under a uniform twisting moment q about its x axis. Each
 * section's shear modulus comes from its elastic modulus and Poisson ratio, and its torsion
 * integral is added to torsion. Dividing that sum by flexibility[3, 3] gives the far-end torque,
 * and torsional equilibrium then gives the near-end torque. The outer loop runs exactly once, for
 * row CON[elem, 4].
 */
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static Double[] FixedEndForce_DistributedMoments_X(Double q, Double[,] flexibility, InputData inputData, Int32 elem)
        {
            var FEF = new Double[12];
            for (Int32 i = inputData.CON[elem, 4]; i < (inputData.CON[elem, 4] + 1); i++)
            {
                Int32 nSections = Convert.ToInt16(inputData.MemSections[i, 0]);
                Double torsion = 0.0;
                Double elemLen = 0.0;

                for (Int32 j = 0; j < nSections; j++)
                {
                    Double secStart = inputData.MemSections[i + 1 + j, 0];
                    Double elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 0];
                    Double poisson = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 1];
                    // Shear modulus G = E / (2(1 + ν)). For example, E 200 and ν 0.25 give 80.
                    Double shMod = elastMod / (2.0 * (1 + poisson));
                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + j, 2]);
                    Double secEnd = inputData.MemSections[i + 1 + j, 1];
                    Double len = secEnd - secStart;
                    elemLen = elemLen + len;
                    Double jStart = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 2];
                    Double jEnd = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 2];
                    torsion = torsion + Integral_1(secStart, secEnd, q, 0.0, 0.0, 0.0, 1.0, shMod, Torsion, jStart, jEnd, len);
                }

                // If flexibility[3, 3] is zero, floating-point division gives an infinite or NaN
                // torque rather than an exception.
                FEF[9] = -torsion / flexibility[3, 3];
                // Torsional equilibrium: the two end torques together balance q times the element length.
                FEF[3] = -1.0 * (q * elemLen + FEF[9]);
            }

            return FEF;
        }
    }
}
