/*
 * Draws a scaled drawing of a compression project's member onto a WPF canvas in three views: a
 * face view of the panel on the left, a narrow side view of its depth to the right, and a cross
 * section along the bottom. One CanvasMapper is sized to the combined extent of the views and
 * supplies MapX, MapY and Scale. Every shape is placed with Canvas.SetLeft and Canvas.SetBottom in
 * the mapper's coordinates. Leg, hole, reveal, void, end block and thickness values are divided by
 * 12 to bring them into the units of PanelWidth and Height. Shapes are added in order, so later
 * ones cover earlier ones. The section is built up as one CombinedGeometry, unioning legs and
 * cutting elliptical voids, and drawn as a single path near the end.
 */
using Renledex.Core;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Core.Voids;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {        

        // Write StartUp Button
        public static void DrawStartUpButton(ref Canvas memberCanvas, CompressionProject c)
        {
            // offsetX and offsetY are one-unit gaps. offsetX separates the face view from the side
            // view, and offsetY separates the face view from the section below it.
            double offsetX = 1, offsetY = 1, nowidth, noheight;
            // insDepth starts as the panel thickness and is widened below by the deepest legs on
            // each side. It becomes both the width of the side view and the height reserved under
            // the face view.
            double width = c.Member.PanelWidth, height = c.Member.Height, insDepth = c.Member.PanelThickness / 12;
            // These hold the deepest exterior and interior leg depths, and stay 0 when no valid
            // leg lies on that side.
            double extremeLeft = 0, extremeRight = 0;

            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                // Only legs whose Valid() returns true count toward the extremes.
                if (c.Member.Legs[i].Valid())
                {
                    // Only the largest depth per side is kept, not the sum, because legs on the
                    // same side overlap in the side view.
                    if (c.Member.Legs[i].Side == SideLocation.Interior && c.Member.Legs[i].Depth / 12 > extremeRight)
                        extremeRight = c.Member.Legs[i].Depth / 12;
                    if (c.Member.Legs[i].Side == SideLocation.Exterior && c.Member.Legs[i].Depth / 12 > extremeLeft)
                        extremeLeft = c.Member.Legs[i].Depth / 12;
                }
            }

            // For example, PanelThickness 8, a deepest exterior leg of 12 and a deepest interior
            // leg of 24 give insDepth = 0.667 + 1 + 2 = 3.667. Exterior legs take the left of the
            // side view, the panel the middle and interior legs the right.
            insDepth += extremeLeft + extremeRight;

            // Create Mapper
            nowidth = offsetX + insDepth + width;
            // The mapper's extent is the face width plus the side view beside it, and the face
            // height plus the section beneath it, each with its one-unit gap.
            noheight = offsetY + insDepth + height;
            // All later positions go through m.MapX and m.MapY and all lengths are multiplied by
            // m.Scale, so the mapper must exist before any shape is built.
            CanvasMapper m = new CanvasMapper(nowidth, noheight, 2.5 * 10, 2.5 * 10, memberCanvas,
                    System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center);



            #region Draw Rectangles
            // The face outline is added first, so the leg, end block, hole and reveal lines added
            // after it draw on top of its white fill.
            Rectangle borderRect = new Rectangle();

            borderRect.Stroke = System.Windows.Media.Brushes.Black;
            borderRect.Fill = System.Windows.Media.Brushes.White;

            // Shape sizes are in canvas units, so each model length is multiplied by m.Scale,
            // while positions pass through MapX or MapY instead.
            borderRect.Width = width * m.Scale;
            borderRect.Height = height * m.Scale;

            borderRect.StrokeThickness = 1;

            System.Windows.Controls.Canvas.SetLeft(borderRect, m.MapX(0));
            // Its base is at insDepth + offsetY, which leaves room for the section and the gap
            // below. Every face-view item adds its own Y to this same base.
            System.Windows.Controls.Canvas.SetBottom(borderRect, m.MapY(insDepth + offsetY));
            memberCanvas.Children.Add(borderRect);

            // Legs
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                // For each leg, two full-height lines mark the exterior width, centred on the leg.
                // The centre is Left/12 + InteriorWidth/24 and the lines sit ExteriorWidth/24
                // either side. With Left 12, InteriorWidth 6 and ExteriorWidth 4, the centre is
                // 1.25 and the lines fall at about 1.083 and 1.417.
                Line line = new Line();
                
                line.Stroke = System.Windows.Media.Brushes.Black;
                line.StrokeThickness = 1;
                // Only Y2 is set, so the line is vertical and spans the panel height up from its
                // bottom anchor.
                line.Y2 = height * m.Scale;
                System.Windows.Controls.Canvas.SetLeft(line, m.MapX(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 24 - c.Member.Legs[i].ExteriorWidth / 24));
                System.Windows.Controls.Canvas.SetBottom(line, m.MapY(insDepth + offsetY));
                memberCanvas.Children.Add(line);
                
                line = new Line();                    
                line.Stroke = System.Windows.Media.Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = height * m.Scale;
                System.Windows.Controls.Canvas.SetLeft(line, m.MapX(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 24 + c.Member.Legs[i].ExteriorWidth / 24));
                System.Windows.Controls.Canvas.SetBottom(line, m.MapY(insDepth + offsetY));
                memberCanvas.Children.Add(line);

                // When the interior width is the wider, two more lines mark its edges at Left/12
                // and (Left + InteriorWidth)/12, which are 1 and 1.5 in the example above.
                // Otherwise the centred exterior lines already lie at or outside those edges.
                if (c.Member.Legs[i].InteriorWidth > c.Member.Legs[i].ExteriorWidth)
                {
                    line = new Line();
                    line.Stroke = System.Windows.Media.Brushes.Black;
                    line.StrokeThickness = 1;
                    line.Y2 = height * m.Scale;
                    System.Windows.Controls.Canvas.SetLeft(line, m.MapX(c.Member.Legs[i].Left / 12));
                    System.Windows.Controls.Canvas.SetBottom(line, m.MapY(insDepth + offsetY));
                    memberCanvas.Children.Add(line);

                    line = new Line();
                    line.Stroke = System.Windows.Media.Brushes.Black;
                    line.StrokeThickness = 1;
                    line.Y2 = height * m.Scale;
                    System.Windows.Controls.Canvas.SetLeft(line, m.MapX(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 12));
                    System.Windows.Controls.Canvas.SetBottom(line, m.MapY(insDepth + offsetY));
                    memberCanvas.Children.Add(line);
                }
            }


            // End block lines are drawn only for a member with more than one wythe and a positive
            // end block, so a zero value draws nothing.
            if (c.Member.TopEndBlock > 0 && c.Member.NoOfWythes > 1)
            {
                Line topEndBlock = new Line();

                topEndBlock.Stroke = System.Windows.Media.Brushes.Black;
                topEndBlock.StrokeThickness = 1;
                // A 3-on, 2-off dash sets these lines apart from the solid outline.
                topEndBlock.StrokeDashArray = new System.Windows.Media.DoubleCollection { 3, 2, 3, 2 };
                // Only X2 is set, so the line is horizontal across the full panel width.
                topEndBlock.X2 = c.Member.PanelWidth * m.Scale;

                System.Windows.Controls.Canvas.SetLeft(topEndBlock, m.MapX(0));
                // The top line sits TopEndBlock/12 below the top of the face view.
                System.Windows.Controls.Canvas.SetBottom(topEndBlock, m.MapY(insDepth + offsetY + height - c.Member.TopEndBlock / 12));
                memberCanvas.Children.Add(topEndBlock);
            }

            if (c.Member.BottomEndBlock > 0 && c.Member.NoOfWythes > 1)
            {
                Line bottomEndBlock = new Line();

                bottomEndBlock.Stroke = System.Windows.Media.Brushes.Black;
                bottomEndBlock.StrokeThickness = 1;
                bottomEndBlock.StrokeDashArray = new System.Windows.Media.DoubleCollection { 3, 2, 3, 2 };
                bottomEndBlock.X2 = c.Member.PanelWidth * m.Scale;

                System.Windows.Controls.Canvas.SetLeft(bottomEndBlock, m.MapX(0));
                // The bottom line sits BottomEndBlock/12 above the face view's base.
                System.Windows.Controls.Canvas.SetBottom(bottomEndBlock, m.MapY(insDepth + offsetY + c.Member.BottomEndBlock / 12));
                memberCanvas.Children.Add(bottomEndBlock);
            }

            // Holes
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                // Holes with a zero or negative width or height are skipped here and in the
                // side-view hole loop further down.
                if (c.Member.Holes[i].Height > 0 && c.Member.Holes[i].Width > 0)
                {
                    Rectangle holeRect = new Rectangle();

                    holeRect.Stroke = System.Windows.Media.Brushes.Black;
                    holeRect.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    // Hole sizes are divided by 12 and scaled, so a 24 by 36 hole is 2 by 3 model
                    // units before scaling.
                    holeRect.Height = c.Member.Holes[i].Height / 12 * m.Scale;
                    holeRect.Width = c.Member.Holes[i].Width / 12 * m.Scale;
                    holeRect.StrokeThickness = 1;

                    // XLoc and YLoc give the hole's lower-left corner, measured from the face
                    // view's left edge and base.
                    System.Windows.Controls.Canvas.SetLeft(holeRect, m.MapX(c.Member.Holes[i].XLoc / 12));
                    System.Windows.Controls.Canvas.SetBottom(holeRect, m.MapY(insDepth + offsetY + c.Member.Holes[i].YLoc / 12));
                    memberCanvas.Children.Add(holeRect);

                    // Two lines of the hole's width share the hole's corner anchor. One has
                    // negative Y2 and the other positive Y2, so together they cross the opening as
                    // its two diagonals.
                    Line line1 = new Line();
                    line1.Stroke = System.Windows.Media.Brushes.Black;
                    line1.StrokeThickness = 1;
                    line1.Y2 = -c.Member.Holes[i].Height / 12 * m.Scale;
                    line1.X2 = c.Member.Holes[i].Width / 12 * m.Scale;
                    System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(c.Member.Holes[i].XLoc / 12));
                    System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Holes[i].YLoc / 12));
                    memberCanvas.Children.Add(line1);


                    Line line2 = new Line();
                    line2.Stroke = System.Windows.Media.Brushes.Black;
                    line2.StrokeThickness = 1;
                    line2.Y2 = c.Member.Holes[i].Height / 12 * m.Scale;
                    line2.X2 = c.Member.Holes[i].Width / 12 * m.Scale;
                    System.Windows.Controls.Canvas.SetLeft(line2, m.MapX(c.Member.Holes[i].XLoc / 12));
                    System.Windows.Controls.Canvas.SetBottom(line2, m.MapY(insDepth + offsetY + c.Member.Holes[i].YLoc / 12));
                    memberCanvas.Children.Add(line2);
                }
            }

            // Reveals
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                // A reveal must have positive height, width and depth to be drawn. In the face
                // view only interior-face reveals appear, as unfilled outlines.
                if (c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Depth > 0)
                {
                    if (c.Member.Reveals[i].Face == SideLocation.Interior)
                    {
                        Rectangle revealRect = new Rectangle();

                        revealRect.Stroke = System.Windows.Media.Brushes.Black;
                        revealRect.Width = c.Member.Reveals[i].Width / 12 * m.Scale;
                        revealRect.Height = c.Member.Reveals[i].Height / 12 * m.Scale;
                        revealRect.StrokeThickness = 1;

                        System.Windows.Controls.Canvas.SetLeft(revealRect, m.MapX(c.Member.Reveals[i].XLoc / 12));
                        System.Windows.Controls.Canvas.SetBottom(revealRect, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12));
                        memberCanvas.Children.Add(revealRect);
                    }
                }
            }
            #endregion



            // Border Stiles
            borderRect = new Rectangle();

            // The side view is a white stile, insDepth wide and as tall as the face view, placed
            // offsetX to the right of it. Everything else in the side view is added after it so it
            // sits above this fill.
            borderRect.Stroke = System.Windows.Media.Brushes.Black;
            borderRect.Fill = System.Windows.Media.Brushes.White;

            borderRect.Width = insDepth * m.Scale;
            borderRect.Height = height * m.Scale;

            borderRect.StrokeThickness = 1;

            System.Windows.Controls.Canvas.SetLeft(borderRect, m.MapX(width + offsetX));
            System.Windows.Controls.Canvas.SetBottom(borderRect, m.MapY(insDepth + offsetY));
            memberCanvas.Children.Add(borderRect);

            // Left Interior
            if (extremeLeft > 0)
            {
                // The exterior face of the panel sits extremeLeft into the side view, past the
                // exterior legs. When extremeLeft is 0 the face coincides with the stile's left
                // edge, so no line is added.
                Line line = new Line();

                line.Stroke = System.Windows.Media.Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = height * m.Scale;

                System.Windows.Controls.Canvas.SetLeft(line, m.MapX(offsetX + width + extremeLeft));
                System.Windows.Controls.Canvas.SetBottom(line, m.MapY(insDepth + offsetY));

                memberCanvas.Children.Add(line);
            }

            // Right Right
            if (extremeRight > 0)
            {
                // The interior face sits extremeRight in from the stile's right edge. Since
                // insDepth - extremeRight equals extremeLeft + PanelThickness/12, the two face
                // lines are exactly one panel thickness apart.
                Line line = new Line();

                line.Stroke = System.Windows.Media.Brushes.Black;
                line.StrokeThickness = 1;
                line.Y2 = height * m.Scale;

                System.Windows.Controls.Canvas.SetLeft(line, m.MapX(offsetX + width + insDepth - extremeRight));
                System.Windows.Controls.Canvas.SetBottom(line, m.MapY(insDepth + offsetY));

                memberCanvas.Children.Add(line);
            }

            // Insulation Hatched Pattern
            if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
            {
                // Hatched insulation appears only for a member with more than one wythe and a
                // positive insulation thickness. The same condition guards the section's
                // insulation at the end.
                borderRect = new Rectangle();

                Canvas canvas = new Canvas();

                // The pattern cell is a 7 by 7 white square crossed by both diagonals.
                Rectangle rect = new Rectangle();
                rect.Fill = System.Windows.Media.Brushes.White;
                rect.Width = 7;
                rect.Height = 7;

                Path p1 = new Path();
                p1.Stroke = System.Windows.Media.Brushes.Black;
                p1.Data = System.Windows.Media.Geometry.Parse("M 0 0 l 7 7");

                Path p2 = new Path();
                p2.Stroke = System.Windows.Media.Brushes.Black;
                p2.Data = System.Windows.Media.Geometry.Parse("M 0 7 l 7 -7");

                canvas.Children.Add(rect);
                canvas.Children.Add(p1);
                canvas.Children.Add(p2);

                System.Windows.Media.VisualBrush vb =
                    new System.Windows.Media.VisualBrush();
                // Tiling with absolute Viewport and Viewbox repeats the cell every 7 units
                // regardless of the rectangle's size or m.Scale, so the hatch spacing stays
                // constant.
                vb.TileMode = System.Windows.Media.TileMode.Tile;
                vb.Viewport = new Rect(0, 0, 7, 7);
                vb.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
                vb.Viewbox = new Rect(0, 0, 7, 7);
                vb.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
                vb.Visual = canvas;

                borderRect.Stroke = System.Windows.Media.Brushes.Black;

                borderRect.Fill = System.Windows.Media.Brushes.White;


                borderRect.StrokeThickness = 1;

                // The insulation starts one exterior wythe thickness in from the exterior face. It
                // runs between the end blocks, so its height is the panel height less both end
                // blocks.
                System.Windows.Controls.Canvas.SetLeft(borderRect, m.MapX(width + offsetX + c.Member.ExteriorWytheThickness / 12 + extremeLeft));
                // The band's base is BottomEndBlock/12 above the side view's base.
                System.Windows.Controls.Canvas.SetBottom(borderRect, m.MapY(insDepth + offsetY + c.Member.BottomEndBlock / 12));

                borderRect.Width = c.Member.InsulationThickness / 12 * m.Scale;
                // For example, height 10 with end blocks of 6 and 6 gives 10 - 0.5 - 0.5 = 9 model
                // units.
                borderRect.Height = (height - c.Member.BottomEndBlock / 12 - c.Member.TopEndBlock / 12) * m.Scale;

                // The plain white fill set earlier is replaced by the hatch brush before the
                // rectangle is added.
                borderRect.Fill = vb;

                memberCanvas.Children.Add(borderRect);
            }

            // Holes - Vertical Only
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                // Each hole shows in the side view as two horizontal lines across the panel
                // thickness, at YLoc and at YLoc + Height. They start at the exterior face,
                // offsetX + width + extremeLeft.
                if (c.Member.Holes[i].Width > 0 && c.Member.Holes[i].Height > 0)
                {
                    Line line1 = new Line();

                    line1.Stroke = System.Windows.Media.Brushes.Black;
                    line1.StrokeThickness = 1;
                    // The lines are dashed unless the hole reaches the right end of the panel. For
                    // example, PanelWidth 10 with XLoc 96 and Width 24 gives 8 + 2 = 10, so the
                    // lines stay solid.
                    if (c.Member.Holes[i].XLoc / 12 + c.Member.Holes[i].Width / 12 != c.Member.PanelWidth)
                    {
                        line1.StrokeDashArray = new System.Windows.Media.DoubleCollection { 3, 2, 3, 2 };
                    }
                    // The line is PanelThickness/12 long, so it spans exactly from the exterior
                    // face to the interior face.
                    line1.X2 = c.Member.PanelThickness / 12 * m.Scale;

                    System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));
                    System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Holes[i].YLoc / 12));
                    memberCanvas.Children.Add(line1);

                    line1 = new Line();

                    line1.Stroke = System.Windows.Media.Brushes.Black;
                    line1.StrokeThickness = 1;

                    if (c.Member.Holes[i].XLoc / 12 + c.Member.Holes[i].Width / 12 != c.Member.PanelWidth)
                    {
                        line1.StrokeDashArray = new System.Windows.Media.DoubleCollection { 3, 2, 3, 2 };
                    }


                    line1.X2 = c.Member.PanelThickness / 12 * m.Scale;

                    System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));
                    // This second line is the hole's top edge, Height/12 above the first.
                    System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Holes[i].YLoc / 12 + c.Member.Holes[i].Height / 12));
                    memberCanvas.Children.Add(line1);
                }
            }

            // Reveal
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                // A reveal spanning the whole width (XLoc 0 and Width/12 equal to PanelWidth) is
                // drawn in the side view as a notch cut into one face. Any other reveal goes to
                // the rectangle branch below.
                if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                {
                    if (c.Member.Reveals[i].XLoc == 0 && (c.Member.Reveals[i].Width / 12 == c.Member.PanelWidth))
                    {
                        Line line1 = new Line();

                        // A 2-pixel white line laid over the face line erases it along the
                        // reveal's height, so the face looks cut back there.
                        line1.Stroke = System.Windows.Media.Brushes.White;
                        line1.StrokeThickness = 2;

                        line1.Y2 = c.Member.Reveals[i].Height / 12 * m.Scale;

                        // Interior-face reveals are placed against the interior face line, and
                        // exterior ones against the exterior face line.
                        if (c.Member.Reveals[i].Face == SideLocation.Interior)
                            System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + insDepth - extremeRight));
                        else
                            System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));

                        System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12));
                        memberCanvas.Children.Add(line1);


                        // A reveal starting at YLoc 0 gets a 4-pixel white line across its depth
                        // instead of a black edge, which leaves the notch open at the bottom of
                        // the view.
                        if (c.Member.Reveals[i].YLoc == 0)
                        {
                            line1 = new Line();

                            line1.Stroke = System.Windows.Media.Brushes.White;
                            line1.StrokeThickness = 4;

                            // The edge runs Depth/12 into the panel from the chosen face.
                            line1.X2 = c.Member.Reveals[i].Depth / 12 * m.Scale;

                            // For an interior reveal the depth runs back toward the exterior, so
                            // the line starts Depth/12 to the left of the interior face.
                            if (c.Member.Reveals[i].Face == SideLocation.Interior)
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + insDepth - extremeRight - c.Member.Reveals[i].Depth / 12));
                            else
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));

                            // The line is lowered by 2 so the wide white stroke covers the stile's
                            // bottom edge at the reveal's base.
                            System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12) - 2);
                            memberCanvas.Children.Add(line1);
                        }
                        else
                        {
                            line1 = new Line();

                            // Otherwise a black line closes the notch along the reveal's bottom
                            // edge.
                            line1.Stroke = System.Windows.Media.Brushes.Black;
                            line1.StrokeThickness = 1;

                            line1.X2 = c.Member.Reveals[i].Depth / 12 * m.Scale;

                            if (c.Member.Reveals[i].Face == SideLocation.Interior)
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + insDepth - extremeRight - c.Member.Reveals[i].Depth / 12));
                            else
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));

                            System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12));
                            memberCanvas.Children.Add(line1);
                        }

                        // The top gets the same choice. A reveal ending at the panel top, where
                        // YLoc + Height equals height * 12 (for example 96 + 24 with height 10),
                        // is left open with a white line. Any other reveal is closed with a black
                        // one.
                        if (c.Member.Reveals[i].YLoc + c.Member.Reveals[i].Height == height * 12)
                        {
                            line1 = new Line();


                            // Top Reveal
                            line1.Stroke = System.Windows.Media.Brushes.White;
                            line1.StrokeThickness = 4;

                            line1.X2 = c.Member.Reveals[i].Depth / 12 * m.Scale;

                            if (c.Member.Reveals[i].Face == SideLocation.Interior)
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + insDepth - extremeRight - c.Member.Reveals[i].Depth / 12));
                            else
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));

                            // This line sits at YLoc + Height, also lowered by 2, so the white
                            // stroke covers the stile's top edge.
                            System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12 + c.Member.Reveals[i].Height / 12) - 2);
                            memberCanvas.Children.Add(line1);
                        }
                        else
                        {
                            line1 = new Line();


                            // Top Reveal
                            line1.Stroke = System.Windows.Media.Brushes.Black;
                            line1.StrokeThickness = 1;

                            line1.X2 = c.Member.Reveals[i].Depth / 12 * m.Scale;

                            if (c.Member.Reveals[i].Face == SideLocation.Interior)
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + insDepth - extremeRight - c.Member.Reveals[i].Depth / 12));
                            else
                                System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft));

                            // This black edge sits at the reveal's top, YLoc/12 + Height/12 above
                            // the base.
                            System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12 + c.Member.Reveals[i].Height / 12));

                            memberCanvas.Children.Add(line1);
                        }


                        line1 = new Line();


                        // Left Line
                        line1.Stroke = System.Windows.Media.Brushes.Black;
                        line1.StrokeThickness = 1;

                        // The notch's back edge is a full-height line Depth/12 inside the face. It
                        // lies to the left of the interior face or to the right of the exterior
                        // face.
                        line1.Y2 = c.Member.Reveals[i].Height / 12 * m.Scale;

                        if (c.Member.Reveals[i].Face == SideLocation.Interior)
                            System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + insDepth - extremeRight - c.Member.Reveals[i].Depth / 12));
                        else
                            System.Windows.Controls.Canvas.SetLeft(line1, m.MapX(width + offsetX + extremeLeft + c.Member.Reveals[i].Depth / 12));

                        System.Windows.Controls.Canvas.SetBottom(line1, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12));
                        memberCanvas.Children.Add(line1);
                    }
                    else
                    {

                        // A partial-width reveal appears as a Depth by Height rectangle against
                        // the chosen face.
                        Rectangle revealRect = new Rectangle();

                        revealRect.Stroke = System.Windows.Media.Brushes.Black;


                        revealRect.Width = c.Member.Reveals[i].Depth / 12 * m.Scale;

                        revealRect.Height = c.Member.Reveals[i].Height / 12 * m.Scale;

                        revealRect.StrokeThickness = 1;

                        // It is dashed unless it reaches the panel's right end, by the same XLoc +
                        // Width test used for holes.
                        if (c.Member.Reveals[i].XLoc / 12 + c.Member.Reveals[i].Width / 12 != c.Member.PanelWidth)
                        {
                            revealRect.StrokeDashArray = new System.Windows.Media.DoubleCollection { 3, 2, 3, 2 };
                        }

                        // An interior rectangle ends at the interior face, so its left edge is
                        // Depth/12 before it. An exterior one starts at the exterior face.
                        if (c.Member.Reveals[i].Face == SideLocation.Interior)
                            System.Windows.Controls.Canvas.SetLeft(revealRect, m.MapX(width + offsetX + insDepth - extremeRight - c.Member.Reveals[i].Depth / 12));
                        else
                            System.Windows.Controls.Canvas.SetLeft(revealRect, m.MapX(width + offsetX + extremeLeft));

                        System.Windows.Controls.Canvas.SetBottom(revealRect, m.MapY(insDepth + offsetY + c.Member.Reveals[i].YLoc / 12));

                        memberCanvas.Children.Add(revealRect);

                    }




                }
            }

            // In the section, voids and insulation are measured up from a base raised by the
            // deepest exterior leg depth.
            double panelOffset = 0;

            panelOffset = extremeLeft;

            // Panel
            CombinedGeometry comboGeometry = new CombinedGeometry();
            borderRect = new Rectangle();


            borderRect.Stroke = System.Windows.Media.Brushes.Black;

            borderRect.Fill = System.Windows.Media.Brushes.White;

            borderRect.Width = width * m.Scale;
            borderRect.Height = c.Member.PanelThickness / 12 * m.Scale;

            borderRect.StrokeThickness = 1;



            System.Windows.Controls.Canvas.SetLeft(borderRect, m.MapX(0));
            System.Windows.Controls.Canvas.SetBottom(borderRect, m.MapY(panelOffset));

            // The section geometry is in model units with Y running downward from the top of the
            // panel. It starts as a width by PanelThickness/12 rectangle that legs are added to
            // and elliptical voids cut from.
            comboGeometry.Geometry1 = new RectangleGeometry(new Rect(0, 0, width, c.Member.PanelThickness / 12));
            // With no Geometry2 the union is just the rectangle, and it becomes the root of the
            // chain.
            comboGeometry.GeometryCombineMode = System.Windows.Media.GeometryCombineMode.Union;
            // Legs
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                if (c.Member.Legs[i].Valid())
                {


                    // Each valid leg wraps the geometry so far as Geometry1 of a new
                    // CombinedGeometry. The chain grows one level per leg, and the last level
                    // holds every leg.
                    CombinedGeometry tempGeometry = new CombinedGeometry();

                    tempGeometry.Geometry1 = comboGeometry;
                    Point p1 = new Point(), p2 = new Point(), p3 = new Point(), p4 = new Point();

                    p1.X = m.MapX(c.Member.Legs[i].Left / 12);
                    p1.Y = m.MapY(height + offsetY + insDepth - panelOffset);

                    p2.X = m.MapX(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 12);
                    p2.Y = m.MapY(height + offsetY + insDepth - panelOffset);


                    p3.X = m.MapX(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 24 + c.Member.Legs[i].ExteriorWidth / 24);
                    p3.Y = m.MapY(height + offsetY + insDepth);

                    p4.X = m.MapX(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 24 - c.Member.Legs[i].ExteriorWidth / 24);
                    p4.Y = m.MapY(height + offsetY + insDepth);

                    Polygon polygon = new Polygon();
                    polygon.Stroke = System.Windows.Media.Brushes.Black;
                    polygon.Fill = System.Windows.Media.Brushes.White;
                    polygon.StrokeThickness = 1;
                    PointCollection polygonPoints =
                        new PointCollection();
                    polygonPoints.Add(p1);
                    polygonPoints.Add(p2);
                    polygonPoints.Add(p3);
                    polygonPoints.Add(p4);
                    polygon.Points = polygonPoints;



                    PathFigure figure = new PathFigure();
                    // The leg outline is a closed trapezoid hanging below the panel. It is
                    // InteriorWidth/12 wide where it meets the panel at y = PanelThickness/12, and
                    // ExteriorWidth/12 wide, centred, at Depth/12 further down.
                    figure.StartPoint = new Point(c.Member.Legs[i].Left / 12, c.Member.PanelThickness / 12);
                    figure.IsClosed = true;
                    LineSegment ls1 = new LineSegment();

                    // The far edge uses the same centre as the face-view leg lines, Left/12 +
                    // InteriorWidth/24, so both views agree.
                    ls1.Point = new Point(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 24 - c.Member.Legs[i].ExteriorWidth / 24, c.Member.PanelThickness / 12 + c.Member.Legs[i].Depth / 12);


                    LineSegment ls2 = new LineSegment();

                    ls2.Point = new Point(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 24 + c.Member.Legs[i].ExteriorWidth / 24, c.Member.PanelThickness / 12 + c.Member.Legs[i].Depth / 12);


                    LineSegment ls3 = new LineSegment();

                    // The last point returns to the panel face at the leg's interior edge, and
                    // IsClosed joins it back to the start.
                    ls3.Point = new Point(c.Member.Legs[i].Left / 12 + c.Member.Legs[i].InteriorWidth / 12, c.Member.PanelThickness / 12);

                    PathSegmentCollection segments = new PathSegmentCollection();
                    segments.Add(ls1);
                    segments.Add(ls2);
                    segments.Add(ls3);

                    figure.Segments = segments;



                    PathFigureCollection figures = new PathFigureCollection();
                    figures.Add(figure);

                    PathGeometry geometry = new PathGeometry();
                    geometry.Figures = figures;

                    tempGeometry.Geometry2 = geometry;
                    // Union merges the leg with the panel, so the final path draws one outline
                    // with no seam between them.
                    tempGeometry.GeometryCombineMode = System.Windows.Media.GeometryCombineMode.Union;

                    // Reassigning comboGeometry makes the next leg, or the first void, build on
                    // this result.
                    comboGeometry = tempGeometry;



                    Line tempLine = new Line();

                    tempLine.Stroke = System.Windows.Media.Brushes.White;
                    tempLine.StrokeThickness = 2;
                    tempLine.X2 = c.Member.Legs[i].InteriorWidth / 12 * m.Scale;

                    System.Windows.Controls.Canvas.SetLeft(tempLine, m.MapX(c.Member.Legs[i].Left / 12));
                    System.Windows.Controls.Canvas.SetBottom(tempLine, m.MapY(panelOffset));


                }


            }

            // Voids
            for (int i = 0; i < c.Member.VoidLocations.Count; i++)
            {
                // Void rows without a designation, with a zero designation width or height, or
                // with no voids are skipped.
                if (c.Member.VoidLocations[i].Designation != null)
                {
                    if (c.Member.VoidLocations[i].Designation.Height != 0 && c.Member.VoidLocations[i].Designation.Width != 0 && c.Member.VoidLocations[i].NoOfVoids > 0)
                    {
                        // Voids are spread evenly between LocFromStart and LocFromEnd. For
                        // example, width 10 (120), both ends 6, void width 12 and 4 voids give
                        // (120 - 6 - 6 - 12)/3 = 32, so the voids start at 6, 38, 70 and 102 and
                        // the last ends at 114. With a single void the spacing is 0 and it sits at
                        // LocFromStart, which also avoids dividing by zero.
                        double locationOfVoids = c.Member.VoidLocations[i].NoOfVoids > 1
                            ? (12 * width - c.Member.VoidLocations[i].LocFromEnd - c.Member.VoidLocations[i].LocFromStart - c.Member.VoidLocations[i].Designation.Width) / (c.Member.VoidLocations[i].NoOfVoids - 1)
                            : 0;

                        // Elliptical voids are subtracted from the section geometry, so the
                        // white-filled panel path drawn later shows them as openings.
                        if (c.Member.VoidLocations[i].Designation.Shape == VoidShapes.Ellipse)
                        {
                            for (int j = 0; j < c.Member.VoidLocations[i].NoOfVoids; j++)
                            {
                                Ellipse ellipse = new Ellipse();

                                ellipse.Stroke = System.Windows.Media.Brushes.Blue;
                                ellipse.StrokeThickness = 1;


                                ellipse.Width = c.Member.VoidLocations[i].Designation.Width / 12 * m.Scale;
                                ellipse.Height = c.Member.VoidLocations[i].Designation.Height / 12 * m.Scale;

                                System.Windows.Controls.Canvas.SetLeft(ellipse, m.MapX(c.Member.VoidLocations[i].LocFromStart / 12 + j * locationOfVoids / 12));

                                if (c.Member.TopInForm == SideLocation.Interior)
                                {
                                    System.Windows.Controls.Canvas.SetBottom(ellipse, m.MapY(panelOffset + c.Member.VoidLocations[i].Depth / 12));

                                }
                                else
                                {
                                    System.Windows.Controls.Canvas.SetBottom(ellipse, m.MapY(panelOffset + c.Member.PanelThickness / 12 - c.Member.VoidLocations[i].Depth / 12) - ellipse.Height);

                                }

                                CombinedGeometry tempGeometry = new CombinedGeometry();
                                tempGeometry.Geometry1 = comboGeometry;

                                // yOffSet is the void's top in the y-down geometry. With TopInForm
                                // Interior it is PanelThickness - Depth - Height; for example (8 -
                                // 2 - 3)/12 = 0.25, which leaves the void 2 above the panel's
                                // lower edge.
                                double yOffSet = c.Member.PanelThickness / 12 - c.Member.VoidLocations[i].Depth / 12 - c.Member.VoidLocations[i].Designation.Height / 12;

                                if (c.Member.TopInForm == SideLocation.Exterior)
                                {
                                    // With TopInForm Exterior the depth is measured down from the
                                    // panel's upper edge instead.
                                    yOffSet = c.Member.VoidLocations[i].Depth / 12;
                                }


                                // The ellipse's left edge uses the same LocFromStart + j times
                                // spacing position as the other void shapes.
                                EllipseGeometry eg1 = new EllipseGeometry(new Rect(c.Member.VoidLocations[i].LocFromStart / 12 + j * locationOfVoids / 12, yOffSet, c.Member.VoidLocations[i].Designation.Width / 12, c.Member.VoidLocations[i].Designation.Height / 12));

                                tempGeometry.Geometry2 = eg1;

                                // Exclude removes the ellipse from everything built so far, legs
                                // included. This is why voids are cut only after all legs have
                                // been unioned.
                                tempGeometry.GeometryCombineMode = System.Windows.Media.GeometryCombineMode.Exclude;


                                comboGeometry = tempGeometry;
                            }

                        }
                        else if (c.Member.VoidLocations[i].Designation.Shape == VoidShapes.Rectangle)
                        {
                            // Rectangular voids are drawn as blue outlines on the canvas. With
                            // TopInForm Interior their bottom is Depth/12 above the section base;
                            // otherwise their top is Depth/12 below the panel's upper face.
                            for (int j = 0; j < c.Member.VoidLocations[i].NoOfVoids; j++)
                            {
                                Rectangle rectVoid = new Rectangle();

                                rectVoid.Stroke = System.Windows.Media.Brushes.Blue;
                                rectVoid.StrokeThickness = 1;


                                rectVoid.Width = c.Member.VoidLocations[i].Designation.Width / 12 * m.Scale;
                                rectVoid.Height = c.Member.VoidLocations[i].Designation.Height / 12 * m.Scale;

                                System.Windows.Controls.Canvas.SetLeft(rectVoid, m.MapX(c.Member.VoidLocations[i].LocFromStart / 12 + j * locationOfVoids / 12));

                                if (c.Member.TopInForm == SideLocation.Interior)
                                {
                                    System.Windows.Controls.Canvas.SetBottom(rectVoid, m.MapY(panelOffset + c.Member.VoidLocations[i].Depth / 12));

                                }
                                else
                                {
                                    // Subtracting the rectangle's scaled height turns the void's
                                    // top position into the bottom anchor that SetBottom needs.
                                    System.Windows.Controls.Canvas.SetBottom(rectVoid, m.MapY(panelOffset + c.Member.PanelThickness / 12 - c.Member.VoidLocations[i].Depth / 12) - rectVoid.Height);

                                }

                                memberCanvas.Children.Add(rectVoid);

                            }

                        }
                        else if (c.Member.VoidLocations[i].Designation.Shape == VoidShapes.Triangle)
                        {
                            for (int j = 0; j < c.Member.VoidLocations[i].NoOfVoids; j++)
                            {
                                // Triangular voids are right triangles with the right angle at p1.
                                // p2 is one void width to the right, and p3 is one void height
                                // above p1 (Interior) or below it (Exterior).
                                Polygon polygon = new Polygon();

                                polygon.Stroke = System.Windows.Media.Brushes.Blue;
                                polygon.StrokeThickness = 1;
                                Point p1 = new Point(), p2 = new Point(), p3 = new Point();

                                PointCollection polygonPoints =
                                new PointCollection();


                                p1.X = m.MapX(c.Member.VoidLocations[i].LocFromStart / 12 + j * locationOfVoids / 12);

                                if (c.Member.TopInForm == SideLocation.Interior)
                                {
                                    // Polygon points are not placed with SetBottom, so Y is mapped
                                    // from the model's full height (height + offsetY + insDepth)
                                    // less the point's height above the base, mirroring the
                                    // bottom-based mapping.
                                    p1.Y = m.MapY(height + offsetY + insDepth - panelOffset - c.Member.VoidLocations[i].Depth / 12);
                                }
                                else
                                {
                                    p1.Y = m.MapY(height + offsetY + insDepth - panelOffset - c.Member.PanelThickness / 12 + c.Member.VoidLocations[i].Depth / 12);
                                }

                                // The point is already in canvas units, so the void width is
                                // scaled by m.Scale and added directly rather than mapped.
                                p2.X = p1.X + c.Member.VoidLocations[i].Designation.Width / 12 * m.Scale;
                                p2.Y = p1.Y;

                                p3.X = p1.X;
                                if (c.Member.TopInForm == SideLocation.Interior)
                                {
                                    // A smaller canvas Y is higher on screen, so subtracting the
                                    // scaled height makes the triangle rise from p1.
                                    p3.Y = p1.Y - c.Member.VoidLocations[i].Designation.Height / 12 * m.Scale;
                                }
                                else
                                {
                                    p3.Y = p1.Y + c.Member.VoidLocations[i].Designation.Height / 12 * m.Scale;
                                }

                                polygonPoints.Add(p1);
                                polygonPoints.Add(p2);
                                polygonPoints.Add(p3);

                                polygon.Points = polygonPoints;

                                memberCanvas.Children.Add(polygon);
                            }
                        }
                    }
                }

            }




            // Panel
            Path path = new Path();

            // The combined geometry stays in model units, and LayoutTransform scales the whole
            // path by m.Scale.
            path.Data = comboGeometry;
            path.Fill = System.Windows.Media.Brushes.White;
            // Dividing by m.Scale cancels the transform for the outline. For example, Scale 20
            // gives a thickness of 0.05, which renders 1 unit wide.
            path.StrokeThickness = 1 / m.Scale;
            path.Stroke = System.Windows.Media.Brushes.Black;
            path.LayoutTransform = new System.Windows.Media.ScaleTransform(m.Scale, m.Scale);


            System.Windows.Controls.Canvas.SetLeft(path, m.MapX(0));
            System.Windows.Controls.Canvas.SetBottom(path, m.MapY(0));

            // The path is added after the section's leg and void geometry are complete. Changes
            // made to comboGeometry after this point would not be reflected.
            memberCanvas.Children.Add(path);

            // Insulation Hatched Pattern
            if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
            {
                // The section insulation is a hatched band across the full panel width,
                // InsulationThickness/12 tall. It is added after the panel path so its pattern
                // lies over the path's white fill.
                borderRect = new Rectangle();

                Canvas canvas = new Canvas();


                Rectangle rect = new Rectangle();
                rect.Fill = System.Windows.Media.Brushes.White;
                rect.Width = 7;
                rect.Height = 7;

                Path p1 = new Path();
                p1.Stroke = System.Windows.Media.Brushes.Black;
                p1.Data = System.Windows.Media.Geometry.Parse("M 0 0 l 7 7");

                Path p2 = new Path();
                p2.Stroke = System.Windows.Media.Brushes.Black;
                p2.Data = System.Windows.Media.Geometry.Parse("M 0 7 l 7 -7");

                canvas.Children.Add(rect);
                canvas.Children.Add(p1);
                canvas.Children.Add(p2);

                System.Windows.Media.VisualBrush vb =
                    new System.Windows.Media.VisualBrush();
                vb.TileMode = System.Windows.Media.TileMode.Tile;
                vb.Viewport = new Rect(0, 0, 7, 7);
                vb.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
                vb.Viewbox = new Rect(0, 0, 7, 7);
                vb.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
                vb.Visual = canvas;

                borderRect.Stroke = System.Windows.Media.Brushes.Black;


                // PanelWidth is used directly here, matching the width of the section rectangle.
                borderRect.Width = c.Member.PanelWidth * m.Scale;
                borderRect.Height = c.Member.InsulationThickness / 12 * m.Scale;

                borderRect.Fill = System.Windows.Media.Brushes.White;


                borderRect.StrokeThickness = 1;

                System.Windows.Controls.Canvas.SetLeft(borderRect, m.MapX(0));

                // The band's base sits one wythe above the section base: the interior wythe's
                // thickness when TopInForm is Interior, otherwise the exterior wythe's.
                if (c.Member.TopInForm == SideLocation.Interior)
                {
                    System.Windows.Controls.Canvas.SetBottom(borderRect, m.MapY(c.Member.InteriorWytheThickness / 12 + panelOffset));

                }
                else
                {
                    System.Windows.Controls.Canvas.SetBottom(borderRect, m.MapY(c.Member.ExteriorWytheThickness / 12 + panelOffset));

                }
                borderRect.Fill = vb;

                memberCanvas.Children.Add(borderRect);
            }
        }
    }
}
