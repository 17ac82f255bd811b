/*
 * Adds an opt-in mouse-over readout to WPF canvases that draw graph curves as Polylines. Setting
 * ShowPointsOnMouseOver to true hooks MouseMove. On each move the handler finds the first child
 * Canvas and gathers its polylines, resets their stroke, and picks the curve whose nearest vertex
 * lies within 15 pixels. It then thickens that curve and marks the vertex closest to the cursor
 * with a dot and a text label. Curves are matched by position to the series of the Graph held in
 * the inner canvas's Tag. The dot and label sit in two static fields shared by every hooked canvas
 * and are removed at the start of each move.
 */
using Renledex.Graphics.Graphs.Series;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Documents;
using Renledex.Core.Geometry;
using Renledex.Utilities;
using Renledex.Interface;
using Point = System.Windows.Point;

namespace Renledex.Graphics.Graphs
{
    public static class UtilizationManager
    {
        /// <summary>
        /// Defaults to false; its change callback adds or removes the MouseMove handler, so setting
        /// it is the only way the readout is enabled.
        /// </summary>
        public static readonly DependencyProperty ShowPointsOnMouseOverProperty =
            DependencyProperty.RegisterAttached("ShowPointsOnMouseOver", typeof(bool), typeof(UtilizationManager),
            new PropertyMetadata(false, OnShowPointsOnMouseOverPropertyChanged));
        /// <summary>
        /// Defaults to 15.0 and is read and written through the Get/Set accessors below.
        /// </summary>
        public static readonly DependencyProperty ShowPointsOnMouseOverToleranceProperty =
            DependencyProperty.RegisterAttached("ShowPointsOnMouseOverTolerance", typeof(double), typeof(UtilizationManager),
            new PropertyMetadata(15.0));

        /// <summary>
        /// The marker and label currently on screen; being static, they form one pair across all
        /// canvases, and the Remove methods must run before new ones are assigned.
        /// </summary>
        static Ellipse pt = null;
        static TextBlock ptText = null;

        /// <summary>
        /// Scans every polyline vertex for the one nearest sp and returns it, filling metaData from
        /// the series entry at the same index, so pLine.Points must line up one-to-one with ln.Data
        /// and ln.MetaData.
        /// </summary>
        public static Point Evaluate(UtilzationSeries ln, Polyline pLine, Point sp, out object[] metaData)
        {
            int index = 0;
            double smallest = double.PositiveInfinity;
            Point vertex = new Point();

            // This three-slot array is only a starting value; every closer vertex replaces it with
            // a six-slot array.
            metaData = new object[3];
            string units = "k-ft";
            // Series whose name contains "Shear" are labelled in k, and all others in k-ft.
            if (ln.Name.Contains("Shear"))
                units = "k";

            foreach (Point pt in pLine.Points)
            {
                double distance = Math.Sqrt(DoubleExtensionMethods.Power(pt.X - sp.X, 2) + DoubleExtensionMethods.Power(pt.Y - sp.Y, 2));
                // Strict less-than keeps the first of several equally near vertices.
                if (distance < smallest)
                {
                    smallest = distance;
                    vertex = pt;
                    // Slots are location, utilization, demand, capacity, unit text and
                    // load-combination text, the order CreatePointText reads them in.
                    metaData = new object[] { ln.Data[index].X, ln.Data[index].Y, ln.MetaData[index].Demand,
                                              ln.MetaData[index].Capacity, units, ln.MetaData[index].LoadCombinations};
                }
                index++;
            }
            // Removes spaces from the load-combination text, so "LC 1 + LC 2" shows as "LC1+LC2".
            metaData[5] = (metaData[5] as string).Replace(" ", "");
            return vertex;
        }
        /// <summary>
        /// Same nearest-vertex search without series data; returns (0,0) when the polyline has no
        /// points.
        /// </summary>
        public static Point Evaluate(Polyline pLine, Point sp)
        {
            Point vertex = new Point();
            double smallest = double.PositiveInfinity;
            int index = 0;
            foreach (Point pt in pLine.Points)
            {
                double distance = Math.Sqrt(DoubleExtensionMethods.Power(pt.X - sp.X, 2) + DoubleExtensionMethods.Power(pt.Y - sp.Y, 2));
                if (distance < smallest)
                {
                    smallest = distance;
                    vertex = pt;
                }
                index++;
            }
            return vertex;
        }

