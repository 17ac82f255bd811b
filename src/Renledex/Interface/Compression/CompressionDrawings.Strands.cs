/*
 * Draws two views of a compression member's prestressing strands onto a WPF canvas. The end view
 * shows each strand as a dot placed across the panel's width and thickness. The face view shows
 * each strand as a full-height bar. Both methods build a CanvasMapper from the panel extents in
 * feet, divide inch inputs by 12, and colour each strand by which layer band its Y position falls
 * in. Each also calls a shared wall routine (the end view before its strands, the face view after
 * them) and then lays out dimension strings by measuring each label, creating dimension lines and
 * drawing them on the same canvas. Nothing is kept between calls; all state lives in the passed
 * project and canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core;
using Renledex.Core.Reinforcement;
using Renledex.Core.Members;
using Renledex.Core.Geometry;
using Renledex.Graphics;
using Renledex.Graphics.Dimension;
using Renledex.Core.Project;
using CallaDor;
using System.Linq;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// This static class handles the drawings related to compression members.
    /// </summary>
    public static partial class CompressionDrawings
    {
        #region Drawings

        /// <summary>
        /// Draws the interface of individual strands from the bottom.
        /// </summary>
        public static void DrawStrandsBottom(ref Canvas memberCanvas, CompressionProject c)
        {
            // A null project draws nothing and leaves the canvas as it was passed.
            if (c == null)
            {
                return;
            }

            // PanelWidth is used directly as feet, while PanelThickness and the leg depths are
            // inches and are divided by 12, so every mapped value shares one unit.
            double panelLength = c.Member.PanelWidth;
            double panelHeight = c.Member.PanelThickness / 12d;

            // Need the maximum leg depths so that we can append this to the height.
            double maximumInteriorLegDepth = 0d;
            double maximumExteriorLegDepth = 0d;

            // Only legs whose Valid() returns true count, and the deepest exterior and deepest
            // interior legs are tracked separately. For example, exterior legs of 6 and 10 in with
            // one interior leg of 8 in give 0.833 ft and 0.667 ft.
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                if (c.Member.Legs[i].Valid())
                {
                    // Determine the maximum exterior leg depth (feet).
                    if (c.Member.Legs[i].Side == SideLocation.Exterior && c.Member.Legs[i].Depth / 12d > maximumExteriorLegDepth) maximumExteriorLegDepth = c.Member.Legs[i].Depth / 12d;

                    // Determine the maximum interior leg depth (feet).
                    if (c.Member.Legs[i].Side == SideLocation.Interior && c.Member.Legs[i].Depth / 12d > maximumInteriorLegDepth) maximumInteriorLegDepth = c.Member.Legs[i].Depth / 12d;
                }
            }

            // The mapped height covers the thickness plus both leg maxima. With the example above
            // and an 8 in panel that is 0.667 + 0.833 + 0.667 = 2.167 ft.
            panelHeight += maximumInteriorLegDepth + maximumExteriorLegDepth;

            double unitSize = 10d;
            // The mapper fits the panel width and this combined height onto the canvas, centred,
            // and its Scale and MapX/MapY give every canvas position used below.
            CanvasMapper mapper = new CanvasMapper(panelLength, panelHeight, 2.5 * unitSize, 2.5 * unitSize, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            double yOffset = 0d;

            // yOffset is the leg depth added beneath every strand position below: the deepest
            // exterior leg when TopInForm is Interior, otherwise the deepest interior leg.
            if (c.Member.TopInForm == SideLocation.Interior)
            {
                yOffset = maximumExteriorLegDepth;
            }
            else
            {
                yOffset = maximumInteriorLegDepth;
            }

            
            #region Draw Wall

            // The wall is added to the canvas before the strands, so the strand dots added later
            // render above it.
            DrawWallBottom(ref memberCanvas, c, true, false, null);
            #endregion
            #region Draw Dimension

            Size stringMeasure;
            double offset = 3d;
            double textSize = 11d;

            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;

            // Draw the panel heights.

            List<Point2D> points = new List<Point2D>();
            LineSegment2D measurementLine;
            List<string> texts = new List<string>();
            List<double> textLengths = new List<double>();
            List<LineSegment2D> dimensionLines = null;
            List<LeaderedDim> endCaps = null;

            // With more than one wythe and non-zero insulation, the thickness dimension on the
            // right is split into three segments; otherwise one segment spans the whole mapped
            // height.
            if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0d)
            {
                // Set up the dimension.
                points = new List<Point2D>();
                // The four points run from the top of the mapped height down through the interior
                // wythe and insulation boundaries to zero, giving three segments for the three
                // labels below. The points sit offset (3) to the right of the panel edge, and the
                // measurement line sits unitSize (10) to the right of it.
                points.Add(new Point2D(mapper.MapX(panelLength) + offset, mapper.MapY(panelHeight)));
                points.Add(new Point2D(mapper.MapX(panelLength) + offset, mapper.MapY(panelHeight - c.Member.InteriorWytheThickness / 12d)));
                points.Add(new Point2D(mapper.MapX(panelLength) + offset, mapper.MapY(panelHeight - c.Member.InteriorWytheThickness / 12d - c.Member.InsulationThickness / 12d)));
                points.Add(new Point2D(mapper.MapX(panelLength) + offset, mapper.MapY(0d)));
                measurementLine = new LineSegment2D(new Point2D(mapper.MapX(panelLength) + unitSize, mapper.MapY(0d)), new Point2D(mapper.MapX(panelLength) + unitSize, mapper.MapY(panelHeight)));

                texts = new List<string>();
                texts.Add(EyeshotUltilies.FeetToString(c.Member.ExteriorWytheThickness / 12d, Units.USCustomary, true));
                texts.Add(EyeshotUltilies.FeetToString(c.Member.InsulationThickness / 12d, Units.USCustomary, true));
                texts.Add(EyeshotUltilies.FeetToString(c.Member.InteriorWytheThickness / 12d, Units.USCustomary, true));
                textLengths = new List<double>();

                for (int i = 0; i < texts.Count; i++)
                {
                    stringMeasure = Dimension.MeasureString(texts[i], textSize, fontFamily, fontStyle, fontWeight, fontStretch);
                    textLengths.Add(stringMeasure.Width);
                }

                // Each label was measured at 11 pt Segoe UI so its width can be passed in; the
                // resulting lines and end caps are drawn in black at 0.5 thickness on the same
                // canvas.
                Dimension.CreateDimensions(out dimensionLines, out endCaps, points, measurementLine, textLengths, -1d, unitSize * (1 / 3d), unitSize * (2 / 3d), unitSize, 4d);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, endCaps, textLengths, Brushes.Black, 0.5, textSize, fontFamily, fontStyle, fontWeight, fontStretch, 0d, texts);
            }
            else
            {
                // Set up the dimension.
                points = new List<Point2D>();
                // Two points, at the bottom and top of the mapped height, give one segment.
                points.Add(new Point2D(mapper.MapX(panelLength) + offset, mapper.MapY(0d)));
                points.Add(new Point2D(mapper.MapX(panelLength) + offset, mapper.MapY(panelHeight)));
                measurementLine = new LineSegment2D(new Point2D(mapper.MapX(panelLength) + unitSize, mapper.MapY(0d)), new Point2D(mapper.MapX(panelLength) + unitSize, mapper.MapY(panelHeight)));

                texts = new List<string>();
                // The single label uses panelHeight, which here includes the leg depths as well as
                // the panel thickness.
                texts.Add(EyeshotUltilies.FeetToString(panelHeight, Units.USCustomary, true));
                textLengths = new List<double>();
                for (int i = 0; i < texts.Count; i++)
                {
                    stringMeasure = Dimension.MeasureString(texts[i], textSize, fontFamily, fontStyle, fontWeight, fontStretch);
                    textLengths.Add(stringMeasure.Width);
                }

                Dimension.CreateDimensions(out dimensionLines, out endCaps, points, measurementLine, textLengths, -1d, unitSize * (1 / 3d), unitSize * (2 / 3d), unitSize, 4d);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, endCaps, textLengths, Brushes.Black, 0.5, textSize, fontFamily, fontStyle, fontWeight, fontStretch, 0d, texts);
            }

            #endregion

            // With no strands the method ends after the wall and thickness dimension, and neither
            // dots nor a spacing dimension are drawn.
            if (c.Member.StrandReinforcement.Count() > 0)
                {
                    // columnLocations collects each strand's Z position in feet for the spacing
                    // dimension across the top. numBars tracks how many entries are still in use
                    // as duplicates are removed.
                    double[] columnLocations = new double[c.Member.StrandReinforcement.Count()];
                    int numBars = c.Member.StrandReinforcement.Count();
                    for (int i = 0; i < c.Member.StrandReinforcement.Count(); i++)
                    {
                        LinearLocatedReinforcement<BasePrestressedReinforcement> reinforcement = c.Member.StrandReinforcement[i];

                        Ellipse reinforcementInterface = new Ellipse();

                        // Set the reinforcement color.
                        if (c.Member.NoOfWythes == 1)
                        {
                            // A single-wythe panel draws every strand blue, whatever its Y.
                            reinforcementInterface.Stroke = Brushes.Blue;
                            reinforcementInterface.Fill = Brushes.Blue;
                        }
                        else if (reinforcement.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                        {
                            // FirstPoint.Y, in inches, is compared against the running layer
                            // thicknesses. A value exactly on a boundary takes the inner layer's
                            // colour.
                            reinforcementInterface.Stroke = Brushes.Blue;
                            reinforcementInterface.Fill = Brushes.Blue;
                        }
                        else if (reinforcement.FirstPoint.Y <= c.Member.InteriorWytheThickness + c.Member.InsulationThickness)
                        {
                            // A Y past the interior wythe but within the insulation is drawn
                            // black; anything beyond both bands is green.
                            reinforcementInterface.Stroke = Brushes.Black;
                            reinforcementInterface.Fill = Brushes.Black;
                        }
                        else
                        {
                            reinforcementInterface.Stroke = Brushes.Green;
                            reinforcementInterface.Fill = Brushes.Green;
                        }

                        reinforcementInterface.StrokeThickness = 1d;
                        // Dot size is the nominal diameter converted from inches to feet and then
                        // to canvas units by Scale, with a floor of 1 so small strands stay
                        // visible at low scales.
                        reinforcementInterface.Width = reinforcement.Reinforcement.NominalStrandDiameter / 12d * mapper.Scale;
                        if (reinforcementInterface.Width < 1)
                        {
                            reinforcementInterface.Width = (double)(1);
                        }
                        reinforcementInterface.Height = reinforcement.Reinforcement.NominalStrandDiameter / 12d * mapper.Scale;
                        if (reinforcementInterface.Height < 1)
                        {
                            reinforcementInterface.Height = (double)(1);
                        }

                        // Determine the physical location on the wall.
                        Canvas.SetLeft(reinforcementInterface, mapper.MapX(reinforcement.FirstPoint.Z / 12d - reinforcement.Reinforcement.NominalStrandDiameter / 12d / 2));
                        // The left edge is the strand's Z in feet less half the diameter, so the
                        // dot is centred on Z. When the exterior face is on top in the form, Y is
                        // measured up from yOffset; otherwise it is mirrored through the
                        // thickness, so Y = 2 in on an 8 in panel sits at yOffset + 0.5 ft, less
                        // half the diameter.
                        if (c.Member.TopInForm == SideLocation.Exterior)
                        {
                            Canvas.SetBottom(reinforcementInterface, mapper.MapY(yOffset + reinforcement.FirstPoint.Y / 12d - reinforcement.Reinforcement.NominalStrandDiameter / 12d / 2));
                        }
                        else
                        {
                            Canvas.SetBottom(reinforcementInterface, mapper.MapY(yOffset + c.Member.PanelThickness / 12d - reinforcement.FirstPoint.Y / 12d - reinforcement.Reinforcement.NominalStrandDiameter / 12d / 2));
                        }

                        // Add the rebar to the page.
                        memberCanvas.Children.Add(reinforcementInterface);

                        // record where the column lines are.
                        columnLocations[i] = reinforcement.FirstPoint.Z / 12d;
                    }

                    // Sort the column locations.
                    Array.Sort(columnLocations);

                    // There are certain situations in which we see two columns at the same location from one another.
                    // This results from the check luggage point and the center point.
                    // We will remove this reduncacy here.
                    Array.Resize(ref columnLocations, numBars + 1);

                    // The array has been sorted and grown by one slot, and the panel width is
                    // appended as the last column so the final spacing runs from the last strand
                    // to the far edge.
                    columnLocations[numBars] = panelLength;
                    numBars++;

                    // Adjacent equal locations are collapsed by shifting later entries down one
                    // place and reducing numBars; entries past numBars are left stale and never
                    // read. For example, strands at 12, 36, 36 and 60 in on an 8 ft panel give 1,
                    // 3, 3, 5, 8, which becomes 1, 3, 5, 8 with numBars 4. A strand exactly at the
                    // far edge merges with the appended width in the same way.
                    for (int i = 0; i < numBars - 1; i++)
                    {
                        if (columnLocations[i] == columnLocations[i + 1])
                        {
                            for (int j = i + 1; j < (numBars - 1); j++)
                            {
                                columnLocations[j] = columnLocations[j + 1];
                            }

                            numBars = numBars - 1;
                        }
                    }

                    // A location at zero is dropped because the dimension already starts at the
                    // left edge, which would otherwise give a zero-length first segment.
                    if (columnLocations[0] == 0)
                    {
                        for (int i = 0; i < (numBars - 1); i++)
                        {
                            columnLocations[i] = columnLocations[i + 1];
                        }
                        numBars = numBars - 1;
                    }

                    // Spacings are measured from the left edge: the first is the first location
                    // itself and each later one is the gap to the previous location. So 1, 3, 5, 8
                    // gives 1, 2, 2, 3 ft, which add up to the panel width.
                    double[] barSpacing = new double[numBars];

                    // set the first listed spacing.
                    barSpacing[0] = columnLocations[0];

                    // Calculate the bar spacings.
                    for (int i = 1; i < numBars; i++)
                    {
                        barSpacing[i] = columnLocations[i] - columnLocations[i - 1];
                    }
                    #region Draw Dimensions

                    #region Draw Dimension

                    // Set up the dimension.
                    points = new List<Point2D>();
                    // The points start at the left edge and add each remaining location, giving
                    // numBars + 1 points for numBars labels. They sit offset from the mapped top
                    // of the height, while the measurement line sits unitSize from it.
                    points.Add(new Point2D(mapper.MapX(0), mapper.MapY(panelHeight) + offset));

                    for (int i = 0; i < numBars; i++)
                    {
                        points.Add(new Point2D(mapper.MapX(columnLocations[i]), mapper.MapY(panelHeight) + offset));
                    }

                    measurementLine = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(panelHeight) + unitSize), new Point2D(mapper.MapX(panelLength), mapper.MapY(panelHeight) + unitSize));

                    texts = new List<string>();
                    for (int i = 0; i < numBars; i++)
                    {
                        texts.Add(EyeshotUltilies.FeetToString(barSpacing[i], Units.USCustomary, true));
                    }

                    textLengths = new List<double>();

                    for (int i = 0; i < texts.Count; i++)
                    {
                        stringMeasure = Dimension.MeasureString(texts[i], textSize, fontFamily, fontStyle, fontWeight, fontStretch);
                        textLengths.Add(stringMeasure.Width);
                    }

                    // FilterDimensions receives the points, label widths and labels by reference,
                    // so the dimension is built from whatever lists it leaves behind.
                    FilterDimensions(ref points, ref textLengths, ref texts);
                    Dimension.CreateDimensions(out dimensionLines, out endCaps, points, measurementLine, textLengths, -1d, unitSize * (1 / 3d), unitSize * (2 / 3d), unitSize, 4d);
                    Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, endCaps, textLengths, Brushes.Black, 0.5, textSize, fontFamily, fontStyle, fontWeight, fontStretch, 0d, texts);
                    #endregion
                    #endregion
                }
            
        }

        /// <summary>
        /// Draws the front side of the wall.
        /// </summary>
        public static void DrawStrandsFront(ref Canvas memberCanvas, CompressionProject c)
        {
            // A null project draws nothing, as in the end view.
            if (c == null)
            {
                return;
            }

            // In this face view the width and Member.Height are used as feet directly, with no
            // division by 12, and leg depths play no part.
            double panelLength = c.Member.PanelWidth;
            double panelHeight = c.Member.Height;

            double unitSize = 10d;
            CanvasMapper mapper = new CanvasMapper(panelLength, panelHeight, 2.5 * unitSize, 2.5 * unitSize, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            #region Draw Strands
            // Each strand becomes a rectangle as wide as its nominal diameter and coloured by the
            // same Y bands as the end view; unlike the end view, no minimum width of 1 is applied.
            for (int i = 0; i < c.Member.StrandReinforcement.Count(); i++)
            {
                LinearLocatedReinforcement<BasePrestressedReinforcement> reinforcement = c.Member.StrandReinforcement[i];

                Rectangle reinforcementInterface = new Rectangle();

                // Set the reinforcement color.
                if (c.Member.NoOfWythes == 1)
                {
                    reinforcementInterface.Stroke = Brushes.Blue;
                    reinforcementInterface.Fill = Brushes.Blue;
                }
                else if (reinforcement.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                {
                    reinforcementInterface.Stroke = Brushes.Blue;
                    reinforcementInterface.Fill = Brushes.Blue;
                }
                else if (reinforcement.FirstPoint.Y <= c.Member.InteriorWytheThickness + c.Member.InsulationThickness)
                {
                    reinforcementInterface.Stroke = Brushes.Black;
                    reinforcementInterface.Fill = Brushes.Black;
                }
                else
                {
                    reinforcementInterface.Stroke = Brushes.Green;
                    reinforcementInterface.Fill = Brushes.Green;
                }
                reinforcementInterface.Width = reinforcement.Reinforcement.NominalStrandDiameter / 12d * mapper.Scale;
                reinforcementInterface.StrokeThickness = 1d;

                // Determine the physical location on the wall.
                Canvas.SetLeft(reinforcementInterface, mapper.MapX(reinforcement.FirstPoint.Z / 12d - reinforcement.Reinforcement.NominalStrandDiameter / 12d / 2));
                // Every bar starts at the mapped bottom edge and spans the full panel height times
                // Scale, so each strand runs the whole height regardless of its Y.
                Canvas.SetBottom(reinforcementInterface, mapper.MapY(0));
                reinforcementInterface.Height = panelHeight * mapper.Scale;

                // Add the rebar to the page.
                memberCanvas.Children.Add(reinforcementInterface);
            }

            #endregion

            #region Draw Wall

            // The wall is drawn after the strands, so where they overlap it renders on top of
            // them; it receives a uniform Thickness of 1.25 × unitSize.
            DrawWallFront(ref memberCanvas, c, new Thickness(1.25 * unitSize, 1.25 * unitSize, 1.25 * unitSize, 1.25 * unitSize));
            #endregion

            #region Draw Dimensions
            #region Draw Dimension

            Size stringMeasure;
            double offset = 3d;
            double textSize = 11d;

            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;

            // Draw the panel lengths.
            LineSegment2D dimensionLine = new LineSegment2D(new Point2D(mapper.MapX(0d), 2 * unitSize), new Point2D(mapper.MapX(panelLength), 2 * unitSize));
            // The width dimension has one label. Its measurement line sits at a fixed canvas Y of
            // 2 × unitSize rather than a mapped value, while its two points sit offset from the
            // mapped bottom edge.
            List<string> lengthTexts = new List<string>();
            lengthTexts.Add(EyeshotUltilies.FeetToString(panelLength, Units.USCustomary, true));
            List<double> lengthTextLengths = new List<double>();
            for (int i = 0; i < lengthTexts.Count; i++)
            {
                stringMeasure = Dimension.MeasureString(lengthTexts[i], textSize, fontFamily, fontStyle, fontWeight, fontStretch);
                lengthTextLengths.Add(stringMeasure.Width);
            }

            List<Point2D> lengthPoints = new List<Point2D>();
            lengthPoints.Add(new Point2D(mapper.MapX(0d), mapper.MapY(0d) - offset));
            lengthPoints.Add(new Point2D(mapper.MapX(panelLength), mapper.MapY(0d) - offset));

            List<LineSegment2D> lengthLines = null;
            List<LeaderedDim> lengthEndCaps = null;
            Dimension.CreateDimensions(out lengthLines, out lengthEndCaps, lengthPoints, dimensionLine, lengthTextLengths, -1d, unitSize * (1 / 3d), unitSize * (2 / 3d), unitSize, 4d);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lengthLines, lengthEndCaps, lengthTextLengths, Brushes.Black, 0.5, textSize, fontFamily, fontStyle, fontWeight, fontStretch, 0d, lengthTexts);

            // The height dimension's points run down the left side from the top to zero. An extra
            // point is added for each end block, but only when there is more than one wythe and
            // that block is positive; end block sizes are in inches.
            List<Point2D> heightPoints = new List<Point2D>();
            heightPoints.Add(new Point2D(mapper.MapX(0d) - offset, mapper.MapY(panelHeight)));
            if (c.Member.NoOfWythes > 1 && c.Member.BottomEndBlock > 0)
            {
                heightPoints.Add(new Point2D(mapper.MapX(0d) - offset, mapper.MapY(panelHeight - c.Member.BottomEndBlock / 12d)));
            }
            if (c.Member.NoOfWythes > 1 && c.Member.TopEndBlock > 0)
            {
                heightPoints.Add(new Point2D(mapper.MapX(0d) - offset, mapper.MapY(c.Member.TopEndBlock / 12d)));
            }
            heightPoints.Add(new Point2D(mapper.MapX(0d) - offset, mapper.MapY(0d)));

            LineSegment2D heightLine = new LineSegment2D(new Point2D(mapper.MapX(0d) - unitSize, mapper.MapY(panelHeight)), new Point2D(mapper.MapX(0d) - unitSize, mapper.MapY(0d)));

            List<string> heightTexts = new List<string>();
            // heights holds up to three segment labels and numHeights counts how many are filled,
            // matching the one to three segments the points above create.
            double[] heights = new double[3];
            int numHeights = 0;
            // Example with two wythes, a 20 ft panel, a 12 in bottom block and an 18 in top block:
            // the labels are 1 ft, 20 − 1.5 − 1 = 17.5 ft and 1.5 ft. With only the bottom block,
            // the second label is the remainder, 19 ft.
            if (c.Member.NoOfWythes > 1 && c.Member.BottomEndBlock > 0d)
            {
                heights[0] = c.Member.BottomEndBlock / 12d;
                numHeights++;
                if (c.Member.TopEndBlock > 0d)
                {
                    heights[1] = panelHeight - c.Member.TopEndBlock / 12d - c.Member.BottomEndBlock / 12d;
                    numHeights++;
                    heights[2] = c.Member.TopEndBlock / 12d;
                    numHeights++;
                }
                else
                {
                    heights[1] = panelHeight - c.Member.BottomEndBlock / 12d;
                    numHeights++;
                }
            }
            else if (c.Member.NoOfWythes > 1 && c.Member.TopEndBlock > 0d)
            {
                // With only a top block, the labels are the remainder first and then the block,
                // e.g. 18.5 ft and 1.5 ft on a 20 ft panel.
                heights[0] = panelHeight - c.Member.TopEndBlock / 12d;
                numHeights++;
                heights[1] = c.Member.TopEndBlock / 12d;
                numHeights++;
            }
            else
            {
                // Single-wythe panels, or panels without end blocks, get one label for the full
                // height; end blocks on a single wythe are not dimensioned.
                heights[0] = panelHeight;
                numHeights++;
            }

            for (int i = 0; i < numHeights; i++)
            {
                heightTexts.Add(EyeshotUltilies.FeetToString(heights[i], Units.USCustomary, true));
            }

            List<double> heightTextLengths = new List<double>();
            for (int i = 0; i < heightTexts.Count; i++)
            {
                stringMeasure = Dimension.MeasureString(heightTexts[i], textSize, fontFamily, fontStyle, fontWeight, fontStretch);
                heightTextLengths.Add(stringMeasure.Width);
            }

            // The length dimension's output variables are reused to hold the height dimension's
            // lines and end caps.
            Dimension.CreateDimensions(out lengthLines, out lengthEndCaps, heightPoints, heightLine, heightTextLengths, -1d, unitSize * (1 / 3d), unitSize * (2 / 3d), unitSize, 4d);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lengthLines, lengthEndCaps, heightTextLengths, Brushes.Black, 0.5, textSize, fontFamily, fontStyle, fontWeight, fontStretch, 0d, heightTexts);
            #endregion
            #endregion
        }

        #endregion
    }
}
