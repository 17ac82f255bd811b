/*
 * Describes a load whose magnitude varies linearly along one axis between a start and an end
 * location, and turns it into solver loads. Read and ReadFile restore it from the binary layout
 * WriteFile produces. Both sides share a reference table, so an object met twice is written once
 * and afterwards appears only by its key. GetMagnitude interpolates the magnitude at a point.
 * ExtractAppliedLoads calls it at two points to build one distributed load, and MapLoads finds
 * which members, laid end to end, the load span covers and where on each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Members;
using Renledex.Core.Geometry;
using Renledex.Utilities;


namespace Renledex.Core.Force
{
    using Math = System.Math;
    [Serializable]
    public class DistributedLoadEntity : StaticEntity, IRenledexRead<DistributedLoadEntity>, IRenledexWrite
    {
        public DistributedLoadEntity()
            : base()
        {

        }


        /// <summary>
        /// Axis the magnitudes act along; defaults to Y.
        /// </summary>
        private Bases _Direction = Bases.Y;
        public Bases Direction
        {
            get { return _Direction; }
            set { SetField(ref _Direction, value, "Direction"); }
        }

        private double endLocation;
        public double EndLocation
        {
            get { return endLocation; }
            set { SetField(ref endLocation, value, "EndLocation"); }
        }

        private double _EndMag;
        public double EndMag
        {
            get { return _EndMag; }
            set { SetField(ref _EndMag, value, "EndMag"); }
        }

        private double startLocation;
        public double StartLocation
        {
            get { return startLocation; }
            set { SetField(ref startLocation, value, "StartLocation"); }
        }

        private double _StartMag;
        public double StartMag
        {
            get { return _StartMag; }
            set { SetField(ref _StartMag, value, "StartMag"); }
        }

        /// <summary>
        /// A leading false flag yields a freshly constructed default object rather than null.
        /// </summary>
        public static DistributedLoadEntity Read(ref BinaryReader reader, ref Dictionary<Int32, object> references, Boolean checkReferences = true)
        {
            Boolean isNotNull = reader.ReadBoolean();
            var newObj = new DistributedLoadEntity();
            if (isNotNull)
                newObj = newObj.ReadFile(ref reader, ref references, checkReferences);
            return newObj;
        }

        public DistributedLoadEntity ReadFile(ref BinaryReader reader, ref Dictionary<Int32, object> references, Boolean checkReferences = true)
        {
            // -1 is only a placeholder: with checkReferences off, no key is read, no cached object
            // is returned and the table is not changed.
            int key = -1;

            if (checkReferences)
                key = reader.ReadInt32();

            if (references.ContainsKey(key) & checkReferences)
                return (DistributedLoadEntity)references[key];

            // Registering before reading the body lets nested reads that refer back to this object
            // find it.
            if (checkReferences)
                references.Add(key, this);

            // Class Type
            reader.ReadString();

            //Assembly version
            reader.ReadString();

            // The fields are read in the same order WriteFile writes them: base data, then EndMag,
            // StartMag, EndLocation, StartLocation, Direction. Changing one side without the other
            // shifts every later value.
            base.ReadFile(ref reader, ref references, false);

            EndMag = reader.ReadDouble();

            StartMag = reader.ReadDouble();

            EndLocation = reader.ReadDouble();

            StartLocation = reader.ReadDouble();

            Direction = (Bases)reader.ReadInt32();

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, Boolean checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                // Store the key
                writer.Write(references[this]);

                // return
                return;
            }

            // Add to the write
            if (checkReferences)
            {
                // Keys are handed out in order of first write, so the count is the next free key;
                // a later write of the same object emits only that key.
                var key = references.Count;
                references.Add(this, key);
                writer.Write(key);
            }

            var type = typeof(WindLoadEntity);

            writer.Write(type.FullName);

            writer.Write(type.Assembly.GetName().Version.ToString());

            // Base data is written without its own reference key because this object already has
            // one.
            base.WriteFile(ref writer, ref references, false);

            writer.Write(_EndMag);

            writer.Write(_StartMag);

            writer.Write(endLocation);

            writer.Write(startLocation);

            writer.Write((int)_Direction);
        }

        internal List<AppliedLoad> ExtractAppliedLoads(double start, double end, double totalHeight)
        {
            // start and end are fractions of totalHeight, since GetMagnitude multiplies them by
            // it.
            double startMagnitude = GetMagnitude(start, totalHeight);
            double endMagnitude = GetMagnitude(end, totalHeight);

            List<AppliedLoad> result = new List<AppliedLoad>();

            // When both ends come out zero, no load is produced and the list stays empty.
            if (Math.Abs(startMagnitude) <= 0 && Math.Abs(endMagnitude) <= 0)
                return result;

            var d = new DistributedLoad();

            switch (Direction)
            {
                case Bases.X:
                    d.StartLoad.Fx = startMagnitude;
                    d.EndLoad.Fx = endMagnitude;
                    break;
                case Bases.Y:
                    d.StartLoad.Fy = startMagnitude;
                    d.EndLoad.Fy = endMagnitude;
                    break;
                case Bases.Z:
                    d.StartLoad.Fz = startMagnitude;
                    d.EndLoad.Fz = endMagnitude;
                    break;
            }

            var item = new AppliedLoad
            {
                Force = d
            };

            result.Add(item);

            return result;
        }

        internal double GetMagnitude(double loc, double height)
        {
            // loc is scaled by height to an absolute position; outside StartLocation..EndLocation
            // the magnitude is zero.
            double locZ = loc * height;

            if (locZ < StartLocation)
                return 0.0;

            double fac = loc * height;

            if (fac > endLocation)
                return 0.0;

            // Linear interpolation: locations 2 to 6, magnitudes 10 to 30, loc 0.5 and height 8
            // give position 4 and (4-2)/4*20+10 = 20. If StartLocation equals EndLocation, only
            // that exact position passes the checks and the division is 0/0, so the NaN is
            // replaced by 0.
            double result = (loc * height - StartLocation) / (EndLocation - StartLocation) * (EndMag - StartMag) + StartMag;
            if (Double.IsNaN(result))
                result = 0.0;

            return result;
        }

        /// <summary>
        /// Outputs are parallel lists: each member the span touches, with the covered part given as
        /// fractions of that member's length.
        /// </summary>
        internal void MapLoads(List<StructuralMember> members, double totalHeight, out List<StructuralMember> mem, out List<Double> locStart, out List<Double> locEnd)
        {
            double d = 0, d2 = 0;

            double dOld = 0.0;

            mem = new List<StructuralMember>();
            locStart = new List<Double>();
            locEnd = new List<Double>();

            foreach (StructuralMember structuralMember in members)
            {
                // d and d2 are the running start and end of the current member along the chain.
                d2 = d2 + structuralMember.Length;
                d = dOld;

                double dStart = Math.Max(StartLocation, d);
                double dEnd = Math.Min(endLocation, d2);

                // A zero-length member can never pass this test, so Length is never zero below.
                // Example: lengths 3 and 5 with a load from 2 to 6 give 2/3..1 on the first member
                // and 0..0.6 on the second.
                if (dEnd > dStart)
                {
                    double axiStart = (dStart - d) / structuralMember.Length;
                    double axiEnd = (dEnd - d) / structuralMember.Length;

                    axiEnd = Math.Min(axiEnd, 1);

                    locStart.Add(axiStart);
                    locEnd.Add(axiEnd);
                    mem.Add(structuralMember);
                }
                dOld = d2;
            }
        }
    }
}
