/*
 * Redistributes support reactions onto lifter points for a rolling-block case. It also runs the
 * member's service and strength load combinations through the Compliance object and answers
 * support-condition queries for a location and degree of freedom. GenerateLoadPattern sets
 * development lengths and then runs the service combinations. Only if they succeed does it build
 * interaction diagrams and run the strength combinations. Each run first resets its result
 * dictionary and expanded combination collection, and switches the composite state before each
 * analysis or check. The collection-change handlers pass element changes on as property-change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Xml.Serialization;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Analysis.SAC2.Results;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class StructuralMember : StaticEntity
    {
        /// <summary>
        /// Keeps only Y-translation reactions whose location, rounded to six decimals, is a
        /// lifterMap key, and splits each evenly over that key's offsets. For example, a reaction
        /// of 900 at 120 with offsets [100, 140] becomes 450 at 100 and 450 at 140. Reactions
        /// without a key are dropped. rtn is then replaced by a fresh analysis of these point loads
        /// plus the member's distributed loads.
        /// </summary>
        private void ModifyForRollingBlock(CompressionMember member,
            ref AnalysisResult rtn,
            bool edgeLifter,
            Dictionary<double, List<double>> lifterMap,
            InputData iData)
        {
            var reactionList = new List<Reaction>();
            foreach (var reaction in rtn.reactions)
            {
                var curLocation = reaction.Location;

                // Rounding absorbs floating-point noise, so the map's keys must be stored at the
                // same six-decimal rounding or nothing matches.
                if (lifterMap.ContainsKey(Math.Round(curLocation, 6)) && reaction.DoF == DegreesOfFreedom.YTranslation)
                {
                    var lifterOffsets = lifterMap[Math.Round(curLocation, 6)];
                    // An empty offset list adds nothing, because the inner loop never runs.
                    var curMagnitude = reaction.Magnitude / lifterOffsets.Count;

                    foreach (var lifterOffset in lifterOffsets)
                    {
                        var newReaction = new Reaction();
                        newReaction.DoF = reaction.DoF;
                        newReaction.Location = lifterOffset;
                        newReaction.Magnitude = curMagnitude;

                        reactionList.Add(newReaction);
                    }
                }
            }

            var adjustedLoads = new List<PointLoad>();
            var distLoads = new List<DistributedLoad>();

            foreach (var pr in reactionList)
            {
                var p = new PointLoad();

                p.Fy = pr.Magnitude;
                // Offsets are absolute positions, while Location.X is a fraction of the length:
                // offset 100 on a Length of 400 gives 0.25.
                p.Location.X = pr.Location / Length;

                adjustedLoads.Add(p);
            }

            foreach (var a in Loads)
            {
                if (a.Force is DistributedLoad)
                {
                    var dl = a.Force as DistributedLoad;
                    distLoads.Add(dl);
                }
            }

            // Overwrites the caller's result through ref.
            rtn = GenerateAnalysisResult(adjustedLoads, distLoads, null, iData);

            // Assigned after generation, so the split reactions replace whatever the new analysis
            // produced.
            rtn.reactions = reactionList;
        }

        /// <summary>
        /// Performs the same even split as ModifyForRollingBlock but returns the loads instead of
        /// rerunning the analysis. Here reaction locations are fractions of the length and are
        /// scaled before lookup. For example, 0.25 on a Length of 480 looks up key 120, rounded to
        /// ten decimals.
        /// </summary>
        private void ModifyLoadsForRollingBlock(AnalysisResult rtn,
            Dictionary<double, List<double>> lifterMap, out List<PointLoad> pls, out List<DistributedLoad> dls)
        {
            var reactionList = new List<Reaction>();
            foreach (var reaction in rtn.reactions)
            {
                var curLocation = reaction.Location*Length;

                if (lifterMap.ContainsKey(Math.Round(curLocation, 10)) && reaction.DoF == DegreesOfFreedom.YTranslation)
                {
                    var lifterOffsets = lifterMap[Math.Round(curLocation, 10)];
                    var curMagnitude = reaction.Magnitude/lifterOffsets.Count;

                    foreach (var lifterOffset in lifterOffsets)
                    {
                        var newReaction = new Reaction();
                        newReaction.DoF = reaction.DoF;
                        newReaction.Location = lifterOffset;
                        newReaction.Magnitude = curMagnitude;

                        reactionList.Add(newReaction);
                    }
                }
            }

            pls = new List<PointLoad>();
            dls = new List<DistributedLoad>();

            foreach (var pr in reactionList)
            {
                var p = new PointLoad();

                p.Fy = pr.Magnitude;
                p.Location.X = pr.Location/Length;

                pls.Add(p);
            }

            // Distributed loads are passed through as the member's own objects, not rebuilt.
            foreach (var a in Loads)
            {
                if (a.Force is DistributedLoad)
                {
                    var dl = a.Force as DistributedLoad;
                    dls.Add(dl);
                }
            }
        }

        /// <summary>
        /// Raises the property name so that listeners bound to the collection property see element
        /// changes.
        /// </summary>
        private void prestressedReinforcement_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("PrestressedReinforcement");
        }

        private void reinforcement_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("MildReinforcement");
        }

        /// <summary>
        /// Builds a fresh model from inputData and runs the static analysis, with P-delta only when
        /// the second-order setting is PDelta. Compliance must be an ACI318_14; otherwise the
        /// as-cast yields null and the property read throws.
        /// </summary>
        private StaticOutput RunSACModel(InputData inputData, AnalysisStaticLoads Loads)
        {
            var Structure = new AnalysisModel();

            var success = false;

            ThreeD_Frame_Build_AnalysisModel(inputData, ref Structure);

            return ThreeD_Frame_Static_Analysis(inputData, Loads, Structure, false, (Compliance as ACI318_14).SecondOrderEffect == SecondOrderEffects.PDelta, out success);
        }

        /// <summary>
        /// Each expanded combination builds geometry using that combination's T factor and is
        /// analysed in the Deflection composite state. Stresses are then computed in the Service
        /// state. A failure stops the loop with success false and keeps the results of earlier
        /// combinations.
        /// </summary>
        private void RunServiceCombinations(out bool success)
        {
            serviceComboResults = new Dictionary<LoadCombination, AnalysisResult>();
            success = true;
            FullServiceCombinations = GenerateFullCombinations(ServiceCombinations);

            foreach (var combo in FullServiceCombinations.Collection)
            {
                AnalysisResult mems = null;

                var iData = BuildGeometry.BuildStructuralModel_PrismaticMembers(this,
                    combo.GetFactor(ACI318_14_LoadTypes.T));

                var Structure = new AnalysisModel();

                ThreeD_Frame_Build_AnalysisModel(iData, ref Structure);

                SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);

                mems = Compliance.RunWallAnalysis(this, combo, out success);

                if (!success)
                {
                    break;
                }

                foreach (var loadResult in mems)
                {
                    // Attaches losses at each result location before the stresses are calculated.
                    loadResult.PrestressLosses = GetLosses(loadResult.Location);
                }

                if (success)
                {
                    SetPercentComposite(InsulatedWallSection.CompositeStates.Service);
                    CalculateStresses(ref mems);
                    // Add throws if a combination appears twice in the expanded collection.
                    serviceComboResults.Add(combo, mems);
                }
            }
        }

        /// <summary>
        /// Follows the same per-combination pattern as the service run. The analysis runs in the
        /// Deflection state and the compliance check in the Ultimate state. On the first failed
        /// analysis the method returns at once, leaving only the combinations completed so far in
        /// factoredLoadResults.
        /// </summary>
        private void RunStrengthCombinations(out bool success, List<ACI318_14.SolidPMDiagram> pmDiagrams)
        {
            factoredLoadResults = new Dictionary<LoadCombination, AnalysisResult>();
            AnalysisResult rt = null;
            success = true;
            FullLoadCombinations = GenerateFullCombinations(LoadCombinations);

            foreach (var combo in FullLoadCombinations.Collection)
            {
                var iData = BuildGeometry.BuildStructuralModel_PrismaticMembers(this,
                    combo.GetFactor(ACI318_14_LoadTypes.T));

                var Structure = new AnalysisModel();

                ThreeD_Frame_Build_AnalysisModel(iData, ref Structure);

                SetPercentComposite(InsulatedWallSection.CompositeStates.Deflection);

                rt = Compliance.RunWallAnalysis(this, combo, out success);

                var maxMoment = rt.Max(c => c.Forces.Mz.Value)/12000;
                var minMoment = rt.Min(c => c.Forces.Mz.Value)/12000;

                if (!success)
                {
                    return;
                }

                SetPercentComposite(InsulatedWallSection.CompositeStates.Ultimate);

                // Updates rt through ref, in the in-place member state, against the supplied
                // interaction diagrams.
                Compliance.CheckCompliance(CompressionMember.MemberState.Inplace, this, ref rt, pmDiagrams);

                // Tags the result with its combination before storing it.
                rt.SetLoadComination(combo);
                factoredLoadResults.Add(combo, rt);
            }
        }

        /// <summary>
        /// Builds the load-case results first, then runs the service and strength combinations.
        /// </summary>
        private void RunStructuralAnalysis_Superposition(StrucutralMember_AnalysisOptions analysisOptions)
        {
            var LoadCaseResults = GenerateLoadCaseResults(analysisOptions);

            GenerateLoadPattern(analysisOptions);
        }

        /// <summary>
        /// Every combination analysed as a whole: the in-place analysis.
        /// </summary>
        private void RunStructuralAnalysis_FullCombination(StrucutralMember_AnalysisOptions analysisOptions)
        {
            // Hands the whole run to RunAnalysis; its success flag is discarded here.
            bool success;
            RunAnalysis(out success);
        }

        /// <summary>
        /// BuildLoadCaseResults fills the loadCaseResults field, which is returned as it stands.
        /// </summary>
        private Dictionary<Enum, AnalysisResult> GenerateLoadCaseResults(StrucutralMember_AnalysisOptions analysisOptions)
        {
            bool success;
            BuildLoadCaseResults(out success);
            return loadCaseResults;
        }

        /// <summary>
        /// The service and strength combinations that follow the load cases, as in RunAnalysis.
        /// </summary>
        private void GenerateLoadPattern(StrucutralMember_AnalysisOptions analysisOptions)
        {
            bool success;
            // Development lengths are set for the in-place state before any combination is
            // analysed.
            SetDevelopmentLengths(CompressionMember.MemberState.Inplace);
            RunServiceCombinations(out success);
            // The assignment stores the new interaction diagrams in the pmDiagrams field as well
            // as passing them to the strength run.
            if (success)
                RunStrengthCombinations(out success, pmDiagrams = CreateInteractionDiagrams());
        }

        private void sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("Sections");
        }

        private void shearReinforcement_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("ShearReinforcement");
        }

        private void springRestraints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("SpringRestraints");
        }

        /// <summary>
        /// Returns 0 when no essential condition matches, 1 for a single restraint, and 3 when a
        /// restraint for dof below 3 also has the rotation it bends with (Y with Z, Z with Y) restrained at the same
        /// location.
        /// </summary>
        private int SupportCondition(double location, int dof)
        {
            // Locations within one millionth of each other count as the same point.
            var tol = 0.000001;

            foreach (var e in EssentialBCs)
            {
                if ((int)e.DoF == dof && Math.Abs(e.Location.X - location) <= tol)
                {
                    // Pairs dof 0 with 3, dof 1 with 5 and dof 2 with 4. The recursive call passes
                    // a dof of 3 or more, so it never recurses again and returns only 0 or 1. For
                    // example, with dof 1 and dof 5 both restrained at X = 0, the result is 3;
                    // with only dof 1 restrained there, it is 1. The first matching condition
                    // decides.
                    if (dof < 3 && SupportCondition(location, dof == 0 ? 3 : 6 - dof) > 0)
                    {
                        return 3;
                    }

                    return 1;
                }
            }

            return 0;
        }
    }

    public class StrucutralMember_AnalysisOptions
    {
        public bool useSuperposition;
    }
}
