/*
 * Represents steel as a material whose stress–strain curve follows its yield stress and elastic
 * modulus: changing either refreshes the curve's symmetric yield stress and strain. Interpolate
 * blends two steels property by property. ReadFile and WriteFile append yield and ultimate
 * stresses to the base material's binary layout, using the same reference table as the other
 * types.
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
    public class Steel : BaseMaterial, IInteroperable<Steel>, IRenledexRead<Steel>, IRenledexWrite
    {
        #region Private Fields
        /// <summary>
        /// Ultimate is stored, written and interpolated, but UpdateStressStrainCurve reads only
        /// yield.
        /// </summary>
        private double ultimate;
        private double yield;

        #endregion

        #region Public Properties

        public override double ElasticModulus
        {
            get { return base.ElasticModulus; }
            set
            {
                // An unchanged value skips the curve update; any real change goes to the base and
                // then into the curve.
                if (value == ElasticModulus)
                    return;
                base.ElasticModulus = value;
                UpdateStressStrainCurve();
            }
        }

        public double Ultimate
        {
            get { return ultimate; }
            // The curve is refreshed only when SetField returns true, here and in Yield.
            set { if (SetField(ref ultimate, value, "Ultimate")) UpdateStressStrainCurve(); }
        }

        public double Yield
        {
            get { return yield; }
            set { if (SetField(ref yield, value, "Yield")) UpdateStressStrainCurve(); }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Same leading-boolean layout as PolyCurve.Read: false yields a default Steel, true defers
        /// to ReadFile, whose result may be a previously registered instance.
        /// </summary>
        public static Steel Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var exists = reader.ReadBoolean();
            var steel = new Steel();
            if (!exists) return steel;

            steel = steel.ReadFile(ref reader, ref references, checkReferences);
            return steel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Interpolates the stress and strain data for the specific locations passed.
        /// </summary>
        /// <param name="loc1">Value between 0 and 1, indicating the location (as percent beteen value1 and value 2) of the first value</param>
        /// <param name="val2">The second value for interpolation, occurring at a locational percent of val2_per</param>
        /// <param name="loc2">Value between 0 and 1, indicating the location (as percent beteen value1 and value 2) of the second value</param>
        /// <param name="loc">Value between 0 and 1, indicating the location (as percent beteen value1 and value 2) of the desired return value</param>
        /// <param name="method">Type of interpolation to perform</param>
        /// <returns>Returns an interpolated material.</returns>
        public Steel Interpolate(double loc1, Steel val2, double loc2, double loc,
            InterpolationTypes method)
        {
            // The ElasticModulus and Yield setters update the new object's current curve as they
            // run. StrainCurve is assigned last, so the curve interpolated from both materials
            // replaces whatever those setters wrote.
            var newMaterial = new Steel
            {
                ElasticModulus =
                    Interpolation<double>.Interpolate(loc1, ElasticModulus, loc2, val2.ElasticModulus, loc, method),
                ThermalExpansion =
                    Interpolation<double>.Interpolate(loc1, ThermalExpansion, loc2, val2.ThermalExpansion, loc, method),
                UnitWeight =
                    Interpolation<double>.Interpolate(loc1, UnitWeight, loc2, val2.UnitWeight, loc, method),
                PoissonsRatio =
                    Interpolation<double>.Interpolate(loc1, PoissonsRatio, loc2, val2.PoissonsRatio, loc, method),
                Ultimate = Interpolation<double>.Interpolate(loc1, Ultimate, loc2, val2.Ultimate, loc, method),
                Yield = Interpolation<double>.Interpolate(loc1, Yield, loc2, val2.Yield, loc, method),
                StrainCurve = StrainCurve.Interpolate(loc1, val2.StrainCurve, loc2, loc, method)
            };

            return newMaterial;

        }

        public Steel ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int referenceID = -1;
            if (checkReferences)
                referenceID = reader.ReadInt32();
            if (references.ContainsKey(referenceID) && checkReferences)
                return (Steel)references[referenceID];
            if (checkReferences)
                references.Add(referenceID, this);
            var type = reader.ReadString();
            var version = reader.ReadString();

            // Passing false keeps the base from reading or registering a second reference ID,
            // since this object was registered above.
            base.ReadFile(ref reader, ref references, false);
            // Reads Yield then Ultimate, the order WriteFile writes them, through the properties
            // so the curve is refreshed.
            ReadData_V1_0_0_0(ref reader, ref references, checkReferences);

            return this;
        }

        /// <summary>
        /// Requires StrainCurve to be a YieldCurve, or the cast gives null and the first assignment
        /// throws. Stresses are ±Yield and strains ±yield / E: Yield 50 with E 29000 gives ey_t ≈
        /// 0.001724 and ey_c ≈ -0.001724.
        /// </summary>
        public virtual void UpdateStressStrainCurve()
        {
            var curve = StrainCurve as YieldCurve;
            curve.fy_c = -Yield;
            curve.fy_t = Yield;
            curve.ey_c = -yield / ElasticModulus;
            curve.ey_t = yield / ElasticModulus;
        }

        /// <summary>
        /// A repeat write emits only the object's ID. Otherwise it writes a new sequential ID, type
        /// name and assembly version, then the base fields without their own ID, then Yield and
        /// Ultimate.
        /// </summary>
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
            writer.Write(Yield);
            writer.Write(Ultimate);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the two doubles that follow the base data, in WriteFile's order.
        /// </summary>
        private void ReadData_V1_0_0_0(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            Yield = reader.ReadDouble();
            Ultimate = reader.ReadDouble();
        }

        #endregion

    }
}
