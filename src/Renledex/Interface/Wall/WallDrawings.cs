/*
 * Draws a retaining wall section and its annotations onto a WPF Canvas from the dimensions in a
 * RetainingWallProject's Member: the concrete outline, a dimensioned figure with fill and water
 * levels, footing and stem reinforcement bars, and surcharge load arrows. Each public method first
 * rebuilds a drawing extent (width and height in model units) from the member. It hands that
 * extent and the canvas to a CanvasMapper, then positions Line, Polygon and Rectangle children
 * through MapX, MapY and Scale. DrawRetainingWallFigure and DrawRetainingWallLoads call
 * DrawRetainingWall for the outline, passing the soil flag that makes its extent equal to their
 * own, so outline and overlays share one scale. No method clears the canvas; each only adds
 * children to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Reinforcement;
using Renledex.Core.Wall;
using Renledex.Core.Project;
using Renledex.Core.Force;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Graphics.Dimension;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Interface.Wall
{
    /// <summary>
    /// Holds no fields; each call recomputes every coordinate from r.Member. The methods can
    /// therefore run in any order, but repeated calls stack new shapes on top of whatever the
    /// canvas already holds.
    /// </summary>
    public static class WallDrawings
    {
        /// <summary>
        /// Draws the wall outline as separate one-pixel black Line segments, starting at the
        /// bottom-left of the section and working upward. The extent fixed here sets the
        /// CanvasMapper scale; with bUseSoil true the height also covers the back-fill surface,
        /// leaving room for soil lines that a caller draws later. The footing and key are drawn
        /// first when present, then one of three stem branches runs: tapered, pedestal or plain.
        /// Every path returns early except the plain stem without a footing, whose base line is
        /// finished by the last two statements.
        /// </summary>
        public static void DrawRetainingWall(ref Canvas memberCanvas, RetainingWallProject r, Boolean bUseSoil)
        {
            // width starts as the bare stem thickness, and taperLocation as StemStart, the x at
            // which the stem section starts on the footing top: the foot of the left taper when
            // tapered, the stem's left face otherwise. The checks below replace both. Example: a
            // 96-wide footing with StemStart 24 keeps taperLocation at 24, while a footing-less
            // stem with a 6-wide left pedestal gets taperLocation 6.
            double width = r.Member.StemThickness;
            double height = 0;
            double taperLocation = r.Member.StemStart;
            double thickness = 0;
            double keyHeight = 0;
            // Height of the back-fill surface above the footing top at the drawing's right end
            // once a slope is applied; here it only feeds the extent check below.
            double rightFillyHeight = 0;

            // The extent rules are checked in order: a footing sets the width, otherwise the stem
            // plus its tapers, otherwise the stem plus its pedestals. Without a footing StemStart
            // is dropped, and the stem starts at 0, or just past the left pedestal.
            if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                width = r.Member.FootingWidth;
                thickness = r.Member.FootingThickness;
            }
            else if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                width = r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth;
                taperLocation = 0;
            }
            else if (r.Member.PedestalHeight > 0)
            {
                width = r.Member.LeftPedestalWidth + r.Member.StemThickness + r.Member.RightPedestalWidth;
                taperLocation = r.Member.LeftPedestalWidth;
            }
            else
            {
                taperLocation = 0;
            }

            // A key counts only when a footing exists as well, so keyHeight stays 0 for a
            // footing-less wall. Every y below is offset by keyHeight, which lifts the footing and
            // stem above the key when there is one.
            if (r.Member.KeyHeight > 0 && r.Member.KeyWidth > 0 && r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                keyHeight = r.Member.KeyHeight;
            }

            // The height stacks stem, key, footing and (below) pedestal. Example: StemHeight 120,
            // KeyHeight 12 and FootingThickness 18 give 150 before any fill is considered.
            height = r.Member.StemHeight + keyHeight;
            
            if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                height += r.Member.FootingThickness;
            }

            // Pedestal height counts only when there is no taper, mirroring the branch order above
            // where a taper wins over a pedestal; a member with both is drawn tapered and its
            // pedestal is left out of the extent.
            if (r.Member.LeftTaperWidth <= 0 && r.Member.RightTaperWidth <= 0 && r.Member.PedestalHeight > 0)
            {
                height += r.Member.PedestalHeight;
            }
            
            // With bUseSoil false the extent is the concrete alone, which is what
            // DrawRetainingWallLoads needs, since it builds its own mapper from that same
            // concrete-only height.
            if (bUseSoil)
            {
                if (r.Member.BackFillSlope > 0)
                {
                    //Account for full depth of backfill
                    if (r.Member.BackFillSlopeLength > 0 || r.Member.BackFillSlopeLengthInfinite == true)
                    {
                        if (r.Member.BackFillSlopeLengthInfinite == false)
                        {
                            // A finite slope rises BackFillSlopeLength·tan(slope) above the fill
                            // depth; the slope in degrees is turned into radians by π/180.
                            // Example: depth 60, length 48, slope 20° gives 60 + 48 × 0.364 ≈
                            // 77.5.
                            rightFillyHeight = r.Member.BackFillDepth + r.Member.BackFillSlopeLength * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                        }
                        else if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                        {
                            // An endless slope rises across the whole heel behind the stem. With a
                            // taper the run is measured from the foot of the right taper to the
                            // drawing's right end: width 96, taperLocation 24, left taper 0, stem
                            // 12, right taper 6 leave a run of 54, and a 10° slope adds 54 × 0.176
                            // ≈ 9.5 to the depth.
                            rightFillyHeight = r.Member.BackFillDepth + (width - taperLocation - r.Member.StemThickness - r.Member.LeftTaperWidth - r.Member.RightTaperWidth) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                        }
                        else
                        {
                            // Without a taper the run starts at the stem's back face: width 96,
                            // taperLocation 24 and stem 12 give a run of 60. With a pedestal the
                            // run still starts at the stem face, not at the pedestal's right edge.
                            rightFillyHeight = r.Member.BackFillDepth + (width - taperLocation - r.Member.StemThickness) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                        }

                        // Fill can only raise the extent, never lower it. The key and footing are
                        // added because fill depths are measured from the footing top. Example: a
                        // fill top of 77.5 plus key 12 and footing 18 gives 107.5, which stays
                        // below a 150 wall, so height is unchanged.
                        if (rightFillyHeight + keyHeight + thickness > height)
                        {
                            height = rightFillyHeight + keyHeight + thickness; //Exact geometry of wall
                        }
                    }
                    else
                    {
                        // A slope given with neither a length nor the infinite flag is treated as
                        // flat, so only the fill depth is checked.
                        if (r.Member.BackFillDepth + keyHeight + thickness > height)
                        {
                            height = r.Member.BackFillDepth + keyHeight + thickness;
                        }
                    }
                }
                else
                {
                    // Flat back fill: its depth above the footing top, plus footing and key, is
                    // compared with the concrete height.
                    if (r.Member.BackFillDepth + keyHeight + thickness > height)
                    {
                        height = r.Member.BackFillDepth + keyHeight + thickness;
                    }
                }
            }

            // The same margin of 15 is used by the figure as the spacing of its dimension lines;
            // four times it (60) goes to both margin arguments of CanvasMapper.
            double canvasMargin = 15;
            // This mapper's extent has to equal what DrawRetainingWallFigure and
            // DrawRetainingWallLoads compute for themselves, because they draw their overlays on
            // the same canvas with their own mapper. A change to any extent rule above must be
            // made in those methods too, or the outline and overlays drift apart.
            var canvasMapper = new CanvasMapper(width, height, canvasMargin * 4, canvasMargin * 4, memberCanvas);
            // One Line variable is reused, but each segment gets a fresh Line before it is styled
            // and added, because a WPF element can have only one parent and adding the same
            // instance twice throws.
            var line = new Line();

            //Construct polygon from bottom-left
            if (thickness > 0)
            {
                // With a key the footing underside breaks into pieces around the key's three
                // sides: underside left of the key at y = KeyHeight, key left side, key bottom at
                // y = 0, key right side, and underside right of the key.
                if (keyHeight > 0)
                {
                    // A key starting at x = 0 has no underside to its left, so this piece is
                    // skipped rather than drawn with zero length.
                    if (r.Member.KeyStart > 0)
                    {
                        line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.X2 = r.Member.KeyStart * canvasMapper.Scale;
                        Canvas.SetLeft(line, canvasMapper.MapX(0));
                        Canvas.SetBottom(line, canvasMapper.MapY(r.Member.KeyHeight));
                        memberCanvas.Children.Add(line);
                    }
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.Y2 = r.Member.KeyHeight * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart));
                    Canvas.SetBottom(line, canvasMapper.MapY(0));
                    memberCanvas.Children.Add(line);

                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = r.Member.KeyWidth * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart));
                    Canvas.SetBottom(line, canvasMapper.MapY(0));
                    memberCanvas.Children.Add(line);

                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.Y2 = r.Member.KeyHeight * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth));
                    Canvas.SetBottom(line, canvasMapper.MapY(0));
                    memberCanvas.Children.Add(line);

                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    // The underside right of the key runs to the footing's right end. Example:
                    // FootingWidth 96, KeyStart 30, KeyWidth 12 give a 54-long piece starting at x
                    // = 42.
                    line.X2 = (r.Member.FootingWidth - r.Member.KeyStart - r.Member.KeyWidth) * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth));
                    Canvas.SetBottom(line, canvasMapper.MapY(r.Member.KeyHeight));
                    memberCanvas.Children.Add(line);
                }
                else
                {
                    // Without a key the footing underside is one segment along y = 0; keyHeight is
                    // 0 in this case.
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = r.Member.FootingWidth * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(0));
                    Canvas.SetBottom(line, canvasMapper.MapY(0));
                    memberCanvas.Children.Add(line);
                }

                // Both footing sides start at keyHeight, so with a key they stand on the underside
                // rather than reaching down to the key's bottom. The footing top is not drawn
                // here; each stem branch draws it in pieces either side of the stem.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.FootingThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.FootingThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.FootingWidth));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
                memberCanvas.Children.Add(line);
            }

            // Tapered stem. The footing top is split around the stem's base, so no line runs under
            // the stem: a toe piece from 0 to taperLocation and a heel piece from the foot of the
            // right taper to the right end.
            if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                // taperLocation is non-zero here only when a footing set it to StemStart, because
                // the taper rule otherwise sets it to 0; FootingThickness therefore equals
                // thickness in this y.
                if (taperLocation > 0)
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = taperLocation * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(0));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + r.Member.FootingThickness));
                    memberCanvas.Children.Add(line);
                }

                // Left sloped face. With X1 = LeftTaperWidth and Y2 = StemHeight, and WPF local y
                // growing downward, the line's lower end sits at the anchor (taperLocation on the
                // footing top) and its upper end lies LeftTaperWidth to the right at the stem top.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X1 = r.Member.LeftTaperWidth * canvasMapper.Scale;
                line.Y2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                memberCanvas.Children.Add(line);

                // Stem top, starting where the left slope ends at taperLocation + LeftTaperWidth.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness + r.Member.StemHeight));
                memberCanvas.Children.Add(line);

                // Right sloped face. The anchor is the foot of the right taper and X2 is negative,
                // so the upper end lies RightTaperWidth to its left at the stem top's right
                // corner. Example: taperLocation 24, tapers 6 and 6 and stem 12 put the anchor at
                // x = 48 and the top corner at x = 42.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = -r.Member.RightTaperWidth * canvasMapper.Scale;
                line.Y1 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                memberCanvas.Children.Add(line);

                // Heel piece of the footing top, from the foot of the right taper to the footing's
                // right end. Example: width 96 with the anchor at 48 gives a 48-long piece.
                if (thickness > 0)
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = (width - taperLocation - r.Member.LeftTaperWidth - r.Member.StemThickness - r.Member.RightTaperWidth) * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                    memberCanvas.Children.Add(line);
                }
                else
                {
                    // Without a footing the base is one segment under the whole tapered stem at y
                    // = keyHeight, which is 0 here because a key needs a footing.
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = (r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth) * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(0));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
                    memberCanvas.Children.Add(line);
                }

                // The taper branch ends the method here; the trailing statements after the if
                // serve only the plain stem without a footing.
                return;
            }
            else if (r.Member.PedestalHeight > 0)
            {
                // Pedestal branch: the outline steps from the footing top (or y = 0) up to the
                // pedestal top, then the stem rises from it. This first piece is the toe of the
                // footing top, from 0 to the pedestal's left face. With a footing taperLocation is
                // StemStart, so StemStart 30 and LeftPedestalWidth 8 give 22; without one
                // taperLocation equals LeftPedestalWidth and the piece has zero length.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = (taperLocation - r.Member.LeftPedestalWidth) * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + r.Member.FootingThickness));
                memberCanvas.Children.Add(line);

                // In turn follow the left pedestal's side, its top left of the stem, the stem's
                // left face, the stem top, the stem's right face, the pedestal top right of the
                // stem and its right side, each anchored from taperLocation, the stem's left face
                // in this branch.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.PedestalHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation - r.Member.LeftPedestalWidth));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.LeftPedestalWidth * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation - r.Member.LeftPedestalWidth));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness + r.Member.PedestalHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness + r.Member.PedestalHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness + r.Member.PedestalHeight + r.Member.StemHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.StemThickness));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness + r.Member.PedestalHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.RightPedestalWidth * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.StemThickness));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness + r.Member.PedestalHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.PedestalHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightPedestalWidth));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                memberCanvas.Children.Add(line);

                // thickness > 0 means a footing, where taperLocation equals StemStart, so the heel
                // piece uses StemStart and runs from the pedestal's right edge to FootingWidth.
                // Example: FootingWidth 96, StemStart 30, stem 12, RightPedestalWidth 8 give a
                // 46-long piece starting at x = 50.
                if (thickness > 0)
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = (r.Member.FootingWidth - r.Member.StemStart - r.Member.StemThickness - r.Member.RightPedestalWidth) * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightPedestalWidth));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                    memberCanvas.Children.Add(line);
                }
                else
                {
                    // Without a footing the base spans the whole pedestal width from x = 0, at y =
                    // keyHeight, which is 0 here.
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = (r.Member.LeftPedestalWidth + r.Member.StemThickness + r.Member.RightPedestalWidth) * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(0));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
                    memberCanvas.Children.Add(line);
                }
                // The pedestal branch also returns early, before the trailing statements.
                return;
            }
            else
            {
                // Plain stem. With a footing the toe piece of the footing top comes first;
                // taperLocation is non-zero only when a footing set it, so FootingThickness is the
                // correct y for it.
                if (taperLocation > 0)
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = taperLocation * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(0));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + r.Member.FootingThickness));
                    memberCanvas.Children.Add(line);
                }

                // The stem's left face, top and right face follow, all rising StemHeight from the
                // footing top at keyHeight + thickness.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight+ thickness+ r.Member.StemHeight));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.StemThickness));
                Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                memberCanvas.Children.Add(line);

                // With a footing the heel piece runs from the stem's back face to the footing end
                // and the method returns; this is the last exit for walls with a footing.
                if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = (width - taperLocation - r.Member.StemThickness) * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(taperLocation + r.Member.StemThickness));
                    Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + thickness));
                    memberCanvas.Children.Add(line);
                    return;
                }
                else
                {
                    // Without a footing the base line is only half set up here: its length and
                    // Left are set, and the statements after the if give it its Bottom and add it.
                    // Removing those statements would leave this wall's outline open at the
                    // bottom.
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = r.Member.StemThickness * canvasMapper.Scale;
                    Canvas.SetLeft(line, canvasMapper.MapX(taperLocation));
                }
            }

            // Reached only by the plain stem without a footing, since every other path has
            // returned; keyHeight is 0 here, so the base lies on y = 0.
            Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
            memberCanvas.Children.Add(line);
        }
    
        /// <summary>
        /// Builds the annotated figure: the outline with soil via DrawRetainingWall, then dimension
        /// chains for the footing, key and stem, the front and back fill surfaces with their
        /// depths, and water levels with a marker. The extent is computed exactly as
        /// DrawRetainingWall computes it with bUseSoil true, and this method's mapper places every
        /// annotation. Each dimension follows one pattern: canvas points along the measured edge, a
        /// reference line parallel to it, the label strings and their measured widths, then
        /// Dimension.CreateDimensions followed by Dimension.DrawDimensionOnCanvas.
        /// </summary>
        public static void DrawRetainingWallFigure(ref Canvas memberCanvas, RetainingWallProject r)
        {
            double width = r.Member.StemThickness;
            double height = 0;
            double taperLocation = r.Member.StemStart;
            double thickness = 0;
            double keyHeight = 0;
            double rightFillyHeight = 0;
            // leftFillInterceptDist is reused by every fill and water section below as the x where
            // that fill meets the wall; each section sets it afresh before use.
            double leftFillInterceptDist = 0;
            // Measured points are moved offset (3) pixels off the edge they dimension, and
            // reference lines sit canvasMargin (15) pixels off it.
            double offset = 3;

            if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                width = r.Member.FootingWidth;
                thickness = r.Member.FootingThickness;
            }
            else if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                width = r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth;
                taperLocation = 0;
            }
            else if (r.Member.PedestalHeight > 0)
            {
                width = r.Member.LeftPedestalWidth + r.Member.StemThickness + r.Member.RightPedestalWidth;
                taperLocation = r.Member.LeftPedestalWidth;
            }
            else
            {
                taperLocation = 0;
            }

            if (r.Member.KeyHeight > 0 && r.Member.KeyWidth > 0 && r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                keyHeight = r.Member.KeyHeight;
            }

            height = r.Member.StemHeight + keyHeight;
            
            if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                height += r.Member.FootingThickness;
            }

            if (r.Member.LeftTaperWidth <= 0 && r.Member.RightTaperWidth <= 0 && r.Member.PedestalHeight > 0)
            {
                height += r.Member.PedestalHeight;
            }

            // wallHeight keeps the concrete-only height before fill can raise the extent; the
            // right-taper dimension and both water markers use it instead of height.
            double wallHeight = height;

            // The same fill rules as DrawRetainingWall with bUseSoil true, so both mappers get an
            // equal extent and the outline lines up with the annotations drawn here.
            if (r.Member.BackFillSlope > 0)
            {
                //Account for full depth of backfill
                if (r.Member.BackFillSlopeLength > 0 || r.Member.BackFillSlopeLengthInfinite == true)
                {
                    if (r.Member.BackFillSlopeLengthInfinite == false)
                    {
                        rightFillyHeight = r.Member.BackFillDepth + r.Member.BackFillSlopeLength * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                    }
                    else if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                    {
                        rightFillyHeight = r.Member.BackFillDepth + (width - taperLocation - r.Member.StemThickness - r.Member.LeftTaperWidth - r.Member.RightTaperWidth) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                    }
                    else
                    {
                        rightFillyHeight = r.Member.BackFillDepth + (width - taperLocation - r.Member.StemThickness) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                    }

                    if(rightFillyHeight + keyHeight + thickness>height)
                    {
                        height = rightFillyHeight + keyHeight + thickness; //Exact geometry of wall
                    }
                }
                else
                {
                    if (r.Member.BackFillDepth + keyHeight + thickness > height)
                    {
                        height = r.Member.BackFillDepth + keyHeight + thickness;
                    }
                }
            }
            else
            {
                if (r.Member.BackFillDepth + keyHeight + thickness > height)
                {
                    height = r.Member.BackFillDepth + keyHeight + thickness;
                }
            }

            double canvasMargin = 15;
            var canvasMapper = new CanvasMapper(width, height, canvasMargin * 4, canvasMargin * 4, memberCanvas);

            // bUseSoil is true so the outline's own mapper, built inside that method, also
            // includes the fill height computed here; passing false would draw the outline at a
            // different scale from these dimensions.
            DrawRetainingWall(ref memberCanvas, r, true);
            // Labels are measured and drawn with the same Segoe UI 11 normal font, so the widths
            // handed to CreateDimensions match the text DrawDimensionOnCanvas renders.
            FontFamily ffam = new System.Windows.Media.FontFamily("Segoe UI");
            FontStyle fstyle = FontStyles.Normal;
            FontWeight fwgt = FontWeights.Normal;
            FontStretch fstr = FontStretches.Normal;
            double fontSize = 11;

            // Footing dimensions exist only when there is a footing. The dimension points are
            // measured down from the top, so each y is given as height minus its height above the
            // base: the footing underside, keyHeight above the base, becomes height − keyHeight.
            if (thickness > 0)
            {
                if (keyHeight > 0)
                {
                    // KeyStart dimension, level with the footing underside (KeyHeight above the
                    // base) and left of the key; it is skipped when the key starts at x = 0.
                    if (r.Member.KeyStart > 0)
                    {
                        List<Point2D> pntList = new List<Point2D>();
                        pntList.Add(new Point2D(canvasMapper.MapX(0), canvasMapper.MapY(height - r.Member.KeyHeight) + offset));
                        pntList.Add(new Point2D(canvasMapper.MapX(r.Member.KeyStart), canvasMapper.MapY(height - r.Member.KeyHeight) + offset));
                        LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(0), canvasMapper.MapY(height - r.Member.KeyHeight) + canvasMargin), new Point2D(canvasMapper.MapX(r.Member.KeyStart), canvasMapper.MapY(height - r.Member.KeyHeight) + canvasMargin));
                        List<string> dimText = new List<string>();
                        // Model lengths are divided by 12 before EyeshotUltilies.FeetToString
                        // formats them in US customary units; a KeyStart of 30 is passed in as
                        // 2.5.
                        dimText.Add(EyeshotUltilies.FeetToString(r.Member.KeyStart / 12, Units.USCustomary, true));
                        List<double> stringWidth = new List<double>();
                        // One measured width per label, in the same order as dimText; in every
                        // call below the point list has one more entry than the label list, one
                        // label per gap between consecutive points.
                        for (int i = 0; i < dimText.Count(); i++)
                        {
                            stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                        }
                        List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                        List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                        // The spacings passed are a third, two thirds and one times canvasMargin
                        // (5, 10, 15) with a side flag of −1; every call below repeats these
                        // values except the key width.
                        Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                        Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr, 0, dimText);
                    }

                    // Key width, dimensioned along the very bottom of the drawing (y = height, the
                    // key's bottom face).
                    List<Point2D> pntList2 = new List<Point2D>();
                    pntList2.Add(new Point2D(canvasMapper.MapX(r.Member.KeyStart), canvasMapper.MapY(height) + offset));
                    pntList2.Add(new Point2D(canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth), canvasMapper.MapY(height) + offset));
                    LineSegment2D topLine2 = new LineSegment2D(new Point2D(canvasMapper.MapX(r.Member.KeyStart), canvasMapper.MapY(height) + canvasMargin / 2), new Point2D(canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth), canvasMapper.MapY(height) + canvasMargin / 2));
                    List<string> dimText2 = new List<string>();
                    dimText2.Add(EyeshotUltilies.FeetToString(r.Member.KeyWidth / 12, Units.USCustomary, true));
                    List<double> stringWidth2 = new List<double>();
                    for (int i = 0; i < dimText2.Count(); i++)
                    {
                        stringWidth2.Add(Dimension.MeasureString(dimText2[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines2 = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim2 = new List<LeaderedDim>();
                    // This call alone passes side flag 1 with negated spacings (−5, −10, −15); all
                    // other calls pass −1 with positive ones.
                    Dimension.CreateDimensions(out resultantLines2, out resultantLDim2, pntList2, topLine2, stringWidth2, 1, -canvasMargin * 1 / 3, -canvasMargin * 2 / 3, -canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines2, resultantLDim2, stringWidth2, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr, 0, dimText2);

                    // Key height, on a vertical reference line canvasMargin right of the key's
                    // right side, from the footing underside down to the key bottom.
                    List<Point2D> pntList3 = new List<Point2D>();
                    pntList3.Add(new Point2D(canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth) + offset, canvasMapper.MapY(height - r.Member.KeyHeight)));
                    pntList3.Add(new Point2D(canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth) + offset, canvasMapper.MapY(height)));
                    LineSegment2D topLine3 = new LineSegment2D(new Point2D(canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth) + canvasMargin, canvasMapper.MapY(height - r.Member.KeyHeight)), new Point2D(canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth) + canvasMargin, canvasMapper.MapY(height)));
                    List<string> dimText3 = new List<string>();
                    dimText3.Add(EyeshotUltilies.FeetToString(r.Member.KeyHeight / 12, Units.USCustomary, true));
                    List<double> stringWidth3 = new List<double>();
                    for (int i = 0; i < dimText3.Count(); i++)
                    {
                        stringWidth3.Add(Dimension.MeasureString(dimText3[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines3 = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim3 = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines3, out resultantLDim3, pntList3, topLine3, stringWidth3, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines3, resultantLDim3, stringWidth3, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr, 0, dimText3);

                }

                // Overall footing width. Its points lie on the footing underside, but its
                // reference line is canvasMargin past the drawing's bottom (height), so with a key
                // the dimension clears the key instead of crossing it.
                List<Point2D> pntList4 = new List<Point2D>();
                pntList4.Add(new Point2D(canvasMapper.MapX(0), canvasMapper.MapY(height - keyHeight) + offset));
                pntList4.Add(new Point2D(canvasMapper.MapX(width), canvasMapper.MapY(height - keyHeight) + offset));
                LineSegment2D topLine4 = new LineSegment2D(new Point2D(canvasMapper.MapX(0), canvasMapper.MapY(height) + canvasMargin), new Point2D(canvasMapper.MapX(width), canvasMapper.MapY(height) + canvasMargin));
                List<string> dimText4 = new List<string>();
                dimText4.Add(EyeshotUltilies.FeetToString(width / 12, Units.USCustomary, true));
                List<double> stringWidth4 = new List<double>();
                for (int i = 0; i < dimText4.Count(); i++)
                {
                    stringWidth4.Add(Dimension.MeasureString(dimText4[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines4 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim4 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines4, out resultantLDim4, pntList4, topLine4, stringWidth4, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines4, resultantLDim4, stringWidth4, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText4);

                // Footing thickness, on the right end between the footing underside and the
                // footing top.
                List<Point2D> pntList5 = new List<Point2D>();
                pntList5.Add(new Point2D(canvasMapper.MapX(width) + offset, canvasMapper.MapY(height - keyHeight)));
                pntList5.Add(new Point2D(canvasMapper.MapX(width) + offset, canvasMapper.MapY(height - r.Member.FootingThickness - keyHeight)));
                LineSegment2D topLine5 = new LineSegment2D(new Point2D(canvasMapper.MapX(width) + canvasMargin, canvasMapper.MapY(height - keyHeight)), new Point2D(canvasMapper.MapX(width) + canvasMargin, canvasMapper.MapY(height - r.Member.FootingThickness - keyHeight)));
                List<string> dimText5 = new List<string>();
                dimText5.Add(EyeshotUltilies.FeetToString(r.Member.FootingThickness / 12, Units.USCustomary, true));
                List<double> stringWidth5 = new List<double>();
                for (int i = 0; i < dimText5.Count(); i++)
                {
                    stringWidth5.Add(Dimension.MeasureString(dimText5[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines5 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim5 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines5, out resultantLDim5, pntList5, topLine5, stringWidth5, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines5, resultantLDim5, stringWidth5, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText5);

                // StemStart dimension along the footing top from x = 0 to the stem's start, with
                // the offsets subtracted instead of added so it sits above the toe.
                if (r.Member.StemStart > 0)
                {
                    List<Point2D> pntList6 = new List<Point2D>();
                    pntList6.Add(new Point2D(canvasMapper.MapX(0), canvasMapper.MapY(height - r.Member.FootingThickness - keyHeight) - offset));
                    pntList6.Add(new Point2D(canvasMapper.MapX(r.Member.StemStart), canvasMapper.MapY(height - r.Member.FootingThickness - keyHeight) - offset));
                    LineSegment2D topLine6 = new LineSegment2D(new Point2D(canvasMapper.MapX(0), canvasMapper.MapY(height - r.Member.FootingThickness - keyHeight) - canvasMargin), new Point2D(canvasMapper.MapX(r.Member.StemStart), canvasMapper.MapY(height - r.Member.FootingThickness - keyHeight) - canvasMargin));
                    List<string> dimText6 = new List<string>();
                    dimText6.Add(EyeshotUltilies.FeetToString(r.Member.StemStart / 12, Units.USCustomary, true));
                    List<double> stringWidth6 = new List<double>();
                    for (int i = 0; i < dimText6.Count(); i++)
                    {
                        stringWidth6.Add(Dimension.MeasureString(dimText6[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines6 = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim6 = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines6, out resultantLDim6, pntList6, topLine6, stringWidth6, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines6, resultantLDim6, stringWidth6, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText6);
                }
            }

            // Tapered stem dimensions: a chain across the top of the stem, then the stem height on
            // the right.
            if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                if (r.Member.LeftTaperWidth > 0 && r.Member.RightTaperWidth > 0)
                {
                    // With both tapers the chain has four points, base-left, top-left, top-right
                    // and base-right, giving three labels: left taper, stem thickness, right
                    // taper. The reference line runs canvasMargin above the stem top.
                    List<Point2D> pntList = new List<Point2D>();
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth), canvasMapper.MapY(height - keyHeight - thickness) - offset));
                    LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin));
                    List<string> dimText = new List<string>();
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.LeftTaperWidth / 12, Units.USCustomary, true));
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.StemThickness / 12, Units.USCustomary, true));
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.RightTaperWidth / 12, Units.USCustomary, true));
                    List<double> stringWidth = new List<double>();
                    for (int i = 0; i < dimText.Count(); i++)
                    {
                        stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText);
                }
                else if(r.Member.LeftTaperWidth > 0)
                {

                    // Left taper only: three points and two labels, left taper and stem thickness,
                    // ending at the stem top's right corner.
                    List<Point2D> pntList = new List<Point2D>();
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                    LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin));
                    List<string> dimText = new List<string>();
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.LeftTaperWidth / 12, Units.USCustomary, true));
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.StemThickness / 12, Units.USCustomary, true));
                    List<double> stringWidth = new List<double>();
                    for (int i = 0; i < dimText.Count(); i++)
                    {
                        stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText);

                }
                else
                {
                    // Right taper only: the points are the stem's base-left corner, its top-right
                    // corner and the foot of the right taper, the last with its y taken from
                    // wallHeight; the labels are stem thickness and right taper.
                    List<Point2D> pntList = new List<Point2D>();
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightTaperWidth), canvasMapper.MapY(wallHeight - thickness - keyHeight) - offset));
                    LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin));
                    List<string> dimText = new List<string>();
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.StemThickness / 12, Units.USCustomary, true));
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.RightTaperWidth / 12, Units.USCustomary, true));
                    List<double> stringWidth = new List<double>();
                    for (int i = 0; i < dimText.Count(); i++)
                    {
                        stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText);
                }

                // Stem height on the right, from the foot of the right taper up to the stem's
                // top-right corner, with the reference line canvasMargin right of the taper's
                // foot.
                List<Point2D> pntList2 = new List<Point2D>();
                pntList2.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.LeftTaperWidth + r.Member.RightTaperWidth) + offset, canvasMapper.MapY(height - keyHeight - thickness)));
                pntList2.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.LeftTaperWidth) + offset, canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight)));
                LineSegment2D topLine2 = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.LeftTaperWidth + r.Member.RightTaperWidth) + canvasMargin, canvasMapper.MapY(height - keyHeight - thickness)), new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.LeftTaperWidth + r.Member.RightTaperWidth) + canvasMargin, canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight)));
                List<string> dimText2 = new List<string>();
                dimText2.Add(EyeshotUltilies.FeetToString(r.Member.StemHeight / 12, Units.USCustomary, true));
                List<double> stringWidth2 = new List<double>();
                for (int i = 0; i < dimText2.Count(); i++)
                {
                    stringWidth2.Add(Dimension.MeasureString(dimText2[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines2 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim2 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines2, out resultantLDim2, pntList2, topLine2, stringWidth2, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines2, resultantLDim2, stringWidth2, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText2);

            }
            else if (r.Member.PedestalHeight > 0)
            {
                // Pedestal dimensions: each pedestal width along the pedestal top, only when
                // non-zero, then the stem thickness at the top and a vertical chain on the right.
                if (r.Member.LeftPedestalWidth > 0)
                {
                    List<Point2D> pntList = new List<Point2D>();
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation - r.Member.LeftPedestalWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - offset));
                    pntList.Add(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - offset));
                    LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation - r.Member.LeftPedestalWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - canvasMargin));
                    List<string> dimText = new List<string>();
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.LeftPedestalWidth / 12, Units.USCustomary, true));
                    List<double> stringWidth = new List<double>();
                    for (int i = 0; i < dimText.Count(); i++)
                    {
                        stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText);
                }
                // Right pedestal width, from the stem's back face to the pedestal's right edge.
                if (r.Member.RightPedestalWidth > 0)
                {
                    List<Point2D> pntList2 = new List<Point2D>();
                    pntList2.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - offset));
                    pntList2.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightPedestalWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - offset));
                    LineSegment2D topLine2 = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightPedestalWidth), canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight) - canvasMargin));
                    List<string> dimText = new List<string>();
                    dimText.Add(EyeshotUltilies.FeetToString(r.Member.RightPedestalWidth / 12, Units.USCustomary, true));
                    List<double> stringWidth = new List<double>();
                    for (int i = 0; i < dimText.Count(); i++)
                    {
                        stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                    }
                    List<LineSegment2D> resultantLines2 = new List<LineSegment2D>();
                    List<LeaderedDim> resultantLDim2 = new List<LeaderedDim>();
                    Dimension.CreateDimensions(out resultantLines2, out resultantLDim2, pntList2, topLine2, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines2, resultantLDim2, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText);
                }

                // Stem thickness, above the stem top at PedestalHeight + StemHeight over the
                // footing.
                List<Point2D> pntList3 = new List<Point2D>();
                pntList3.Add(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight - r.Member.PedestalHeight) - offset));
                pntList3.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight - r.Member.PedestalHeight) - offset));
                LineSegment2D topLine3 = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight - r.Member.PedestalHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight - r.Member.PedestalHeight) - canvasMargin));
                List<string> dimText3 = new List<string>();
                dimText3.Add(EyeshotUltilies.FeetToString(r.Member.StemThickness / 12, Units.USCustomary, true));
                List<double> stringWidth3 = new List<double>();
                for (int i = 0; i < dimText3.Count(); i++)
                {
                    stringWidth3.Add(Dimension.MeasureString(dimText3[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines3 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim3 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines3, out resultantLDim3, pntList3, topLine3, stringWidth3, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines3, resultantLDim3, stringWidth3, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText3);

                // Vertical chain on the right: pedestal base, pedestal top and stem top, labelled
                // pedestal height and stem height. The last point is taken at the stem's back
                // face, while the first two and the reference line sit at the pedestal's right
                // edge.
                List<Point2D> pntList4 = new List<Point2D>();
                pntList4.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness) + offset, canvasMapper.MapY(height - keyHeight - thickness)));
                pntList4.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness) + offset, canvasMapper.MapY(height - keyHeight - thickness - r.Member.PedestalHeight)));
                pntList4.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness) + offset, canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight - r.Member.PedestalHeight)));
                LineSegment2D topLine4 = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightPedestalWidth) + canvasMargin, canvasMapper.MapY(height - keyHeight - thickness)), new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness + r.Member.RightPedestalWidth) + canvasMargin, canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight - r.Member.PedestalHeight)));
                List<string> dimText4 = new List<string>();
                dimText4.Add(EyeshotUltilies.FeetToString(r.Member.PedestalHeight / 12, Units.USCustomary, true));
                dimText4.Add(EyeshotUltilies.FeetToString(r.Member.StemHeight / 12, Units.USCustomary, true));
                List<double> stringWidth4 = new List<double>();
                for (int i = 0; i < dimText4.Count(); i++)
                {
                    stringWidth4.Add(Dimension.MeasureString(dimText4[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines4 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim4 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines4, out resultantLDim4, pntList4, topLine4, stringWidth4, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines4, resultantLDim4, stringWidth4, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr, 0, dimText4);
            }
            else
            {
                // Plain stem: its height on the right face, then its thickness above the top.
                List<Point2D> pntList = new List<Point2D>();
                pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness) + offset, canvasMapper.MapY(height - keyHeight - thickness)));
                pntList.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness) + offset, canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight)));
                LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness) + canvasMargin, canvasMapper.MapY(height - keyHeight - thickness)), new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness) + canvasMargin, canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight)));
                List<string> dimText = new List<string>();
                dimText.Add(EyeshotUltilies.FeetToString(r.Member.StemHeight / 12, Units.USCustomary, true));
                List<double> stringWidth = new List<double>();
                for (int i = 0; i < dimText.Count(); i++)
                {
                    stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText);

                List<Point2D> pntList3 = new List<Point2D>();
                pntList3.Add(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                pntList3.Add(new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - offset));
                LineSegment2D topLine3 = new LineSegment2D(new Point2D(canvasMapper.MapX(taperLocation), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin), new Point2D(canvasMapper.MapX(taperLocation + r.Member.StemThickness), canvasMapper.MapY(height - keyHeight - thickness - r.Member.StemHeight) - canvasMargin));
                List<string> dimText3 = new List<string>();
                dimText3.Add(EyeshotUltilies.FeetToString(r.Member.StemThickness / 12, Units.USCustomary, true));
                List<double> stringWidth3 = new List<double>();
                for (int i = 0; i < dimText3.Count(); i++)
                {
                    stringWidth3.Add(Dimension.MeasureString(dimText3[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines3 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim3 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines3, out resultantLDim3, pntList3, topLine3, stringWidth3, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines3, resultantLDim3, stringWidth3, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText3);


            }

            // Front fill: finds where the fill surface meets the wall's front, draws the surface
            // from there to the canvas's left edge, and dimensions its depth.
            if (r.Member.FrontFillDepth > 0)
            {
                if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                {
                    if (r.Member.LeftTaperWidth > 0)
                    {
                        // The sloped left face is the line y = thickness + gradient·(x −
                        // taperLocation), with y measured from the footing underside; solving for
                        // y = FrontFillDepth + thickness gives x = taperLocation +
                        // FrontFillDepth·LeftTaperWidth/StemHeight. Example: taperLocation 24,
                        // left taper 6, stem height 120 and depth 40 give gradient 20 and x = 26.
                        double gradient = r.Member.StemHeight / r.Member.LeftTaperWidth;
                        double intercept = thickness - gradient * taperLocation;
                        leftFillInterceptDist = (r.Member.FrontFillDepth + thickness - intercept) / gradient;
                    }
                    else
                    {
                        // A vertical front face (right taper only) is met at its foot,
                        // taperLocation.
                        leftFillInterceptDist = taperLocation;
                    }
                }
                else if (r.Member.PedestalHeight > 0)
                {
                    // A fill no deeper than the pedestal meets the pedestal's left face; a deeper
                    // one meets the stem's left face at taperLocation.
                    if (r.Member.FrontFillDepth <= r.Member.PedestalHeight)
                    {
                        leftFillInterceptDist = taperLocation - r.Member.LeftPedestalWidth;
                    }
                    else
                    {
                        leftFillInterceptDist = taperLocation;
                    }
                }
                else
                {
                    // A plain stem's front fill meets the stem face at taperLocation.
                    leftFillInterceptDist = taperLocation;
                }

                Line hLine = new Line();
                hLine.Stroke = Brushes.Black;
                hLine.StrokeThickness = 1;
                // X1 is minus the anchor's own canvas x, so the line runs from the anchor back to
                // canvas x = 0, the canvas's left edge, whatever the scale.
                hLine.X1 = -canvasMapper.MapX(leftFillInterceptDist);

                Canvas.SetLeft(hLine, canvasMapper.MapX(leftFillInterceptDist));
                Canvas.SetBottom(hLine, canvasMapper.MapY(r.Member.FrontFillDepth + thickness + keyHeight));
                memberCanvas.Children.Add(hLine);

                // The depth dimension stands at half the intercept's canvas x, midway between the
                // canvas's left edge and the wall; its second point is 10 pixels right of the
                // first.
                List<Point2D> pntList = new List<Point2D>();
                pntList.Add(new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 2, canvasMapper.MapY(height - r.Member.FrontFillDepth - thickness - keyHeight)));
                pntList.Add(new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 2 + 10, canvasMapper.MapY(height - thickness - keyHeight)));
                LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 2, canvasMapper.MapY(height - r.Member.FrontFillDepth - thickness - keyHeight)), new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 2, canvasMapper.MapY(height - thickness - keyHeight)));
                List<string> dimText = new List<string>();
                dimText.Add(EyeshotUltilies.FeetToString(r.Member.FrontFillDepth / 12, Units.USCustomary, true));
                List<double> stringWidth = new List<double>();
                for (int i = 0; i < dimText.Count(); i++)
                {
                    stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr, 0, dimText);
            }

            // Back fill: the same steps as the front fill, with the intercept found on the back
            // face and the surface drawn to the right.
            if (r.Member.BackFillDepth > 0)
            {
                //Account for full depth of backfill
                if (r.Member.BackFillSlope > 0 && (r.Member.BackFillSlopeLength > 0 || r.Member.BackFillSlopeLengthInfinite == true))
                {
                    if (r.Member.BackFillSlopeLengthInfinite == false)
                    {
                        // Finite slope: the crest height is depth +
                        // BackFillSlopeLength·tan(slope), as in the extent calculation above.
                        rightFillyHeight = r.Member.BackFillDepth + r.Member.BackFillSlopeLength * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);

                        if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                        {
                            if (r.Member.RightTaperWidth > 0)
                            {
                                // The right face falls from the stem's top-right corner to the
                                // foot of the right taper, so its gradient is negative; solving
                                // for y = BackFillDepth + thickness gives x = foot −
                                // BackFillDepth·RightTaperWidth/StemHeight. Example: foot at 42,
                                // right taper 6, stem height 120, depth 60 give gradient −20 and x
                                // = 39.
                                double gradient = r.Member.StemHeight / -r.Member.RightTaperWidth;
                                double intercept = thickness - gradient * (taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth);
                                leftFillInterceptDist = (r.Member.BackFillDepth + thickness - intercept) / gradient;
                            }
                            else
                            {
                                // A vertical back face (left taper only) is met at the stem's back
                                // face.
                                leftFillInterceptDist = taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness;
                            }
                        }
                        else if (r.Member.PedestalHeight > 0)
                        {
                            // In this finite-slope case the depth is compared with thickness +
                            // PedestalHeight, whereas the infinite and flat cases below compare it
                            // with PedestalHeight alone; at or under the limit the fill meets the
                            // pedestal's right edge, above it the stem's back face.
                            if (r.Member.BackFillDepth <= thickness + r.Member.PedestalHeight)
                            {
                                leftFillInterceptDist = taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness;
                            }
                            else
                            {
                                leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                            }
                        }
                        else
                        {
                            leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                        }

                        // Sloped segment: BackFillSlopeLength across and the rise upward (negative
                        // Y2, since WPF y grows downward), starting at the intercept on the fill
                        // surface.
                        Line slopyLine = new Line();
                        slopyLine.Stroke = Brushes.Black;
                        slopyLine.StrokeThickness = 1;
                        slopyLine.X2 = r.Member.BackFillSlopeLength * canvasMapper.Scale;
                        slopyLine.Y2 = -(rightFillyHeight - r.Member.BackFillDepth) * canvasMapper.Scale;

                        Canvas.SetBottom(slopyLine, canvasMapper.MapY(r.Member.BackFillDepth + thickness + keyHeight));
                        Canvas.SetLeft(slopyLine, canvasMapper.MapX(leftFillInterceptDist));
                        memberCanvas.Children.Add(slopyLine);

                        slopyLine = new Line();
                        slopyLine.Stroke = Brushes.Black;
                        slopyLine.StrokeThickness = 1;
                        // The flat top starts at the slope's crest, x = intercept +
                        // BackFillSlopeLength, at the crest height, and is width − intercept +
                        // BackFillSlopeLength long.
                        slopyLine.X2 = (width - leftFillInterceptDist + r.Member.BackFillSlopeLength) * canvasMapper.Scale;

                        Canvas.SetBottom(slopyLine, canvasMapper.MapY(rightFillyHeight + thickness + keyHeight));
                        Canvas.SetLeft(slopyLine, canvasMapper.MapX(leftFillInterceptDist + r.Member.BackFillSlopeLength));
                        memberCanvas.Children.Add(slopyLine);
                    }
                    else
                    {
                        // An endless slope rises from the intercept to the drawing's right end;
                        // its rise is worked out here per shape so the line's end is known.
                        if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                        {
                            if (r.Member.RightTaperWidth > 0)
                            {
                                double gradient = r.Member.StemHeight / -r.Member.RightTaperWidth;
                                double intercept = thickness - gradient * (taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth);
                                leftFillInterceptDist = (r.Member.BackFillDepth + thickness - intercept) / gradient;
                            }
                            else
                            {
                                leftFillInterceptDist = taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness;
                            }

                            // With a taper the rise is taken over the heel behind the right
                            // taper's foot, as in the extent, while the line itself starts at the
                            // intercept on the sloped face.
                            rightFillyHeight = r.Member.BackFillDepth + (width - taperLocation - r.Member.StemThickness - r.Member.LeftTaperWidth - r.Member.RightTaperWidth) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                        }
                        else if (r.Member.PedestalHeight > 0)
                        {
                            if (r.Member.BackFillDepth <= r.Member.PedestalHeight)
                            {
                                leftFillInterceptDist = taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness;
                                // For pedestal walls the run is width − intercept. Example: width
                                // 96, intercept 50 and a 10° slope give a rise of 46 × 0.176 ≈
                                // 8.1.
                                rightFillyHeight = r.Member.BackFillDepth + (width - leftFillInterceptDist) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                            }
                            else
                            {
                                leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                                rightFillyHeight = r.Member.BackFillDepth + (width - leftFillInterceptDist) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                            }
                        }
                        else
                        {
                            leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                            rightFillyHeight = r.Member.BackFillDepth + (width - taperLocation - r.Member.StemThickness) * Math.Tan(Math.PI * r.Member.BackFillSlope / 180);
                        }

                        // One line from the intercept to the drawing's right end, rising
                        // rightFillyHeight − BackFillDepth.
                        Line slopeLine = new Line();
                        slopeLine.X2 = (width - leftFillInterceptDist) * canvasMapper.Scale;
                        slopeLine.Y2 = -(rightFillyHeight - r.Member.BackFillDepth) * canvasMapper.Scale;
                        slopeLine.Stroke = Brushes.Black;
                        slopeLine.StrokeThickness = 1;

                        Canvas.SetLeft(slopeLine, canvasMapper.MapX(leftFillInterceptDist));
                        Canvas.SetBottom(slopeLine, canvasMapper.MapY(r.Member.BackFillDepth + thickness + keyHeight));
                        memberCanvas.Children.Add(slopeLine);
                    }
                }
                else
                {
                    // Flat back fill: only the intercept is needed, since the surface is
                    // horizontal.
                    if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                    {
                        if (r.Member.RightTaperWidth > 0)
                        {
                            double gradient = r.Member.StemHeight / -r.Member.RightTaperWidth;
                            double intercept = thickness - gradient * (taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth);
                            leftFillInterceptDist = (r.Member.BackFillDepth + thickness - intercept) / gradient;
                        }
                        else
                        {
                            leftFillInterceptDist = taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness;
                        }
                    }
                    else if (r.Member.PedestalHeight > 0)
                    {
                        if (r.Member.BackFillDepth <= r.Member.PedestalHeight)
                        {
                            leftFillInterceptDist = taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness;
                        }
                        else
                        {
                            leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                        }
                    }
                    else
                    {
                        leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                    }

                    Line hLine2 = new Line();
                    hLine2.Stroke = Brushes.Black;
                    hLine2.StrokeThickness = 1;
                    // The horizontal surface is width − intercept + 36 long, reaching 36 model
                    // units past the drawing's right end; it is set on X1 with X2 left at 0, which
                    // draws the same segment.
                    hLine2.X1 = (width - leftFillInterceptDist + 36) * canvasMapper.Scale;
                    Canvas.SetLeft(hLine2, canvasMapper.MapX(leftFillInterceptDist));
                    Canvas.SetBottom(hLine2, canvasMapper.MapY(r.Member.BackFillDepth + thickness + keyHeight));

                    memberCanvas.Children.Add(hLine2);
                }

                //Add dimension text on bottom right
                List<Point2D> pntList5 = new List<Point2D>();
                // The depth dimension stands canvasMargin + 10 pixels inside the drawing's right
                // end, from the fill surface down to the footing top.
                pntList5.Add(new Point2D(canvasMapper.MapX(width) - canvasMargin - 10, canvasMapper.MapY(height - r.Member.BackFillDepth - thickness - keyHeight)));
                pntList5.Add(new Point2D(canvasMapper.MapX(width) - canvasMargin - 10, canvasMapper.MapY(height - thickness - keyHeight)));
                LineSegment2D topLine5 = new LineSegment2D(new Point2D(canvasMapper.MapX(width) - canvasMargin, canvasMapper.MapY(height - r.Member.BackFillDepth - thickness - keyHeight)), new Point2D(canvasMapper.MapX(width) - canvasMargin, canvasMapper.MapY(height - thickness - keyHeight)));
                List<string> dimText5 = new List<string>();
                dimText5.Add(EyeshotUltilies.FeetToString(r.Member.BackFillDepth / 12, Units.USCustomary, true));

                List<double> stringWidth5 = new List<double>();
                for (int i = 0; i < dimText5.Count(); i++)
                {
                    stringWidth5.Add(Dimension.MeasureString(dimText5[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines5 = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim5 = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines5, out resultantLDim5, pntList5, topLine5, stringWidth5, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines5, resultantLDim5, stringWidth5, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr , 0, dimText5);
            }

            // Front water: a dashed level from the canvas's left edge to the front intercept, a
            // triangle marker with three bars under it, and a depth dimension.
            if (r.Member.FrontFillWaterDepth > 0)
            {
                if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                {
                    if (r.Member.LeftTaperWidth > 0)
                    {
                        double gradient = r.Member.StemHeight / r.Member.LeftTaperWidth;
                        double intercept = thickness - gradient * taperLocation;
                        // The intercept is found from FrontFillDepth, as for the fill, so the
                        // dashed water line starts where the fill surface meets the wall.
                        leftFillInterceptDist = (r.Member.FrontFillDepth + thickness - intercept) / gradient;
                    }
                    else
                    {
                        leftFillInterceptDist = taperLocation;
                    }
                }
                else if (r.Member.PedestalHeight > 0)
                {
                    if (r.Member.FrontFillDepth <= r.Member.PedestalHeight)
                    {
                        leftFillInterceptDist = taperLocation - r.Member.LeftPedestalWidth;
                    }
                    else
                    {
                        leftFillInterceptDist = taperLocation;
                    }
                }
                else
                {
                    leftFillInterceptDist = taperLocation;
                }

                Line wLine = new Line();
                wLine.Stroke = Brushes.Black;
                wLine.StrokeThickness = 1;
                // Dashes of 3 on and 2 off, in multiples of the stroke thickness.
                wLine.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                // Same approach as the fill surface: minus the anchor's canvas x reaches back to
                // the canvas's left edge.
                wLine.X1 = -canvasMapper.MapX(leftFillInterceptDist);
                Canvas.SetLeft(wLine, canvasMapper.MapX(leftFillInterceptDist));
                Canvas.SetBottom(wLine, canvasMapper.MapY(r.Member.FrontFillWaterDepth + thickness + keyHeight));
                memberCanvas.Children.Add(wLine);

                // The marker is a triangle with its tip at origin and a 10-wide edge 10 pixels
                // above it, pointing down. No Left or Top is set on it, so its points are used as
                // canvas coordinates directly.
                Polygon polygon = new Polygon();
                polygon.Stroke = Brushes.Black;
                polygon.StrokeThickness = 1;
                PointCollection pc = new PointCollection();
                Point origin = new Point();
                Point vert1 = new Point();
                Point vert2 = new Point();
                // The marker is centred at half the intercept's canvas x, the same x as the fill
                // depth dimension.
                origin.X = canvasMapper.MapX(leftFillInterceptDist) / 2;
                // Its y is taken from wallHeight, the concrete-only height, rather than the
                // fill-raised height.
                origin.Y = canvasMapper.MapY(wallHeight - r.Member.FrontFillWaterDepth - thickness - keyHeight);
                vert1.X = origin.X + 5;
                vert1.Y = origin.Y - 10;
                vert2.X = origin.X - 5;
                vert2.Y = origin.Y - 10;
                pc.Add(origin);
                pc.Add(vert1);
                pc.Add(vert2);
                polygon.Points = pc;

                memberCanvas.Children.Add(polygon);

                //Water level symbol
                Line temp2Line = new Line();
                // Three bars under the marker, 10, 16 and 22 wide and 3, 6 and 9 pixels below the
                // water line, each centred by starting half its width left: with the centre at 65
                // they span 60–70, 57–73 and 54–76.
                temp2Line.Stroke = Brushes.Black;
                temp2Line.StrokeThickness = 1;
                temp2Line.X2 = 10;
                Canvas.SetLeft(temp2Line, canvasMapper.MapX(leftFillInterceptDist) / 2 - 5);
                Canvas.SetBottom(temp2Line, canvasMapper.MapY(r.Member.FrontFillWaterDepth + thickness + keyHeight) - 3);
                memberCanvas.Children.Add(temp2Line);

                temp2Line = new Line();
                temp2Line.Stroke = Brushes.Black;
                temp2Line.StrokeThickness = 1;
                temp2Line.X2 = 16;
                Canvas.SetLeft(temp2Line, canvasMapper.MapX(leftFillInterceptDist) / 2 - 8);
                Canvas.SetBottom(temp2Line, canvasMapper.MapY(r.Member.FrontFillWaterDepth + thickness + keyHeight) - 6);
                memberCanvas.Children.Add(temp2Line);

                temp2Line = new Line();
                temp2Line.Stroke = Brushes.Black;
                temp2Line.StrokeThickness = 1;
                temp2Line.X2 = 22;
                Canvas.SetLeft(temp2Line, canvasMapper.MapX(leftFillInterceptDist) / 2 - 11);
                Canvas.SetBottom(temp2Line, canvasMapper.MapY(r.Member.FrontFillWaterDepth + thickness + keyHeight) - 9);
                memberCanvas.Children.Add(temp2Line);

                //Add dimension line
                List<Point2D> pntList = new List<Point2D>();
                // The water depth dimension stands at a quarter of the intercept's canvas x, so it
                // does not overlap the fill depth dimension at half.
                pntList.Add(new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 4, canvasMapper.MapY(height - r.Member.FrontFillWaterDepth - thickness - keyHeight)));
                pntList.Add(new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 4 + 10, canvasMapper.MapY(height - thickness - keyHeight)));
                LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 4, canvasMapper.MapY(height - r.Member.FrontFillWaterDepth - thickness - keyHeight)), new Point2D(canvasMapper.MapX(leftFillInterceptDist) / 4, canvasMapper.MapY(height - thickness - keyHeight)));
                List<string> dimText = new List<string>();
                dimText.Add(EyeshotUltilies.FeetToString(r.Member.FrontFillWaterDepth / 12, Units.USCustomary, true));
                List<double> stringWidth = new List<double>();
                for (int i = 0; i < dimText.Count(); i++)
                {
                    stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText);
            }

            // Back water: a dashed level, marker and depth dimension to the right of the back
            // intercept.
            if (r.Member.BackFillWaterDepth > 0)
            {
                if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                {
                    if (r.Member.RightTaperWidth > 0)
                    {
                        double gradient = r.Member.StemHeight / -r.Member.RightTaperWidth;
                        double intercept = thickness - gradient * (taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth);
                        // As for the front water, the intercept is found from BackFillDepth, so
                        // the dashed line starts where the back fill meets the wall.
                        leftFillInterceptDist = (r.Member.BackFillDepth + thickness - intercept) / gradient;
                    }
                    else
                    {
                        leftFillInterceptDist = taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness;
                    }
                    
                }
                else if (r.Member.PedestalHeight > 0)
                {
                    if (r.Member.BackFillDepth <= r.Member.PedestalHeight)
                    {
                        leftFillInterceptDist = taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness;
                    }
                    else
                    {
                        leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                    }
                }
                else
                {
                    leftFillInterceptDist = taperLocation + r.Member.StemThickness;
                }

                Line wLine = new Line();
                wLine.Stroke = Brushes.Black;
                wLine.StrokeThickness = 1;
                wLine.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                // The dashed line is width − intercept + 24 long, ending 24 model units past the
                // drawing's right end.
                wLine.X2 = (width - leftFillInterceptDist + 24) * canvasMapper.Scale;
                Canvas.SetLeft(wLine, canvasMapper.MapX(leftFillInterceptDist));
                Canvas.SetBottom(wLine, canvasMapper.MapY(r.Member.BackFillWaterDepth + thickness + keyHeight));
                memberCanvas.Children.Add(wLine);

                Polygon p = new Polygon();
                p.Stroke = Brushes.Black;
                p.StrokeThickness = 1;
                PointCollection pc = new PointCollection();
                Point origin = new Point();
                Point vert1 = new Point();
                Point vert2 = new Point();
                // The marker sits at the middle of the dashed line: the intercept's canvas x plus
                // half its scaled length.
                origin.X = canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 24) * canvasMapper.Scale / 2;
                origin.Y = canvasMapper.MapY(wallHeight - r.Member.BackFillWaterDepth - thickness - keyHeight);
                vert1.X = origin.X + 5;
                vert1.Y = origin.Y - 10;
                vert2.X = origin.X - 5;
                vert2.Y = origin.Y - 10;
                pc.Add(origin);
                pc.Add(vert1);
                pc.Add(vert2);
                p.Points = pc;
                memberCanvas.Children.Add(p);

                Line temp2Line = new Line();
                temp2Line.Stroke = Brushes.Black;
                temp2Line.StrokeThickness = 1;
                temp2Line.X2 = 10;
                // The same three bars as the front water, centred on this marker's x.
                Canvas.SetLeft(temp2Line, canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 24) * canvasMapper.Scale / 2 - 5);
                Canvas.SetBottom(temp2Line, canvasMapper.MapY(r.Member.BackFillWaterDepth + thickness + keyHeight) - 3);
                memberCanvas.Children.Add(temp2Line);

                temp2Line = new Line();
                temp2Line.Stroke = Brushes.Black;
                temp2Line.StrokeThickness = 1;
                temp2Line.X2 = 16;
                Canvas.SetLeft(temp2Line, canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 24) * canvasMapper.Scale / 2 - 8);
                Canvas.SetBottom(temp2Line, canvasMapper.MapY(r.Member.BackFillWaterDepth + thickness + keyHeight) - 6);
                memberCanvas.Children.Add(temp2Line);

                temp2Line = new Line();
                temp2Line.Stroke = Brushes.Black;
                temp2Line.StrokeThickness = 1;
                temp2Line.X2 = 22;
                Canvas.SetLeft(temp2Line, canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 24) * canvasMapper.Scale / 2 - 11);
                Canvas.SetBottom(temp2Line, canvasMapper.MapY(r.Member.BackFillWaterDepth + thickness + keyHeight) - 9);
                memberCanvas.Children.Add(temp2Line);

                List<Point2D> pntList = new List<Point2D>();
                // The dimension stands (width − intercept + 20)·Scale pixels right of the
                // intercept, 4 units short of the dashed line's end, with its second point 10
                // pixels to the left.
                pntList.Add(new Point2D(canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 20) * canvasMapper.Scale, canvasMapper.MapY(height - r.Member.BackFillWaterDepth - thickness - keyHeight)));
                pntList.Add(new Point2D(canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 20) * canvasMapper.Scale - 10, canvasMapper.MapY(height - thickness - keyHeight)));
                LineSegment2D topLine = new LineSegment2D(new Point2D(canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 20) * canvasMapper.Scale, canvasMapper.MapY(height - r.Member.BackFillWaterDepth - thickness - keyHeight)), new Point2D(canvasMapper.MapX(leftFillInterceptDist) + (width - leftFillInterceptDist + 20) * canvasMapper.Scale, canvasMapper.MapY(height - thickness - keyHeight)));
                List<string> dimText = new List<string>();
                dimText.Add(EyeshotUltilies.FeetToString(r.Member.BackFillWaterDepth / 12, Units.USCustomary, true));
                List<double> stringWidth = new List<double>();
                for (int i = 0; i < dimText.Count(); i++)
                {
                    stringWidth.Add(Dimension.MeasureString(dimText[i], fontSize, ffam, fstyle, fwgt, fstr).Width);
                }
                List<LineSegment2D> resultantLines = new List<LineSegment2D>();
                List<LeaderedDim> resultantLDim = new List<LeaderedDim>();
                Dimension.CreateDimensions(out resultantLines, out resultantLDim, pntList, topLine, stringWidth, -1, canvasMargin * 1 / 3, canvasMargin * 2 / 3, canvasMargin, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, resultantLines, resultantLDim, stringWidth, Brushes.Black, 0.5, fontSize, ffam, fstyle, fwgt, fstr ,0, dimText);
            }
        }

        /// <summary>
        /// Draws the footing alone, with its key, and its bars as filled rectangles. Its mapper is
        /// sized to the footing and key only, so this drawing has its own scale, independent of the
        /// wall drawings.
        /// </summary>
        public static void DrawRetainingWallSlabReinf(ref Canvas memberCanvas, RetainingWallProject r)
        {
            // The extent is the footing itself; no stem, taper or pedestal is included.
            double width = r.Member.FootingWidth;
            double height = r.Member.FootingThickness;
            double keyHeight = 0;

            // Here the key counts whenever KeyHeight and KeyWidth are positive; no footing check
            // is made, since the extent is the footing.
            if (r.Member.KeyHeight > 0 && r.Member.KeyWidth > 0)
            {
                height = height + r.Member.KeyHeight;
                // The key height lifts the footing's lines and bars above the key.
                keyHeight = r.Member.KeyHeight;
            }

            double canvasMargin = 15;
            var canvasMapper = new CanvasMapper(width, height, canvasMargin * 4, canvasMargin * 4, memberCanvas);
            Line line = new Line();

            //Construct polygon from bottom-left
            if (keyHeight > 0)
            {
                // Same key and underside pieces as in DrawRetainingWall, with the right piece
                // running to the footing width.
                if (r.Member.KeyStart > 0)
                {
                    line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X2 = r.Member.KeyStart * canvasMapper.Scale;
                    Canvas.SetBottom(line, canvasMapper.MapY(r.Member.KeyHeight));
                    Canvas.SetLeft(line, canvasMapper.MapX(0));
                    memberCanvas.Children.Add(line);
                }
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.KeyHeight * canvasMapper.Scale;
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.KeyWidth * canvasMapper.Scale;
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.KeyHeight * canvasMapper.Scale;
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = (width - r.Member.KeyStart - r.Member.KeyWidth) * canvasMapper.Scale;
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.KeyHeight));
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.KeyStart + r.Member.KeyWidth));
                memberCanvas.Children.Add(line);
            }
            else
            {
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = width * canvasMapper.Scale;
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                memberCanvas.Children.Add(line);
            }

            // The right side, the full-width top and the left side close the footing, all starting
            // at keyHeight so they sit on the underside above the key.
            line = new Line();
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1;
            line.Y2 = r.Member.FootingThickness * canvasMapper.Scale;
            Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
            Canvas.SetLeft(line, canvasMapper.MapX(width));
            memberCanvas.Children.Add(line);

            line = new Line();
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1;
            line.X2 = width * canvasMapper.Scale;
            Canvas.SetBottom(line, canvasMapper.MapY(keyHeight + r.Member.FootingThickness));
            Canvas.SetLeft(line, canvasMapper.MapX(0));
            memberCanvas.Children.Add(line);

            line = new Line();
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1;
            line.Y2 = r.Member.FootingThickness * canvasMapper.Scale;
            Canvas.SetBottom(line, canvasMapper.MapY(keyHeight));
            Canvas.SetLeft(line, canvasMapper.MapX(0));
            memberCanvas.Children.Add(line);


            // Each slab bar becomes one rectangle along the footing, StartLoc to EndLoc in x, as
            // thick as the bar's diameter.
            for (int i = 0; i < r.Member.SlabReinforcement.Count; i++)
            {
                // A bar whose end is short of its start (its End not typed yet) has no length to
                // draw, and a negative Width would throw.
                if (r.Member.SlabReinforcement[i].EndLoc < r.Member.SlabReinforcement[i].StartLoc)
                    continue;
                //2-dimensional plot with specified diameter
                BaseMildReinforcement reo = new BaseMildReinforcement();
                // Diameter is assigned here only for MildSizes.Custom; for any other size the
                // drawn thickness is whatever reo.Diameter reports once Size is set.
                reo.Size = r.Member.SlabReinforcement[i].BarSize;
                if (r.Member.SlabReinforcement[i].BarSize == MildSizes.Custom)
                {
                    reo.Diameter = r.Member.SlabReinforcement[i].CustomBarDiameter;
                }

                //Create bottom slab reinform
                if (r.Member.SlabReinforcement[i].SlabFaceSide == SlabFace.Bottom)
                {
                    // Bottom bars: the top edge is placed FootingThickness − Cover − Diameter down
                    // from the footing top (height − keyHeight is the footing thickness), so the
                    // bar's lower edge lies Cover above the underside. Example: footing 18, cover
                    // 3, diameter 0.75 put the top edge at 14.25 and the lower edge at 15.
                    System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                    sState.Stroke = Brushes.Black;
                    sState.StrokeThickness = 1;
                    sState.Fill = Brushes.Black;
                    // The bar length spans StartLoc to EndLoc.
                    sState.Width = (r.Member.SlabReinforcement[i].EndLoc - r.Member.SlabReinforcement[i].StartLoc) * canvasMapper.Scale;
                    sState.Height = reo.Diameter * canvasMapper.Scale;
                    Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.SlabReinforcement[i].StartLoc));
                    Canvas.SetTop(sState, canvasMapper.MapY(height - keyHeight - r.Member.SlabReinforcement[i].Cover - reo.Diameter));
                    memberCanvas.Children.Add(sState);
                }
                else
                {
                    // Any face other than Bottom is drawn as a top bar.
                    System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                    sState.Stroke = Brushes.Black;
                    sState.StrokeThickness = 1;
                    sState.Fill = Brushes.Black;
                    sState.Width = (r.Member.SlabReinforcement[i].EndLoc - r.Member.SlabReinforcement[i].StartLoc) * canvasMapper.Scale;
                    sState.Height = reo.Diameter * canvasMapper.Scale;
                    Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.SlabReinforcement[i].StartLoc));
                    // Top bars sit Cover below the footing top, so the bar's outer edge lies at
                    // the cover line.
                    Canvas.SetTop(sState, canvasMapper.MapY(r.Member.SlabReinforcement[i].Cover));
                    memberCanvas.Children.Add(sState);
                }
            }
        }

        /// <summary>
        /// Draws the stem, with any taper or pedestal, lying on its side: stem height runs along x
        /// with the base at x = 0, and thickness along y with the left face at the top of the
        /// drawing and the right face at the bottom. Bars are rectangles from StartLoc to EndLoc
        /// along the height, placed Cover inside the chosen face.
        /// </summary>
        public static void DrawRetainingWallStemReinf(ref Canvas memberCanvas, RetainingWallProject r)
        {
            double height = r.Member.StemHeight;
            double width = r.Member.StemThickness;

            if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                // A taper widens the section to the base width LeftTaperWidth + StemThickness +
                // RightTaperWidth; a pedestal instead adds its height and both pedestal widths.
                width += r.Member.LeftTaperWidth + r.Member.RightTaperWidth;
            }
            else if (r.Member.PedestalHeight > 0)
            {
                height += r.Member.PedestalHeight;
                width += r.Member.LeftPedestalWidth + r.Member.RightPedestalWidth;
            }

            double canvasMargin = 15;
            // The extent is passed as (height, width), swapped against the other methods, because
            // the stem lies horizontally here.
            var canvasMapper = new CanvasMapper(height, width, canvasMargin * 4, canvasMargin * 4, memberCanvas);
            Line line = new Line();

            //Construct polygon from bottom-left
            if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                // Tapered outline: the right face starts at the base corner at the bottom and
                // rises RightTaperWidth over the stem height (negative Y2 is upward).
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemHeight * canvasMapper.Scale;
                line.Y2 = -r.Member.RightTaperWidth * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                // Stem top at x = StemHeight, StemThickness across, starting RightTaperWidth up
                // from the bottom.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.StemHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.RightTaperWidth));
                memberCanvas.Children.Add(line);

                // Left face, positioned with SetTop: it starts at the base's top corner and drops
                // LeftTaperWidth by the stem top, where it meets the top edge, since
                // LeftTaperWidth + StemThickness + RightTaperWidth fills the width.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemHeight * canvasMapper.Scale;
                line.Y2 = r.Member.LeftTaperWidth * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetTop(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                // Base edge at x = 0, spanning the full base width.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = (r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth) * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                // One rectangle per stem bar, lengthwise from StartLoc to EndLoc along the stem
                // height.
                for (int i = 0; i < r.Member.StemReinforcement.Count; i++)
                {
                    // A bar whose end is short of its start (its End not typed yet) has no length to
                    // draw, and a negative Width would throw.
                    if (r.Member.StemReinforcement[i].EndLoc < r.Member.StemReinforcement[i].StartLoc)
                        continue;
                    BaseMildReinforcement reo = new BaseMildReinforcement();
                    reo.Size = r.Member.StemReinforcement[i].BarSize;
                    if (r.Member.StemReinforcement[i].BarSize == MildSizes.Custom)
                    {
                        reo.Diameter = r.Member.StemReinforcement[i].CustomBarDiameter;
                    }

                    //2-dimensional plot with specified diameter

                    //Draw left face reinforcement
                    if (r.Member.StemReinforcement[i].StemFaceSide == StemFace.Left)
                    {
                        // A bar not following the face stays parallel to the stem axis, Cover
                        // inside the left face's position at the stem top, that is Cover +
                        // LeftTaperWidth below the drawing's top; nearer the base the sloped face
                        // lies further from it.
                        if (r.Member.StemReinforcement[i].FollowStemFace == false)
                        {
                            System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                            sState.Stroke = Brushes.Black;
                            sState.StrokeThickness = 1;
                            sState.Fill = Brushes.Black;
                            sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                            sState.Height = reo.Diameter * canvasMapper.Scale;
                            Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                            Canvas.SetTop(sState, canvasMapper.MapY(r.Member.StemReinforcement[i].Cover + r.Member.LeftTaperWidth));
                            memberCanvas.Children.Add(sState);
                        }
                        else
                        {
                            // A bar following the face is placed Cover below the drawing's top and
                            // turned clockwise (positive angle in WPF) by
                            // atan(LeftTaperWidth/StemHeight) degrees, about a pivot
                            // StartLoc·Scale pixels back along its top edge, at the base end x =
                            // 0, so it runs parallel to the left face. Example: left taper 6, stem
                            // height 120 gives atan(0.05) ≈ 2.86°.
                            System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                            sState.Stroke = Brushes.Black;
                            sState.StrokeThickness = 1;
                            sState.Fill = Brushes.Black;
                            sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                            sState.Height = reo.Diameter * canvasMapper.Scale;
                            sState.RenderTransform = new RotateTransform(180 / Math.PI * Math.Atan(r.Member.LeftTaperWidth / r.Member.StemHeight), -r.Member.StemReinforcement[i].StartLoc * canvasMapper.Scale, 0);
                            Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                            Canvas.SetTop(sState, canvasMapper.MapY(r.Member.StemReinforcement[i].Cover));
                            memberCanvas.Children.Add(sState);
                        }
                    }
                    else if (r.Member.StemReinforcement[i].StemFaceSide == StemFace.Right)
                    {
                        if (r.Member.StemReinforcement[i].FollowStemFace == false)
                        {
                            // Right face, not following: the top edge is at width − Cover −
                            // RightTaperWidth − Diameter, so the lower edge lies Cover inside the
                            // right face's position at the stem top. A face that is neither Left
                            // nor Right draws nothing in this branch.
                            System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                            sState.Stroke = Brushes.Black;
                            sState.StrokeThickness = 1;
                            sState.Fill = Brushes.Black;
                            sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                            sState.Height = reo.Diameter * canvasMapper.Scale;
                            Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                            Canvas.SetTop(sState, canvasMapper.MapY(width - r.Member.StemReinforcement[i].Cover - r.Member.RightTaperWidth - reo.Diameter));
                            memberCanvas.Children.Add(sState);
                        }
                        else
                        {
                            // Following the right face: the top edge is at width − Cover −
                            // Diameter, Cover above the bottom at the base, and the bar is turned
                            // counterclockwise by atan(RightTaperWidth/StemHeight) about the same
                            // base-end pivot, so it rises with the face.
                            System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                            sState.Stroke = Brushes.Black;
                            sState.StrokeThickness = 1;
                            sState.Fill = Brushes.Black;
                            sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                            sState.Height = reo.Diameter * canvasMapper.Scale;
                            sState.RenderTransform = new RotateTransform(-180 / Math.PI * Math.Atan(r.Member.RightTaperWidth / r.Member.StemHeight), -r.Member.StemReinforcement[i].StartLoc * canvasMapper.Scale, 0);
                            Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                            Canvas.SetTop(sState, canvasMapper.MapY(width - r.Member.StemReinforcement[i].Cover - reo.Diameter));
                            memberCanvas.Children.Add(sState);
                        }
                    }

                }

            }
            else if (r.Member.PedestalHeight > 0)
            {
                // Pedestal outline on its side: the pedestal fills x 0 to PedestalHeight and the
                // stem continues to PedestalHeight + StemHeight. Going round from the bottom: the
                // right pedestal's outer side, its step of RightPedestalWidth, the stem's right
                // face, the stem top, the stem's left face, the left pedestal's step, its outer
                // side, and the base at x = 0.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.PedestalHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.RightPedestalWidth * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.PedestalHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.PedestalHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.RightPedestalWidth));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.PedestalHeight + r.Member.StemHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.RightPedestalWidth));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.PedestalHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.RightPedestalWidth + r.Member.StemThickness));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.LeftPedestalWidth * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.PedestalHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.RightPedestalWidth + r.Member.StemThickness));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.PedestalHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.RightPedestalWidth + r.Member.StemThickness + r.Member.LeftPedestalWidth));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = (r.Member.RightPedestalWidth + r.Member.StemThickness + r.Member.LeftPedestalWidth) * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                // One rectangle per stem bar; FollowStemFace is not read in this branch, so bars
                // stay parallel to the axis.
                for (int i = 0; i < r.Member.StemReinforcement.Count; i++)
                {
                    if (r.Member.StemReinforcement[i].EndLoc < r.Member.StemReinforcement[i].StartLoc)
                        continue;
                    BaseMildReinforcement reo = new BaseMildReinforcement();
                    reo.Size = r.Member.StemReinforcement[i].BarSize;
                    if (r.Member.StemReinforcement[i].BarSize == MildSizes.Custom)
                    {
                        reo.Diameter = r.Member.StemReinforcement[i].CustomBarDiameter;
                    }

                    //2-dimensional plot with specified diameter
                    if (r.Member.StemReinforcement[i].StemFaceSide == StemFace.Left)
                    {
                        // Left-face bars sit Cover inside the stem's left face, that is Cover +
                        // LeftPedestalWidth below the drawing's top, along their whole length,
                        // including any part over the pedestal.
                        System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                        sState.Stroke = Brushes.Black;
                        sState.StrokeThickness = 1;
                        sState.Fill = Brushes.Black;
                        sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                        sState.Height = reo.Diameter * canvasMapper.Scale;
                        Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                        Canvas.SetTop(sState, canvasMapper.MapY(r.Member.StemReinforcement[i].Cover + r.Member.LeftPedestalWidth));
                        memberCanvas.Children.Add(sState);
                    }
                    else
                    {
                        // Any face other than Left is drawn on the right: the top edge at width −
                        // Cover − RightPedestalWidth − Diameter puts the lower edge Cover inside
                        // the stem's right face.
                        System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                        sState.Stroke = Brushes.Black;
                        sState.StrokeThickness = 1;
                        sState.Fill = Brushes.Black;
                        sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                        sState.Height = reo.Diameter * canvasMapper.Scale;
                        Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                        Canvas.SetTop(sState, canvasMapper.MapY(width - r.Member.StemReinforcement[i].Cover - r.Member.RightPedestalWidth - reo.Diameter));
                        memberCanvas.Children.Add(sState);
                    }

                }
            }
            else
            {
                // Plain stem: a StemHeight by StemThickness rectangle of four lines.
                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(r.Member.StemHeight));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.X2 = r.Member.StemHeight * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(r.Member.StemThickness));
                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = r.Member.StemThickness * canvasMapper.Scale;
                Canvas.SetLeft(line, canvasMapper.MapX(0));
                Canvas.SetBottom(line, canvasMapper.MapY(0));
                memberCanvas.Children.Add(line);

                for (int i = 0; i < r.Member.StemReinforcement.Count; i++)
                {
                    if (r.Member.StemReinforcement[i].EndLoc < r.Member.StemReinforcement[i].StartLoc)
                        continue;
                    BaseMildReinforcement reo = new BaseMildReinforcement();
                    reo.Size = r.Member.StemReinforcement[i].BarSize;
                    if (r.Member.StemReinforcement[i].BarSize == MildSizes.Custom)
                    {
                        reo.Diameter = r.Member.StemReinforcement[i].CustomBarDiameter;
                    }

                    //2-dimensional plot with specified diameter

                    //Draw left face reinforcement
                    if (r.Member.StemReinforcement[i].StemFaceSide == StemFace.Left)
                    {
                        // Left bars sit Cover below the drawing's top; any other face is drawn
                        // Cover above the bottom. FollowStemFace is not read, as there is no taper
                        // to follow.
                        System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                        sState.Stroke = Brushes.Black;
                        sState.StrokeThickness = 1;
                        sState.Fill = Brushes.Black;
                        sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                        sState.Height = reo.Diameter * canvasMapper.Scale;
                        Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                        Canvas.SetTop(sState, canvasMapper.MapY(r.Member.StemReinforcement[i].Cover));
                        memberCanvas.Children.Add(sState);
                    }
                    else
                    {
                        System.Windows.Shapes.Rectangle sState = new System.Windows.Shapes.Rectangle();
                        sState.Stroke = Brushes.Black;
                        sState.StrokeThickness = 1;
                        sState.Fill = Brushes.Black;
                        sState.Width = (r.Member.StemReinforcement[i].EndLoc - r.Member.StemReinforcement[i].StartLoc) * canvasMapper.Scale;
                        sState.Height = reo.Diameter * canvasMapper.Scale;
                        Canvas.SetLeft(sState, canvasMapper.MapX(r.Member.StemReinforcement[i].StartLoc));
                        Canvas.SetTop(sState, canvasMapper.MapY(width - r.Member.StemReinforcement[i].Cover - reo.Diameter));
                        memberCanvas.Children.Add(sState);
                    }

                }
            }
        }

        /// <summary>
        /// Draws the wall outline without soil, then surcharge loads as downward arrows standing on
        /// the fill surfaces. Arrow lengths scale with magnitude against the largest load. Point,
        /// patch and uniform loads are placed relative to the x where the front or back fill meets
        /// the wall: Left loads are measured leftward from the front intercept, any other side
        /// rightward from the back intercept.
        /// </summary>
        public static void DrawRetainingWallLoads(ref Canvas memberCanvas, RetainingWallProject r)
        {
            double width = r.Member.StemThickness;
            double height = 0;
            double taperLocation = r.Member.StemStart;
            double thickness = 0;
            double keyHeight = 0;
            double leftFillInterceptDist = 0;
            // Back-fill counterpart of leftFillInterceptDist, the x where the back fill meets the
            // wall.
            double rightFillInterceptDist = 0;

            // The same extent rules as DrawRetainingWall with bUseSoil false, so outline and
            // arrows share one scale; fill never raises this extent.
            if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                width = r.Member.FootingWidth;
                thickness = r.Member.FootingThickness;
            }
            else if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                width = r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth;
                taperLocation = 0;
            }
            else if (r.Member.PedestalHeight > 0)
            {
                width = r.Member.LeftPedestalWidth + r.Member.StemThickness + r.Member.RightPedestalWidth;
                taperLocation = r.Member.LeftPedestalWidth;
            }
            else
            {
                taperLocation = 0;
            }

            if (r.Member.KeyHeight > 0 && r.Member.KeyWidth > 0 && r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                keyHeight = r.Member.KeyHeight;
            }

            height = r.Member.StemHeight + keyHeight;

            if (r.Member.FootingThickness > 0 && r.Member.FootingWidth > 0)
            {
                height += r.Member.FootingThickness;
            }

            if (r.Member.LeftTaperWidth <= 0 && r.Member.RightTaperWidth <= 0 && r.Member.PedestalHeight > 0)
            {
                height += r.Member.PedestalHeight;
            }

            double canvasMargin = 15;
            var canvasMapper = new CanvasMapper(width, height, canvasMargin * 4, canvasMargin * 4, memberCanvas);

            // bUseSoil false keeps the outline's extent concrete-only, matching the mapper built
            // here.
            DrawRetainingWall(ref memberCanvas, r, false);

            double maxMagnitude = 0;
            // Arrow sizes are in canvas pixels, not model units: the largest load's shaft is 40
            // long and each head is 6 by 6.
            double maxArrowLength = 40;
            double arrowWidth = 6;
            double arrowHeight = 6;

            // The largest magnitude is taken over every load, selected or not, so deselecting a
            // load does not rescale the others' arrows.
            for (int i = 0; i < r.Member.SurchargeLoadEntities.Count; i++)
            {
                if (r.Member.SurchargeLoadEntities[i].Magnitude > maxMagnitude)
                {
                    maxMagnitude = r.Member.SurchargeLoadEntities[i].Magnitude;
                }
            }

            // With no positive magnitude only the outline is drawn; this also keeps the length
            // division below away from zero.
            if (maxMagnitude <= 0)
            {
                return;
            }

            //Front fill surface at the wall
            if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
            {
                // Same front-intercept rules as in the figure: a point on the sloped left face,
                // the foot of a vertical face, or the pedestal's or stem's left face depending on
                // the fill depth.
                if (r.Member.LeftTaperWidth > 0)
                {
                    double gradient = r.Member.StemHeight / r.Member.LeftTaperWidth;
                    double intercept = thickness - gradient * taperLocation;
                    leftFillInterceptDist = (r.Member.FrontFillDepth + thickness - intercept) / gradient;
                }
                else
                {
                    leftFillInterceptDist = taperLocation;
                }
            }
            else if (r.Member.PedestalHeight > 0)
            {
                if (r.Member.FrontFillDepth <= r.Member.PedestalHeight)
                {
                    leftFillInterceptDist = taperLocation - r.Member.LeftPedestalWidth;
                }
                else
                {
                    leftFillInterceptDist = taperLocation;
                }
            }
            else
            {
                leftFillInterceptDist = taperLocation;
            }

            //Back fill surface at the wall
            if (r.Member.BackFillSlope > 0 && (r.Member.BackFillSlopeLength > 0 || r.Member.BackFillSlopeLengthInfinite == true))
            {
                // Same back-intercept rules as in the figure; with a sloped back fill the depth is
                // compared with thickness + PedestalHeight, with a flat one against PedestalHeight
                // alone.
                if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                {
                    if (r.Member.RightTaperWidth > 0)
                    {
                        double gradient = r.Member.StemHeight / -r.Member.RightTaperWidth;
                        double intercept = thickness - gradient * (taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth);
                        rightFillInterceptDist = (r.Member.BackFillDepth + thickness - intercept) / gradient;
                    }
                    else
                    {
                        rightFillInterceptDist = taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness;
                    }
                }
                else if (r.Member.PedestalHeight > 0)
                {
                    if (r.Member.BackFillDepth <= thickness + r.Member.PedestalHeight)
                    {
                        rightFillInterceptDist = taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness;
                    }
                    else
                    {
                        rightFillInterceptDist = taperLocation + r.Member.StemThickness;
                    }
                }
                else
                {
                    rightFillInterceptDist = taperLocation + r.Member.StemThickness;
                }
            }
            else
            {
                if (r.Member.LeftTaperWidth > 0 || r.Member.RightTaperWidth > 0)
                {
                    if (r.Member.RightTaperWidth > 0)
                    {
                        double gradient = r.Member.StemHeight / -r.Member.RightTaperWidth;
                        double intercept = thickness - gradient * (taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness + r.Member.RightTaperWidth);
                        rightFillInterceptDist = (r.Member.BackFillDepth + thickness - intercept) / gradient;
                    }
                    else
                    {
                        rightFillInterceptDist = taperLocation + r.Member.LeftTaperWidth + r.Member.StemThickness;
                    }
                }
                else if (r.Member.PedestalHeight > 0)
                {
                    if (r.Member.BackFillDepth <= r.Member.PedestalHeight)
                    {
                        rightFillInterceptDist = taperLocation + r.Member.RightPedestalWidth + r.Member.StemThickness;
                    }
                    else
                    {
                        rightFillInterceptDist = taperLocation + r.Member.StemThickness;
                    }
                }
                else
                {
                    rightFillInterceptDist = taperLocation + r.Member.StemThickness;
                }
            }

            for (int i = 0; i < r.Member.SurchargeLoadEntities.Count; i++)
            {
                var load = r.Member.SurchargeLoadEntities[i];

                // Loads with zero or negative magnitude, and unselected loads, are skipped.
                if (load.Magnitude <= 0 || load.Selected == false)
                {
                    continue;
                }

                // Example: largest load 200 and this load 50 give a shaft of 40/200 × 50 = 10
                // pixels; the largest load gets the full 40.
                double arrowLength = maxArrowLength / maxMagnitude * load.Magnitude;

                if (load.Side == WallSurchargeSide.Left)
                {
                    // baseY is the front fill surface as a Bottom offset; every arrow tip on this
                    // side sits on it.
                    double baseY = canvasMapper.MapY(r.Member.FrontFillDepth + keyHeight + thickness);

                    if (load.Type == WallSurchargeType.Point)
                    {
                        // Point load: a shaft from arrowHeight above the surface up arrowLength,
                        // at StartLoc measured leftward from the front intercept.
                        Line line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.Y2 = arrowLength;
                        Canvas.SetLeft(line, canvasMapper.MapX(leftFillInterceptDist - load.StartLoc));
                        Canvas.SetBottom(line, baseY + arrowHeight);
                        memberCanvas.Children.Add(line);

                        // The head is a filled triangle with its tip at local (0, 0) and its base
                        // arrowHeight above (negative y), so with Bottom at baseY the tip touches
                        // the surface and the shaft begins at the head's base.
                        Polygon arrow = new Polygon();
                        PointCollection pc = new PointCollection();
                        pc.Add(new Point(0, 0));
                        pc.Add(new Point(-arrowWidth / 2, -arrowHeight));
                        pc.Add(new Point(arrowWidth / 2, -arrowHeight));
                        arrow.Points = pc;
                        arrow.Fill = Brushes.Black;
                        arrow.Stroke = Brushes.Black;
                        arrow.StrokeThickness = 1;
                        Canvas.SetLeft(arrow, canvasMapper.MapX(leftFillInterceptDist - load.StartLoc));
                        Canvas.SetBottom(arrow, baseY);
                        memberCanvas.Children.Add(arrow);
                    }
                    else if (load.Type == WallSurchargeType.Patch)
                    {
                        // Patch load: arrows about every 5 units between StartLoc and EndLoc, at
                        // least two. count = (int)(|End − Start|/5), raised to 2, and the step is
                        // (End − Start)/(count − 1), so the first arrow is at StartLoc and the
                        // last at EndLoc. Example: 0 to 30 gives 6 arrows 6 apart; 0 to 12 gives 2
                        // arrows 12 apart.
                        double spacing = Math.Abs(load.EndLoc - load.StartLoc);
                        int count = (int)(spacing / 5);
                        if (count < 2)
                        {
                            count = 2;
                        }
                        spacing = (load.EndLoc - load.StartLoc) / (count - 1);

                        for (int j = 0; j < count; j++)
                        {
                            Line line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.Y2 = arrowLength;
                            // Left patch arrows go leftward from the intercept: x = intercept −
                            // StartLoc − step·j.
                            Canvas.SetLeft(line, canvasMapper.MapX(leftFillInterceptDist - load.StartLoc - spacing * j));
                            Canvas.SetBottom(line, baseY + arrowHeight);
                            memberCanvas.Children.Add(line);

                            Polygon arrow = new Polygon();
                            PointCollection pc = new PointCollection();
                            pc.Add(new Point(0, 0));
                            pc.Add(new Point(-arrowWidth / 2, -arrowHeight));
                            pc.Add(new Point(arrowWidth / 2, -arrowHeight));
                            arrow.Points = pc;
                            arrow.Fill = Brushes.Black;
                            arrow.Stroke = Brushes.Black;
                            arrow.StrokeThickness = 1;
                            Canvas.SetLeft(arrow, canvasMapper.MapX(leftFillInterceptDist - load.StartLoc - spacing * j));
                            Canvas.SetBottom(arrow, baseY);
                            memberCanvas.Children.Add(arrow);
                        }

                        // The top line joins the shaft tops, from intercept − EndLoc to intercept
                        // − StartLoc.
                        Line topLine = new Line();
                        topLine.Stroke = Brushes.Black;
                        topLine.StrokeThickness = 1;
                        topLine.X2 = (load.EndLoc - load.StartLoc) * canvasMapper.Scale;
                        Canvas.SetLeft(topLine, canvasMapper.MapX(leftFillInterceptDist - load.EndLoc));
                        Canvas.SetBottom(topLine, baseY + arrowHeight + arrowLength);
                        memberCanvas.Children.Add(topLine);
                    }
                    else if (load.Type == WallSurchargeType.Uniform)
                    {
                        // Uniform load: it covers the whole front fill from the intercept to the
                        // canvas's left edge, so the span is measured in canvas pixels as
                        // MapX(intercept), with an arrow about every 25 pixels and at least two.
                        // Example: 130 pixels gives 5 arrows 32.5 apart, at 130, 97.5, 65, 32.5
                        // and 0.
                        double spacing = canvasMapper.MapX(leftFillInterceptDist);
                        int count = (int)(spacing / 25);
                        if (count < 2)
                        {
                            count = 2;
                        }
                        spacing /= count - 1;

                        for (int j = 0; j < count; j++)
                        {
                            Line line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.Y2 = arrowLength;
                            Canvas.SetLeft(line, canvasMapper.MapX(leftFillInterceptDist) - spacing * j);
                            Canvas.SetBottom(line, baseY + arrowHeight);
                            memberCanvas.Children.Add(line);

                            Polygon arrow = new Polygon();
                            PointCollection pc = new PointCollection();
                            pc.Add(new Point(0, 0));
                            pc.Add(new Point(-arrowWidth / 2, -arrowHeight));
                            pc.Add(new Point(arrowWidth / 2, -arrowHeight));
                            arrow.Points = pc;
                            arrow.Fill = Brushes.Black;
                            arrow.Stroke = Brushes.Black;
                            arrow.StrokeThickness = 1;
                            Canvas.SetLeft(arrow, canvasMapper.MapX(leftFillInterceptDist) - spacing * j);
                            Canvas.SetBottom(arrow, baseY);
                            memberCanvas.Children.Add(arrow);
                        }

                        Line topLine = new Line();
                        topLine.Stroke = Brushes.Black;
                        topLine.StrokeThickness = 1;
                        // The top line runs from the intercept back to canvas x = 0, using the
                        // same negative X1 as the fill surface.
                        topLine.X1 = -canvasMapper.MapX(leftFillInterceptDist);
                        Canvas.SetLeft(topLine, canvasMapper.MapX(leftFillInterceptDist));
                        Canvas.SetBottom(topLine, baseY + arrowHeight + arrowLength);
                        memberCanvas.Children.Add(topLine);
                    }
                }
                else
                {
                    // Right-side loads stand at BackFillDepth above the footing top whatever the
                    // back-fill slope; the sloped surface is not followed.
                    double baseY = canvasMapper.MapY(r.Member.BackFillDepth + keyHeight + thickness);

                    if (load.Type == WallSurchargeType.Point)
                    {
                        Line line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.Y2 = arrowLength;
                        // Point load at StartLoc measured rightward from the back intercept.
                        Canvas.SetLeft(line, canvasMapper.MapX(rightFillInterceptDist + load.StartLoc));
                        Canvas.SetBottom(line, baseY + arrowHeight);
                        memberCanvas.Children.Add(line);

                        Polygon arrow = new Polygon();
                        PointCollection pc = new PointCollection();
                        pc.Add(new Point(0, 0));
                        pc.Add(new Point(-arrowWidth / 2, -arrowHeight));
                        pc.Add(new Point(arrowWidth / 2, -arrowHeight));
                        arrow.Points = pc;
                        arrow.Fill = Brushes.Black;
                        arrow.Stroke = Brushes.Black;
                        arrow.StrokeThickness = 1;
                        Canvas.SetLeft(arrow, canvasMapper.MapX(rightFillInterceptDist + load.StartLoc));
                        Canvas.SetBottom(arrow, baseY);
                        memberCanvas.Children.Add(arrow);
                    }
                    else if (load.Type == WallSurchargeType.Patch)
                    {
                        double spacing = Math.Abs(load.EndLoc - load.StartLoc);
                        int count = (int)(spacing / 5);
                        if (count < 2)
                        {
                            count = 2;
                        }
                        spacing = (load.EndLoc - load.StartLoc) / (count - 1);

                        for (int j = 0; j < count; j++)
                        {
                            Line line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.Y2 = arrowLength;
                            // Back patch arrows go rightward: x = intercept + StartLoc + step·j.
                            Canvas.SetLeft(line, canvasMapper.MapX(rightFillInterceptDist + load.StartLoc + spacing * j));
                            Canvas.SetBottom(line, baseY + arrowHeight);
                            memberCanvas.Children.Add(line);

                            Polygon arrow = new Polygon();
                            PointCollection pc = new PointCollection();
                            pc.Add(new Point(0, 0));
                            pc.Add(new Point(-arrowWidth / 2, -arrowHeight));
                            pc.Add(new Point(arrowWidth / 2, -arrowHeight));
                            arrow.Points = pc;
                            arrow.Fill = Brushes.Black;
                            arrow.Stroke = Brushes.Black;
                            arrow.StrokeThickness = 1;
                            Canvas.SetLeft(arrow, canvasMapper.MapX(rightFillInterceptDist + load.StartLoc + spacing * j));
                            Canvas.SetBottom(arrow, baseY);
                            memberCanvas.Children.Add(arrow);
                        }

                        Line topLine = new Line();
                        topLine.Stroke = Brushes.Black;
                        topLine.StrokeThickness = 1;
                        // The top line is anchored at intercept + EndLoc with a negative X2, so it
                        // runs back to intercept + StartLoc.
                        topLine.X2 = -(load.EndLoc - load.StartLoc) * canvasMapper.Scale;
                        Canvas.SetLeft(topLine, canvasMapper.MapX(rightFillInterceptDist + load.EndLoc));
                        Canvas.SetBottom(topLine, baseY + arrowHeight + arrowLength);
                        memberCanvas.Children.Add(topLine);
                    }
                    else if (load.Type == WallSurchargeType.Uniform)
                    {
                        // A uniform back load spans from the fill intercept to the canvas's right
                        // edge, taken from the canvas's laid-out width (its Width is not set).
                        double spacing = memberCanvas.ActualWidth - canvasMapper.MapX(rightFillInterceptDist);
                        // Same count rule as the left uniform load: a 200-pixel span gives 8
                        // arrows 200/7 ≈ 28.6 apart, the first at the intercept and the last at
                        // the canvas's right edge.
                        int count = (int)(spacing / 25);
                        if (count < 2)
                        {
                            count = 2;
                        }
                        spacing /= count - 1;

                        for (int j = 0; j < count; j++)
                        {
                            Line line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.Y2 = arrowLength;
                            Canvas.SetLeft(line, canvasMapper.MapX(rightFillInterceptDist) + spacing * j);
                            Canvas.SetBottom(line, baseY + arrowHeight);
                            memberCanvas.Children.Add(line);

                            Polygon arrow = new Polygon();
                            PointCollection pc = new PointCollection();
                            pc.Add(new Point(0, 0));
                            pc.Add(new Point(-arrowWidth / 2, -arrowHeight));
                            pc.Add(new Point(arrowWidth / 2, -arrowHeight));
                            arrow.Points = pc;
                            arrow.Fill = Brushes.Black;
                            arrow.Stroke = Brushes.Black;
                            arrow.StrokeThickness = 1;
                            Canvas.SetLeft(arrow, canvasMapper.MapX(rightFillInterceptDist) + spacing * j);
                            Canvas.SetBottom(arrow, baseY);
                            memberCanvas.Children.Add(arrow);
                        }

                        Line topLine = new Line();
                        topLine.Stroke = Brushes.Black;
                        topLine.StrokeThickness = 1;
                        // X1 = ActualWidth − anchor, so the top line reaches from the intercept to
                        // the canvas's right edge.
                        topLine.X1 = memberCanvas.ActualWidth - canvasMapper.MapX(rightFillInterceptDist);
                        Canvas.SetLeft(topLine, canvasMapper.MapX(rightFillInterceptDist));
                        Canvas.SetBottom(topLine, baseY + arrowHeight + arrowLength);
                        memberCanvas.Children.Add(topLine);
                    }
                }
            }
        }

    }
}
