/*
 * Computes a compression member's buckling capacity over part of its height, builds its 3D solid
 * model, assembles its analysis model from segments, and turns the extra dead load into a
 * distributed load. The solid model starts from a full panel box. The insulation, voids, holes and
 * reveals are then cut from every current solid in turn. CreateStructuralSystem replaces
 * StructuralSystem. GetAdditionalWeight then reads StructuralSystem.Connectivity, so it needs a
 * built system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Force;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Structure;
using Renledex.Core.Voids;
using Renledex.Utilities;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot;
using devDept.Geometry;

namespace Renledex.Core.Members {
    using Math = System.Math;
    /// <summary>
    ///     Entity file that stores compression member data.
    /// </summary>
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite {
        /// <summary>
        /// Returns an Euler buckling load for the height span xStart to xEnd with effective length
        /// factor k. Height * 12.0 is the member length in xStart's units.
        /// </summary>
        internal double ComputeBucklingLoadInRegion(double xStart, double xEnd, double k) {
            var length = xEnd - xStart;
            // A zero-length span returns 0 before netE divides by length.
            if (length == 0) return 0;
            var totalEI = 0.0;
            // The sections are indexed by position as a fraction of the member length, so both
            // ends are divided by that length first.
            var sections = StructuralMember.Sections.Subregion(xStart / (Height * 12.0), xEnd / (Height * 12.0));
            foreach (var section in sections) {
                // Each subregion uses its end-section Izz. Weighting it by the subregion length
                // and dividing by the span later gives a length-weighted average.
                var EI = section.iEnd.Izz;
                var regionLength = (section.End.X - section.Start.X) * Height * 12.0;
                totalEI += EI * regionLength;
            }
            var netE = totalEI / length;
            var LF = new LoadCombination(1);
            // Load combination 1 is built only to get the peak moment and axial load for the ratio
            // below.
            StructuralMember.GenerateLoadCombo(StructuralMember, LF, out var pointLoads, out var distributedLoads, out var temperatureGradients, out var minMoment, out var maxMoment, out var maxShear, out var maxAxialLoad);
            // For finite values the moment-to-axial ratio is kept between 0 and 1, so the
            // stiffness below is cut by at most half.
            var ratio = Math.Min(1, Math.Max(0, maxMoment / maxAxialLoad));
            // Example: E 4000, netE 1000, ratio 0.5 gives 0.75 × 4000 × 1000 / 1.5 = 2,000,000.
            var avgEI = 0.75 * ConcreteData.ElasticModulus * netE / (1 + ratio);
            // Continuing the example with k 1 and length 120: π² × 2,000,000 / 14,400 ≈ 1370.8.
            var PCR = (Math.PI * Math.PI) * avgEI / Math.Pow(k * length, 2.0);
            return Math.Max(0, PCR);
        }

        /// <summary>
        /// Returns the panel as solids with X across the width, Y through the thickness and Z up
        /// the height. Each cut replaces a solid with the pieces left over, and the pieces keep its
        /// layer.
        /// </summary>
        internal EntityList CreateSolidModel() {
            var theseSolids = new EntityList();
            var thisStructural = this;
            var thisWidth = thisStructural.PanelWidth * 12.0;
            var thisDepth = thisStructural.PanelThickness;
            var totalHeight = thisStructural.Height * 12.0;
            theseSolids = new EntityList();
            theseSolids.Add(Solid.CreateBox(thisWidth, thisDepth, totalHeight));
            // Multi-wythe panels get an insulation cavity. It starts at the exterior wythe
            // thickness in Y and spans only the height between the top and bottom end blocks.
            if (thisStructural.NoOfWythes > 1) {
                var insulation = Solid.CreateBox(thisWidth, thisStructural.InsulationThickness,
                    totalHeight - thisStructural.TopEndBlock -
                    thisStructural.BottomEndBlock);
                insulation.Translate(0, thisStructural.ExteriorWytheThickness, thisStructural.BottomEndBlock);
                var toAdd = new EntityList();
                // Subtraction pattern, used again below: when Difference returns pieces, the solid
                // is removed and j is decremented so the next solid is not skipped. When it
                // returns null, the solid is kept unchanged.
                for (var j = 0; j < theseSolids.Count; j++) {
                    Solid thisSolid = theseSolids[j] as Solid;
                    var notSubtracted = Solid.Difference(thisSolid, insulation);
                    if (notSubtracted != null) {
                        theseSolids.RemoveAt(j);
                        j--;
                        foreach (var thatSolid in notSubtracted) {
                            thatSolid.LayerIndex = thisSolid.LayerIndex;
                            toAdd.Add(thatSolid);
                        }
                    }
                }
                // The pieces are appended after the loop so they are not cut again in the same
                // pass.
                foreach (var entity in toAdd) theseSolids.Add(entity);
            }

            foreach (var void_ in thisStructural.VoidLocations) {
                // Voids with no width or height are skipped.
                if (void_.Designation.Width <= 0 || void_.Designation.Height <= 0) continue;
                var thisStart = void_.LocFromStart;
                // This is the gap between successive voids, spreading the leftover width over
                // NoOfVoids - 1 gaps.
                var thisSpace = (thisStructural.PanelWidth * 12.0 - void_.LocFromEnd - void_.LocFromStart -
                                 void_.Designation.Width) / (void_.NoOfVoids - 1);
                var thisOffset = 0.0;
                // A single void divides by zero and gives infinity, so it is centred instead.
                // Example: width 8, ends 12 and 12, void 24 gives offset (8 - 1 - 1 - 2) × 6 = 24.
                // The void then spans 36 to 60, centred on 48.
                if (double.IsInfinity(thisSpace)) {
                    thisOffset = (thisStructural.PanelWidth - void_.LocFromStart / 12 - void_.LocFromEnd / 12 -
                                  void_.Designation.Width / 12) * 6;
                    thisSpace = 0;
                }
                for (var x = 0; x < void_.NoOfVoids; x++) {
                    Mesh thisMesh = null;
                    switch (void_.Designation.Shape) {
                        case VoidShapes.Ellipse:
                            // The ellipse is centred on the void's box, with semi-axes of half the
                            // width and half the height.
                            thisMesh = Mesh.CreatePlanar(
                                new Ellipse(Plane.XY,
                                    new Point2D(thisStart + void_.Designation.Width / 2 + thisOffset,
                                        void_.Depth + void_.Designation.Height / 2), void_.Designation.Width / 2,
                                    void_.Designation.Height / 2), 0.00001, Mesh.natureType.RichSmooth);
                            break;
                        case VoidShapes.Rectangle:
                            var thisQuad = new Quad(Plane.XY, new Point2D(thisStart + thisOffset, void_.Depth),
                                    new Point2D(thisStart + thisOffset + void_.Designation.Width, void_.Depth),
                                    new Point2D(thisStart + thisOffset + void_.Designation.Width,
                                        void_.Depth + void_.Designation.Height),
                                    new Point2D(thisStart + thisOffset, void_.Depth + void_.Designation.Height))
                                .GetPolygonMeshes();
                            thisMesh = thisQuad[0];
                            // A quad can yield several polygon meshes; they are merged into the
                            // first so one solid is extruded.
                            for (var i = 1; i < thisQuad.Count(); i++) thisMesh.MergeWith(thisQuad[i], true, true);
                            break;
                        case VoidShapes.Triangle:
                            // This is a right triangle with the right angle at the far bottom
                            // corner.
                            var thisTriangle = new Triangle(new Point3D(thisStart + thisOffset, void_.Depth, 0),
                                    new Point3D(thisStart + thisOffset + void_.Designation.Width, void_.Depth, 0),
                                    new Point3D(thisStart + thisOffset + void_.Designation.Width,
                                        void_.Depth + void_.Designation.Height, 0))
                                .GetPolygonMeshes();
                            thisMesh = thisTriangle[0];
                            for (var i = 1; i < thisTriangle.Count(); i++) thisMesh.MergeWith(thisTriangle[i], true, true);
                            break;
                    }
                    if (thisMesh != null) {
                        // The void profile is extruded along Z over the height between the end
                        // blocks, like the insulation.
                        thisMesh.ExtrudePlanar(0, 0, totalHeight - thisStructural.TopEndBlock -
                                                     thisStructural.BottomEndBlock);
                        var thisSol = thisMesh.ConvertToSolid();
                        thisSol.Translate(0, 0, thisStructural.BottomEndBlock);
                        var toAdd = new EntityList();
                        for (var j = 0; j < theseSolids.Count; j++) {
                            Solid thisSolid = theseSolids[j] as Solid;
                            var notSubtracted = Solid.Difference(thisSolid, thisSol);
                            if (notSubtracted != null) {
                                theseSolids.RemoveAt(j);
                                j--;
                                foreach (var thatSolid in notSubtracted) {
                                    thatSolid.LayerIndex = thisSolid.LayerIndex;
                                    toAdd.Add(thatSolid);
                                }
                            }
                        }
                        foreach (var thatSolid in toAdd)
                            theseSolids.Add(thatSolid);
                        // The position moves to the next void only when a mesh was built for this
                        // one.
                        thisStart += thisSpace;
                    }
                }
            }
            foreach (var mh in thisStructural.Holes) {
                if (mh.Width * mh.Height <= 0)
                    continue;
                {
                    // A hole is a box through the full panel thickness, placed at XLoc across and
                    // YLoc up.
                    var thisSol = Solid.CreateBox(mh.Width, thisDepth, mh.Height);
                    thisSol.Translate(mh.XLoc, 0, mh.YLoc);
                    var toAdd = new EntityList();
                    for (var j = 0; j < theseSolids.Count; j++) {
                        Solid thisSolid = theseSolids[j] as Solid;
                        var notSubtracted = Solid.Difference(thisSolid, thisSol);
                        if (notSubtracted != null) {
                            theseSolids.RemoveAt(j);
                            j--;
                            foreach (var thatSolid in notSubtracted) {
                                thatSolid.LayerIndex = thisSolid.LayerIndex;
                                toAdd.Add(thatSolid);
                            }
                        }
                    }
                    foreach (var thatSolid in toAdd)
                        theseSolids.Add(thatSolid);
                }
            }
            foreach (var mr in thisStructural.Reveals) {
                if (mr.Width * mr.Height * mr.Depth <= 0) continue;
                // A reveal is cut only Depth into the panel from the Y = 0 face.
                var thisSol = Solid.CreateBox(mr.Width, mr.Depth, mr.Height);
                thisSol.Translate(mr.XLoc, 0, mr.YLoc);
                var toAdd = new EntityList();
                for (var j = 0; j < theseSolids.Count; j++) {
                    Solid thisSolid = theseSolids[j] as Solid;
                    var notSubtracted = Solid.Difference(thisSolid, thisSol);
                    if (notSubtracted != null) {
                        theseSolids.RemoveAt(j);
                        j--;
                        foreach (var thatSolid in notSubtracted) {
                            thatSolid.LayerIndex = thisSolid.LayerIndex;
                            toAdd.Add(thatSolid);
                        }
                    }
                }
                foreach (var thatSolid in toAdd) theseSolids.Add(thatSolid);
            }
            return theseSolids;
        }

        /// <summary>
        /// Rebuilds StructuralSystem from StructuralSegments. If any segment yields an invalid
        /// beam, validSections is false and the new system is left with no members.
        /// </summary>
        internal void CreateStructuralSystem(out bool validSections) {
            var sysVer = this;
            StructuralSystem = new StructuralSystem();
            List<StructuralMember> theseMems = new List<StructuralMember>();
            var totalHeight = 0.0;
            validSections = true;
            foreach (var thisSeg in sysVer.StructuralSegments) {
                StructuralMember thisMem = thisSeg.MakeStructuralMember(out var validBeam);
                // The node count is one more than the element count named by the setting. Any
                // other setting keeps the member's own value.
                switch (AnalysisPoints) {
                    case WallAnalysisElements.Twenty:
                        thisMem.AnalysisPoints = 21;
                        break;
                    case WallAnalysisElements.Fifty:
                        thisMem.AnalysisPoints = 51;
                        break;
                    case WallAnalysisElements.OneHundred:
                        thisMem.AnalysisPoints = 101;
                        break;
                }
                theseMems.Add(thisMem);
                totalHeight += thisMem.Length;
                if (!validBeam) {
                    validSections = false;
                    return;
                }
            }
            // The members are reversed before loads, restraints and placement, so the last segment
            // ends up at the origin.
            theseMems.Reverse();
            // With no segments the system stays empty.
            if (theseMems.Count == 0) return;
            sysVer.AddLoadsToMembers(theseMems, totalHeight);
            sysVer.AddRestraintsToMembers(theseMems, totalHeight);
            var startPt = new Geometry.Point3D();
            int i;
            Geometry.Point3D endPt;
            // Members are laid end to end along X from the origin, each starting where the
            // previous one ended.
            for (i = 0; theseMems.Count > i; i++) {
                endPt = new Geometry.Point3D(startPt.X + theseMems[i].Length, 0, 0);
                sysVer.StructuralSystem.AddMember(startPt, endPt, theseMems[i]);
                startPt = endPt;
            }
        }

        /// <summary>
        /// Returns the extra dead load on StructuralMember as a uniform load in member-length
        /// fractions, or null if there is none. Start is measured from the system start and
        /// AdditionalDeadLoadEnd from the far end.
        /// </summary>
        internal DistributedLoad GetAdditionalWeight() {
            if (AdditionalDeadLoadMagnitude == 0) return null;
            double runningLength = 0, totalWallRune = 0;
            // runningLength ends as the total system length. totalWallRune is the length of the
            // members before StructuralMember.
            foreach (var connTemp in StructuralSystem.Connectivity)
                if (connTemp.member != StructuralMember)
                    runningLength += connTemp.member.Length;
                else {
                    totalWallRune = runningLength;
                    runningLength += connTemp.member.Length;
                }
            // Example: members 60, 120, 60 with this member second, Height 10, start 90 and end
            // 30. The start is (90 - 60) / 120 = 0.25, and the end is (240 - 30 - 60) / 120 =
            // 1.25, clipped to 1.
            var start = AdditionalDeadLoadStart - totalWallRune;
            start /= Height * 12.0;
            start = DoubleExtensionMethods.Max(start, 0);
            var end = runningLength - AdditionalDeadLoadEnd - totalWallRune;
            end /= Height * 12.0;
            end = DoubleExtensionMethods.Min(end, 1);
            // These are written as negated tests, so NaN also returns null, as does a load lying
            // wholly outside this member.
            if (!(start <= 1)) return null;
            if (!(end >= 0)) return null;
            var returnLoad = new DistributedLoad();
            returnLoad.StartLoad.Location = new Geometry.Point3D(start, 0, 0);
            returnLoad.EndLoad.Location = new Geometry.Point3D(end, 0, 0);
            // Both ends carry the same negated magnitude scaled by 1000 / 12, so the load is
            // uniform along the member's -y.
            returnLoad.StartLoad.Fy = -AdditionalDeadLoadMagnitude * 1000 / 12.0;
            returnLoad.EndLoad.Fy = -AdditionalDeadLoadMagnitude * 1000 / 12.0;
            return returnLoad;
        }
    }
}
