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
    /// <summary>
    /// Represents a mild reinforcement barup.
    /// </summary>
    [Serializable()]
    public class MildRebarReinforcement : StaticEntity, IRenledexRead<MildRebarReinforcement>, IRenledexWrite
    {

        #region Public Properties

        MildSizes barSize;
        /// <summary>
        /// Bar size for the mild barup.
        /// </summary>
        public MildSizes BarSize
        {
            get { return barSize; }
            set
            {
                // Change notifications are paused so the size and the area and diameter derived
                // from it appear as one update, then a single notification with an empty name is
                // raised for all properties.
                PausePropertyChanged = true;

                if (this.SetField(ref barSize, value, "BarSize"))
                {
                    BaseMildReinforcement tempRebar = null;

                    // A new size replaces any custom area and diameter with those of the standard
                    // bar; when the size does not change they keep their values.
                    tempRebar = BaseMildReinforcement.Rebar(barSize);
                    CustomBarArea = tempRebar.Area;
                    CustomBarDiameter = tempRebar.Diameter;
                }

                UnpauseAndClearPropertyChanged();
                NotifyPropertyChanged("");
            }
        }

        double cover;
        /// <summary>
        /// Cover procided on the outside of the barup. 
        /// Mostly for visualization only.
        /// </summary>
        public double Cover
        {
            get { return cover; }
            set { SetField(ref cover, value, "Cover"); }
        }

        double customBarArea;
        /// <summary>
        /// Custom bar area. Used only if bar size is custom.
        /// </summary>
        public double CustomBarArea
        {
            get { return customBarArea; }
            set { SetField(ref customBarArea, value, "CustomBarArea"); }
        }

        double customBarDiameter;
        /// <summary>
        /// Custom bar diameter. Used only if bar size is custom.
        /// </summary>
        public double CustomBarDiameter
        {
            get { return customBarDiameter; }
            set { SetField(ref customBarDiameter, value, "CustomBarDiameter"); }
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
        /// Distance from the top end to the end of the last long barup in X axis.
        /// </summary>
        public double EndFromTop
        {
            get { return endFromTop; }
            set { SetField(ref endFromTop, value, "EndFromTop"); }
        }

        double length;
        /// <summary>
        /// Length of the barup.
        /// </summary>
        public double Length
        {
            get { return length; }
            set { SetField(ref length, value, "Length"); }
        }

        double locOfFirstBar;
        /// <summary>
        /// Distance from the end of the beam to the start of the first long barup.
        /// </summary>
        public double LocOfFirstBar
        {
            get { return locOfFirstBar; }
            set { SetField(ref locOfFirstBar, value, "LocOfFirstBar"); }
        }

        int noOfBars;
        /// <summary>
        /// Number of bars to create in the barup.
        /// </summary>
        public int NoOfBars
        {
            get { return noOfBars; }
            set { SetField(ref noOfBars, value, "NoOfBars"); }
        }

        double spacing;
        /// <summary>
        /// Spacing between the bars.
        /// </summary>
        public double Spacing
        {
            get { return spacing; }
            set { SetField(ref spacing, value, "Spacing"); }
        }

        double startFromBottom;
        /// <summary>
        /// Distance from the bottom end to the start of the last long barup in the locator X axis.
        /// </summary>
        public double StartFromBottom
        {
            get { return startFromBottom; }
            set { SetField(ref startFromBottom, value, "StartFromBottom"); }
        }

        Steel steelMaterial;
        /// <summary>
        /// Steel material.
        /// </summary>
        public Steel SteelMaterial
        {
            get { return steelMaterial; }
            set { SetField(ref steelMaterial, value, "SteelMaterial"); }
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
        /// <returns>Loaded instance of the barup reinforcement.</returns>
        public static MildRebarReinforcement Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool hasData = reader.ReadBoolean();
            MildRebarReinforcement rebar = new MildRebarReinforcement();

            if (hasData)
                rebar = rebar.ReadFile(ref reader, ref references, checkReferences);

            return rebar;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Calculate the bars for linear located barup objects.
        /// </summary>
        /// <param name="xLength">Overall length in the X axis.</param>
        /// <param name="yLength">Overall length in the Y axis.</param>
        /// <param name="zLength">Overall length in the Z axis.</param>
        /// <returns>List of linear located barup objects.</returns>
        public List<LinearLocatedReinforcement<BaseMildReinforcement>> CalculateBars(double xLength, double yLength, double zLength)
        {
            // Create calculation variables
            List<LinearLocatedReinforcement<BaseMildReinforcement>> resultList = new List<LinearLocatedReinforcement<BaseMildReinforcement>>();
            double calcDepth = yLength - Depth;

            // Loop bars
            for (int i = 0; i < NoOfBars; i++)
            {
                // Create linear located barup reinforcement
                LinearLocatedReinforcement<BaseMildReinforcement> lReinf = new LinearLocatedReinforcement<BaseMildReinforcement>();
                lReinf.Reinforcement = new BaseMildReinforcement();
                // Each bar gets its own reinforcement and a copy of SteelMaterial, so results do not share
                // state with each other or with SteelMaterial.
                lReinf.Reinforcement.Steel = SteelMaterial != null ? SteelMaterial.DeepClone() : new Steel();
                lReinf.Reinforcement.Size = BarSize;

                // Only the Custom size copies the stored area and diameter; other sizes leave them
                // to the bar object.
                if (lReinf.Reinforcement.Size == MildSizes.Custom)
                {
                    lReinf.Reinforcement.Area = CustomBarArea;
                    lReinf.Reinforcement.Diameter = CustomBarDiameter;
                }

                // StartFromBottom and Length are divided by xLength times 12, so they are taken in
                // units twelve times smaller than xLength. Example: xLength 10 and StartFromBottom
                // 24 give a start ratio of 0.2.
                double xRatioStart = StartFromBottom / (xLength * 12.0);
                double xRatioEnd = (StartFromBottom + Length) / (xLength * 12.0);
                // Bars step across Z from LocOfFirstBar by Spacing. Example: first bar 3 and
                // spacing 6 put the third bar at 15. A count of zero or less gives an empty list.
                double currentZ = LocOfFirstBar + i * Spacing;

                lReinf.AddLocation(xRatioStart, calcDepth, currentZ);
                lReinf.AddLocation(xRatioEnd, calcDepth, currentZ);

                resultList.Add(lReinf);
            }

            return resultList;
        }

        /// <summary>
        /// Clone the current instance.
        /// </summary>
        /// <returns>Cloned version.</returns>
        public MildRebarReinforcement Clone()
        {
            // Properties are assigned again after the deep clone so the values on the clone match
            // this instance through their setters.
            MildRebarReinforcement clone = this.DeepClone();

            // Copy simple properties
            clone.BarSize = this.BarSize;
            clone.Cover = Cover;
            clone.CustomBarArea = CustomBarArea;
            clone.CustomBarDiameter = CustomBarDiameter;
            clone.Depth = Depth;
            clone.EndFromTop = EndFromTop;
            clone.Length = Length;
            clone.LocOfFirstBar = LocOfFirstBar;
            clone.NoOfBars = NoOfBars;
            clone.Spacing = this.Spacing;
            clone.StartFromBottom = StartFromBottom;

            // Skip bar material data

            return clone;
        }

        /// <summary>
        /// Read the file to retrieve the data.
        /// </summary>
        /// <param name="reader">Reader for input.</param>
        /// <param name="references">Dictionary for dealing with object references.</param>
        /// <param name="checkReferences">Flag to indicate that it should check for already existing references.</param>
        /// <returns>Loaded instance of the current object.</returns>
        public MildRebarReinforcement ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Load the reference
            int reference = -1;
            // The reference id is only in the stream when checkReferences is set, so reader and
            // writer must agree on this flag.
            if (checkReferences)
                reference = reader.ReadInt32();

            // Check for existing reference or force reload
            if (references.ContainsKey(reference) && checkReferences)
                return (MildRebarReinforcement)references[reference];
            else if (checkReferences)
                references.Add(reference, this);

            // Read the type name
            reader.ReadString();

            // Read the version
            reader.ReadString();

            // Read base data
            base.ReadFile(ref reader, ref references, false);

            // Read remaining data
            this.BarSize = (MildSizes)reader.ReadInt32();
            Cover = reader.ReadDouble();
            CustomBarArea = reader.ReadDouble();
            CustomBarDiameter = reader.ReadDouble();
            Depth = reader.ReadDouble();
            EndFromTop = reader.ReadDouble();
            Length = reader.ReadDouble();
            LocOfFirstBar = reader.ReadDouble();
            // The order of these reads must match WriteFile exactly; NoOfBars is the one int among
            // the doubles.
            NoOfBars = reader.ReadInt32();
            this.Spacing = reader.ReadDouble();
            StartFromBottom = reader.ReadDouble();
            SteelMaterial = new Steel();
            // The steel material is read last with the same reference table, so a Steel shared by
            // several objects is loaded once and shared again.
            SteelMaterial = Steel.Read(ref reader, ref references, checkReferences);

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
            // An object already written is stored only as its id; new objects get the current
            // dictionary count, so ids follow write order.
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

            Type thisType = typeof(MildRebarReinforcement);

            // Write assembly information
            writer.Write(thisType.FullName);
            // The type name and version are written for the reader, which reads and discards both.
            writer.Write(thisType.Assembly.GetName().Version.ToString());

            // Write base data
            base.WriteFile(ref writer, ref references, false);

            // Write parameters for replicating the object
            writer.Write((int)barSize);
            writer.Write(cover);
            writer.Write(customBarArea);
            writer.Write(customBarDiameter);
            writer.Write(depth);
            writer.Write(endFromTop);
            writer.Write(length);
            writer.Write(locOfFirstBar);
            writer.Write(noOfBars);
            writer.Write(spacing);
            writer.Write(startFromBottom);
            // The steel material is written with the same reference table so a shared Steel is
            // stored once and later writes store only its id.
            writer.Write(ref steelMaterial, ref references, checkReferences);
        }

        #endregion

    }
}
