/*
 * Adds an opt-in mouse-over readout to WPF graph canvases: setting the ShowPointsOnMouseOver
 * attached property to true on a Canvas hooks its MouseMove event. On each move the handler finds
 * the first child Canvas and collects its polylines. It widens the one whose closest vertex is
 * within 15 pixels of the pointer and marks that vertex with a small dot. When the inner canvas
 * Tag holds a Graph, a label with the vertex converted to axis values is drawn beside the pointer.
 * The dot and label are kept in static fields, so one marker is shared across all canvases, and
 * each move removes the previous one before drawing again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Renledex.Interface;

namespace Renledex.Graphics.Graphs
{
    public static class GraphManager
    {
        static GraphManager()
        {
            // Defaults to false; its change callback subscribes or unsubscribes the canvas
            // MouseMove handler.
            ShowPointsOnMouseOverProperty = DependencyProperty.RegisterAttached(
                "ShowPointsOnMouseOver", typeof(bool), typeof(GraphManager),
                new PropertyMetadata(false, OnShowPointsOnMouseOverPropertyChanged));

            // Defaults to 15.0, the same figure the mouse-move handler passes to NearestCurve.
            ShowPointsOnMouseOverToleranceProperty = DependencyProperty.RegisterAttached(
                "ShowPointsOnMouseOverTolerance", typeof(double), typeof(GraphManager),
                new PropertyMetadata(15.0));
        }

        public static readonly DependencyProperty ShowPointsOnMouseOverProperty;
        public static readonly DependencyProperty ShowPointsOnMouseOverToleranceProperty;

        /// <summary>
        /// The marker dot and label now shown, shared by every canvas with the feature enabled;
        /// each is set back to null once it is removed from its parent canvas.
        /// </summary>
        private static Ellipse pt;
        private static TextBlock ptText;

        #region Mouse Events

        /// <summary>
        /// sender is the outer Canvas the handler was attached to; curves are searched in its first
        /// Canvas child, and positions are taken relative to that child.
        /// </summary>
        private static void Canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Canvas cvs = null;
            foreach (var child in (sender as Canvas).Children)
                if (child is Canvas)
                {
                    cvs = child as Canvas;
                    break;
                }

            // remove the existing
            RemovePoint();
            RemovePointText();

            if (cvs == null)
                return;

            var mousePosition = e.GetPosition(cvs);
            double tolerance = 15;
            List<Polyline> children = GetCurves(cvs);

            Graph graph = cvs.Tag as Graph;

            // The baseline thickness comes from the first series; 1 is used when there is no Graph
            // or it has no series.
            double curveStrokeThickness = 1;
            if (graph != null && graph.Data.Count > 0)
                curveStrokeThickness = graph.Data[0].LineProperties.StrokeThickness;

            // Resetting every curve undoes the highlight left by the previous move before a new
            // nearest curve is chosen.
            foreach (var u in children)
                u.StrokeThickness = curveStrokeThickness;

            var nearestCurve = NearestCurve(children, mousePosition, tolerance);

            if (nearestCurve == null)
                return;

            // With a baseline of 1.5 the highlighted curve is drawn at 3.
            nearestCurve.StrokeThickness = curveStrokeThickness * 2;

            // The marker snaps to the nearest vertex of the curve, not to the pointer; subtracting
            // half the 4-pixel size centres the dot on that vertex.
            var ptLocation = Evaluate(nearestCurve, mousePosition);
            pt = CreatePoint();
            Canvas.SetTop(pt, ptLocation.Y - pt.Height / 2);
            Canvas.SetLeft(pt, ptLocation.X - pt.Width / 2);

            if (graph == null)
            {
                cvs.Children.Add(pt);
                return;
            }

            ptText = CreatePointText(ptLocation, graph, cvs);
            // The label sits 3 pixels right of the pointer with its bottom edge 3 pixels above it;
            // Measure must run first because DesiredSize stays zero until the element is measured.
            Canvas.SetLeft(ptText, mousePosition.X + 3);
            ptText.Measure(new Size(1000, 1000));
            Canvas.SetTop(ptText, mousePosition.Y - 3 - ptText.DesiredSize.Height);

            cvs.Children.Add(pt);
            cvs.Children.Add(ptText);
        }

        #endregion

        #region Private Methods

        private static Ellipse CreatePoint()
        {
            return new Ellipse() { Width = 4, Height = 4, Fill = System.Windows.Media.Brushes.Black };
        }

        private static TextBlock CreatePointText(
            System.Windows.Point loc, 
            Graph graph,
            Canvas cvs)
        {
            var textblock = new TextBlock();
            // An alpha of 175 out of 255 makes the label background partly transparent, so curves
            // stay visible under it.
            textblock.Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(175, 255, 255, 255));

            // The caller passes a graph only when the canvas Tag holds one.
            double xRange = graph.xAxis.MaxValue - graph.xAxis.MinValue;
            // Pixel X is scaled linearly using the canvas's set Width: Width 200 with an x axis
            // from 0 to 10 maps loc.X 50 to 50 / 200 * 10 + 0 = 2.5.
            double x = loc.X / cvs.Width * xRange + graph.xAxis.MinValue;

            double yRange = graph.yAxis.MaxValue - graph.yAxis.MinValue;
            // Canvas Y grows downward, so it is flipped: Height 100, a y axis from 0 to 50 and
            // loc.Y 20 give (100 - 20) / 100 * 50 = 40, shown with the x example as (2.50, 40.00).
            double y = (cvs.Height - loc.Y) / cvs.Height * yRange + graph.yAxis.MinValue;

            textblock.Text = string.Format("({0:0.00}, {1:0.00})", x, y);

            return textblock;
        }

        /// <summary>
        /// Only Canvas targets are handled; other objects can hold the value but gain no behaviour.
        /// </summary>
        private static void OnShowPointsOnMouseOverPropertyChanged(
            DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            Canvas cvs = dp as Canvas;

            if (cvs == null)
                return;

            // Unregister the event if it was enabled
            if (e.OldValue is bool && (bool)e.OldValue)
                cvs.MouseMove -= Canvas_MouseMove;

            // Register the event if it is enabled
            if (e.NewValue is bool && (bool)e.NewValue)
                cvs.MouseMove += Canvas_MouseMove;
        }

        private static void RemovePoint()
        {
            if (pt != null && pt.Parent is Canvas cvs)
            {
                cvs.Children.Remove(pt);
                pt = null;
            }
        }
        private static void RemovePointText()
        {
            if (ptText != null && ptText.Parent is Canvas cvs)
            {
                cvs.Children.Remove(ptText);
                ptText = null;
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Returns the Polyline elements among those GetChildren yields for the canvas, in that
        /// order, and skips every other element type.
        /// </summary>
        public static List<Polyline> GetCurves(Canvas cvs)
        {
            List<Polyline> lines = new List<System.Windows.Shapes.Polyline>();

            foreach (UIElement child in cvs.GetChildren(true))
                if (child is Polyline)
                    lines.Add(child as Polyline);

            return lines;
        }

        public static bool GetShowPointsOnMouseOver(DependencyObject dp)
        {
            return (bool)dp.GetValue(ShowPointsOnMouseOverProperty);
        }

        public static double GetShowPointsOnMouseOverTolerance(DependencyObject dp)
        {
            return (double)dp.GetValue(ShowPointsOnMouseOverToleranceProperty);
        }

        /// <summary>
        /// Calculates the nearest polyline to the specified Point.
        /// </summary>
        /// <param name="lines">A list of lines to test against.</param>
        /// <param name="pt">The Point to test against the Polylines.</param>
        /// <param name="tolerance">The tolerance to test against, in pixels.</param>
        /// <returns>The nearest Polyline</returns>
        public static Polyline NearestCurve(List<Polyline> lines, Point pt, double tolerance)
        {
            Polyline nearestPolyline = null;
            // distances for each line
            Dictionary<Polyline, double> distances = new Dictionary<Polyline, double>();
            // Every line starts at infinity, so a line with fewer than two points keeps that value
            // and is never chosen; a Polyline listed twice makes Add throw.
            foreach (var line in lines)
                distances.Add(line, double.PositiveInfinity);

            Core.Geometry.Point2D vertex, nextVertex, target = new Core.Geometry.Point2D(pt.X, pt.Y);

            foreach (var line in lines)
            {
                // Only vertex distances are measured, not distances to the segment between them,
                // so a pointer midway along a long segment can fall outside tolerance while
                // touching the line.
                for (int p = 0; p < line.Points.Count - 1; p++)
                {
                    double x = (line.Points[p].X);

                    vertex = new Core.Geometry.Point2D(x, line.Points[p].Y);
                    x = line.Points[p + 1].X;
                    nextVertex = new Core.Geometry.Point2D(x, line.Points[p + 1].Y);

                    var dist1 = vertex.DistanceTo(target);
                    var dist2 = nextVertex.DistanceTo(target);

                    distances[line] = Math.Min(distances[line], dist2);
                    distances[line] = Math.Min(distances[line], dist1);
                }
            }

            var minDist = double.PositiveInfinity;

            // A running minimum finds the closest line, which is recorded only if its distance is
            // also below tolerance. Because minDist only shrinks, the result is the closest line
            // when it is within tolerance and null otherwise. Example: distances 20, 8 and 12 with
            // tolerance 15 return the second line, and ties go to the earlier line.
            foreach (var line in lines)
                if (distances[line] < minDist)
                {
                    minDist = distances[line];

                    if (minDist < tolerance)
                        nearestPolyline = line;
                }

            return nearestPolyline;
        }

        /// <summary>
        /// Returns the vertex of ln closest to sp by Euclidean distance, taking the first one on
        /// ties; an empty Points collection returns (0, 0).
        /// </summary>
        public static Point Evaluate(Polyline ln, Point sp)
        {
            Point nearest = new Point();
            double currentDist = double.PositiveInfinity;
            // test for the `nearest` point
            foreach (var c in ln.Points)
            {
                var dist = Math.Sqrt(
                    Math.Pow(c.X - sp.X, 2) +
                    Math.Pow(c.Y - sp.Y, 2)
                    );

                if (dist < currentDist)
                {
                    currentDist = dist;
                    nearest = c;
                }
            }

            return nearest;
        }

        public static void SetShowPointsOnMouseOver(DependencyObject dp, bool value)
        {
            dp.SetValue(ShowPointsOnMouseOverProperty, value);
        }

        public static void SetShowPointsOnMouseOverTolerance(DependencyObject dp, double value)
        {
            dp.SetValue(ShowPointsOnMouseOverToleranceProperty, value);
        }

        #endregion
    }
}
