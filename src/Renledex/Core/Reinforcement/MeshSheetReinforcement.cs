using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using System.IO;
using Renledex.Utilities;
using Renledex.Core.Material;
using Renledex.Utilities.RangeValidation;

namespace Renledex.Core.Reinforcement
{
    using Math = System.Math;
    /// <summary>
    /// Represents a weld mesh.
    /// </summary>
    [Serializable()]
    public class MeshSheetReinforcement : StaticEntity, IRenledexRead<MeshSheetReinforcement>, IRenledexWrite
    {

        #region Public Properties

        double crossWireSize;
        /// <summary>
        /// Cross wire size.
        /// </summary>
        public double CrossWireSize
        {
            get { return crossWireSize; }
            set { SetField(ref crossWireSize, value, "CrossWireSize"); }
        }

        double crossWireSpacing;
        /// <summary>
        /// Cross wire spacing.
        /// </summary>
        public double CrossWireSpacing
        {
            get { return crossWireSpacing; }
            set { SetField(ref crossWireSpacing, value, "CrossWireSpacing"); }
        }

        double depth;
        /// <summary>
        /// Top surface depth.
        /// </summary>
        public double Depth
        {
            get { return depth; }
            set { SetField(ref depth, value, "Depth"); }
        }

        double endFromTop;
        /// <summary>
        /// Distance from the top end to the end of the last long bar in X axis.
        /// </summary>
        public double EndFromTop
        {
            get { return endFromTop; }
            set { SetField(ref endFromTop, value, "EndFromTop"); }
        }

        double lineWireSize;
        /// <summary>
        /// Line wire size.
        /// </summary>
        public double LineWireSize
        {
            get { return lineWireSize; }
            set { SetField(ref lineWireSize, value, "LineWireSize"); }
        }

        double lineWireSpacing;
        /// <summary>
        /// Line wire spacing.
        /// </summary>
        public double LineWireSpacing
        {
            get { return lineWireSpacing; }
            set { SetField(ref lineWireSpacing, value, "LineWireSpacing"); }
        }

        double locFromLeft;
        /// <summary>
        /// Distance from the left end to the end of the bar in Z axis.
        /// </summary>
        public double LocFromLeft
        {
            get { return locFromLeft; }
            set { SetField(ref locFromLeft, value, "LocFromLeft"); }
        }

        double locFromRight;
        /// <summary>
        /// Distance from the end right end to the end of the bar in Z axis.
        /// </summary>
        public double LocFromRight
        {
            get { return locFromRight; }
            set { SetField(ref locFromRight, value, "LocFromRight"); }
        }

        BarTypes meshType;
        /// <summary>
        /// Mesh type.
        /// </summary>
        public BarTypes MeshType
        {
            get { return meshType; }
            set { SetField(ref meshType, value, "MeshType"); }
        }

        double startFromBottom;
        /// <summary>
        /// Distance from the bottom end to the start of the last long bar in the locator X axis.
        /// </summary>
        public double StartFromBottom
        {
            get { return startFromBottom; }
            set { SetField(ref startFromBottom, value, "StartFromBottom"); }
        }

        #endregion

        #region Public Static Functions

        /// <summary>
        /// Read from file.
        /// </summary>
        /// <param name="reader">Binary reader.</param>
        /// <param name="references">Dictionary to assist in the assignment of object references.</param>
        /// <param name="checkReferences">
        /// Flag to indicate that it should check for already existing references.
        /// </param>
        /// <returns>Loaded instance of the mesh reinforcement.</returns>
        public static MeshSheetReinforcement Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool hasData = reader.ReadBoolean();
            MeshSheetReinforcement mesh = new MeshSheetReinforcement();

            // With no data flag the caller still gets a default instance, never null.
            if (hasData)
                mesh = mesh.ReadFile(ref reader, ref references, checkReferences);

