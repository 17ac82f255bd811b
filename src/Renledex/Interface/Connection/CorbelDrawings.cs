/*
 * Draws a corbel and its column as scaled WPF shapes on a Canvas, working in model units that the
 * CanvasMapper turns into pixels. DrawCorbel adds only the concrete outline. DrawSchematic,
 * DrawMembers and DrawNodalZones each clear the canvas, call DrawCorbel, and then add their own
 * layer. That layer is the reinforcement with dimensions and labels, the strut-and-tie vertices
 * and members, or nothing more. Every method builds its own mapper from the same corbel extents
 * and the same 60-pixel margins, so shapes from separate calls line up on one canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core;
using Renledex.Core.Connection;
using Renledex.Graphics.Dimension;
using Renledex.Analysis.Connection;
using Renledex.Core.Geometry;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Interface.Connection
{
    /// <summary>
    /// Holds no state: each call reads the CorbelProject, builds its own mapper and only adds
    /// children to the canvas it is given.
    /// </summary>
    public static class CorbelDrawings
    {
        /// <summary>
        /// Adds six black one-pixel lines for the corbel and column outline and never clears the
        /// canvas, so callers clear it first. Model x is 0 at the corbel's outer face, Length at
        /// the column face and Length + ColumnWidth at the back of the column.
        /// </summary>
        public static void DrawCorbel(ref Canvas printCanvas, CorbelProject c)
        {
            Line lineTemp;
            // Full drawing width from the outer face to the back of the column. For example,
            // Length 10 and ColumnWidth 12 give 22.
            var rightEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Length;
            // Height stacks three parts: a column stub ColumnWidth tall below the corbel, the
            // corbel Height, and 1 unit of column above it. For example, 12 + 18 + 1 = 31, which
            // puts the corbel top at 30.
            var topEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Height + 1;
            // 4 × 15 gives the 60-pixel margins passed to the mapper; DrawSchematic reuses the
            // same factor to offset its dimension lines.
            var canvasMultiplier = 15.0;
            var map = new CanvasMapper(rightEdgeOfDrawing, topEdgeOfDrawing, 4.0 * canvasMultiplier,
                4.0 * canvasMultiplier, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            //Column top above the corbel
            lineTemp = new Line();
            // Depths below the corbel top are placed with SetBottom on topEdgeOfDrawing - 1 -
            // depth. This stub rises 1 unit from the corbel top, which fills the extra 1 counted
            // in topEdgeOfDrawing.
            lineTemp.Y2 = 1 * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.Length));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1));
            printCanvas.Children.Add(lineTemp);

            //Top of corbel
            lineTemp = new Line();
            // A negative X2 draws the line leftward from the column face at x = Length back to the
            // outer face at x = 0.
            lineTemp.X2 = -c.Corbel.Length * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.Length));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1));
            printCanvas.Children.Add(lineTemp);

            //Outer face of corbel
            lineTemp = new Line();
            // The bottom is set at depth TaperedHeight, so the outer face runs from there up to
            // the top of the corbel.
            lineTemp.Y2 = c.Corbel.TaperedHeight * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(0));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - c.Corbel.TaperedHeight));
            printCanvas.Children.Add(lineTemp);

            //Taper
            lineTemp = new Line();
            // The line's box has its bottom at depth Height and its left edge at x = 0, and local
            // y grows downward. The line therefore runs from (0, depth TaperedHeight) to (Length,
            // depth Height). For example, with Length 10, Height 18 and TaperedHeight 10, it falls
            // 8 units over 10.
            lineTemp.Y2 = (c.Corbel.Height - c.Corbel.TaperedHeight) * map.Scale;
            lineTemp.X2 = c.Corbel.Length * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(0));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - c.Corbel.Height));
            printCanvas.Children.Add(lineTemp);

            //Column face below the corbel
            lineTemp = new Line();
            // Runs from the canvas bottom up to the corbel underside, a span that equals
            // ColumnWidth by the way topEdgeOfDrawing is built.
            lineTemp.Y2 = (topEdgeOfDrawing - 1 - c.Corbel.Height) * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.Length));
            Canvas.SetBottom(lineTemp, map.MapY(0));
            printCanvas.Children.Add(lineTemp);

            //Back face of column
            lineTemp = new Line();
            // The back face spans the whole drawing height, from the bottom of the stub to the top
            // of the column above the corbel.
            lineTemp.Y2 = topEdgeOfDrawing * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.ColumnWidth + c.Corbel.Length));
            Canvas.SetBottom(lineTemp, map.MapY(0));
            printCanvas.Children.Add(lineTemp);
        }

        /// <summary>
        /// Shows the concrete outline in black, the tensile bar, support bar and stirrups in blue,
        /// then two dimension chains and leader labels. Stirrup positions come from
        /// c.LocationStirrups. The support-bar geometry comes from line equations built on the
        /// taper slope.
        /// </summary>
        public static void DrawSchematic(ref Canvas printCanvas, CorbelProject c)
        {
            var rightEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Length;
            var topEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Height + 1;
            var canvasMultiplier = 15.0;
            var map = new CanvasMapper(rightEdgeOfDrawing, topEdgeOfDrawing, 4.0 * canvasMultiplier,
                4.0 * canvasMultiplier, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);
            // Clearing after the mapper is built and before DrawCorbel adds the outline leaves
            // only this schematic on the canvas. If the two steps were swapped, the outline would
            // be erased.
            printCanvas.Children.Clear();

            //Draw the box of corbel
            DrawCorbel(ref printCanvas, c);

            //Tensile Reinforcement
            var tRebarCover = c.Corbel.TopCover;
            var tRebarDiameter = c.Corbel.TensileReinforcement.Diameter;
            var tRebarEndOffset = 0.25;
            // Distance from the back of the column to the outer leg of the bar. With ColumnWidth
            // 12, ColumnDepth 9 and diameter 1 it is 2.5. The outer leg then sits at Length + 9.5
            // and the inner leg at Length + 8.5, so the two legs straddle x = Length +
            // ColumnDepth.
            var columnBendRotation = c.Corbel.ColumnWidth - c.Corbel.ColumnDepth - tRebarDiameter / 2;
            // The inner arc uses this radius, and the outer arc uses this radius plus one bar
            // diameter.
            var tBendRadius = c.Corbel.TensileReinforcement.BendDiameter / 2;

            //Stirrups
            var stirrupEdgeOffset = 0.5;
            var stirrupDepth = 0.5;
            // The loop count comes from NumberOfBars truncated to int; a count of zero draws no
            // stirrups and no stirrup arrows.
            var stirrupCount = (int)c.Corbel.Stirrup.NumberOfBars;
            double stirrupSpacing = c.Corbel.Stirrup.BarSpacing;
            double stirrupStart = 0.0;
            // LocationStirrups overwrites both out values, so the BarSpacing read just above is
            // replaced. stirrupStart becomes the base depth of every stirrup.
            c.LocationStirrups(out stirrupStart, out stirrupSpacing);

            //Support bars
            var supportBarWidth = 0.5;
            var supportBarOffset = 0.5;
            var supportBendRadius = 1.0;

            //Top of the tensile reinforcing bar
            var lineTemp = new Line();
            // The top run starts tRebarEndOffset in from the outer face and stops where the outer
            // bend begins. With the numbers above and a bend radius of 2, it ends at x = Length +
            // 6.5.
            lineTemp.X2 = (c.Corbel.Length + c.Corbel.ColumnWidth - tRebarEndOffset - columnBendRotation - tBendRadius - tRebarDiameter) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(tRebarEndOffset));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - tRebarCover));
            printCanvas.Children.Add(lineTemp);

            //Outer leg in the column
            lineTemp = new Line();
            // Both legs rise from the corbel underside (depth Height) to depth cover + radius +
            // diameter, where the arcs meet them. For example, 18 - 2 - 2 - 1 = 13 units long.
            lineTemp.Y2 = (c.Corbel.Height - tRebarCover - tBendRadius - tRebarDiameter) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - c.Corbel.Height));
            printCanvas.Children.Add(lineTemp);

            //Outer bend
            var path = new Path();
            path.Stroke = Brushes.Blue;
            path.StrokeThickness = 1;
            Canvas.SetLeft(path, 0);
            Canvas.SetTop(path, 0);

            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            var arcSegment = new ArcSegment();
            arcSegment.IsLargeArc = false;

            // The outer arc goes from the end of the top run to the top of the outer leg. Its
            // radius, radius + diameter, equals the horizontal gap between the two points (Length
            // + 6.5 to Length + 9.5 is 3 in the example), so the clockwise arc turns the bar down
            // into the column.
            pathFigure.StartPoint = new Point(map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation - tBendRadius - tRebarDiameter), map.MapY(1 + tRebarCover) - 0.5);
            arcSegment.Point = new Point(map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation), map.MapY(1 + tRebarCover + tBendRadius + tRebarDiameter));
            arcSegment.Size = new Size((tBendRadius + tRebarDiameter) * map.Scale, (tBendRadius + tRebarDiameter) * map.Scale);
            arcSegment.SweepDirection = SweepDirection.Clockwise;
            pathFigure.Segments.Add(arcSegment);
            pathGeometry.Figures.Add(pathFigure);
            path.Data = pathGeometry;
            printCanvas.Children.Add(path);

            //Bottom of the tensile reinforcing bar
            lineTemp = new Line();
            lineTemp.X2 = (c.Corbel.Length + c.Corbel.ColumnWidth - tRebarEndOffset - columnBendRotation - tBendRadius - tRebarDiameter) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(tRebarEndOffset));
            // The bottom run has the same length as the top run and sits one bar diameter lower.
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - tRebarCover - tRebarDiameter));
            printCanvas.Children.Add(lineTemp);

            //Inner leg in the column
            lineTemp = new Line();
            lineTemp.Y2 = (c.Corbel.Height - tRebarCover - tBendRadius - tRebarDiameter) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            // The inner leg sits one bar diameter inside the outer leg and has the same length.
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation - tRebarDiameter));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - c.Corbel.Height));
            printCanvas.Children.Add(lineTemp);

            //Inner bend
            path = new Path();
            path.Stroke = Brushes.Blue;
            path.StrokeThickness = 1;
            Canvas.SetLeft(path, 0);
            Canvas.SetTop(path, 0);

            pathGeometry = new PathGeometry();
            pathFigure = new PathFigure();
            arcSegment = new ArcSegment();
            arcSegment.IsLargeArc = false;

            // The inner arc starts at the same x as the outer arc, one diameter deeper, and ends
            // at the top of the inner leg with the smaller radius.
            pathFigure.StartPoint = new Point(map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation - tBendRadius - tRebarDiameter), map.MapY(1 + tRebarCover + tRebarDiameter) - 0.5);
            arcSegment.Point = new Point(map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation - tRebarDiameter), map.MapY(1 + tRebarCover + tBendRadius + tRebarDiameter));
            arcSegment.Size = new Size(tBendRadius * map.Scale, tBendRadius * map.Scale);
            arcSegment.SweepDirection = SweepDirection.Clockwise;
            pathFigure.Segments.Add(arcSegment);
            pathGeometry.Figures.Add(pathFigure);
            path.Data = pathGeometry;
            printCanvas.Children.Add(path);

            //End of the bar at the corbel face
            lineTemp = new Line();
            // Closes the bar outline across its diameter at the end near the outer face.
            lineTemp.Y2 = tRebarDiameter * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(tRebarEndOffset));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - tRebarCover - tRebarDiameter));
            printCanvas.Children.Add(lineTemp);

            //End of the bar in the column
            lineTemp = new Line();
            // Closes the bottom ends of the two legs, spanning from the inner leg to the outer
            // leg.
            lineTemp.X2 = tRebarDiameter * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(c.Corbel.Length + c.Corbel.ColumnWidth - columnBendRotation - tRebarDiameter));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - c.Corbel.Height));
            printCanvas.Children.Add(lineTemp);

            //Support bar
            lineTemp = new Line();
            // The support bar's top run spans x 0.5 to 1.0 at depth 0.5.
            lineTemp.X2 = supportBarWidth * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(supportBarOffset));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - supportBarOffset));
            printCanvas.Children.Add(lineTemp);

            // The taper is written as y = taperSlope·x + taperIntercept with y = -depth. For
            // example, Height 18, TaperedHeight 10 and Length 10 give a slope of -0.8 and an
            // intercept of -10, and x = 10 yields -18, the depth of the corbel underside.
            var taperSlope = (-c.Corbel.TaperedHeight + c.Corbel.Height) / (0 - c.Corbel.Length);
            var taperIntercept = -c.Corbel.TaperedHeight;
            // The x of the shared center of both support-bar arcs: outer leg 0.5 + radius 1 +
            // width 0.5 = 2.
            var bendOffset = supportBarOffset + supportBendRadius + supportBarWidth;
            // In the example, |atan(1 / -0.8)| ≈ 0.896, so bendAngle ≈ (3.14 - 0.896) / 2 ≈ 1.122.
            // Its tangent is ≈ 2.07, which gives bendStartHeight ≈ 10 - 2 / 2.07 ≈ 9.03. That is
            // the depth where both legs end and both arcs begin.
            var bendAngle = (3.14 - Math.Abs(Math.Atan(1 / taperSlope))) / 2;
            var bendStartHeight = c.Corbel.TaperedHeight - bendOffset / Math.Tan(bendAngle);

            lineTemp = new Line();
            // Both vertical legs of the support bar run from depth 0.5 down to bendStartHeight.
            lineTemp.Y2 = (bendStartHeight - supportBarOffset) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(supportBarOffset));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - bendStartHeight));
            printCanvas.Children.Add(lineTemp);

            // The normal to the taper through the arc center (bendOffset, -bendStartHeight). In
            // the example its slope is 1.25 and its intercept is ≈ -9.03 - 2.5 = -11.53.
            var normalSlope = -1 / taperSlope;
            var normalIntercept = -bendStartHeight - normalSlope * bendOffset;
            var barSlope = taperSlope;
            // Moves the taper line inward. A vertical shift of offset / sin(|atan(1/m)|) equals a
            // perpendicular gap of exactly supportBarOffset. In the example, 0.5 / 0.781 ≈ 0.64,
            // giving an intercept of ≈ -9.36.
            var barIntercept = taperIntercept + supportBarOffset / Math.Sin(Math.Abs(Math.Atan(1 / taperSlope)));
            // This intersection of the normal and the bar line is where the outer arc meets the
            // sloped bar. In the example it lies at (1.06, depth 10.2), 1.5 from the center, which
            // equals the outer radius. Abs turns y back into a depth.
            var bendEndX = (barIntercept - normalIntercept) / (normalSlope - barSlope);
            var bendEndY = Math.Abs(normalSlope * bendEndX + normalIntercept);

            //Outer bend of support bar
            path = new Path();
            path.Stroke = Brushes.Blue;
            path.StrokeThickness = 1;
            Canvas.SetLeft(path, 0);
            Canvas.SetTop(path, 0);

            pathGeometry = new PathGeometry();
            pathFigure = new PathFigure();
            arcSegment = new ArcSegment();
            arcSegment.IsLargeArc = false;
            // The outer arc runs from that tangent point up to the bottom of the outer leg, with
            // radius supportBendRadius + supportBarWidth.
            pathFigure.StartPoint = new Point(map.MapX(bendEndX), map.MapY(1 + bendEndY) - 0.5);
            arcSegment.Point = new Point(map.MapX(supportBarOffset), map.MapY(1 + bendStartHeight));
            arcSegment.Size = new Size((supportBendRadius + supportBarWidth) * map.Scale, (supportBendRadius + supportBarWidth) * map.Scale);
            arcSegment.SweepDirection = SweepDirection.Clockwise;
            pathFigure.Segments.Add(arcSegment);
            pathGeometry.Figures.Add(pathFigure);
            path.Data = pathGeometry;
            printCanvas.Children.Add(path);

            // The sloped bar stops at mid-width of the column; columnMidY is the depth of the bar
            // line at that x.
            var columnMidX = c.Corbel.Length + c.Corbel.ColumnWidth / 2;
            var columnMidY = Math.Abs(barSlope * columnMidX + barIntercept);

            lineTemp = new Line();
            lineTemp.X2 = (columnMidX - bendEndX) * map.Scale;
            lineTemp.Y2 = (columnMidY - bendEndY) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(bendEndX));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - columnMidY));
            printCanvas.Children.Add(lineTemp);

            // The end cap has length supportBarWidth, because sin² + cos² = 1.
            var barEndX = columnMidX + supportBarWidth * Math.Sin(Math.Abs(Math.Atan(taperSlope)));
            var barEndY = columnMidY + supportBarWidth * Math.Cos(Math.Abs(Math.Atan(taperSlope)));

            lineTemp = new Line();
            lineTemp.X2 = (barEndX - columnMidX) * map.Scale;
            lineTemp.Y2 = (-barEndY + columnMidY) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(columnMidX));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - columnMidY));
            printCanvas.Children.Add(lineTemp);

            lineTemp = new Line();
            lineTemp.Y2 = (bendStartHeight - supportBarOffset) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            // The inner leg sits one bar width to the right of the outer leg.
            Canvas.SetLeft(lineTemp, map.MapX(supportBarOffset + supportBarWidth));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - bendStartHeight));
            printCanvas.Children.Add(lineTemp);

            // Steps supportBarWidth from the outer tangent point toward the arc center to reach
            // the inner arc's tangent point. In the example this is (1.37, depth 9.81), 1.0 from
            // the center, which equals supportBendRadius.
            var innerBendX = bendEndX + supportBarWidth * Math.Cos(Math.Abs(Math.Atan(1 / barSlope)));
            var innerBendY = bendEndY - supportBarWidth * Math.Sin(Math.Abs(Math.Atan(1 / barSlope)));

            //Inner bend of support bar
            path = new Path();
            path.Stroke = Brushes.Blue;
            path.StrokeThickness = 1;
            Canvas.SetLeft(path, 0);
            Canvas.SetTop(path, 0);

            pathGeometry = new PathGeometry();
            pathFigure = new PathFigure();
            arcSegment = new ArcSegment();
            arcSegment.IsLargeArc = false;
            pathFigure.StartPoint = new Point(map.MapX(innerBendX), map.MapY(1 + innerBendY));
            arcSegment.Point = new Point(map.MapX(supportBarOffset + supportBarWidth), map.MapY(1 + bendStartHeight));
            arcSegment.Size = new Size(supportBendRadius * map.Scale, supportBendRadius * map.Scale);
            arcSegment.SweepDirection = SweepDirection.Clockwise;
            pathFigure.Segments.Add(arcSegment);
            pathGeometry.Figures.Add(pathFigure);
            path.Data = pathGeometry;
            printCanvas.Children.Add(path);
            // WPF fills an open figure as if its chord were closed, so the white fill paints over
            // earlier shapes in that region. Shapes added after this one stay on top.
            path.Fill = Brushes.White;

            // The inner sloped line runs from the inner tangent point to barEndX at barSlope. It
            // is placed with SetTop in the MapY(1 + depth) form.
            lineTemp = new Line();
            lineTemp.X2 = (barEndX - innerBendX) * map.Scale;
            lineTemp.Y2 = -(barSlope * (barEndX - innerBendX)) * map.Scale;
            lineTemp.Stroke = Brushes.Blue;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(innerBendX));
            Canvas.SetTop(lineTemp, map.MapY(1 + innerBendY));
            printCanvas.Children.Add(lineTemp);

            //Stirrups
            for (var i = 0; i < stirrupCount; i++)
            {
                // Depth of the stirrup's lower edge. For example, a start of 3, a spacing of 4 and
                // i = 2 give 3 + 0.25 + 8 = 11.25.
                var stirrupHeight = stirrupStart + stirrupDepth / 2 + i * stirrupSpacing;
                var stirrupOffset = stirrupEdgeOffset;
                // Picks where the stirrup starts in x. At a depth between TaperedHeight and Height
                // it starts where the taper reaches that depth; depth 14 in the example gives (-14
                // + 10) / -0.8 = 5, so the offset is 5.5. Below the corbel it starts at Length +
                // 0.5, and otherwise at 0.5.
                if (stirrupHeight > c.Corbel.TaperedHeight && stirrupHeight < c.Corbel.Height)
                    stirrupOffset += (-stirrupHeight - taperIntercept) / taperSlope;
                else if (stirrupHeight >= c.Corbel.Height)
                    stirrupOffset += c.Corbel.Length;

                // Every stirrup ends 0.5 inside the back of the column.
                var stirrupEnd = c.Corbel.Length + c.Corbel.ColumnWidth - stirrupEdgeOffset;

                lineTemp = new Line();
                lineTemp.X2 = (stirrupEnd - stirrupOffset) * map.Scale;
                lineTemp.Stroke = Brushes.Blue;
                lineTemp.StrokeThickness = 1;
                Canvas.SetLeft(lineTemp, map.MapX(stirrupOffset));
                Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - stirrupHeight));
                printCanvas.Children.Add(lineTemp);

                // The four lines form a rectangle between depths stirrupHeight - stirrupDepth and
                // stirrupHeight. Its left edge uses the offset computed at stirrupHeight only.
                var stirrupBottom = stirrupHeight - stirrupDepth;
                lineTemp = new Line();
                lineTemp.Y2 = stirrupDepth * map.Scale;
                lineTemp.Stroke = Brushes.Blue;
                lineTemp.StrokeThickness = 1;
                Canvas.SetLeft(lineTemp, map.MapX(stirrupEnd));
                Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - stirrupHeight));
                printCanvas.Children.Add(lineTemp);

                lineTemp = new Line();
                lineTemp.X2 = (stirrupEnd - stirrupOffset) * map.Scale;
                lineTemp.Stroke = Brushes.Blue;
                lineTemp.StrokeThickness = 1;
                Canvas.SetLeft(lineTemp, map.MapX(stirrupOffset));
                Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - stirrupBottom));
                printCanvas.Children.Add(lineTemp);

                lineTemp = new Line();
                lineTemp.Y2 = stirrupDepth * map.Scale;
                lineTemp.Stroke = Brushes.Blue;
                lineTemp.StrokeThickness = 1;
                Canvas.SetLeft(lineTemp, map.MapX(stirrupOffset));
                Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - stirrupHeight));
                printCanvas.Children.Add(lineTemp);
            }

            #region Dimensions
            // The same font settings feed both MeasureString and the drawing calls, so the
            // measured widths match the drawn text.
            var tf = new FontFamily("Segoe UI");
            var ts = FontStyles.Normal;
            var tw = FontWeights.Normal;
            var tt = FontStretches.Normal;

            var dimFontSize = 11.0;
            var dimensionPts = new List<Point2D>();
            // Three points give two spans along the top: from the load location to the column
            // face, and from the face to ColumnDepth. The -3 pixel shifts apply to the mapped y.
            dimensionPts.Add(new Point2D(map.MapX(c.Corbel.Length - c.Corbel.LoadLocation), map.MapY(1) - 3));
            dimensionPts.Add(new Point2D(map.MapX(c.Corbel.Length), map.MapY(0) - 3));
            dimensionPts.Add(new Point2D(map.MapX(c.Corbel.Length + c.Corbel.ColumnDepth), map.MapY(1 + tRebarCover) - 3));
            // The reference line for this chain runs at canvas y = canvasMultiplier pixels,
            // between the first and last x.
            var dimensionRefLine = new LineSegment2D(
                    new Point2D(map.MapX(c.Corbel.Length - c.Corbel.LoadLocation), canvasMultiplier),
                    new Point2D(map.MapX(c.Corbel.Length + c.Corbel.ColumnDepth), canvasMultiplier));
            var dimensionText = new List<string>();
            // Each length is divided by 12 before FeetToString. There is one text per span, so the
            // text count is one less than the point count.
            dimensionText.Add(EyeshotUltilies.FeetToString(c.Corbel.LoadLocation / 12.0, Units.USCustomary, true));
            dimensionText.Add(EyeshotUltilies.FeetToString(c.Corbel.ColumnDepth / 12.0, Units.USCustomary, true));
            var dimensionsExtents = new List<double>();

            var count = 0;
            // Measured text widths become the extents that CreateDimensions uses to lay out each
            // label.
            for (; count < dimensionText.Count(); count++)
            {
                //Check and adjust the lengths of the strings
                dimensionsExtents.Add(Dimension.MeasureString(dimensionText[count], dimFontSize, tf, ts, tw, tt).Width);
            }

            List<LineSegment2D> dimensionLines;
            List<LeaderedDim> leaderDimensions;
            // CreateDimensions turns the points, reference line and extents into plain dimension
            // lines and leadered dimensions, and DrawDimensionOnCanvas adds them with their texts.
            Dimension.CreateDimensions(out dimensionLines, out leaderDimensions,
                dimensionPts, dimensionRefLine, dimensionsExtents, -1, canvasMultiplier * 1 / 3, canvasMultiplier * 2 / 3, canvasMultiplier, 4);
            Dimension.DrawDimensionOnCanvas(ref printCanvas, dimensionLines, leaderDimensions, dimensionsExtents,
                Brushes.Black, .5, dimFontSize, tf, ts, tw, tt, 0, dimensionText);

            dimensionPts = new List<Point2D>();
            // The vertical chain at the outer face: top to cover, then cover to Height. The third
            // point sits at the column face.
            dimensionPts.Add(new Point2D(map.MapX(0) - 3, map.MapY(1)));
            dimensionPts.Add(new Point2D(map.MapX(0) - 3, map.MapY(tRebarCover + 1)));
            dimensionPts.Add(new Point2D(map.MapX(c.Corbel.Length) - 3, map.MapY(c.Corbel.Height + 1)));

            // This reference line is vertical, at x = canvasMultiplier + 20 pixels.
            dimensionRefLine = new LineSegment2D(
                    new Point2D(canvasMultiplier + 20, map.MapY(0)),
                    new Point2D(canvasMultiplier + 20, map.MapY(c.Corbel.Height)));
            dimensionText = new List<string>();
            dimensionText.Add(EyeshotUltilies.FeetToString(tRebarCover / 12.0, Units.USCustomary, true));
            dimensionText.Add(EyeshotUltilies.FeetToString((c.Corbel.Height - tRebarCover) / 12.0, Units.USCustomary, true));
            dimensionsExtents = new List<double>();

            count = 0;
            for (; count < dimensionText.Count(); count++)
            {
                //Check and adjust the lengths of the strings
                dimensionsExtents.Add(Dimension.MeasureString(dimensionText[count], dimFontSize, tf, ts, tw, tt).Width);
            }
            // The direction and offset arguments have the opposite signs to the top chain's call.
            Dimension.CreateDimensions(out dimensionLines, out leaderDimensions,
                dimensionPts, dimensionRefLine, dimensionsExtents, 1, -canvasMultiplier * 1 / 3, -canvasMultiplier * 2 / 3, -canvasMultiplier, 4);
            Dimension.DrawDimensionOnCanvas(ref printCanvas, dimensionLines, leaderDimensions, dimensionsExtents,
                Brushes.Black, .5, dimFontSize, tf, ts, tw, tt, 0, dimensionText);

            #endregion

            #region Labels
            Polygon polygon;
            PointCollection areaPoints;
            Point arrowStart;
            Point arrowBaseOne;
            Point arrowBaseTwo;
            TextBlock textblock;
            Size textSize;
            Border border;
            string text;

            //Leader to the tensile reinforcement
            lineTemp = new Line();
            // The leader starts at the inner leg's x, Length + ColumnDepth - d/2, at depth
            // TopCover. leaderY includes the 1-unit top margin, which is why the SetBottom below
            // subtracts it from topEdgeOfDrawing directly.
            var leaderX = c.Corbel.Length + c.Corbel.ColumnDepth - c.Corbel.TensileReinforcement.Diameter / 2;
            var leaderY = 1 + c.Corbel.TopCover;
            var arrowWidth = 6.0;
            var arrowLength = 6.0;
            var leaderRise = 5.0;
            var leaderRun = 2.0;
            lineTemp.Y2 = -leaderRise * map.Scale;
            lineTemp.X2 = leaderRun * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(leaderX));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - leaderY));
            printCanvas.Children.Add(lineTemp);

            polygon = new Polygon();
            // The arrow is turned by atan(2/5) ≈ 0.381 rad. Its base center lands near (2.23,
            // -5.57), back along the leader, so the tip sits on the bar.
            var arrowAngle = Math.Atan(leaderRun / leaderRise);
            areaPoints = new PointCollection();
            arrowStart = new Point(0, 0);
            arrowBaseOne = new Point(-arrowWidth / 2 * Math.Cos(arrowAngle) + arrowLength * Math.Sin(arrowAngle), -arrowWidth / 2 * Math.Sin(arrowAngle) - arrowLength * Math.Cos(arrowAngle));
            arrowBaseTwo = new Point(arrowWidth / 2 * Math.Cos(arrowAngle) + arrowLength * Math.Sin(arrowAngle), arrowWidth / 2 * Math.Sin(arrowAngle) - arrowLength * Math.Cos(arrowAngle));
            areaPoints.Add(arrowStart);
            areaPoints.Add(arrowBaseOne);
            areaPoints.Add(arrowBaseTwo);
            polygon.Points = areaPoints;

            polygon.Fill = Brushes.Black;
            polygon.Stroke = Brushes.Black;
            polygon.StrokeThickness = 1;
            Canvas.SetLeft(polygon, map.MapX(leaderX));
            Canvas.SetBottom(polygon, map.MapY(topEdgeOfDrawing - leaderY));
            printCanvas.Children.Add(polygon);

            text = string.Format("{0} No. {1} bars", c.Corbel.TensileReinforcement.NumberOfBars, c.Corbel.TensileReinforcement.BarSize);
            textblock = new TextBlock();
            textblock.Background = Brushes.White;
            textblock.Text = text;
            textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
            border = new Border();
            // A square border twice the larger text dimension, shifted by half its width, centers
            // the text on the leader's far end at depth TopCover - 5.
            border.Width = 2 * DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            Canvas.SetTop(border, map.MapY(leaderY - leaderRise) - border.Width / 2);
            Canvas.SetLeft(border, map.MapX(leaderX + leaderRun) - border.Width / 2);
            border.Child = textblock;
            printCanvas.Children.Add(border);

            //Stirrup heights, listed from the top down
            var stirrupHeights = new List<double>();
            // Uses the same formula as the drawing loop, so each arrow lands on a drawn stirrup.
            for (var i = 0; i < stirrupCount; i++)
                stirrupHeights.Add(stirrupStart + stirrupDepth / 2 + i * stirrupSpacing);

            // Heights grow with the index, so reversing puts the deepest stirrup at index 0. This
            // is skipped when the spacing is zero or negative. With stirrupCount of zero, the list
            // is empty, and the leader below falls back to the first stirrup depth.
            if (stirrupSpacing > 0)
            {
                var reversedHeights = new List<double>();
                for (var i = 0; i < stirrupCount; i++)
                    reversedHeights.Add(stirrupHeights[stirrupCount - 1 - i]);
                for (var i = 0; i < stirrupCount; i++)
                    stirrupHeights[i] = reversedHeights[i];
            }

            //Leader to the stirrups
            var stirrupLeaderX = c.Corbel.Length + c.Corbel.ColumnDepth - 2;
            // The leader reaches 6 units past stirrupHeights[0] and runs back to the last entry.
            // With no stirrups, its length is zero.
            var stirrupLeaderTop = (stirrupHeights.Count > 0 ? stirrupHeights[0] : stirrupStart + stirrupDepth / 2) + 6;
            lineTemp = new Line();
            lineTemp.Y2 = (stirrupLeaderTop - (stirrupHeights.Count > 0 ? stirrupHeights[stirrupHeights.Count() - 1] : stirrupLeaderTop)) * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            Canvas.SetLeft(lineTemp, map.MapX(stirrupLeaderX));
            Canvas.SetBottom(lineTemp, map.MapY(topEdgeOfDrawing - 1 - stirrupLeaderTop));
            printCanvas.Children.Add(lineTemp);

            for (var i = 0; i < stirrupCount; i++)
            {
                polygon = new Polygon();
                areaPoints = new PointCollection();
                arrowStart = new Point(0, 0);
                // The tip is at (0,0) and the base lies arrowLength lower, so the arrow points up.
                // The bottom is placed arrowLength + 1 pixels below each stirrup's mapped depth.
                arrowBaseOne = new Point(-arrowWidth / 2, arrowLength);
                arrowBaseTwo = new Point(arrowWidth / 2, arrowLength);

                areaPoints.Add(arrowStart);
                areaPoints.Add(arrowBaseOne);
                areaPoints.Add(arrowBaseTwo);
                polygon.Points = areaPoints;

                polygon.Fill = Brushes.Black;
                polygon.Stroke = Brushes.Black;
                polygon.StrokeThickness = 1;

                Canvas.SetLeft(polygon, map.MapX(stirrupLeaderX));
                Canvas.SetBottom(polygon, map.MapY(topEdgeOfDrawing - 1 - stirrupHeights[i]) - arrowLength - 1);

                printCanvas.Children.Add(polygon);
            }

            // The stirrup count and bar size are centered on the leader's end; the word "stirrups"
            // goes one text height lower.
            text = string.Format("{0} No. {1} closed", c.Corbel.Stirrup.NumberOfBars, c.Corbel.Stirrup.BarSize);
            textblock = new TextBlock();
            textblock.Background = Brushes.White;
            textblock.Text = text;
            textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
            border = new Border();
            border.Width = 2 * DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            Canvas.SetBottom(border, map.MapY(topEdgeOfDrawing - 1 - stirrupLeaderTop) - border.Width / 2);
            Canvas.SetLeft(border, map.MapX(stirrupLeaderX) - border.Width / 2);
            border.Child = textblock;
            printCanvas.Children.Add(border);

            text = "stirrups";
            textblock = new TextBlock();
            textblock.Background = Brushes.White;
            textblock.Text = text;
            textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
            border = new Border();
            border.Width = 2 * DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            Canvas.SetBottom(border, map.MapY(topEdgeOfDrawing - 1 - stirrupLeaderTop) - border.Width / 2 - textSize.Height);
            Canvas.SetLeft(border, map.MapX(stirrupLeaderX) - border.Width / 2);
            border.Child = textblock;
            printCanvas.Children.Add(border);

            //Leader to the support bar
            var supportLeaderY = c.Corbel.Height - 1;
            var supportLeaderX = (-supportLeaderY - barIntercept) / barSlope;
            lineTemp = new Line();
            lineTemp.X2 = -5 * map.Scale;
            lineTemp.Y2 = 5 * map.Scale;
            lineTemp.Stroke = Brushes.Black;
            lineTemp.StrokeThickness = 1;
            // Positions are measured from the right with SetRight and MapX(rightEdgeOfDrawing -
            // x). The leader spans 5 units in each direction.
            Canvas.SetRight(lineTemp, map.MapX(rightEdgeOfDrawing - supportLeaderX));
            Canvas.SetTop(lineTemp, map.MapY(1 + supportLeaderY));
            printCanvas.Children.Add(lineTemp);

            polygon = new Polygon();
            // A 45° turn places the arrow's base back along the leader's (-5, 5) direction, so the
            // tip stays on the bar.
            arrowAngle = Math.Atan(1);
            areaPoints = new PointCollection();
            arrowStart = new Point(0, 0);
            arrowBaseOne = new Point(-arrowWidth / 2 * Math.Cos(arrowAngle) - arrowLength * Math.Sin(arrowAngle), -arrowWidth / 2 * Math.Sin(arrowAngle) + arrowLength * Math.Cos(arrowAngle));
            arrowBaseTwo = new Point(arrowWidth / 2 * Math.Cos(arrowAngle) - arrowLength * Math.Sin(arrowAngle), arrowWidth / 2 * Math.Sin(arrowAngle) + arrowLength * Math.Cos(arrowAngle));
            areaPoints.Add(arrowStart);
            areaPoints.Add(arrowBaseOne);
            areaPoints.Add(arrowBaseTwo);
            polygon.Points = areaPoints;

            polygon.Fill = Brushes.Black;
            polygon.Stroke = Brushes.Black;
            polygon.StrokeThickness = 1;
            Canvas.SetRight(polygon, map.MapX(rightEdgeOfDrawing - supportLeaderX));
            Canvas.SetTop(polygon, map.MapY(1 + supportLeaderY));
            printCanvas.Children.Add(polygon);

            text = "stirrup";
            textblock = new TextBlock();
            textblock.Background = Brushes.White;
            textblock.Text = text;
            textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
            border = new Border();
            // These two borders are only as wide as the larger text dimension. The labels sit 5
            // units further along the leader, with the second one a text height lower.
            border.Width = DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            Canvas.SetRight(border, map.MapX(rightEdgeOfDrawing - supportLeaderX + 5) - border.Width / 2);
            Canvas.SetTop(border, map.MapY(1 + supportLeaderY + 5) - border.Width / 2);
            border.Child = textblock;
            printCanvas.Children.Add(border);

            text = "support bars";
            textblock = new TextBlock();
            textblock.Background = Brushes.White;
            textblock.Text = text;
            textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
            border = new Border();
            border.Width = DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            Canvas.SetRight(border, map.MapX(rightEdgeOfDrawing - supportLeaderX + 5) - border.Width / 2);
            Canvas.SetTop(border, map.MapY(1 + supportLeaderY + 5) - border.Width / 2 + textSize.Height);
            border.Child = textblock;
            printCanvas.Children.Add(border);

            #endregion
        }

        /// <summary>
        /// Clears the canvas, then adds the outline, X and Y axes at the corbel's outer top corner,
        /// numbered vertices and dashed members from the strut-and-tie analysis, and the load and
        /// support markers.
        /// </summary>
        public static void DrawMembers(ref Canvas printCanvas, CorbelProject c)
        {
            var tf = new FontFamily("Segoe UI");
            var ts = FontStyles.Normal;
            var tw = FontWeights.Normal;
            var tt = FontStretches.Normal;
            var dimFontSize = 11.0;

            // Casting through object compiles for any static type. At run time it throws
            // InvalidCastException unless Analysis holds a StrutAndTie, so this is a precondition
            // for the whole method.
            var nodalZones = (Analysis.Connection.CorbelAnalysis.StrutAndTie)(object)c.Analysis;
            var rightEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Length;
            var topEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Height + 1;
            var canvasMultiplier = 15.0;
            var map = new CanvasMapper(rightEdgeOfDrawing, topEdgeOfDrawing, 4.0 * canvasMultiplier,
                4.0 * canvasMultiplier, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);
            printCanvas.Children.Clear();
            DrawCorbel(ref printCanvas, c);

            #region Axes

            //X Direction
            var line = new Line();
            // The X axis runs 4 units right from the outer top corner. Its arrowhead lines are
            // placed with SetRight at x = 4.
            line.X2 = 4 * map.Scale;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 2;
            Canvas.SetLeft(line, map.MapX(0));
            Canvas.SetBottom(line, map.MapY(topEdgeOfDrawing - 1));
            printCanvas.Children.Add(line);

            line = new Line();
            line.X2 = 1 * map.Scale;
            line.Y2 = 1 * map.Scale;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 2;
            Canvas.SetRight(line, map.MapX(rightEdgeOfDrawing - 4));
            Canvas.SetBottom(line, map.MapY(topEdgeOfDrawing - 1));
            printCanvas.Children.Add(line);

            line = new Line();
            line.X2 = 1 * map.Scale;
            line.Y2 = -1 * map.Scale;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 2;
            Canvas.SetRight(line, map.MapX(rightEdgeOfDrawing - 4));
            Canvas.SetTop(line, map.MapY(1.9));
            printCanvas.Children.Add(line);

            var tString = "X";
            var textblock = new TextBlock();
            textblock.Text = tString;
            // The bold weight used in the measurement matches the bold weight set on the text, so
            // the border fits it.
            var textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, FontWeights.Bold, tt);
            var border = new Border();
            border.Width = DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            textblock.FontWeight = FontWeights.Bold;
            Canvas.SetLeft(border, map.MapX(4));
            Canvas.SetBottom(border, map.MapY(topEdgeOfDrawing - 1));
            border.Child = textblock;
            printCanvas.Children.Add(border);

            //Y Direction
            line = new Line();
            // The Y axis rises 4 units above the corbel top, and its arrowhead is drawn there.
            line.Y2 = 4 * map.Scale;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 2;
            Canvas.SetLeft(line, map.MapX(0));
            Canvas.SetBottom(line, map.MapY(topEdgeOfDrawing - 1));
            printCanvas.Children.Add(line);

            line = new Line();
            line.X2 = 1 * map.Scale;
            line.Y2 = 1 * map.Scale;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 2;
            Canvas.SetLeft(line, map.MapX(0));
            Canvas.SetTop(line, map.MapY(-3));
            printCanvas.Children.Add(line);

            line = new Line();
            line.X2 = -1 * map.Scale;
            line.Y2 = 1 * map.Scale;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 2;
            Canvas.SetLeft(line, map.MapX(0));
            Canvas.SetTop(line, map.MapY(-3));
            printCanvas.Children.Add(line);

            tString = "Y";
            textblock = new TextBlock();
            textblock.Text = tString;
            textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, FontWeights.Bold, tt);
            border = new Border();
            border.Width = DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
            border.Height = border.Width;
            textblock.Width = textSize.Width;
            textblock.Height = textSize.Height;
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.HorizontalAlignment = HorizontalAlignment.Center;
            textblock.FontSize = dimFontSize;
            textblock.FontWeight = FontWeights.Bold;
            Canvas.SetLeft(border, map.MapX(1));
            Canvas.SetTop(border, map.MapY(-3));
            border.Child = textblock;
            printCanvas.Children.Add(border);

            #endregion

            #region Nodal Zones

            // A vertex's Y is added to the corbel-top level, so analysis coordinates have their
            // origin at the outer top corner with Y pointing up, matching the axes. A vertex at
            // (3, -5) is drawn 3 in from the outer face and 5 below the top.
            var nodeSize = 6.0;
            for (var i = 0; i < nodalZones.Verticies.Count(); i++)
            {
                var addNode = new Ellipse();
                addNode.Width = nodeSize;
                addNode.Height = nodeSize;
                addNode.StrokeThickness = 1;
                addNode.Stroke = Brushes.Blue;
                addNode.Fill = Brushes.Blue;
                Canvas.SetLeft(addNode, map.MapX(nodalZones.Verticies[i].X) - addNode.Width / 2);
                Canvas.SetBottom(addNode, map.MapY(topEdgeOfDrawing - 1 + nodalZones.Verticies[i].Y) - addNode.Height / 2);
                printCanvas.Children.Add(addNode);

                var nodeLabel = new Ellipse();
                nodeLabel.Width = 16;
                nodeLabel.Height = 16;
                nodeLabel.StrokeThickness = 1;
                nodeLabel.Stroke = Brushes.Black;
                // Even-index vertices get their label circle 10 pixels to the left and odd-index
                // vertices 10 pixels to the right. The numbers shown are i + 1.
                if (i % 2 == 0)
                    Canvas.SetLeft(nodeLabel, map.MapX(nodalZones.Verticies[i].X) - nodeLabel.Width / 2 - 10);
                else
                    Canvas.SetLeft(nodeLabel, map.MapX(nodalZones.Verticies[i].X) - nodeLabel.Width / 2 + 10);
                Canvas.SetBottom(nodeLabel, map.MapY(topEdgeOfDrawing - 1 + nodalZones.Verticies[i].Y) - nodeLabel.Height / 2);
                printCanvas.Children.Add(nodeLabel);

                tString = string.Format("{0}", i + 1);
                textblock = new TextBlock();
                textblock.Text = tString;
                textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
                border = new Border();
                border.Width = 2 * DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
                border.Height = border.Width;
                textblock.Width = textSize.Width;
                textblock.Height = textSize.Height;
                textblock.VerticalAlignment = VerticalAlignment.Center;
                textblock.HorizontalAlignment = HorizontalAlignment.Center;
                textblock.FontSize = dimFontSize;

                if (i % 2 == 0)
                    Canvas.SetLeft(border, map.MapX(nodalZones.Verticies[i].X) - nodeLabel.Width / 2 - border.Width / 2 - 2);
                else
                    Canvas.SetLeft(border, map.MapX(nodalZones.Verticies[i].X) + nodeLabel.Width / 2 - border.Width / 2 + 2);
                Canvas.SetBottom(border, map.MapY(topEdgeOfDrawing - 1 + nodalZones.Verticies[i].Y) - nodeLabel.Height / 2 - border.Width / 2 + 7);
                border.Child = textblock;
                printCanvas.Children.Add(border);
            }
            #endregion

            #region Member Locations

            for (var i = 0; i < nodalZones.Members.Count(); i++)
            {
                line = new Line();

                var iEnd = nodalZones.Members[i].iEnd;
                var jEnd = nodalZones.Members[i].jEnd;

                // Each member line starts at jEnd. The Y difference is reversed because canvas y
                // grows downward.
                line.X2 = (iEnd.X - jEnd.X) * map.Scale;
                line.Y2 = (jEnd.Y - iEnd.Y) * map.Scale;
                line.Stroke = Brushes.Blue;
                line.StrokeThickness = 1;
                // The pattern is dashes of 3 and gaps of 2, in units of the stroke thickness.
                line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                Canvas.SetLeft(line, map.MapX(jEnd.X));
                Canvas.SetBottom(line, map.MapY(topEdgeOfDrawing - 1 + jEnd.Y));
                printCanvas.Children.Add(line);

                tString = string.Format("{0}", i + 1);
                textblock = new TextBlock();
                textblock.Text = tString;
                textSize = Dimension.MeasureString(textblock.Text, dimFontSize, tf, ts, tw, tt);
                var member = new Border();
                member.Width = DoubleExtensionMethods.Max(textSize.Width, textSize.Height);
                member.Height = member.Width;
                member.BorderBrush = Brushes.Black;
                member.BorderThickness = new Thickness(1, 1, 1, 1);
                textblock.Width = textSize.Width;
                textblock.Height = textSize.Height;
                textblock.VerticalAlignment = VerticalAlignment.Center;
                textblock.HorizontalAlignment = HorizontalAlignment.Center;
                textblock.FontSize = dimFontSize;

                // A 0.01 tolerance treats nearly equal coordinates as equal. xLoc is the left end
                // of a non-vertical member.
                if (Math.Abs(iEnd.X - jEnd.X) > 0.01)
                {
                    var xLoc = iEnd.X;
                    if (jEnd.X < iEnd.X)
                        xLoc = jEnd.X;

                    if (Math.Abs(iEnd.Y - jEnd.Y) > 0.01)
                    {
                        // For a sloped member, the label is placed near the midpoint and shifted
                        // by a quarter or three quarters of its width depending on the slope's
                        // sign.
                        var angle = (jEnd.Y - iEnd.Y) / (jEnd.X - iEnd.X);

                        if (angle < 0)
                        {
                            Canvas.SetLeft(member, map.MapX(xLoc + Math.Abs(iEnd.X - jEnd.X) / 2) - member.Width / 4 + 2);
                            Canvas.SetBottom(member, map.MapY(topEdgeOfDrawing - 1 + iEnd.Y - Math.Abs(iEnd.Y - jEnd.Y) / 2) - member.Width / 4 + 2);
                        }
                        else
                        {
                            Canvas.SetLeft(member, map.MapX(xLoc + Math.Abs(iEnd.X - jEnd.X) / 2) - 3 * member.Width / 4 - 2);
                            Canvas.SetBottom(member, map.MapY(topEdgeOfDrawing - 1 + iEnd.Y - Math.Abs(iEnd.Y - jEnd.Y) / 2) - member.Width / 4 + 2);
                        }
                        // 360/2/π converts radians to degrees, and the slope is negated because
                        // canvas y points down. A slope of 1 gives a rotation of -45° about the
                        // label's center.
                        var rotatetrans = new RotateTransform((360.0 / 2 / Math.PI) * Math.Atan(-angle));
                        rotatetrans.CenterX = member.Width / 2;
                        rotatetrans.CenterY = member.Width / 2;
                        member.RenderTransform = rotatetrans;
                    }
                    else
                    {
                        // A horizontal member's label is centered over its midpoint, with its
                        // bottom on the member.
                        Canvas.SetLeft(member, map.MapX(xLoc + Math.Abs(iEnd.X - jEnd.X) / 2) - member.Width / 2);
                        Canvas.SetBottom(member, map.MapY(topEdgeOfDrawing - 1 + iEnd.Y));
                    }
                }
                else
                {
                    // A vertical member's label has its left edge on the member's x and sits half
                    // the vertical span below iEnd.
                    Canvas.SetLeft(member, map.MapX(iEnd.X));
                    if (Math.Abs(iEnd.Y - jEnd.Y) > 0.01)
                        Canvas.SetBottom(member, map.MapY(topEdgeOfDrawing - 1 + iEnd.Y - Math.Abs(iEnd.Y - jEnd.Y) / 2) - member.Width / 2);
                    else
                        Canvas.SetBottom(member, map.MapY(topEdgeOfDrawing - 1 + iEnd.Y) - member.Width / 2);
                }

                member.Child = textblock;
                printCanvas.Children.Add(member);
            }
            #endregion

            #region Load Arrow

            var polygon = new Polygon();
            var areaPoints = new PointCollection();
            var arrowStart = new Point(0, 0);
            var arrowBaseOne = new Point(-5, 10);
            var arrowBaseTwo = new Point(5, 10);
            areaPoints.Add(arrowStart);
            areaPoints.Add(arrowBaseOne);
            areaPoints.Add(arrowBaseTwo);
            polygon.Points = areaPoints;

            polygon.Fill = Brushes.Black;
            polygon.Stroke = Brushes.Black;
            polygon.StrokeThickness = 1;

            // The load arrow points up at the last vertex, 13 pixels below it. It is positioned
            // only when there is more than one vertex and is added either way.
            if (nodalZones.Verticies.Count > 1)
            {
                Canvas.SetLeft(polygon, map.MapX(nodalZones.Verticies[nodalZones.Verticies.Count() - 1].X));
                Canvas.SetBottom(polygon, map.MapY(topEdgeOfDrawing - 1 + nodalZones.Verticies[nodalZones.Verticies.Count() - 1].Y) - 13);
            }

            printCanvas.Children.Add(polygon);
            #endregion

            #region Support Arrow
            var ellipse = new Ellipse();
            ellipse.Width = 10;
            ellipse.Height = 10;
            ellipse.StrokeThickness = 1;
            ellipse.Stroke = Brushes.Black;
            ellipse.Fill = Brushes.Black;
            if (nodalZones.Verticies.Count > 0)
            {
                // The support marker, a 10-pixel black circle, is centered on the second-to-last
                // vertex and also drops 13 pixels.
                Canvas.SetLeft(ellipse, map.MapX(nodalZones.Verticies[nodalZones.Verticies.Count() - 2].X) - 5);
                Canvas.SetBottom(ellipse, map.MapY(topEdgeOfDrawing - 1 + nodalZones.Verticies[nodalZones.Verticies.Count() - 2].Y) - 13);
            }

            printCanvas.Children.Add(ellipse);
            #endregion
        }

        /// <summary>
        /// The cast to StrutAndTie runs before anything is cleared, so a non-matching Analysis
        /// throws with the canvas untouched. Otherwise the method leaves the canvas holding just
        /// the corbel outline.
        /// </summary>
        public static void DrawNodalZones(ref Canvas printCanvas, CorbelProject c)
        {
            var nodalZones = (Analysis.Connection.CorbelAnalysis.StrutAndTie)(object)c.Analysis;
            var rightEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Length;
            var topEdgeOfDrawing = c.Corbel.ColumnWidth + c.Corbel.Height + 1;
            var canvasMultiplier = 15.0;
            var map = new CanvasMapper(rightEdgeOfDrawing, topEdgeOfDrawing, 4.0 * canvasMultiplier,
            4.0 * canvasMultiplier, printCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);
            printCanvas.Children.Clear();
            DrawCorbel(ref printCanvas, c);
        }
    }
}
