/*
 * Computes anchorage-related quantities for a member's reinforcement and uses them in section
 * analysis. SetDevelopmentLengths must run first. It writes tension and compression development
 * lengths for bars and mesh, and development and transfer lengths for strands, onto the
 * reinforcement objects. SetEffectiveReinforcementAreas then reads those stored lengths and scales
 * each bar's or strand's area by how far a location lies from that item's nearer end. The other
 * methods do four things: set composite behaviour on insulated wall regions, sum a thermal term
 * over regions, attach precomputed P-M diagrams to analysis results, and derive buckling lengths
 * from the supports around a location.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Renledex.Utilities;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Entity;
using Renledex.Core.BoundaryConditions;

using static Renledex.Core.Members.ACI318_14;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    /// <summary>
    /// Encapsulates all structural components used to analyze member resistance.
    /// </summary>
    public partial class StructuralMember : StaticEntity
    {
        /// <summary>
        /// Stores results on each reinforcement object and returns nothing, so any later call to
        /// SetEffectiveReinforcementAreas sees whatever this method last wrote.
        /// </summary>
        public void SetDevelopmentLengths(CompressionMember.MemberState state)
        {
            double cover;
            double spacing;
            double spacing2;
            double cover2;
            // The sections at normalized positions 0 and 1 supply the concrete strength for the
            // start and end values. Every bar is checked against the member-end concrete, not
            // against the section at the bar's own ends.
            BaseSection startSection = GetSection(0);
            BaseSection endSection = GetSection(1);

            for (int i = 0; i < mildReinforcement.Count; i++)
            {
                // Index of the bar's last centroid. A bar needs at least one centroid; with
                // exactly one, the start and end values come from the same point.
                int j = mildReinforcement[i].Centroids.Count() - 1;

                // Cover is evaluated at the bar's first and last centroid. The point is built as
                // (Z, Y), in that order, to match what GetReinforcementCover expects.
                cover = this.GetReinforcementCover(mildReinforcement[i].Centroids[0].X, new Point2D(mildReinforcement[i].Centroids[0].Z, mildReinforcement[i].Centroids[0].Y));
                cover2 = this.GetReinforcementCover(mildReinforcement[i].Centroids[j].X, new Point2D(mildReinforcement[i].Centroids[j].Z, mildReinforcement[i].Centroids[j].Y));
                spacing = this.GetReinforcementSpacing(mildReinforcement[i].Centroids[0], mildReinforcement[i].Centroids[0].X);
                spacing2 = this.GetReinforcementSpacing(mildReinforcement[i].Centroids[j], mildReinforcement[i].Centroids[j].X);

                // Ordinary bars take the rebar formulas and the code multiplier. Mesh splits into
                // smooth and deformed wire, and neither mesh branch applies
                // DevelopmentLengthMultiplier.
                if (mildReinforcement[i].Reinforcement.ReinfType != Types.Mesh)
                {
                    mildReinforcement[i].Reinforcement.StartDevelopmentLengthTension = ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Tension(
                        startSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter,
                        cover,
                        spacing,
                        mildReinforcement[i].Reinforcement.Epoxy,
                        mildReinforcement[i].Reinforcement.Area) * Compliance.DevelopmentLengthMultiplier;

                    mildReinforcement[i].Reinforcement.EndDevelopmentLengthTension = ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Tension(
                        endSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter,
                        cover2,
                        spacing2,
                        mildReinforcement[i].Reinforcement.Epoxy,
                        mildReinforcement[i].Reinforcement.Area) * Compliance.DevelopmentLengthMultiplier;

                    mildReinforcement[i].Reinforcement.StartDevelopmentLengthCompression = ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Compression(
                        startSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter) * Compliance.DevelopmentLengthMultiplier;

                    mildReinforcement[i].Reinforcement.EndDevelopmentLengthCompression = ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Compression(
                        endSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter) * Compliance.DevelopmentLengthMultiplier;
                }
                else
                {
                    // A Mesh-type item is cast to BaseMeshReinforcement to read BarType and
                    // CrossSpacing, so mesh items are expected to be that class.
                    if ((mildReinforcement[i].Reinforcement as BaseMeshReinforcement).BarType == BarTypes.Smooth)
                    {
                        double crossSpacing = (mildReinforcement[i].Reinforcement as BaseMeshReinforcement).CrossSpacing;

                        mildReinforcement[i].Reinforcement.StartDevelopmentLengthTension = ACI318_14_DevelopmentLength.DevelopmentLength_Mesh_Plain(
                        crossSpacing,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        startSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Area);

                        mildReinforcement[i].Reinforcement.EndDevelopmentLengthTension = ACI318_14_DevelopmentLength.DevelopmentLength_Mesh_Plain(
                        crossSpacing,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        endSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Area);

                        // For smooth mesh, compression development is simply set equal to the
                        // tension value at each end.
                        mildReinforcement[i].Reinforcement.StartDevelopmentLengthCompression = mildReinforcement[i].Reinforcement.StartDevelopmentLengthTension;
                        mildReinforcement[i].Reinforcement.EndDevelopmentLengthCompression = mildReinforcement[i].Reinforcement.EndDevelopmentLengthTension;
                    }
                    else
                    {
                        mildReinforcement[i].Reinforcement.StartDevelopmentLengthTension = ACI318_14_DevelopmentLength.DevelopmentLength_Mesh_Deformed_Tension(
                        startSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter,
                        cover,
                        spacing,
                        mildReinforcement[i].Reinforcement.Epoxy,
                        mildReinforcement[i].Reinforcement.Area);

                        mildReinforcement[i].Reinforcement.EndDevelopmentLengthTension = ACI318_14_DevelopmentLength.DevelopmentLength_Mesh_Deformed_Tension(
                        endSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter,
                        cover2,
                        spacing2,
                        mildReinforcement[i].Reinforcement.Epoxy,
                        mildReinforcement[i].Reinforcement.Area);

                        mildReinforcement[i].Reinforcement.StartDevelopmentLengthCompression = ACI318_14_DevelopmentLength.DevelopmentLength_Mesh_Deformed_Compression(
                        startSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter);

                        mildReinforcement[i].Reinforcement.EndDevelopmentLengthCompression = ACI318_14_DevelopmentLength.DevelopmentLength_Mesh_Deformed_Compression(
                        endSection.Material.Fc,
                        mildReinforcement[i].Reinforcement.Steel.Yield,
                        mildReinforcement[i].Reinforcement.Diameter);
                    }
                }
            }

            // For each strand, the start end uses LengthDebondingBot and the end end uses
            // LengthDebondingTop. A positive debonded length switches both the strand formula and
            // the multiplier to the debonding variants.
            for (int i = 0; i < prestressedReinforcement.Count(); i++)
            {
                double diameter = prestressedReinforcement[i].Reinforcement.NominalStrandDiameter;
                double ultimateStress = prestressedReinforcement[i].Reinforcement.Material.Ultimate;
                bool debond = true;

                if (prestressedReinforcement[i].Reinforcement.LengthDebondingBot <= 0)
                    debond = false;

                double startX = prestressedReinforcement[i].Centroids[0].X;
                PrestressedReinforcement.GetReinforcement(startX);
                double lossesStart = GetLosses(startX);
                // Force after losses divided by StrandArea gives a stress, even though the
                // variable is named as a force. That stress feeds both the development length and
                // the transfer length.
                double forceStart = prestressedReinforcement[i].Reinforcement.GetForceAfterLosses(lossesStart) / prestressedReinforcement[i].Reinforcement.StrandArea;

                prestressedReinforcement[i].Reinforcement.DevelopmentLengthStart = ACI318_14_DevelopmentLength.DevelopmentLength_Strand_Tension(diameter, forceStart, ultimateStress, debond);

                if (debond)
                    prestressedReinforcement[i].Reinforcement.DevelopmentLengthStart *= Compliance.DebondingLengthMultiplier;
                else
                    prestressedReinforcement[i].Reinforcement.DevelopmentLengthStart *= Compliance.DevelopmentLengthMultiplier;

                // Only the start-end stress sets the transfer length.
                // SetEffectiveReinforcementAreas then uses this single value at both ends.
                prestressedReinforcement[i].Reinforcement.TransferLength = ACI318_14_DevelopmentLength.TransferLength(diameter, forceStart);

                debond = true;
                if (prestressedReinforcement[i].Reinforcement.LengthDebondingTop <= 0)
                    debond = false;

                double endX = prestressedReinforcement[i].Centroids[prestressedReinforcement[i].Centroids.Count - 1].X;
                PrestressedReinforcement.GetReinforcement(endX);
                double lossesEnd = GetLosses(endX);
                double forceEnd = prestressedReinforcement[i].Reinforcement.GetForceAfterLosses(lossesEnd) / prestressedReinforcement[i].Reinforcement.StrandArea;

                prestressedReinforcement[i].Reinforcement.DevelopmentLengthEnd = ACI318_14_DevelopmentLength.DevelopmentLength_Strand_Tension(diameter, forceEnd, ultimateStress, debond);

                if (debond)
                    prestressedReinforcement[i].Reinforcement.DevelopmentLengthEnd *= Compliance.DebondingLengthMultiplier;
                else
                    prestressedReinforcement[i].Reinforcement.DevelopmentLengthEnd *= Compliance.DevelopmentLengthMultiplier;
            }
        }

        /// <summary>
        /// loc and the centroid X values are fractions of the member length; multiplying by
        /// beamLength turns them into distances. Both lists must already hold development lengths
        /// from SetDevelopmentLengths.
        /// </summary>
        public void SetEffectiveReinforcementAreas(ReinforcementList<BaseMildReinforcement> mildReinforcement, ReinforcementList<BasePrestressedReinforcement> prestressing, double loc)
        {
            double startDistance, endDistance, startRatio, endRatio, strandForce, fpe, strandStress, ultimateStress, effectiveStrandArea, mEnd, bEnd, m, b;
            for (int i = 0; i < mildReinforcement.Count; i++)
            {
                // startDistance is the distance from the bar's first centroid forward to loc, and
                // endDistance is the distance from loc to the last centroid. Both are clamped at
                // 0, so a location outside the bar gives 0 on one side and a ratio of 0.
                startDistance = Math.Max(0, loc * beamLength - mildReinforcement[i].Centroids[0].X * beamLength);
                endDistance = Math.Max(0, mildReinforcement[i].Centroids[mildReinforcement[i].Centroids.Count() - 1].X * beamLength - loc * beamLength);

                // Each ratio grows linearly with embedment and is capped at 1. Example: bar from
                // 0.1 to 0.9, beamLength 240, loc 0.2 gives startDistance 24 and endDistance 168;
                // with a tension length of 48 the ratio is 0.5, halving the effective tension
                // area.
                startRatio = Math.Min(1, startDistance / mildReinforcement[i].Reinforcement.StartDevelopmentLengthTension);
                // A zero development length would make the division infinite or NaN, so the ratio
                // is forced to 1 (fully developed) instead.
                if (mildReinforcement[i].Reinforcement.StartDevelopmentLengthTension == 0)
                    startRatio = 1;

                // Despite its name, endRatio is the compression ratio. It is measured from the
                // same nearer end as the tension ratio.
                endRatio = Math.Min(1, startDistance / mildReinforcement[i].Reinforcement.StartDevelopmentLengthCompression);
                if (mildReinforcement[i].Reinforcement.StartDevelopmentLengthCompression == 0)
                    endRatio = 1;

                // When the bar's far end is closer to loc than its start, both ratios are
                // recomputed from endDistance and the end development lengths.
                if (startDistance > endDistance)
                {
                    startRatio = Math.Min(1, endDistance / mildReinforcement[i].Reinforcement.EndDevelopmentLengthTension);
                    if (mildReinforcement[i].Reinforcement.EndDevelopmentLengthTension == 0)
                        startRatio = 1;

                    endRatio = Math.Min(1, endDistance / mildReinforcement[i].Reinforcement.EndDevelopmentLengthCompression);
                    if (mildReinforcement[i].Reinforcement.EndDevelopmentLengthCompression == 0)
                        endRatio = 1;
                }

                mildReinforcement[i].Reinforcement.EffectiveTensionArea = mildReinforcement[i].Reinforcement.Area * startRatio;
                mildReinforcement[i].Reinforcement.EffectiveCompressionArea = mildReinforcement[i].Reinforcement.Area * endRatio;
            }


            for (int i = 0; i < prestressing.Count; i++)
            {
                startDistance = Math.Max(0, loc * beamLength - prestressing[i].Centroids[0].X * beamLength);
                endDistance = Math.Max(0, prestressing[i].Centroids[prestressing[i].Centroids.Count() - 1].X * beamLength - loc * beamLength);

                // The losses at loc are treated as a fraction, so the effective stress is ultimate
                // × pull ratio × (1 − losses). Example: 270 × 0.75 × 0.8 = 162.
                fpe = GetLosses(loc);

                ultimateStress = prestressing[i].Reinforcement.Material.Ultimate;

                strandStress = ultimateStress * prestressing[i].Reinforcement.EffectivePullRatio * (1 - fpe);
                
                // Within the transfer length, stress ramps linearly from 0 to the effective
                // stress. Example: transfer length 30 and distance 15 give 162/30 × 15 = 81.
                if (startDistance <= prestressing[i].Reinforcement.TransferLength)
                {
                    strandForce = strandStress / prestressing[i].Reinforcement.TransferLength * startDistance;
                    // A strand with no effective stress, or whose end coincides with loc,
                    // contributes nothing.
                    if (strandStress == 0 || endDistance == 0)
                        strandForce = 0;
                }
                else
                {
                    // Beyond the transfer length, a line runs from (transfer length, effective
                    // stress) to (development length, ultimate). Example: development length 80
                    // gives m = 108/50 = 2.16 and b = 97.2, so distance 55 yields 216.
                    m = (ultimateStress - strandStress) / (prestressing[i].Reinforcement.DevelopmentLengthStart - prestressing[i].Reinforcement.TransferLength);
                    b = strandStress - m * prestressing[i].Reinforcement.TransferLength;
                    strandForce = m * startDistance + b;
                }

                // As for mild bars, the strand end nearer to loc governs. The end calculation uses
                // DevelopmentLengthEnd but the shared TransferLength.
                if (startDistance > endDistance)
                {
                    if (endDistance <= prestressing[i].Reinforcement.TransferLength)
                    {
                        strandForce = strandStress / prestressing[i].Reinforcement.TransferLength * endDistance;
                        if (strandStress == 0 || endDistance == 0)
                            strandForce = 0;
                    }
                    else
                    {
                        mEnd = (ultimateStress - strandStress) / (prestressing[i].Reinforcement.DevelopmentLengthEnd - prestressing[i].Reinforcement.TransferLength);
                        bEnd = strandStress - mEnd * prestressing[i].Reinforcement.TransferLength;
                        strandForce = mEnd * endDistance + bEnd;
                    }
                }

                // The area is scaled by stress over ultimate, capped at 1. Example: 81/270 gives
                // 0.3 of the strand area, and any distance past the development length gives the
                // full area.
                effectiveStrandArea = prestressing[i].Reinforcement.StrandArea * Math.Min(1, strandForce / ultimateStress);
                prestressing[i].Reinforcement.EffectivePrestressArea = effectiveStrandArea;
            }
        }

        /// <summary>
        /// Only regions whose end section is exactly InsulatedWallSection are changed, because the
        /// GetType comparison skips derived types.
        /// </summary>
        public void SetPercentComposite(InsulatedWallSection.CompositeStates state)
        {
            foreach (Region<BaseSection> regionEnd in Sections)
            {
                if (regionEnd.iEnd.GetType() == typeof(InsulatedWallSection))
                {
                    (regionEnd.iEnd as InsulatedWallSection).SetPercentComposite(state);
                    // Section properties are recomputed after the composite state changes, so
                    // anything read afterwards reflects the new percentage.
                    regionEnd.iEnd.UpdateSectionProperties();
                }
            }
        }

        /// <summary>
        /// Each region adds expansion × gradient × loadFactor × L² / (8h). L is the region's span
        /// fraction times Length, and both the material and the height come from the region's end
        /// section.
        /// </summary>
        public double ThermalBow(double loadFactor)
        {
            double inducedMoment = 0;

            foreach (Region<BaseSection> t in this.Sections)
                    {
                        // Example: expansion 5e-6, gradient 30, factor 1, span 0.5 of a 400 length
                        // (L = 200) and height 8 give 1.5e-4 × 40000 / 64 = 0.09375.
                        inducedMoment += t.iEnd.Material.ThermalExpansion * this.TemperatureGradient * loadFactor * Math.Pow((t.End.X - t.Start.X) * this.Length, 2) / (8 * t.iEnd.Height);
                    }

                return inducedMoment;
            
        }

        /// <summary>
        /// One P-M diagram is built per analysis point and then shared across every result. Every
        /// result's entries must therefore follow the order of GetAnalysisPoints and must not
        /// outnumber them.
        /// </summary>
        internal void BuildPMDiagrams(List<AnalysisResult> results)
        {
            List<double> analysisLocations = GetAnalysisPoints();

            DesignParameters parameters;
            SolidPMDiagram diagram;

            List<SolidPMDiagram> LocationsIDiagrams = new List<SolidPMDiagram>();
            for (int i = 0; i < analysisLocations.Count; i++)
            {
                #region
                double loc = analysisLocations[i];
                parameters = new DesignParameters();
                parameters.Location = loc;
                parameters.Section = GetSection(loc);
                // Losses are taken from the first entry of the first result, so results must not
                // be empty. All diagrams use that one loss value.
                parameters.PrestressLosses = results[0][0].PrestressLosses;

                diagram = Compliance.CalculatePMDiagram(parameters, this);
                LocationsIDiagrams.Add(diagram);
                #endregion
            }

            foreach (AnalysisResult analysisResult in results)
            {
                int index = 0;
                foreach (DesignParameters data in analysisResult)
                {
                    // A positive resisting moment picks the positive-moment branch; zero or
                    // negative picks the negative branch. The index walks in step with the
                    // analysis points.
                    data.PMDiagram = data.Forces.Mr.Value > 0.0 ? LocationsIDiagrams[index].PositiveMoment : LocationsIDiagrams[index].NegativeMoment;
                    ++index;
                }
            }
        }

        /// <summary>
        /// i selects the buckling direction: 0 maps to Y translation, 1 to Z translation, and any
        /// other value throws.
        /// </summary>
        internal double GetBucklingLength(int i, double loc)
        {
            int supportSum = 0;
            double coeff = double.MaxValue;
            double lowerLocation = 0;
            double upperLocation = 1;
            DegreesOfFreedom dof;

            if (i == 0)
                dof = DegreesOfFreedom.YTranslation;
            else if (i == 1)
                dof = DegreesOfFreedom.ZTranslation;
            else
                throw new Exception("Invalid variable i: StructuralMember.GetBucklingLength(int i, double loc)");

            // Finds the supports on either side of loc that restrain the chosen translation; the
            // results start at 0 and 1.
            GetNearestEnds(loc, dof, out lowerLocation, out upperLocation);

            int lowerSupport = SupportCondition(lowerLocation, (int)dof);
            int upperSupport = SupportCondition(upperLocation, (int)dof);

            supportSum = lowerSupport + upperSupport;

            // The summed support conditions map to an effective-length coefficient. Any other sum,
            // such as 0 or 5, leaves coeff at double.MaxValue.
            if (supportSum == 1)
                coeff = 2;
            else if (supportSum == 2)
                coeff = 1;
            else if (supportSum == 3)
                coeff = 2;
            else if (supportSum == 4)
                coeff = 0.70;
            else if (supportSum == 6)
                coeff = 0.50;

            // The result is in the same normalized units as the end locations. Example: ends at
            // 0.25 and 0.75 with sum 4 give 0.7 × 0.5 = 0.35.
            return coeff * (upperLocation - lowerLocation);
        }

        #region

        /// <summary>
        /// A load type with no stored results yields a new default InternalForce rather than an
        /// error.
        /// </summary>
        internal InternalForce GetContributionsFrom(double location, Enum loadType)
        {
            InternalForce loadForce = new InternalForce();

            if (loadCaseResults.ContainsKey(loadType))
                loadForce += loadCaseResults[loadType].GetParametersAt(location).Forces;

            return loadForce;
        }

        internal void GetNearestEnds(double location, out double leftEnd, out double rightEnd)
        {
            // location is bounded to 0..1 by the Max then Min helpers. The member ends at 0 and 1
            // act as fallbacks when no condition lies on a side.
            location = Renledex.Utilities.DoubleExtensionMethods.Min(Renledex.Utilities.DoubleExtensionMethods.Max(location, 0), 1);
            EssentialBC lowerLocation = new EssentialBC();
            EssentialBC upperLocation = new EssentialBC();
            lowerLocation.Location = new Point3D(0, 0, 0);
            upperLocation.Location = new Point3D(1.0, 0, 0);
            double distance = 0;

            foreach (EssentialBC bc in EssentialBCs)
            {
                distance = location - bc.Location.X;

                if (distance > 0)
                {
                    // A condition left of location replaces the current lower end only if it is
                    // closer. Example: location 0.4 with conditions at 0.1, 0.3 and 0.8 gives 0.3
                    // and 0.8.
                    if (location - lowerLocation.Location.X > distance)
                        lowerLocation = bc;
                }
                else if (distance < 0)
                {
                    // Distances to the right are negative, so "closer" here means a larger value
                    // than the current upper end's distance.
                    if (location - upperLocation.Location.X < distance)
                        upperLocation = bc;
                }
                else
                {
                    // A condition exactly at location becomes both ends and stops the search, so
                    // the span between them is zero.
                    lowerLocation = bc;
                    upperLocation = bc;
                    break;
                }
            }
            leftEnd = lowerLocation.Location.X;
            rightEnd = upperLocation.Location.X;
        }
        #endregion
    }
}
