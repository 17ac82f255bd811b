/*
 * Describes one reinforcement bar size: its spec, type, layer count, inclusion flag and candidate
 * spacings, and reads and writes itself in a binary format. Diameter and Area are not stored; each
 * read computes them from type, spec and Size. Setters raise change notifications and, when the
 * static lib is set, tell that shared library its collection changed. ReadFile and WriteFile must
 * handle fields in the same order. Both use a reference table, so an instance met twice is written
 * once and read back as the same object.
 */
using Renledex.Analysis.SAC2.Results;
using Renledex.Core.Connection;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Voids;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Renledex.Core.Reinforcement
{
    using Math = System.Math;
    [Serializable]
    public class BarSize : StaticEntity, IRenledexRead<BarSize>, IRenledexWrite
    {
        public Types reinType;
        public Specification reinSpec;

        public bool BarSizeLocked
        {
            get
            {
                // Mesh sizes are locked, and every other reinforcement type leaves the size
                // editable.
                if (reinType == Types.Mesh)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override string ToString()
        {
            return Size.ToString();
        }

        private double _size;
        public double Size
        {
            get { return _size; }
            set
            {
                // The notifications below fire even when the value is unchanged. Diameter and Area
                // are raised too because both are computed from Size.
                if (value != _size)
                {
                    _size = value;
                }
                NotifyPropertyChanged("Size");
                NotifyPropertyChanged("Diameter");
                NotifyPropertyChanged("Area");
                if (lib != null)
                {
                    lib.CollectionUpdated("Size");
                }
            }
        }

        private int _layers = 1;
        public int Layers
        {
            get
            {
                return _layers;
            }
            set
            {
                // Clamps to the range 1 to 2, so 0 becomes 1 and 5 becomes 2.
                int val = Math.Max(1, Math.Min(value, 2));
                if (val != _layers)
                {
                    _layers = val;
                }
                NotifyPropertyChanged("Layers");
                NotifyPropertyChanged("Area");
                if (lib != null)
                {
                    lib.CollectionUpdated("Size");
                }
            }
        }



        private bool _included;
        public bool Included
        {
            get { return _included; }
            set
            {
                if (value != _included)
                {
                    _included = value;
                }
                NotifyPropertyChanged("Included");
                if (lib != null)
                {
                    lib.CollectionUpdated("Included");
                }
            }
        }

        public BarSize()
        {
            // The static lib must already be set, because its spec and type seed this instance; a
            // null lib throws here.
            Included = true;
            reinSpec = lib.ReinSpec;
            reinType = lib.ReinType;
            Spacings = new SpacingCollection();
            // Spacing loop start and step: rebar runs from 4 to 18 by 1 (15 entries), and other
            // types run from 2 to 18 by 2 (9 entries).
            int n1 = 2;
            int step = 2;
            if (reinType == Types.Rebar)
            {
                n1 = 4;
                step = 1;
            }

            if (reinSpec == Specification.Metric || reinSpec == Specification.Canadian)
            {
                for (int n = n1; n < 19; n = n + step)
                {
                    // Metric and Canadian specs take multiples of 25 mm passed through MM_IN, so n
                    // = 4 gives 100 mm; other specs use n unchanged.
                    Spacings.Add(new Spacing((n * 25d).MM_IN()));
                }
            }
            else
            {
                for (int n = n1; n < 19; n = n + step)
                {
                    Spacings.Add(new Spacing(n));
                }
            }
            NotifyPropertyChanged("BarSizeLocked");
        }

        public BarSize(ReinforcementLibrary Lib, Specification spec, Types type, double barsize)
        {
            // Writing the backing field directly means no notification or library update fires for
            // the size; Spacings starts empty here.
            _size = barsize;
            reinSpec = spec;
            reinType = type;
            Included = true;
            Spacings = new SpacingCollection();
            // lib is static, so assigning it here replaces the library seen by every BarSize.
            lib = Lib;
            NotifyPropertyChanged("BarSizeLocked");
        }

        public double Diameter
        {
            get
            {
                return AbstractReinforcement.Diameter(reinType, reinSpec, Size);
            }
        }

        public double Area
        {
            get
            {
                return AbstractReinforcement.Area(reinType, reinSpec, Size);
            }
        }

        public static ReinforcementLibrary lib;

        private SpacingCollection spacings;
        public SpacingCollection Spacings
        {
            get
            {
                return spacings;
            }
            set
            {
                spacings = value;
            }
        }

        public static BarSize Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // A true flag means a body follows. On false, a default-constructed BarSize is
            // returned, and building it needs lib.
            bool isnull = reader.ReadBoolean();

            BarSize bs = new BarSize();
            if (isnull)
            {
                // ReadFile may return an earlier instance from the reference table instead of bs.
                bs = bs.ReadFile(ref reader, ref references, checkReferences);
            }

            return bs;
        }

        public BarSize ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int reference = -1;
            if (checkReferences)
            {
                reference = reader.ReadInt32();
            }
            // A reference id seen before returns the cached object and skips the body. Without
            // checking, the id stays -1 and the lookup has no effect.
            if (references.ContainsKey(reference) & checkReferences)
            {
                return (BarSize)references[reference];
            }
            else
            {
                if (checkReferences)
                {
                    // This object is registered before its body is read, so nested data that
                    // refers back to this id resolves to this object.
                    references.Add(reference, this);
                }
            }

            // Skips the type name and assembly version that WriteFile puts before the body.
            reader.ReadString();
            reader.ReadString();

            base.ReadFile(ref reader, ref references, false);
            _size = reader.ReadDouble();
            _included = reader.ReadBoolean();
            _layers = reader.ReadInt32();
            reinSpec = (Specification)reader.ReadInt32();
            reinType = (Types)reader.ReadInt32();
            spacings = SpacingCollection.Read(ref reader, ref references, checkReferences);

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);

                return;
            }
            else
            {
                if (checkReferences)
                {
                    // Ids are assigned in write order from the table size: the first new object
                    // gets 0, the next gets 1, and so on.
                    int reference = references.Count;
                    references.Add(this, reference);
                    writer.Write(reference);
                }
            }

            Type type = typeof(BarSize);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);
            
            writer.Write(_size);
            writer.Write(_included);
            writer.Write(_layers);
            writer.Write((int)reinSpec);
            writer.Write((int)reinType);
            // Field order here must match ReadFile exactly, since the stream carries no field
            // names.
            writer.Write<SpacingCollection>(ref spacings, ref references, checkReferences);
        }
    }
}
