/*
 * Places a mesh sheet within a member and turns it into individual line wires. The sheet's extent
 * is set by insets from the start, end, bottom and top, plus a depth. The wire sizes and spacings
 * come from the attached MeshSheetDesignation. CalculateWires reads these settings and returns one
 * straight two-point LinearLocatedReinforcement per line wire. Cross wires add no entries; they
 * only shift how far the line wires sit from the depth.
 */
using Renledex.Core.Entity;
using Renledex.Utilities;
using System;
using System.Collections.Generic;

namespace Renledex.Core.Reinforcement
{
    [Serializable()]//Only can search other dlls for types if serializable
    public class MeshSheetLocation : StaticEntity
    {
        #region Members

        double locFromStart;
        double startFromBottom;
        double locFromEnd;
        double endFromTop;
        double depth;
        MeshSheetDesignation sheetDesignation;

        #endregion Members

        #region Properties

        public double LocFromStart { get { return locFromStart; } set { SetField(ref locFromStart, value, "LocFromStart"); } }

        public double StartFromBottom { get { return startFromBottom; } set { SetField(ref startFromBottom, value, "StartFromBottom"); } }

        public double LocFromEnd { get { return locFromEnd; } set { SetField(ref locFromEnd, value, "LocFromEnd"); } }

        public double EndFromTop { get { return endFromTop; } set { SetField(ref endFromTop, value, "EndFromTop"); } }

        public double Depth { get { return depth; } set { SetField(ref depth, value, "Depth"); } }

        public MeshSheetDesignation Designation { get { return sheetDesignation; } set { SetField(ref sheetDesignation, value, "Designation"); } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Calculates the wires.
        /// </summary>
        /// <param name="xLength">Length of the x.</param>
        /// <param name="yLength">Length of the y.</param>
        /// <param name="zLength">Length of the z.</param>
        /// <returns></returns>
        public List<LinearLocatedReinforcement<BaseMildReinforcement>> CalculateWires(double xLength, double yLength, double zLength)
        {
            List<LinearLocatedReinforcement<BaseMildReinforcement>> wires = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
            double tempZPoint;

            MeshSheetDesignation d = Designation;
            // Without a designation, or with either spacing zero or negative, the method returns
            // an empty list. This also keeps a zero LineWireSpacing out of the count division and
            // the stepping loop below.
            if (d != null && d.LineWireSpacing > 0 && d.CrossWireSpacing > 0)
            {
                var reinfWire = BaseMildReinforcement.Rebar(Designation.LineWireSize);
                if (Designation.LineWireSize == MildSizes.Custom)
                {
                    // A custom size is a wire number, so its area is that number over 100, as in
                    // Mesh.UScustomary.Area, and its diameter is sqrt(4A/π). For example, a size
                    // of 4 gives 0.04 and about 0.226.
                    reinfWire.Area = Designation.LineWireCustomSize / 100;
                    reinfWire.Diameter = System.Math.Sqrt(4 * (Designation.LineWireCustomSize / 100) / System.Math.PI);
                }
                var reinfCross = BaseMildReinforcement.Rebar(Designation.CrossWireSize);
                if (Designation.CrossWireSize == MildSizes.Custom)
                {
                    reinfCross.Area = Designation.CrossWireCustomSize / 100;
                    reinfCross.Diameter = System.Math.Sqrt(4 * (Designation.CrossWireCustomSize / 100) / System.Math.PI);
                }

                // When Depth is more than half of yLength times 12, the line wires sit below the
                // depth plane; otherwise they sit above it. The offset is half of each wire
                // diameter.
                if (Depth / (yLength * 12) > 0.5)
                    tempZPoint = Depth - reinfCross.Diameter / 2.0 - reinfWire.Diameter / 2.0;
                else
                    tempZPoint = Depth + reinfCross.Diameter / 2.0 + reinfWire.Diameter / 2.0;
                xLength *= 12;
                zLength *= 12;
                double yLoc = LocFromStart;
                // tempHolder is the span left between the two insets, and the wires are centred in
                // it. For example, zLength 10 scales to 120, insets of 6 and 6 leave 108, and
                // spacing 12 gives count 9. The remainder is 108 - 8*12 = 12, so the first wire is
                // at 6 + 6 = 12.
                double tempHolder = zLength - LocFromStart - LocFromEnd;
                double count = tempHolder / Designation.LineWireSpacing;
                count = System.Math.Floor(count);
                double remainder = tempHolder - (count - 1) * Designation.LineWireSpacing;
                yLoc = yLoc + remainder / 2.0;
                double height = xLength - StartFromBottom - EndFromTop;

                //This will be the line wires
                while (yLoc <= LocFromStart + tempHolder)
                {
                    var line = new LinearLocatedReinforcement<BaseMildReinforcement>();
                    line.Reinforcement = reinfWire;
                    // Both x ends are stored as fractions of the scaled xLength, running from
                    // StartFromBottom to xLength minus EndFromTop. Each wire stays at the single
                    // depth offset and its own yLoc.
                    line.AddLocation(StartFromBottom / xLength, tempZPoint, yLoc);
                    line.AddLocation((StartFromBottom + height) / xLength, tempZPoint, yLoc);
                    wires.Add(line);
                    yLoc += Designation.LineWireSpacing;
                }
            }
            return wires;
        }

        #endregion Methods
    }
}
