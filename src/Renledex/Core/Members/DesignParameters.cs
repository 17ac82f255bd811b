using System;
using System.Collections.Generic;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Core.Section;
using Renledex.Utilities;

namespace Renledex.Core.Members
{
    /// <summary>
    /// The design record at one station along the member: internal forces, the section used there,
    /// prestress and reinforcement data, service stresses, and the axial, flexure and shear
    /// capacities with their utilisations. AnalysisResult holds one per analysis point.
    /// Naming follows the rest of the code: "Ultimate" is the unreduced strength (Mn, Vn) and
    /// "Nominal" is the design strength, resistance factor times Ultimate (ACI318_14.cs sets
    /// ShearCapacityNominal = ShearResistanceFactor * ShearCapacityUltimate, and FlexureCapacity
    /// returns capacity*phi as "nominalcap").
    /// </summary>
    [Serializable]
    public class DesignParameters : StaticEntity, IInteroperable<DesignParameters>, IRenledexRead<DesignParameters>, IRenledexWrite
    {
        #region Fields

        private double _Location;
        private InternalForce _Forces;
        private BaseSection _Section;

        private double _PrestressLosses;
        private double _fse;
        private double _PrestressingStress;

        private double _AxialStrength;
        private double _AxialNominalStrength;
        private double _AxialResistanceFactor;

        private double _Ap;
        private double _AsTension;
        private double _AsCompression;
        private double _dp;
        private double _dsTension;
        private double _dsCompression;
        private double _Beta1;

        private double _NaDepth;
        private double _NaAngle;
        private double _naOffset;
        private Point2D _compressionFiber;
        private Point2D _tensionFiber;

        private Result _FlexureCapacityUltimatePositive;
        private Result _FlexureCapacityUltimateNegative;
        private double _FlexureResistanceFactorPositive;
        private double _FlexureResistanceFactorNegative;
        private double _McrPositive;
        private double _McrNegative;

        private Result _ShearCapacityUltimate;
        private Result _ShearCapacityNominal;
        private double _ShearResistanceFactor;
        private double _ShearArea;

        private Result _TopStress;
        private Result _BotStress;
        private double _TensionLimit;
        private double _CompressionLimit;

        private List<Point3D> _PMDiagram;
        private double _PCrit;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Every Result and the forces are created here, so callers can write
        /// parameters.Forces.Fx.Value or parameters.ShearCapacityNominal.Value straight away.
        /// </summary>
        public DesignParameters()
        {
            _Forces = new InternalForce(0);
            _FlexureCapacityUltimatePositive = new Result();
            _FlexureCapacityUltimateNegative = new Result();
            _ShearCapacityUltimate = new Result();
            _ShearCapacityNominal = new Result();
            _TopStress = new Result();
            _BotStress = new Result();
        }

