/*
 * Expands a member's base load combinations into the full set it is checked against, applies a
 * chosen combination to the member's own loads, and answers location queries along the member.
 * GenerateFullCombinations reads the load types in Loads to decide which wind, H_Max/H_Min and E
 * variants to spawn. The GenerateLoadCombo overloads factor a deep copy of the loads and split
 * them into point and distributed forces. The remaining methods work on locations that
 * GetAnalysisPoints treats as fractions of the member length from 0 to 1: building the sorted
 * analysis stations, interpolating loss factors, and finding reinforcement inside the section.
 */
using System;
using System.Collections.Generic;
using Renledex.Core;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Connection;
using Renledex.Core.Geometry;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Core.Math;
using Renledex.Utilities;

namespace Renledex.Core.Members
{
    public partial class StructuralMember:StaticEntity
    {

        #region Public Methods

        public LoadCombinationCollection GenerateFullCombinations(LoadCombinationCollection baseCollection)
        {
            var TempCollection = new LoadCombinationCollection();
            List<LoadCombination> CompleteCollection;
            // Set by the scan below and read when building each combination. Ws sets Seismic, Wp
            // sets Wind, and any of W, Ws or Wp sets AnyWind.
            var AnyWind = false;
            var Wind = false;
            var Seismic = false;
            var AbnormalContainmentLoads = false;
            var Earthquake = false;
            foreach (var load in Loads)
            {
                if (load.LoadType.Equals(ACI318_14_LoadTypes.Ws) || load.LoadType.Equals(ACI318_14_LoadTypes.Wp) || load.LoadType.Equals(ACI318_14_LoadTypes.W))
                {
                    AnyWind = true;
                    if (load.LoadType.Equals(ACI318_14_LoadTypes.Ws))
                    {
                        Seismic = true;
                        if (Seismic)
                            continue;
                    }

                    if (load.LoadType.Equals(ACI318_14_LoadTypes.Wp))
                    {
                        Wind = true;
                        if (Wind)
                            continue;
                    }
                }

                if (load.LoadType.Equals(ACI318_14_LoadTypes.H_Max) || load.LoadType.Equals(ACI318_14_LoadTypes.H_Min))
                {
                    AbnormalContainmentLoads = true;
                    if (AbnormalContainmentLoads)
                        continue;
                }

                if (load.LoadType.Equals(ACI318_14_LoadTypes.E))
                    Earthquake = true;
            }

            // Each base combination yields one or two wind variants. Each of those yields one or
            // two H variants, so one base entry can become as many as four.
            foreach (var Combination in baseCollection.Collection)
            {
                LoadCombination Basic = new LoadCombination();
                List<LoadCombination> Moveable = new List<LoadCombination>();
                List<LoadCombination> Spawn = new List<LoadCombination>();

                Basic.SetFactors(Combination);
                if (AnyWind)
                {
                    // When wind loads exist, the default variant moves the W factor onto Wp and
                    // zeroes Ws.
                    Basic.Wp = Basic.W;
                    Basic.Ws = 0;
                }

                LoadCombination Supplementary = null;
                if (AnyWind)
                {
                    // A second variant, with the W factor on Ws and Wp zeroed, is built only when
                    // the combination has a nonzero W.
                    if (Basic.W != 0)
                    {
                        Supplementary = new LoadCombination();
                        Supplementary.SetFactors(Combination);
                        Supplementary.Ws = Supplementary.W;
                        Supplementary.Wp = 0;
                    }
                }

                // With both Ws and Wp loads present, both variants are kept. With only Ws, the Ws
                // variant replaces the default when it exists. In every other case only the
                // default is used, including wind given solely as W.
                if (Seismic && Wind)
                {
                    Spawn.Add(Basic);
                    if (Supplementary != null)
                        Spawn.Add(Supplementary);
                }
                else if (Seismic)
                {
                    if (Supplementary != null)
                        Spawn.Add(Supplementary);
                    else
                        Spawn.Add(Basic);
                }
                else
                {
                    Spawn.Add(Basic);
                }

                foreach (var newCombination in Spawn)
                {
                    LoadCombination UnivComb = new LoadCombination();
                    UnivComb.SetFactors(newCombination);
                    double H_Max = Combination.H_Max;
                    double H_Min = Combination.H_Min;
                    UnivComb.H_Max = H_Max;
                    UnivComb.H_Min = H_Min;

                    Moveable.Add(UnivComb);

                    // A swapped copy is added only if H_Max or H_Min loads exist and the two
                    // factors differ. For example, H_Max 1.6 and H_Min 0.9 produce a second copy
                    // with H_Max 0.9 and H_Min 1.6.
                    if (AbnormalContainmentLoads && H_Max != H_Min)
                    {
                        UnivComb = new LoadCombination();

                        UnivComb.SetFactors(newCombination);
                        UnivComb.H_Max = H_Min;
                        UnivComb.H_Min = H_Max;
                        Moveable.Add(UnivComb);
                    }
                }

                TempCollection.Collection.AddRange(Moveable);
            }

            CompleteCollection = new List<LoadCombination>();
            foreach (var item in TempCollection.Collection)
            {
                // If any E load exists, each combination with a nonzero E factor gets a
                // deep-cloned twin with E negated. For example, 12 combinations, 4 of them with E
                // set, become 16.
                if (Earthquake)
                {
                    if (item.E != 0)
                    {
                        var NewItem = item.DeepClone();
                        NewItem.E = -item.E;
                        CompleteCollection.Add(NewItem);
                    }
                }
            }

            TempCollection.Collection.AddRange(CompleteCollection);
            return TempCollection;
        }

