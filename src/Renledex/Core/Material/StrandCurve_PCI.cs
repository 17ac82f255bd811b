/*
 * Gives a stress for any strain from the single strength fpu, using a straight branch up to a
 * threshold strain and a curved branch above it that climbs toward fpu, with the result mirrored
 * for negative strain. The curve can also be blended between two locations, and it can be written
 * to or read back from a binary stream. The stream uses a shared reference table, so an instance
 * written more than once is stored once and read back as the same object.
 */
using System;
using Renledex.Core;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Core.Interfaces;
using System.IO;
using Renledex.Utilities.RangeValidation;
using System.Collections.Generic;
using Renledex.Core.Material;
using Renledex.Core.Math;

namespace Renledex.Core.Material
{
	[Serializable()]
    public class StrandCurve_PCI : IStressStrain, IRenledexWrite , IRenledexRead<IStressStrain> , IInteroperable<IStressStrain>
    {
        //---Variables---
        public double Ep;
        public double fpu;

        /// <summary>
        /// A slightly less steel A416 Grde 270 k-ksi Low Relaxation Strand.
        /// </summary>
        public StrandCurve_PCI(double Ultimate)
        {
            this.fpu = Ultimate;
        }

#region IO
        //---IO---
        public new static IStressStrain Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // A false leading flag means nothing else was stored, and a curve with fpu 270000 is
            // returned instead of one read from the stream.
            var res = new StrandCurve_PCI(270000D);
            if (!reader.ReadBoolean()) {return res;}
            return (StrandCurve_PCI)(res.ReadFile(ref reader, ref references , checkReferences));
        }

        public double GetStress(double e)
        {
            double epo = e.Abs();
            double epy = 0.9 * this.fpu / 2.85E7;
            double fpy = 0.9 * this.fpu;
            // ep1 only feeds ep2, which shifts the curved branch fpu - 40/(epo - ep2) so that it
            // starts from the threshold strain epy.
            double ep1 = 3E-08 * this.fpu - fpy / 2.85E7 - 40 / (fpy - this.fpu);
            double ep2 = 3E-8 * this.fpu - ep1;

            double sigma = Double.NaN;

            // Example with fpu 270000: fpy is 243000 and epy is about 0.00853, so a strain of
            // 0.005 stays on the straight branch and gives 0.005 * 2.85E7 = 142500.
            if (epo > epy)
                sigma = this.fpu - 40 / (epo - ep2);
            else
                sigma = epo * 2.85E7;

            // Stress was found from the magnitude of the strain, so here the sign of the input is
            // restored and the curve is symmetric about zero.
            if (e < 0)
                sigma = -sigma;
            return sigma;
        }

        public IStressStrain Interpolate(double loc1, IStressStrain val2, double loc2, double loc, InterpolationTypes method)
        {
            StrandCurve_PCI q = val2 as StrandCurve_PCI;

            // If val2 is not a StrandCurve_PCI, the result is a fresh curve with fpu 270000, not a
            // blend of the two curves.
            StrandCurve_PCI res = new StrandCurve_PCI(270000D);
            if (q == null) 
                return res;

            res.fpu = Math.Interpolation<double>.Interpolate(loc1, this.fpu, loc2, q.fpu, loc, method);
            return res;
        }

        public IStressStrain ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var id = -1;
            if (checkReferences)
            {
                id = reader.ReadInt32();
            }
            if (references.ContainsKey(id) & checkReferences)
            {
                return (StrandCurve_PCI)references[id];
            }
            else
            {
                if (checkReferences)
                {
                    references.Add(id, this);
                }
            }
            // These two strings are the type name and the assembly version written by WriteFile;
            // they are read only to move the stream past them.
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
                    var id = references.Count;
                    references.Add(this, id);
                    writer.Write(id);
                }
            }
            Type t = this.GetType();
            writer.Write(t.FullName);
            writer.Write(t.Assembly.GetName().Version.ToString());
            writer.Write(fpu);
        }


        private void ReadData_V1_0_0_0(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            this.fpu = reader.ReadDouble();
        }

#endregion
    }
}
