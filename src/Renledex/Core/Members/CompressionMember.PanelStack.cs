/*
 * Runs a stacked-panel frame analysis, keeps the concrete moduli in step with strength and unit
 * weight, restores defaults after deserialization, finds support positions within a height range,
 * and spreads distributed loads over several members. RunPanelStackAnalysis builds and merges one
 * model per member in StructuralSystem.Connectivity. It analyses one unit case per load type to
 * get the forces at the top of the current member, then builds envelopes over the full factored
 * combinations. Finally it writes those top forces and base restraints back onto StructuralMember.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Renledex.Analysis.SAC2.Postprocessing;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Material;
using Renledex.Core.Structure;
using static Renledex.Analysis.SAC2.Methods.Structural;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        #region Methods

        /// <summary>
        /// Returns support positions inside the range [globalStart, globalEnd], measured from
        /// globalStart and sorted ascending. Restraint X values are multiplied by 12 to put them in
        /// the units of the range. For example, with a range of 120 to 240 and a restraint at X =
        /// 15, x is 180 and 60 is returned.
        /// </summary>
        internal List<double> GetSupportLocations(double globalStart, double globalEnd)
        {
            var returnVar = new List<double>();

            // A fixed or pinned foundation always adds a support at 0, whatever globalStart is.
            switch (FoundationConnection)
            {
                case RestraintTypes.Fixed:
                case RestraintTypes.Pinned:
                    returnVar.Add(0d);
                    break;
            }

            foreach (var restraint in Restraints)
            {
                var x = restraint.Location.X*12d;

                // Both ends are inclusive, so a restraint exactly at globalStart gives a relative
                // position of 0.
                if (globalEnd - x >= 0 && x - globalStart >= 0)
                    returnVar.AddUnique(x - globalStart);
            }

            // Sorting is needed because the foundation value comes first and restraints follow in
            // collection order.
            returnVar.Sort();

            return returnVar;
        }

        /// <summary>
        /// Runs after deserialization: it rebuilds the reinforcement sets, replaces null
        /// combination collections with empty ones and sets ACI318_14 as the compliance when none
        /// was stored.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            CreateStrandReinforcement();
            CreateMildReinforcement();
            CreateMeshReinforcement();
            if (StrengthCombinations == null)
                StrengthCombinations = new LoadCombinationCollection();
            if (ServiceCombinations == null)
                ServiceCombinations = new LoadCombinationCollection();
            if (Compliance == null)
                Compliance = new ACI318_14();
        }

        /// <summary>
        /// Needs at least one entry in Connectivity, because index 0 is read unconditionally. Every
        /// load case reuses the same merged geometry and analysis model. It rebuilds
        /// PanelStackAdditionalTopLoads and PanelStackResults, and adds loads and restraints to
        /// StructuralMember.
        /// </summary>
        internal void RunPanelStackAnalysis()
        {
            var allInputData = new InputData[StructuralSystem.Connectivity.Count];
            var combinedInputData = new InputData[StructuralSystem.Connectivity.Count];

            // The first member's model stands alone. combinedInputData[a] keeps the merged model
            // through member a, so its last node index is used later to locate the top of member
            // a.
            allInputData[0] = BuildGeometry.BuildStructuralModel(StructuralSystem.Connectivity[0].member,
                StructuralSystem.Connectivity[0].start.X, false, 1d);
            var combinedData = allInputData[0];
            combinedInputData[0] = allInputData[0];
            for (var a = 1; a < StructuralSystem.Connectivity.Count; a++)
            {
                allInputData[a] = BuildGeometry.BuildStructuralModel(StructuralSystem.Connectivity[a].member,
                    StructuralSystem.Connectivity[a].start.X, false, 1d);
                // Members are merged one at a time, with a pinned joint between panels when
                // PanelToPanelConnection is Pinned.
                combinedData = CombineGeometry.CombineSACinputData(combinedData, allInputData[a],
                    PanelToPanelConnection == RestraintTypes.Pinned);
                combinedInputData[a] = combinedData;
            }

            var analysisModel = new AnalysisModel();
            // Built once from the fully merged geometry and passed to every static analysis below.
            ThreeD_Frame_Build_AnalysisModel(combinedData, ref analysisModel);

            // One unit analysis runs for each load type that the compliance object defines.
            var loadTypes = Enum.GetValues(Compliance.GetLoadTypes);

            PanelStackAdditionalTopLoads = new Dictionary<Enum, double[]>();
            foreach (Enum loadType in loadTypes)
            {
                var unitLoad = new LoadCombination();
                // Only this load type gets a factor, and that factor is 1, so the results are its
                // unfactored effect alone.
                unitLoad.SetFactor(loadType, 1d);
                StructuralSystem.Connectivity[0].member.GenerateLoadCombo(unitLoad, out var pointLoads,
                    out var distributedLoads);
                var loadingData = BuildLoads.BuildLoadingArrays(StructuralSystem.Connectivity[0].member, allInputData[0],
                    pointLoads, distributedLoads, null, null);

                for (var c = 1; c < StructuralSystem.Connectivity.Count; c++)
                {
                    StructuralSystem.Connectivity[c].member.GenerateLoadCombo(unitLoad, out pointLoads,
                        out distributedLoads);
                    var newLoad = BuildLoads.BuildLoadingArrays(StructuralSystem.Connectivity[c].member, allInputData[c],
                        pointLoads, distributedLoads, null, null);
                    // Passing the merged model through member c lets each member's loads line up
                    // with the nodes of the growing combined model.
                    loadingData = CombineLoads.CombineSACloadData(loadingData, newLoad, combinedInputData[c]);
                }

                var statics = ThreeD_Frame_Static_Analysis(combinedData, loadingData, analysisModel,
                    false, false, out var converged);

                // Fx, Fy and Mz at the chosen node come from force components 0 and 1 and moment
                // component 2.
                var supportForces = NodalResults.Force(statics, 0);
                var supportForcesZ = NodalResults.Force(statics, 1);
                var supportMoments = NodalResults.Moment(statics, 2);

                // If the current member is not found in Connectivity, nodeIdx stays 0.
                var nodeIdx = 0;
                for (var c = 0; c < StructuralSystem.Connectivity.Count; c++)
                    if (StructuralSystem.Connectivity[c].member == StructuralMember)
                    {
                        nodeIdx = combinedInputData[c].XYZ.GetLength(0) - 1;
                        break;
                    }

                // With a single member, nothing is stored, so the dictionary stays empty and the
                // later load-transfer loop adds nothing.
                if (StructuralSystem.Connectivity.Count > 1)
                {
                    var newItem = new PointLoad
                    {
                        Fx = supportForces[nodeIdx],
                        Fy = supportForcesZ[nodeIdx],
                        Mz = supportMoments[nodeIdx]
                    };
                    // Array order is Fx, Fy, Fz, Mx, My, Mz. Fz, Mx and My keep whatever PointLoad
                    // sets by default.
                    var load = new[] {newItem.Fx, newItem.Fy, newItem.Fz, newItem.Mx, newItem.My, newItem.Mz};

                    PanelStackAdditionalTopLoads.Add(loadType, load);
                }
            }

            // Sets D, E, H_Max, L, T and W to 1 as the seed that GenerateFullCombinations expands
            // into the factored set to be enveloped.
            var combo = new LoadCombination
            {
                D = 1d,
                E = 1d,
                H_Max = 1d,
                L = 1d,
                T = 1d,
                W = 1d
            };
            var combinations = new LoadCombinationCollection();
            combinations.Collection.Add(combo);
            var fullCombinations = GenerateFullCombinations(combinations);

            // Rows 0 to 5 hold the shear, moment and displacement envelopes for each node. Row 6
            // holds each node's X coordinate.
            PanelStackResults = new double[7][];
            for (var r = 0; r < 7; r++)
                PanelStackResults[r] = new double[combinedData.XYZ.GetLength(0)];

            // Max rows start at negative infinity and min rows at positive infinity, so the first
            // combination replaces them. A node beyond diagramCount keeps these seeds.
            for (var c = 0; c < combinedData.XYZ.GetLength(0); c++)
            {
                PanelStackResults[0][c] = double.NegativeInfinity;
                PanelStackResults[1][c] = double.PositiveInfinity;
                PanelStackResults[2][c] = double.NegativeInfinity;
                PanelStackResults[3][c] = double.PositiveInfinity;
                PanelStackResults[4][c] = double.NegativeInfinity;
                PanelStackResults[5][c] = double.PositiveInfinity;
                PanelStackResults[6][c] = combinedData.XYZ[c, 0];
            }

            // Each factored combination is analysed in full, and the results fold into the running
            // envelopes.
            foreach (var factoredLoad in fullCombinations.Collection)
            {
                StructuralSystem.Connectivity[0].member.GenerateLoadCombo(factoredLoad, out var pointLoads,
                    out var distributedLoads);
                var loadingData = BuildLoads.BuildLoadingArrays(StructuralSystem.Connectivity[0].member, allInputData[0],
                    pointLoads, distributedLoads, null, null);

                for (var c = 1; c < StructuralSystem.Connectivity.Count; c++)
                {
                    StructuralSystem.Connectivity[c].member.GenerateLoadCombo(factoredLoad, out pointLoads,
                        out distributedLoads);
                    var newLoad = BuildLoads.BuildLoadingArrays(StructuralSystem.Connectivity[c].member, allInputData[c],
                        pointLoads, distributedLoads, null, null);
                    loadingData = CombineLoads.CombineSACloadData(loadingData, newLoad, combinedInputData[c]);
                }

                var statics = ThreeD_Frame_Static_Analysis(combinedData, loadingData, analysisModel,
                    false, false, out var converged);

                var shearDiagram = NodalResults.Force(statics, 1);
                var towardsCenterMomentDiagram = NodalResults.Moment(statics, 2);
                // Out-of-plane displacements are taken in direction 1, relative to XYZ_Datum.
                var displacementsOutOfPlane = NodalResults.Displacements(statics, 1, combinedData.XYZ_Datum);
                var diagramCount = shearDiagram.Count();
                for (var c = 0; c < diagramCount; c++)
                {
                    // For example, if one combination gives shear 3 at a node and another gives
                    // -2, Vmax ends at 3 and Vmin at -2.
                    PanelStackResults[0][c] = Math.Max(PanelStackResults[0][c], shearDiagram[c]); // Vmax
                    PanelStackResults[1][c] = Math.Min(PanelStackResults[1][c], shearDiagram[c]); // Vmin
                    PanelStackResults[2][c] = Math.Max(PanelStackResults[2][c], towardsCenterMomentDiagram[c]); // Mmax
                    PanelStackResults[3][c] = Math.Min(PanelStackResults[3][c], towardsCenterMomentDiagram[c]); // Mmin
                    PanelStackResults[4][c] =
                        Math.Max(PanelStackResults[4][c], displacementsOutOfPlane[c]); // deltamax
                    PanelStackResults[5][c] =
                        Math.Min(PanelStackResults[5][c], displacementsOutOfPlane[c]); // deltamin
                }
            }

            // Each stored load type's top forces are applied to the current member at Location X =
            // 1, with the signs of Fy and Fz reversed.
            for (var c = 0; c < StructuralSystem.Connectivity.Count; c++)
                if (StructuralSystem.Connectivity[c].member == StructuralMember)
                    foreach (var pair in PanelStackAdditionalTopLoads)
                    {
                        var load = new PointLoad
                        {
                            Fx = pair.Value[0],
                            Fy = -pair.Value[1],
                            Fz = -pair.Value[2],
                            Mx = pair.Value[3],
                            My = pair.Value[4],
                            Mz = pair.Value[5],
                            Location = new Point3D
                            {
                                X = 1d,
                                Y = 0d,
                                Z = 0d
                            }
                        };
                        // All-zero loads are skipped, so load types with no effect add no entries.
                        if (!load.IsZero())
                        {
                            var lc = new AppliedLoad
                            {
                                Force = load,
                                LoadType = pair.Key
                            };
                            StructuralMember.Loads.Add(lc);
                        }
                    }

            // indexOfCurrentMember stays -1 when the member is not in Connectivity.
            var indexOfCurrentMember = -1;
            var indexCount = 0;
            foreach (var connection in StructuralSystem.Connectivity)
                if (connection.member == StructuralMember)
                {
                    indexOfCurrentMember = indexCount;
                    break;
                }
                else
                {
                    indexCount++;
                }

            // Any member other than the first, including one that was not found, gets five
            // zero-displacement restraints at X = 0. These cover translation in X, Y and Z and
            // rotation about X and Y. Rotation about Z stays free.
            if (indexOfCurrentMember != 0)
            {
                var restraint = new EssentialBC();
                restraint.Location.X = 0d;
                restraint.DoF = DegreesOfFreedom.XTranslation;
                restraint.Displacement = 0d;
                StructuralMember.EssentialBCs.Add(restraint);
                restraint = new EssentialBC();
                restraint.Location.X = 0d;
                restraint.DoF = DegreesOfFreedom.XRotation;
                restraint.Displacement = 0d;
                StructuralMember.EssentialBCs.Add(restraint);
                restraint = new EssentialBC();
                restraint.Location.X = 0d;
                restraint.DoF = DegreesOfFreedom.YTranslation;
                restraint.Displacement = 0d;
                StructuralMember.EssentialBCs.Add(restraint);
                restraint = new EssentialBC();
                restraint.Location.X = 0d;
                restraint.DoF = DegreesOfFreedom.YRotation;
                restraint.Displacement = 0d;
                StructuralMember.EssentialBCs.Add(restraint);
                restraint = new EssentialBC();
                restraint.Location.X = 0d;
                restraint.DoF = DegreesOfFreedom.ZTranslation;
                restraint.Displacement = 0d;
                StructuralMember.EssentialBCs.Add(restraint);
            }
        }

        #endregion Methods

        /// <summary>
        /// Yields Left and then Right, in that fixed order.
        /// </summary>
        private static IEnumerable<ExtFaceSide> GetExtFaceValues()
        {
            yield return ExtFaceSide.Left;
            yield return ExtFaceSide.Right;
        }

        /// <summary>
        /// Yields Exterior and then Interior, in that fixed order.
        /// </summary>
        private static IEnumerable<SideLocation> GetSideLocations()
        {
            yield return SideLocation.Exterior;
            yield return SideLocation.Interior;
        }

        /// <summary>
        /// Forwards each concrete change with a "ConcreteData." prefix and then recomputes the
        /// dependent moduli.
        /// </summary>
        private void _ConcreteData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = $"ConcreteData.{e.PropertyName}";

            NotifyPropertyChanged(propertyName);

            // For unit weights from 90 to 160 inclusive, the modulus is w^1.5 × 33 × √Fc;
            // otherwise it is 57000 × √Fc. Either value is rounded to the nearest 1000, with
            // Math.Round sending midpoints to even. For example, w = 150 and Fc = 5000 give about
            // 4,286,800, stored as 4,287,000.
            if (e.PropertyName == nameof(ConcreteData.Fc) || e.PropertyName == nameof(ConcreteData.UnitWeight))
            {
                if (ConcreteData.UnitWeight >= 90d)
                    if (ConcreteData.UnitWeight <= 160d)
                        ConcreteData.ElasticModulus =
                            Math.Round(Math.Pow(ConcreteData.UnitWeight, 1.5) * 33d * Math.Sqrt(ConcreteData.Fc) /
                                       1000d) * 1000d;
                    else
                        ConcreteData.ElasticModulus =
                            Math.Round(57000d * Math.Sqrt(ConcreteData.Fc) / 1000d) * 1000d;
                else
                    ConcreteData.ElasticModulus =
                        Math.Round(57000d * Math.Sqrt(ConcreteData.Fc) / 1000d) * 1000d;
            }

            // Eci follows the same rule as ElasticModulus but uses Fci. It is recomputed when Fci
            // or UnitWeight changes.
            if (e.PropertyName == nameof(ConcreteData.Fci) || e.PropertyName == nameof(ConcreteData.UnitWeight))
                if (ConcreteData.UnitWeight >= 90d)
                    if (ConcreteData.UnitWeight <= 160d)
                        ConcreteData.Eci = Math.Round(Math.Pow(ConcreteData.UnitWeight, 1.5) * 33d *
                                                      Math.Sqrt(ConcreteData.Fci) / 1000d) * 1000d;
                    else
                        ConcreteData.Eci = Math.Round(57000d * Math.Sqrt(ConcreteData.Fci) / 1000d) * 1000d;
                else
                    ConcreteData.Eci = Math.Round(57000d * Math.Sqrt(ConcreteData.Fci) / 1000d) * 1000d;

            // The segment's modulus is copied only when ElasticModulus itself is reported as
            // changed.
            if (e.PropertyName == nameof(ConcreteData.ElasticModulus))
                Segment.ElasticModulus = ConcreteData.ElasticModulus;
        }

        /// <summary>
        /// MapLoads returns which members the load covers, with start and end fractions along each
        /// one. Each fraction is converted to a fraction of totalHeight so the load's profile can
        /// be sampled. The extracted loads are then stored back at member-relative positions.
        /// </summary>
        private void AddDistributedLoadEntityToMembers(DistributedLoadEntity item, List<StructuralMember> members,
            double totalHeight, ACI318_14_LoadTypes loadType)
        {
            item.MapLoads(members, totalHeight, out var mappedMembers, out var startRel, out var endRel);

            for (var i = 0; i < mappedMembers.Count; i++)
            {
                // Sums the lengths of the members that come before the mapped one in the members
                // list. If the mapped member is not in the list, every length is summed.
                var lengthBeforeMember = 0d;
                foreach (var mappedMember in members)
                    if (mappedMembers[i] == mappedMember)
                        break;
                    else
                        lengthBeforeMember = lengthBeforeMember + mappedMember.Length;

                // For example, with member lengths 10 and 12, a total height of 22, and the second
                // member mapped from 0 to 0.5, the start is 10/22 and the end is 16/22.
                var startRelToSlumpedDoc = (lengthBeforeMember + startRel[i] * mappedMembers[i].Length) / totalHeight;
                var endRelToSlumpedDoc = (lengthBeforeMember + endRel[i] * mappedMembers[i].Length) / totalHeight;

                foreach (var distributedLoad in item.ExtractAppliedLoads(startRelToSlumpedDoc, endRelToSlumpedDoc,
                    totalHeight))
                {
                    (distributedLoad.Force as DistributedLoad).StartLoad.Location.X = startRel[i];
                    (distributedLoad.Force as DistributedLoad).EndLoad.Location.X = endRel[i];
                    // The caller's load type replaces whatever type the extracted load carried.
                    distributedLoad.LoadType = loadType;
                    mappedMembers[i].Loads.Add(distributedLoad);
                }
            }
        }
    }
}
