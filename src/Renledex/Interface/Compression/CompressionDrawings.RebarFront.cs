/*
 * Draws a front elevation of a compression panel onto a WPF canvas. Each mild reinforcing bar
 * becomes a filled vertical rectangle colored by its depth layer, then the wall itself is drawn
 * through DrawWallFront, and up to four dimension strings are added: overall width below the
 * panel, hole and reveal edges across the top, overall height (split at end blocks on multi-wythe
 * panels) on the left, and hole and reveal edges on the right. Every dimension string follows the
 * same steps: build anchor points and a dimension line in canvas units, format each span with
 * FeetToString, measure the text, pass the three lists through FilterDimensions, then call
 * CreateDimensions and DrawDimensionOnCanvas. A single CanvasMapper built from the panel width and
 * height converts every position, so all values are brought to feet before mapping.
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
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Graphics.Dimension;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Size = System.Windows.Size;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Draws nothing when c is null. Panel width and height are used as feet, while bar, hole,
        /// reveal and end-block values are divided by 12, so they are read as inches.
        /// </summary>
        public static void DrawRebarFront(ref Canvas memberCanvas, CompressionProject c)
        {
            double tall;
            double wide;

            if (c != null)
            {
                wide = c.Member.PanelWidth;
                tall = c.Member.Height;
            }
            else
            {
                return;
            }

            // Base spacing for the whole drawing. The mapper receives 2.5 times this value as
            // padding, and the wall gets 1.25 times it. Dimension lines sit one margin from the
            // panel, with offsets of one third and two thirds of it.
            var margin = 10.0f;

            var canvasMapper = new CanvasMapper(wide, tall, 2.5 * margin, 2.5 * margin, memberCanvas,
                HorizontalAlignment.Center, VerticalAlignment.Center);

            for (var ii = 0; ii < c.Member.MildReinforcement.Count(); ii++)
            {
                // Each bar becomes one rectangle whose color, size and position come only from
                // that bar's points and diameter.
                var r = c.Member.MildReinforcement[ii];
                var e = new Rectangle();

                // Y, in inches, is tested against cumulative layer limits in this order. For
                // example, with interior wythe 3 and insulation 2, Y = 4 is black. A bar exactly
                // on a limit goes to the inner layer.
                if (c.Member.NoOfWythes == 1)
                {
                    e.Stroke = Brushes.Blue;
                    e.Fill = Brushes.Blue;
                }
                else if (r.FirstPoint.Y <= c.Member.InteriorWytheThickness)
                {
                    e.Stroke = Brushes.Blue;
                    e.Fill = Brushes.Blue;
                }
                else if (r.FirstPoint.Y <=
                         c.Member.InteriorWytheThickness + c.Member.InsulationThickness)
                {
                    e.Stroke = Brushes.Black;
                    e.Fill = Brushes.Black;
                }
                else
                {
                    e.Stroke = Brushes.Green;
                    e.Fill = Brushes.Green;
                }


                // The width is the bar diameter in feet times the mapper scale. For example, a 0.5
                // in bar gives 0.5/12 ≈ 0.042 ft × Scale.
                e.Width = r.Reinforcement.Diameter/12.0f*canvasMapper.Scale;
                memberCanvas.Children.Add(e);
                // Z is the bar's horizontal position in inches. Subtracting half the diameter
                // centers the rectangle on Z, so a bar at Z = 24 with a 0.5 in diameter starts at
                // 2 − 0.021 ft.
                Canvas.SetLeft(e, canvasMapper.MapX((r.FirstPoint.Z/12.0f) - (r.Reinforcement.Diameter/12.0f/2.0f)));
                e.StrokeThickness = 1;
                // FirstPoint.X and LastPoint.X are multiplied by the height, so they act as
                // fractions of it. On a 10 ft panel, X values 0.1 and 0.9 put the bar's bottom at
                // 1 ft, and the next line makes its height (0.9 − 0.1) × 10 = 8 ft times Scale.
                Canvas.SetBottom(e, canvasMapper.MapY((r.FirstPoint.X*tall)));
                e.Height = (r.LastPoint.X - r.FirstPoint.X)*tall*canvasMapper.Scale;
            }
            // The wall is drawn after the bars, so its shapes come later in the canvas children.
            DrawWallFront(ref memberCanvas, c, new Thickness(1.25*margin));

            //Draw the dimensions
            //Draw the horizontal dimensions on the bottom
            List<Point2D> dimPt;
            List<string> feetString;
            List<double> feetWidth;
            List<LineSegment2D> lineHandle = null;
            List<LeaderedDim> leaderHandle = null;
            var fontSize = 11.0;
            FontFamily fontFamily = new FontFamily("Segoe UI");
            var fontStyle = FontStyles.Normal;
            var fontWeight = FontWeights.Normal;
            var fontStretch = FontStretches.Normal;

            // The overall width string has two anchors, at x = 0 and x = wide, lifted 3 units from
            // MapY(0). Its line sits at a fixed canvas y of 2 × margin rather than at a mapped
            // position.
            dimPt = new List<Point2D>();
            dimPt.Add(new Point2D(canvasMapper.MapX(0), (canvasMapper.MapY(0) - 3)));
            dimPt.Add(new Point2D(canvasMapper.MapX(wide), (canvasMapper.MapY(0) - 3)));
            var dimLineSegment = new LineSegment2D(new Point2D(canvasMapper.MapX(0), 2.0*margin),
                new Point2D(canvasMapper.MapX(wide), 2.0*margin));

            //Save the distances in string
            feetString = new List<string>();
            // There are n + 1 anchor points for n labels throughout; here that is two points and
            // one label for the full width.
            feetString.Add(wide.FeetToString(Units.USCustomary));

            //save these strings's widths
            feetWidth = new List<double>();
            for (var i = 0; i < feetString.Count(); i++)
                feetWidth.Add(
                    Dimension.MeasureString(feetString[i], fontSize, fontFamily,
                        fontStyle, fontWeight, fontStretch).Width);
            // All three lists are passed by ref, so FilterDimensions can change points, widths and
            // labels together, and the later calls use whatever it leaves.
            FilterDimensions(ref dimPt, ref feetWidth, ref feetString);
            Dimension.CreateDimensions(out lineHandle, out leaderHandle, dimPt, dimLineSegment, feetWidth, -1.0,
                margin*1/3.0, margin*2.0/3.0, margin, 4.0);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineHandle, leaderHandle, feetWidth, Brushes.Black, 0.5,
                fontSize, fontFamily,
                fontStyle, fontWeight, fontStretch, 0, feetString);

            //Draw the dimensions for any holes or indents
            var numOfHoles = 0;
            // The first pass only counts openings, to size the edge array. A hole counts when both
            // its width and height are positive; a reveal also needs a positive depth.
            for (var i = 0; i <= c.Member.Holes.Count() - 1; i++)
            {
                if (!(c.Member.Holes[i].Height > 0))
                {
                    continue;
                }
                if (c.Member.Holes[i].Width > 0)
                {
                    numOfHoles++;
                }
            }

            for (var i = 0; i <= c.Member.Reveals.Count() - 1; i++)
            {
                if ((c.Member.Reveals[i].Width > 0) &&
                    (c.Member.Reveals[i].Height > 0) &&
                    (c.Member.Reveals[i].Depth > 0))
                {
                    numOfHoles++;
                }
            }

            if (numOfHoles > 0)
            {
                // Each counted opening adds two edges, its start and its end, so the array holds
                // exactly 2 × count values.
                var dimVec = new double[numOfHoles*2];
                numOfHoles = 0;
                for (var ii = 0; ii < c.Member.Holes.Count(); ii++)
                {
                    if ((c.Member.Holes[ii].Width > 0) && (c.Member.Holes[ii].Height > 0))
                    {
                        // XLoc and Width are in inches and are divided by 12 to match the panel
                        // width in feet.
                        dimVec[numOfHoles] = c.Member.Holes[ii].XLoc/12;
                        numOfHoles++;
                        dimVec[numOfHoles] = (c.Member.Holes[ii].XLoc + c.Member.Holes[ii].Width)/12.0;
                        numOfHoles++;
                    }
                }
                for (var ii = 0; ii < c.Member.Reveals.Count(); ii++)
                {
                    if ((c.Member.Reveals[ii].Width > 0) &&
                        (c.Member.Reveals[ii].Height > 0) &&
                        (c.Member.Reveals[ii].Depth > 0))
                    {
                        dimVec[numOfHoles] = c.Member.Reveals[ii].XLoc/12;
                        numOfHoles++;
                        dimVec[numOfHoles] = (c.Member.Reveals[ii].XLoc + c.Member.Reveals[ii].Width)/12.0;
                        numOfHoles++;
                    }
                }

                // The edges are sorted first, then one slot is appended for the panel width. This
                // closes the last span at the right edge.
                Array.Sort(dimVec);
                Array.Resize(ref dimVec, numOfHoles + 1);
                dimVec[numOfHoles] = c.Member.PanelWidth;
                numOfHoles++;

                //It is possible for two holes on the panel to share walls
                //sorting will cause them to be inline with each other
                //so correct the hole dimensions
                for (var ii = 0; ii < numOfHoles - 1; ii++)
                {
                    // When two edges are equal, the later copies shift one place left and the
                    // count drops by one. For example, edges 2, 4, 4, 6 with panel 10 become 2, 4,
                    // 6, 10. The index is not rechecked after a shift.
                    if (dimVec[ii] == dimVec[ii + 1])
                    {
                        //override
                        for (var jj = ii + 1; jj < numOfHoles - 1; jj++)
                        {
                            dimVec[jj] = dimVec[jj + 1];
                        }
                        //decrement the size
                        numOfHoles--;
                    }
                }

                //It is possible for there to be zero or negative dimensions
                //which after sorting will be first.
                if (dimVec[0] == 0)
                {
                    // Only an exact zero in the first slot is removed, and only once. This keeps
                    // the first span from having zero length when an opening starts at the panel
                    // edge.
                    for (var ii = 0; ii < numOfHoles - 1; ii++)
                        dimVec[ii] = dimVec[ii + 1];
                    numOfHoles--;
                }

                //Array.Sort has put the lengths in order from smaller to larger, 
                //but now we will change the dimVec into the dimensions that will be displayed
                var dimVec2 = new double[numOfHoles];
                // The cumulative edges become span lengths: the first is measured from 0 and each
                // later one is the gap to the previous edge. For example, 2, 4, 6, 10 becomes 2,
                // 2, 2, 4.
                dimVec2[0] = dimVec[0];
                for (var ii = 1; ii < numOfHoles; ii++)
                    dimVec2[ii] = dimVec[ii] - dimVec[ii - 1];

                dimPt = new List<Point2D>();
                // The first anchor is the panel's left corner at height tall, followed by one
                // anchor per remaining edge. This gives numOfHoles + 1 points for numOfHoles
                // labels.
                dimPt.Add(new Point2D(canvasMapper.MapX(0), (canvasMapper.MapY(tall) + 3.0)));
                for (var ii = 0; ii < numOfHoles; ii++)
                    dimPt.Add(new Point2D(canvasMapper.MapX(dimVec[ii]), (canvasMapper.MapY(tall) + 3.0)));
                dimLineSegment = new LineSegment2D(new Point2D(canvasMapper.MapX(0), (canvasMapper.MapY(tall) + margin)),
                    new Point2D(canvasMapper.MapX(wide), (canvasMapper.MapY(tall) + margin)));
                feetString = new List<string>();
                for (var ii = 0; ii < numOfHoles; ii++)
                    feetString.Add(dimVec2[ii].FeetToString(Units.USCustomary));

                feetWidth = new List<double>();
                for (var ii = 0; ii < feetString.Count(); ii++)
                    feetWidth.Add(
                        Dimension.MeasureString(feetString[ii], fontSize, fontFamily,
                            fontStyle, fontWeight, fontStretch).Width);

                FilterDimensions(ref dimPt, ref feetWidth, ref feetString);
                // The offsets are the negatives of those used for the bottom width string,
                // matching this string's position across the top.
                Dimension.CreateDimensions(out lineHandle, out leaderHandle,
                    dimPt, dimLineSegment, feetWidth, -1.0, -margin*1/3.0, -margin*2.0/3.0, -margin,
                    4.0);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineHandle, leaderHandle, feetWidth, Brushes.Black,
                    0.5, fontSize,
                    fontFamily, fontStyle, fontWeight, fontStretch, 0, feetString);
            }

            dimPt = new List<Point2D>();
            // The left string starts at the top (y = tall) and ends at y = 0. End-block anchors
            // are inserted between them only on panels with more than one wythe.
            dimPt.Add(new Point2D(canvasMapper.MapX(0) - 3, (canvasMapper.MapY(tall))));

            if (c.Member.BottomEndBlock > 0 & c.Member.NoOfWythes > 1)
            {
                // The bottom end block is marked at tall − BottomEndBlock, measured down from the
                // first anchor. This matches dim[0] below, which is the span from that anchor.
                dimPt.Add(new Point2D(canvasMapper.MapX(0) - 3, (canvasMapper.MapY(tall - c.Member.BottomEndBlock/12.0))));
            }
            if (c.Member.TopEndBlock > 0 & c.Member.NoOfWythes > 1)
            {
                dimPt.Add(new Point2D(canvasMapper.MapX(0) - 3, (canvasMapper.MapY(c.Member.TopEndBlock/12.0))));
            }
            dimPt.Add(new Point2D(canvasMapper.MapX(0) - 3, (canvasMapper.MapY(0))));
            dimLineSegment = new LineSegment2D(new Point2D(canvasMapper.MapX(0) - margin, canvasMapper.MapY(tall)),
                new Point2D(canvasMapper.MapX(0) - margin, canvasMapper.MapY(0)));
            feetString = new List<string>();

            double[] dim = new double[3];
            var NoOfVertDim = 0;
            if ((c.Member.BottomEndBlock > 0) && (c.Member.NoOfWythes > 1))
            {
                // The labels follow the anchor order. With tall 10 ft, BottomEndBlock 12 in and
                // TopEndBlock 24 in, the labels are 1, 7 and 2 ft.
                dim[0] = c.Member.BottomEndBlock/12;
                NoOfVertDim++;
                if (c.Member.TopEndBlock > 0)
                {
                    dim[1] = tall - (c.Member.TopEndBlock/12) - (c.Member.BottomEndBlock/12);
                    NoOfVertDim++;
                    dim[2] = c.Member.TopEndBlock/12;
                    NoOfVertDim++;
                }
                else
                {
                    dim[1] = tall - (c.Member.BottomEndBlock/12);
                    NoOfVertDim++;
                }
            }
            else if (c.Member.TopEndBlock > 0 & c.Member.NoOfWythes > 1)
            {
                dim[0] = tall - (c.Member.TopEndBlock/12);
                NoOfVertDim++;
                dim[1] = c.Member.TopEndBlock/12;
                NoOfVertDim++;
            }
            else
            {
                // Single-wythe panels, or panels with no end blocks, get one label for the full
                // height.
                dim[0] = tall;
                NoOfVertDim++;
            }

            //Save the distances in string
            feetString = new List<string>();

            for (var i = 0; i < NoOfVertDim; i++)
                feetString.Add(dim[i].FeetToString(Units.USCustomary));

            //save these strings's widths
            feetWidth = new List<double>();
            for (var i = 0; i < feetString.Count(); i++)
            {
                feetWidth.Add(
                    Dimension.MeasureString(feetString[i], fontSize, fontFamily,
                        fontStyle, fontWeight, fontStretch).Width);
            }
            FilterDimensions(ref dimPt, ref feetWidth, ref feetString);
            Dimension.CreateDimensions(out lineHandle, out leaderHandle, dimPt, dimLineSegment, feetWidth, -1.0,
                margin*1/3.0,
                margin*2.0/3.0, margin, 4.0);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineHandle, leaderHandle, feetWidth, Brushes.Black, 0.5,
                fontSize,
                fontFamily,
                fontStyle, fontWeight, fontStretch, 0, feetString);

            // Openings are counted again for the right-hand string, using the same rules as the
            // first count.
            numOfHoles = 0;
            for (var ii = 0; ii < c.Member.Holes.Count(); ii++)
            {
                if ((c.Member.Holes[ii].Width > 0) && (c.Member.Holes[ii].Height > 0))
                {
                    numOfHoles++;
                }
            }
            for (var ii = 0; ii < (c.Member.Reveals.Count); ii++)
            {
                if ((c.Member.Reveals[ii].Width > 0) &&
                    (c.Member.Reveals[ii].Height > 0) &&
                    (c.Member.Reveals[ii].Depth > 0))
                {
                    numOfHoles++;
                }
            }

            if (numOfHoles > 0)
            {
                var dimVec = new double[numOfHoles*2];
                numOfHoles = 0;
                for (var ii = 0; ii < c.Member.Holes.Count(); ii++)
                {
                    if ((c.Member.Holes[ii].Width > 0) && (c.Member.Holes[ii].Height > 0))
                    {
                        // YLoc and Height are converted from inches to feet in the same way XLoc
                        // and Width were for the top string.
                        dimVec[numOfHoles] = c.Member.Holes[ii].YLoc/12;
                        numOfHoles++;
                        dimVec[numOfHoles] = (c.Member.Holes[ii].YLoc + c.Member.Holes[ii].Height)/12.0;
                        numOfHoles++;
                    }
                }
                for (var ii = 0; ii < c.Member.Reveals.Count(); ii++)
                {
                    if ((c.Member.Reveals[ii].Width > 0) &&
                        (c.Member.Reveals[ii].Height > 0) &&
                        (c.Member.Reveals[ii].Depth > 0))
                    {
                        dimVec[numOfHoles] = c.Member.Reveals[ii].YLoc/12;
                        numOfHoles++;
                        dimVec[numOfHoles] = (c.Member.Reveals[ii].YLoc + c.Member.Reveals[ii].Height)/12.0;
                        numOfHoles++;
                    }
                }

                Array.Sort(dimVec);
                Array.Resize(ref dimVec, numOfHoles + 1);
                // The closing value is the full height, so the last span ends at the far edge of
                // the panel.
                dimVec[numOfHoles] = tall;
                numOfHoles++;

                //It is possible for two holes on the panel to share walls
                //sorting will cause them to be inline with each other
                //so correct the hole dimensions
                for (var ii = 0; ii < numOfHoles - 1; ii++)
                {
                    if (dimVec[ii] == dimVec[ii + 1])
                    {
                        //override
                        for (var jj = ii + 1; jj < numOfHoles - 1; jj++)
                        {
                            dimVec[jj] = dimVec[jj + 1];
                        }
                        //decrement the size
                        numOfHoles--;
                    }
                }

                //It is possible for there to be zero or negative dimensions
                //which after sorting will be first.
                if (dimVec[0] == 0)
                {
                    for (var ii = 0; ii < numOfHoles - 1; ii++)
                        dimVec[ii] = dimVec[ii + 1];
                    numOfHoles--;
                }

                //Array.Sort has put the lengths in order from smaller to larger, 
                //but now we will change the dimVec into the dimensions that will be displayed
                var dimVec2 = new double[numOfHoles];
                dimVec2[0] = dimVec[0];
                for (var ii = 1; ii < numOfHoles; ii++)
                    dimVec2[ii] = dimVec[ii] - dimVec[ii - 1];

                dimPt = new List<Point2D>();
                dimPt.Add(new Point2D((canvasMapper.MapX(wide) + 3.0), canvasMapper.MapY(tall)));
                for (var ii = 0; ii < numOfHoles; ii++)
                    dimPt.Add(new Point2D((canvasMapper.MapX(wide) + 3.0), (canvasMapper.MapY(tall - dimVec[ii]))));
                dimLineSegment = new LineSegment2D(new Point2D((canvasMapper.MapX(wide) + margin), canvasMapper.MapY(tall)),
                    new Point2D((canvasMapper.MapX(wide) + margin), canvasMapper.MapY(0)));
                feetString = new List<string>();
                for (var ii = 0; ii < numOfHoles; ii++)
                    feetString.Add(dimVec2[ii].FeetToString(Units.USCustomary));


                feetWidth = new List<double>();
                for (var ii = 0; ii < feetString.Count(); ii++)
                    feetWidth.Add(
                        Dimension.MeasureString(feetString[ii], fontSize, fontFamily,
                            fontStyle, fontWeight, fontStretch).Width);

                FilterDimensions(ref dimPt, ref feetWidth, ref feetString);
                // The same negative offsets as the top hole string are used here, on the right
                // side of the panel.
                Dimension.CreateDimensions(out lineHandle, out leaderHandle,
                    dimPt, dimLineSegment, feetWidth, -1.0, -margin*1/3.0, -margin*2.0/3.0, -margin,
                    4.0);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineHandle, leaderHandle, feetWidth, Brushes.Black,
                    0.5, fontSize,
                    fontFamily, fontStyle, fontWeight, fontStretch, 0, feetString);
            }
        }
    }
}
