/*
 * Helper routines for the structural member: they run frame analyses, pull element end forces out
 * as point loads, total the surface area and volume, find the nearest restraints around a location
 * and build one interaction diagram per analysis point. Both analysis paths set the composite
 * state to Deflection before building geometry, then build an InputData and an AnalysisModel from
 * this member before solving. Each of them replaces the shared loadCaseResults dictionary, so
 * whichever ran last decides its contents. The initializers create the empty collections, and the
 * event handlers pass collection changes on as property-change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Section;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Reinforcement;
using Renledex.Core.Entity;
using Renledex.Core.Voids;

using static Renledex.Core.Members.ACI318_14;
using Renledex.Utilities;
using Renledex.Analysis.SAC2.Methods;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Core.Connection;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    /// <summary>
    /// This class is the "Super class" for examining segments of wall on the member-level. Other
    /// analysis routines can then be build from one single StructuralMember, or using several.
    /// </summary>
    public partial class StructuralMember : StaticEntity
    {
        #region Methods
        /// <summary>
        /// Runs a single dead-load analysis with temperature factor 0 and no temperature gradients.
        /// Returns null when the solver reports failure. On success, loadCaseResults is replaced by
        /// a dictionary holding only this result under D.
        /// </summary>
        internal AnalysisResult RunSacSH(bool rollingBlock, CompressionMember cMember, bool edgeLifter, Dictionary<double, List<double>> lifterMap, out bool success)
        {
            InputData inputData = default(InputData);
            AnalysisModel model = default(AnalysisModel);
            AnalysisResult result = default(AnalysisResult);
            var DLs = new List<DistributedLoad>();
            var PLs = new List<PointLoad>();
            // Any load whose Force is not a PointLoad goes to the distributed list through an
            // as-cast.
            foreach (var load in Loads)
            {
                if (load.Force as PointLoad != null)
                    PLs.Add(load.Force as PointLoad);
                else
                    DLs.Add(load.Force as DistributedLoad);
            }

            // The composite state must be set before the geometry is built, because the model is
            // created from the member's current section state.
            SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);
            inputData = BuildGeometry.BuildStructuralModel_PrismaticMembers(this, 0);
            model = new AnalysisModel();
            Structural.ThreeD_Frame_Build_AnalysisModel(inputData, ref model);
            result = RunSACModel(inputData, PLs, DLs, new List<TemperatureGradient>(), model, out success);

            if (!success)
                return null;

            // The rolling-block change edits the result in place, so the stored D result already
            // includes it.
            if (rollingBlock)
                ModifyForRollingBlock(cMember, ref result, edgeLifter, lifterMap, inputData);
            loadCaseResults = new Dictionary<Enum, AnalysisResult>();
            loadCaseResults.Add(ACI318_14_LoadTypes.D, result);
            return result;
        }
        /// <summary>
        /// Sums perimeter times length and area times length over all section regions, using the
        /// cross-section at each region's iEnd. Section X values are fractions of Length. Example:
        /// Length 20 and a region from 0.25 to 0.75 give span 10; with perimeter 8 and area 3, this
        /// adds 80 to SurfaceArea and 30 to Volume.
        /// </summary>
        internal void UpdateSurfaceAreaAndVolume()
        {
            double span;
            double perimeter;
            double area;
            double sa = 0, vol = 0;
            for (int i = 0; i < Sections.Count; i++)
            {
                span = Sections[i].Start.X * Length;
                CalculateSAandVolume(Sections[i].iEnd, out perimeter, out area);
                span = (Sections[i].End.X * Length - span);
                sa += perimeter * span;
                vol += area * span;
            }
            SurfaceArea = sa;
            Volume = vol;
        }
        #endregion Methods
        #region Construction Methods
        /// <summary>
        /// Adds a normalized location once, and only when it lies in [0, 1]. Rounding to 12 places
        /// stops float noise from creating duplicates, so 0.30000000000000004 is stored as 0.3. The
        /// loop body runs at most once because of the break.
        /// </summary>
        private void AddAnalysisPoint(ref List<double> pts, double location)
        {
            var rounded = Math.Round(location, 12);
            while (!pts.Contains(rounded))
            {
                if (rounded >= 0)
                    if (rounded <= 1)
                        pts.Add(rounded);
                break;
            }
        }
        /// <summary>
        /// Builds a point load from the first three force components at offset p*6 of FElement,
        /// placed at element p's first node as a fraction of Length. It is added only when Fz is
        /// nonzero and at least one of Fx and Fy is nonzero. Example: p = 2 reads indices 12, 13
        /// and 14.
        /// </summary>
        private void AddLeftEndLoads(List<PointLoad> pls, int p, StaticOutput outputs, InputData inputData)
        {
            int node = default(int);
            PointLoad pl = new PointLoad();
            pl.Fz = outputs.FElement[p * 6 + 2, 0, 0];
            if (pl.Fz != 0)
            {
                node = inputData.CON[p, 0];
                pl.Location.X = inputData.XYZ[node, 0] / Length;
                pl.Fx = outputs.FElement[p * 6, 0, 0];
                pl.Fy = outputs.FElement[p * 6 + 1, 0, 0];
                if (pl.Fx != 0 || pl.Fy != 0)
                    pls.Add(pl);
            }

        }
        /// <summary>
        /// Same pattern as AddLeftEndLoads, but uses components 3 to 5 (the moment slots) and
        /// stores them in the PointLoad's Fx, Fy and Fz fields.
        /// </summary>
        private void AddLeftEndMoments(List<PointLoad> pls, int p, StaticOutput outputs, InputData inputData)
        {
            int node = default(int);
            PointLoad pl = new PointLoad();
            pl.Fz = outputs.FElement[p * 6 + 5, 0, 0];
            if (pl.Fz != 0)
            {
                node = inputData.CON[p, 0];
                pl.Location.X = inputData.XYZ[node, 0] / Length;
                pl.Fx = outputs.FElement[p * 6 + 3, 0, 0];
                pl.Fy = outputs.FElement[p * 6 + 4, 0, 0];
                if (pl.Fx != 0 || pl.Fy != 0)
                    pls.Add(pl);
            }

        }
        /// <summary>
        /// Reads the force block of the next node, offset (p+1)*6, and places the load at element
        /// p's second node. Example: p = 2 reads indices 18, 19 and 20.
        /// </summary>
        private void AddRightEndLoads(List<PointLoad> pls, int p, StaticOutput outputs, InputData inputData)
        {
            int node = default(int);
            PointLoad pl = new PointLoad();
            {
                pl.Fz = outputs.FElement[(p + 1) * 6 + 2, 0, 0];
                if (pl.Fz != 0)
                {
                    node = inputData.CON[p, 1];
                    pl.Location.X = inputData.XYZ[node, 0] / Length;
                    pl.Fx = outputs.FElement[(p + 1) * 6, 0, 0];
                    pl.Fy = outputs.FElement[(p + 1) * 6 + 1, 0, 0];
                    if (pl.Fx != 0 || pl.Fy != 0)
                        pls.Add(pl);
                }
            }
        }
        /// <summary>
        /// Unlike the other three extractors, this one compares against a 1e-6 tolerance instead of
        /// exact zero, so tiny residual moments are dropped.
        /// </summary>
        private void AddRightEndMoments(List<PointLoad> pls, int p, StaticOutput outputs, InputData inputData)
        {
            int node = default(int);
            PointLoad pl = new PointLoad();
            {
                pl.Fz = outputs.FElement[(p + 1) * 6 + 5, 0, 0];
                if (Math.Abs(pl.Fz) > 1e-06)
                {
                    node = inputData.CON[p, 1];
                    pl.Location.X = inputData.XYZ[node, 0] / Length;
                    pl.Fx = outputs.FElement[(p + 1) * 6 + 3, 0, 0];
                    pl.Fy = outputs.FElement[(p + 1) * 6 + 4, 0, 0];
                    if (Math.Abs(pl.Fy) > 1e-06 || Math.Abs(pl.Fx) > 1e-06)
                        pls.Add(pl);
                }
            }
        }
        /// <summary>
        /// Analyzes each load type alone with a factor of 1.0 and stores each result under its
        /// type. Types that produce no loads are skipped. On the first failed analysis it returns
        /// at once with success false, leaving loadCaseResults holding only the types finished so
        /// far.
        /// </summary>
        private void BuildLoadCaseResults(out bool success)
        {
            LoadCombination lC = default(LoadCombination);
            List<PointLoad> PLs = default(List<PointLoad>);
            List<DistributedLoad> DLs = default(List<DistributedLoad>);
            AnalysisResult result = default(AnalysisResult);
            loadCaseResults = new Dictionary<Enum, AnalysisResult>();
            var vals = Enum.GetValues(Compliance.GetLoadTypes);
            success = true;
            SetPercentComposite(Section.InsulatedWallSection.CompositeStates.Deflection);
            foreach (Enum type in vals)
            {
                lC = new LoadCombination();
                lC.SetFactor(type, 1.0);
                GenerateLoadCombo(lC, out PLs, out DLs);
                // The temperature factor passed to the geometry builder comes from the single-type
                // combination, so only the T case can carry a thermal factor here.
                var inputData = BuildGeometry.BuildStructuralModel_PrismaticMembers(this, lC.GetFactor(ACI318_14_LoadTypes.T));
                var model = new AnalysisModel();
                Structural.ThreeD_Frame_Build_AnalysisModel(inputData, ref model);
                if ((PLs.Count + DLs.Count) == 0)
                    continue;
                result = Compliance.RunWallAnalysis(this, lC, out success);
                if (!success)
                    return;
                // The stored result is relabeled with a unit combination, not the single-type one
                // it was run with.
                result.SetLoadComination(new LoadCombination(1.0));
                loadCaseResults.Add(type, result);
            }
        }
        /// <summary>
        /// The result is fully replaced by the cracked-section analysis, run with a null argument
        /// and 0 in its fifth and sixth positions.
        /// </summary>
        private void CalculateDeflections(InputData AnalysisInputs, bool P_Delta, List<PointLoad> PLs, List<DistributedLoad> DLs, ref AnalysisResult result, out bool success)
        {
            result = CrackedSection.RunAnalysis(this, AnalysisInputs, PLs, DLs, null, 0, out success);
        }
        /// <summary>
        /// Builds one PM diagram per analysis point, in the order GetAnalysisPoints returns them,
        /// using the section and prestress losses found at that location.
        /// </summary>
        private List<SolidPMDiagram> CreateInteractionDiagrams()
        {
            DesignParameters parameters = default(DesignParameters);
            SolidPMDiagram diagram = default(SolidPMDiagram);
            List<SolidPMDiagram> diagrams = new List<SolidPMDiagram>();
            var analysisPoints = GetAnalysisPoints();
            foreach (double analysisPoint in analysisPoints)
            {
                parameters = new DesignParameters();
                parameters.Location = analysisPoint;
                parameters.Section = GetSection(analysisPoint);
                parameters.PrestressLosses = GetLosses(analysisPoint);
                diagram = Compliance.CalculatePMDiagram(parameters, this);
                diagrams.Add(diagram);
            }
            return diagrams;
        }
        private void essentialBCs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("EssentialBCs");
        }
        /// <summary>
        /// Finds the nearest restraints of the given DoF at or around a location clamped to [0, 1].
        /// The defaults are the member ends 0 and 1. A joint exactly at the location sets both ends
        /// and stops the search. Example: location 0.4 with joints at 0.2, 0.3 and 0.7 gives 0.3
        /// and 0.7, while location 0.3 gives 0.3 for both.
        /// </summary>
        private void GetNearestEnds(double location, DegreesOfFreedom DoF, out double leftEnd, out double rightEnd)
        {
            EssentialBC rightJoint = default(EssentialBC), leftJoint = default(EssentialBC);
            location = Math.Min(Math.Max(location, 0), 1);
            leftJoint = new EssentialBC();
            rightJoint = new EssentialBC();
            leftJoint.Location = new Point3D(0, 0, 0);
            rightJoint.Location = new Point3D(1, 0, 0);
            foreach (EssentialBC joint in EssentialBCs)
            {
                if (joint.DoF != DoF)
                    continue;
                var dist = location - joint.Location.X;
                if (dist > 0)
                {
                    // The >= means that of two joints equally close on the left, the later one in
                    // the list wins. A joint left of 0 never replaces the default end.
                    if (location - leftJoint.Location.X >= dist)
                        leftJoint = joint;
                }
                else if (dist < 0)
                {
                    // dist is negative here, so this holds when the joint is no farther right than
                    // the current right end.
                    if (location - rightJoint.Location.X <= dist)
                        rightJoint = joint;
                }
                else
                {
                    leftJoint = joint;
                    rightJoint = joint;
                    break;
                }
            }
            leftEnd = leftJoint.Location.X;
            rightEnd = rightJoint.Location.X;
        }
        private void InitializeJoints()
        {
            this.essentialBCs = new List<EssentialBC>();
            this.springRestraints = new List<PartialRestraint>();
        }
        private void InitializeLoads()
        {
            Loads = new List<AppliedLoad>();
            LoadCombinations = new LoadCombinationCollection();
        }
        private void InitializeReinforcement()
        {
            MildReinforcement = new ReinforcementList<BaseMildReinforcement>();
            PrestressedReinforcement = new ReinforcementList<BasePrestressedReinforcement>();
            ShearReinforcement = new ReinforcementList<BaseShearReinforcement>();
        }
        private void InitializeResults()
        {
            Compliance = new ACI318_14();
        }
        private void InitializeSections()
        {
            Sections = new SectionRegionList();
        }
        private void loadCombinations_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("LoadCombinations");
        }
        private void loads_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("Loads");
        }
        #endregion Construction Methods
    }
}
