/*
 * Draws the front view of a compression member on a WPF canvas and surrounds it with four groups
 * of dimension strings: the overall panel width above, the runs between hole, reveal and leg edges
 * below, the end-block split on the left, and the hole and reveal runs on the right. A single
 * CanvasMapper built from PanelWidth and Height turns member coordinates into canvas points for
 * every group, so all four line up with each other. Every group runs the same chain: build
 * reference points and a dimension line, format one string per gap with FeetToString, measure each
 * string's width, pass the three lists through FilterDimensions, then call CreateDimensions and
 * DrawDimensionOnCanvas. The groups share only the mapper, the canvas and the text settings, so
 * each block can be changed on its own.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Project;
using Renledex.Graphics.Dimension;
using Renledex.Utilities;
using Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Adds the wall and its dimensions to memberCanvas. PanelWidth and Height are used as they
        /// are, while component positions and end blocks are divided by 12 before use so that they
        /// share the scale of those two values.
        /// </summary>
        public static void DrawExtentsFront(ref Canvas memberCanvas, CompressionProject proj)
        {
            // A null project draws nothing at all, not even the wall.
            if (proj == null)
            {
                return;
            }

            double memberLength = proj.Member.PanelWidth;
            double memberHeight = proj.Member.Height;
            // Base spacing in canvas units. Reference points sit 3 units off a member edge, and
            // dimension lines sit one smallDimensionSize off it. The mapper and the wall are given
            // multiples of this value.
            double smallDimensionSize = 10;
            // Every group below uses this one mapper. MapX takes 0..memberLength and MapY takes
            // 0..memberHeight. In this drawing the overall length sits beyond the MapY(0) edge and
            // the component runs sit beyond the MapY(memberHeight) edge.
            CanvasMapper mapper = new CanvasMapper(
            memberLength, memberHeight,
            6 * smallDimensionSize, 6 * smallDimensionSize,
            memberCanvas,
            HorizontalAlignment.Center, VerticalAlignment.Center);

            // The wall is handed to the canvas before any dimension, so the dimension objects are
            // added after it. Its thickness is set here on its own and is not read from the
            // mapper.
            DrawWallFront(ref memberCanvas, proj, new Thickness(3 * smallDimensionSize, 3 * smallDimensionSize, 3 * smallDimensionSize, 3 * smallDimensionSize));



            //Variables for text formatting on the dimension strings
            double textSize = 11;
            // These text settings are used both to measure and to draw every string. Keeping them
            // shared keeps the measured widths in step with the rendered text.
            FontFamily textFont = new FontFamily("Segoe UI");
            FontStyle textStyle = FontStyles.Normal;
            FontWeight textWeight = FontWeights.Normal;
            FontStretch textStretch = FontStretches.Normal;



            //Drawing Length Dimension (Top)
            {
                List<Point2D> pts = new List<Point2D>();
                // Dimension line for the overall length, one smallDimensionSize beyond the MapY(0)
                // edge and spanning the full panel width.
                LineSegment2D ln = new LineSegment2D(
                    new Point2D(mapper.MapX(0), mapper.MapY(0) - smallDimensionSize),
                    new Point2D(mapper.MapX(memberLength), mapper.MapY(0) - smallDimensionSize));
                List<string> dimensionStrings = new List<string>();
                List<double> dimensionSizes = new List<double>();
                List<LineSegment2D> dimensionLines = new List<LineSegment2D>();
                List<LeaderedDim> leaders = new List<LeaderedDim>();


                //Add the overall length dimension
                dimensionStrings.Add(EyeshotUltilies.FeetToString(memberLength, Units.USCustomary, true));
                // Each measured width becomes the matching entry of dimensionSizes, so the strings
                // and sizes always pair up by index.
                dimensionSizes.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(dimensionStrings[0], textSize, textFont, textStyle, textWeight, textStretch).Width);

                // With only two reference points, this group produces a single dimension: the full
                // PanelWidth.
                pts.Add(new Point2D(mapper.MapX(0), mapper.MapY(0) - 3));
                pts.Add(new Point2D(mapper.MapX(memberLength), mapper.MapY(0) - 3));

                // All three lists are passed by ref and may be changed together. Callers build n+1
                // points for n strings and n sizes.
                FilterDimensions(ref pts, ref dimensionSizes, ref dimensionStrings, 1e-08);

                //Create actual dimension objects
                Renledex.Graphics.Dimension.Dimension.CreateDimensions(out dimensionLines, out leaders, pts, ln, dimensionSizes, 1, -smallDimensionSize * 1 / 3, -smallDimensionSize * 2 / 3, -smallDimensionSize, 4E+0);

                //Convert dimensions to canvas objects and draw them
                Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, leaders, dimensionSizes, Brushes.Black, 0.5, textSize, textFont, textStyle, textWeight, textStretch, 0, dimensionStrings);
            }



            //Drawing Length Dimension (individual components)
            {
                //Count number of components to the length dimension
                int ptsSize = 0;

                // The first pass only counts the components that qualify, so the station array can
                // hold two entries for each. A hole needs positive width and height, a reveal also
                // needs positive depth, and a leg needs Valid() to return true. The fill loops
                // below must use identical tests, or they will write past the array.
                for (int j = 0; j < proj.Member.Holes.Count; j++)
                {
                    if (proj.Member.Holes[j].Width > 0 && proj.Member.Holes[j].Height > 0)
                    {
                        ptsSize += 1;
                    }
                }
                for (int j = 0; j < proj.Member.Reveals.Count; j++)
                {
                    if (proj.Member.Reveals[j].Width > 0 && proj.Member.Reveals[j].Height > 0 && proj.Member.Reveals[j].Depth > 0)
                    {
                        ptsSize += 1;
                    }
                }
                for (int j = 0; j < proj.Member.Legs.Count; j++)
                {
                    if (proj.Member.Legs[j].Valid())
                    {
                        ptsSize += 1;
                    }
                }

                if (ptsSize > 0)
                {
                    //create array to hold all dimension points
                    double[] ptsLocsDM = new double[ptsSize * 2];
                    // ptsSize is reused as the write cursor. It ends equal to the number of
                    // stations filled.
                    ptsSize = 0;

                    //To be later converted to render points
                    for (int j = 0; j < proj.Member.Holes.Count; j++)
                    {
                        if (proj.Member.Holes[j].Width > 0 && proj.Member.Holes[j].Height > 0)
                        {
                            // Each component adds its start and end edge, divided by 12. For
                            // example, XLoc 18 and Width 30 give stations 1.5 and 4.
                            ptsLocsDM[ptsSize] = proj.Member.Holes[j].XLoc / 12;
                            ptsSize += 1;
                            ptsLocsDM[ptsSize] = (proj.Member.Holes[j].XLoc + proj.Member.Holes[j].Width) / 12;
                            ptsSize += 1;
                        }
                    }

                    for (int j = 0; j < proj.Member.Reveals.Count; j++)
                    {
                        if (proj.Member.Reveals[j].Width > 0 && proj.Member.Reveals[j].Height > 0 && proj.Member.Reveals[j].Depth > 0)
                        {
                            ptsLocsDM[ptsSize] = proj.Member.Reveals[j].XLoc / 12;
                            ptsSize += 1;
                            ptsLocsDM[ptsSize] = (proj.Member.Reveals[j].XLoc + proj.Member.Reveals[j].Width) / 12;
                            ptsSize += 1;
                        }
                    }

                    for (int j = 0; j < proj.Member.Legs.Count; j++)
                    {
                        if (proj.Member.Legs[j].Valid())
                        {
                            // A leg is centred on Left plus half its InteriorWidth and spans its
                            // ExteriorWidth. For example, Left 24, InteriorWidth 8 and
                            // ExteriorWidth 12 give 2 + 0.333 ∓ 0.5, which is stations of about
                            // 1.833 and 2.833.
                            ptsLocsDM[ptsSize] = proj.Member.Legs[j].Left / 12 + proj.Member.Legs[j].InteriorWidth / 24 - proj.Member.Legs[j].ExteriorWidth / 24;
                            ptsSize += 1;
                            ptsLocsDM[ptsSize] = proj.Member.Legs[j].Left / 12 + proj.Member.Legs[j].InteriorWidth / 24 + proj.Member.Legs[j].ExteriorWidth / 24;
                            ptsSize += 1;
                        }
                    }

                    //Sort through array to get correct list
                    Array.Sort(ptsLocsDM);
                    // One slot is added after sorting, and PanelWidth is written into it, so the
                    // far panel edge closes the last run.
                    Array.Resize(ref ptsLocsDM, ptsSize + 1);
                    ptsLocsDM[ptsSize] = proj.Member.PanelWidth;

                    ptsSize += 1;

                    //Delete duplicate components:
                    for (int j = 0; j < ptsSize - 1; j++)
                    {
                        // Two adjacent equal stations are collapsed by shifting the tail left and
                        // shortening ptsSize. The array keeps its length, and only the first
                        // ptsSize entries count from here on. For example, 1.5, 4, 4, 6 becomes
                        // 1.5, 4, 6. The comparison is exact, so values that differ only by
                        // rounding are both kept.
                        if (ptsLocsDM[j] == ptsLocsDM[j + 1])
                        {
                            for (int k = j + 1; k < ptsSize - 1; k++)
                            {
                                ptsLocsDM[k] = ptsLocsDM[k + 1];
                            }
                            ptsSize -= 1;
                        }
                    }
                    // A station at 0 is dropped because the point list already starts at MapX(0).
                    // Keeping it would produce a zero-length first run.
                    if (ptsLocsDM[0] == 0)
                    {
                        for (int j = 0; j < ptsSize - 1; j++)
                        {
                            ptsLocsDM[j] = ptsLocsDM[j + 1];
                        }
                        ptsSize -= 1;
                    }

                    //Finalize....
                    double[] sizeLocDM = new double[ptsSize];
                    // Run lengths are built here. The first is measured from 0 and each of the
                    // others from the station before it. Stations 1.5, 4 and 6 give runs 1.5, 2.5
                    // and 2.
                    sizeLocDM[0] = ptsLocsDM[0];

                    for (int j = 1; j < ptsSize; j++)
                    {
                        sizeLocDM[j] = ptsLocsDM[j] - ptsLocsDM[j - 1];
                    }

                    List<Point2D> pts = new List<Point2D>();
                    // One leading point at x = 0 plus one point per station gives ptsSize+1 points
                    // for ptsSize strings, which is one string per gap.
                    pts.Add(new Point2D(mapper.MapX(0), mapper.MapY(memberHeight) + 3));//Top start
                    for (int j = 0; j < ptsSize; j++)
                    {
                        pts.Add(new Point2D(mapper.MapX(ptsLocsDM[j]), mapper.MapY(memberHeight) + 3));//Draw holes
                    }

                    // Dimension line one smallDimensionSize beyond the MapY(memberHeight) edge, on
                    // the side opposite the overall length.
                    LineSegment2D ln = new LineSegment2D(
                            new Point2D(mapper.MapX(0), mapper.MapY(memberHeight) + smallDimensionSize),
                            new Point2D(mapper.MapX(memberLength), mapper.MapY(memberHeight) + smallDimensionSize));

                    List<string> dimensionStrings = new List<string>();
                    for (int j = 0; j < ptsSize; j++)
                    {
                        //Create dimension strings
                        dimensionStrings.Add(EyeshotUltilies.FeetToString(sizeLocDM[j], Units.USCustomary, true));
                    }

                    //Create the dimension size
                    List<double> dimensionSizes = new List<double>();
                    for (int j = 0; j < dimensionStrings.Count; j++)
                    {
                        dimensionSizes.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(dimensionStrings[j], textSize, textFont, textStyle, textWeight, textStretch).Width);
                    }

                    FilterDimensions(ref pts, ref dimensionSizes, ref dimensionStrings, 1e-08);

                    //Create actual dimension objects
                    List<LineSegment2D> dimensionLines = new List<LineSegment2D>();
                    List<LeaderedDim> dimensionLeader = new List<LeaderedDim>();

                    // The sixth argument is -1 here, whereas the overall-length group passes 1.
                    // The three offsets and the final 4 are the same in both groups.
                    Renledex.Graphics.Dimension.Dimension.CreateDimensions(out dimensionLines, out dimensionLeader, pts, ln, dimensionSizes, -1, -smallDimensionSize * 1 / 3, -smallDimensionSize * 2 / 3, -smallDimensionSize, 4E+0);

                    //Convert dimensions to canvas objects and draw them
                    Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, dimensionLeader, dimensionSizes, Brushes.Black, 0.5, textSize, textFont, textStyle, textWeight, textStretch, 0, dimensionStrings);
                }
            }



            //Drawing end BLock distance
            {
                List<Point2D> pts = new List<Point2D>();

                // Points run from the memberHeight side down to 0, and segmentHeights below is
                // filled in the same order. The conditions here and there must stay identical to
                // keep one string per gap.
                pts.Add(new Point2D(mapper.MapX(0) - 3, mapper.MapY(memberHeight)));

                // End blocks are dimensioned only when NoOfWythes is above 1. With a single wythe
                // the points are just the two ends, and one overall height is shown.
                if (proj.Member.BottomEndBlock > 0 && proj.Member.NoOfWythes > 1)
                {
                    // BottomEndBlock is measured in from the memberHeight edge and TopEndBlock in
                    // from the 0 edge, both divided by 12.
                    pts.Add(new Point2D(mapper.MapX(0) - 3, mapper.MapY(memberHeight - proj.Member.BottomEndBlock / 12)));
                }
                if (proj.Member.TopEndBlock > 0 && proj.Member.NoOfWythes > 1)
                {
                    pts.Add(new Point2D(mapper.MapX(0) - 3, mapper.MapY(proj.Member.TopEndBlock / 12)));
                }
                pts.Add(new Point2D(mapper.MapX(0) - 3, mapper.MapY(0)));

                LineSegment2D ln = new LineSegment2D(
                    new Point2D(mapper.MapX(0) - smallDimensionSize, mapper.MapY(memberHeight)),
                    new Point2D(mapper.MapX(0) - smallDimensionSize, mapper.MapY(0)));
                List<string> dimensionStrings = new List<string>();
                List<double> dimensionSizes;
                //Loop through points to create dimensions
                {
                    // Three slots cover the most gaps this group can have: the bottom block, the
                    // middle and the top block.
                    double[] segmentHeights = new double[3];
                    int size = 0;
                    if (proj.Member.BottomEndBlock > 0 && proj.Member.NoOfWythes > 1)
                    {
                        segmentHeights[0] = proj.Member.BottomEndBlock / 12;
                        size += 1;

                        if (proj.Member.TopEndBlock > 0)
                        {
                            // The middle run is whatever height remains. For example, height 10
                            // with BottomEndBlock 16 and TopEndBlock 8 gives 1.333, 8 and 0.667,
                            // matching the points at 10, 8.667, 0.667 and 0.
                            segmentHeights[1] = memberHeight - proj.Member.TopEndBlock / 12 - proj.Member.BottomEndBlock / 12;
                            size += 1;

                            segmentHeights[2] = proj.Member.TopEndBlock / 12;
                            size += 1;
                        }
                        else
                        {
                            segmentHeights[1] = memberHeight - proj.Member.BottomEndBlock / 12;
                            size += 1;
                        }
                    }
                    else if (proj.Member.TopEndBlock > 0 && proj.Member.NoOfWythes > 1)
                    {
                        // With only a top block, the strings still run from the memberHeight side.
                        // The remainder therefore comes first and the block comes last, matching
                        // the points at memberHeight, TopEndBlock/12 and 0.
                        segmentHeights[0] = memberHeight - proj.Member.TopEndBlock / 12;
                        size += 1;

                        segmentHeights[1] = proj.Member.TopEndBlock / 12;
                        size += 1;

                    }
                    else
                    {
                        // With no end blocks or a single wythe, one dimension covers the full
                        // height.
                        segmentHeights[0] = memberHeight;
                        size += 1;
                    }

                    for (int j = 0; j < size; j++)
                    {
                        dimensionStrings.Add(EyeshotUltilies.FeetToString(segmentHeights[j], Units.USCustomary, true));
                    }
                }

                //Create the dimension size
                dimensionSizes = new List<double>();
                for (int j = 0; j < dimensionStrings.Count; j++)
                {
                    dimensionSizes.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(dimensionStrings[j], textSize, textFont, textStyle, textWeight, textStretch).Width);
                }

                FilterDimensions(ref pts, ref dimensionSizes, ref dimensionStrings, 1e-08);

                //Create actual dimension objects
                List<LineSegment2D> dimensionLines = new List<LineSegment2D>();
                List<LeaderedDim> dimensionLeader = new List<LeaderedDim>();

                // The offsets are positive here, while the other three groups pass negative ones.
                Renledex.Graphics.Dimension.Dimension.CreateDimensions(out dimensionLines, out dimensionLeader, pts, ln, dimensionSizes, -1, smallDimensionSize * 1 / 3, smallDimensionSize * 2 / 3, smallDimensionSize, 4E+0);

                //Convert dimensions to canvas objects and draw them
                Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, dimensionLeader, dimensionSizes, Brushes.Black, 0.5, textSize, textFont, textStyle, textWeight, textStretch, -90, dimensionStrings);
            }



            //Vertical Dimensions....
            {
                //Count all components
                int ptsSize = 0;

                // Legs are not counted here, so this side lists only hole and reveal edges. The
                // fill loops below must repeat these exact tests.
                for (int j = 0; j < proj.Member.Holes.Count; j++)
                {
                    if (proj.Member.Holes[j].Width > 0 && proj.Member.Holes[j].Height > 0)
                    {
                        ptsSize += 1;
                    }
                }

                for (int j = 0; j < proj.Member.Reveals.Count; j++)
                {
                    if (proj.Member.Reveals[j].Width > 0 && proj.Member.Reveals[j].Height > 0 && proj.Member.Reveals[j].Depth > 0)
                    {
                        ptsSize += 1;
                    }
                }

                if (ptsSize > 0)
                {
                    //create array to hold all dimension points
                    double[] ptsLocsDM = new double[ptsSize * 2];


                    //To be later converted to render points
                    ptsSize = 0;
                    for (int j = 0; j < proj.Member.Holes.Count; j++)
                    {
                        if (proj.Member.Holes[j].Width > 0 && proj.Member.Holes[j].Height > 0)
                        {
                            // YLoc is read as a distance from the memberHeight edge, because each
                            // point below is placed at memberHeight minus its station.
                            ptsLocsDM[ptsSize] = proj.Member.Holes[j].YLoc / 12;
                            ptsSize += 1;
                            ptsLocsDM[ptsSize] = (proj.Member.Holes[j].YLoc + proj.Member.Holes[j].Height) / 12;
                            ptsSize += 1;
                        }
                    }

                    for (int j = 0; j < proj.Member.Reveals.Count; j++)
                    {
                        if (proj.Member.Reveals[j].Width > 0 && proj.Member.Reveals[j].Height > 0 && proj.Member.Reveals[j].Depth > 0)
                        {
                            ptsLocsDM[ptsSize] = proj.Member.Reveals[j].YLoc / 12;
                            ptsSize += 1;
                            ptsLocsDM[ptsSize] = (proj.Member.Reveals[j].YLoc + proj.Member.Reveals[j].Height) / 12;
                            ptsSize += 1;
                        }
                    }

                    //Sort through Dimensions List

                    Array.Sort(ptsLocsDM);
                    Array.Resize(ref ptsLocsDM, ptsSize + 1);
                    // memberHeight closes the last run, as PanelWidth does for the horizontal
                    // components.
                    ptsLocsDM[ptsSize] = memberHeight;
                    ptsSize += 1;

                    //Finalize....
                    //Delete duplicate components:
                    for (int j = 0; j < ptsSize - 1; j++)
                    {
                        // Same in-place collapse of adjacent equal stations as in the horizontal
                        // group, with the same exact comparison.
                        if (ptsLocsDM[j] == ptsLocsDM[j + 1])
                        {
                            for (int k = j + 1; k < ptsSize - 1; k++)
                            {
                                ptsLocsDM[k] = ptsLocsDM[k + 1];
                            }
                            ptsSize -= 1;
                        }
                    }
                    // A station at 0 is dropped because the first point below already sits at the
                    // memberHeight edge, which is distance 0.
                    if (ptsLocsDM[0] == 0)
                    {
                        for (int j = 0; j < ptsSize - 1; j++)
                        {
                            ptsLocsDM[j] = ptsLocsDM[j + 1];
                        }
                        ptsSize -= 1;
                    }

                    double[] sizeLocDM = new double[ptsSize];
                    // For example, height 10 and one hole with YLoc 24 and Height 36 give stations
                    // 2, 5 and 10 and runs 2, 3 and 5. These are drawn at mapper y values 10, 8, 5
                    // and 0.
                    sizeLocDM[0] = ptsLocsDM[0];

                    for (int j = 1; j < ptsSize; j++)
                    {
                        sizeLocDM[j] = ptsLocsDM[j] - ptsLocsDM[j - 1];
                    }

                    List<Point2D> pts = new List<Point2D>();
                    // Points sit 3 units to the right of the MapX(memberLength) edge. They start
                    // at the memberHeight edge and step toward 0, one per station.
                    pts.Add(new Point2D(mapper.MapX(memberLength) + 3, mapper.MapY(memberHeight)));//Top start
                    for (int j = 0; j < ptsSize; j++)
                    {
                        pts.Add(new Point2D(mapper.MapX(memberLength) + 3, mapper.MapY(memberHeight - ptsLocsDM[j])));//Draw holes
                    }



                    // Dimension line one smallDimensionSize outside the MapX(memberLength) edge,
                    // covering the full height.
                    LineSegment2D ln = new LineSegment2D(
                            new Point2D(mapper.MapX(memberLength) + smallDimensionSize, mapper.MapY(memberHeight)),
                            new Point2D(mapper.MapX(memberLength) + smallDimensionSize, mapper.MapY(0)));

                    List<string> dimensionStrings = new List<string>();
                    for (int j = 0; j < ptsSize; j++)
                    {
                        //Create dimension strings
                        dimensionStrings.Add(EyeshotUltilies.FeetToString(sizeLocDM[j], Units.USCustomary, true));
                    }


                    //Create the dimension size
                    List<double> dimensionSizes = new List<double>();
                    for (int j = 0; j < dimensionStrings.Count; j++)
                    {
                        dimensionSizes.Add(Renledex.Graphics.Dimension.Dimension.MeasureString(dimensionStrings[j], textSize, textFont, textStyle, textWeight, textStretch).Width);
                    }

                    // As in the other groups, points, sizes and strings are filtered together
                    // before any dimension is built from them.
                    FilterDimensions(ref pts, ref dimensionSizes, ref dimensionStrings, 1e-08);

                    //Create actual dimension objects
                    List<LineSegment2D> dimensionLines = new List<LineSegment2D>();
                    List<LeaderedDim> dimensionLeader = new List<LeaderedDim>();

                    Renledex.Graphics.Dimension.Dimension.CreateDimensions(out dimensionLines, out dimensionLeader, pts, ln, dimensionSizes, -1, -smallDimensionSize * 1 / 3, -smallDimensionSize * 2 / 3, -smallDimensionSize, 4E+0);

                    //Convert dimensions to canvas objects and draw them
                    Renledex.Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, dimensionLines, dimensionLeader, dimensionSizes, Brushes.Black, 0.5, textSize, textFont, textStyle, textWeight, textStretch, -90, dimensionStrings);
                }
            }
        }
    }
}