        /// <summary>
        /// Seeds every force and both service stresses with val at the given location, e.g.
        /// double.PositiveInfinity for an envelope that keeps minima. Capacities stay at zero.
        /// </summary>
        public DesignParameters(double val, double location) : this()
        {
            _Location = location;
            _Forces = new InternalForce(val);
            _TopStress.Value = val;
            _BotStress.Value = val;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Station as a fraction of the member length (0 at the start, 1 at the end).
        /// </summary>
        public double Location
        {
            get { return _Location; }
            set { SetField(ref _Location, value); }
        }

        public InternalForce Forces
        {
            get { return _Forces; }
            set { SetField(ref _Forces, value); }
        }

        public BaseSection Section
        {
            get { return _Section; }
            set { SetField(ref _Section, value); }
        }

        public double PrestressLosses
        {
            get { return _PrestressLosses; }
            set { SetField(ref _PrestressLosses, value); }
        }

        /// <summary>
        /// Effective prestress.
        /// </summary>
        public double fse
        {
            get { return _fse; }
            set { SetField(ref _fse, value); }
        }

        /// <summary>
        /// Total effective prestress force over the section area.
        /// </summary>
        public double PrestressingStress
        {
            get { return _PrestressingStress; }
            set { SetField(ref _PrestressingStress, value); }
        }

        public double AxialStrength
        {
            get { return _AxialStrength; }
            set { SetField(ref _AxialStrength, value); }
        }

        public double AxialNominalStrength
        {
            get { return _AxialNominalStrength; }
            set { SetField(ref _AxialNominalStrength, value); }
        }

        public double AxialResistanceFactor
        {
            get { return _AxialResistanceFactor; }
            set { SetField(ref _AxialResistanceFactor, value); }
        }

        public double Ap
        {
            get { return _Ap; }
            set { SetField(ref _Ap, value); }
        }

        public double AsTension
        {
            get { return _AsTension; }
            set { SetField(ref _AsTension, value); }
        }

        public double AsCompression
        {
            get { return _AsCompression; }
            set { SetField(ref _AsCompression, value); }
        }

        public double dp
        {
            get { return _dp; }
            set { SetField(ref _dp, value); }
        }

        public double dsTension
        {
            get { return _dsTension; }
            set { SetField(ref _dsTension, value); }
        }

        public double dsCompression
        {
            get { return _dsCompression; }
            set { SetField(ref _dsCompression, value); }
        }

        public double Beta1
        {
            get { return _Beta1; }
            set { SetField(ref _Beta1, value); }
        }

        public double NaDepth
        {
            get { return _NaDepth; }
            set { SetField(ref _NaDepth, value); }
        }

        public double NaAngle
        {
            get { return _NaAngle; }
            set { SetField(ref _NaAngle, value); }
        }

        public double naOffset
        {
            get { return _naOffset; }
            set { SetField(ref _naOffset, value); }
        }

        public Point2D compressionFiber
        {
            get { return _compressionFiber; }
            set { SetField(ref _compressionFiber, value); }
        }

        public Point2D tensionFiber
        {
            get { return _tensionFiber; }
            set { SetField(ref _tensionFiber, value); }
        }

        /// <summary>
        /// Unreduced positive flexural strength (Mn).
        /// </summary>
        public Result FlexureCapacityUltimatePositive
        {
            get { return _FlexureCapacityUltimatePositive; }
            set { SetField(ref _FlexureCapacityUltimatePositive, value); }
        }

        /// <summary>
        /// Unreduced negative flexural strength, stored as a negative number.
        /// </summary>
        public Result FlexureCapacityUltimateNegative
        {
            get { return _FlexureCapacityUltimateNegative; }
            set { SetField(ref _FlexureCapacityUltimateNegative, value); }
        }

        public double FlexureResistanceFactorPositive
        {
            get { return _FlexureResistanceFactorPositive; }
            set { SetField(ref _FlexureResistanceFactorPositive, value); }
        }

        public double FlexureResistanceFactorNegative
        {
            get { return _FlexureResistanceFactorNegative; }
            set { SetField(ref _FlexureResistanceFactorNegative, value); }
        }

        /// <summary>
        /// Design positive flexural strength: phi+ times FlexureCapacityUltimatePositive.
        /// </summary>
        public double FlexureCapacityNominalPositive
        {
            get { return FlexureResistanceFactorPositive * FlexureCapacityUltimatePositive.Value; }
        }

        /// <summary>
        /// Design negative flexural strength: phi- times FlexureCapacityUltimateNegative, so it
        /// keeps the negative sign.
        /// </summary>
        public double FlexureCapacityNominalNegative
        {
            get { return FlexureResistanceFactorNegative * FlexureCapacityUltimateNegative.Value; }
        }

        /// <summary>
        /// The design flexural strength on the side of the moment: the negative capacity when Mz
        /// is below zero, otherwise the positive one. It has the sign of that side.
        /// </summary>
        public double CorrespondingFlexureCapacity
        {
            get { return Forces.Mz.Value < 0 ? FlexureCapacityNominalNegative : FlexureCapacityNominalPositive; }
        }

        /// <summary>
        /// |Mz| / |CorrespondingFlexureCapacity|, so hogging and sagging both give a positive
        /// ratio. A zero capacity (no design run, or a seed) gives 0 instead of NaN or infinity,
        /// so the >= searches for a maximum still work. Mz rather than Mr: the capacity is solved
        /// for bending about z only, and moment magnification scales Mz but does not update Mr.
        /// </summary>
        public double FlexureUtilization
        {
            get
            {
                double capacity = System.Math.Abs(CorrespondingFlexureCapacity);
                if (capacity == 0)
                    return 0;
                return System.Math.Abs(Forces.Mz.Value) / capacity;
            }
        }

        public double McrPositive
        {
            get { return _McrPositive; }
            set { SetField(ref _McrPositive, value); }
        }

        public double McrNegative
        {
            get { return _McrNegative; }
            set { SetField(ref _McrNegative, value); }
        }

        /// <summary>
        /// Unreduced shear strength (Vn).
        /// </summary>
        public Result ShearCapacityUltimate
        {
            get { return _ShearCapacityUltimate; }
            set { SetField(ref _ShearCapacityUltimate, value); }
        }

        /// <summary>
        /// Design shear strength, ShearResistanceFactor times ShearCapacityUltimate (set by
        /// ACI318_14).
        /// </summary>
        public Result ShearCapacityNominal
        {
            get { return _ShearCapacityNominal; }
            set { SetField(ref _ShearCapacityNominal, value); }
        }

        public double ShearResistanceFactor
        {
            get { return _ShearResistanceFactor; }
            set { SetField(ref _ShearResistanceFactor, value); }
        }

        public double ShearArea
        {
            get { return _ShearArea; }
            set { SetField(ref _ShearArea, value); }
        }

        /// <summary>
        /// |Fr| / |ShearCapacityNominal|, the same test ACI318_14 uses to fail a section. A zero
        /// capacity gives 0.
        /// </summary>
        public double ShearUtilization
        {
            get
            {
                double capacity = System.Math.Abs(ShearCapacityNominal.Value);
                if (capacity == 0)
                    return 0;
                return System.Math.Abs(Forces.Fr.Value) / capacity;
            }
        }

        /// <summary>
        /// Service stress at the top fibre.
        /// </summary>
        public Result TopStress
        {
            get { return _TopStress; }
            set { SetField(ref _TopStress, value); }
        }

        /// <summary>
        /// Service stress at the bottom fibre.
        /// </summary>
        public Result BotStress
        {
            get { return _BotStress; }
            set { SetField(ref _BotStress, value); }
        }

        public double TensionLimit
        {
            get { return _TensionLimit; }
            set { SetField(ref _TensionLimit, value); }
        }

        public double CompressionLimit
        {
            get { return _CompressionLimit; }
            set { SetField(ref _CompressionLimit, value); }
        }

        /// <summary>
        /// Interaction diagram branch for this station (points of moment, axial, strain).
        /// </summary>
        public List<Point3D> PMDiagram
        {
            get { return _PMDiagram; }
            set { SetField(ref _PMDiagram, value); }
        }

        /// <summary>
        /// Critical buckling load.
        /// </summary>
        public double PCrit
        {
            get { return _PCrit; }
            set { SetField(ref _PCrit, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The leading boolean tells whether an object body follows. When it is false a new default
        /// instance is returned rather than null.
        /// </summary>
        public static DesignParameters Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool start = reader.ReadBoolean();
            DesignParameters parameters = new DesignParameters();
            if (start)
            {
                parameters = parameters.ReadFile(ref reader, ref references, checkReferences);
            }
            return parameters;
        }

        /// <summary>
        /// Location, forces and every Result are interpolated between this (at loc1) and val2 (at
        /// loc2); everything else, including the section, is carried from this.
        /// </summary>
        public DesignParameters Interpolate(double loc1, DesignParameters val2, double loc2, double loc, InterpolationTypes method)
        {
            return new DesignParameters()
            {
                Location = Interpolation<double>.Interpolate(loc1, Location, loc2, val2.Location, loc, method),
                Forces = Interpolation<InternalForce>.Interpolate(loc1, Forces, loc2, val2.Forces, loc, method),
                FlexureCapacityUltimatePositive = Interpolation<Result>.Interpolate(loc1, FlexureCapacityUltimatePositive, loc2, val2.FlexureCapacityUltimatePositive, loc, method),
                FlexureCapacityUltimateNegative = Interpolation<Result>.Interpolate(loc1, FlexureCapacityUltimateNegative, loc2, val2.FlexureCapacityUltimateNegative, loc, method),
                ShearCapacityUltimate = Interpolation<Result>.Interpolate(loc1, ShearCapacityUltimate, loc2, val2.ShearCapacityUltimate, loc, method),
                ShearCapacityNominal = Interpolation<Result>.Interpolate(loc1, ShearCapacityNominal, loc2, val2.ShearCapacityNominal, loc, method),
                TopStress = Interpolation<Result>.Interpolate(loc1, TopStress, loc2, val2.TopStress, loc, method),
                BotStress = Interpolation<Result>.Interpolate(loc1, BotStress, loc2, val2.BotStress, loc, method),

                Section = Section,
                PrestressLosses = PrestressLosses,
                fse = fse,
                PrestressingStress = PrestressingStress,
                AxialStrength = AxialStrength,
                AxialNominalStrength = AxialNominalStrength,
                AxialResistanceFactor = AxialResistanceFactor,
                Ap = Ap,
                AsTension = AsTension,
                AsCompression = AsCompression,
                dp = dp,
                dsTension = dsTension,
                dsCompression = dsCompression,
                Beta1 = Beta1,
                NaDepth = NaDepth,
                NaAngle = NaAngle,
                naOffset = naOffset,
                compressionFiber = compressionFiber,
                tensionFiber = tensionFiber,
                FlexureResistanceFactorPositive = FlexureResistanceFactorPositive,
                FlexureResistanceFactorNegative = FlexureResistanceFactorNegative,
                McrPositive = McrPositive,
                McrNegative = McrNegative,
                ShearResistanceFactor = ShearResistanceFactor,
                ShearArea = ShearArea,
                TensionLimit = TensionLimit,
                CompressionLimit = CompressionLimit,
                PMDiagram = PMDiagram,
                PCrit = PCrit,
            };
        }

        /// <summary>
        /// Restores this instance from the stream in place and returns it, or returns the instance
        /// already read under the same key. The field order must match WriteFile exactly.
        /// </summary>
        public DesignParameters ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int key = -1;
            if (checkReferences)
                key = reader.ReadInt32();
            // A key seen before means the object was already read, so the stored instance is
            // returned and nothing more is read for it.
            if (checkReferences && references.ContainsKey(key))
                return (DesignParameters)references[key];
            // Registered before the fields are read, so nested references back to this key
            // resolve to this object.
            if (checkReferences)
                references.Add(key, this);

            // type name and version
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);

            Location = reader.ReadDouble();
            Forces = InternalForce.Read(ref reader, ref references, checkReferences);
            // Section and the fibres may be null; the writer's leading flag is true when a body
            // follows.
            Section = null;
            if (reader.ReadBoolean())
                Section = new BaseSection().ReadFile(ref reader, ref references, checkReferences);

            PrestressLosses = reader.ReadDouble();
            fse = reader.ReadDouble();
            PrestressingStress = reader.ReadDouble();
            AxialStrength = reader.ReadDouble();
            AxialNominalStrength = reader.ReadDouble();
            AxialResistanceFactor = reader.ReadDouble();
            Ap = reader.ReadDouble();
            AsTension = reader.ReadDouble();
            AsCompression = reader.ReadDouble();
            dp = reader.ReadDouble();
            dsTension = reader.ReadDouble();
            dsCompression = reader.ReadDouble();
            Beta1 = reader.ReadDouble();
            NaDepth = reader.ReadDouble();
            NaAngle = reader.ReadDouble();
            naOffset = reader.ReadDouble();
            FlexureResistanceFactorPositive = reader.ReadDouble();
            FlexureResistanceFactorNegative = reader.ReadDouble();
            McrPositive = reader.ReadDouble();
            McrNegative = reader.ReadDouble();
            ShearResistanceFactor = reader.ReadDouble();
            ShearArea = reader.ReadDouble();
            TensionLimit = reader.ReadDouble();
            CompressionLimit = reader.ReadDouble();
            PCrit = reader.ReadDouble();

            FlexureCapacityUltimatePositive = Result.Read(ref reader, ref references, checkReferences);
            FlexureCapacityUltimateNegative = Result.Read(ref reader, ref references, checkReferences);
            ShearCapacityUltimate = Result.Read(ref reader, ref references, checkReferences);
            ShearCapacityNominal = Result.Read(ref reader, ref references, checkReferences);
            TopStress = Result.Read(ref reader, ref references, checkReferences);
            BotStress = Result.Read(ref reader, ref references, checkReferences);

            compressionFiber = null;
            if (reader.ReadBoolean())
                compressionFiber = new Point2D().ReadFile(ref reader, ref references, checkReferences);
            tensionFiber = null;
            if (reader.ReadBoolean())
                tensionFiber = new Point2D().ReadFile(ref reader, ref references, checkReferences);

            // PM diagram: a flag, the count, then each point behind its own flag.
            PMDiagram = null;
            if (reader.ReadBoolean())
            {
                int count = reader.ReadInt32();
                var diagram = new List<Point3D>(count);
                for (int i = 0; i < count; i++)
                {
                    Point3D point = null;
                    if (reader.ReadBoolean())
                        point = new Point3D().ReadFile(ref reader, ref references, checkReferences);
                    diagram.Add(point);
                }
                PMDiagram = diagram;
            }
            return this;
        }

        /// <summary>
        /// Writes the key, the type name, the assembly version, the base data and then the fields
        /// in the order ReadFile expects.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // An object already written is stored only as its index.
            if (checkReferences && references.ContainsKey(this))
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                // Indices are handed out in write order from the dictionary size.
                int index = references.Count;
                references.Add(this, index);
                writer.Write(index);
            }
            Type type = typeof(DesignParameters);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);

