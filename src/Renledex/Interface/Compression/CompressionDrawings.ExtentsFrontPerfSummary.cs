/*
 * Draws a scaled front elevation of a compression member's panel onto a WPF canvas and labels it
 * with dimension chains. The single method fits the panel into the canvas through a CanvasMapper.
 * It then appends shapes in a fixed order: the panel outline, leg edge lines, end-block lines,
 * reveals, openings, and four dimension chains. The chains are overall width above, feature widths
 * below, end-block heights on the left and feature heights on the right. Feature positions read
 * from the member are divided by 12 so they share units with the panel width and height before
 * mapping. Each chain is built the same way: collect sorted break points, turn them into segment
 * lengths, format and measure each label, filter, then pass them to Dimension to build and draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using static Renledex.Core.Members.CompressionMember;
using Renledex.Core.Project;
using Renledex.Graphics.Dimension;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Line = System.Windows.Shapes.Line;


namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        #region Public Methods

        /// <summary>
        ///     Draws the front perf summary.
        /// </summary>
        public static void DrawExtentsFrontPerfSummary(ref Canvas memberCanvas, CompressionProject c)
        {
            // A null project draws nothing and leaves the canvas as it was.
            if (c == null)
            {
                return;
            }

            #region Draw Body Text

            // w and h are the panel size in the mapper's units; every later position uses these
            // same units, which is why leg, reveal and hole fields are divided by 12 before being
            // mapped.
            double w = c.Member.PanelWidth;
            double h = c.Member.Height;
            // maxHeight sets the side margins: the mapper origin sits 3*maxHeight (30 px) in from
            // the left, and 6*maxHeight (60 px) is taken off the canvas width so the same room is
            // left on the right for the right-hand dimension chain.
            double maxHeight = 10.0D;


            var cm = new CanvasMapper(new Point2D(3.0D * maxHeight, 20.0D), w, h, memberCanvas);
            // X and Y are scaled independently, so the drawing fills the canvas rather than
            // keeping the panel's aspect ratio. Example: a canvas 660 px wide with panel width 20
            // gives ScaleX = (660 - 60) / 20 = 30; a canvas 420 px high with height 10 gives
            // ScaleY = (420 - 70) / 10 = 35.
            cm.ScaleX = (memberCanvas.Width - 6.0D * maxHeight) / (c.Member.PanelWidth);
            cm.ScaleY = (memberCanvas.Height - 70.0D) / (c.Member.Height);

            // The outline's top-left is placed at MapY(0) and extends h*ScaleY downward, so y = 0
            // is the panel top and y = h its bottom; later code that measures from the bottom
            // converts with h minus the value.
            var panelRect = new Rectangle();
            panelRect.Stroke = Brushes.Black;

            panelRect.Width = w * cm.ScaleX;
            panelRect.Height = h * cm.ScaleY;
            panelRect.StrokeThickness = 1.0D;
            Canvas.SetLeft(panelRect, cm.MapX(0.0D));
            Canvas.SetTop(panelRect, cm.MapY(0.0D));

            memberCanvas.Children.Add(panelRect);

            #region Draw Legs

            // Each valid leg is drawn as vertical lines spanning the full panel height. Which
            // edges appear, and whether they are dashed, depends on TopInForm. Invalid legs are
            // skipped here and in the dimension count below, so lines and dimensions stay in step.
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                if (c.Member.TopInForm == SideLocation.Interior)
                {
                    if (c.Member.Legs[i].Valid())
                    {
                        // The line is positioned by Canvas.SetLeft/SetTop with X1, Y1 and X2 left
                        // at zero, so setting only Y2 makes it vertical and exactly as tall as the
                        // panel.
                        var line = new Line();
                        line.Stroke = Brushes.Black;

                        line.StrokeThickness = 1.0D;


                        line.Y2 = h * cm.ScaleY;
                        // The exterior-width edges are centred on the middle of the interior
                        // width: centre = Left/12 + InteriorWidth/24, edges at centre ±
                        // ExteriorWidth/24. Example: Left 24, InteriorWidth 8, ExteriorWidth 4
                        // gives centre 2.333 and edges at 2.167 and 2.5.
                        Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 24.0D - c.Member.Legs[i].ExteriorWidth / 24.0D));

                        Canvas.SetTop(line, cm.MapY(0.0D));

                        memberCanvas.Children.Add(line);
                        line = new Line();
                        line.Stroke = Brushes.Black;

                        line.StrokeThickness = 1.0D;


                        line.Y2 = h * cm.ScaleY;
                        Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 24.0D + c.Member.Legs[i].ExteriorWidth / 24.0D));

                        Canvas.SetTop(line, cm.MapY(0.0D));

                        memberCanvas.Children.Add(line);
                        // The interior-width edges sit at Left/12 and Left/12 + InteriorWidth/12
                        // (2 and 2.667 in the example above). They are solid when the interior is
                        // wider, dashed when it is narrower, and skipped when the widths match,
                        // since they would then coincide with the lines just drawn.
                        if (c.Member.Legs[i].InteriorWidth > c.Member.Legs[i].ExteriorWidth)
                        {
                            line = new Line();
                            line.Stroke = Brushes.Black;

                            line.StrokeThickness = 1.0D;
                            line.Y2 = h * cm.ScaleY;
                            Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D));

                            Canvas.SetTop(line, cm.MapY(0.0D));

                            memberCanvas.Children.Add(line);
                            line = new Line();
                            line.Stroke = Brushes.Black;

                            line.StrokeThickness = 1.0D;
                            line.Y2 = h * cm.ScaleY;
                            Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 12.0D));

                            Canvas.SetTop(line, cm.MapY(0.0D));

                            memberCanvas.Children.Add(line);
                        }
                        else if (c.Member.Legs[i].InteriorWidth < c.Member.Legs[i].ExteriorWidth)
                        {
                            line = new Line();
                            line.Stroke = Brushes.Black;

                            line.StrokeThickness = 1.0D;

                            // The pattern 3 on, 2 off, measured in stroke thicknesses, sets these
                            // edges apart from the solid ones.
                            line.StrokeDashArray = new DoubleCollection(new double[] {3,2,3,2});
                            line.Y2 = h * cm.ScaleY;
                            Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D));

                            Canvas.SetTop(line, cm.MapY(0.0D));

                            memberCanvas.Children.Add(line);
                            line = new Line();
                            line.Stroke = Brushes.Black;

                            line.StrokeThickness = 1.0D;

                            line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                            line.Y2 = h * cm.ScaleY;
                            Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 12.0D));

                            Canvas.SetTop(line, cm.MapY(0.0D));

                            memberCanvas.Children.Add(line);
                        }


                    }

                }
                else if (c.Member.TopInForm == SideLocation.Exterior)
                {
                    if (c.Member.Legs[i].Valid())
                    {
                        var line = new Line();
                        line.Stroke = Brushes.Black;

                        line.StrokeThickness = 1.0D;

                        line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                        line.Y2 = h * cm.ScaleY;
                        Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 24.0D - c.Member.Legs[i].ExteriorWidth / 24.0D));

                        Canvas.SetTop(line, cm.MapY(0.0D));

                        memberCanvas.Children.Add(line);
                        line = new Line();
                        line.Stroke = Brushes.Black;

                        line.StrokeThickness = 1.0D;

                        line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                        line.Y2 = h * cm.ScaleY;
                        Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 24.0D + c.Member.Legs[i].ExteriorWidth / 24.0D));

                        Canvas.SetTop(line, cm.MapY(0.0D));

                        memberCanvas.Children.Add(line);
                        if (c.Member.Legs[i].InteriorWidth != c.Member.Legs[i].ExteriorWidth)
                        {
                            line = new Line();
                            line.Stroke = Brushes.Black;

                            line.StrokeThickness = 1.0D;

                            line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                            line.Y2 = h * cm.ScaleY;
                            Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D));

                            Canvas.SetTop(line, cm.MapY(0.0D));

                            memberCanvas.Children.Add(line);
                            line = new Line();
                            line.Stroke = Brushes.Black;

                            line.StrokeThickness = 1.0D;

                            line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                            line.Y2 = h * cm.ScaleY;
                            Canvas.SetLeft(line, cm.MapX(c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 12.0D));

                            Canvas.SetTop(line, cm.MapY(0.0D));

                            memberCanvas.Children.Add(line);
                        }

                    }

                }
            }

            #endregion

            #region Draw End Blocks

            // End-block lines are dashed horizontals across the full width. They appear only for a
            // positive depth on members with more than one wythe, and the left dimension chain
            // repeats the same condition so its break points line up with these lines.
            if (c.Member.TopEndBlock > 0.0D && c.Member.NoOfWythes > 1)
            {
                var line = new Line();
                line.Stroke = Brushes.Black;

                line.StrokeThickness = 1.0D;

                line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                // Only X2 is set, so the line is horizontal and panel-wide from MapX(0).
                line.X2 = c.Member.PanelWidth * cm.ScaleX;
                Canvas.SetLeft(line, cm.MapX(0.0D));

                // The top end block is measured down from the panel top, so its depth maps
                // directly.
                Canvas.SetTop(line, cm.MapY(c.Member.TopEndBlock / 12.0D));

                memberCanvas.Children.Add(line);
            }

            if (c.Member.BottomEndBlock > 0.0D && c.Member.NoOfWythes > 1)
            {
                var line = new Line();
                line.Stroke = Brushes.Black;

                line.StrokeThickness = 1.0D;

                line.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                line.X2 = c.Member.PanelWidth * cm.ScaleX;
                Canvas.SetLeft(line, cm.MapX(0.0D));

                // The bottom end block is measured up from the bottom, so h minus its depth places
                // it in the top-down mapping. Example: h = 10 and BottomEndBlock 12 gives y = 9.
                Canvas.SetTop(line, cm.MapY(h - c.Member.BottomEndBlock / 12.0D));

                memberCanvas.Children.Add(line);
            }

            #endregion

            #region Draw Reveals

            // Only reveals with positive height, width and depth are drawn; the same three tests
            // decide which reveals are dimensioned below.
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                if (c.Member.Reveals[i].Height > 0.0D && c.Member.Reveals[i].Width > 0.0D && c.Member.Reveals[i].Depth > 0.0D)
                {

                    var window = new Rectangle();
                    window.Stroke = Brushes.DarkGreen;

                    window.Width = c.Member.Reveals[i].Width / 12.0D * cm.ScaleX;
                    window.Height = c.Member.Reveals[i].Height / 12.0D * cm.ScaleY;
                    window.StrokeThickness = 1.0D;

                    if (c.Member.Reveals[i].Face == SideLocation.Interior)
                    {
                        // Interior-face reveals get a dash pattern so they read differently from
                        // the others, which stay solid.
                        window.StrokeDashArray = new DoubleCollection(new double[] { 2, -2 });

                    }
                    Canvas.SetLeft(window, cm.MapX(c.Member.Reveals[i].XLoc / 12.0D));

                    // YLoc is the reveal's bottom measured from the panel bottom. Subtracting it
                    // and the height from h gives the top edge in the top-down mapping. Example: h
                    // = 10, YLoc 24, Height 36 gives a top at 10 - 2 - 3 = 5.
                    Canvas.SetTop(window, cm.MapY(h - c.Member.Reveals[i].YLoc / 12.0D - c.Member.Reveals[i].Height / 12.0D));

                    memberCanvas.Children.Add(window);

                }
            }

            #endregion
            #region Draw Openings

            // Every hole is drawn as a blue rectangle crossed by two diagonals, with no size test.
            // Only holes with positive width and height are counted in the dimension chains.
            foreach (MemberHoles sw in c.Member.Holes)
            {
                var win = new Rectangle();
                win.Stroke = Brushes.Blue;

                win.StrokeThickness = 1.0D;
                win.Width = sw.Width / 12.0D * cm.ScaleX;
                win.Height = sw.Height / 12.0D * cm.ScaleY;
                Canvas.SetLeft(win, cm.MapX(sw.XLoc / 12.0D));

                Canvas.SetTop(win, cm.MapY(h - sw.YLoc / 12.0D - sw.Height / 12.0D));

                memberCanvas.Children.Add(win);
                // The first diagonal runs from the rectangle's top-left (0, 0) to its bottom-right
                // (Width, Height), relative to the same canvas position as the rectangle.
                var line = new Line();
                line.Stroke = win.Stroke;

                line.StrokeThickness = win.StrokeThickness;
                line.X2 = sw.Width * cm.ScaleX / 12.0D;
                line.Y2 = sw.Height * cm.ScaleY / 12.0D;
                Canvas.SetLeft(line, cm.MapX(sw.XLoc / 12.0D));

                Canvas.SetTop(line, cm.MapY(h - sw.YLoc / 12.0D - sw.Height / 12.0D));

                memberCanvas.Children.Add(line);
                // The second diagonal runs from bottom-left (0, Height) to top-right (Width, 0),
                // completing the cross.
                line = new Line();
                line.Stroke = win.Stroke;

                line.StrokeThickness = win.StrokeThickness;
                line.Y1 = sw.Height * cm.ScaleY / 12.0D;
                line.X2 = sw.Width * cm.ScaleX / 12.0D;
                Canvas.SetLeft(line, cm.MapX(sw.XLoc / 12.0D));

                Canvas.SetTop(line, cm.MapY(h - sw.YLoc / 12.0D - sw.Height / 12.0D));

                memberCanvas.Children.Add(line);

            }

            #endregion

            #region Draw Dimensions

            #region Horizontal, Top Overall
            // dimHeight is the pixel gap from a panel edge to each dimension line, while witness
            // points sit 3 px off the edge. The font settings are shared by all four chains, so
            // measured label widths match the text drawn with the same arguments.
            double dimHeight = 10.0D;
            var textFamily = new FontFamily("Segoe UI");
            FontStyle textFontStyle = FontStyles.Normal;
            FontWeight textFontWeight = FontWeights.Normal;
            FontStretch textFontStretch = FontStretches.Normal;
            double textFontSize = 11;
            var xmldimPoints = new List<Point2D> { new Point2D((cm.MapX(0.0D)), cm.MapY(0.0D) - 3.0D), new Point2D((cm.MapX(w)), cm.MapY(0.0D) - 3.0D) };
            var offsetRelDimLine = new LineSegment2D(new Point2D(cm.MapX(0.0D), cm.MapY(0.0D) - dimHeight), new Point2D(cm.MapX(w), cm.MapY(0.0D) - dimHeight));
            var textItems = new List<string> { EyeshotUltilies.FeetToString(w, Units.USCustomary, true) };
            var textwidths = new List<double>();
            for (int j = 0; j < textItems.Count(); j++)
            {
                // Each label's rendered width is measured so the dimension layout can allow for
                // the text size.
                textwidths.Add(Dimension.MeasureString(textItems[j], textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch).Width);
            }

            List<LeaderedDim> leaderedDims;
            List<LineSegment2D> lines;

            // Points, widths and labels go to FilterDimensions together by ref so the three lists
            // stay aligned; the tolerance passed is 1e-8.
            FilterDimensions(ref xmldimPoints, ref textwidths, ref textItems, 0.00000001D);

            // The bottom, left and right chains pass -1.0 here, and the left chain passes positive
            // offsets where the others pass negative ones. When adding or moving a chain, copy the
            // set from the chain on the matching side.
            Dimension.CreateDimensions(out lines, out leaderedDims, xmldimPoints, offsetRelDimLine, textwidths, 1.0D, -dimHeight * 1.0D / 3.0D, -dimHeight * 2.0D / 3.0D, -dimHeight, 4.0D);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, leaderedDims, textwidths, Brushes.Black, 0.5D, textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch, 0.0D, textItems);
            #endregion

            #region Horizontal, XLocs
            // The first pass only counts qualifying features, so the break-point array can be
            // sized at two entries (start and end) per feature.
            int dimCount = 0;
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                if (c.Member.Holes[i].Width > 0.0D && c.Member.Holes[i].Height > 0.0D)
                {
                    dimCount++;
                }
            }
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                if (c.Member.Reveals[i].Width > 0.0D && c.Member.Reveals[i].Height > 0.0D && c.Member.Reveals[i].Depth > 0)
                {
                    dimCount++;
                }
            }
            for (int i = 0; i < c.Member.Legs.Count; i++)
            {
                if (c.Member.Legs[i].Valid())
                {
                    dimCount++;
                }
            }


            if (dimCount > 0)
            {
                // The second pass fills the array with each feature's left and right edges. It
                // uses the same tests as the count, so every slot is written.
                double[] arrayDimXLoc = new double[dimCount * 2];
                dimCount = 0;
                for (int i = 0; i < c.Member.Holes.Count; i++)
                {
                    if (c.Member.Holes[i].Width > 0.0D && c.Member.Holes[i].Height > 0.0D)
                    {
                        arrayDimXLoc[dimCount] = c.Member.Holes[i].XLoc / 12.0D; dimCount++;
                        arrayDimXLoc[dimCount] = (c.Member.Holes[i].XLoc + c.Member.Holes[i].Width) / 12.0D; dimCount++;

                    }
                }
                for (int i = 0; i < c.Member.Reveals.Count; i++)
                {
                    if (c.Member.Reveals[i].Width > 0.0D && c.Member.Reveals[i].Height > 0.0D && c.Member.Reveals[i].Depth > 0)
                    {
                        arrayDimXLoc[dimCount] = c.Member.Reveals[i].XLoc / 12.0D; dimCount++;
                        arrayDimXLoc[dimCount] = (c.Member.Reveals[i].XLoc + c.Member.Reveals[i].Width) / 12.0D; dimCount++;
                    }
                }
                for (int i = 0; i < c.Member.Legs.Count; i++)
                {
                    if (c.Member.Legs[i].Valid())
                    {
                        // Legs contribute their exterior-width edges, the same positions as the
                        // leg lines drawn above.
                        arrayDimXLoc[dimCount] = c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 24.0D - c.Member.Legs[i].ExteriorWidth / 24.0D; dimCount++;
                        arrayDimXLoc[dimCount] = c.Member.Legs[i].Left / 12.0D + c.Member.Legs[i].InteriorWidth / 24.0D + c.Member.Legs[i].ExteriorWidth / 24.0D; dimCount++;
                    }
                }

                // Sorting happens before the resize, so the appended panel width stays last and
                // the chain always ends at the right edge.
                Array.Sort(arrayDimXLoc);
                Array.Resize(ref arrayDimXLoc, dimCount + 1);
                arrayDimXLoc[dimCount] = c.Member.PanelWidth;
                dimCount++;
                // Exactly equal neighbours are collapsed by shifting the tail left and shrinking
                // dimCount. Two features that share an edge then give one break instead of a
                // zero-length segment.
                for (int i = 0; i < dimCount - 1; i++)
                {
                    if (arrayDimXLoc[i] == arrayDimXLoc[i + 1])
                    {
                        for (int j = i + 1; j < dimCount - 1; j++)
                        {
                            arrayDimXLoc[j] = arrayDimXLoc[j + 1];
                        }
                        dimCount--;
                    }
                }
                // A break at 0 is dropped because the chain already starts from the left edge;
                // keeping it would add a zero-length first segment.
                if (arrayDimXLoc[0] == 0.0D)
                {
                    for (int i = 0; i < dimCount - 1; i++)
                    {
                        arrayDimXLoc[i] = arrayDimXLoc[i + 1];
                    }
                    dimCount--;
                }


                // The first segment is the distance from 0 to the first break, and each later one
                // is the gap between consecutive breaks. Example: width 20 and one hole with XLoc
                // 36 and width 48 gives breaks 3, 7, 20 and segments 3, 4, 13.
                var arrayDim = new double[dimCount];
                arrayDim[0] = (arrayDimXLoc[0]);
                for (int i = 1; i < dimCount; i++)
                {
                    arrayDim[i] = (arrayDimXLoc[i] - arrayDimXLoc[i - 1]);
                }

                // Witness points start at the bottom-left corner, then one per break, so there is
                // one more point than labels. In the example, points at 0, 3, 7 and 20 carry
                // labels for 3, 4 and 13.
                xmldimPoints = new List<Point2D> { new Point2D((cm.MapX(0.0D)), cm.MapY(h) + 3.0D) };
                for (int i = 0; i < dimCount; i++)
                {
                    xmldimPoints.Add(new Point2D(cm.MapX(arrayDimXLoc[i]), cm.MapY(h) + 3.0D));
                }

                // The dimension line runs 10 px below the bottom edge.
                offsetRelDimLine = new LineSegment2D(new Point2D(cm.MapX(0.0D), cm.MapY(h) + dimHeight), new Point2D(cm.MapX(w), cm.MapY(h) + dimHeight));
                textItems = new List<string>();
                for (int i = 0; i < dimCount; i++)
                {
                    textItems.Add(EyeshotUltilies.FeetToString(arrayDim[i], Units.USCustomary, true));
                }

                textwidths = new List<double>();
                for (int j = 0; j < textItems.Count(); j++)
                {
                    textwidths.Add(Dimension.MeasureString(textItems[j], textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch).Width);
                }

                FilterDimensions(ref xmldimPoints, ref textwidths, ref textItems, 0.00000001D);

                Dimension.CreateDimensions(out lines, out leaderedDims, xmldimPoints, offsetRelDimLine, textwidths, -1.0D, -dimHeight * 1.0D / 3.0D, -dimHeight * 2.0D / 3.0D, -dimHeight, 4.0D);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, leaderedDims, textwidths, Brushes.Black, 0.5D, textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch, 0.0D, textItems);
            }
            #endregion

            #region Vertical, YLoc
            // The left chain splits the height at the end blocks. Its witness points run from the
            // bottom up: bottom corner, bottom end-block line, top end-block line, top corner.
            xmldimPoints = new List<Point2D> { new Point2D((cm.MapX(0.0D) - 3.0D), cm.MapY(h)) };

            if (c.Member.BottomEndBlock > 0.0D && c.Member.NoOfWythes > 1)
            {
                xmldimPoints.Add(new Point2D(cm.MapX(0.0D) - 3.0D, cm.MapY(h - c.Member.BottomEndBlock / 12.0D)));
            }
            if (c.Member.TopEndBlock > 0.0D && c.Member.NoOfWythes > 1)
            {
                xmldimPoints.Add(new Point2D(cm.MapX(0.0D) - 3.0D, cm.MapY(c.Member.TopEndBlock / 12.0D)));
            }

            xmldimPoints.Add(new Point2D(cm.MapX(0.0D) - 3.0D, cm.MapY(0.0D)));


            offsetRelDimLine = new LineSegment2D(new Point2D(cm.MapX(0.0D) - dimHeight, cm.MapY(h)), new Point2D(cm.MapX(0.0D) - dimHeight, cm.MapY(0.0D)));
            textItems = new List<string>();

            // arrayh holds up to three segments in the same bottom-to-top order as the points. The
            // branches below apply the same end-block conditions as the points, so there is always
            // one label fewer than points. Example: h = 10, BottomEndBlock 12, TopEndBlock 18
            // gives 1, 7.5, 1.5.
            var arrayh = new double[3];
            int arrayCount = 0;

            if (c.Member.BottomEndBlock > 0.0D && c.Member.NoOfWythes > 1)
            {
                arrayh[0] = c.Member.BottomEndBlock / 12.0D; arrayCount++;
                // NoOfWythes is already known to exceed 1 in this branch, so only the top depth
                // needs checking.
                if (c.Member.TopEndBlock > 0.0D)
                {
                    arrayh[1] = (h - c.Member.TopEndBlock / 12.0D - c.Member.BottomEndBlock / 12.0D); arrayCount++;
                    arrayh[2] = c.Member.TopEndBlock / 12.0D; arrayCount++;
                }
                else
                {
                    arrayh[1] = (h - c.Member.BottomEndBlock / 12.0D); arrayCount++;
                }
            }
            else if (c.Member.TopEndBlock > 0.0D && c.Member.NoOfWythes > 1)
            {
                arrayh[0] = (h - c.Member.TopEndBlock / 12.0D); arrayCount++;
                arrayh[1] = c.Member.TopEndBlock / 12.0D; arrayCount++;
            }
            else
            {
                // Without qualifying end blocks the left chain is a single overall height.
                arrayh[0] = h; arrayCount++;
            }

            for (int i = 0; i < arrayCount; i++)
            {
                textItems.Add(EyeshotUltilies.FeetToString(arrayh[i], Units.USCustomary, true));
            }

            textwidths = new List<double>();
            for (int j = 0; j < textItems.Count(); j++)
            {
                textwidths.Add(Dimension.MeasureString(textItems[j], textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch).Width);
            }

            FilterDimensions(ref xmldimPoints, ref textwidths, ref textItems, 0.00000001D);

            Dimension.CreateDimensions(out lines, out leaderedDims, xmldimPoints, offsetRelDimLine, textwidths, -1.0D, dimHeight * 1.0D / 3.0D, dimHeight * 2.0D / 3.0D, dimHeight, 4.0D);
            // Both vertical chains pass -90 in the position where the horizontal chains pass 0.
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, leaderedDims, textwidths, Brushes.Black, 0.5D, textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch, -90.0D, textItems);
            #endregion

            #region Vertical, YLocs

            // The right chain repeats the horizontal procedure on the vertical positions of holes
            // and reveals. Legs span the full height and are left out.
            dimCount = 0;
            for (int i = 0; i < c.Member.Holes.Count; i++)
            {
                if (c.Member.Holes[i].Width > 0.0D && c.Member.Holes[i].Height > 0.0D)
                {
                    dimCount++;
                }
            }
            for (int i = 0; i < c.Member.Reveals.Count; i++)
            {
                if (c.Member.Reveals[i].Width > 0.0D && c.Member.Reveals[i].Height > 0.0D && c.Member.Reveals[i].Depth > 0)
                {
                    dimCount++;
                }
            }

            if (dimCount > 0)
            {
                double[] arrayDimYLoc = new double[dimCount * 2];
                dimCount = 0;
                for (int i = 0; i < c.Member.Holes.Count; i++)
                {
                    if (c.Member.Holes[i].Width > 0.0D && c.Member.Holes[i].Height > 0.0D)
                    {
                        // YLoc and YLoc + Height are the feature's bottom and top, measured up
                        // from the panel bottom.
                        arrayDimYLoc[dimCount] = c.Member.Holes[i].YLoc / 12.0D; dimCount++;
                        arrayDimYLoc[dimCount] = (c.Member.Holes[i].YLoc + c.Member.Holes[i].Height) / 12.0D; dimCount++;

                    }
                }
                for (int i = 0; i < c.Member.Reveals.Count; i++)
                {
                    if (c.Member.Reveals[i].Width > 0.0D && c.Member.Reveals[i].Height > 0.0D && c.Member.Reveals[i].Depth > 0)
                    {
                        arrayDimYLoc[dimCount] = c.Member.Reveals[i].YLoc / 12.0D; dimCount++;
                        arrayDimYLoc[dimCount] = (c.Member.Reveals[i].YLoc + c.Member.Reveals[i].Height) / 12.0D; dimCount++;
                    }
                }


                Array.Sort(arrayDimYLoc);
                Array.Resize(ref arrayDimYLoc, dimCount + 1);
                // The panel height closes the chain at the top. The duplicate-collapse and
                // zero-drop steps below work as in the horizontal chain.
                arrayDimYLoc[dimCount] = h;
                dimCount++;
                for (int i = 0; i < dimCount - 1; i++)
                {
                    if (arrayDimYLoc[i] == arrayDimYLoc[i + 1])
                    {
                        for (int j = i + 1; j < dimCount - 1; j++)
                        {
                            arrayDimYLoc[j] = arrayDimYLoc[j + 1];
                        }
                        dimCount--;
                    }
                }
                if (arrayDimYLoc[0] == 0.0D)
                {
                    for (int i = 0; i < dimCount - 1; i++)
                    {
                        arrayDimYLoc[i] = arrayDimYLoc[i + 1];
                    }
                    dimCount--;
                }
                // Example: h = 10 and one hole with YLoc 24 and height 36 gives breaks 2, 5, 10
                // and segments 2, 3, 5.
                var arrayDim = new double[dimCount];
                arrayDim[0] = (arrayDimYLoc[0]);
                for (int i = 1; i < dimCount; i++)
                {
                    arrayDim[i] = (arrayDimYLoc[i] - arrayDimYLoc[i - 1]);
                }

                xmldimPoints = new List<Point2D> { new Point2D(cm.MapX(w) + 3.0D, cm.MapY(h)) };
                for (int i = 0; i < dimCount; i++)
                {
                    // Breaks are measured from the bottom, so h - y converts each into the
                    // top-down mapping. The points run upward from the bottom-right corner, 3 px
                    // right of the edge.
                    xmldimPoints.Add(new Point2D(cm.MapX(w) + 3.0D, cm.MapY(h - arrayDimYLoc[i])));
                }

                // The dimension line sits 10 px to the right of the panel's right edge.
                offsetRelDimLine = new LineSegment2D(new Point2D(cm.MapX(w) + dimHeight, cm.MapY(h)), new Point2D(cm.MapX(w) + dimHeight, cm.MapY(0.0D)));
                textItems = new List<string>();
                for (int i = 0; i < dimCount; i++)
                {
                    textItems.Add(EyeshotUltilies.FeetToString(arrayDim[i], Units.USCustomary, true));
                }

                textwidths = new List<double>();
                for (int j = 0; j < textItems.Count(); j++)
                {
                    textwidths.Add(Dimension.MeasureString(textItems[j], textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch).Width);
                }


                FilterDimensions(ref xmldimPoints, ref textwidths, ref textItems, 0.00000001D);

                Dimension.CreateDimensions(out lines, out leaderedDims, xmldimPoints, offsetRelDimLine, textwidths, -1.0D, -dimHeight * 1.0D / 3.0D, -dimHeight * 2.0D / 3.0D, -dimHeight, 4.0D);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, lines, leaderedDims, textwidths, Brushes.Black, 0.5D, textFontSize, textFamily, textFontStyle, textFontWeight, textFontStretch, -90.0D, textItems);
            }

            #endregion
            #endregion
            #endregion
        }

        #endregion
    }
}