        public void GenerateLoadCombo(LoadCombination lc, out List<PointLoad> PLs, out List<DistributedLoad> DLs)
        {
            // Factoring is applied to a deep clone, so repeated calls with different combinations
            // do not compound on the member's stored loads.
            var tempLoads = loads.DeepClone();
            PLs = new List<PointLoad>();
            DLs = new List<DistributedLoad>();

            lc.FactorLoads(ref tempLoads);

            foreach (var load in tempLoads)
            {
                // Loads whose factored force is zero are skipped. Any force that is not a
                // PointLoad is placed in the distributed list.
                if (load.Force.IsZero())
                    continue;
                if (load.Force is PointLoad)
                    PLs.Add(load.Force as PointLoad);
                else
                    DLs.Add(load.Force as DistributedLoad);
            }
        }

        public void GenerateLoadCombo(StructuralMember Member, LoadCombination lc, out List<PointLoad> PLs, out List<DistributedLoad> DLs, out List<TemperatureGradient> TLs, out double sustainedHorizontal, out double sustainedVertical, out double totHorizontal, out double totVertical)
        {
            // Same factoring and split as the two-list overload, plus running force totals.
            var tempLoads = loads.DeepClone();
            PLs = new List<PointLoad>();
            DLs = new List<DistributedLoad>();
            TLs = new List<TemperatureGradient>();
            sustainedHorizontal = 0;
            sustainedVertical = 0;
            totHorizontal = 0;
            totVertical = 0;

            lc.FactorLoads(ref tempLoads);

            foreach (var load in tempLoads)
            {
                if (load.Force.IsZero())
                    continue;

                if (load.Force is PointLoad)
                    PLs.Add(load.Force as PointLoad);
                else
                    DLs.Add(load.Force as DistributedLoad);

                // Only D, H_Min and H_Max loads count toward the sustained totals. All nonzero
                // loads count toward the full totals.
                if (load.LoadType.Equals(ACI318_14_LoadTypes.D) || load.LoadType.Equals(ACI318_14_LoadTypes.H_Min) || load.LoadType.Equals(ACI318_14_LoadTypes.H_Max))
                {
                    // Only negative Fx is summed as vertical, while any nonzero Fy is summed as
                    // horizontal. For example, Fx of -5 from D and +3 from another load give -5
                    // for both vertical totals.
                    if (load.Force.Fx < 0)
                        sustainedVertical += (load.Force.Fx);
                    if (load.Force.Fy != 0)
                        sustainedHorizontal += (load.Force.Fy);
                }

                if (load.Force.Fx < 0)
                    totVertical += (load.Force.Fx);
                if (load.Force.Fy != 0)
                    totHorizontal += load.Force.Fy;
            }
        }

