using Renledex.Core.Entity;
using System;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// A weld wire reinforcing mesh. Stored in a MeshEntity
    /// </summary>
    [Serializable()]//Only can search other dlls for types if serializable
    public class Mesh
    {
        #region Constructors

        public Mesh() { }

        #endregion Constructors

        #region Minimum Size

        /// <summary>
        /// Gets the minimum size of the wire per the passed in specification.
        /// </summary>
        /// <param name="spec">The spec.</param>
        /// <returns></returns>
        public static double MinimumSize(Specification spec)
        {
            // Only US and Metric are handled; Canadian and any other value throw.
            switch (spec)
            {
                case (Specification.US):
                    return UScustomary.MinimumSize();
                case (Specification.Metric):
                    return Metric.MinimumSize();
                case (Specification.Canadian):
                    throw new Exception("Type of Mesh with sepecification of " + spec + " not supported");
                default:
                    throw new Exception("Type of Mesh with sepecification of " + spec + " not supported");
            }
        }

        #endregion

        #region Wire Size Number

        /// <summary>
        /// Dispatches the size label to the unit system; unsupported specifications throw.
        /// </summary>
        public static string WireSizeNumber(Specification spec, double WireSize, BarTypes meshType)
        {
            switch (spec)
            {
                case (Specification.US):
                    return UScustomary.WireSizeNumber(WireSize, meshType);
                case (Specification.Metric):
                    return Metric.WireSizeNumber(WireSize, meshType);
                case (Specification.Canadian):
                    throw new Exception(spec + " not supported");
                default:
                    throw new Exception(spec + " not supported");
            }
        }

        #endregion

        #region US Customary Units (in squared, in)

        /// <summary>
        /// In/in^2 Customary Unit wire sizes.
        /// </summary>
        public static class UScustomary
        {
            /// <summary>
            /// Gets the area of the passed in wire size.
            /// </summary>
            /// <param name="WireSize">Size of the wire, W0.}</param>
            /// <returns>Area of the wire in square inches.</returns>
            public static double Area(double WireSize) { return WireSize / 100.0; }

            /// <summary>
            /// Gets the diameter of the passed in wire size.
            /// </summary>
            /// <param name="WireSize">Size of the wire.</param>
            /// <returns>The diameter of the wire size.</returns>
            public static double Diameter(double WireSize) { return 2.0 * System.Math.Sqrt(Mesh.UScustomary.Area(WireSize) / System.Math.PI); }

            /// <summary>
            /// Gets the area per foot of the passed in wire size with the passed in spacing.
            /// </summary>
            /// <param name="WireSize">The passed in wire size.</param>
            /// <param name="Spacing">The spacing of the wire.</param>
            /// <returns>The area of the wire with the passed in spacing.</returns>
            public static double AsPerFt(double WireSize, int Spacing) { return Mesh.UScustomary.Area(WireSize) * 12.0 / Spacing; }

            /// <summary>
            /// Gets the lbs per square in for the wire size.
            /// </summary>
            /// <param name="WireSize">The passed in wire size.</param>
            /// <returns>The area of the wire with the passed in spacing.</returns>
            public static double WireWeightPerIn(double WireSize) { return WireSize * 0.034 / 12.0; }

            /// <summary>
            /// Gets the wire size number.
            /// </summary>
            /// <param name="WireSize">Size of the wire.</param>
            /// <param name="meshType">Type of the mesh.</param>
            /// <returns></returns>
            public static string WireSizeNumber(double WireSize, BarTypes meshType)
            {
                string wire = "";
                // Sizes below 2 print "None" rather than a W or D label.
                if (WireSize >= 2)
                {
                    // The "###.##" format drops a trailing zero and decimal, e.g. 4.0 prints "4"
                    // and 4.5 prints "4.5".
                    wire = WireSize.ToString("###.##");
                    if (meshType == BarTypes.Smooth)
                        wire = "W" + wire;
                    else
                        wire = "D" + wire;
                }
                else
                    wire = "None";

                return wire;
            }

            /// <summary>
            /// Minimum wire size in size-number units.
            /// </summary>
            public static double MinimumSize() { return 4; }
        }

        #endregion UScustomary

        #region Metric Units (mm squared, and mm)

        /// <summary>
        /// mm^2 Metric Unit wire sizes.
        /// </summary>
        public static class Metric
        {
            /// <summary>
            /// Gets the area of the passed in wire size.
            /// </summary>
            /// <param name="WireSize">Size of the wire, W0.}</param>
            /// <returns>Area of wire, mm^2</returns>
            public static double Area(double WireSize)
            {
                // The size is passed through a unit conversion helper before being returned as the
                // area.
                return Utilities.DoubleExtensionMethods.MM2_IN2(WireSize);
            }

            /// <summary>
            /// Gets the diameter of the passed in wire size.
            /// </summary>
            /// <param name="WireSize">Size of the wire, W0.}</param>
            /// <returns>The diameter of the wire size.</returns>
            public static double Diameter(double WireSize) { return 2.0 * System.Math.Sqrt(Mesh.Metric.Area(WireSize) / System.Math.PI); }

            /// <summary>
            /// Gets the area per foot of the passed in wire size with the passed in spacing.
            /// </summary>
            /// <param name="WireSize">The passed in wire size.</param>
            /// <param name="Spacing">The spacing of the wire.</param>
            /// <returns>The area of the wire with the passed in spacing.</returns>
            public static double AsPerFt(double WireSize, double Spacing) { return Mesh.Metric.Area(WireSize) * 12.0 / Spacing; }

            /// <summary>
            /// Gets the lbs per square in for the wire size.
            /// </summary>
            /// <param name="WireSize">The passed in wire size.</param>
            /// <returns>The area of the wire with the passed in spacing.</returns>
            public static double WireWeightPerIn(double WireSize) { return WireSize * 0.00527 / 12.0; }

            /// <summary>
            /// Gets the wire size number.
            /// </summary>
            /// <param name="WireSize">Size of the wire.</param>
            /// <param name="meshType">Type of the mesh.</param>
            /// <returns></returns>
            public static string WireSizeNumber(double WireSize, BarTypes meshType)
            {
                string wire = "";
                if (WireSize >= 2)
                {
                    // One decimal place, e.g. 25.75 prints "25.8".
                    wire = WireSize.ToString("###.#");
                    if (meshType == BarTypes.Smooth)
                        wire = "W" + wire;
                    else
                        wire = "D" + wire;
                }
                else
                    wire = "None";

                return wire;
            }

            /// <summary>
            /// The minimum is the US customary minimum wire area expressed in mm^2.
            /// </summary>
            public static double MinimumSize() { return Mesh.UScustomary.Area(Mesh.UScustomary.MinimumSize()) / Utilities.DoubleExtensionMethods.MM2_IN2(1.0); }
        }
        #endregion Metric
    }
}
