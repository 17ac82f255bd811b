/*
 * Prestressing strand material built on Steel, defaulting to a PCI strand curve, an ultimate of
 * 270,000 and a modulus of 28,500,000. FpuEnum selects the ultimate. UpdateStressStrainCurve
 * pushes Ultimate into the curve and derives Yield from Ultimate and the modulus. Read, ReadFile
 * and WriteFile use the same id and reference-table scheme as Concrete, with the Steel data
 * followed by the strand type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;

namespace Renledex.Core.Material
{
    [Serializable]
    public class Prestress : Steel, IInteroperable<Prestress>, IRenledexRead<Prestress>, IRenledexWrite
    {
        private PrestressUltimate fpuEnum = PrestressUltimate.TwoHundredSeventy;
        private StrandTypes strandType;
        public Prestress()
        {
            StrainCurve = new StrandCurve_PCI(0);

            /// set ultimate to 270 KSI
            Ultimate = 270 * 1000;

            /// Set elastic modulus to 28,500, according to:
            ///http://www.google.com/url?sa=t&rct=j&q=&esrc=s&frm=1&source=web&cd=1&ved=0CDsQFjAA&url=http%3A%2F%2Fcarbonlink.compositesworld.com%2Fdocuments%2Ftb1.pdf&ei=Jw2GT6KhHMjj0gHUluC-Dw&usg=AFQjCNEpFlKhFuVfaxq6k2wCPpTllGVvjg
            ElasticModulus = 28500 * 1000;

            // Runs after Ultimate and ElasticModulus are set because SetYield reads both.
            UpdateStressStrainCurve();
        }

        public PrestressUltimate FpuEnum
        {
            get { return fpuEnum; }
            set
            {
                // Ultimate is reassigned on every set, whether or not the value changed; any value
                // other than TwoHundredFifty yields 270,000.
                var changed = SetField(ref fpuEnum, value, () => FpuEnum);

                if (fpuEnum == PrestressUltimate.TwoHundredFifty)
                    Ultimate = 250 * 1000;
                else
                    Ultimate = 270 * 1000;
            }
        }

        public StrandTypes StrandType { get { return strandType; } set { SetField(ref strandType , value ,()=>StrandType); }}

        /// <summary>
        /// Returns a fresh default Prestress when the leading flag is false; otherwise ReadFile may
        /// hand back an instance already registered.
        /// </summary>
        public static Prestress Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var hasValue = reader.ReadBoolean();
            var mat = new Prestress();

            if (hasValue)
                mat = mat.ReadFile(ref reader, ref references, checkReferences);

            return mat;
        }

        public Prestress Interpolate(double loc1, Prestress val2, double loc2, double loc, InterpolationTypes method)
        {
            // StrandType is copied from this while the numeric properties are blended between this
            // at loc1 and val2 at loc2; initializers run in the listed order, Yield last.
            return new Prestress
                   {
                           StrandType = StrandType,
                           ElasticModulus = Interpolation<double>.Interpolate(loc1, ElasticModulus, loc2, val2.ElasticModulus, loc, method),
                           ThermalExpansion = Interpolation<double>.Interpolate(loc1, ThermalExpansion, loc2, val2.ThermalExpansion, loc, method),
                           UnitWeight = Interpolation<double>.Interpolate(loc1, UnitWeight, loc2, val2.UnitWeight, loc, method),
                           PoissonsRatio = Interpolation<double>.Interpolate(loc1, PoissonsRatio, loc2, val2.PoissonsRatio, loc, method),
                           Ultimate = Interpolation<double>.Interpolate(loc1, Ultimate, loc2, val2.Ultimate, loc, method),
                           Yield = Interpolation<double>.Interpolate(loc1, Yield, loc2, val2.Yield, loc, method)
                   };
        }

        public Prestress ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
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

            // A known id returns the shared instance with no further reads; otherwise this is
            // registered before its body is read.
            if (references.ContainsKey(id) && checkReferences) return (Prestress)references[id];
            if (checkReferences)
                references.Add(id, this);

            // Type name and version are read and discarded, since this class has a single layout.
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);
            StrandType = (StrandTypes)reader.ReadInt32();

            return this;
        }

        /// <summary>
        ///     Updates the strain curve based on the ultamate strength.
        /// </summary>
        public override void UpdateStressStrainCurve()
        {
            var curve = StrainCurve as StrandCurve_PCI;

            // When the curve is not a StrandCurve_PCI it is left unchanged, but Yield is still
            // recomputed.
            if (curve != null)
                curve.fpu = Ultimate;
            SetYield();
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                var id = references.Count;
                references.Add(this, id);
                writer.Write(id);
            }

            var type = GetType();
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            writer.Write((int)StrandType);
        }

        private void SetYield()
        {
            // Works in thousands: Ultimate 270,000 gives fpu 270.
            var fpu = Ultimate / 1000;

            double intercept, u0;

            var slope = 4.500000000000003E-05;

            // The line passes through a strain of 0.0085 at fpu 270; at 250 it gives 0.0085 - 20 ×
            // 0.000045 = 0.0076.
            intercept = 0.0085 - slope * 270;

            // Clamped at zero, which happens for fpu below about 81.1, where the line crosses
            // zero.
            u0 = System.Math.Max(slope * fpu + intercept, 0);

            // With the default modulus 28,500,000, fpu 270 gives Yield 0.0085 × 28,500,000 =
            // 242,250.
            Yield = u0 * ElasticModulus;
        }
    }
}