        public static List<Polyline> GetCurves(Canvas cvs)
        {
            List<Polyline> lns = new List<Polyline>();
            foreach (UIElement element in cvs.GetChildren(true))
            {
                Polyline ln = element as Polyline;
                if (ln != null)
                    lns.Add(element as Polyline);
            }
            return lns;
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
        /// Measures each line by its closest vertex only, not by its segments, and returns the line
        /// with the smallest such distance, or null if that distance is not below tolerance.
        /// </summary>
        public static Polyline NearestCurve(List<Polyline> lines, Point pt, double tolerance)
        {
            Polyline nearest = null;
            Dictionary<Polyline, double> distance = new Dictionary<Polyline, double>();
            double d1;
            double d2;

            foreach (Polyline line in lines)
            {
                // Dictionary.Add throws on a repeated key, so each polyline may appear only once
                // in lines.
                distance.Add(line, double.PositiveInfinity);
            }
            Point2D std = new Point2D(pt.X, pt.Y);

            foreach (Polyline line in lines)
            {
                // Each pair checks both ends, so every vertex is covered; a line with fewer than
                // two points never enters the loop and stays at infinity.
                for (int i = 0; i < line.Points.Count - 1; i++)
                {
                    Point ep1 = line.Points[i];
                    Point ep2 = line.Points[i + 1];

                    var ep1_2d = new Point2D(ep1.X, ep1.Y);
                    var ep2_2d = new Point2D(ep2.X, ep2.Y);
                    d1 = ep1_2d.DistanceTo(std);
                    d2 = ep2_2d.DistanceTo(std);

                    distance[line] = DoubleExtensionMethods.Min(distance[line], d2);
                    distance[line] = DoubleExtensionMethods.Min(distance[line], d1);

                }
            }

            double minimum = double.PositiveInfinity;
            // With distances 20 then 12 and tolerance 15, the first sets minimum to 20 but leaves
            // nearest null, and the second sets minimum to 12 and becomes nearest.
            foreach (Polyline line in lines)
            {
                if (distance[line] < minimum)
                {
                    minimum = distance[line];
                    if (minimum < tolerance)
                        nearest = line;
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

        static void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Marking the event handled while the left button is down stops it from reaching
            // further handlers during a drag.
            if (e.LeftButton == MouseButtonState.Pressed)
                e.Handled = true;

            Canvas canvas = null;
            // The curves are drawn in the first Canvas nested in the hooked canvas, not in the
            // hooked canvas itself.
            foreach (var child in (sender as Canvas).Children)
            {
                if (child is Canvas)
                {
                    canvas = child as Canvas;
                    break;
                }
            }

            // Clearing happens before the early return, so a stale marker never outlives a move.
            RemovePoint();
            RemovePointText();

            if (canvas == null)
                return;

            Point mPoint = e.GetPosition(canvas as IInputElement);
            double tolerance = 15d;

            // Reset all lines to normal 
            List<Polyline> curves = GetCurves(canvas);
            Graph mData = canvas.Tag as Graph;
            double thickness = 1;
            // Base thickness comes from the first series, or 1 when there is no Graph or it has no
            // series.
            if(mData != null && mData.Data.Count > 0)
                thickness = mData.Data[0].LineProperties.StrokeThickness;
            foreach (Polyline p in curves)
                p.StrokeThickness = thickness;
            
            var line = NearestCurve(curves, mPoint, tolerance);
            if (line != null && mData != null)
            {
                // Relies on the polylines being in the same order as Graph.Data, since the list
                // position selects the series.
                int i = curves.IndexOf(line);
                BaseSeries mSeries = mData.Data[i];
                pt = CreatePoint();
                // The hovered curve is drawn at twice the base thickness until the next move
                // resets it.
                line.StrokeThickness = 2 * thickness;
                Point vertex;
                if (mSeries is UtilzationSeries)
                {
                    object[] metaData;
                    vertex = Evaluate(mSeries as UtilzationSeries, line, mPoint, out metaData);
                    ptText = CreatePointText(mSeries.Name, metaData, mData, canvas);
                }
                else
                {
                    vertex = Evaluate(line, mPoint);
                    // Other series get a fixed label built with the same padding and translucent
                    // white background as CreatePointText.
                    ptText = new TextBlock();
                    ptText.Padding = new Thickness(3);
                    ptText.Background = new SolidColorBrush(Color.FromArgb(210, 255, 255, 255));
                    ptText.Text = "Max Utilization is 1.0";
                }
                // Measuring fills DesiredSize, which the placement below needs before layout runs.
                ptText.Measure(new Size(1000, 1000));
                
                // The label's right edge sits 3 pixels right of the cursor, clamped into the
                // canvas: with cursor X 50 and width 120, 50+3-120 = -67 becomes 0.
                Canvas.SetLeft(ptText, DoubleExtensionMethods.Min(DoubleExtensionMethods.Max(mPoint.X+3-ptText.DesiredSize.Width, 0), canvas.Width - ptText.DesiredSize.Width));
                // Subtracting half the 4-pixel width centres the dot on the vertex.
                Canvas.SetLeft(pt, vertex.X - pt.Width / 2);
                canvas.Children.Add(pt);

                // The label is centred 3 pixels above the cursor, clamped to the canvas top and
                // bottom.
                Canvas.SetTop(ptText,  DoubleExtensionMethods.Min(DoubleExtensionMethods.Max(mPoint.Y-3-ptText.DesiredSize.Height/2, 0), canvas.Height - ptText.DesiredSize.Height));
                Canvas.SetTop(pt, vertex.Y - pt.Height / 2);
                canvas.Children.Add(ptText);
            }
        }

        static Ellipse CreatePoint()
        {
            return new Ellipse() { Width = 4, Height = 4, Fill = Brushes.Black };
        }
        /// <summary>
        /// Reads meta slots 0 to 5, so it needs the six-slot array Evaluate produces; graph and cvs
        /// are not used.
        /// </summary>
        static TextBlock CreatePointText(string name, object[] meta, Graph graph, Canvas cvs)
        {
            TextBlock tb = new TextBlock()
            {
                Inlines = { name, new LineBreak(), String.Format("Location (in): {0:0.0##}", meta[0]), new LineBreak(),
                            String.Format("Utilization: {0:0.0##}", meta[1]), new LineBreak(), 
                            String.Format("Demand ({1}): {0:0.0##}", meta[2], meta[4]), new LineBreak(), 
                            String.Format("Capacity ({1}): {0:0.0##}", meta[3], meta[4]),  new LineBreak(),
                            String.Format("LC: {0}", meta[5])},
                Padding = new Thickness(3),
                Background = new SolidColorBrush(Color.FromArgb(210, 255, 255, 255))
            };
            return tb;
        }
        
        private static void OnShowPointsOnMouseOverPropertyChanged(DependencyObject dp,
            DependencyPropertyChangedEventArgs e)
        {
            Canvas cvs = dp as Canvas;
            if (cvs == null)
                return;

            // Removing on old true and adding on new true keeps a single subscription however
            // often the value is set.
            if (e.OldValue is bool && (bool)e.OldValue)
                cvs.MouseMove -= new MouseEventHandler(Canvas_MouseMove);

            if (e.NewValue is bool && (bool)e.NewValue)
                cvs.MouseMove += new MouseEventHandler(Canvas_MouseMove);
        }

        /// <summary>
        /// Detaches the marker from whichever canvas holds it and clears the field, so a later move
        /// starts with no marker.
        /// </summary>
        static void RemovePoint()
        {
            if (pt != null)
            {
                var canvas = pt.Parent as Canvas;
                if (canvas != null)
                {
                    canvas.Children.Remove(pt);
                }
                pt = null;
            }
        }
        static void RemovePointText()
        {
            if (ptText != null)
            {
                var canvas = ptText.Parent as Canvas;
                if (canvas != null)
                {
                    canvas.Children.Remove(ptText);
                }
                ptText = null;
            }
        }
    }
}