            writer.Write(_Location);
            writer.Write(ref _Forces, ref references, checkReferences);
            writer.Write(ref _Section, ref references, checkReferences);

            writer.Write(_PrestressLosses);
            writer.Write(_fse);
            writer.Write(_PrestressingStress);
            writer.Write(_AxialStrength);
            writer.Write(_AxialNominalStrength);
            writer.Write(_AxialResistanceFactor);
            writer.Write(_Ap);
            writer.Write(_AsTension);
            writer.Write(_AsCompression);
            writer.Write(_dp);
            writer.Write(_dsTension);
            writer.Write(_dsCompression);
            writer.Write(_Beta1);
            writer.Write(_NaDepth);
            writer.Write(_NaAngle);
            writer.Write(_naOffset);
            writer.Write(_FlexureResistanceFactorPositive);
            writer.Write(_FlexureResistanceFactorNegative);
            writer.Write(_McrPositive);
            writer.Write(_McrNegative);
            writer.Write(_ShearResistanceFactor);
            writer.Write(_ShearArea);
            writer.Write(_TensionLimit);
            writer.Write(_CompressionLimit);
            writer.Write(_PCrit);

            writer.Write(ref _FlexureCapacityUltimatePositive, ref references, checkReferences);
            writer.Write(ref _FlexureCapacityUltimateNegative, ref references, checkReferences);
            writer.Write(ref _ShearCapacityUltimate, ref references, checkReferences);
            writer.Write(ref _ShearCapacityNominal, ref references, checkReferences);
            writer.Write(ref _TopStress, ref references, checkReferences);
            writer.Write(ref _BotStress, ref references, checkReferences);

            writer.Write(ref _compressionFiber, ref references, checkReferences);
            writer.Write(ref _tensionFiber, ref references, checkReferences);

            writer.Write(_PMDiagram != null);
            if (_PMDiagram != null)
            {
                writer.Write(_PMDiagram.Count);
                for (int i = 0; i < _PMDiagram.Count; i++)
                {
                    Point3D point = _PMDiagram[i];
                    writer.Write(ref point, ref references, checkReferences);
                }
            }
        }

        #endregion Methods

        #region Internal Methods

        /// <summary>
        /// Sets the combination on the forces and on every Result in place, so the combination that
        /// governs a capacity or stress can be read from its Combo.
        /// </summary>
        internal void SetLoadCombination(LoadCombination lc)
        {
            Forces.SetLoadCombination(lc);
            FlexureCapacityUltimatePositive.Combo = lc;
            FlexureCapacityUltimateNegative.Combo = lc;
            ShearCapacityUltimate.Combo = lc;
            ShearCapacityNominal.Combo = lc;
            TopStress.Combo = lc;
            BotStress.Combo = lc;
        }

        #endregion Internal Methods
    }
}
