/*
 * Provides the analysis side of a structural member: reinforcement cover and spacing queries,
 * self-weight loads built from the section regions, force and moment sums at a location, and the
 * drivers that run the analysis. RunAnalysis runs load cases, development lengths, service
 * combinations, interaction diagrams and strength combinations in that order, and it stops as soon
 * as a step reports failure. The diagrams are stored in the pmDiagrams field and passed to the
 * strength run. RunSACModel builds load arrays from deep copies of the loads and runs the 3D frame
 * solver. It then passes the caller's point-load list by reference to the reaction step and builds
 * the result.
 */
using static Renledex.Core.Members.ACI318_14;
using Renledex.Analysis.SAC2;
using Renledex.Analysis.SAC2.Results;
using Renledex.Analysis.SAC2.Preprocessing;
using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using Renledex.Utilities.RangeValidation;
using System;
using System.Collections.Generic;
using System.Linq;
using static Renledex.Analysis.SAC2.Methods.Structural;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class StructuralMember : StaticEntity
    {
        /// <summary>
        /// Returns 2 when there is no section or polygon at sectionLoc, or when the bar lies
        /// outside the region. Otherwise it returns the smallest perpendicular distance from the
        /// bar to the line through each edge of every polygon that contains the bar, capped at 100.
        /// </summary>
        public double GetReinforcementCover(double sectionLoc, Point2D bar)
        {
            BaseSection sec = GetSection(sectionLoc);
            MultiPolygon region = null;
            if (sec != null)
            {
                region = sec.GetPolygon();
            }
            if (region == null)
            {
                return 2;
            }
            if (!region.ContainsPoint(bar))
            {
                return 2;
            }
            // The starting value of 100 is the result when no edge is closer.
            double cover = 100;
            foreach (Polygon polygonal in region.Polygons)
            {
                if (polygonal.ContainsPoint(bar))
                {
                    List<LineSegment2D> lines = polygonal.GetLines();
                    foreach (LineSegment2D line in lines)
                    {
                        Point2D start = line.Start;
                        Point2D end = line.End;
                        // This is the point-to-line distance for the infinite line through the
                        // edge, not the segment. For example, the edge (0,0)-(10,0) and the bar
                        // (3,2) give a numerator of |-20| = 20 and a denominator of 10, so the
                        // distance is 2.
                        double numerator = Math.Abs((end.Y - start.Y) * bar.X - (end.X - start.X) * bar.Y + end.X * start.Y - end.Y * start.X);
                        double denominator = Math.Sqrt((end.Y - start.Y) * (end.Y - start.Y) + (end.X - start.X) * (end.X - start.X));
                        double distance = numerator / denominator;
                        cover = Math.Min(cover, distance);
                    }
                }
            }
            return cover;
        }

        /// <summary>
        /// Returns the smallest 3D distance from the bar to the centroid of any mild or prestressed
        /// bar at loc, or 1000 if there is none. For example, bar (0,0,0) and a neighbour at
        /// (3,4,0) give a spacing of 5.
        /// </summary>
        public double GetReinforcementSpacing(Point3D bar, double loc)
        {
            double distance;
            List<LocatedReinforcement<BaseMildReinforcement>> mildBars = this.MildReinforcement.GetReinforcement(loc);
            List<LocatedReinforcement<BasePrestressedReinforcement>> prestressedBars = this.PrestressedReinforcement.GetReinforcement(loc);
            double spacing = 1000;
            foreach (LocatedReinforcement<BaseMildReinforcement> mildBar in mildBars)
            {
                Point3D centroid;
                // Bars that report no centroid at this location are ignored.
                if (!mildBar.GetCentroid(loc, out centroid))
                {
                    continue;
                }
                // An exact coordinate match is treated as the bar itself and skipped, so a
                // duplicate bar at the same point is skipped too.
                if ((Vector)centroid == (Vector)bar)
                {
                    continue;
                }
                double dx2 = (centroid.X - bar.X) * (centroid.X - bar.X);
                double dy2 = (centroid.Y - bar.Y) * (centroid.Y - bar.Y);
                double dz2 = (centroid.Z - bar.Z) * (centroid.Z - bar.Z);
                distance = Math.Sqrt((dx2 + dy2) + dz2);
                spacing = Math.Min(spacing, distance);
            }
            foreach (LocatedReinforcement<BasePrestressedReinforcement> prestressedBar in prestressedBars)
            {
                Point3D centroid;
                if (!prestressedBar.GetCentroid(loc, out centroid))
                {
                    continue;
                }
                if ((Vector)centroid == (Vector)bar)
                {
                    continue;
                }
                double dx2 = (centroid.X - bar.X) * (centroid.X - bar.X);
                double dy2 = (centroid.Y - bar.Y) * (centroid.Y - bar.Y);
                double dz2 = (centroid.Z - bar.Z) * (centroid.Z - bar.Z);
                distance = Math.Sqrt((dx2 + dy2) + dz2);
                spacing = Math.Min(spacing, distance);
            }
            return spacing;
        }

        /// <summary>
        /// Returns the iEnd section of the region covering loc, or null when no region covers it,
        /// so callers such as GetReinforcementCover see only that end's shape.
        /// </summary>
        public BaseSection GetSection(double loc)
        {
            Region<BaseSection> region = this.Sections.GetRegion(loc);
            if (region != null)
            {
                return region.iEnd;
            }
            return null;
        }

        /// <summary>
        /// Builds one linearly varying load per section region, with transverse Fy at each end
        /// equal to minus area times unit weight over 1728. For example, area 100 and unit weight
        /// 150 give Fy = -8.68. Only the X of each end location is set.
        /// </summary>
        public List<DistributedLoad> GetSelfWeightForLifting()
        {
            List<DistributedLoad> liftingLoads = new List<DistributedLoad>();
            foreach (Region<BaseSection> region in this.Sections)
            {
                double startWeight = region.iEnd.GetPolygon().Area() * region.iEnd.Material.UnitWeight / 1728;
                double endWeight = region.jEnd.GetPolygon().Area() * region.jEnd.Material.UnitWeight / 1728;
                DistributedLoad load = new DistributedLoad();
                load.StartLoad.Location.X = region.Start.X;
                load.StartLoad.Fy = -startWeight;
                load.EndLoad.Location.X = region.End.X;
                load.EndLoad.Fy = -endWeight;
                liftingLoads.Add(load);
            }
            return liftingLoads;
        }

        /// <summary>
        /// Sums the forces and moments at loc from the loads at or before it and returns them as
        /// {fx, fy, fz, mx, my, mz}. Null lists are skipped.
        /// </summary>
        public double[] IntermediateResultsAtLocation(double loc, List<PointLoad> pls, List<DistributedLoad> dls, List<PointLoad> appliedMoments, InputData inputData, DesignParameters previousForce)
        {
            double fx = 0.0;
            double fy = 0.0;
            double fz = 0.0;
            double mx = 0.0;
            double my = 0.0;
            double mz = 0.0;
            if (pls != null)
            {
                foreach (PointLoad load in pls)
                {
                    PointLoad cont = null;
                    // Loads to the right of loc are skipped, and cont becomes the load object
                    // itself.
                    if (!this.PointLoadContributionShear(load, loc, ref cont))
                    {
                        continue;
                    }
                    fx += cont.Fx;
                    fy += cont.Fy;
                    fz += cont.Fz;
                    mx += cont.Mx;
                    my += cont.My;
                    mz += cont.Mz;
                    // Transverse forces add a lever-arm moment, with the offset scaled by Length.
                    // For example, Fy = -2 at 0.25, loc 0.75 and Length 20 add -20 to mz.
                    mz += cont.Fy * (loc - load.Location.X) * this.Length;
                    my += cont.Fz * (loc - load.Location.X) * this.Length;
                }
            }
            if (dls != null)
            {
                foreach (DistributedLoad load in dls)
                {
                    PointLoad cont = null;
                    // Distributed loads add their forces and only the Mz of the contribution the
                    // helper returns.
                    if (!this.DistributedLoadContributionShear(load, loc, ref cont))
                    {
                        continue;
                    }
                    fx += cont.Fx;
                    fy += cont.Fy;
                    fz += cont.Fz;
                    mz += cont.Mz;
                }
            }
            if (appliedMoments != null)
            {
                foreach (PointLoad moment in appliedMoments)
                {
                    // Applied moments count only within 1e-10 of loc, and their Fx, Fy and Fz
                    // fields go to mx, my and mz.
                    if (!((moment.Location.X - loc).Abs() < 1E-10))
                    {
                        continue;
                    }
                    mx += moment.Fx;
                    my += moment.Fy;
                    mz += moment.Fz;
                }
            }
            return new double[] { fx, fy, fz, mx, my, mz };
        }

        /// <summary>
        /// Sets the composite percentage only on regions whose iEnd type is exactly
        /// InsulatedWallSection, so subclasses and jEnd are not changed. Section properties are
        /// recomputed right after each change so they reflect the new value.
        /// </summary>
        public void OverridePercentComposite(double composite)
        {
            foreach (Region<BaseSection> region in this.Sections)
            {
                if (region.iEnd.GetType() == typeof(InsulatedWallSection))
                {
                    ((InsulatedWallSection)region.iEnd).PercentComposite = composite;
                    region.iEnd.UpdateSectionProperties();
                }
            }
        }

        public bool PointLoadContributionShear(PointLoad load, double loc, ref PointLoad cont)
        {
            // A load exactly at loc counts, because only a strictly smaller loc returns false.
            if (loc < load.Location.X)
            {
                return false;
            }
            cont = load;
            return true;
        }

        public void RunAnalysis(out bool success)
        {
            // Each stage reports through success, and the later stages are skipped once it is
            // false, so success always reflects the first failure.
            this.BuildLoadCaseResults(out success);
            if (success == false)
            {
                return;
            }
            // Development lengths for the in-place state are set before the combination runs that
            // follow.
            this.SetDevelopmentLengths(CompressionMember.MemberState.Inplace);
            this.RunServiceCombinations(out success);
            if (success == false)
            {
                return;
            }
            // The diagrams are kept on the member as well as being passed into the strength run.
            this.pmDiagrams = this.CreateInteractionDiagrams();
            this.RunStrengthCombinations(out success, this.pmDiagrams);
        }

        public AnalysisResult RunSACModel(InputData inputData, List<PointLoad> PLs, List<DistributedLoad> DLs, List<TemperatureGradient> tempGradients, AnalysisModel model, out bool success)
        {
            // The loads are deep-copied before the arrays are built, so the builder does not work
            // on the caller's lists.
            AnalysisStaticLoads loads = BuildLoads.BuildLoadingArrays(this, inputData, PLs.DeepClone(), DLs.DeepClone(), tempGradients.DeepClone(), null);
            // The P-Delta flag comes from the member's compliance, read as ACI318_14.
            StaticOutput staticOutput = Renledex.Analysis.SAC2.Methods.Structural.ThreeD_Frame_Static_Analysis(inputData, loads, model, false, (this.Compliance as ACI318_14).SecondOrderEffect == SecondOrderEffects.PDelta, out success);
            if (!success)
            {
                return null;
            }
            // Reactions are added only after a successful solve, and PLs is passed by reference so
            // the caller's list reference can be updated.
            this.AddReactionsAsLoads(ref PLs, staticOutput, inputData, this.Length);
            this.AddReactionsAsMoments(staticOutput, inputData);
            List<StructuralMember> members = new List<StructuralMember>()
            {
                this
            };
            double initialDeflection;
            double initialCurvature;
            this.GetPanelBoundaryConditions(inputData, staticOutput, out initialDeflection, out initialCurvature);
            // The result is built for a list holding only this member, at index 0, and then gets
            // this member's reactions.
            AnalysisResult analysisResult = this.GenerateAnalysisResult(members, 0, inputData, staticOutput);
            analysisResult.SetReactions(this, staticOutput, inputData);
            return analysisResult;
        }

        public void RunStructuralAnalysis(StrucutralMember_AnalysisOptions analysisOptions)
        {
            // The superposition or full-combination path is chosen by a single flag.
            if (analysisOptions.useSuperposition)
            {
                this.RunStructuralAnalysis_Superposition(analysisOptions);
            }
            else
            {
                this.RunStructuralAnalysis_FullCombination(analysisOptions);
            }
        }

        /// <summary>
        /// Builds one dead-load (D) item per section region, with axial Fx at each end equal to
        /// minus area times unit weight over 1728. Unlike the lifting loads, each end location is
        /// copied in full.
        /// </summary>
        public List<AppliedLoad> SelfWeight()
        {
            List<AppliedLoad> selfWeight = new List<AppliedLoad>();
            foreach (Region<BaseSection> region in this.Sections)
            {
                DistributedLoad load = new DistributedLoad();
                load.StartLoad.Location = region.Start.Copy();
                load.StartLoad.Fx = -region.iEnd.GetPolygon().Area() * region.iEnd.Material.UnitWeight / 1728;
                load.EndLoad.Location = region.End.Copy();
                load.EndLoad.Fx = -region.jEnd.GetPolygon().Area() * region.jEnd.Material.UnitWeight / 1728;
                AppliedLoad item = new AppliedLoad();
                item.Force = load;
                item.LoadType = ACI318_14_LoadTypes.D;
                selfWeight.Add(item);
            }
            return selfWeight;
        }
    }
}
