/*
 * Draws schematic views of a compression project's member onto a WPF Canvas. Each view has a
 * horizontal line for the member and vertical arrows at chosen points along it. Below the member
 * sits a band of distributed-load arrows built from each section's area times its material unit
 * weight. Both methods follow the same path: scale positions from member length to the canvas
 * width less two 10-unit margins, build one DistributedLoad per section from BuildSections, and
 * find the magnitude range. Each load is then turned into a WindLoadEntity so
 * GetDistributedLoadArrowLocations and GetDistributedLoadArrowLengths can place and size its
 * arrows. Calls only append to the canvas's Children, so the canvas Width and Height must be set
 * first, and a second call on the same canvas draws everything again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.PdfViewer;
using Renledex.Core.Force;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Utilities;

//This partial class will contain all the methods responsible for visualizing a CompressionProject

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// These methods generate Visuals of the compression project for preview and pdf formatting.
    /// </summary>
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Draws the dunnage view: the member line, one arrow per dunnage point, then the load band
        /// beneath. Nothing is drawn when c is null; c.Member must be set and its Height nonzero,
        /// because every position is divided by it.
        /// </summary>
        public static void DrawDunnageLocs(ref Canvas memberCanvas, CompressionProject c)
        {
            if (c != null)
            {
                // The member runs from offset to x - framingOffset at half the canvas height, so
                // the usable drawing length is x - 20.
                double x = memberCanvas.Width;
                double y = memberCanvas.Height;
                double offset = 10;
                double framingOffset = 10;
                //  create horizontal line inside canvas to represent member
                Line memberLine = new Line();
                memberLine.X1 = offset;
                memberLine.X2 = x - framingOffset;
                memberLine.Y1 = y / 2;
                memberLine.Y2 = y / 2;
                memberLine.Stroke = Brushes.Black;
                memberLine.StrokeThickness = 1;
                memberCanvas.Children.Add(memberLine);
                //  draw dunnage locations as arrows from below to line
                if (c.Member.DunnagePoints != null)
                {
                    foreach (var p in c.Member.DunnagePoints)
                    {
                        Point initialPt = new Point();
                        Point finalPt = new Point();
                        // p.Value / 12 / Height is the point's fraction of the member length,
                        // scaled to the usable width; e.g. Height 40, Value 240, canvas width 520
                        // gives 240/12/40 = 0.5 and X = 10 + 0.5 * 500 = 260.
                        initialPt.X = offset + (p.Value / 12.0 / c.Member.Height) * (x - offset - framingOffset);
                        // Canvas Y grows downward, so this segment spans from 35 to 5 units above
                        // the member line, leaving a 5-unit gap; finalPt is passed to GetArrow as
                        // its first point.
                        initialPt.Y = y / 2 - 5;
                        finalPt.X = initialPt.X;
                        finalPt.Y = initialPt.Y - 30;
                        // GetArrow yields several shapes per arrow, and each one is added to the
                        // canvas on its own.
                        foreach (var s in GetArrow(finalPt, initialPt, 6, Brushes.Black))
                        {
                            memberCanvas.Children.Add(s);
                        }
                    }
                }

                double arrowLength = 5;
                double framingInterval = 10;
                List<DistributedLoad> framingWindList = new List<DistributedLoad>();
                // basic camber load vector
                var camberSecs =
                    CompressionMember.CompressionMemberMethods.BuildSections(c.Member, c.Member.TopInForm);
                // Each section becomes one DistributedLoad whose Fy at either end is minus that
                // end's Area times its material UnitWeight, so a section whose ends differ gives a
                // linearly varying load.
                foreach (var s in camberSecs)
                {
                    var camberLoad = new DistributedLoad();
                    camberLoad.StartLoad.Location = s.Start;
                    camberLoad.StartLoad.Fy = -s.iEnd.Area * s.iEnd.Material.UnitWeight;
                    camberLoad.EndLoad.Location = s.End;
                    camberLoad.EndLoad.Fy = -s.jEnd.Area * s.jEnd.Material.UnitWeight;
                    framingWindList.Add(camberLoad);
                }

                if (framingWindList != null)
                {
                    double maxArrowSpace = 30;
                    double arrowHeadDimension = 15;
                    // Only loads with a nonzero end take part; afterwards minFramingMag holds the
                    // largest Abs of their Fy values and maxFramingMag the smallest, and they are
                    // passed in that order below. If every Fy is zero they stay at double.MinValue
                    // and double.MaxValue.
                    double minFramingMag = double.MinValue;
                    double maxFramingMag = double.MaxValue;
                    foreach (DistributedLoad d in framingWindList)
                    {
                        if ((d.StartLoad.Fy != 0) || (d.EndLoad.Fy != 0))
                        {
                            minFramingMag = Math.Max(minFramingMag, d.StartLoad.Fy.Abs());
                            minFramingMag = Math.Max(minFramingMag, d.EndLoad.Fy.Abs());
                            maxFramingMag = Math.Min(maxFramingMag, d.StartLoad.Fy.Abs());
                            maxFramingMag = Math.Min(maxFramingMag, d.EndLoad.Fy.Abs());
                        }
                    }
                    // The arrow bases sit 40 units below the member line: 10 units of gap plus
                    // maxArrowSpace of 30, so arrows of up to 30 units grow upward without
                    // reaching the member.
                    double framingTopY = y / 2 + 10 + maxArrowSpace;
                    foreach (var windStr in framingWindList)
                    {
                        double initX;
                        Point initPt, finalPt1;
                        List<double> arrowLocs;
                        List<double> arrowLens;
                        WindLoadEntity framingArrowEnt = new WindLoadEntity();
                        framingArrowEnt.StartMagPressure = windStr.StartLoad.Fy;
                        framingArrowEnt.EndMagPressure = windStr.EndLoad.Fy;
                        // Start.X and End.X are scaled by the member length Height * 12; the end
                        // is measured back from the far end, e.g. Height 40 (length 480), Start.X
                        // 0.25 and End.X 0.5 give StartLocation 120 and EndLocation 240.
                        framingArrowEnt.StartLocation = windStr.StartLoad.Location.X * c.Member.Height*12.0;
                        framingArrowEnt.EndLocation = ((1 - windStr.EndLoad.Location.X) * c.Member.Height * 12.0);
                        // The locations come back as canvas offsets from the left margin, since
                        // offset is added to each one below.
                        arrowLocs = GetDistributedLoadArrowLocations(framingArrowEnt, framingInterval, x - offset - framingOffset,
                            c.Member.Height * 12.0);
                        // The lengths are read by the same index as arrowLocs, so this list must
                        // hold at least as many entries as arrowLocs.
                        arrowLens = GetDistributedLoadArrowLengths(maxArrowSpace, arrowHeadDimension, minFramingMag,
                            maxFramingMag, arrowLocs, framingArrowEnt, x - offset - framingOffset, c.Member.Height * 12.0, true);
                        // A section that yields no arrow lengths draws neither arrows nor outline
                        // lines.
                        if (arrowLens.Count > 0)
                        {
                            Point firstTip = new Point();
                            Point lastTip = new Point();
                            Point firstBase = new Point();
                            Point lastBase = new Point();
                            for (int k = 0; k < arrowLocs.Count; k++)
                            {
                                // Every arrow has its base on framingTopY and its tip raised by
                                // its own length, so larger magnitudes give taller arrows.
                                initX = offset + arrowLocs[k];
                                initPt = new Point(initX, framingTopY);
                                finalPt1 = new Point(initX, framingTopY);
                                // length of distribution arrow
                                finalPt1.Y = finalPt1.Y - arrowLens[k];
                                foreach (var s in GetArrow(initPt, finalPt1, arrowLength, Brushes.Black))
                                {
                                    memberCanvas.Children.Add(s);
                                }
                                // The first and last base and tip points are kept to draw the two
                                // outline lines after the loop.
                                if (k == 0)
                                {
                                    firstTip = finalPt1;
                                    firstBase = initPt;
                                }
                                else if (k == arrowLocs.Count - 1)
                                {
                                    lastTip = finalPt1;
                                    lastBase = initPt;
                                }
                            }
                            //  create horizontal line along the base of the distribution arrows
                            Line lineLow = new Line();
                            // This base line joins the first and last arrow bases along
                            // framingTopY.
                            lineLow.StrokeThickness = 0.5;
                            lineLow.Stroke = Brushes.Black;
                            lineLow.X1 = firstBase.X;
                            lineLow.X2 = lastBase.X;
                            lineLow.Y1 = firstBase.Y;
                            lineLow.Y2 = lastBase.Y;
                            memberCanvas.Children.Add(lineLow);
                            //  create line on top of distribution arrows
                            Line lineUp = new Line();
                            // This top line joins the first and last tips, closing the outline of
                            // the section's load diagram as a straight edge.
                            lineUp.StrokeThickness = 0.5;
                            lineUp.Stroke = Brushes.Black;
                            lineUp.X1 = firstTip.X;
                            lineUp.X2 = lastTip.X;
                            lineUp.Y1 = firstTip.Y;
                            lineUp.Y2 = lastTip.Y;
                            memberCanvas.Children.Add(lineUp);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Draws the erection view: the member line, an arrow at each selected lift point, an
        /// optional arrow at the member's right end for the edge lifter, then the same load band as
        /// the dunnage view. Nothing is drawn when c is null, and c.Member.Height must be nonzero.
        /// </summary>
        public static void DrawErectionLocs(ref Canvas memberCanvas, CompressionProject c)
        {
            if (c != null)
            {
                // The margins match the dunnage view, so both views place the same point at the
                // same X.
                double x = memberCanvas.Width;
                double y = memberCanvas.Height;
                double offset = 10;
                double nailingOffset = 10;
                //  create horizontal line inside canvas to represent member
                Line memberLine = new Line();
                memberLine.X1 = offset;
                memberLine.X2 = x - nailingOffset;
                memberLine.Y1 = y / 2;
                memberLine.Y2 = y / 2;
                memberLine.Stroke = Brushes.Black;
                memberLine.StrokeThickness = 1;
                memberCanvas.Children.Add(memberLine);
                //  draw lift locations as arrows from below to line
                if (c.Member.LiftPoints != null)
                {
                    foreach (var p in c.Member.LiftPoints)
                    {
                        // Only lift points with Selected set get an arrow; the rest are skipped.
                        if (p.Selected)
                        {
                            Point initialPt = new Point();
                            Point finalPt = new Point();
                            // The scaling matches the dunnage arrows: the fraction p.Value / 12 /
                            // Height of the usable width, measured from the left margin.
                            initialPt.X = offset + (p.Value / 12.0 / c.Member.Height) * (x - offset - nailingOffset);
                            initialPt.Y = y / 2 - 5;
                            finalPt.X = initialPt.X;
                            finalPt.Y = initialPt.Y - 30;
                            foreach (var s in GetArrow(finalPt, initialPt, 6, Brushes.Black))
                            {
                                memberCanvas.Children.Add(s);
                            }
                        }
                    }
                }
                // When ErectionEdgeLifter is set, an extra arrow marks the member's right end.
                if (c.Member.ErectionEdgeLifter)
                {
                    // write up/down edge lifter arrow
                    var initialPt = new Point();
                    var finalPt = new Point();
                    initialPt.Y = y / 2 - 5;
                    // offset + (x - offset - nailingOffset) reduces to x - 10, the right end of
                    // the member line.
                    initialPt.X = offset + (x - offset - nailingOffset);
                    finalPt.X = initialPt.X;
                    finalPt.Y = initialPt.Y - 30;
                    foreach (var s in GetArrow(finalPt, initialPt, 6, Brushes.Black))
                    {
                        memberCanvas.Children.Add(s);
                    }
                }
                double arrowLength = 5;
                double nailingInterval = 10;
                var nailingWindList = new List<DistributedLoad>();
                // basic camber load vector
                var camberSecs =
                    CompressionMember.CompressionMemberMethods.BuildSections(c.Member, c.Member.TopInForm);
                // The load band is built from the same BuildSections call and formula as the
                // dunnage view, so both drawings show identical load bands.
                foreach (var s in camberSecs)
                {
                    DistributedLoad camberLoad = new DistributedLoad();
                    camberLoad.StartLoad.Location = s.Start;
                    camberLoad.StartLoad.Fy = -s.iEnd.Area * s.iEnd.Material.UnitWeight;
                    camberLoad.EndLoad.Location = s.End;
                    camberLoad.EndLoad.Fy = -s.jEnd.Area * s.jEnd.Material.UnitWeight;
                    nailingWindList.Add(camberLoad);
                }

                if (nailingWindList != null)
                {
                    double maxArrowSpace = 30;
                    double arrowHeadDimension = 15;
                    // As in the dunnage view, minNailingMag ends as the largest Abs of the nonzero
                    // loads' Fy and maxNailingMag as the smallest, keeping their start values when
                    // every Fy is zero.
                    double minNailingMag = double.MinValue;
                    double maxNailingMag = double.MaxValue;
                    foreach (var d in nailingWindList)
                    {
                        if ((d.StartLoad.Fy != 0) || (d.EndLoad.Fy != 0))
                        {
                            minNailingMag = Math.Max(minNailingMag, d.StartLoad.Fy.Abs());
                            minNailingMag = Math.Max(minNailingMag, d.EndLoad.Fy.Abs());
                            maxNailingMag = Math.Min(maxNailingMag, d.StartLoad.Fy.Abs());
                            maxNailingMag = Math.Min(maxNailingMag, d.EndLoad.Fy.Abs());
                        }
                    }
                    // The band's baseline sits 40 units below the member line, giving room for
                    // arrows up to maxArrowSpace tall.
                    double NailingTopY = y / 2 + 10 + maxArrowSpace;
                    foreach (var windStr in nailingWindList)
                    {
                        WindLoadEntity nailingArrowEnt = new WindLoadEntity();
                        nailingArrowEnt.StartMagPressure = windStr.StartLoad.Fy;
                        nailingArrowEnt.EndMagPressure = windStr.EndLoad.Fy;
                        // The integer 12 is promoted to double, so this matches the 12.0 used in
                        // the dunnage view.
                        nailingArrowEnt.StartLocation = windStr.StartLoad.Location.X * c.Member.Height * 12;
                        nailingArrowEnt.EndLocation = ((1 - windStr.EndLoad.Location.X) * c.Member.Height * 12);
                        var arrowLocs = GetDistributedLoadArrowLocations(nailingArrowEnt, nailingInterval,
                            x - offset - nailingOffset, c.Member.Height * 12);
                        var arrowLens = GetDistributedLoadArrowLengths(maxArrowSpace, arrowHeadDimension, minNailingMag, maxNailingMag, arrowLocs,
                            nailingArrowEnt, x - offset - nailingOffset, c.Member.Height * 12, true);
                        // A section with no arrow lengths is skipped without outline lines.
                        if (arrowLens.Count > 0)
                        {
                            var firstTip = new Point();
                            var lastTip = new Point();
                            var firstBase = new Point();
                            var lastBase = new Point();
                            for (int k = 0; k < arrowLocs.Count; k++)
                            {
                                var initX = offset + arrowLocs[k];
                                var initPt = new Point(initX, NailingTopY);
                                var finalPt1 = new Point(initX, NailingTopY);
                                // length of distribution arrow
                                finalPt1.Y = finalPt1.Y - arrowLens[k];
                                foreach (var s in GetArrow(initPt, finalPt1, arrowLength, Brushes.Black))
                                {
                                    memberCanvas.Children.Add(s);
                                }
                                // The first and last base and tip points are recorded to join the
                                // arrows with a base line and a top line.
                                if (k == 0)
                                {
                                    firstTip = finalPt1;
                                    firstBase = initPt;
                                }
                                else if (k == arrowLocs.Count - 1)
                                {
                                    lastTip = finalPt1;
                                    lastBase = initPt;
                                }
                            }
                            //  create horizontal line along the base of the distribution arrows
                            Line lineLow = new Line();
                            // This base line joins the first and last arrow bases along
                            // NailingTopY.
                            lineLow.StrokeThickness = 0.5;
                            lineLow.Stroke = Brushes.Black;
                            lineLow.X1 = firstBase.X;
                            lineLow.X2 = lastBase.X;
                            lineLow.Y1 = firstBase.Y;
                            lineLow.Y2 = lastBase.Y;
                            memberCanvas.Children.Add(lineLow);
                            //  create line on top of distribution arrows
                            Line lineUp = new Line();
                            // This top line joins the first and last tips, outlining the section's
                            // load diagram.
                            lineUp.StrokeThickness = 0.5;
                            lineUp.Stroke = Brushes.Black;
                            lineUp.X1 = firstTip.X;
                            lineUp.X2 = lastTip.X;
                            lineUp.Y1 = firstTip.Y;
                            lineUp.Y2 = lastTip.Y;
                            memberCanvas.Children.Add(lineUp);
                        }
                    }
                }
            }
        }

      }
}
