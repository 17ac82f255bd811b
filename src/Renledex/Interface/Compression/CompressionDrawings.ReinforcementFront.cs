/*
 * Draws a front elevation of a compression member onto a WPF Canvas. Mild bars and strands are
 * drawn as vertical lines, the wall outline comes from DrawWallFront, and dimension strings are
 * added on all four sides. A single CanvasMapper, sized from the panel width and height in feet,
 * maps every shape, so it must be built before anything is drawn. Each dimension string follows
 * the same steps: collect edge points along one side, build a parallel dimension line offset from
 * it, format the segment lengths with FeetToString, and measure the text widths. The results then
 * go through FilterDimensions, Dimension.CreateDimensions and DrawDimensionOnCanvas. The top and
 * right strings appear only when at least one hole or reveal has positive size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renledex.Core;
using Renledex.Core.Project;
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Core.Reinforcement;
using Renledex.Utilities.Enums;
using Renledex.Utilities;
using Renledex.Graphics;
using Renledex.Graphics.Dimension;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        //Draw reinforcement front
        public static void DrawReinforcementFront(ref Canvas memberCanvas, CompressionProject c)
        {
            // With no project there is nothing to map, so nothing is added to the canvas.
            if (c == null)
                return;

            // Both values are in feet. The mapper fits this width by height onto the canvas, with
            // the two margin values passed below.
            double panelWidth = c.Member.PanelWidth;
            double panelLength = c.Member.Height;
            //Custom scale, Base is 10 px = 1 ft.
            double baseScale = 10;

            //Regenerate the canvas mapper.
            CanvasMapper canvasMapperElevation = new CanvasMapper(panelWidth, panelLength, 2.5 * baseScale, 5 * baseScale, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            //Mild (vertical at elevation)
            for (int i = 0; i < c.Member.MildReinforcement.Count(); i++)
            {
                // FirstPoint.X and LastPoint.X are used as fractions of the panel height, and
                // FirstPoint.Z as the horizontal position in inches.
                LinearLocatedReinforcement<BaseMildReinforcement> mild = c.Member.MildReinforcement[i];
                System.Windows.Shapes.Line mildLine = new System.Windows.Shapes.Line();
                mildLine.StrokeThickness = 1;
                // X1, X2 and Y1 keep their default of 0, so the line is vertical with length Y2.
                // For example, X from 0.25 to 0.75 on a 20 ft panel gives 10 ft times the scale.
                mildLine.Y2 = (mild.LastPoint.X - mild.FirstPoint.X) * panelLength * canvasMapperElevation.Scale;
                mildLine.Stroke = Brushes.Blue;
                // Z and the bar diameter are divided by 12 and 24 to turn inches into feet.
                // Subtracting half the diameter shifts the line from the bar centre to its left
                // face.
                Canvas.SetLeft(mildLine, canvasMapperElevation.MapX(mild.FirstPoint.Z / 12 - mild.Reinforcement.Diameter / 24));
                // The bar starts at its fractional position times the panel height. With X = 0.25
                // and a 20 ft panel, it starts 5 ft up.
                Canvas.SetBottom(mildLine, canvasMapperElevation.MapY(mild.FirstPoint.X * panelLength));
                memberCanvas.Children.Add(mildLine);
            }
            //Strand (vertical, bottom)
            for (int i = 0; i < c.Member.StrandReinforcement.Count(); i++)
            {
                LinearLocatedReinforcement<BasePrestressedReinforcement> strand = c.Member.StrandReinforcement[i];
                System.Windows.Shapes.Line strandLine = new System.Windows.Shapes.Line();
                strandLine.StrokeThickness = 1;
                // Strands ignore their end points and always span the full panel height from
                // elevation 0.
                strandLine.Y2 = panelLength * canvasMapperElevation.Scale;
                strandLine.Stroke = Brushes.Green;
                // Same inch-to-feet conversion and half-diameter shift as the mild bars, using the
                // nominal strand diameter.
                Canvas.SetLeft(strandLine, canvasMapperElevation.MapX(strand.FirstPoint.Z / 12 - strand.Reinforcement.NominalStrandDiameter / 24));
                Canvas.SetBottom(strandLine, canvasMapperElevation.MapY(0));
                memberCanvas.Children.Add(strandLine);
            }
            // The wall outline is drawn after the bars, with margins in canvas pixels derived from
            // baseScale.
            DrawWallFront(ref memberCanvas, c, new Thickness(2.5 * baseScale / 2, 2.5 * baseScale, 1.25 * baseScale, 2.5 * baseScale));

            //Dimension font
            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;
            double fontSize = 11;

            // These are filled by the out parameters of CreateDimensions and reused for each of
            // the four dimension strings.
            List<LineSegment2D> dimLines = null;
            List<LeaderedDim> leaders = null;

            //Overall width (bottom)
            List<Point2D> points = new List<Point2D>();
            // Witness points sit 3 px off the panel's bottom edge, while the dimension line below
            // is offset by baseScale (10 px).
            points.Add(new Point2D(canvasMapperElevation.MapX(0), canvasMapperElevation.MapY(0) - 3));
            points.Add(new Point2D(canvasMapperElevation.MapX(panelWidth), canvasMapperElevation.MapY(0) - 3));
            LineSegment2D dimLine = new LineSegment2D(new Point2D(canvasMapperElevation.MapX(0), canvasMapperElevation.MapY(0) - baseScale), new Point2D(canvasMapperElevation.MapX(panelWidth), canvasMapperElevation.MapY(0) - baseScale));
            List<string> texts = new List<string>();
            texts.Add(EyeshotUltilies.FeetToString(panelWidth, Units.USCustomary, true));
            List<double> textWidths = new List<double>();
            for (int i = 0; i < texts.Count(); i++)
            {
                // Text widths are measured with the same font settings used for drawing, so the
                // dimension layout can make room for each label.
                textWidths.Add(Dimension.MeasureString(texts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            }
            // The point, width and text lists are passed by ref and can be changed together, using
            // the 1e-08 tolerance.
            FilterDimensions(ref points, ref textWidths, ref texts, 1e-08);
            // Positive offsets are used for the bottom and left strings and negative ones for the
            // top and right, so each string is placed on its own side.
            Dimension.CreateDimensions(out dimLines, out leaders, points, dimLine, textWidths, -1, baseScale / 3, baseScale * 2 / 3, baseScale, 4);
            // Rotation 0 keeps the horizontal labels upright.
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimLines, leaders, textWidths, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, texts);

            //Openings along the width (top)
            int openingCount = 0;
            // This counting pass sizes xLocs, so its conditions must stay identical to the filling
            // loop below. Otherwise the array would be too short or keep unfilled zeros.
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                if (c.Member.Holes[i].Width > 0 && c.Member.Holes[i].Height > 0)
                    openingCount++;
            }
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                // A reveal counts only when its depth is positive as well as its width and height.
                if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                    openingCount++;
            }
            if (openingCount > 0)
            {
                // Each opening adds two edges: its left side and its right side.
                double[] xLocs = new double[openingCount * 2];
                openingCount = 0;
                for (int i = 0; i < c.Member.Holes.Count; i++)
                {
                    if (c.Member.Holes[i].Width > 0 && c.Member.Holes[i].Height > 0)
                    {
                        // XLoc and Width are in inches and become feet here.
                        xLocs[openingCount] = c.Member.Holes[i].XLoc / 12;
                        openingCount++;
                        xLocs[openingCount] = (c.Member.Holes[i].XLoc + c.Member.Holes[i].Width) / 12;
                        openingCount++;
                    }
                }
                for (int i = 0; i < c.Member.Reveals.Count; i++)
                {
                    if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                    {
                        xLocs[openingCount] = c.Member.Reveals[i].XLoc / 12;
                        openingCount++;
                        xLocs[openingCount] = (c.Member.Reveals[i].XLoc + c.Member.Reveals[i].Width) / 12;
                        openingCount++;
                    }
                }
                // The edges are sorted before the panel width is appended, so that width stays as
                // the last entry.
                Array.Sort(xLocs);
                // The array already holds exactly openingCount edges, so this adds a single slot
                // for the panel width.
                Array.Resize(ref xLocs, openingCount + 1);
                xLocs[openingCount] = c.Member.PanelWidth;
                openingCount++;
                //Remove duplicate locations
                for (int i = 0; i < openingCount - 1; i++)
                {
                    // Equal neighbours, such as two openings sharing an edge, are collapsed by
                    // shifting the tail left and shortening the count. This avoids zero-length
                    // segments.
                    if (xLocs[i] == xLocs[i + 1])
                    {
                        for (int k = i + 1; k < openingCount - 1; k++)
                        {
                            xLocs[k] = xLocs[k + 1];
                        }
                        openingCount--;
                    }
                }
                // The string already starts at 0, so an opening flush with the left edge would
                // repeat that point.
                if (xLocs[0] == 0)
                {
                    for (int i = 0; i < openingCount - 1; i++)
                    {
                        xLocs[i] = xLocs[i + 1];
                    }
                    openingCount--;
                }
                double[] xSpaces = new double[openingCount];
                // Segment lengths are measured from 0. For a 10 ft panel with a hole at XLoc 24
                // and Width 36, xLocs is [2, 5, 10] and xSpaces is [2, 3, 5].
                xSpaces[0] = xLocs[0];
                for (int i = 1; i < openingCount; i++)
                {
                    xSpaces[i] = xLocs[i] - xLocs[i - 1];
                }

                points = new List<Point2D>();
                // This gives one more point than texts: 0 followed by each location. In the
                // example above, the points are at 0, 2, 5 and 10 ft.
                points.Add(new Point2D(canvasMapperElevation.MapX(0), canvasMapperElevation.MapY(panelLength) + 3));
                for (int i = 0; i < openingCount; i++)
                {
                    points.Add(new Point2D(canvasMapperElevation.MapX(xLocs[i]), canvasMapperElevation.MapY(panelLength) + 3));
                }
                dimLine = new LineSegment2D(new Point2D(canvasMapperElevation.MapX(0), canvasMapperElevation.MapY(panelLength) + baseScale), new Point2D(canvasMapperElevation.MapX(panelWidth), canvasMapperElevation.MapY(panelLength) + baseScale));
                texts = new List<string>();
                for (int i = 0; i < openingCount; i++)
                {
                    texts.Add(EyeshotUltilies.FeetToString(xSpaces[i], Units.USCustomary, true));
                }
                textWidths = new List<double>();
                for (int i = 0; i < texts.Count(); i++)
                {
                    textWidths.Add(Dimension.MeasureString(texts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }
                FilterDimensions(ref points, ref textWidths, ref texts, 1e-08);
                // Negative offsets place this string above the panel top.
                Dimension.CreateDimensions(out dimLines, out leaders, points, dimLine, textWidths, -1, -baseScale / 3, -baseScale * 2 / 3, -baseScale, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimLines, leaders, textWidths, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, texts);
            }

            //Height and end blocks (left)
            points = new List<Point2D>();
            // Points run from the top of the drawing down to 0, and the labels built below follow
            // the same order.
            points.Add(new Point2D(canvasMapperElevation.MapX(0) - 3, canvasMapperElevation.MapY(panelLength)));
            // End blocks are dimensioned only when the member has more than one wythe.
            // BottomEndBlock is measured down from panelLength, and TopEndBlock is measured up
            // from 0.
            if (c.Member.BottomEndBlock > 0 && c.Member.NoOfWythes > 1)
                points.Add(new Point2D(canvasMapperElevation.MapX(0) - 3, canvasMapperElevation.MapY(panelLength - c.Member.BottomEndBlock / 12)));
            if (c.Member.TopEndBlock > 0 && c.Member.NoOfWythes > 1)
                points.Add(new Point2D(canvasMapperElevation.MapX(0) - 3, canvasMapperElevation.MapY(c.Member.TopEndBlock / 12)));
            points.Add(new Point2D(canvasMapperElevation.MapX(0) - 3, canvasMapperElevation.MapY(0)));
            dimLine = new LineSegment2D(new Point2D(canvasMapperElevation.MapX(0) - baseScale, canvasMapperElevation.MapY(panelLength)), new Point2D(canvasMapperElevation.MapX(0) - baseScale, canvasMapperElevation.MapY(0)));
            texts = new List<string>();
            // There are at most three segments: a block, the middle, and a block.
            double[] blockLengths = new double[3];
            int blockCount = 0;
            // For example, a 20 ft panel with two wythes, BottomEndBlock 24 and TopEndBlock 36
            // gives points at 20, 18, 3 and 0 and lengths 2, 15 and 3 ft.
            if (c.Member.BottomEndBlock > 0 && c.Member.NoOfWythes > 1)
            {
                blockLengths[0] = c.Member.BottomEndBlock / 12;
                blockCount++;
                if (c.Member.TopEndBlock > 0)
                {
                    blockLengths[1] = panelLength - c.Member.TopEndBlock / 12 - c.Member.BottomEndBlock / 12;
                    blockCount++;
                    blockLengths[2] = c.Member.TopEndBlock / 12;
                    blockCount++;
                }
                else
                {
                    blockLengths[1] = panelLength - c.Member.BottomEndBlock / 12;
                    blockCount++;
                }
            }
            else if (c.Member.TopEndBlock > 0 && c.Member.NoOfWythes > 1)
            {
                // With only a top block, the segments run from panelLength down to TopEndBlock,
                // then from TopEndBlock to 0.
                blockLengths[0] = panelLength - c.Member.TopEndBlock / 12;
                blockCount++;
                blockLengths[1] = c.Member.TopEndBlock / 12;
                blockCount++;
            }
            else
            {
                // Without qualifying blocks, a single segment covers the full height.
                blockLengths[0] = panelLength;
                blockCount++;
            }
            for (int i = 0; i < blockCount; i++)
            {
                texts.Add(EyeshotUltilies.FeetToString(blockLengths[i], Units.USCustomary, true));
            }
            textWidths = new List<double>();
            for (int i = 0; i < texts.Count(); i++)
            {
                textWidths.Add(Dimension.MeasureString(texts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            }
            FilterDimensions(ref points, ref textWidths, ref texts, 1e-08);
            Dimension.CreateDimensions(out dimLines, out leaders, points, dimLine, textWidths, -1, baseScale / 3, baseScale * 2 / 3, baseScale, 4);
            // Rotating by -90 draws the labels along the vertical dimension line.
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimLines, leaders, textWidths, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, texts);

            //Openings along the height (right)
            openingCount = 0;
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                if (c.Member.Holes[i].Width > 0 && c.Member.Holes[i].Height > 0)
                    openingCount++;
            }
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                    openingCount++;
            }
            // With no openings there is no right-hand string, and nothing else follows.
            if (openingCount <= 0)
                return;

            double[] yLocs = new double[openingCount * 2];
            openingCount = 0;
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                if (c.Member.Holes[i].Width > 0 && c.Member.Holes[i].Height > 0)
                {
                    // YLoc and Height are in inches. YLoc is treated as a distance down from the
                    // panel top, as the mapping of panelLength minus yLoc below shows.
                    yLocs[openingCount] = c.Member.Holes[i].YLoc / 12;
                    openingCount++;
                    yLocs[openingCount] = (c.Member.Holes[i].YLoc + c.Member.Holes[i].Height) / 12;
                    openingCount++;
                }
            }
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                {
                    yLocs[openingCount] = c.Member.Reveals[i].YLoc / 12;
                    openingCount++;
                    yLocs[openingCount] = (c.Member.Reveals[i].YLoc + c.Member.Reveals[i].Height) / 12;
                    openingCount++;
                }
            }
            Array.Sort(yLocs);
            Array.Resize(ref yLocs, openingCount + 1);
            // The panel height closes the string at the bottom of the panel.
            yLocs[openingCount] = panelLength;
            openingCount++;
            //Remove duplicate locations
            for (int i = 0; i < openingCount - 1; i++)
            {
                if (yLocs[i] == yLocs[i + 1])
                {
                    for (int k = i + 1; k < openingCount - 1; k++)
                    {
                        yLocs[k] = yLocs[k + 1];
                    }
                    openingCount--;
                }
            }
            // An opening flush with the top edge would repeat the starting point, so it is
            // dropped.
            if (yLocs[0] == 0)
            {
                for (int i = 0; i < openingCount - 1; i++)
                {
                    yLocs[i] = yLocs[i + 1];
                }
                openingCount--;
            }
            double[] ySpaces = new double[openingCount];
            // For a 20 ft panel with a hole at YLoc 48 and Height 60, yLocs is [4, 9, 20] and
            // ySpaces is [4, 5, 11].
            ySpaces[0] = yLocs[0];
            for (int i = 1; i < openingCount; i++)
            {
                ySpaces[i] = yLocs[i] - yLocs[i - 1];
            }

            points = new List<Point2D>();
            points.Add(new Point2D(canvasMapperElevation.MapX(panelWidth) + 3, canvasMapperElevation.MapY(panelLength)));
            for (int i = 0; i < openingCount; i++)
            {
                // Each location is converted back to elevation. In the example above, the points
                // fall at 20, 16, 11 and 0 ft.
                points.Add(new Point2D(canvasMapperElevation.MapX(panelWidth) + 3, canvasMapperElevation.MapY(panelLength - yLocs[i])));
            }
            dimLine = new LineSegment2D(new Point2D(canvasMapperElevation.MapX(panelWidth) + baseScale, canvasMapperElevation.MapY(panelLength)), new Point2D(canvasMapperElevation.MapX(panelWidth) + baseScale, canvasMapperElevation.MapY(0)));
            texts = new List<string>();
            for (int i = 0; i < openingCount; i++)
            {
                texts.Add(EyeshotUltilies.FeetToString(ySpaces[i], Units.USCustomary, true));
            }
            textWidths = new List<double>();
            for (int i = 0; i < texts.Count(); i++)
            {
                textWidths.Add(Dimension.MeasureString(texts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            }
            FilterDimensions(ref points, ref textWidths, ref texts, 1e-08);
            // Negative offsets place this string to the right of the panel.
            Dimension.CreateDimensions(out dimLines, out leaders, points, dimLine, textWidths, -1, -baseScale / 3, -baseScale * 2 / 3, -baseScale, 4);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimLines, leaders, textWidths, Brushes.Black, 0.5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, texts);
        }
    }
}
