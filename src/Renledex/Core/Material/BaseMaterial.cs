/*
 * Holds the constants every material shares and stores them in the binary project file, with each
 * setter going through the inherited SetField under its own property name. WriteFile and ReadFile
 * are a mirrored pair that share a references dictionary. With checkReferences, an object gets an
 * integer id the first time it is written, and any later appearance stores only that id. After the
 * id come the type name, the assembly version, the base entity data and four doubles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;

namespace Renledex.Core.Material
{
    /// <summary>
    /// The properties every material shares: elastic modulus, Poisson's ratio, thermal expansion,
    /// unit weight and the stress-strain curve. The curve itself is not written to file: each
    /// material rebuilds it from its own strengths when they are read.
    /// </summary>
    [Serializable]
    public class BaseMaterial : StaticEntity, IRenledexRead<BaseMaterial>, IRenledexWrite
    {
        #region Private Fields
        // Steel's modulus, 29,000 ksi (ACI 318-14 20.2.2.2): concrete and strand set their own.
        private double elasticModulus = 29000000;
        // Concrete's ratio: no material sets one of its own.
        private double poissonsRatio = 0.2;
        private double thermalExpansion;
        private double unitWeight;
        /// <summary>
        /// Starts as an all-zero YieldCurve, so a fresh material hands back a curve object rather
        /// than null.
        /// </summary>
        private IStressStrain strainCurve = new YieldCurve(0, 0, 0, 0);
        #endregion

        #region Public Properties

        /// <summary>
        /// Virtual, and ReadFile and WriteFile both go through this property, so an override
        /// changes what is stored and restored.
        /// </summary>
        public virtual double ElasticModulus
        {
            get { return elasticModulus; }
            set { SetField(ref elasticModulus, value, () => ElasticModulus); }
        }

        public double PoissonsRatio
        {
            get { return poissonsRatio; }
            set { SetField(ref poissonsRatio, value, () => PoissonsRatio); }
        }

        public double ThermalExpansion
        {
            get { return thermalExpansion; }
            set { SetField(ref thermalExpansion, value, () => ThermalExpansion); }
        }

        public double UnitWeight
        {
            get { return unitWeight; }
            set { SetField(ref unitWeight, value, () => UnitWeight); }
        }

        public IStressStrain StrainCurve
        {
            get { return strainCurve; }
            set { SetField(ref strainCurve, value, () => StrainCurve); }
        }

        #endregion

        #region Public Methods

        public new BaseMaterial ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            if (checkReferences)
            {
                // A known id means the material was already read, so the earlier instance is
                // returned and nothing more is taken from the stream.
                var id = reader.ReadInt32();
                if (references.ContainsKey(id))
                    return (BaseMaterial)references[id];
                references.Add(id, this);
            }

            // Discards the type name and version strings that WriteFile puts after the id.
            reader.ReadString();
            reader.ReadString();
            // The flag is false because the id was already handled here; WriteFile also calls the
            // base with false, so the stream holds no second id.
            base.ReadFile(ref reader, ref references, false);

            ElasticModulus = reader.ReadDouble();
            PoissonsRatio = reader.ReadDouble();
            ThermalExpansion = reader.ReadDouble();
            UnitWeight = reader.ReadDouble();
            return this;
        }

        public new void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // Ids follow write order from the dictionary size: the first object written gets 0
                // and the next gets 1, the same order in which ReadFile meets them.
                var id = references.Count;
                references.Add(this, id);
                writer.Write(id);
            }

            // typeof gives BaseMaterial's name even when this runs on a derived material.
            var type = typeof(BaseMaterial);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);

            // Field order must match ReadFile.
            writer.Write(ElasticModulus);
            writer.Write(PoissonsRatio);
            writer.Write(ThermalExpansion);
            writer.Write(UnitWeight);
        }

        #endregion
    }
}
