/*
 * Draws a plan section of a compression panel's bottom edge onto a WPF canvas, with its rebar
 * shown as dots and with dimension strings beside and above it. DrawRebarBottom converts inch
 * inputs to feet and sets the drawing extent from the panel width and thickness plus the deepest
 * valid leg on each side. It then builds one CanvasMapper for all placement, has DrawWallBottom
 * draw the outline, and uses the shared Dimension helpers for the side dimensions. Last, it places
 * one colored circle per mild bar and works out the bay spacings between bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Utilities.Enums;
using Renledex.Utilities;
using Renledex.Core;
using Renledex.Graphics.Dimension;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Math;
using Renledex.Core.Reinforcement;
using Renledex.Core.Project;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        #region Rebar Diagram

        public static void DrawRebarBottom(ref System.Windows.Controls.Canvas memberCanvas, CompressionProject c)
        {
            // Width is used as is, while the thickness and leg depths are divided by 12, so all
            // drawing coordinates are in feet.
            double width = c.Member.PanelWidth;
            double height = c.Member.PanelThickness / 12;
            double interiorDepth = 0;
            double exteriorDepth = 0;


            // Only valid legs count, and only the deepest leg per side, because legs on one side
            // overlap rather than stack. For example, exterior legs of 6 and 8 in and one interior
            // leg of 4 in give 0.667 + 0.333 ft added to the height.
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                if (c.Member.Legs[i].Valid())
                {
                    if (c.Member.Legs[i].Side == SideLocation.Exterior)
                    {
                        if (c.Member.Legs[i].Depth / 12.0 > exteriorDepth)
                            exteriorDepth = c.Member.Legs[i].Depth / 12.0;
                    }
                    if (c.Member.Legs[i].Side == SideLocation.Interior)
                    {
                        if (c.Member.Legs[i].Depth / 12.0 > interiorDepth)
                            interiorDepth = c.Member.Legs[i].Depth / 12.0;
                    }
                }
            }

            height += interiorDepth + exteriorDepth;
            
            // Pixel spacing shared by the mapper margins (2.5 × 10 = 25 px each way) and the
            // dimension offsets and extension lengths below.
            double length = 10;
            
            CanvasMapper cdraw = new CanvasMapper(width, height, 2.5 * length, 2.5 * length, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            // Depth of the legs on the side opposite the one in the form; it is added to every
            // bar's vertical position so that bars sit within the panel thickness and not over the
            // legs.
            double yLocation = 0;
            if (c.Member.TopInForm == SideLocation.Interior)
                yLocation = exteriorDepth;
            else
                yLocation = interiorDepth;

            DrawWallBottom(ref memberCanvas, c, true);

            #region Side Dimensions

            FontFamily ffamily = new FontFamily("Segoe UI");
            FontStyle fstyle = FontStyles.Normal;
            FontWeight fweight = FontWeights.Normal;
            FontStretch fstretch = FontStretches.Normal;
            double ftsize = 11;

            List<Point2D> dimPoints = new List<Point2D>();
            List<string> textStrings = new List<string>();
            List<double> textWidths = new List<double>();
            List<LineSegment2D> dimLines = null;
            List<LeaderedDim> dimTexts = null;

            // With more than one wythe and some insulation, each layer is dimensioned on its own;
            // otherwise one dimension covers the full drawn height.
            if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
            {
                #region Multiple Wythes w/ Insulation

                dimPoints = new List<Point2D>();

                dimPoints.Add(new Point2D(cdraw.MapX(width) + 3, cdraw.MapY(height)));
                dimPoints.Add(new Point2D(cdraw.MapX(width) + 3, cdraw.MapY(height - c.Member.InteriorWytheThickness / 12)));
                dimPoints.Add(new Point2D(cdraw.MapX(width) + 3, cdraw.MapY(height - c.Member.InteriorWytheThickness / 12 - c.Member.InsulationThickness / 12)));
                dimPoints.Add(new Point2D(cdraw.MapX(width) + 3, cdraw.MapY(0)));

                LineSegment2D boundary = new LineSegment2D(new Point2D(cdraw.MapX(width) + length, cdraw.MapY(0)), new Point2D(cdraw.MapX(width) + length, cdraw.MapY(height)));

                textStrings = new List<string>();
                textStrings.Add(EyeshotUltilies.FeetToString(c.Member.ExteriorWytheThickness / 12, Units.USCustomary, true));
                textStrings.Add(EyeshotUltilies.FeetToString(c.Member.InsulationThickness / 12, Units.USCustomary, true));
                textStrings.Add(EyeshotUltilies.FeetToString(c.Member.InteriorWytheThickness / 12, Units.USCustomary, true));

                textWidths = new List<double>();

                for (int i = 0; i < textStrings.Count(); i++)
                {
                    textWidths.Add(Dimension.MeasureString(textStrings[i], ftsize, ffamily, fstyle, fweight, fstretch).Width);
                }

                // The points, widths and strings go in by ref, so the helper can change all three
                // lists together before the dimensions are built from them.
                FilterDimensions(ref dimPoints, ref textWidths, ref textStrings);

                Dimension.CreateDimensions(out dimLines, out dimTexts, dimPoints, boundary, textWidths, -1, length * 1.0 / 3.0, length * 2.0 / 3.0, length, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimLines, dimTexts, textWidths, Brushes.Black, 0.5, ftsize, ffamily, fstyle, fweight, fstretch, 0, textStrings);
                #endregion
            }
            else
            {
                #region Wall Height

                dimPoints = new List<Point2D>();

                dimPoints.Add(new Point2D(cdraw.MapX(width) + 3, cdraw.MapY(0)));
                dimPoints.Add(new Point2D(cdraw.MapX(width) + 3, cdraw.MapY(height)));

                LineSegment2D boundary = new LineSegment2D(new Point2D(cdraw.MapX(width) + length, cdraw.MapY(0)), new Point2D(cdraw.MapX(width) + length, cdraw.MapY(height)));

                textStrings = new List<string>();
                // The label uses the total height, which includes the leg depths, not just the
                // panel thickness.
                textStrings.Add(EyeshotUltilies.FeetToString(height, Units.USCustomary, true));

                textWidths = new List<double>();

                for (int i = 0; i < textStrings.Count(); i++)
                {
                    textWidths.Add(Dimension.MeasureString(textStrings[i], ftsize, ffamily, fstyle, fweight, fstretch).Width);
                }

                FilterDimensions(ref dimPoints, ref textWidths, ref textStrings);

                Dimension.CreateDimensions(out dimLines, out dimTexts, dimPoints, boundary, textWidths, -1, length * 1.0 / 3.0, length * 2.0 / 3.0, length, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimLines, dimTexts, textWidths, Brushes.Black, 0.5, ftsize, ffamily, fstyle, fweight, fstretch, 0, textStrings);
                #endregion
            }

            #endregion

            #region Horizontal Rebar Locations

            // The bar section runs only when mild reinforcement exists; with none, offsets[0]
            // below would have no element to read.
            if (c.Member.MildReinforcement.Count() > 0)
            {
                double[] offsets = new double[c.Member.MildReinforcement.Count()];

                int numBars = c.Member.MildReinforcement.Count();

                for (int i = 0; i < c.Member.MildReinforcement.Count(); i++)
                {
                    LinearLocatedReinforcement<BaseMildReinforcement> loc = c.Member.MildReinforcement[i];

                    Ellipse circle = new Ellipse();
                    
                    // Color shows the layer a bar is in, judged by FirstPoint.Y in inches: blue
                    // for a single wythe or the interior wythe, black inside the insulation depth,
                    // green beyond it.
                    if (c.Member.NoOfWythes == 1)
                    {
                        circle.Stroke = Brushes.Blue;
                        circle.Fill = Brushes.Blue;
                    }
                    else if (loc.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                    {
                        circle.Stroke = Brushes.Blue;
                        circle.Fill = Brushes.Blue;
                    }
                    else if (loc.FirstPoint.Y <= c.Member.InteriorWytheThickness + c.Member.InsulationThickness)
                    {
                        circle.Stroke = Brushes.Black;
                        circle.Fill = Brushes.Black;
                    }
                    else
                    {
                        circle.Stroke = Brushes.Green;
                        circle.Fill = Brushes.Green;
                    }
                   
                    circle.StrokeThickness = 1;

                    // Diameter in inches becomes feet and then pixels, with a floor of 1 px so
                    // small bars stay visible.
                    circle.Width = (loc.Reinforcement.Diameter / 12) * cdraw.Scale;
                    if (circle.Width < 1) circle.Width = 1;
                    circle.Height = (loc.Reinforcement.Diameter / 12) * cdraw.Scale;
                    if (circle.Height < 1) circle.Height = 1;

                    // Half the diameter in feet (D/24) is taken off so that the circle is centered
                    // on the bar's Z position.
                    Canvas.SetLeft(circle, cdraw.MapX((loc.FirstPoint.Z / 12) - loc.Reinforcement.Diameter / 24));

                    // When the interior face is in the form, Y is mirrored across the panel
                    // thickness so that bars keep the right side in the drawing.
                    if (c.Member.TopInForm == SideLocation.Exterior)
                        Canvas.SetBottom(circle, cdraw.MapY(yLocation + loc.FirstPoint.Y / 12 - loc.Reinforcement.Diameter / 24));
                    else
                        Canvas.SetBottom(circle, cdraw.MapY(yLocation + c.Member.PanelThickness / 12 - loc.FirstPoint.Y / 12 - loc.Reinforcement.Diameter / 24));

                    memberCanvas.Children.Add(circle);
                    // Bar positions along the width, in feet, are kept for the bay dimensions.
                    offsets[i] = loc.FirstPoint.Z / 12;
                }

                Array.Sort(offsets); //put them in order left to right

                //add the boundary locations
                Array.Resize(ref offsets, numBars + 1);
                // The panel width is appended as a last stop, so the last bay runs to the right
                // edge.
                offsets[numBars] = width;
                numBars++;

                // Adjacent equal offsets are merged by shifting the tail left and shrinking
                // numBars. For example, Z = 12, 36, 36 in on a 4 ft panel gives 1, 3, 3, 4 and
                // then 1, 3, 4.
                for (int i = 0; i < numBars - 1; i++)
                {
                    if (offsets[i] == offsets[i + 1])
                    {
                        for (int j = i + 1; j < numBars - 1; j++)
                        {
                            offsets[j] = offsets[j + 1];
                        }
                        numBars--;
                    }
                }

                // A bar at the left edge would give a zero first bay, so that offset is dropped.
                if (offsets[0] == 0)
                {
                    for (int i = 0; i < numBars - 1; i++)
                    {
                        offsets[i] = offsets[i + 1];
                    }
                    numBars--;
                }

                double[] bays = new double[numBars];
                // The first bay is measured from zero and each later bay from the previous stop;
                // 1, 3, 4 gives bays 1, 2 and 1 ft.
                bays[0] = offsets[0];
                for (int i = 1; i < numBars; i++)
                {
                    bays[i] = offsets[i] - offsets[i - 1];
                }

                dimPoints = new List<Point2D>();
                // The left edge is added as the first point, so there is one more point than bays,
                // one gap per label; the points sit 3 px past the mapped panel height.
                dimPoints.Add(new Point2D(cdraw.MapX(0), cdraw.MapY(height) + 3));

                for (int i = 0; i < numBars; i++)
                {
                    dimPoints.Add(new Point2D(cdraw.MapX(offsets[i]), cdraw.MapY(height) + 3));
                }

                LineSegment2D bboundary = new LineSegment2D(new Point2D(cdraw.MapX(0), cdraw.MapY(height) + length), new Point2D(cdraw.MapX(width), cdraw.MapY(height) + length));
                List<string> textStrings2 = new List<string>();

                // One feet-and-inches label per bay, in left-to-right order.
                for (int i = 0; i < numBars; i++)
                    textStrings2.Add(EyeshotUltilies.FeetToString(bays[i], Units.USCustomary, true));

                List<double> textWidths2 = new List<double>();

                for (int i = 0; i < textStrings2.Count; i++)
                {
                    // Pixel width of each label at the shared font settings, measured as for the
                    // side dimensions.
                    textWidths2.Add(Dimension.MeasureString(textStrings2[i], ftsize, ffamily, fstyle, fweight, fstretch).Width);
                }
            }
            #endregion



        }
        #endregion


    }

}
