/*
 * Plots one or more point series on a WPF Canvas and draws axes, tick marks, tick labels and axis
 * titles around them. Graph drives everything: it builds tick values and their text for each axis,
 * measures that text, and uses the measurements to reserve margins. It then derives a linear
 * mapping from data units to canvas pixels and shares that mapping with DrawData and DrawBoarders.
 * Both drawing steps add shapes to the canvas's Children. Each shape is positioned from the canvas
 * bottom with its Y coordinates negated, so data Y grows upward.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Culvert;
using Renledex.Graphics.Dimension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Rect = Renledex.Core.Geometry.Rect;
using Line = System.Windows.Shapes.Line;

namespace Renledex.Graphics.Graphs
{
    public class CanvasGrapher
    {
        public enum GraphTypes
        {
            Scatter,
            Line
        }

        /// <summary>
        /// Reads the canvas's current ActualWidth/ActualHeight to scale, so the canvas must already
        /// be laid out; at zero size the scales come out zero or negative. The same stringFormat is
        /// used for both axes' tick text.
        /// </summary>
        public static void Graph(ref Canvas canvas, List<List<Point2D>> pts, List<Brush> brushes, GraphTypes graphType, double minX, double maxX, double tickX, string labelX, double interceptX, double minY, double maxY, double tickY, string labelY, double interceptY, FontFamily fontFamily, double fontSize, string stringFormat)
        {
            // GetTicks always returns the intercept first, so these lists are never empty and
            // index 0 always belongs to the intercept.
            var yTicks = GetTicks(minY, maxY, tickY, interceptY);
            var yLabels = GetLabels(yTicks, stringFormat);
            var yLabelSizes = GetLabelSizes(yLabels, fontFamily, fontSize);

            var xTicks = GetTicks(minX, maxX, tickX, interceptX);
            var xLabels = GetLabels(xTicks, stringFormat);
            var xLabelSizes = GetLabelSizes(xLabels, fontFamily, fontSize);

            // Ticks are not sorted, so the plotted range is taken from their extremes rather than
            // from the first and last entries.
            var minXTick = xTicks.Min();
            var maxXTick = xTicks.Max();
            var minYTick = yTicks.Min();
            var maxYTick = yTicks.Max();

            // Index 0 holds the X axis title and index 1 the Y axis title; CalculateSize relies on
            // this order.
            var axisLabels = GetLabelSizes(new List<string> { labelX, labelY }, fontFamily, fontSize);

            double width, height;
            Point2D boxMin;
            List<double> textCover;
            // The plotting box spans the tick extremes, not the raw min/max, because GetTicks can
            // step past the requested range.
            CalculateSize(minYTick, maxYTick, interceptY, yLabelSizes, minXTick, maxXTick, interceptX, xLabelSizes, axisLabels, out width, out height, out boxMin, out textCover);

            double xScale, xTranslation, yScale, yTranslation;
            CalculateScales(canvas, height, width, textCover, out xScale, out xTranslation, out yScale, out yTranslation);
            var scale = new Vector2D(xScale, yScale);
            var translation = new Vector2D(xTranslation, yTranslation);

            // Data is added before the axes and labels, so the axis shapes come later in Children
            // and are drawn over the data lines.
            DrawData(ref canvas, pts, brushes, graphType, boxMin, scale, translation);

            DrawBoarders(ref canvas, boxMin, xTicks, xLabels, interceptX, labelX, yTicks, yLabels, interceptY, labelY, scale, translation, fontFamily, fontSize);
        }

        /// <summary>
        /// Every position here uses the same mapping as DrawData: device = (value - boxMin) * scale
        /// + translation, with Y measured up from the canvas bottom. The X axis is drawn at
        /// interceptY and the Y axis at interceptX.
        /// </summary>
        private static void DrawBoarders(ref Canvas canvas, Point2D boxMin, List<double> xTicks, List<string> xLabels, double interceptX, string labelX, List<double> yTicks, List<string> yLabels, double interceptY, string labelY, Vector2D scale, Vector2D translation, FontFamily fontFamily, double fontSize)
        {
            // Half the length of each tick mark, so every tick is a 4-pixel line centred on its
            // axis.
            var liwidth = 2d;
            //Draw x axis ticks
            foreach(var tick in xTicks)
            {
                var xTick = (tick - boxMin.X) * scale.X + translation.X;
                var yTick = (interceptY - boxMin.Y) * scale.Y + translation.Y;
                var device = new Point2D(xTick, yTick);
                var line = new Line()
                {
                    X1 = device.X,
                    X2 = device.X,
                    Y1 = -device.Y - liwidth,
                    Y2 = -device.Y + liwidth,
                    Stroke = Brushes.Black,
                    StrokeThickness = 1,
                };
                // Anchoring every line at left 0, bottom 0 lets the negated Y coordinates act as
                // heights above the canvas bottom.
                Canvas.SetLeft(line, 0);
                Canvas.SetBottom(line, 0);
                canvas.Children.Add(line);
            }
            //Draw x axis labels
            var label = new TextEntry();
            label.LayoutTransform = new RotateTransform(0);
            label.TextBlock.FontFamily = fontFamily;
            label.TextBlock.FontSize = fontSize;
            label.TextBlock.Text = labelX;
            // The margin is recomputed by AlignmentConverter from the label's measured size and
            // rotation, and it is refreshed whenever any of the three bound values changes after
            // layout.
            var xAxisLabelAlignment = new MultiBinding();
            xAxisLabelAlignment.Converter = new AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Bottom);
            xAxisLabelAlignment.Bindings.Add(new Binding("ActualWidth") { Source = label });
            xAxisLabelAlignment.Bindings.Add(new Binding("ActualHeight") { Source = label });
            xAxisLabelAlignment.Bindings.Add(new Binding("LayoutTransform") { Source = label });
            xAxisLabelAlignment.NotifyOnSourceUpdated = true;
            label.SetBinding(Border.MarginProperty, xAxisLabelAlignment);
            // The X axis title goes at the horizontal middle of the canvas, with its top at the
            // bottom edge.
            Canvas.SetLeft(label, canvas.ActualWidth / 2);
            Canvas.SetTop(label, canvas.ActualHeight);
            canvas.Children.Add(label);

            for (int i = 0; i < xTicks.Count; i++)
            {
                // The intercept tick gets no text. It is the first tick and is added exactly, so
                // it matches here. Ticks reached by repeated stepping may not equal the intercept
                // exactly.
                if (xTicks[i] == interceptX)
                    continue;
                var xLabel = xLabels[i];
                double xTick, yTick;
                xTick = (xTicks[i] - boxMin.X) * scale.X + translation.X;
                yTick = (interceptY - boxMin.Y) * scale.Y + translation.Y;
                label = new TextEntry();
                label.LayoutTransform = new RotateTransform(0);
                label.TextBlock.FontFamily = fontFamily;
                label.TextBlock.FontSize = fontSize;
                label.TextBlock.Text = xLabel;
                var xLabelAlignin = new MultiBinding();
                xLabelAlignin.Converter = new AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Top);
                xLabelAlignin.Bindings.Add(new Binding("ActualWidth") { Source = label });
                xLabelAlignin.Bindings.Add(new Binding("ActualHeight") { Source = label });
                xLabelAlignin.Bindings.Add(new Binding("LayoutTransform") { Source = label });
                xLabelAlignin.NotifyOnSourceUpdated = true;
                label.SetBinding(Border.MarginProperty, xLabelAlignin);
                Canvas.SetLeft(label, xTick);
                // Converts the upward device Y into a Canvas.Top offset.
                Canvas.SetTop(label, canvas.ActualHeight - yTick);
                canvas.Children.Add(label);
            }
            //Draw x axis
            var xMin = xTicks.Min();
            var xMax = xTicks.Max();
            var xAxis = new Line();
            xAxis.X1 = (xMin - boxMin.X) * scale.X + translation.X;
            xAxis.X2 = (xMax - boxMin.X) * scale.X + translation.X;
            // Both ends share one Y, so the line is horizontal at interceptY.
            xAxis.Y1 = -((interceptY - boxMin.Y) * scale.Y + translation.Y);
            xAxis.Y2 = -((interceptY - boxMin.Y) * scale.Y + translation.Y);
            xAxis.Stroke = Brushes.Black;
            xAxis.StrokeThickness = 1;
            Canvas.SetLeft(xAxis, 0);
            Canvas.SetBottom(xAxis, 0);
            canvas.Children.Add(xAxis);
            //Draw y axis ticks
            foreach (var tick in yTicks)
            {
                // All Y ticks share the X position of the Y axis, which is interceptX.
                var xTick = (interceptX - boxMin.X) * scale.X + translation.X;
                var yTick = (tick - boxMin.Y) * scale.Y + translation.Y;
                var device = new Point2D(xTick, yTick);
                var line = new Line()
                {
                    X1 = device.X - liwidth,
                    X2 = device.X + liwidth,
                    Y1 = -device.Y,
                    Y2 = -device.Y,
                    Stroke = Brushes.Black,
                    StrokeThickness = 1,
                };
                Canvas.SetLeft(line, 0);
                Canvas.SetBottom(line, 0);
                canvas.Children.Add(line);
            }
            //Draw y axis labels
            label = new TextEntry();
            // Rotated a quarter turn so the text reads bottom-to-top beside the vertical axis.
            label.LayoutTransform = new RotateTransform(-90);
            label.TextBlock.FontFamily = fontFamily;
            label.TextBlock.FontSize = fontSize;
            label.TextBlock.Text = labelY;
            var yLabelAlignment = new MultiBinding();
            yLabelAlignment.Converter = new AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Top);
            yLabelAlignment.Bindings.Add(new Binding("ActualWidth") { Source = label });
            yLabelAlignment.Bindings.Add(new Binding("ActualHeight") { Source = label });
            yLabelAlignment.Bindings.Add(new Binding("LayoutTransform") { Source = label });
            yLabelAlignment.NotifyOnSourceUpdated = true;
            label.SetBinding(Border.MarginProperty, yLabelAlignment);
            // The Y axis title sits at the left edge, halfway down the canvas.
            Canvas.SetLeft(label, 0);
            Canvas.SetTop(label, canvas.ActualHeight / 2);
            canvas.Children.Add(label);          
            for (int i = 0; i < yTicks.Count; i++)
            {
                // Skipped for the same reason as the X labels, so the origin carries no label on
                // either axis.
                if (yTicks[i] == interceptY)
                    continue;
                var yLabel = yLabels[i];
                double xTick, yTick;
                xTick = (interceptX - boxMin.X) * scale.X + translation.X;
                yTick = (yTicks[i] - boxMin.Y) * scale.Y + translation.Y;
                label = new TextEntry();
                label.LayoutTransform = new RotateTransform(-90);
                label.TextBlock.FontFamily = fontFamily;
                label.TextBlock.FontSize = fontSize;
                label.TextBlock.Text = yLabel;
                var _yLabelAlignment = new MultiBinding();
                _yLabelAlignment.Converter = new AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Bottom);
                _yLabelAlignment.Bindings.Add(new Binding("ActualWidth") { Source = label });
                _yLabelAlignment.Bindings.Add(new Binding("ActualHeight") { Source = label });
                _yLabelAlignment.Bindings.Add(new Binding("LayoutTransform") { Source = label });
                _yLabelAlignment.NotifyOnSourceUpdated = true;
                label.SetBinding(Border.MarginProperty, _yLabelAlignment);
                Canvas.SetLeft(label, xTick);
                Canvas.SetTop(label, canvas.ActualHeight - yTick);
                canvas.Children.Add(label);
            }
            //Draw y axis
            var yMin = yTicks.Min();
            var yMax = yTicks.Max();
            var yAxisLine = new Line();
            // Both ends share one X, so the line is vertical at interceptX.
            yAxisLine.X1 = (interceptX - boxMin.X) * scale.X + translation.X;
            yAxisLine.X2 = (interceptX - boxMin.X) * scale.X + translation.X;
            yAxisLine.Y1 = -((yMin - boxMin.Y) * scale.Y + translation.Y);
            yAxisLine.Y2 = -((yMax - boxMin.Y) * scale.Y + translation.Y);
            yAxisLine.Stroke = Brushes.Black;
            yAxisLine.StrokeThickness = 1;
            Canvas.SetLeft(yAxisLine, 0);
            Canvas.SetBottom(yAxisLine, 0);
            canvas.Children.Add(yAxisLine);
        }

        /// <summary>
        /// Each inner list is one series. Consecutive points are joined by straight segments in
        /// brushes[i], so brushes needs at least one entry per series. A series with fewer than two
        /// points draws nothing.
        /// </summary>
        private static void DrawData(ref Canvas canvas, List<List<Point2D>> pts, List<Brush> brushes, GraphTypes graphType, Point2D boxMin, Vector2D scale, Vector2D translation)
        {
            for (int i = 0; i < pts.Count; i++)
            {
                // Stops one short so that j + 1 is always a valid index.
                for (int j = 0; j < pts[i].Count - 1; j++)
                {
                    //Create Line
                    var line = new System.Windows.Shapes.Line();
                    // Example: with boxMin.X 0, scale.X 31.25 and translation.X 10, a point at x =
                    // 6 lands at 6 * 31.25 + 10 = 197.5 pixels from the left.
                    line.X1 = (pts[i][j].X - boxMin.X) * scale.X + translation.X;
                    line.X2 = (pts[i][j + 1].X - boxMin.X) * scale.X + translation.X;
                    line.Y1 = -((pts[i][j].Y - boxMin.Y) * scale.Y + translation.Y);
                    line.Y2 = -((pts[i][j + 1].Y - boxMin.Y) * scale.Y + translation.Y);
                    line.Stroke = brushes[i];
                    line.StrokeThickness = 1;
                    Canvas.SetLeft(line, 0);
                    Canvas.SetBottom(line, 0);
                    canvas.Children.Add(line);
                }
            }
        }

        /// <summary>
        /// Spreads the data range over the canvas space that remains after the text margins.
        /// Example: with a 400x300 canvas, textCover [10, 20, 15, 25], width 12 and height 10,
        /// xScale = (400 - 10 - 15) / 12 = 31.25 and yScale = (300 - 20 - 25) / 10 = 25.5.
        /// </summary>
        private static void CalculateScales(Canvas canvas, double height, double width, List<double> textCover, out double xScale, out double xTranslation, out double yScale, out double yTranslation)
        {
            //Calculate Scales
            xScale = (canvas.ActualWidth - textCover[0] - textCover[2]) / width;
            yScale = (canvas.ActualHeight - textCover[1] - textCover[3]) / height;
            // The translations are the left and bottom margins, because device X is measured from
            // the left and device Y from the bottom.
            xTranslation = textCover[0];
            yTranslation = textCover[3];            
        }
        /// <summary>
        /// Returns textCover in the order left, top, right, bottom, and CalculateScales indexes it
        /// in that order. Label index 0 is the intercept label, and Last() is the final tick
        /// GetTicks added, which is the largest tick whenever the upward loop ran.
        /// </summary>
        private static void CalculateSize(double yMin, double yMax, double yIntercept, List<Rect> yLabelSizes, double xMin, double xMax, double xIntercept, List<Rect> xLabelSizes, List<Rect> axisLabels, out double width, out double height, out Point2D boxMin, out List<double> textCover)
        {

            //Compute min/max
            boxMin = new Point2D(xMin, yMin);
            var boxMax = new Point2D(xMax, yMax);
            //Calculate dimensions
            width = xMax - xMin;
            height = yMax - yMin;
            //Calculate width required for labels, axis labels
            double xLeft, xRight, yTop, yBot;
            // Horizontal margins are half the widths of the outermost labels. This leaves room for
            // centred text that overhangs the box edge.
            xLeft = yLabelSizes.Last().Width / 2;
            xRight = xLabelSizes.Last().Width / 2;
            // The bottom margin must fit either half the intercept Y label's width or the X tick
            // label stacked above the X axis title, whichever is larger.
            yBot = Math.Max(yLabelSizes[0].Width / 2, xLabelSizes[0].Height + axisLabels[0].Height);
            // The top margin is built the same way, from the intercept X label's half width or the
            // Y tick label height plus the Y axis title height.
            yTop = Math.Max(xLabelSizes[0].Width / 2, yLabelSizes[0].Height + axisLabels[1].Height);
            textCover = new List<double> { xLeft, yTop, xRight, yBot };
        }

        /// <summary>
        /// Only the Width and Height of each Rect are set. The measurement always uses normal
        /// style, weight and stretch, so bold or italic text would be undersized.
        /// </summary>
        private static List<Rect> GetLabelSizes(List<string> labels, FontFamily fontFamily, double fontSize)
        {
            var rects = new List<Rect>();
            foreach (var label in labels)
            {
                var size = Dimension.Dimension.MeasureString(label, fontSize, fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                rects.Add(new Rect { Width = size.Width, Height = size.Height });
            }
            return rects;
        }

        private static List<string> GetLabels(List<double> ticks, string stringFormat)
        {
            var labels = new List<string>();
            foreach(var tick in ticks)
            {
                // Uses the current culture's formatting rules with the caller's format string.
                labels.Add(tick.ToString(stringFormat));
            }
            return labels;
        }

        /// <summary>
        /// Builds ticks outward from the intercept in steps of tick. Example: min 0, max 10, tick
        /// 3, intercept 0 gives [0, 3, 6, 9, 12]; the last step passes 10 because the loop runs
        /// while any gap remains. tick must be positive or the loops never end.
        /// </summary>
        private static List<double> GetTicks(double min, double max, double tick, double intercept)
        {
            var Tol = 1e-5;
            var ticks = new List<double>();
            // Widening to include the intercept guarantees the axes, drawn at the intercepts, fall
            // inside the tick range.
            min = Math.Min(min, intercept);
            max = Math.Max(max, intercept);            
            // The intercept goes first, then descending ticks, then ascending ones; callers depend
            // on index 0 being the intercept.
            ticks.Add(intercept);
            var t = intercept;
            // The tolerance keeps floating-point drift from adding an extra step when t already
            // sits on min.
            while(t - min > Tol)
            {
                t -= tick;
                ticks.Add(t);
            }
            t = intercept;
            // Mirrors the downward loop, stepping up from the intercept until max is reached or
            // passed.
            while(Tol < max - t)
            {
                t += tick;
                ticks.Add(t);
            }
            return ticks;
        }

    }
}
