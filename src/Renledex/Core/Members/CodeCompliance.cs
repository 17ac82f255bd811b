/*
 * Holds design-code settings (allowable stresses, deflection limit, length and rupture
 * multipliers, humidity, a manual-loss flag) and estimates prestress losses and average strand
 * stress from a member's section and strands. Settings pass through SetField in their setters and
 * are serialized with a reference-index scheme shared by Read, ReadFile and WriteFile. ReadFile
 * must consume fields in exactly the order WriteFile emits them. Analysis and code-check members
 * are virtual and throw unless a subclass overrides them, and CreateSpecification hands out an
 * ACI318_14 instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renledex.Core;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Core.Geometry;
using Renledex.Utilities;


namespace Renledex.Core.Members
{
    using Math = System.Math;
    /// <summary>
    /// Base settings object for a design code; instances of this class alone can only store,
    /// compute losses and serialize, since every virtual analysis member throws.
    /// </summary>
    [global::System.Serializable()]
    public class CodeCompliance : Renledex.Core.Entity.StaticEntity, Renledex.Core.Interfaces.IRenledexRead<CodeCompliance>, Renledex.Core.Interfaces.IRenledexWrite
    {
        #region Properties

        private double _AllowableCompressionStress;

        public double AllowableCompressionStress
        {
            get { return _AllowableCompressionStress; }
            set { this.SetField(ref _AllowableCompressionStress, value, "AllowableCompressionStress"); }
        }

        /// <summary>
        /// Defaults to 150 and is written and read in sequence with the other settings.
        /// </summary>
        private double _AllowableDeflection = 150.00;

        public double AllowableDeflection
        {
            get { return _AllowableDeflection; }
            set { this.SetField(ref _AllowableDeflection, value, "AllowableDeflection"); }
        }

        private double _AllowableTensileStress;

        public double AllowableTensileStress
        {
            get { return _AllowableTensileStress; }
            set { this.SetField(ref _AllowableTensileStress, value, "AllowableTensileStress"); }
        }

        /// <summary>
        /// Both length multipliers default to 1.0, leaving the lengths they scale unchanged.
        /// </summary>
        private double _DebondingLengthMultiplier = 1.0;

        public double DebondingLengthMultiplier
        {
            get { return _DebondingLengthMultiplier; }
            set { this.SetField(ref _DebondingLengthMultiplier, value, "DebondingLengthMultiplier"); }
        }

        private double _DevelopmentLengthMultiplier = 1.0;

        public double DevelopmentLengthMultiplier
        {
            get { return _DevelopmentLengthMultiplier; }
            set { this.SetField(ref _DevelopmentLengthMultiplier, value, "DevelopmentLengthMultiplier"); }
        }

        /// <summary>
        /// Throws on any access unless a subclass overrides it.
        /// </summary>
        public virtual Type GetLoadTypes
        {
            get { throw new Exception("Must override Code Compliance"); }
        }

        /// <summary>
        /// Feeds the shrinkage term as (100 - humidity), so the default 70 gives a factor of 30 and
        /// 100 gives zero shrinkage.
        /// </summary>
        private double _Humidity = 70.00;

        public double Humidity
        {
            get { return _Humidity; }
            set { this.SetField(ref _Humidity, value, "Humidity"); }
        }

        private bool _ManualLosses;

        public bool ManualLosses
        {
            get { return _ManualLosses; }
            set { this.SetField(ref _ManualLosses, value, "ManualLosses"); }
        }

        private double _ModulusOfRuptureMultiplier = 7.5;

        public double ModulusOfRuptureMultiplier
        {
            get { return _ModulusOfRuptureMultiplier; }
            set { this.SetField(ref _ModulusOfRuptureMultiplier, value, "ModulusOfRuptureMultiplier"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The spec argument is not consulted; every call returns a new ACI318_14.
        /// </summary>
        public static CodeCompliance CreateSpecification(MemberSpecifications spec)
        {
            return new ACI318_14();
        }

        /// <summary>
        /// Returns total losses as a fraction of the initial strand stress Fpi. It returns 0 for an
        /// empty strand list, for no strands inside the section, or for zero ultimate strength. For
        /// ShippingHandling it returns elastic shortening only.
        /// </summary>
        public static double PrestressLosses_PCIdesignHandbook(List<LocatedReinforcement<BasePrestressedReinforcement>> pre, StructuralMember member, double loc, double Mg, double N, CompressionMember.MemberState state)
        {
            if (pre.Count == 0)
            {
                return 0.0;
            }

            // calculate section and prestressing steel properties
            var section = member.GetSection(loc);
            var polygon = section.GetPolygon();
            double Eci = section.Material.Eci;
            double Ec = section.Material.ElasticModulus;
            double Ig = polygon.InertiaXX();
            double Ag = polygon.Area();
            double humidity = member.Compliance.Humidity;
            double volume = member.Volume;
            double surfaceArea = member.SurfaceArea;
            double volumeToSurface = volume / surfaceArea;
            int numStrands = pre.Count;
            double Ap = 0, Es = 0, Fpu = 0, prestressLevel = 0, centroid = 0;

            for (int i = 0; i < numStrands; i++)
            {
                var strand = pre[i];
                Point3D location;
                if (strand.GetCentroid(loc, out location))
                {
                    // The section polygon's 2D coordinates take the strand's Z as x and Y as y.
                    if (polygon.ContainsPoint(new Point2D(location.Z, location.Y)))
                    {
                        double strandArea = strand.Reinforcement.StrandArea;
                        Ap += strandArea;
                        Es += strand.Reinforcement.Material.ElasticModulus * strandArea;
                        Fpu += strand.Reinforcement.Material.Ultimate * strandArea;
                        prestressLevel += strand.Reinforcement.EffectivePullRatio * strandArea;
                        centroid += location.Y * strandArea;
                    }
                }
            }
            // Es, Fpu and the pull ratio become area-weighted averages over the strands whose
            // centroid lies inside the section polygon. If none fall inside, Ap stays zero and
            // no losses are returned.
            if (Ap == 0.0)
            {
                return 0.0;
            }
            Es /= Ap;
            Fpu /= Ap;
            prestressLevel /= Ap;
            // Turns the weighted Y sum into the eccentricity: the distance from the section
            // centroid to the strand centroid, e.g. section centroid at 12 and strands averaging 4
            // give 8.
            centroid = Math.Abs(section.GetPolygon().Centroid().Y - centroid / Ap);
            if (Fpu == 0.0)
            {
                return 0.0;
            }

            // initial prestress level
            double Fpi = Fpu * prestressLevel;
            double Pi = Fpi * Ap;
            double Kre, J, C;
            // Relaxation constants come from the first strand's type only, even when the strands
            // mix types.
            TendonProperties(pre[0].Reinforcement.Material.StrandType, Fpi, Fpu, out Kre, out J, out C);

            // Creep coefficient is 2, or 1.6 for sand-lightweight concrete.
            double Kcr = 2;
            if (section.Material.ConcreteType == Renledex.Core.Material.ConcreteTypes.SandLightweight)
            {
                Kcr = 1.6;
            }

            // concrete stress at the steel centroid due to prestress, axial load and self weight
            double fcir = 0.9 * ((Pi + N) / Ag + Pi * centroid * centroid / Ig) - Mg * centroid / Ig;

            // concrete stress at the steel centroid due to dead loads
            double fcds = Mg * centroid / Ig;

            double Kes = 1.0;
            double elasticShortening = Kes * Es * fcir / Eci;
            double creep = Kcr * (Es / Ec) * (fcir - fcds);
            // For a volume-to-surface ratio of 3 and humidity 70, the factors are (1 - 0.18) * 30
            // = 24.6, multiplied by 8.2E-06 * Es.
            double shrinkage = 8.2E-06 * Es * (1 - 0.06 * volumeToSurface) * (100 - humidity);
            // Relaxation subtracts J times the sum of the other three losses, so it must be
            // computed after them.
            double relaxation = (Kre - J * (shrinkage + creep + elasticShortening)) * C;

            // total prestress losses
            if (state == CompressionMember.MemberState.ShippingHandling)
            {
                return elasticShortening / Fpi;
            }
            // All four losses are stresses, so dividing by Fpi gives a fraction, e.g. 40000 of
            // losses against an Fpi of 200000 returns 0.2.
            return (elasticShortening + creep + shrinkage + relaxation) / Fpi;
        }

        /// <summary>
        /// A leading false flag yields a fresh default instance without reading further; otherwise
        /// the body is read by ReadFile, which may return a previously read shared instance
        /// instead.
        /// </summary>
        public static CodeCompliance Read(ref BinaryReader reader, ref Dictionary<int, Object> references, bool checkReferences = true)
        {
            bool exists = reader.ReadBoolean();
            CodeCompliance InstanceOfCodeCompliance = new CodeCompliance();
            if (exists)
            {
                InstanceOfCodeCompliance = InstanceOfCodeCompliance.ReadFile(ref reader, ref references, checkReferences);
            }
            return InstanceOfCodeCompliance;
        }

        /// <summary>
        /// Weights each entry's stress, Ultimate * EffectivePullRatio * (1 - losses), by StrandArea
        /// * NumberStrands. Example: every entry at 270000 with pull 0.75 and losses 0.2 averages
        /// to 162000. An empty list returns 0.
        /// </summary>
        public double CalculateAverageStrandStress(List<LocatedReinforcement<BasePrestressedReinforcement>> strands, double losses)
        {
            double averageStress = 0.0;
            double totalForce = 0.0;
            double totalArea = 0.0;

            foreach (var strand in strands)
            {
                BasePrestressedReinforcement reinforcement = strand.Reinforcement;
                totalForce += reinforcement.StrandArea * reinforcement.NumberStrands * reinforcement.Material.Ultimate * reinforcement.EffectivePullRatio * (1.0 - losses);
                totalArea += reinforcement.StrandArea * reinforcement.NumberStrands;
                // Recomputed each pass, so after the last entry it holds the overall weighted
                // average.
                averageStress = totalForce / totalArea;
            }
            return averageStress;
        }

        /// <summary>
        /// The ratio Fpi / Fpu selects a branch for C and stays 0 when Fpu is zero, which puts
        /// stress-relieved strand in its first branch.
        /// </summary>
        private static void TendonProperties(StrandTypes type, double Fpi, double Fpu, out double Kre, out double J, out double C)
        {
            double ratio = 0.0;
            if (Fpu != 0.0)
            {
                ratio = Fpi / Fpu;
            }

            if (type == Renledex.Core.Reinforcement.StrandTypes.StressRelieved)
            {
                // Fpu is the area-weighted ultimate in psi, so 250-grade strand averages to 250000
                // up to rounding; it selects the first relaxation constants.
                if (Math.Round(Fpu) == 250000.00)
                {
                    Kre = 18500.00; J = 0.14;
                }
                else
                {
                    Kre = 20000.00; J = 0.15;
                }

                // Piecewise relaxation factor, e.g. a ratio of 0.75 falls in the last branch: 1 +
                // 9 * 0.05 = 1.45.
                if (ratio < 0.51)
                {
                    C = ratio / 3.83;
                }
                else if (ratio < 0.7)
                {
                    C = ratio / 0.19 * (ratio / 0.85 - 0.55);
                }
                else
                {
                    C = 1.00 + 9.00 * (ratio - 0.7);
                }
            }
            else
            {
                // Every strand type other than StressRelieved uses these constants. A ratio of
                // 0.75 gives 0.75 / 0.21 * (0.8333 - 0.55), about 1.01.
                Kre = 5000.0;
                J = 0.04;
                if (ratio >= 0.54)
                {
                    C = ratio / 0.21 * (ratio / 0.9 - 0.55);
                }
                else
                {
                    C = ratio / 4.25;
                }
            }
        }
        #endregion

        #region Abstract methods

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual ACI318_14.SolidPMDiagram CalculatePMDiagram(DesignParameters parameters, StructuralMember member)
        {
            throw new Exception("Must override Code Compliance");
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual void CheckCompliance(CompressionMember.MemberState state, StructuralMember member, ref AnalysisResult results, List<ACI318_14.SolidPMDiagram> pmDiagrams = null)
        {
            throw new Exception("Must override Code Compliance");
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual List<Renledex.Core.Force.LoadCombination> DefaultLoadCombinations()
        {
            throw new Exception("Must override Code Compliance");
        }

        /// <summary>
        /// With checkReferences, an already-seen index returns the cached object rather than this.
        /// A new index is registered before the fields are read, so nested back-references to this
        /// object resolve. Without checkReferences no index is read and nothing is cached.
        /// </summary>
        public CodeCompliance ReadFile(ref BinaryReader reader, ref Dictionary<int, Object> references, bool checkReferences = true)
        {
            int referenceIndex = -1;
            if (checkReferences)
            {
                referenceIndex = reader.ReadInt32();
            }
            if (references.ContainsKey(referenceIndex) && checkReferences)
            {
                return (CodeCompliance)references[referenceIndex];
            }
            if (checkReferences)
            {
                references.Add(referenceIndex, this);
            }

            // The type name and version string are read and not used, but must be consumed to stay
            // aligned with WriteFile's output.
            string typeName = reader.ReadString();
            string fileVersionString = reader.ReadString();
            // Passes false because this object was already registered under its index.
            base.ReadFile(ref reader, ref references, false);
            // Field order here must match the writes in WriteFile one for one.
            AllowableCompressionStress = reader.ReadDouble();
            AllowableDeflection = reader.ReadDouble();
            AllowableTensileStress = reader.ReadDouble();
            DebondingLengthMultiplier = reader.ReadDouble();
            DevelopmentLengthMultiplier = reader.ReadDouble();
            Humidity = reader.ReadDouble();
            ManualLosses = reader.ReadBoolean();
            ModulusOfRuptureMultiplier = reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// Throws unless a subclass overrides it; success is never assigned because the exception
        /// leaves first.
        /// </summary>
        public virtual AnalysisResult RunWallAnalysis(StructuralMember Member, Renledex.Core.Force.LoadCombination lc, out bool success)
        {
            throw new Exception("Must override Code Compliance");
        }

        /// <summary>
        /// An object already written emits only its index. A new one takes the next index, equal to
        /// the dictionary's count, and writes its full body.
        /// </summary>
        public virtual void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                int i = references.Count;
                references.Add(this, i);
                writer.Write(i);
            }

            // Records the name of CodeCompliance itself, not the runtime type, so subclass
            // instances write the base name.
            Type thisType = typeof(CodeCompliance);
            writer.Write(thisType.FullName);
            writer.Write(thisType.Assembly.GetName().Version.ToString());
            // Passes false so the base part does not write a second reference index.
            base.WriteFile(ref writer, ref references, false);
            writer.Write(_AllowableCompressionStress);
            writer.Write(_AllowableDeflection);
            writer.Write(_AllowableTensileStress);
            writer.Write(_DebondingLengthMultiplier);
            writer.Write(_DevelopmentLengthMultiplier);
            writer.Write(_Humidity);
            writer.Write(_ManualLosses);
            writer.Write(_ModulusOfRuptureMultiplier);
        }

        #endregion
    }
}
