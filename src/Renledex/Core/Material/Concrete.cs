/*
 * Concrete material whose properties raise change notification through SetField and whose
 * compressive strength Fc is mirrored into a YieldCurve strain curve. The constructor installs
 * that curve and the defaults before the first curve update. WriteFile emits an id through a
 * shared reference table, then the type name, the assembly version, the base material data and the
 * concrete fields. ReadFile reads them back in the same order and picks the field layout from the
 * stored version, so data without ecu still loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Utilities;

namespace Renledex.Core.Material
{
    [Serializable]
    public class Concrete : BaseMaterial, IInteroperable<Concrete>, IRenledexRead<Concrete>, IRenledexWrite
    {
        private double aggSize;
        private ConcreteTypes concreteType;
        private double eci = 4300 * 1000;
        private double fc = 5000;
        private double fci = 5000;

        public Concrete()
        {
            // Must be assigned before UpdateStressStrainCruve runs below, because that method
            // casts StrainCurve to YieldCurve and writes through it; a null or other curve type
            // would make that write throw.
            StrainCurve = new YieldCurve(0, 0, 0, .003);

            /// Make Concrete unit weight.
            UnitWeight = 150;

            /// Set the aggregate size to 1 inches, the cranfield nbs tests done on 3/4 inches aggregate was ignored by the author due to porous concrete.
            AggSize = 1;

            /// Set the elastic modulus.
            ElasticModulus = 4300 * 1000;

            /// Make concrete thermal expansion 6 X 10{-6}
            ThermalExpansion = 6 * .000001;

            UpdateStressStrainCruve();
        }

        public double AggSize
        {
            get { return aggSize; }
            set { SetField(ref aggSize, value, () => AggSize); }
        }

        public ConcreteTypes ConcreteType
        {
            get { return concreteType; }
            set { SetField(ref concreteType, value, () => ConcreteType); }
        }

        public double Eci
        {
            get { return eci; }
            set { SetField(ref eci, value, () => Eci); }
        }

        public double Fc
        {
            get { return fc; }
            set
            {
                // The curve is refreshed only when SetField returns true, which is how the
                // YieldCurve's fy_c follows Fc.
                if (SetField(ref fc, value, () => Fc)) UpdateStressStrainCruve();
            }
        }

        public double Fci
        {
            get { return fci; }
            set { SetField(ref fci, value, () => Fci); }
        }
        private double _ecu = 0.003;
        private double _StiffnessMultiplier = 1.0;
        /// <summary>
        /// Changing ecu does not touch StrainCurve; its 0.003 default only matches the last
        /// argument the constructor passes to YieldCurve.
        /// </summary>
        public double ecu { get { return _ecu; } set { SetField(ref _ecu , value,()=>ecu); } }
        public double StiffnessMultiplier { get { return _StiffnessMultiplier; } set { SetField(ref _StiffnessMultiplier , value,()=>StiffnessMultiplier); } }
        /// <summary>
        /// Updates the material strain curve based on the concrete "Fc" value.
        /// </summary>
        public void UpdateStressStrainCruve()
        {
            (StrainCurve as YieldCurve).fy_c = Fc;
        }

        /// <summary>
        /// A leading boolean marks whether data follows; when false a new default Concrete is
        /// returned, not null, and when true the result may be an instance already held in
        /// references.
        /// </summary>
        public static Concrete Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var hasValue = reader.ReadBoolean();
            var mat = new Concrete();

            if(hasValue)
                mat = mat.ReadFile(ref reader, ref references, checkReferences);

            return mat;
        }

        /// <summary>
        /// Each numeric property is blended between this value at loc1 and val2's at loc2,
        /// evaluated at loc, and ConcreteType is copied from this. Initializers run in the order
        /// written, so StrainCurve, assigned after Fc, replaces the curve that Fc's setter just
        /// updated.
        /// </summary>
        public Concrete Interpolate(double loc1, Concrete val2, double loc2, double loc, InterpolationTypes method)
        {
            return new Concrete
                   {
                           ElasticModulus = Interpolation<double>.Interpolate(loc1, ElasticModulus, loc2, val2.ElasticModulus, loc, method),
                           Eci = Interpolation<double>.Interpolate(loc1, Eci, loc2, val2.Eci, loc, method),
                           ThermalExpansion = Interpolation<double>.Interpolate(loc1, ThermalExpansion, loc2, val2.ThermalExpansion, loc, method),
                           UnitWeight = Interpolation<double>.Interpolate(loc1, UnitWeight, loc2, val2.UnitWeight, loc, method),
                           PoissonsRatio = Interpolation<double>.Interpolate(loc1, PoissonsRatio, loc2, val2.PoissonsRatio, loc, method),
                           AggSize = Interpolation<double>.Interpolate(loc1, AggSize, loc2, val2.AggSize, loc, method),
                           Fc = Interpolation<double>.Interpolate(loc1, Fc, loc2, val2.Fc, loc, method),
                           StrainCurve = StrainCurve.Interpolate(loc1, val2.StrainCurve, loc2, loc, method),
                           ConcreteType = ConcreteType
                   };
        }

        public void ReadData_V1_1_0_0(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Base data is read with checkReferences false because ReadFile already consumed this
            // object's id; the reads below must follow WriteFile's order.
            base.ReadFile(ref reader, ref references, false);
            ConcreteType = (ConcreteTypes)reader.ReadInt32();
            Fc = reader.ReadDouble();
            Fci = reader.ReadDouble();
            Eci = reader.ReadDouble();
            AggSize = reader.ReadDouble();
        }

        public void ReadData_V1_2_0_0(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            base.ReadFile(ref reader, ref references, false);
            ConcreteType = (ConcreteTypes)reader.ReadInt32();
            Fc = reader.ReadDouble();
            Fci = reader.ReadDouble();
            Eci = reader.ReadDouble();
            AggSize = reader.ReadDouble();
            // Only this layout reads ecu, the last value WriteFile appends.
            ecu = reader.ReadDouble();
        }

        public Concrete ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var defaultId = -1;
            int id;
            if (checkReferences)
            {
                id = reader.ReadInt32();
            }
            else
            {
                id = defaultId;
            }

            // A known id means the writer emitted only that id, so the shared instance is returned
            // and nothing more is read. Otherwise this is registered before its body is read so
            // that later uses of the id resolve to it; with checkReferences false the id -1 is
            // neither looked up nor stored.
            if (references.ContainsKey(id) && checkReferences) return (Concrete)references[id];
            if (checkReferences)
                references.Add(id, this);

            // Discards the type name that WriteFile stores.
            reader.ReadString();
            if (IOHelpers.IsVersionNewer(reader.ReadString(), "1.1.0.0"))
                ReadData_V1_2_0_0(ref reader, ref references, checkReferences);
            else
                ReadData_V1_1_0_0(ref reader, ref references, checkReferences);

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references,bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // Ids are the table size at insertion, so with a table that only grows, objects
                // get 0, 1, 2 in first-write order, matching the ids ReadFile registers.
                var id = references.Count;
                references.Add(this, id);
                writer.Write(id);
            }

            var type = GetType();
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            writer.Write((int)ConcreteType);
            writer.Write(Fc);
            writer.Write(Fci);
            writer.Write(Eci);
            writer.Write(AggSize);
            writer.Write(_ecu);
        }
    }
}