        public List<double> GetAnalysisPoints()
        {
            // A non-null _AnalysisPoints is returned as is, skipping the whole build below.
            if (_AnalysisPoints != null)
                return _AnalysisPoints;

            var points = new List<double>();

            foreach (var item in Loads)
            {
                if (item.Force is DistributedLoad)
                {
                    var load = (DistributedLoad)item.Force;
                    var x = load.StartLoad.Location.X;
                    AddAnalysisPoint(ref points, x);
                    x = load.EndLoad.Location.X;
                    AddAnalysisPoint(ref points, x);
                }
                else
                {
                    // Every load that is not a DistributedLoad is cast as a PointLoad. A station
                    // is added at the point and another just after it.
                    var x = ((PointLoad)item.Force).Location.X;
                    AddAnalysisPoint(ref points, x);
                    // The offset .125 / Length is a fixed length converted to a fraction. On a
                    // member of length 10 it shifts the station by 0.0125.
                    x += (.125 / Length);
                    AddAnalysisPoint(ref points, x);
                }
            }

            foreach (var item in EssentialBCs)
            {
                var x = item.Location.X;
                AddAnalysisPoint(ref points, x);
                // Essential boundary conditions get a station at the support and one just before
                // it.
                x -= (.125 / Length);
                AddAnalysisPoint(ref points, x);
            }

            foreach (var item in SpringRestraints)
            {
                var x = item.Location.X;
                AddAnalysisPoint(ref points, x);
            }

            foreach (var item in Sections)
            {
                var location = item.Start.X;
                // Section starts, section ends and points just past each end are added only if
                // DuplicatePoint finds no match already in the list.
                if (!DuplicatePoint(points, location))
                    AddAnalysisPoint(ref points, location);

                location = item.End.X;
                if (!DuplicatePoint(points, location))
                    AddAnalysisPoint(ref points, location);

                location += (.125 / Length);
                if (!DuplicatePoint(points, location))
                    AddAnalysisPoint(ref points, location);
            }

            if (mandatoryAnalysisPoints != null)
            {
                foreach (var item in mandatoryAnalysisPoints)
                {
                    AddAnalysisPoint(ref points, item);
                }
            }

            // The uniform grid spans 0 to 1 inclusive. With AnalysisPoints = 11, Delta is 0.1,
            // giving stations 0, 0.1, …, 1.0, and any already present are skipped.
            var Delta = 1 / (AnalysisPoints - 1.00);
            for (int i = 0; i < AnalysisPoints; i++)
            {
                var x = i * Delta;
                if (!DuplicatePoint(points, x))
                    AddAnalysisPoint(ref points, x);
            }

            // Sorting makes the stations ascend, whatever order they were gathered in.
            points.Sort();
            return points;
        }

        public double GetLosses(double loc)
        {
            // Each Losses entry is a pair: location in item[0], factor in item[1]. With no entries
            // the factor is 1.
            if (Losses.IsNullOrEmpty()) return 1;
            foreach (var item in Losses)
            {
                // A stored location within 1e-6 of loc returns its factor directly, without
                // interpolating.
                if (System.Math.Abs(item[0] - loc) < .000001)
                    return item[1];
            }

            double[] NegativeBound = new double[] { double.NegativeInfinity, 0 };
            double[] PositiveBound = new double[] { double.PositiveInfinity, 0 };

            // Finds the entry with the smallest location above loc.
            foreach (var item in Losses)
            {
                if (!(item[0] - loc < PositiveBound[0] - loc))
                    continue;
                if (!(item[0] > loc))
                    continue;

                PositiveBound = item;
            }

            // Finds the entry with the largest location below loc.
            foreach (var item in Losses)
            {
                if ((item[0] - loc) > NegativeBound[0] - loc && item[0] < loc)
                {
                    NegativeBound = item;
                }
            }

            // If loc lies outside the stored locations on either side, the factor falls back to 1
            // rather than extrapolating.
            if (double.IsInfinity(NegativeBound[0]))
                return 1;
            if (double.IsInfinity(PositiveBound[0]))
                return 1;

            // Linear interpolation between the two neighbours. For example, entries [0.2, 0.9] and
            // [0.6, 0.7] give 0.8 at loc 0.4.
            return Interpolation<double>.Interpolate(NegativeBound[0], NegativeBound[1], PositiveBound[0], PositiveBound[1], loc, InterpolationTypes.Linear);
        }

        public void GetPanelBoundaryConditions(InputData inputs, StaticOutput Outputs, out double initDeflection, out double initCurvature)
        {
            // Row 0 of the displacement output supplies the initial deflection from column 1 and
            // the initial curvature from column 5.
            initDeflection = Outputs.Displacement[0, 1];
            initCurvature = Outputs.Displacement[0, 5];
        }

        public List<LocatedObject<T>> GetReinforcementAt<T>(double loc, ReinforcementList<T> rein, BaseSection section = null) where T : Core.Interfaces.IInteroperable<T>
        {
            // If no section is given, the one at loc is looked up. If there is still no section,
            // an empty list is returned.
            if (section == null)
                section = GetSection(loc);
            var Locations = new List<LocatedObject<T>>();
            if (section == null)
                return Locations;

            var Polygon = section.GetPolygon();

            foreach (var item in rein.GetReinforcement(loc))
            {
                Point3D newPoint;
                // Items whose centroid cannot be resolved at loc are skipped.
                if (!item.GetCentroid(loc, out newPoint))
                    continue;

                // The 3D centroid is projected onto the section plane, with Z as the 2D X and Y as
                // the 2D Y. Bars outside the section polygon are left out.
                var tempPoint = new Point2D(newPoint.Z, newPoint.Y);

                if (!Polygon.ContainsPoint(tempPoint))
                    continue;

                var NewLocatedObject = new LocatedObject<T>();
                NewLocatedObject.X = tempPoint.X;
                NewLocatedObject.Y = tempPoint.Y;
                NewLocatedObject.Object = item.Reinforcement;

                Locations.Add(NewLocatedObject);
            }

            return Locations;
        }

        #endregion Public Methods
    }
}
