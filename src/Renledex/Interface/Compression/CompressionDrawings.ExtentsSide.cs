/*
 * Draws the dimension strings for a panel's side view onto a WPF canvas. One string runs along the
 * mapped y=0 line and combines the wythe layer thicknesses with the distinct leg depths. A second
 * string runs along the mapped member height and splits the panel thickness at each reveal, and a
 * rotated "Exterior" label is added last. Lengths are divided by 12, formatted with FeetToString
 * and placed through one CanvasMapper sized to the panel thickness plus the deepest exterior and
 * interior legs. TopInForm chooses the layout: for Exterior the legs follow the wythes beyond the
 * panel thickness, otherwise the legs come first and the wythes are shifted right by the total leg
 * depth. Each string is built as a point list plus a parallel text list, whose measured widths are
 * filtered and passed to CreateDimensions and DrawDimensionOnCanvas.
 */
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Graphics.Dimension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Renledex.Utilities;
using CallaDor;
using Renledex.Core.Members;
using Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {   
        /// <summary>
        /// Function that draws the extents on the panel side view
        /// </summary>
        public static void DrawExtentsSide(ref Canvas memberCanvas, Core.Project.CompressionProject c)
        {
            #region Variables
            // width is the horizontal model extent handed to the mapper and depth the vertical
            // one. tick (10) is the base spacing from which the mapper padding and all dimension
            // offsets are derived.
            double width, depth, tick;
            CanvasMapper mapper;
            List<Point2D> extentPoints;
            List<string> extentTexts;
            double fontSize;
            FontFamily fontFamily;
            FontStyle fontStyle;
            FontWeight fontWeight;
            FontStretch fontStretch;
            TextBlock text;

            int noVertExtent;
            int noWythes;
            //Painting
            List<LineSegment2D> extentLines = null;
            // Outputs of CreateDimensions: the unsuffixed pair is filled in the Exterior branch,
            // the 2 pair in the other branch and the 3 pair by the reveal string.
            List<LeaderedDim> extentDims = null;
            List<Double> textWidths;

            List<LineSegment2D> extentLines2 = null;
            List<LeaderedDim> extentDims2 = null;

            List<LineSegment2D> extentLines3 = null;
            List<LeaderedDim> extentDims3 = null;
            #endregion
            #region Initialization
            // A null project draws nothing and leaves the canvas as it was.
            if (c == null)
            {
                return;
            }
            
            //Step 0: Declaration of the variables and settings
            width = c.Member.PanelThickness / 12;
            // depth1 holds the deepest valid exterior leg and depth2 the deepest valid interior
            // leg, both divided by 12; invalid legs are ignored. Example: an 8 in panel with
            // exterior legs of 4 and 10 in and an interior leg of 6 in gives width = 8/12 + 10/12
            // + 6/12 = 2.
            double depth2 = 0;
            double depth1 = 0;
            //Computing the total thickness
            for (int i = 0; i < c.Member.Legs.Count(); i++)
            {
                if(c.Member.Legs[i].Valid())
                {
                    if (c.Member.Legs[i].Side == SideLocation.Exterior)
                    {
                        // Set depth based on larger value
                        if (c.Member.Legs[i].Depth / 12 > depth1)
                            depth1 = c.Member.Legs[i].Depth / 12;
                    }
                    if (c.Member.Legs[i].Side == SideLocation.Interior)
                    {
                        // Set depth based on larger value
                        if (c.Member.Legs[i].Depth / 12 > depth2)
                            depth2 = c.Member.Legs[i].Depth / 12;
                    }
                }
            }
            width += depth2 + depth1;

            // Member height is used as is, not divided by 12, both here and in the
            // MapY(c.Member.Height) calls for the reveal string.
            depth = c.Member.Height;
            tick = 10;
            // Padding arguments are 2.5*tick and 6*tick (25 and 60), with the drawing centred;
            // every point below goes through this mapper's MapX/MapY.
            mapper = new CanvasMapper(width, depth, 2.5 * tick, 6 * tick, memberCanvas, System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center);
            extentPoints = new List<Point2D>();
            // The first point of the top string is the model origin, raised 3 units above the
            // mapped y=0 line. Every point on this string shares that y, so the string is
            // horizontal.
            extentPoints.Add(new Point2D(mapper.MapX(0), mapper.MapY(0) - 3));
            extentTexts = new List<string>();
            fontFamily = new FontFamily("Segoe UI");
            fontStyle = FontStyles.Normal;
            fontWeight = FontWeights.Normal;
            fontStretch = FontStretches.Normal;
            fontSize = 11;
            //Count the number of extents that we will need, so this number of lines, if line
            //not valid then not counted
            noWythes = 0;
            // noVertExtent starts as the count of valid legs and sizes yArray2; duplicate removal
            // later shrinks it as a logical length.
            noVertExtent = 0;
            for (int i = 0; i < c.Member.Legs.Count; i++)
            {
                if (c.Member.Legs[i].Valid())
                    noVertExtent++;
            }
            // noWythes is xArray's length: 1 for a single-wythe panel, otherwise one per layer
            // with positive thickness, so a zero-thickness layer gets no boundary point.
            if (c.Member.NoOfWythes == 1)
            {
                noWythes++;
            }
            else
            {
                if (c.Member.InteriorWytheThickness > 0)
                    noWythes++;
                if (c.Member.InsulationThickness > 0)
                    noWythes++;
                if (c.Member.ExteriorWytheThickness > 0)
                    noWythes++;
            }

            double[] xArray = new double[noWythes];

            // index counts the filled xArray entries and ends equal to noWythes in either branch.
            int index = 0;

            // Exterior layout: wythes are measured from x=0 and leg depths are appended beyond the
            // panel thickness.
            if (c.Member.TopInForm == SideLocation.Exterior)
            {
                if ((c.Member.NoOfWythes == 1))
                {
                    xArray[0] = c.Member.PanelThickness / 12;
                    index++;
                }
                else
                {
                    // Do exterior wythe
                    if (c.Member.ExteriorWytheThickness > 0)
                    {
                        // xArray holds cumulative boundaries from x=0 in the order exterior,
                        // insulation, interior. Each layer adds to the previous boundary, or
                        // starts from 0 when earlier layers were skipped. Example: 3, 2 and 4 in
                        // give 0.25, 0.4167 and 0.75.
                        xArray[index] = c.Member.ExteriorWytheThickness / 12;
                        index++;
                    }

                    // insulation        
                    if (c.Member.InsulationThickness > 0)
                    {
                        if (index > 0)
                        {
                            xArray[index] = xArray[index - 1] + c.Member.InsulationThickness / 12;
                        }
                        else
                        {
                            xArray[index] = c.Member.InsulationThickness / 12;
                        }

                        index++;
                    }
                    // Interior Wythe
                    if (c.Member.InteriorWytheThickness > 0)
                    {
                        if (index > 0)
                        {
                            xArray[index] = xArray[index - 1] + c.Member.InteriorWytheThickness / 12;
                        }
                        else
                        {
                            xArray[index] = c.Member.InteriorWytheThickness / 12;
                        }

                        index++;
                    }
                }

                //Draw points along the line
                for (int i = 0; i < index; i++)
                {
                    // Together with the origin point, consecutive points bound each layer.
                    extentPoints.Add(new Point2D(mapper.MapX(xArray[i]), mapper.MapY(0) - 3));
                }

                if ((c.Member.NoOfWythes == 1))
                {
                    extentTexts.Add(EyeshotUltilies.FeetToString(c.Member.PanelThickness / 12, Renledex.Utilities.Enums.Units.USCustomary, true));
                }
                else
                {
                    // Labels are differences of consecutive boundaries, so text i names the
                    // segment between point i and i+1. With the example above this gives 0.25,
                    // 0.1667 and 0.3333.
                    extentTexts.Add(EyeshotUltilies.FeetToString(xArray[0], Renledex.Utilities.Enums.Units.USCustomary, true));

                    for (int i = 1; i < index; i++)
                    {
                        extentTexts.Add(EyeshotUltilies.FeetToString(xArray[i] - xArray[i - 1], Renledex.Utilities.Enums.Units.USCustomary, true));
                    }
                }
                //Now we need to loop through and add a second line
                double upperCase = 0;
                if (noVertExtent > 0)
                {
                    // yArray2 gathers the depths of valid legs in Legs order, and index2 ends at
                    // noVertExtent.
                    double[] yArray2 = new double[noVertExtent];
                    int index2 = 0;
                    foreach (MemberLegs leg in c.Member.Legs)
                    {
                        if (leg.Valid())
                        {
                            yArray2[index2] = leg.Depth;
                            index2++;
                        }
                    }

                    // Sort the array so we can draw it in the correct order
                    Array.Sort(yArray2);

                    //Now we need to do some clean up, lets remove duplicates
                    // First loop which number we will check to see if we need to delete it
                    for (int i = 0; i < noVertExtent - 1; i++)
                    {
                        // Actually check if gap is equal to zero
                        if (yArray2[i] == yArray2[i+1])
                        {
                            // Update the array using this index as a starting point
                            for (int j = i+1; j < noVertExtent-1; j++)
                            {
                                // On an equal neighbour the tail shifts left over the duplicate
                                // and noVertExtent shrinks. The array keeps its size, and entries
                                // past the new length are ignored. Example: 4, 8, 8 becomes 4, 8
                                // with noVertExtent 2.
                                yArray2[j] = yArray2[j + 1];
                            }

                            // Remove one from the noVertExtent
                            noVertExtent--;
                        }
                    }
                    //No we need to make sure yArray2[0] is the smallest, we don't assume it is
                    double[] yArrayNew = new double[noVertExtent];
                    // This yArrayNew stores the gaps between unique depths, deepest gap first, and
                    // ends with the smallest depth. The loop below reads it backwards, so the
                    // running sum steps through the sorted depths from the shallowest. Example:
                    // depths 4 and 10 give {6, 4}.
                    for (int i = 0; i < noVertExtent - 1;i++)
                    {
                        yArrayNew[i] = yArray2[noVertExtent - i - 1] - yArray2[noVertExtent - i - 2];
                    }
                    //Now Add the last one
                    yArrayNew[noVertExtent - 1] = yArray2[0];

                    // We should have the new array of all unique lengths

                    for (int i = noVertExtent - 1; i >= 0; i--)
                    {
                        // upperCase is the running leg depth, so each point sits at panel
                        // thickness plus one unique leg depth. With depths 4 and 10 the points are
                        // at T+4/12 and T+10/12 and the labels are 4/12 and 6/12. After the loop
                        // upperCase equals the deepest leg.
                        upperCase += yArrayNew[i];
                        extentPoints.Add(new Point2D(mapper.MapX(c.Member.PanelThickness / 12 + upperCase / 12), mapper.MapY(0) - 3));
                        extentTexts.Add(EyeshotUltilies.FeetToString(yArrayNew[i] / 12, Renledex.Utilities.Enums.Units.USCustomary, true));
                    }
                }

                //Draw a line out each
                LineSegment2D textline = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(0) - tick)
                , new Point2D(mapper.MapX(upperCase / 12 + c.Member.PanelThickness / 12), mapper.MapY(0) - tick));
                #region Painting
                // The dimension line above runs tick units over y=0, from the origin to the
                // deepest leg's end. Widths are measured in the same font used for drawing, one
                // per text, so the list stays parallel to extentTexts.
                textWidths = new List<double>();
                for (int i = 0; i < extentTexts.Count(); i++)
                {
                    textWidths.Add(Dimension.MeasureString(extentTexts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }

                // Points, widths and texts go in by ref together with a 1e-08 tolerance, so any
                // change keeps the three lists aligned for CreateDimensions.
                FilterDimensions(ref extentPoints, ref textWidths, ref extentTexts, 1e-08);

                // Extension and leader offsets are 1/3, 2/3 and 1 tick from the points; the reveal
                // string passes the same values negated.
                Dimension.CreateDimensions(out extentLines, out extentDims, extentPoints, textline
                    , textWidths, -1, 1.0 / 3 * tick, 2.0 / 3 * tick, tick, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, extentLines, extentDims, textWidths, System.Windows.Media.Brushes.Black, 0.5
                    , fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, extentTexts);
                #endregion
            }
            else
            {


                //Next do the second line
                ///If the wyth count is 1, just draw one line, otherwise we have to draw the individual wythes
                double upperCase = 0;
                // Non-Exterior layout: legs are measured from x=0 first, and the panel face sits
                // at the total leg depth (upperCase) before the wythes.
                if (noVertExtent > 0)
                {
                    double[] yArray2 = new double[noVertExtent];


                    int index2 = 0;
                    foreach (MemberLegs leg in c.Member.Legs)
                    {
                        if (leg.Valid())
                        {
                            yArray2[index2] = leg.Depth;
                            index2++;
                        }
                    }

                                        // Sort the array so we can draw it in the correct order
                    Array.Sort(yArray2);

                    //Now we need to do some clean up, lets remove duplicates
                    // First loop which number we will check to see if we need to delete it
                    for (int i = 0; i < noVertExtent - 1; i++)
                    {
                        // Actually check if gap is equal to zero
                        if (yArray2[i] == yArray2[i + 1])
                        {
                            // Update the array using this index as a starting point
                            for (int j = i + 1; j < noVertExtent - 1; j++)
                            {
                                yArray2[j] = yArray2[j + 1];
                            }

                            // Remove one from the noVertExtent
                            noVertExtent--;
                        }
                    }
                    //No we need to make sure yArray2[0] is the smallest, we don't assume it is
                    double[] yArrayNew = new double[noVertExtent];
                    // Here yArrayNew is ascending (smallest depth, then gaps), so reading it
                    // backwards puts the largest gap at the outer end. Example: depths 4 and 10
                    // give {4, 6}, points at 6/12 and 10/12, labels 6/12 then 4/12. The shallowest
                    // leg is therefore measured back from the panel face at 10/12.
                    yArrayNew[0] = yArray2[0];
                    for (int i = 1; i < noVertExtent; i++)
                    {
                        yArrayNew[i] = yArray2[i] - yArray2[i - 1];
                    }
         
                    for (int i = noVertExtent - 1; i >= 0; i--)
                    {
                        upperCase += yArrayNew[i];
                        extentPoints.Add(new Point2D(mapper.MapX(upperCase / 12), mapper.MapY(0) - 3));
                        extentTexts.Add(EyeshotUltilies.FeetToString(yArrayNew[i] / 12, Renledex.Utilities.Enums.Units.USCustomary, true));
                    }


                }

                // Wythe boundaries are built as in the Exterior branch. They come after the legs
                // because upperCase is needed as their offset.
                if ((c.Member.NoOfWythes == 1))
                {
                    xArray[0] = c.Member.PanelThickness / 12;
   index++;
                }
                else
                {
                    // Do exterior wythe
                    if (c.Member.ExteriorWytheThickness > 0)
                    {
                        xArray[index] = c.Member.ExteriorWytheThickness / 12;
                        index++;
                    }

                    // insulation        
                    if (c.Member.InsulationThickness > 0)
                    {
                        if (index > 0)
                        {
                            xArray[index] = xArray[index - 1] + c.Member.InsulationThickness / 12;
                        }
                        else
                        {
                            xArray[index] = c.Member.InsulationThickness / 12;
                        }

                        index++;
                    }
                    // Interior Wythe
                    if (c.Member.InteriorWytheThickness > 0)
                    {
                        if (index > 0)
                        {
                            xArray[index] = xArray[index - 1] + c.Member.InteriorWytheThickness / 12;
                        }
                        else
                        {
                            xArray[index] = c.Member.InteriorWytheThickness / 12;
                        }

                        index++;
                    }
                }

                //Draw points along the line
                for (int i = 0; i < index; i++)
                {
                    // Boundaries are shifted by upperCase/12 to start at the panel face. With no
                    // valid legs upperCase is 0, and the string matches the Exterior layout.
                    extentPoints.Add(new Point2D(mapper.MapX(upperCase / 12 + xArray[i]), mapper.MapY(0) - 3));
                }

                if ((c.Member.NoOfWythes == 1))
                {
                    extentTexts.Add(EyeshotUltilies.FeetToString(c.Member.PanelThickness / 12, Renledex.Utilities.Enums.Units.USCustomary, true));
                }
                else
                {
                    extentTexts.Add(EyeshotUltilies.FeetToString(xArray[0], Renledex.Utilities.Enums.Units.USCustomary, true));

                    for (int i = 1; i < index; i++)
                    {
                        extentTexts.Add(EyeshotUltilies.FeetToString(xArray[i] - xArray[i - 1], Renledex.Utilities.Enums.Units.USCustomary, true));
                    }
                }

                //Draw a line out each
                LineSegment2D textline2 = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(0) - tick)
                , new Point2D(mapper.MapX(upperCase / 12 + c.Member.PanelThickness / 12), mapper.MapY(0) - tick));
                
                #region Painting
                //Add on the Second Dim lines
                textWidths = new List<double>();
                // textline2 spans the same range as textline in the Exterior branch: from the
                // origin to the panel thickness plus the deepest leg.
                for (int i = 0; i < extentTexts.Count(); i++)
                {
                    textWidths.Add(Dimension.MeasureString(extentTexts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }

                FilterDimensions(ref extentPoints, ref textWidths, ref extentTexts, 1e-08);
                Dimension.CreateDimensions(out extentLines2, out extentDims2, extentPoints, textline2
                    , textWidths, -1, 1.0 / 3 * tick, 2.0 / 3 * tick, tick, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, extentLines2, extentDims2, textWidths, System.Windows.Media.Brushes.Black, 0.5
                    , fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, extentTexts);
                #endregion
            }

            //Now also add any reviels that we have
            int noOfReviels = 0;
            // Only reveals with positive width, height and depth are counted. This first pass only
            // sizes xArray3.
            for (int i = 0; i < c.Member.Reveals.Count;i++)
                if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                    noOfReviels++;

            if (noOfReviels > 0)
            {
                double[] xArray3 = new double[noOfReviels];
                // The counter is reset and reused as the fill index, so it ends equal to the array
                // length.
                noOfReviels = 0;
                for (int i = 0; i < c.Member.Reveals.Count; i++)
                    if (c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Depth > 0)
                    {
                        if (c.Member.Reveals[i].Face == SideLocation.Exterior)
                        {
                            // Exterior reveals are measured inward from the exterior face at
                            // 0. Interior ones are measured inward from the interior face at
                            // the panel thickness.
                            xArray3[noOfReviels] = c.Member.Reveals[i].Depth / 12;
                        }
                        else
                        {
                            // Example: an 8 in panel with a 2 in interior reveal gives a boundary
                            // at 6/12 = 0.5.
                            xArray3[noOfReviels] = c.Member.PanelThickness / 12 - c.Member.Reveals[i].Depth / 12;
                        }
                        noOfReviels++;
                    }

                Array.Sort(xArray3);
                // After sorting, the panel thickness is appended as the final boundary, so the
                // string closes at the panel's far face.
                Array.Resize(ref xArray3, noOfReviels + 1);
                xArray3[noOfReviels] = c.Member.PanelThickness / 12;
                noOfReviels++;
                //Remove Duplicates                    
                for (int i = 0; i < noOfReviels - 1; i++)
                {
                    // Actually check if gap is equal to zero
                    if (xArray3[i] == xArray3[i + 1])
                    {
                        // Update the array using this index as a starting point
                        for (int j = i + 1; j < noOfReviels - 1; j++)
                        {
                            // The same shift-left removal as for legs. Example: an exterior reveal
                            // as deep as the panel equals the appended thickness and is dropped.
                            xArray3[j] = xArray3[j + 1];
                        }

                        // Remove one from the noOfReviels
                        noOfReviels--;
                    }
                }

                //Check to see if the fist item is zero
                if (xArray3[0] == 0)
                {
                    // A boundary at 0 would coincide with the origin point added below, so it is
                    // shifted out; an interior reveal as deep as the panel produces one.
                    for (int i = 0; i < noOfReviels - 1; i++)
                    {
                        xArray3[i] = xArray3[i + 1];
                    }

                    noOfReviels = noOfReviels - 1;
                }

                double[] xArray4 = new double[noOfReviels];
                // xArray4 turns boundaries into segment lengths: the first measured from 0, the
                // rest as differences. Example: boundaries 0.25, 0.5, 0.6667 give 0.25, 0.25,
                // 0.1667.
                xArray4[0] = xArray3[0];
                for (int i = 1; i < noOfReviels; i++)
                {
                    xArray4[i] = xArray3[i] - xArray3[i - 1];
                }
                extentPoints = new List<Point2D>();
                // The reveal string sits at the mapped member height instead of y=0, 3 units lower
                // on the canvas, and again starts at the origin.
                extentPoints.Add(new Point2D(mapper.MapX(0), mapper.MapY(c.Member.Height) + 3));
                for (int i = 0; i < noOfReviels; i++)
                {
                    extentPoints.Add(new Point2D(mapper.MapX(xArray3[i]), mapper.MapY(c.Member.Height) + 3));
                }

                // The dimension line spans only 0 to panel thickness, tick units below the mapped
                // height. Leg depths are not included in this span.
                LineSegment2D textline3 = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(c.Member.Height) + tick)
                , new Point2D(mapper.MapX(c.Member.PanelThickness / 12), mapper.MapY(c.Member.Height) + tick));

                extentTexts = new List<string>();
                for (int i = 0; i < noOfReviels; i++)
                {
                    extentTexts.Add(EyeshotUltilies.FeetToString(xArray4[i], Renledex.Utilities.Enums.Units.USCustomary, true));
                }

                #region Painting
                //Add on the Second Dim lines
                List<Double> textWidths3 = new List<double>();
                for (int i = 0; i < extentTexts.Count(); i++)
                {
                    textWidths3.Add(Dimension.MeasureString(extentTexts[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }

                FilterDimensions(ref extentPoints, ref textWidths3, ref extentTexts, 1e-08);

                // The offsets are the top string's values negated, so this string's extension
                // lines and text go the other way from its points.
                Dimension.CreateDimensions(out extentLines3, out extentDims3, extentPoints, textline3
                    , textWidths3, -1, -1.0 / 3 * tick, -2.0 / 3 * tick, -tick, 4);
                Dimension.DrawDimensionOnCanvas(ref memberCanvas, extentLines3, extentDims3, textWidths3, System.Windows.Media.Brushes.Black, 0.5
                    , fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, extentTexts);
                #endregion
            }
                //Now we should draw the descriptors
                Thickness  _elevationPadding = new Thickness(2.5 * tick / 2, 6 * tick / 2, 2.5 * tick / 2, 6 * tick / 2);

                // _elevationPadding is half the mapper padding (12.5 left and right, 30 top and
                // bottom). midX is the canvas centre minus half of width minus 30, but never less
                // than the left padding.
                double midX;
                if (memberCanvas.Width / 2 - width / 2 - 30 < _elevationPadding.Left)
                midX = _elevationPadding.Left ;
                else
midX = memberCanvas.Width / 2 - width / 2 - 30;
            DrawWallSide(ref memberCanvas, c, true, false, memberCanvas.Width, _elevationPadding);

            // midY is the middle of the padded height, measured from the bottom to match
            // Canvas.SetBottom. Example: a 400-high canvas gives (400 - 60) / 2 + 30 = 200.
            double midY = (memberCanvas.Height - _elevationPadding.Top - _elevationPadding.Bottom) / 2 + _elevationPadding.Bottom;

            text = new TextBlock();
            text.Text = "Exterior";
            // Rotated -90 degrees so it reads bottom to top. Measuring with unbounded size fills
            // DesiredSize, which includes the LayoutTransform, so its Width is the rotated label's
            // narrow side.
            text.LayoutTransform = new RotateTransform(-90);
            text.Measure(new System.Windows.Size(double.MaxValue, double.MaxValue));
            // The label's right edge is placed at midX and its centre at midY.
            Canvas.SetLeft(text, midX - text.DesiredSize.Width);
            Canvas.SetBottom(text, midY - text.DesiredSize.Height / 2);
            memberCanvas.Children.Add(text);
            #endregion
        }
    }
}
