/*
 * Draws a compression member's elevation and its loads as WPF shapes on the given canvas, with the
 * member as a vertical line at the canvas centre. The total segment length sets a scale that maps
 * member positions to canvas heights, and every later drawing uses that scale. The steps run in a
 * fixed order: the base support, the member line, restraints and joints, the "Exterior" caption,
 * concentrated loads, distributed loads, and lateral earth pressure. The concentrated-load labels
 * record their leftmost and rightmost edges in conLastCol and conLastCol2. The distributed and
 * earth-pressure arrows are then placed outside those edges so they do not sit on top of the
 * labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Force;
using static Renledex.Core.Members.CompressionMember;
using Renledex.Core.Project;
using Renledex.Graphics;
using Renledex.Utilities;
using Drawing = Renledex.Graphics.Drawing;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        //===================================================
        // For Compression Layout
        //===================================================
        internal static void DrawLoading(ref Canvas memberCanvas, CompressionProject c)
        {
            // A null project draws nothing and leaves the canvas as it was.
            if (c == null) return;

            // Width and height come from the canvas's set Width and Height, not its rendered size.
            // Every horizontal position below is taken relative to w / 2, the member's centre
            // line.
            var w = memberCanvas.Width;
            var h = memberCanvas.Height;
            var xStart = 25d;
            var xEnd = 45d;
            // The member fills the height between the top margin xStart and the bottom margin
            // xEnd. Locations are scaled onto it by baseHeight / memberLength.
            var baseHeight = h - xStart - xEnd;
            // The member line runs at baseWidth / 2, so the drawing is centred across the full
            // canvas width.
            var baseWidth = w;

            // The base symbol hangs with its top at the member's lower end (xStart + baseHeight)
            // and is centred on the line. The three drawn cases differ only in the first four
            // arguments passed to Drawing.Support.
            switch (c.Member.FoundationConnection)
            {
                case RestraintTypes.Fixed:
                    var bottomSupport = Drawing.Support(6, 6, 0, 1, 8, 2);
                    Canvas.SetLeft(bottomSupport, baseWidth / 2 - bottomSupport.Width / 2);
                    Canvas.SetTop(bottomSupport, xStart + baseHeight);
                    memberCanvas.Children.Add(bottomSupport);
                    break;

                case RestraintTypes.Pinned:
                    var bottomPinned = Drawing.Support(0, 0, 0, 1, 8, 2);
                    Canvas.SetLeft(bottomPinned, baseWidth / 2 - bottomPinned.Width / 2);
                    Canvas.SetTop(bottomPinned, xStart + baseHeight);
                    memberCanvas.Children.Add(bottomPinned);
                    break;

                case RestraintTypes.FixedToGrade:
                    var bottomFixedToGrade = Drawing.Support(6, 6, 2, 3, 8, 2);
                    Canvas.SetLeft(bottomFixedToGrade, baseWidth / 2 - bottomFixedToGrade.Width / 2);
                    Canvas.SetTop(bottomFixedToGrade, xStart + baseHeight);
                    memberCanvas.Children.Add(bottomFixedToGrade);
                    break;
                // PinnedToGrade draws no base symbol here. Its restraint symbol is drawn instead
                // at the lowest restraint, in the restraint loop further down.
                case RestraintTypes.PinnedToGrade:
                    break;
            }

            // Restraint point calculator
            var lstHeight = new List<double>();
            // cumHeight holds the running distance from the member's bottom end, counted in
            // segment length units.
            var cumHeight = 0d;
            double start = 0, end = 0, memberLength = 0;
            // Segments are walked in reverse so heights accumulate from the bottom. start and end
            // bracket the current segment, and memberLength ends as the total length. Zero is
            // skipped and the total is only reached after the last check, so only inner joints are
            // listed.
            foreach (var s in c.Member.StructuralSegments.Reverse())
            {
                // The selected segment is found by comparing it with each entry, so start and end
                // stay 0 if c.Member.Segment is not in the list.
                if (s == c.Member.Segment)
                {
                    start = cumHeight;
                    end = cumHeight + s.Length;
                }
                // Example: segments that read 8 then 12 from the bottom give cumHeight 0
                // (skipped), then 8 (listed), and a total of 20. lstHeight is then [8], a single
                // joint 8 up from the base.
                if (cumHeight != 0)
                    lstHeight.Add(cumHeight);
                cumHeight += s.Length;
            }
            memberLength = cumHeight;

            var potentialRestraint = new List<double>();
            // Restraint locations are read as heights from the bottom. Any location above
            // memberLength is dropped, and one exactly at memberLength is kept.
            foreach (var r in c.Member.Restraints)
            {
                if (r.Location.X <= memberLength)
                    potentialRestraint.Add(r.Location.X);
            }

            // draw distance
            Line tpVertical = new Line();
            // A thin full-length line is always drawn. The thicker overlay below marks only the
            // selected segment on top of it.
            tpVertical.X1 = baseWidth / 2;
            tpVertical.X2 = baseWidth / 2;
            tpVertical.Y1 = xStart;
            tpVertical.Y2 = xStart + baseHeight;
            tpVertical.Stroke = Brushes.Black;
            tpVertical.StrokeThickness = 1;
            memberCanvas.Children.Add(tpVertical);
            // The thick overlay is drawn only when the current segment does not span the whole
            // member. Heights count from the bottom, so y is measured down from xStart. Example:
            // memberLength 20, start 5, end 15 and baseHeight 300 give y from 250 to 100.
            if (start != 0 || end != memberLength)
            {
                tpVertical = new Line();
                tpVertical.X1 = baseWidth / 2;
                tpVertical.X2 = baseWidth / 2;
                tpVertical.Y1 = xStart + (memberLength - start) / memberLength * baseHeight;
                tpVertical.Y2 = xStart + (memberLength - end) / memberLength * baseHeight;
                tpVertical.Stroke = Brushes.Black;
                tpVertical.StrokeThickness = 2;
                memberCanvas.Children.Add(tpVertical);
            }

            // draw rstraints
            double top = 0;
            // top stays 0 when there are no restraints, and the loop that follows then does
            // nothing.
            if (potentialRestraint.Count > 0)
                top = potentialRestraint.Min();

            // Each restraint symbol is turned -90 degrees and its left edge placed on the centre
            // line. The canvas offset is measured from the bottom, starting at the bottom margin
            // xEnd.
            foreach (var r in potentialRestraint)
            {
                // Every restraint equal to the lowest location gets this symbol when the base is
                // PinnedToGrade. All other restraints get the symbol drawn with the FixedToGrade
                // arguments.
                if (r == top && c.Member.FoundationConnection == RestraintTypes.PinnedToGrade)
                {
                    var topSupport = Drawing.Support(6, 6, 0, 1, 8, 2);
                    topSupport.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetLeft(topSupport, baseWidth / 2);
                    // After the rotation the symbol's drawn height equals its Width, so
                    // subtracting Width / 2 centres it on the restraint. Example: xEnd 45, r 10,
                    // memberLength 20 and baseHeight 300 give a bottom offset of 195 - Width / 2.
                    Canvas.SetBottom(topSupport, xEnd + r / memberLength * baseHeight - topSupport.Width / 2);
                    memberCanvas.Children.Add(topSupport);
                }
                else
                {
                    var topPinned = Drawing.Support(6, 6, 2, 3, 8, 2);
                    topPinned.LayoutTransform = new RotateTransform(-90);
                    Canvas.SetLeft(topPinned, baseWidth / 2);
                    Canvas.SetBottom(topPinned, xEnd + r / memberLength * baseHeight - topPinned.Width / 2);
                    memberCanvas.Children.Add(topPinned);
                }
            }

            // Joints are drawn as 4-unit circles with a white fill, so the member line does not
            // show through them. They are placed at each inner joint height using the same
            // bottom-based scale as the restraints.
            foreach (var jointHeight in lstHeight)
            {
                var circleDiameter = 4d;
                Ellipse cir = new Ellipse();
                cir.Width = circleDiameter;
                cir.Height = circleDiameter;
                cir.Stroke = Brushes.Black;
                cir.StrokeThickness = 1;
                cir.Fill = Brushes.White;
                Canvas.SetLeft(cir, baseWidth / 2 - circleDiameter / 2);
                Canvas.SetBottom(cir, xEnd + jointHeight / memberLength * baseHeight - circleDiameter / 2);
                memberCanvas.Children.Add(cir);
            }

            // The caption sits with its right edge 15 left of the centre line and 13 above the
            // canvas bottom. Measure must be called before DesiredSize is read, because the block
            // has not been laid out yet.
            var tBlock = new TextBlock();
            tBlock.Text = "Exterior";
            tBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
            Canvas.SetLeft(tBlock, memberCanvas.Width / 2 - tBlock.DesiredSize.Width - 15);
            Canvas.SetBottom(tBlock, 13);
            memberCanvas.Children.Add(tBlock);

            // conc load
            double conLastCol = double.PositiveInfinity;
            double conLastCol2 = double.NegativeInfinity;
            if (c.Member.ConcLoadEntities != null)
            {
                Dictionary<Rect, string> conProcess = new Dictionary<Rect, string>();
                double conMaxLength = 15;
                double conMinLength = 7.5;
                // The range covers only loads whose MaxMagnitude is nonzero, so a zero load cannot
                // pull the minimum down to 0 and squash the scale.
                double conMaxValue = double.MinValue;
                double conMinValue = double.MaxValue;
                double conPositiveLocation, conPostZone, conNegZone, conRange;

                foreach (var load in c.Member.ConcLoadEntities)
                {
                    if (load.MaxMagnitude() != 0)
                    {
                        conMaxValue = Math.Max(conMaxValue, load.MaxMagnitude().Abs());
                        conMinValue = Math.Min(conMinValue, load.MaxMagnitude().Abs());
                    }
                }

                // Arrows sit on one of three columns: the centre line, 14 to its right, or 14 to
                // its left.
                conPositiveLocation = w / 2;
                conPostZone = w / 2 + 14;
                conNegZone = w / 2 - 14;
                conRange = conMaxValue - conMinValue;

                foreach (var load in c.Member.ConcLoadEntities)
                {
                    double verticalLoad;

                    // draw vertical load
                    verticalLoad = load.MaxVerticalMagnitude();
                    if (verticalLoad != 0)
                    {
                        Point arrowTarget = new Point();
                        Point arrowStart = new Point();
                        // The load location, converted by IN_FT(), is read as a height from the
                        // bottom and turned into a canvas y measured down from xStart, as for the
                        // segment overlay.
                        arrowTarget.Y = xStart + (memberLength - load.Location.IN_FT()) / memberLength * baseHeight;

                        // The sign of eccentricity plus the member CG picks the column: negative
                        // goes to the left column, positive to the right, and exactly zero to the
                        // centre line.
                        double locationCG = load.Eccentricity + c.Member.CalculateCG();
                        if (locationCG < 0)
                        {
                            arrowTarget.X = conNegZone;
                        }
                        else if (locationCG > 0)
                        {
                            arrowTarget.X = conPostZone;
                        }
                        else
                        {
                            arrowTarget.X = conPositiveLocation;
                        }

                        // The length is a linear map from conMinValue–conMaxValue onto 7.5–15.
                        // Example: min 2, max 10 and a load of 6 give 7.5 + 7.5 / 8 × 4 = 11.25.
                        // When the range is 0 the division is not finite, so the next line sets
                        // the full length of 15.
                        double arrowEnd = conMinLength + (conMaxLength - conMinLength) / conRange * (verticalLoad.Abs() - conMinValue);
                        if (conRange == 0) arrowEnd = conMaxLength;
                        arrowStart.X = arrowTarget.X;

                        // A negative load puts the arrow's start point arrowEnd units below the
                        // target; a positive load puts it above.
                        if (verticalLoad < 0)
                        {
                            arrowStart.Y = arrowTarget.Y + arrowEnd;

                        }
                        else
                        {
                            arrowStart.Y = arrowTarget.Y - arrowEnd;
                        }
                        List<Shape> arrowShapes = GetArrow(arrowTarget, arrowStart, 3, Brushes.Black);

                        // The label anchor is a zero-size Rect 4 units outside the arrow, on the
                        // same side as the eccentricity. Rect equality compares values, so loads
                        // that share an anchor are joined into one comma-separated ID string. Only
                        // vertical loads add labels.
                        Rect labelAnchor = new Rect(arrowTarget.X + (locationCG >= 0 ? 4 : -4), arrowTarget.Y, 0, 0);
                        var loadId = load.ID;
                        if (conProcess.ContainsKey(labelAnchor))
                            conProcess[labelAnchor] += "," + loadId;
                        else
                            conProcess.Add(labelAnchor, loadId);

                        foreach (var item in arrowShapes)
                        {
                            memberCanvas.Children.Add(item);
                        }
                    }

                    // draw horizontal load
                    var horizontalLoad = load.MaxHorizontalMagnitude();
                    if (horizontalLoad != 0)
                    {
                        Point arrowTarget = new Point();
                        arrowTarget.Y = xStart + (memberLength - load.Location.IN_FT()) / memberLength * baseHeight;

                        double locationCG = load.Eccentricity + c.Member.CalculateCG();
                        if (locationCG < 0)
                        {
                            arrowTarget.X = conNegZone;
                        }
                        else if (locationCG > 0)
                        {
                            arrowTarget.X = conPostZone;
                        }
                        else
                        {
                            arrowTarget.X = conPositiveLocation;
                        }

                        Point arrowStart = new Point();
                        var arrowEnd = conMinLength + (conMaxLength - conMinLength) / conRange * (horizontalLoad.Abs() - conMinValue);
                        if (conRange == 0) arrowEnd = conMaxLength;
                        arrowStart.Y = arrowTarget.Y;

                        if (horizontalLoad < 0)
                        {
                            arrowStart.X = arrowTarget.X + arrowEnd;
                        }
                        else
                        {
                            arrowStart.X = arrowTarget.X - arrowEnd;
                        }
                        foreach (var item in GetArrow(arrowTarget, arrowStart, 3, Brushes.Black))
                        {
                            memberCanvas.Children.Add(item);
                        }
                    }
                }

                // The merged anchors become text blocks through ConvertToLabels, and AdjustOverlap
                // then rearranges them using the centre x and a value of 10. Each result pairs an
                // anchor Rect with its TextBlock.
                var adjusedConsolidatedConc = AdjustOverlap(ConvertToLabels(conProcess, memberCanvas), conPositiveLocation, 10);
                foreach (var item in adjusedConsolidatedConc)
                {
                    var textBlock = item.Value;
                    textBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    // Labels left of the centre are right-aligned to their anchor so they extend
                    // away from the member. The others start at the anchor.
                    if (item.Key.Left < conPositiveLocation)
                    {
                        Canvas.SetLeft(textBlock, item.Key.Left - textBlock.DesiredSize.Width);
                    }
                    else
                    {
                        Canvas.SetLeft(textBlock, item.Key.Left);
                    }
                    // These record the outer horizontal edges of all labels. The distributed-load
                    // columns are pushed beyond them.
                    conLastCol = conLastCol.Min(Canvas.GetLeft(textBlock));
                    conLastCol2 = conLastCol2.Max(Canvas.GetLeft(textBlock) + textBlock.DesiredSize.Width);
                    // The label is centred vertically on the anchor's y.
                    Canvas.SetTop(textBlock, item.Key.Top - textBlock.DesiredSize.Height / 2);
                    memberCanvas.Children.Add(textBlock);
                }
            }

            // dist load
            double distArrowLength = 2.5;
            double distArrowSpacing = 5;
            // One min/max pair is shared by the distributed loads and the earth pressure, so all
            // their arrows use one length scale. When only one end of a pair is nonzero, the zero
            // end still enters the minimum.
            double distMaxValue = double.MinValue;
            double distMinValue = double.MaxValue;

            // calculate max and min
            if (c.Member.DistLoadEntities != null)
            {
                foreach (var d in c.Member.DistLoadEntities)
                {
                    if (d.StartMagPressure != 0 || d.EndMagPressure != 0)
                    {
                        distMaxValue = Math.Max(distMaxValue, d.StartMagPressure.Abs());
                        distMaxValue = Math.Max(distMaxValue, d.EndMagPressure.Abs());
                        distMinValue = Math.Min(distMinValue, d.StartMagPressure.Abs());
                        distMinValue = Math.Min(distMinValue, d.EndMagPressure.Abs());
                    }
                    if (d.StartMagSuction != 0 || d.EndMagSuction != 0)
                    {
                        distMaxValue = Math.Max(distMaxValue, d.StartMagSuction.Abs());
                        distMaxValue = Math.Max(distMaxValue, d.EndMagSuction.Abs());
                        distMinValue = Math.Min(distMinValue, d.StartMagSuction.Abs());
                        distMinValue = Math.Min(distMinValue, d.EndMagSuction.Abs());
                    }
                }
            }

            // insert lateral earth pressure to the list
            List<DistributedLoad> earthPressureLoads = new List<DistributedLoad>();

            // Exterior earth pressure is only added with a positive grade and a nonzero soil
            // weight or surcharge. Its values are negative. Example: surcharge 100, coefficient
            // 0.5, width 1, soil weight 120 and grade 4 give a start of -50 / 1000 = -0.05 and an
            // end of -(50 + 240) / 1000 = -0.29.
            if (c.Member.ExternalGrade > 0)
            {
                if (c.Member.SoilWeight > 0 || c.Member.ExternalSurcharge > 0)
                {
                    DistributedLoad dl = new DistributedLoad();
                    double lateral;
                    lateral = c.Member.ExternalSurcharge * c.Member.CoeffLateralEarthPressure * c.Member.PanelWidth;
                    dl.EndLoad.Fy = -(lateral + c.Member.SoilWeight * c.Member.ExternalGrade * c.Member.CoeffLateralEarthPressure * c.Member.PanelWidth) / 1000;
                    dl.EndLoad.Location.X = c.Member.ExternalGrade;
                    dl.StartLoad.Fy = -lateral / 1000;
                    distMaxValue = Math.Max(distMaxValue, dl.EndLoad.Fy.Abs());
                    distMinValue = Math.Min(distMinValue, dl.StartLoad.Fy.Abs());
                    earthPressureLoads.Add(dl);
                }
            }
            // The interior case uses the same formula with InternalFF and the internal surcharge,
            // but keeps a positive sign. The sign later picks which side of the member it is drawn
            // on.
            if (c.Member.InternalFF > 0)
            {
                if (c.Member.SoilWeight > 0 || c.Member.InternalSurcharge > 0)
                {
                    DistributedLoad dl = new DistributedLoad();
                    double lateral;
                    lateral = c.Member.InternalSurcharge * c.Member.CoeffLateralEarthPressure * c.Member.PanelWidth;
                    dl.StartLoad.Fy = lateral / 1000;
                    dl.EndLoad.Fy = (lateral + c.Member.SoilWeight * c.Member.InternalFF * c.Member.CoeffLateralEarthPressure * c.Member.PanelWidth) / 1000;
                    dl.EndLoad.Location.X = c.Member.InternalFF;
                    earthPressureLoads.Add(dl);
                    distMaxValue = Math.Max(distMaxValue, dl.EndLoad.Fy.Abs());
                    distMinValue = Math.Min(distMinValue, dl.StartLoad.Fy.Abs());
                }
            }

            // dist load drawing
            if (c.Member.DistLoadEntities != null)
            {
                // Global Cap
                double distTotalArrowSpace = 30;
                // Column 1 lies 10 beyond the greater of the right label edge and centre + 12, and
                // column 2 mirrors it on the left. Example: w 200 and no labels give 122 and 78.
                double distEdge = w / 2;
                double distXposition1 = Math.Max(conLastCol2, distEdge + 12) + 10;
                double distXposition2 = Math.Min(conLastCol, distEdge - 12) - 10;

                foreach (var d in c.Member.DistLoadEntities)
                {
                    // Index 0 of each pair is suction and index 1 is pressure. dpChecker holds the
                    // start values and dnChecker the end values.
                    var dpChecker = new List<double>();
                    var dnChecker = new List<double>();
                    dpChecker.Add(d.StartMagSuction);
                    dpChecker.Add(d.StartMagPressure);
                    dnChecker.Add(d.EndMagSuction);
                    dnChecker.Add(d.EndMagPressure);

                    for (int k = 0; k < 2; k++)
                    {
                        var dp = dpChecker[k];
                        var dn = dnChecker[k];
                        // A component that is zero at both ends is skipped. Suction is negated so
                        // that it reads with the opposite sign to pressure.
                        if (dp == 0 && dn == 0) continue;
                        if (k == 0)
                        {
                            dp *= -1;
                            dn *= -1;
                        }

                        // The factor 12 puts memberLength in the units of the distributed load
                        // locations, the same scaling used for the earth pressure EndLocation.
                        var arrowLocations = GetDistributedLoadArrowLocations(d, distArrowSpacing, baseHeight, memberLength * 12);
                        // The last argument is true only for the pressure component.
                        var arrowLengths = GetDistributedLoadArrowLengths(distTotalArrowSpace, distMaxValue, arrowLocations, d, baseHeight, memberLength * 12, k == 1);

                        // check arrows
                        if (arrowLengths.Count <= 0) continue;

                        var distXposition = distXposition2;
                        // Suction always goes on the right column. Pressure goes there only when
                        // the sum of its end values is negative, and otherwise on the left.
                        if (dp + dn < 0 || k == 0)
                        {
                            distXposition = distXposition1;
                        }

                        // draw arrow
                        Point arrowEdgeTop = new Point(), arrowEdgeBottom = new Point(), arrowTop = new Point(), arrowBottom = new Point();
                        for (int i = 0; i < arrowLocations.Count; i++)
                        {
                            // Arrow locations are canvas distances up from the member's bottom, so
                            // they are subtracted from the bottom's y.
                            var distVerticalLocation = xStart + baseHeight - arrowLocations[i];
                            var distPointArrowStart = new Point(distXposition, distVerticalLocation);
                            var distPointArrowEnd = new Point(distXposition, distVerticalLocation);
                            // Arrows point away from the member: to the right on column 1 and to
                            // the left on column 2.
                            distPointArrowEnd.X = distPointArrowEnd.X + (distXposition == distXposition1 ? 1 : -1) * arrowLengths[i];
                            foreach (var item in GetArrow(distPointArrowStart, distPointArrowEnd, distArrowLength, Brushes.Black))
                            {
                                memberCanvas.Children.Add(item);
                            }

                            // The first arrow's base and tip fill arrowTop and arrowEdgeBottom.
                            // The last arrow's fill arrowBottom and arrowEdgeTop.
                            if (i == 0)
                            {
                                arrowEdgeBottom = distPointArrowEnd;
                                arrowTop = distPointArrowStart;
                            }
                            else if (i == arrowLocations.Count - 1)
                            {
                                arrowEdgeTop = distPointArrowEnd;
                                arrowBottom = distPointArrowStart;
                            }

                        }
                        // The first line joins the arrow bases along the column. The second joins
                        // the arrow tips, which traces the load's profile.
                        Line distLine;
                        distLine = new Line();
                        distLine.Stroke = Brushes.Black;
                        distLine.X1 = arrowTop.X;
                        distLine.Y1 = arrowTop.Y;
                        distLine.X2 = arrowBottom.X;
                        distLine.Y2 = arrowBottom.Y;
                        distLine.StrokeThickness = 0.5;
                        memberCanvas.Children.Add(distLine);

                        distLine = new Line();
                        distLine.Stroke = Brushes.Black;
                        distLine.X1 = arrowEdgeBottom.X;
                        distLine.Y1 = arrowEdgeBottom.Y;
                        distLine.X2 = arrowEdgeTop.X;
                        distLine.Y2 = arrowEdgeTop.Y;
                        distLine.StrokeThickness = 0.5;
                        memberCanvas.Children.Add(distLine);

                        var dimLength = new TextBlock();
                        dimLength.Margin = new Thickness(3);
                        dimLength.Inlines.Add(new Run("W"));
                        // Pressure labels take odd numbers and suction labels even ones, from the
                        // load's list index. Example: index 0 gives W1 for pressure and W2 for
                        // suction, and index 1 gives W3 and W4.
                        int numLetter = 0;
                        if (k == 0)
                        {
                            numLetter = 1;
                        }
                        dimLength.Inlines.Add(new Run((2 * c.Member.DistLoadEntities.IndexOf(d) + 1 + numLetter).ToString()));
                        dimLength.Measure(new Size(1000, 1000));
                        // On the left of the member the label ends at the nearer tip edge. On the
                        // right it starts at the smaller tip x. In both cases it is centred
                        // vertically between the two tip ends.
                        if (arrowEdgeBottom.X < w / 2)
                        {
                            Canvas.SetLeft(dimLength, Math.Min(arrowEdgeTop.X, arrowEdgeBottom.X) - dimLength.DesiredSize.Width);
                        }
                        else
                        {
                            Canvas.SetLeft(dimLength, Math.Min(arrowEdgeTop.X, arrowEdgeBottom.X));
                        }
                        Canvas.SetTop(dimLength, (arrowEdgeTop.Y + arrowEdgeBottom.Y) / 2 - dimLength.DesiredSize.Height / 2);
                        memberCanvas.Children.Add(dimLength);
                    }
                }
            }

            // earth pressure load drawing
            if (earthPressureLoads.Count > 0)
            {
                // Global Cap
                double distTotalArrowSpace = 30;
                double distEdge = w / 2;
                double distXposition1 = Math.Max(conLastCol2, distEdge + 12) + 10;
                double distXposition2 = Math.Min(conLastCol, distEdge - 12) - 10;

                foreach (var d in earthPressureLoads)
                {
                    WindLoadEntity earthPressure = new WindLoadEntity();
                    // Earth pressure is recast as a pressure entity. Its start takes the full
                    // value including the soil term, its end the surcharge-only value, and it
                    // spans 0 to depth * 12. It is always drawn as pressure.
                    earthPressure.StartMagPressure = d.EndLoad.Fy;
                    earthPressure.EndMagPressure = d.StartLoad.Fy;
                    earthPressure.StartLocation = 0;
                    // EndLocation is (memberLength − depth) × 12. Example: memberLength 20 and a
                    // grade of 4 give 192, while the start stays at 0.
                    earthPressure.EndLocation = (memberLength - d.EndLoad.Location.X) * 12;

                    var arrowLocations = GetDistributedLoadArrowLocations(earthPressure, distArrowSpacing, baseHeight, memberLength * 12);
                    // Earth pressure uses the shared distMaxValue, so its arrows are scaled
                    // against the wind-type distributed loads.
                    var arrowLengths = GetDistributedLoadArrowLengths(distTotalArrowSpace, distMaxValue, arrowLocations, earthPressure, baseHeight, memberLength * 12, true);

                    // check arrows
                    if (arrowLengths.Count <= 0) continue;

                    var distXposition = distXposition2;
                    // Interior loads have a positive start and go on the right column. Exterior
                    // loads are negative and go on the left.
                    if (earthPressure.StartMagPressure > 0)
                    {
                        distXposition = distXposition1;
                    }

                    // draw arrow
                    Point arrowEdgeTop = new Point(), arrowEdgeBottom = new Point(), arrowTop = new Point(), arrowBottom = new Point();
                    for (int i = 0; i < arrowLocations.Count; i++)
                    {
                        var distVerticalLocation = xStart + baseHeight - arrowLocations[i];
                        var distPointArrowStart = new Point(distXposition, distVerticalLocation);
                        var distPointArrowEnd = new Point(distXposition, distVerticalLocation);
                        distPointArrowEnd.X = distPointArrowEnd.X + (distXposition == distXposition1 ? 1 : -1) * arrowLengths[i];
                        foreach (var item in GetArrow(distPointArrowStart, distPointArrowEnd, distArrowLength, Brushes.Black))
                        {
                            memberCanvas.Children.Add(item);
                        }

                        if (i == 0)
                        {
                            arrowEdgeBottom = distPointArrowEnd;
                            arrowTop = distPointArrowStart;
                        }
                        else if (i == arrowLocations.Count - 1)
                        {
                            arrowEdgeTop = distPointArrowEnd;
                            arrowBottom = distPointArrowStart;
                        }
                    }

                    Line distLine = new Line();
                    distLine.Stroke = Brushes.Black;
                    distLine.X1 = arrowTop.X;
                    distLine.Y1 = arrowTop.Y;
                    distLine.X2 = arrowBottom.X;
                    distLine.Y2 = arrowBottom.Y;
                    distLine.StrokeThickness = 0.5;
                    memberCanvas.Children.Add(distLine);

                    distLine = new Line();
                    distLine.Stroke = Brushes.Black;
                    distLine.X1 = arrowEdgeBottom.X;
                    distLine.Y1 = arrowEdgeBottom.Y;
                    distLine.X2 = arrowEdgeTop.X;
                    distLine.Y2 = arrowEdgeTop.Y;
                    distLine.StrokeThickness = 0.5;
                    memberCanvas.Children.Add(distLine);

                    var dimLength = new TextBlock();
                    dimLength.Margin = new Thickness(3);
                    // The label is the load's ID string, without the W numbering used for the
                    // distributed loads above.
                    dimLength.Inlines.Add(d.ID);
                    dimLength.Measure(new Size(1000, 1000));
                    if (arrowEdgeBottom.X < w / 2)
                    {
                        Canvas.SetLeft(dimLength, Math.Min(arrowEdgeTop.X, arrowEdgeBottom.X) - dimLength.DesiredSize.Width);
                    }
                    else
                    {
                        Canvas.SetLeft(dimLength, Math.Min(arrowEdgeTop.X, arrowEdgeBottom.X));
                    }
                    Canvas.SetTop(dimLength, (arrowEdgeTop.Y + arrowEdgeBottom.Y) / 2 - dimLength.DesiredSize.Height / 2);
                    memberCanvas.Children.Add(dimLength);
                }
            }
        }

    }
}
