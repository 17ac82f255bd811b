using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        /// <summary>
        /// Fixed-end forces for applied moments about local z, found by the flexibility method:
        /// integrate each segment's release displacements, then solve the 2x2 system for the end
        /// reactions. Returns a 12-term vector in which only terms 1, 5, 7 and 11 are set.
        /// </summary>
        public static Double[] FixedEndForce_AppliedMoments_Z(Double[] q, Double[] bz, Double len, Double[,] flexibility, InputData inputData, Int32 elem, Int32 nMoments)
        {
            var FEF = new Double[12];

            // CON[elem, 4] is the row in MemSections holding the segment count; the segment rows
            // follow it at i + 1 + l.
            Int32 i = inputData.CON[elem, 4];
            Double moment = 0;
            Double deltaX = 0.0;
            Double deltaTheta = 0.0;
            Double elemLoadLen;
            Boolean dfInvertible;

            for (Int32 k = 0; k < nMoments; k++)
            {
                Double mom = q[k];
                Double moz = bz[k];
                // Running total of applied moment, used in the end-moment equilibrium below.
                moment = moment + mom;


                for (Int32 l = 0; l < Convert.ToInt16(inputData.MemSections[i, 0]); l++)
                {
                    Double mbw = inputData.MemSections[i + 1 + l, 0];
                    Int32 indE = Convert.ToInt16(inputData.MemSections[i + 1 + l, 3]);
                    Double elastMod = inputData.MatProp[indE, 0];
                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + l, 2]);
                    Double segLength = inputData.MemSections[i + 1 + l, 1];
                    // Segment length is end position minus start position, e.g. 4.0 - 1.5 = 2.5.
                    Double segLen = segLength - mbw;
                    Int32 dcheckGsav;
                    dcheckGsav = inputData.secProps.Pointer[indS, 3];
                    Int32 ifixGsav;
                    // A zero pointer is replaced by 1, so ifixGsav is never 0.
                    if (dcheckGsav == 0) ifixGsav = 1; else ifixGsav = dcheckGsav;
                    Double Izz = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 1];
                    Double Iyy = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 1];

                    // A segment that starts at or past the load point is integrated over its full
                    // length; one that contains the load point is integrated only from the load
                    // point onward; a segment entirely before the load adds nothing.
                    if (moz <= mbw)
                    {
                        deltaX = deltaX + Integral_1(mbw, segLength, mom, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaZ, Izz, Iyy, segLen, ifixGsav);
                        deltaTheta = deltaTheta + Integral_1(mbw, segLength, mom, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaZ, Izz, Iyy, segLen, ifixGsav);
                    }
                    else if (moz > mbw && moz < segLength)
                    {
                        deltaX = deltaX + Integral_1(moz, segLength, mom, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaZ, Izz, Iyy, segLen, ifixGsav);
                        deltaTheta = deltaTheta + Integral_1(moz, segLength, mom, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaZ, Izz, Iyy, segLen, ifixGsav);
                    }
                }
            }

            elemLoadLen = deltaX;

            // The 2x2 block couples end shear (term 1) and end moment (term 5), so the same 2x2
            // solve serves both unknowns.
            var flex = new Double[,]
                          {
                              {flexibility[1, 1], flexibility[1, 5]},
                              {flexibility[1, 5], flexibility[5, 5]}
                          };

            var ifex = new Double[2, 2];
            ifex = Inverse2x2(flex, out dfInvertible);

            // A singular block gives an all-zero vector rather than throwing.
            if (!dfInvertible) return FEF;
            var local = new[] {elemLoadLen, deltaTheta};
            local = mvMultiply(ifex, local);
            var cForce = -local[0];
            var cMomentbw = -local[1];
            // The far-end moment comes from equilibrium: the moments about the far end sum to
            // zero, including the end shear times len.
            var cMomentew = -1.0*(moment + cMomentbw + cForce*len);

            FEF[1] = -cForce;
            FEF[7] = cForce;

            FEF[5] = cMomentew;
            FEF[11] = cMomentbw;

            return FEF;
        }

    }
}
