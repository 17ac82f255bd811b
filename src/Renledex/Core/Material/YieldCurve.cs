/*
 * Gives a bilinear stress for a strain, with separate yield stress and yield strain for the
 * tension side and the compression side. Stress rises linearly to the yield stress and then holds
 * flat there. The four values can be blended field by field between two locations. They can also
 * be saved and restored through a reference-tracked binary format that mirrors the strand curve's
 * layout.
 */
using System;
using Renledex.Core.Material;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Core.Interfaces;
using System.IO;
using Renledex.Utilities.RangeValidation;
using System.Collections.Generic;
using Renledex.Core.Math;

namespace Renledex.Core.Material
{
	[Serializable()]
    public class YieldCurve : IStressStrain, IRenledexWrite , IRenledexRead<IStressStrain> , IInteroperable<IStressStrain>
    {
        //---Variables---
        public double ey_c;
        public double ey_t;
        public double fy_c;
        public double fy_t;

        /// <summary>
        /// A simple bilinear steel stress-strain relationship.
        /// </summary>
        /// <param name="Fy_Tension">The yield strength in tension.</param>
        /// <param name="Fy_Compression">The yield strength in compression.</param>
        /// <param name="ey_Tension">The yield strain in tension.</param>
        /// <param name="ey_Compression">The yield strain in compression.</param>
        public YieldCurve(double Fy_Tension, double Fy_Compression, double ey_Tension, double ey_Compression)
        {
            this.fy_c = Fy_Compression;
            this.fy_t = Fy_Tension;
            this.ey_c = ey_Compression;
            this.ey_t = ey_Tension;
        }

#region IO
        //---IO---
        public new static IStressStrain Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The all-zero curve is only a target for ReadFile, or the result when the leading
            // flag says nothing was stored.
            var res = new YieldCurve(0, 0, 0, 0);
            if (!reader.ReadBoolean()) {return res;}
            return (YieldCurve)(res.ReadFile(ref reader, ref references , checkReferences));
        }

        public double GetStress(double e)
        {
            if (e > 0)
            {
                // Example: fy_t 60 and ey_t 0.002 give 30 at strain 0.001 and 60 at any strain
                // from 0.002 up; an ey_t of 0 makes every positive strain return fy_t without
                // dividing.
                if (e >= ey_t)
                    return fy_t;
                else
                    return e / ey_t * fy_t;
            }
            else if (e < 0)
            {
                // The test e <= ey_c expects ey_c to be a negative strain; if ey_c is positive,
                // every negative strain returns fy_c, and the stress sign always comes from how
                // fy_c is stored.
                if (e <= ey_c)
                    return fy_c;
                else
                    return e / ey_c * fy_c;
            }

            return 0;
        }

        public IStressStrain Interpolate(double loc1, IStressStrain val2, double loc2, double loc, InterpolationTypes method)
        {
            YieldCurve q = val2 as YieldCurve;

            // If val2 is not a YieldCurve, the all-zero curve is returned rather than a blend.
            var res = new YieldCurve(0,0,0,0);
            if (q == null) 
                return res;

            res.ey_c = Math.Interpolation<double>.Interpolate(loc1, this.ey_c, loc2, q.ey_c, loc, method);
            res.fy_t = Math.Interpolation<double>.Interpolate(loc1, this.fy_t, loc2, q.fy_t, loc, method);
            res.fy_c = Math.Interpolation<double>.Interpolate(loc1, this.fy_c, loc2, q.fy_c, loc, method);
            res.ey_t = Math.Interpolation<double>.Interpolate(loc1, this.ey_t, loc2, q.ey_t, loc, method);
            return res;
        }

        public IStressStrain ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var id = -1;
            if (checkReferences)
            {
                id = reader.ReadInt32();
            }
            // The object is registered under its id before its data is read, so later records with
            // the same id resolve to this instance rather than a copy.
            if (references.ContainsKey(id) & checkReferences)
            {
                return (YieldCurve)references[id];
            }
            else
            {
                if (checkReferences)
                {
                    references.Add(id, this);
                }
            }
            reader.ReadString();
            reader.ReadString();
            ReadData_V1_0_0_0(ref reader, ref references, checkReferences);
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
                    // Ids are the table size at the moment of adding, so they run 0, 1, 2 in write
                    // order, matching what ReadFile reads back.
                    var id = references.Count;
                    references.Add(this, id);
                    writer.Write(id);
                }
            }
            Type t = this.GetType();
            writer.Write(t.FullName);
            writer.Write(t.Assembly.GetName().Version.ToString());
            // The order fy_c, ey_c, fy_t, ey_t must match ReadData_V1_0_0_0 exactly, or the values
            // are read into the wrong fields.
            writer.Write(fy_c);
            writer.Write(ey_c);
            writer.Write(fy_t);
            writer.Write(ey_t);
        }

        private void ReadData_V1_0_0_0(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            this.fy_c = reader.ReadDouble();
                this.ey_c = reader.ReadDouble();
                this.fy_t = reader.ReadDouble();
                this.ey_t = reader.ReadDouble();
        }
#endregion
    }
}
