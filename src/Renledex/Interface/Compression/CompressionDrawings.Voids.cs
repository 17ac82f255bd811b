/*
 * Draws a cross-section of a compression member on a WPF canvas. The drawing has the panel
 * outline, each void opening placed along the panel width, and three chains of dimensions above,
 * to the right of and below the section. DrawVoids sizes one CanvasMapper from the panel width and
 * from the panel thickness plus the deepest exterior and interior legs, and shapes and dimension
 * points are converted through that same mapper so they share one scale. Lengths held on the
 * member in inches are divided by 12 before mapping, while the panel width is treated as feet (it
 * is multiplied by 12 where it meets inch values). Each dimension chain is built the same way:
 * points and label strings are collected, label widths are measured, the three lists go through
 * FilterDimensions, and then CreateDimensions and DrawDimensionOnCanvas turn them into lines and
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Polygon = System.Windows.Shapes.Polygon;
using Point = System.Windows.Point;

namespace Renledex.Interface.Compression
{
	public static partial class CompressionDrawings
	{
        #region "Draw Voids"
        /// <summary>
        /// Returns without drawing when the project is null. The member's legs, void locations,
        /// wythe thicknesses and TopInForm side decide what is drawn, and this method's own code
        /// only adds children to the given canvas.
        /// </summary>
        public static void DrawVoids(ref Canvas memberCanvas, CompressionProject c)
        {
            // Both lists start null and are passed out to CreateDimensions. The same variables
            // are reused by all three dimension strings.
            List<Renledex.Core.Geometry.LineSegment2D> lines = null;
            List<Renledex.Graphics.Dimension.LeaderedDim> dimensions = null;
            if (c == null)
                return;

            // PanelThickness is in inches, so dividing by 12 gives feet, the unit the mapper works
            // in; the leg depths are added to it below.
            double panelHeight = c.Member.PanelThickness / 12.0;
            double lThickness = 0, TopLegDepth = 0, BottomLegDepth = 0;
            // Finds the greatest depth among valid exterior legs and among valid interior legs.
            // For example, exterior legs of 6 and 10 inches give TopLegDepth = 10/12 ft, and a
            // side with no valid leg adds 0.
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                if (!c.Member.Legs[i].Valid())
                {
                    continue;
                }
                if (c.Member.Legs[i].Side == SideLocation.Exterior && c.Member.Legs[i].Depth / 12.0 > TopLegDepth)
                {
                    TopLegDepth = c.Member.Legs[i].Depth / 12.0;
                }
                if (c.Member.Legs[i].Side == SideLocation.Interior && c.Member.Legs[i].Depth / 12.0 > BottomLegDepth)
                {
                    BottomLegDepth = c.Member.Legs[i].Depth / 12.0;
                }
            }
            // Total drawn height in feet is the panel thickness plus one leg depth per side. For
            // example, an 8 in panel with a 10 in exterior leg and no interior leg gives 18/12 =
            // 1.5 ft.
            panelHeight += BottomLegDepth + TopLegDepth;
            double panelWidth = c.Member.PanelWidth;
            double CompressionWidth = panelWidth;
            double CompressionHeight = panelHeight;
            // One mapper, sized to the full section in feet and given the constant 6 * 10 for both
            // of the next two arguments, converts model feet to canvas coordinates for the shapes
            // and dimensions below, centred in the canvas.
            CanvasMapper crossMapper = new CanvasMapper(
                                                    CompressionWidth,
                                                    CompressionHeight,
                                                    6 * 10,
                                                    6 * 10,
                                                    memberCanvas,
                                                    HorizontalAlignment.Center,
                                                    VerticalAlignment.Center);
            // lThickness offsets every void level by the interior leg depth, so the levels start
            // at the panel body rather than at the far end of the interior legs.
            lThickness = BottomLegDepth;
            // The outline is drawn before the voids, so the void outlines are added later to
            // Children and render above it.
            DrawWallBottom(ref memberCanvas, c, false, false, crossMapper);
            // Counts each void shape actually added. The bottom dimension chain sizes its array
            // from this count and is skipped when it stays 0.
            int VidsCount = 0;
            for (int v = 0; v < c.Member.VoidLocations.Count; ++v)
            {
                // Locations with no designation, a zero width or height, or no voids are skipped
                // entirely; the bottom dimension loop repeats these same checks.
                if (c.Member.VoidLocations[v].Designation == null)
                    continue;
                if (
                    c.Member.VoidLocations[v].Designation.Height == 0 ||
                    c.Member.VoidLocations[v].Designation.Width == 0 ||
                    c.Member.VoidLocations[v].NoOfVoids <= 0
                    )
                    continue;

                // Pitch in inches between the left edges of consecutive voids: the width left
                // between the start and end offsets, less one void width, split over NoOfVoids - 1
                // gaps. For example, a 10 ft (120 in) panel with offsets 12 and 12, width 8 and
                // three voids gives (120 - 12 - 12 - 8) / 2 = 44, so the left edges fall at 12, 56
                // and 100 and the last void ends 12 in from the end.
                double spaceBtwVoids = (panelWidth * 12.0 - c.Member.VoidLocations[v].LocFromEnd - c.Member.VoidLocations[v].LocFromStart - c.Member.VoidLocations[v].Designation.Width) / (c.Member.VoidLocations[v].NoOfVoids - 1);
                double extraDistAtFirstVoid = 0;
                // With one void the divisor is zero, and a nonzero numerator gives infinity; the
                // void is then centred in the free width instead. In the same example with one
                // void, (10 - 1 - 1 - 0.667) / 2 = 3.667 ft extra, so its left edge is at 4.667 ft
                // (56 in), leaving 56 in on each side.
                if (double.IsInfinity(spaceBtwVoids))
                {
                    extraDistAtFirstVoid = (c.Member.PanelWidth - (c.Member.VoidLocations[v].LocFromStart / 12.0) - (c.Member.VoidLocations[v].LocFromEnd / 12.0) - (c.Member.VoidLocations[v].Designation.Width / 12.0)) / 2;
                    // Zeroing the pitch matters: even for i = 0, 0 times infinity is NaN and would
                    // give the void a NaN position.
                    spaceBtwVoids = 0;
                }

                // Each shape branch places void i at LocFromStart plus i pitches plus the centring
                // offset. Designations with a shape other than these three are neither drawn nor
                // counted.
                if (c.Member.VoidLocations[v].Designation.Shape == VoidShapes.Ellipse)
                {
                    for (int i = 0; i < c.Member.VoidLocations[v].NoOfVoids; i++)
                    {
                        var roundVoid = new Ellipse();
                        roundVoid.StrokeThickness = 1;
                        roundVoid.Stroke = Brushes.Blue;
                        // Designation sizes are inches: dividing by 12 gives feet, and
                        // crossMapper.Scale turns feet into canvas units. Sizes are only scaled,
                        // not mapped like positions.
                        roundVoid.Width = c.Member.VoidLocations[v].Designation.Width / 12.0 * crossMapper.Scale;
                        roundVoid.Height = c.Member.VoidLocations[v].Designation.Height / 12.0 * crossMapper.Scale;
                        Canvas.SetLeft(roundVoid, crossMapper.MapX(c.Member.VoidLocations[v].LocFromStart / 12.0 + i * spaceBtwVoids / 12.0 + extraDistAtFirstVoid));
                        // Canvas.SetBottom measures from the canvas's bottom edge. The level is
                        // the interior leg depth plus the panel thickness less the void depth, and
                        // subtracting the ellipse height shifts the ellipse by its own size
                        // relative to that mapped level. This branch does not look at TopInForm.
                        Canvas.SetBottom(roundVoid, crossMapper.MapY(lThickness + c.Member.PanelThickness / 12.0 - c.Member.VoidLocations[v].Depth / 12.0) - roundVoid.Height);
                        memberCanvas.Children.Add(roundVoid);
                        VidsCount++;
                    }
                }
                else if (c.Member.VoidLocations[v].Designation.Shape == VoidShapes.Rectangle)
                {
                    for (int i = 0; i < c.Member.VoidLocations[v].NoOfVoids; i++)
                    {
                        var roundVoid = new Rectangle();
                        roundVoid.StrokeThickness = 1;
                        roundVoid.Stroke = Brushes.Blue;
                        roundVoid.Width = c.Member.VoidLocations[v].Designation.Width / 12.0 * crossMapper.Scale;
                        roundVoid.Height = c.Member.VoidLocations[v].Designation.Height / 12.0 * crossMapper.Scale;
                        Canvas.SetLeft(roundVoid, crossMapper.MapX(c.Member.VoidLocations[v].LocFromStart / 12.0 + i * spaceBtwVoids / 12.0 + extraDistAtFirstVoid));
                        // When the exterior face is the top in the form, the rectangle is offset
                        // by Depth from the leg zone. Otherwise Depth is taken from the other
                        // face, using the same expression as the ellipse.
                        if (c.Member.TopInForm == SideLocation.Exterior)
                            Canvas.SetBottom(roundVoid, crossMapper.MapY(lThickness + c.Member.VoidLocations[v].Depth / 12.0));
                        else
                            Canvas.SetBottom(roundVoid, crossMapper.MapY(lThickness + c.Member.PanelThickness / 12.0 - c.Member.VoidLocations[v].Depth / 12.0) - roundVoid.Height);
                        memberCanvas.Children.Add(roundVoid);
                        VidsCount++;
                    }
                }
                else if (c.Member.VoidLocations[v].Designation.Shape == VoidShapes.Triangle)
                {
                    for (int i = 0; i < c.Member.VoidLocations[v].NoOfVoids; i++)
                    {
                        // Each triangle is a right triangle with its right angle at p1: p2 lies
                        // one void width along the same level, and p3 lies one void height away
                        // vertically.
                        var roundVoid = new Polygon();
                        roundVoid.StrokeThickness = 1;
                        roundVoid.Stroke = Brushes.Blue;
                        PointCollection points = new PointCollection();
                        Point p1 = new Point();

                        // The first corner is placed from the left edge plus i spacings and the
                        // single-void centering offset, in the same way as the other shapes.
                        p1.X = crossMapper.MapX(c.Member.VoidLocations[v].LocFromStart / 12.0 + i * spaceBtwVoids / 12.0 + extraDistAtFirstVoid);
                        // Polygon points are canvas coordinates measured from the top, unlike
                        // Canvas.SetBottom. These levels are therefore panelHeight minus the
                        // rectangle's levels: panelHeight - (lThickness + Depth) for an exterior
                        // top, and panelHeight - (lThickness + PanelThickness - Depth) otherwise.
                        if (c.Member.TopInForm == SideLocation.Exterior)
                            p1.Y = crossMapper.MapY(panelHeight - lThickness - c.Member.VoidLocations[v].Depth / 12.0);
                        else
                            p1.Y = crossMapper.MapY(panelHeight - lThickness - c.Member.PanelThickness / 12.0 + c.Member.VoidLocations[v].Depth / 12.0);

                        Point p2 = new Point();
                        // The width is only scaled, not mapped, because it is a length added to an
                        // X that is already mapped.
                        p2.X = p1.X + c.Member.VoidLocations[v].Designation.Width / 12.0 * crossMapper.Scale;
                        p2.Y = p1.Y;

                        Point p3 = new Point();
                        p3.X = p1.X;
                        // Exterior-top triangles extend toward smaller Y (up on screen) and the
                        // others toward larger Y, so the two cases mirror each other.
                        if (c.Member.TopInForm == SideLocation.Exterior)
                            p3.Y = p1.Y - c.Member.VoidLocations[v].Designation.Height / 12.0 * crossMapper.Scale;
                        else
                            p3.Y = p1.Y + c.Member.VoidLocations[v].Designation.Height / 12.0 * crossMapper.Scale;

                        points.Add(p1);
                        points.Add(p2);
                        points.Add(p3);
                        roundVoid.Points = points;
                        memberCanvas.Children.Add(roundVoid);
                        VidsCount++;
                    }
                }
            }


            #region "Draw Top Dimensions"
            // The same font values are passed to MeasureString and to DrawDimensionOnCanvas, so
            // the widths measured for labels correspond to the text drawn.
            FontFamily standardFontFamily = new FontFamily("Segoe UI");
            FontStyle standardFontStyle = FontStyles.Normal;
            FontWeight standardFontWeight = FontWeights.Normal;
            FontStretch standardFontStretch = FontStretches.Normal;
            double fontSize = 11;
            // These are parallel lists: points1 holds the chain's points, NotesList holds one
            // label per gap, and notesXLength holds each label's measured width.
            List<string> NotesList = new List<string>();
            List<Renledex.Core.Geometry.Point2D> points1 = new List<Renledex.Core.Geometry.Point2D>();

            List<double> notesXLength = new List<double>();

            // Offset in canvas units of the dimension lines from the section. Extension points
            // start 3 units off the edge, and the dimension line sits at spacing (10).
            double spacing = 10;
            int count = 0;
            // Counts legs with a positive depth and both widths positive. This is a separate test
            // from the Valid() check used for the height, and only these legs split the top chain.
            if (c.Member.NoOfLegs > 0)
            {
                foreach (var leg in c.Member.Legs)
                {
                    if (leg.Depth > 0 && leg.ExteriorWidth > 0 && leg.InteriorWidth > 0)
                        count++;
                }
            }

            // Without such legs, the top chain is a single overall width dimension from 0 to
            // panelWidth.
            if (count == 0)
            {
                points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(0), crossMapper.MapY(0) - 3));
                points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth), crossMapper.MapY(0) - 3));

                var line = new Renledex.Core.Geometry.LineSegment2D(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(0), crossMapper.MapY(0) - spacing), new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth), crossMapper.MapY(0) - spacing));

                NotesList.Add(panelWidth.FeetToString(Units.USCustomary, true));
                foreach (string str in NotesList)
                    notesXLength.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(str, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch).Width);

                // FilterDimensions receives the three lists by ref with a 1e-8 tolerance, so it
                // can replace points, widths and labels together before they are laid out.
                FilterDimensions(ref points1, ref notesXLength, ref NotesList, 0.00000001);
                // The three offsets passed here are 10, 20 and 30 (3 * spacing times 1/3, 2/3 and
                // 1), three times those used when legs split the chain.
                Renledex.Graphics.Dimension.Dimension.CreateDimensions(out lines, out dimensions, points1, line, notesXLength, -1, 3 * spacing * 1.0d / 3, 3 * spacing * 2.0d / 3, 3 * spacing, 4);
                Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, dimensions, notesXLength, Brushes.Black, 0.5, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch, 0, NotesList);
            }
            else
            {
                // Makes room for a left and a right edge of each counted leg, plus the panel end,
                // all in inches.
                int TotalTopBoundarys = count * 2 + 1;
                double[] TopBoundary = new double[TotalTopBoundarys];
                int IndexOfTopBoundary = 0;
                foreach (var leg in c.Member.Legs)
                {
                    if (leg.Depth > 0 && leg.ExteriorWidth > 0 && leg.InteriorWidth > 0)
                    {
                        TopBoundary[IndexOfTopBoundary] = leg.Left;
                        IndexOfTopBoundary++;
                        // Leg edges are Left and Left + InteriorWidth; ExteriorWidth is not used
                        // for positions.
                        TopBoundary[IndexOfTopBoundary] = leg.Left + leg.InteriorWidth;
                        IndexOfTopBoundary++;
                    }
                }
                // The last slot is the panel end in inches (panelWidth * 12), and the count is
                // then set from the number of slots filled.
                TopBoundary[IndexOfTopBoundary] = panelWidth * 12;
                TotalTopBoundarys = IndexOfTopBoundary + 1;
                // After sorting, adjacent equal values are collapsed by shifting the rest left and
                // shrinking the count, so two legs sharing an edge yield one boundary. Entries
                // past the count are ignored from here on.
                Array.Sort(TopBoundary);
                for (int i = 0; i < (TotalTopBoundarys - 1); ++i)
                {
                    if (TopBoundary[i] == TopBoundary[i + 1])
                    {
                        for (int j = i + 1; j < TotalTopBoundarys - 1; ++j)
                            TopBoundary[j] = TopBoundary[j + 1];
                        TotalTopBoundarys--;
                    }
                }
                // A leg starting at the panel edge gives boundary 0, which the chain's start point
                // already covers. It is dropped so the chain does not begin with a zero-length
                // dimension.
                if (TopBoundary[0] == 0)
                {
                    for (int i = 1; i < TotalTopBoundarys; ++i)
                        TopBoundary[i - 1] = TopBoundary[i];
                    TotalTopBoundarys--;
                }

                // The first dimension runs from 0 to the first boundary, and the rest are
                // differences. For example, a 10 ft panel with one leg at Left 24 and
                // InteriorWidth 8 has boundaries 24, 32 and 120, giving 24, 8 and 88 in, labelled
                // in feet after dividing by 12.
                double[] TopDimensions = new double[TotalTopBoundarys];
                TopDimensions[0] = TopBoundary[0];
                for (int i = 1; i < TotalTopBoundarys; ++i)
                    TopDimensions[i] = TopBoundary[i] - TopBoundary[i - 1];

                double accTopDist = 0;
                // The chain starts at x = 0 and each running total adds the next point, so there
                // is one more point than labels: one label per gap.
                points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(0), crossMapper.MapY(0) - 3));
                for (int i = 0; i < TotalTopBoundarys; ++i)
                {
                    accTopDist += TopDimensions[i];
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(accTopDist / 12.0), crossMapper.MapY(0) - 3));
                    NotesList.Add((TopDimensions[i] / 12.0).FeetToString(Units.USCustomary, true));
                }

                var line = new Renledex.Core.Geometry.LineSegment2D(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(0), crossMapper.MapY(0) - spacing), new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth), crossMapper.MapY(0) - spacing));

                foreach (string str in NotesList)
                    notesXLength.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(str, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch).Width);

                FilterDimensions(ref points1, ref notesXLength, ref NotesList, 0.00000001);
                // Offsets here are spacing times 1/3, 2/3 and 1, which is about 3.33, 6.67 and 10.
                Renledex.Graphics.Dimension.Dimension.CreateDimensions(out lines, out dimensions, points1, line, notesXLength, -1, spacing * 1.0 / 3.0, spacing * 2.0 / 3.0, spacing, 4);
                Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, dimensions, notesXLength, Brushes.Black, 0.5, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch, 0, NotesList);
            }

            #endregion
            #region "Draw Right Dimensions"
            // The right chain's points go up along the right edge, 3 units outside it, starting at
            // model height 0.
            points1 = new List<Renledex.Core.Geometry.Point2D>();
            points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(0)));
            NotesList = new List<string>();
            // TopInForm sets the order of the wythe layers from height 0 upward: exterior first
            // when the exterior is the top in the form, interior first otherwise.
            if (c.Member.TopInForm == SideLocation.Exterior)
            {
                // Three layer points are used only when there is more than one wythe and the
                // insulation is nonzero; otherwise there is one point at the member Thickness.
                if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
                {
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.ExteriorWytheThickness / 12.0)));
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.ExteriorWytheThickness / 12.0 + c.Member.InsulationThickness / 12.0)));
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.ExteriorWytheThickness / 12.0 + c.Member.InsulationThickness / 12.0 + c.Member.InteriorWytheThickness / 12.0)));

                    NotesList.Add((c.Member.ExteriorWytheThickness / 12.0).FeetToString(Units.USCustomary, true));
                    NotesList.Add((c.Member.InsulationThickness / 12.0).FeetToString(Units.USCustomary, true));
                    NotesList.Add((c.Member.InteriorWytheThickness / 12.0).FeetToString(Units.USCustomary, true));
                }
                else
                {
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.Thickness / 12.0)));
                    NotesList.Add((c.Member.Thickness / 12.0).FeetToString(Units.USCustomary, true));
                }
                // Leg depths are stacked above the panel thickness, so each distinct depth gets a
                // point at PanelThickness + depth. For example, depths 6, 6 and 10 sort and
                // collapse to 6 and 10, giving dimensions of 6 and 4 in and points at
                // PanelThickness + 6 and PanelThickness + 10.
                if (c.Member.NoOfLegs > 0)
                {
                    int NoOfLegs = 0;
                    foreach (var leg in c.Member.Legs)
                    {
                        if (leg.Depth > 0 && leg.ExteriorWidth > 0 && leg.InteriorWidth > 0)
                            NoOfLegs++;
                    }

                    if (NoOfLegs > 0)
                    {
                        double[] legBoundary = new double[NoOfLegs];
                        int index = 0;
                        foreach (var leg in c.Member.Legs)
                        {
                            if (leg.Depth > 0 && leg.ExteriorWidth > 0 && leg.InteriorWidth > 0)
                            {
                                legBoundary[index] = leg.Depth;
                                index++;
                            }
                        }

                        Array.Sort(legBoundary);
                        // Duplicates are collapsed as in the top chain. NoOfLegs only drops while
                        // at least two entries remain, so index 0 stays valid for legBoundaryDim.
                        for (int i = 0; i < (NoOfLegs - 1); ++i)
                        {
                            if (legBoundary[i] == legBoundary[i + 1])
                            {
                                for (int j = i + 1; j < NoOfLegs - 1; ++j)
                                    legBoundary[j] = legBoundary[j + 1];
                                NoOfLegs--;
                            }
                        }
                        var legBoundaryDim = new double[NoOfLegs];
                        legBoundaryDim[0] = legBoundary[0];
                        for (int i = 1; i < NoOfLegs; ++i)
                            legBoundaryDim[i] = legBoundary[i] - legBoundary[i - 1];

                        double accLegDist = 0;
                        for (int i = 0; i < NoOfLegs; ++i)
                        {
                            accLegDist += legBoundaryDim[i];
                            points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.PanelThickness / 12.0 + accLegDist / 12.0)));
                            NotesList.Add((legBoundaryDim[i] / 12.0).FeetToString(Units.USCustomary, true));
                        }
                    }
                }
            }
            else
            {
                // Same as the exterior branch with the interior and exterior wythe order swapped;
                // the leg part below is identical.
                if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
                {
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.InteriorWytheThickness / 12.0)));
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.InteriorWytheThickness / 12.0 + c.Member.InsulationThickness / 12.0)));
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.InteriorWytheThickness / 12.0 + c.Member.InsulationThickness / 12.0 + c.Member.ExteriorWytheThickness / 12.0)));

                    NotesList.Add((c.Member.InteriorWytheThickness / 12.0).FeetToString(Units.USCustomary, true));
                    NotesList.Add((c.Member.InsulationThickness / 12.0).FeetToString(Units.USCustomary, true));
                    NotesList.Add((c.Member.ExteriorWytheThickness / 12.0).FeetToString(Units.USCustomary, true));
                }
                else
                {
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.Thickness / 12.0)));
                    NotesList.Add((c.Member.Thickness / 12.0).FeetToString(Units.USCustomary, true));
                }
                if (c.Member.NoOfLegs > 0)
                {
                    int NoOfLegs = 0;
                    foreach (var leg in c.Member.Legs)
                    {
                        if (leg.Depth > 0 && leg.ExteriorWidth > 0 && leg.InteriorWidth > 0)
                            NoOfLegs++;
                    }
                    if (NoOfLegs > 0)
                    {
                        double[] BottomTopBoundary = new double[NoOfLegs];
                        int index = 0;
                        foreach (var leg in c.Member.Legs)
                        {
                            if (leg.Depth > 0 && leg.ExteriorWidth > 0 && leg.InteriorWidth > 0)
                            {
                                BottomTopBoundary[index] = leg.Depth;
                                index++;
                            }
                        }

                        Array.Sort(BottomTopBoundary);
                        for (int i = 0; i < (NoOfLegs - 1); ++i)
                        {
                            if (BottomTopBoundary[i] == BottomTopBoundary[i + 1])
                            {
                                for (int j = i + 1; j < NoOfLegs - 1; ++j)
                                    BottomTopBoundary[j] = BottomTopBoundary[j + 1];
                                NoOfLegs--;
                            }
                        }
                        var BottomTopBoundaryDimension = new double[NoOfLegs];
                        BottomTopBoundaryDimension[0] = BottomTopBoundary[0];
                        for (int i = 1; i < NoOfLegs; ++i)
                            BottomTopBoundaryDimension[i] = BottomTopBoundary[i] - BottomTopBoundary[i - 1];

                        double accLegDist = 0;
                        for (int i = 0; i < NoOfLegs; ++i)
                        {
                            accLegDist += BottomTopBoundaryDimension[i];
                            points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + 3, crossMapper.MapY(c.Member.PanelThickness / 12.0 + accLegDist / 12.0)));
                            NotesList.Add((BottomTopBoundaryDimension[i] / 12.0).FeetToString(Units.USCustomary, true));
                        }
                    }
                }
            }

            // The vertical dimension line sits spacing units to the right of the panel and spans
            // the full drawn height, legs included.
            var line1 = new Renledex.Core.Geometry.LineSegment2D(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + spacing, crossMapper.MapY(0)), new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth) + spacing, crossMapper.MapY(panelHeight)));
            notesXLength = new List<double>();
            foreach (string str in NotesList)
                notesXLength.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(str, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch).Width);

            FilterDimensions(ref points1, ref notesXLength, ref NotesList, 0.00000001);
            // Offsets here are about 6.67, 10 and 13.33. The value -90 is passed where the
            // horizontal chains pass 0.
            Renledex.Graphics.Dimension.Dimension.CreateDimensions(out lines, out dimensions, points1, line1, notesXLength, -1, spacing * 2.0 / 3.0, spacing * 3.0 / 3.0, spacing * 4.0 / 3.0, 4);
            Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, dimensions, notesXLength, Brushes.Black, 0.5, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch, -90, NotesList);
            #endregion
            // The bottom chain is drawn only when at least one void shape was added.
            if(VidsCount>0)
            #region "Draw Bottom Dimensions"
            {
                // Holds void centres in feet. The loop repeats the drawing loop's skip tests and
                // spacing so the centres line up with the drawn voids.
                double[] voidBoundaries = new double[VidsCount];
                int voidCount = 0;
                for (int v = 0; v < c.Member.VoidLocations.Count; ++v)
                {
                    if (c.Member.VoidLocations[v].Designation == null)
                        continue;
                    if (
                        c.Member.VoidLocations[v].Designation.Height == 0 ||
                        c.Member.VoidLocations[v].Designation.Width == 0 ||
                        c.Member.VoidLocations[v].NoOfVoids <= 0
                        )
                        continue;
                    double spaceBtwVoids = (panelWidth * 12.0 - c.Member.VoidLocations[v].LocFromEnd - c.Member.VoidLocations[v].LocFromStart - c.Member.VoidLocations[v].Designation.Width) / (c.Member.VoidLocations[v].NoOfVoids - 1);
                    double ExtraDistToCenter = 0;
                    // As in the drawing loop, a single void is centred in the free width and its
                    // pitch is zeroed.
                    if (double.IsInfinity(spaceBtwVoids))
                    {
                        ExtraDistToCenter = (c.Member.PanelWidth - (c.Member.VoidLocations[v].LocFromStart / 12.0) - (c.Member.VoidLocations[v].LocFromEnd / 12.0) - (c.Member.VoidLocations[v].Designation.Width / 12.0)) / 2;
                        spaceBtwVoids = 0;
                    }
                    for (int i = 0; i < c.Member.VoidLocations[v].NoOfVoids; i++)
                    {
                        // Each centre is the left edge plus half the void width. In the three-void
                        // example, 1 + 0.333 = 1.333 ft, then each step adds 44/12, giving 5 and
                        // 8.667 ft.
                        voidBoundaries[voidCount] = c.Member.VoidLocations[v].LocFromStart / 12.0 +
                                                    c.Member.VoidLocations[v].Designation.Width / 12D / 2D +
                                                    i * spaceBtwVoids / 12.0 + ExtraDistToCenter;
                        voidCount++;
                    }
                }
                // Centres from all locations are sorted together. The panel end, already in feet,
                // is then appended as the closing boundary and the count grows by one.
                Array.Sort<double>(voidBoundaries);
                Array.Resize<double>(ref voidBoundaries, VidsCount + 1);
                voidBoundaries[VidsCount] = panelWidth;
                VidsCount++;
                // Coinciding centres are collapsed into one boundary, the same way as in the other
                // chains.
                for (int i = 0; i < (VidsCount - 1); ++i)
                {
                    if (voidBoundaries[i] == voidBoundaries[i + 1])
                    {
                        for (int j = i + 1; j < VidsCount - 1; ++j)
                            voidBoundaries[j] = voidBoundaries[j + 1];
                        VidsCount--;
                    }
                }
                // A boundary at 0 is dropped because the chain already starts at 0.
                if (voidBoundaries[0] == 0)
                {
                    for (int i = 0; i < VidsCount - 1; ++i)
                        voidBoundaries[i] = voidBoundaries[i + 1];
                    VidsCount--;
                }

                // The first dimension runs from 0 to the first centre, then come the
                // centre-to-centre gaps, then the gap from the last centre to the panel end. In
                // the example this gives 1.333, 3.667, 3.667 and 1.333 ft.
                double[] voidDimensions = new double[VidsCount];
                voidDimensions[0] = voidBoundaries[0];
                for (int i = 1; i < VidsCount; ++i)
                    voidDimensions[i] = voidBoundaries[i] - voidBoundaries[i - 1];

                points1 = new List<Renledex.Core.Geometry.Point2D>();
                // Points sit 3 units beyond the mapped panelHeight level. The values are already
                // in feet, so no division by 12 is applied here.
                points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(0), crossMapper.MapY(panelHeight) + 3));
                for (int i = 0; i < VidsCount; ++i)
                {
                    points1.Add(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(voidBoundaries[i]), crossMapper.MapY(panelHeight) + 3));
                }

                var line2 = new Renledex.Core.Geometry.LineSegment2D(new Renledex.Core.Geometry.Point2D(crossMapper.MapX(0), crossMapper.MapY(panelHeight) + spacing), new Renledex.Core.Geometry.Point2D(crossMapper.MapX(panelWidth), crossMapper.MapY(panelHeight) + spacing));
                NotesList = new List<string>();
                for (int i = 0; i < VidsCount; ++i)
                    NotesList.Add(voidDimensions[i].FeetToString(Units.USCustomary, true));

                notesXLength = new List<double>();
                foreach (string str in NotesList)
                    notesXLength.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(str, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch).Width);

                FilterDimensions(ref points1, ref notesXLength, ref NotesList, 0.00000001);
                // Direction 1 and negated offsets (about -3.33, -6.67 and -10) are passed where
                // the top chain uses -1 and positive offsets.
                Renledex.Graphics.Dimension.Dimension.CreateDimensions(out lines, out dimensions, points1, line2, notesXLength, 1, -spacing * 1.0d / 3, -spacing * 2.0d / 3, -spacing, 4);
                Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, dimensions, notesXLength, Brushes.Black, 0.5, fontSize, standardFontFamily, standardFontStyle, standardFontWeight, standardFontStretch, 0, NotesList);
            }
            #endregion
        }
        #endregion
    }
}