            return mesh;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Calculate the wires for linear located wire rebar objects.
        /// </summary>
        /// <param name="xLength">Overall length in the X axis.</param>
        /// <param name="yLength">Overall length in the Y axis.</param>
        /// <param name="zLength">Overall length in the Z axis.</param>
        /// <returns>List of linear located wire objects.</returns>
        public List<LinearLocatedReinforcement<BaseMeshReinforcement>> CalculateWires(double xLength, double yLength, double zLength)
        {
            List<LinearLocatedReinforcement<BaseMeshReinforcement>> resultList = new List<LinearLocatedReinforcement<BaseMeshReinforcement>>();

            // Spacings must be positive
            if (!(LineWireSpacing > 0.0 && CrossWireSpacing > 0.0))
                return resultList;

            // Create line and cross wire reinforcement objects
            BaseMildReinforcement lineWire = new BaseMildReinforcement();
            // The wire size is taken as a hundredfold area value. Example: a size of 4 gives an
            // area of 0.04 and the diameter follows from the circle area formula, sqrt(4A/pi).
            lineWire.Area = LineWireSize / 100.0;
            lineWire.Diameter = Math.Sqrt(4.0 * lineWire.Area / 3.141592653589793);

            BaseMildReinforcement crossWire = new BaseMildReinforcement();
            crossWire.Area = CrossWireSize / 100.0;
            crossWire.Diameter = Math.Sqrt(4.0 * crossWire.Area / 3.141592653589793);

            BaseMeshReinforcement reinf = new BaseMeshReinforcement();
            reinf.LineSpacing = LineWireSpacing;
            reinf.CrossSpacing = CrossWireSpacing;
            reinf.LineWire = lineWire;
            reinf.CrossWire = crossWire;

            // Determine calculation depth
            double calcDepth = yLength - Depth;

            // Determine emabedded depth
            double embeddedDepth = zLength - LocFromLeft - LocFromRight;

            // Determine number of lines
            double numLines = embeddedDepth / LineWireSpacing;
            // Floor keeps only whole spacings that fit inside the embedded depth, so a zero or
            // negative embedded depth gives zero or fewer lines and the loop below then adds no
            // wire.
            numLines = Math.Floor(numLines);

            // Determine coverage
            double remainder = embeddedDepth - (numLines - 1.0) * LineWireSpacing;
            // The leftover length is split evenly at both ends. Example: embedded depth 50 and
            // spacing 12 give 4 lines, remainder 50 - 3*12 = 14, so the first wire sits 7 past
            // LocFromLeft.
            double startX = LocFromLeft + remainder / 2.0;

            // Determine coverage in X axis
            double overAllXLength = xLength - StartFromBottom - EndFromTop;

            // The bound is the far end of the embedded depth, so after the first wire is centred
            // the loop yields numLines wires, with one more only where rounding lets the next step
            // land exactly on the bound.
            for (; startX <= LocFromLeft + embeddedDepth; startX += LineWireSpacing)
            {
                LinearLocatedReinforcement<BaseMeshReinforcement> lReinf = new LinearLocatedReinforcement<BaseMeshReinforcement>();
                // Every wire shares the one reinf instance, so changing it through one result
                // changes all of them.
                lReinf.Reinforcement = reinf;

                // Add locations
                lReinf.AddLocation(this.StartFromBottom / xLength, calcDepth, startX);
                lReinf.AddLocation((this.StartFromBottom + overAllXLength) / xLength, calcDepth, startX);

                // Add item
                resultList.Add(lReinf);
            }

            return resultList;
        }

        /// <summary>
        /// Read the file to retrieve the data.
        /// </summary>
        /// <param name="reader">Reader for input.</param>
        /// <param name="references">Dictionary for dealing with object references.</param>
        /// <param name="checkReferences">Flag to indicate that it should check for already existing references.</param>
        /// <returns>Loaded instance of the current object.</returns>
        public MeshSheetReinforcement ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Load the reference
            int reference = -1;
            // The reference id is only in the stream when checkReferences is set, so reader and
            // writer must agree on this flag or every later field shifts.
            if (checkReferences)
                reference = reader.ReadInt32();

            // Check for existing reference or force reload
            if (references.ContainsKey(reference) && checkReferences)
                return (MeshSheetReinforcement)references[reference];
            else if (checkReferences)
                references.Add(reference, this);

            // Read the type name
            reader.ReadString();

            // Read the version
            reader.ReadString();

            // Read base data
            base.ReadFile(ref reader, ref references, false);

            // Read remaining data
            CrossWireSize = reader.ReadDouble();
            // Fields must be read in exactly the order WriteFile writes them; the stream holds no
            // field names.
            CrossWireSpacing = reader.ReadDouble();
            Depth = reader.ReadDouble();
            EndFromTop = reader.ReadDouble();
            LineWireSize = reader.ReadDouble();
            LineWireSpacing = reader.ReadDouble();
            LocFromLeft = reader.ReadDouble();
            LocFromRight = reader.ReadDouble();
            // The mesh type is stored as its integer value, so renumbering BarTypes changes the
            // meaning of saved files.
            MeshType = (BarTypes)reader.ReadInt32();
            StartFromBottom = reader.ReadDouble();

            return this;
        }

        /// <summary>
        /// Write data to a file.
        /// </summary>
        /// <param name="writer">Binary writer for data.</param>
        /// <param name="references">Dictionary for tracking references.</param>
        /// <param name="checkReferences">
        /// Flag to indicate that it should check for already existing references.
        /// </param>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // An object written before is stored only as its id; the id is the dictionary count
            // when first added, giving ids 0, 1, 2 in write order.
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            else if (checkReferences)
            {
                int count = references.Count;

                references.Add(this, count);
                writer.Write(count);
            }

            Type thisType = typeof(MeshSheetReinforcement);

            // Write assembly information
            writer.Write(thisType.FullName);
            // The type name and assembly version are written for the reader, which reads and
            // discards both.
            writer.Write(thisType.Assembly.GetName().Version.ToString());

            // Write base data
            base.WriteFile(ref writer, ref references, false);

            // Write parameters for replicating the object
            writer.Write(crossWireSize);
            // Backing fields are written directly so no change notification is raised while
            // saving.
            writer.Write(crossWireSpacing);
            writer.Write(depth);
            writer.Write(endFromTop);
            writer.Write(lineWireSize);
            writer.Write(lineWireSpacing);
            writer.Write(locFromLeft);
            writer.Write(locFromRight);
            writer.Write((int)meshType);
            writer.Write(startFromBottom);
        }

        #endregion

    }
}
