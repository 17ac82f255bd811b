/*
 * Builds the analysis view of a compression member. CutAndSetReinforcement takes each mild, mesh
 * and strand item, sets its type and material, cuts it at openings, and appends the pieces to the
 * returned structural member. For an in-place member with its interior face up in the form, it
 * first mirrors every piece's heights. The two CreateSection overloads make sections: one makes a
 * rectangle or insulated sandwich for a single slice, the other combines slice sections, legs and
 * voids into one multi or insulated section. CrossSectionMarkers gives the sorted X break points
 * of a cut at a height, and GetBottomStart gives the deepest reveal depth on one face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Utilities;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Section;
using Renledex.Core.Reinforcement;
using Renledex.Core.Material;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Connection;
using Renledex.Analysis.SAC2.Results;

namespace Renledex.Core.Members
{
    using Math = System.Math;
    public partial class CompressionMember : StaticEntity, IRenledexRead<CompressionMember>, IRenledexWrite
    {
        public static partial class CompressionMemberMethods
        {
            /// <summary>
            /// Appends to rtn's lists instead of replacing them, so calling it twice with the same
            /// rtn adds every piece twice. Each source item goes through Copy before its type,
            /// steel or material is set, and the mirroring and anchorage steps act only on the cut
            /// pieces.
            /// </summary>
            internal static void CutAndSetReinforcement(CompressionMember member, CompressionMember.MemberState state, ref StructuralMember rtn)
            {
                foreach (LinearLocatedReinforcement<BaseMildReinforcement> sourceMild in member.MildReinforcement)
                {
                    var mild = sourceMild.Copy();
                    mild.Reinforcement.ReinfType = Types.Rebar;
                    mild.Reinforcement.Steel = member.SteelMild;
                    // Only the pieces returned here go on to mirroring, anchorage and rtn; the
                    // copy passed in is not added itself.
                    var SortedMild = member.CutReinforcementAtOpenings<BaseMildReinforcement>(mild);
                    // Heights are mirrored only when both conditions hold. Each centroid's Y is
                    // reflected through the panel thickness: a thickness of 8 and a Y of 2 gives a
                    // new Y of 6, and reflecting twice restores the value.
                    if ((member.TopInForm == SideLocation.Interior) && (state == CompressionMember.MemberState.Inplace))
                    {
                        using (List<LinearLocatedReinforcement<BaseMildReinforcement>>.Enumerator mildPieces = SortedMild.GetEnumerator())
                        {
                            while (mildPieces.MoveNext())
                            {
                                LinearLocatedReinforcement<BaseMildReinforcement> item = mildPieces.Current;
                                // The guard skips a piece with no centroids; otherwise the
                                // do-while visits every centroid once, in list order.
                                int i = 0;
                                if (i < item.Centroids.Count)
                                {
                                    do
                                    {
                                        item.Centroids[i].Y = member.PanelThickness - item.Centroids[i].Y;
                                        i++;
                                    }
                                    while (i < item.Centroids.Count);
                                }
                            }
                        }
                    }
                    using (List<LinearLocatedReinforcement<BaseMildReinforcement>>.Enumerator mildPieces = SortedMild.GetEnumerator())
                    {
                        while (mildPieces.MoveNext())
                        {
                            LinearLocatedReinforcement<BaseMildReinforcement> item = mildPieces.Current;
                            // Only a piece whose first point lies exactly at X of 0.0, on a member
                            // with a fixed foundation connection, gets a mechanically anchored
                            // start. A piece that starts after a cut, or any piece when the
                            // foundation is not fixed, keeps its start condition. The test is
                            // exact equality, so a start at 0.001 does not qualify.
                            if ((item.FirstPoint.X == 0.0)
                                    && (member.FoundationConnection == RestraintTypes.Fixed))
                            {
                                item.Reinforcement.StartCondition = EndAnchorages.MechanicallyAnchored;
                            }
                            rtn.MildReinforcement.Add(item);
                        }
                    }
                }
                // Mesh pieces go into rtn's mild list rather than a separate list. Each cut piece
                // is wrapped in a new mild-typed item that shares the piece's centroid list and
                // its Reinforcement object.
                foreach (LinearLocatedReinforcement<BaseMeshReinforcement> linearLocatedReinforcement in member.MeshReinforcement)
                {
                    var mesh = linearLocatedReinforcement.Copy();
                    mesh.Reinforcement = linearLocatedReinforcement.Reinforcement;
                    mesh.Reinforcement.Steel = member.SteelMesh;
                    // Once mesh shares the mild list, the Mesh type set here is what still tells
                    // these entries apart from the Rebar entries.
                    mesh.Reinforcement.ReinfType = Types.Mesh;
                    List<LinearLocatedReinforcement<BaseMeshReinforcement>> sortedMesh = member.CutReinforcementAtOpenings<BaseMeshReinforcement>(mesh);
                    if ((member.TopInForm == SideLocation.Interior) && (state == CompressionMember.MemberState.Inplace))
                    {
                        using (List<LinearLocatedReinforcement<BaseMeshReinforcement>>.Enumerator meshPieces = sortedMesh.GetEnumerator())
                        {
                            while (meshPieces.MoveNext())
                            {
                                LinearLocatedReinforcement<BaseMeshReinforcement> item = meshPieces.Current;
                                int i = 0;
                                if (i < item.Centroids.Count)
                                {
                                    do
                                    {
                                        item.Centroids[i].Y = member.PanelThickness - item.Centroids[i].Y;
                                        i++;
                                    }
                                    while (i < item.Centroids.Count);
                                }
                            }
                        }
                    }
                    using (List<LinearLocatedReinforcement<BaseMeshReinforcement>>.Enumerator meshPieces = sortedMesh.GetEnumerator())
                    {
                        while (meshPieces.MoveNext())
                        {
                            LinearLocatedReinforcement<BaseMeshReinforcement> item = meshPieces.Current;
                            // The wrapper holds the same Reinforcement object as item, so the
                            // anchorage set on item a few lines below also appears on the wrapper
                            // that is added.
                            LinearLocatedReinforcement<BaseMildReinforcement> reinforcement = new LinearLocatedReinforcement<BaseMildReinforcement>
                            {
                                Centroids = item.Centroids,
                                Reinforcement = item.Reinforcement
                            };
                            if ((item.FirstPoint.X == 0.0) && (member.FoundationConnection == RestraintTypes.Fixed))
                            {
                                item.Reinforcement.StartCondition = EndAnchorages.MechanicallyAnchored;
                            }
                            rtn.MildReinforcement.Add(reinforcement);
                        }
                    }
                }
                // Strands take the member's prestress material and then follow the same cut,
                // mirror and anchorage steps as the mild bars. Their pieces end in rtn's
                // prestressed list.
                foreach (LinearLocatedReinforcement<BasePrestressedReinforcement> linearLocatedReinforcement in member.StrandReinforcement)
                {
                    var preStress = linearLocatedReinforcement.Copy();
                    preStress.Reinforcement.Material = member.PrestressData;
                    var Strands = member.CutReinforcementAtOpenings<BasePrestressedReinforcement>(preStress);
                    if ((member.TopInForm == SideLocation.Interior) && (state == CompressionMember.MemberState.Inplace))
                    {
                        using (List<LinearLocatedReinforcement<BasePrestressedReinforcement>>.Enumerator strandPieces = Strands.GetEnumerator())
                        {
                            while (strandPieces.MoveNext())
                            {
                                LinearLocatedReinforcement<BasePrestressedReinforcement> item = strandPieces.Current;
                                int i = 0;
                                if (i < item.Centroids.Count)
                                {
                                    do
                                    {
                                        item.Centroids[i].Y = member.PanelThickness - item.Centroids[i].Y;
                                        i++;
                                    }
                                    while (i < item.Centroids.Count);
                                }
                            }
                        }
                    }
                    using (List<LinearLocatedReinforcement<BasePrestressedReinforcement>>.Enumerator strandPieces = Strands.GetEnumerator())
                    {
                        while (strandPieces.MoveNext())
                        {
                            LinearLocatedReinforcement<BasePrestressedReinforcement> item = strandPieces.Current;
                            if ((item.FirstPoint.X == 0.0) && (member.FoundationConnection == RestraintTypes.Fixed))
                            {
                                item.Reinforcement.StartCondition = EndAnchorages.MechanicallyAnchored;
                            }
                            rtn.PrestressedReinforcement.Add(item);
                        }
                    }
                }
            }

            //added to account for insulated sections in insulated panels
            private static BaseSection CreateSection(List<BaseSection> sectionList, List<BaseSection> memberLegs, PolygonalSection voids)
            {
                // An empty slice list returns null, so callers must handle that result. The first
                // element alone picks the branch. In the insulated branch, the typed foreach casts
                // every element to InsulatedWallSection, and any element of another type throws
                // InvalidCastException.
                if (sectionList.Count == 0)
                {
                    return null;
                }
                else if (sectionList[0] as InsulatedWallSection == null)
                {
                    // Plain branch: every slice and every leg goes into one multi-section, and its
                    // combined polygon is the reference for the void test below.
                    var multiSection = new MultiSection();
                    foreach (BaseSection baseSection in sectionList)
                    {
                        multiSection.Sections.Add(baseSection);
                    }
                    multiSection.Sections.AddRange(memberLegs);

                    var multiPolygon = multiSection.GetPolygon();
                    // A void is added as its own polygonal section only when each of its vertices
                    // lies inside the combined polygon. A void with even one vertex outside is
                    // left out of the result.
                    foreach (Polygon voidPolygon in voids.Polygon.Polygons)
                    {
                        bool inSection = true;
                        foreach (Point2D pt in voidPolygon.GetAllVerticies())
                        {
                            if (!multiPolygon.ContainsPoint(pt))
                            {
                                inSection = false;
                            }
                        }
                        if (inSection)
                        {
                            var voidSection = new PolygonalSection();
                            voidSection.Polygon.Polygons.Add(voidPolygon);
                            multiSection.Sections.Add(voidSection);
                        }
                    }
                    return multiSection;
                }

                // Insulated branch: each slice's wythes are merged, offset by that slice's origin,
                // into two shared multi-sections. Tracing the assignments, merged TopWythe parts
                // end in section.TopWythe and merged BotWythe parts in section.BotWythe.
                var section = new InsulatedWallSection();
                var bottomWythe = new MultiSection();
                var topWythe = new MultiSection();
                foreach (InsulatedWallSection insulatedSection in sectionList)
                {
                    MergeWythes(ref bottomWythe, insulatedSection.TopWythe, insulatedSection.Orgin);
                    MergeWythes(ref topWythe, insulatedSection.BotWythe, insulatedSection.Orgin);
                }
                section.TopWythe = bottomWythe;
                section.BotWythe = topWythe;

                // Legs are refreshed first so their Cy reflects any holes. A leg whose Cy is above
                // the section's Cy joins the top wythe; a leg at or below it joins the bottom
                // wythe.
                foreach (BaseSection leg in memberLegs)
                {
                    //force update section poperties for section holes in the base sections they could cause incorrect ouputs
                    leg.UpdateSectionProperties();
                    if (leg.Cy > section.Cy)
                    {
                        section.TopWythe.Sections.Add(leg);
                        continue;
                    }
                    section.BotWythe.Sections.Add(leg);
                }

                // Voids are tested against the polygon of both wythes, including the legs just
                // added. The rule is the same as in the plain branch: every vertex must lie
                // inside.
                var multi = section.GetPolygon();
                foreach(Polygon voidPolygon in voids.Polygon.Polygons)
                {
                    var lowVoid = new PolygonalSection();
                    bool inWythe = true;
                    foreach(Point2D pt in voidPolygon.GetAllVerticies())
                    {
                        if (!multi.ContainsPoint(pt))
                        {
                            inWythe = false;
                        }
                    }
                    if (inWythe)
                    {
                        var highVoid = new PolygonalSection();
                        highVoid.Polygon.Polygons.Add(voidPolygon);
                        // A void above the section's centroid belongs to the top wythe.
                        if(voidPolygon.Centroid().Y > section.Cy)
                        {
                            section.TopWythe.Sections.Add(highVoid);
                        }
                        else
                        {
                            section.BotWythe.Sections.Add(highVoid);
                        }
                    }
                }

                // Properties are recomputed once, after all wythe, leg and void sections are in
                // place, so the returned values include them all.
                section.UpdateSectionProperties();
                return section;
            }

            /// <summary>
            /// Makes the section for one horizontal slice from bot to top, spanning xL to xR. An
            /// infinite insulation bound never produces a sandwich.
            /// </summary>
            private static BaseSection CreateSection(double bot, double top, double xL, double xR, double insulationBottom, double insulationTop)
            {
                BaseSection section;
                double width = xR - xL;
                double yLoc;
                double aboveInsulation = top - insulationTop;
                double belowInsulation = insulationBottom - bot;
                // A sandwich section is only built when both insulation bounds are finite and
                // there is concrete both below the insulation (belowInsulation) and above it
                // (aboveInsulation). Otherwise the slice falls through to a single solid rectangle.
                if (!double.IsInfinity(insulationTop) && (belowInsulation > 0.0))
                {
                    if ((!double.IsInfinity(insulationBottom) && (belowInsulation > 0.0)) && (aboveInsulation > 0.0))
                    {
                        // Passes the insulation thickness, then the concrete below it, then the
                        // concrete above it, with the origin at the slice's bottom-left corner.
                        // For bot 0, insulationBottom 3, insulationTop 5 and top 8, this gives 2,
                        // 3 and 3 with the origin at (xL, 0).
                        section = new InsulatedWallSection(width,
                            insulationTop - insulationBottom,
                            insulationBottom - bot,
                            top - insulationTop)
                        {
                            PercentComposite = 0.8,
                            Orgin = new Point2D(xL, bot)
                        };
                        return section;
                    }
                }
                // Fallback rectangle: it sits on insulationTop when there is concrete above the
                // insulation, otherwise on bot. Its height is the larger of the two concrete
                // depths. For bot 0, insulationBottom 0, insulationTop 2 and top 8,
                // belowInsulation is 0 and aboveInsulation is 6, so the rectangle runs from 2 to
                // 8.
                yLoc = bot;
                if (aboveInsulation > 0.0)
                {
                    yLoc = insulationTop;
                }
                var h = aboveInsulation.Max(belowInsulation);
                // An infinite bound can make the larger depth infinite; in that case the full
                // slice height top - bot is used instead.
                if (double.IsInfinity(h))
                {
                    h = top - bot;
                }
                section = new RectangularSection(width, h) { Orgin = new Point2D(xL, yLoc) };
                return section;
            }

            /// <summary>
            /// loc is a fraction of the scaled member height. The list always holds 0 and
            /// PanelWidth * 12, even with no holes or reveals.
            /// </summary>
            private static List<double> CrossSectionMarkers(CompressionMember member, double loc)
            {
                var markers = new List<double>();
                markers.Add(0.0);
                markers.Add(member.PanelWidth * 12.0);
                IEnumerator<CompressionMember.MemberHoles> holes = member.Holes.GetEnumerator();
                try
                {
                    while (holes.MoveNext())
                    {
                        CompressionMember.MemberHoles hole = holes.Current;
                        // A hole contributes its left and right edges only when its vertical span,
                        // scaled the same way, contains loc, ends included. For a scaled height of
                        // 120 and loc 0.5, a hole with YLoc 48, Height 24, XLoc 10 and Width 20
                        // gives 0.4 and 0.6, so it adds 10 and 30.
                        if ((hole.YLoc / (member.Height * 12.0)) > loc)
                        {
                            continue;
                        }
                        if (((hole.YLoc + hole.Height) / (member.Height * 12.0)) >= loc)
                        {
                            markers.AddUnique<double>(hole.XLoc);
                            markers.AddUnique<double>(hole.XLoc + hole.Width);
                        }
                    }
                }
                finally
                {
                    if (holes != null)
                    {
                        holes.Dispose();
                    }
                }
                // Reveals use the same span test and the same edges as holes, so a reveal cut by
                // the height also splits the cross section.
                IEnumerator<CompressionMember.MemberReveals> reveals = member.Reveals.GetEnumerator();
                try
                {
                    while (reveals.MoveNext())
                    {
                        CompressionMember.MemberReveals reveal = reveals.Current;
                        if ((reveal.YLoc / (member.Height * 12.0)) > loc)
                        {
                            continue;
                        }
                        if (((reveal.YLoc + reveal.Height) / (member.Height * 12.0)) >= loc)
                        {
                            markers.AddUnique<double>(reveal.XLoc);
                            markers.AddUnique<double>(reveal.XLoc + reveal.Width);
                        }
                    }
                }
                finally
                {
                    if (reveals != null)
                    {
                        reveals.Dispose();
                    }
                }
                // Edges are added in hole-then-reveal order, so the sort is needed to return the X
                // values in increasing order.
                markers.Sort();
                return markers;
            }

            /// <summary>
            /// Returns the greatest Depth among the given reveals on one face, or 0 when none
            /// match. The face is Exterior when TopInForm is Interior, otherwise Interior. It reads
            /// the list passed in rather than member.Reveals.
            /// </summary>
            private static double GetBottomStart(CompressionMember member, List<CompressionMember.MemberReveals> reveals)
            {
                double start = 0.0;
                SideLocation face = SideLocation.Interior;
                double height = 0.0;
                if (member.TopInForm == SideLocation.Interior)
                {
                    face = SideLocation.Exterior;
                }
                using (List<CompressionMember.MemberReveals>.Enumerator revealEnumerator = reveals.GetEnumerator())
                {
                    while (revealEnumerator.MoveNext())
                    {
                        CompressionMember.MemberReveals reveal = revealEnumerator.Current;
                        if (reveal.Face == face)
                        {
                            height = Math.Max(reveal.Depth, height);
                        }
                    }
                }
                // start never changes from 0.0, so the result equals the deepest matching reveal
                // depth.
                return (start + height);
            }
        }
    }
}
