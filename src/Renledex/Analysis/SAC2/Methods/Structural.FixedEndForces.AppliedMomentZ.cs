/*
 * Computes the twelve fixed-end forces caused by concentrated moments about the local z axis on a
 * member built from one or more sections. For each moment, every section at or beyond the moment's
 * position adds two integrals, deltaPhi and deltaTheta, which differ only in one weight argument.
 * The flexibility block at rows and columns 1 and 5 is inverted and applied to the two sums to get
 * the far-end shear and moment. The near-end moment then follows from moment equilibrium over len.
 */
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static Double[] FixedEndForce_AppliedMoments_Z(Double[] q, Double[] bz, Double len, Double[,] flexibility, InputData inputData, Int32 elem, Int32 nMoments)
        {
            var FEF = new Double[12];

            // CON[elem, 4] is the MemSections row whose column 0 holds the section count. The
            // section rows follow it, each holding start, end, section index and material index.
            Int32 i = inputData.CON[elem, 4];
            Double totalMoment = 0;
            Double deltaPhi = 0.0;
            Double deltaTheta = 0.0;
            Boolean dfInvertible;

            for (Int32 k = 0; k < nMoments; k++)
            {
                Double momentValue = q[k];
                Double fromFarEnd = bz[k];
                totalMoment = totalMoment + momentValue;


                for (Int32 l = 0; l < Convert.ToInt16(inputData.MemSections[i, 0]); l++)
                {
                    Double secStart = inputData.MemSections[i + 1 + l, 0];
                    Int32 indE = Convert.ToInt16(inputData.MemSections[i + 1 + l, 3]);
                    Double elastMod = inputData.MatProp[indE, 0];
                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + l, 2]);
                    Double secEnd = inputData.MemSections[i + 1 + l, 1];
                    Double segLen = secEnd - secStart;
                    Int32 exponentEntry;
                    exponentEntry = inputData.secProps.Pointer[indS, 3];
                    Int32 inertiaExponent;
                    // A zero pointer is replaced by 1, so inertiaExponent is never 0.
                    if (exponentEntry == 0) inertiaExponent = 1; else inertiaExponent = exponentEntry;
                    Double izStart = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 1];
                    Double izEnd = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 1];

                    // Take sections 0–2 and 2–5. A moment at 3.0 skips the first section and is
                    // integrated from 3.0 to 5.0 in the second. A moment at exactly 2.0 takes the
                    // whole second section, and one at 5.0 or beyond adds nothing.
                    if (fromFarEnd <= secStart)
                    {
                        deltaPhi = deltaPhi + Integral_1(secStart, secEnd, momentValue, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                        deltaTheta = deltaTheta + Integral_1(secStart, secEnd, momentValue, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                    }
                    else if (fromFarEnd > secStart && fromFarEnd < secEnd)
                    {
                        deltaPhi = deltaPhi + Integral_1(fromFarEnd, secEnd, momentValue, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                        deltaTheta = deltaTheta + Integral_1(fromFarEnd, secEnd, momentValue, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaZ, izStart, izEnd, segLen, inertiaExponent);
                    }
                }
            }

            var flex = new Double[,]
                          {
                              {flexibility[1, 1], flexibility[1, 5]},
                              {flexibility[1, 5], flexibility[5, 5]}
                          };

            var flexInverse = new Double[2, 2];
            flexInverse = Inverse2x2(flex, out dfInvertible);

            // When the block is singular, the zeroed array is returned, so this load gives no
            // fixed-end forces and raises no exception.
            if (!dfInvertible) return FEF;
            var local = new[] {deltaPhi, deltaTheta};
            local = mvMultiply(flexInverse, local);
            var cForce = -local[0];
            var cMomentbw = -local[1];
            // Moment balance over the member. For example, totalMoment 10, cMomentbw -4, cForce 2
            // and len 3 give cMomentew = -(10 - 4 + 6) = -12.
            var cMomentew = -1.0*(totalMoment + cMomentbw + cForce*len);

            // Applied moments add no net transverse force, so the two end shears are equal and
            // opposite.
            FEF[1] = -cForce;
            FEF[7] = cForce;

            FEF[5] = cMomentew;
            FEF[11] = cMomentbw;

            return FEF;
        }

    }
}
