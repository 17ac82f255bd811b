/*
 * Computes the axial fixed-end forces of a member under concentrated axial loads. For each load,
 * every section at or beyond its position adds an integral against the section's area and elastic
 * modulus. A section that contains the load is integrated only from the load point to the
 * section's end. Dividing the sum by flexibility[0, 0] gives the far-end force, and axial
 * equilibrium with the total load gives the near-end force.
 */
using System;

namespace Renledex.Analysis.SAC2.Methods
{
    public static partial class Structural
    {
        public static Double[] FixedEndForce_PointLoad_X(Double[] px, Double[] ax, Double[] bx, Double len, Double[,] flexibility, InputData inputData, Int32 elem, Int32 nPtLoads)
        {
            var FEF = new Double[12];
            Int32 i = inputData.CON[elem, 4];
            // The section count is read once, before the load loop, and reused for every load.
            Int32 nSections = Convert.ToInt16(inputData.MemSections[i, 0]);
            Double axial = 0.0;
            Double totalLoad = 0.0;

            for (Int32 k = 0; k < nPtLoads; k++)
            {
                Double loadValue = px[k];
                Double fromFarEnd = bx[k];
                totalLoad = totalLoad + loadValue;

                for (Int32 j = 0; j < nSections; j++)
                {
                    Double secStart = inputData.MemSections[i + 1 + j, 0];
                    Int32 indE = Convert.ToInt16(inputData.MemSections[i + 1 + j, 3]);
                    Double elastMod = inputData.MatProp[indE, 0];
                    Int32 indS = Convert.ToInt16(inputData.MemSections[i + 1 + j, 2]);
                    Double secEnd = inputData.MemSections[i + 1 + j, 1];
                    Double segLen = secEnd - secStart;

                    if (fromFarEnd <= secStart)
                    {
                        // Column 5 of the section data is the value passed with Area, read at the
                        // section's start and end pointers.
                        axial = axial + Integral_1(secStart, secEnd, loadValue, 0.0, 0.0, 0.0, 1.0, elastMod, Area, inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 5], inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 5], segLen);
                    }
                    else if (fromFarEnd > secStart && fromFarEnd < secEnd)
                    {
                        axial = axial + Integral_1(fromFarEnd, secEnd, loadValue, 0.0, 0.0, 0.0, 1.0, elastMod, Area, inputData.secProps.Data[inputData.secProps.Pointer[indS, 0], 5], inputData.secProps.Data[inputData.secProps.Pointer[indS, 1], 5], segLen);
                    }
                }
            }

            FEF[6] = -axial / flexibility[0, 0];
            // The two end forces together balance the total load. For example, totalLoad 10 and
            // FEF[6] -4 give FEF[0] = -(10 - 4) = -6.
            FEF[0] = -1.0 * (totalLoad + FEF[6]);
            return FEF;
        }
    }
}
