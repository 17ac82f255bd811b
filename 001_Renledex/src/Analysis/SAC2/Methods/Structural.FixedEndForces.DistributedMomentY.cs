using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        /// <summary>
        /// Fixed-end forces for a distributed moment about local y, using the shear-and-moment
        /// block at terms 2 and 4.
        /// </summary>
        public static Double[] FixedEndForce_DistributedMoments_Y(Double q, Double[,] flexibility, InputData inputData, Int32 elem)
        {
            var FEF = new Double[12];
            // This loop runs once for the element's MemSections row.
            for (Int32 i = inputData.CON[elem, 4]; i < (inputData.CON[elem, 4] + 1); i++)
            {
                Int32 nElem = Convert.ToInt16(inputData.MemSections[i, 0]);
                Double moment = 0.0;
                Double deltaPhi = 0.0;
                Double deltaTheta = 0.0;
                Double elemLoadLen;

                for (Int32 j = 0; j < nElem; j++)
                {
                    Double mbw = inputData.MemSections[i + 1 + j, 0];
                    Double elastMod = inputData.MatProp[Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]), 0];

                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + j, 2]);
                    Double mew = inputData.MemSections[i + 1 + j,1];
                    Double len = mew - mbw;
                    Int32 dcheckGsav;
                    dcheckGsav = inputData.secProps.Pointer[indS, 2];
                    Int32 ifixGsav;
                    if (dcheckGsav == 0) ifixGsav = 1; else ifixGsav = dcheckGsav;
                    Double Iyy = inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 0];
                    Double Izz = inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 0];

                    // Accumulate the segment lengths to give the lever arm of the end shear.
                    moment = moment + len;
                    deltaPhi = deltaPhi + Integral_1(mbw, mew, q, 0.0, 0.0, 1.0, 1.0, elastMod, InertiaY, Iyy, Izz, len, ifixGsav);
                    deltaTheta = deltaTheta + Integral_1(mbw, mew, q, 0.0, 0.0, 0.0, 1.0, elastMod, InertiaY, Iyy, Izz, len, ifixGsav);
                }

                elemLoadLen = deltaPhi;

                var flex = new Double[,]
                              {
                                  {flexibility[2, 2], flexibility[2, 4]},
                                  {flexibility[2, 4], flexibility[4, 4]}
                              };

                var ifex = new Double[2, 2];
                Boolean dfInvertible;
                ifex = Inverse2x2(flex, out dfInvertible);

                if (!dfInvertible) return FEF;
                // The displacement term is negated here, unlike in the z-direction routines,
                // because the y-direction sign convention differs.
                var local = new[] {-elemLoadLen, deltaTheta};
                local = mvMultiply(ifex, local);
                var cForce = -local[0];
                var cMomentbw = -local[1];
                // moment holds the summed element length, the lever arm of the cForce term.
                var cMomentew = -1.0*(q + cMomentbw - cForce*moment);

                // The shear terms (2 and 8) are equal and opposite; the moments go to terms 4 and
                // 10.
                FEF[8] = cForce;
                FEF[2] = -cForce;

                FEF[4] = cMomentew;
                FEF[10] = cMomentbw;

            }
            return FEF;

        }
    }
}
