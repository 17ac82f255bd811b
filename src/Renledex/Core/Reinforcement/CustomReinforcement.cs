/*
 * Describes a user-defined rebar layout by bar area, diameter, bend diameter, bar size, spacing
 * and layer count, and derives area per 12 units of width from them. The AbstractReinforcement
 * overrides return these stored values and Equals compares them. ReadFile and WriteFile move the
 * same six fields through a binary stream after the base class's data, using a reference table so
 * an object met twice is stored once.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Reinforcement
{
    using Math = System.Math;
    [Serializable]
    public class CustomReinforcement : AbstractReinforcement, IRenledexRead<CustomReinforcement>, IRenledexWrite
    {
        //fields
        private double _diameter;
        private double _bendDiameter;
        /// <summary>
        /// With area 1, spacing 12 and one layer, _Area starts at exactly 1.
        /// </summary>
        private double _barArea = 1;
        private double _spacing = 12;
        private double _barSize;
        private int _layers = 1;

        #region Properties

        /// <summary>
        /// Area of a single rebar.
        /// </summary>
        public double _BarArea
        {
            get { return _barArea; }
            set { SetField(ref _barArea, value, "_BarArea"); }
        }

        /// <summary>
        /// Area per square foot of deck in square inches.  Typically,
        /// this is computed by taking the area of a single rebar (used
        /// for _barArea) and dividing it by the bar spacing, then multiplying
        /// by the number of layers
        /// </summary>
        [Utilities.DependsOn("_BarArea", "_Spacing", "_Layers")]
        public double _Area
        {
            // Bar area times bars per 12 units of width times layers: a 0.31 bar at spacing 6 in 2
            // layers gives 0.31 × 12 / 6 × 2 = 1.24. It reads _Layers, so a stored count below 1
            // counts as 1.
            get { return _barArea * 12 / _Spacing * _Layers; }
        }

        /// <summary>
        /// Number of Layers (levels) of reinforcement
        /// </summary>
        public int _Layers
        {
            // Reports at least one layer even when zero or a negative count was stored; the
            // serialized _layers field keeps the raw value.
            get { return Math.Max(_layers, 1); }
            set { SetField(ref _layers, value, "_Layers"); }
        }

        /// <summary>
        /// Spacing between rebars within layer
        /// All rebars within layer of same size, so only 1 value required
        /// </summary>
        public double _Spacing
        {
            get { return _spacing; }
            set { SetField(ref _spacing, value, "_Spacing"); }
        }

        /// <summary>
        /// _Diameter, _BendDiameter and _BarSize compare and notify directly instead of going
        /// through SetField, raising a change only when the value differs.
        /// </summary>
        public double _Diameter
        {
            get { return _diameter; }
            set { if (_diameter != value) { _diameter = value; NotifyPropertyChanged(nameof(_Diameter)); } }
        }

        public double _BendDiameter
        {
            get { return _bendDiameter; }
            set { if (_bendDiameter != value) { _bendDiameter = value; NotifyPropertyChanged(nameof(_BendDiameter)); } }
        }

        public double _BarSize
        {
            get { return _barSize; }
            set { if (_barSize != value) { _barSize = value; NotifyPropertyChanged(nameof(_BarSize)); } }
        }
        #endregion

        public CustomReinforcement()
        {
        }

        public double NumberOfBars()
        {
            // Bars per 12 units of width: spacing 6 gives 2 and spacing 8 gives 1.5; a spacing of
            // 0 gives infinity under double division.
            return 12 / _Spacing;
        }

        public override double Area()
        {
            return _Area;
        }

        public override double BendDiameter()
        {
            return _BendDiameter;
        }

        public override double Diameter()
        {
            return _Diameter;
        }

        public override double UnitWeight()
        {
            return base.UnitWeight();
        }

        public override bool Equals(object obj)
        {
            if (obj is CustomReinforcement)
            {
                var other = obj as CustomReinforcement;
                // Compares the derived _Area rather than its parts, so bar area 0.2 at spacing 6
                // equals bar area 0.4 at spacing 12 when layers and the other three values match.
                if (other._Area != _Area)
                    return false;
                if (other._Diameter != _Diameter)
                    return false;
                if (other._BendDiameter != _BendDiameter)
                    return false;
                if (other._BarSize != _BarSize)
                    return false;
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return _barSize.ToString();
        }

        public static CustomReinforcement Read(ref BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            // A true flag yields a fresh default instance rather than null; otherwise the new
            // instance fills itself from the stream.
            bool isnull = reader.ReadBoolean();
            var rebar = new CustomReinforcement();
            if (!isnull)
                rebar = rebar.ReadFile(ref reader, ref references, checkReferences);
            return rebar;
        }

        public CustomReinforcement ReadFile(ref BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            // With reference checking on, the leading id either returns the object already read
            // under that id or registers this one before its fields are read, so later references
            // to the id resolve to it.
            var i = -1;
            if (checkReferences)
                i = reader.ReadInt32();
            if (references.ContainsKey(i) && checkReferences)
                return ((CustomReinforcement)references[i]);
            if (checkReferences)
                references.Add(i, this);
            // type name and version
            reader.ReadString();
            reader.ReadString();
            // Base data is read with reference checking off because this object's id is already
            // handled; the fields then follow in the exact order WriteFile writes them.
            base.ReadFile(ref reader, ref references, false);
            _barArea = reader.ReadDouble();
            _diameter = reader.ReadDouble();
            _bendDiameter = reader.ReadDouble();
            _barSize = reader.ReadDouble();
            _spacing = reader.ReadDouble();
            _layers = reader.ReadInt32();
            return this;
        }

        public void WriteFile(ref Utilities.RenledexWriter writer, ref Dictionary<object, int> references,
            bool checkReferences = true)
        {
            // An object already in the table is written as its id alone, which ReadFile turns back
            // into the earlier instance; a new one gets the next id, equal to the table's count.
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                var count = references.Count;
                references.Add(this, count);
                writer.Write(count);
            }
            // Type name and assembly version go ahead of the data to match the two strings
            // ReadFile reads and discards.
            var type = typeof(CustomReinforcement);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            writer.Write(_barArea);
            writer.Write(_diameter);
            writer.Write(_bendDiameter);
            writer.Write(_barSize);
            writer.Write(_spacing);
            writer.Write(_layers);
        }
    }
}
