/*
 * Turns a list of data points into WPF shapes on a canvas, scaled between the minimum and maximum
 * of two axes. DrawToCanvas builds one Polyline through all points and, when markers are visible,
 * one marker per point from GetDataPoint, each with a coordinate tooltip and a margin bound
 * through an alignment converter. PointProperties and LineProperties are template shapes: their
 * sizes, brushes and stroke are copied into each new shape, and the templates are never added to
 * the canvas. EvaluateAt reads a y value between the two data points nearest a given x.
 */
using Renledex.Core.Geometry;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Graphics.Graphs
{
    public class BaseSeries
    {
        public enum PointShape
        {
            None,
            Circle,
            X,
            Triangle,
            Square,
        }

        /// <summary>
        /// Markers start hidden, so DrawToCanvas draws only the polyline until
        /// PointProperties.Visibility is set to Visible.
        /// </summary>
        public BaseSeries()
        {
            Data = new List<Point2D>();
            PointProperties = new Ellipse();
            PointProperties.Width = 3;
            PointProperties.Height = 3;
            PointProperties.Visibility = Visibility.Hidden;
            PointProperties.Fill = Brushes.Black;
            LineProperties = new Line();
            LineProperties.StrokeThickness = .5;
            LineProperties.Stroke = Brushes.Black;
            pts = new List<Shape>();
        }

        public List<Point2D> Data;
        public string Name;

        /// <summary>
        /// From true dimension, drawn to the canvas
        /// </summary>
        public void DrawToCanvas(ref Canvas canvas, Axis xAxis, Axis yAxis)
        {
            //get the strength of this axis
            double xTotalAxis = (xAxis.MaxValue - xAxis.MinValue);
            double yTotalAxis = (yAxis.MaxValue - yAxis.MinValue);

            //Draw the Poly line:
            Polyline line = GetPolyLine();

            // Canvas y grows downward, so y is measured down from the top. For an x axis from 0 to
            // 10 on a 200-wide canvas, X = 2.5 maps to 50. For a y axis from 0 to 100 on a
            // 100-high canvas, Y = 25 maps to 100 - 25 = 75.
            for (int i = 0; i < Data.Count; i++)
            {
                line.Points.Add(new Point(
                    ((Data[i].X - xAxis.MinValue) / xTotalAxis) * canvas.Width,
                    canvas.Height - ((Data[i].Y - yAxis.MinValue) / yTotalAxis) * canvas.Height));
            }

            //Set the line to pixel perfect:
            line.SnapsToDevicePixels = true;
            canvas.Children.Add(line);

            //Draw the points:
            if (PointProperties.Visibility == Visibility.Visible)
            {
                for (int i = 0; i < Data.Count; i++)
                {
                    //Get the point:
                    Shape point = GetDataPoint();

                    if (point == null) continue;

                    //Create a margin to offset the point so it centers on the graph:
                    MultiBinding MyMultiBinding = new MultiBinding();

                    //Add the height and width of the point:
                    MyMultiBinding.Bindings.Add(new Binding("Width") { Source = point });
                    MyMultiBinding.Bindings.Add(new Binding("Height") { Source = point });

                    //Add a multibinding to find the middle of the width/height rectangle:
                    MyMultiBinding.Bindings.Add(new Binding("LayoutTransform") { Source = point });

                    MyMultiBinding.NotifyOnSourceUpdated = true;

                    //The converter then takes the layout transform into consideration when calculating the margin:
                    MyMultiBinding.Converter = new Culvert.AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Center);

                    //Add the shape to the drawn points:
                    pts.Add(point);
                    point.Measure(new Size(canvas.Width, canvas.Height));

                    // The "0.0##" format shows one to three decimals in the current culture, so 2
                    // shows as 2.0 and 1.23456 as 1.235.
                    point.ToolTip = new TextBlock(new Run($"({Data[i].X.ToString("0.0##")}, {Data[i].Y.ToString("0.0##")})"));

                    // This is the same scaling used for the polyline vertices, so each marker's
                    // top-left corner sits on its vertex before the bound margin shifts it.
                    double y = canvas.Height - ((Data[i].Y - yAxis.MinValue) / yTotalAxis) * canvas.Height;

                    double x = ((Data[i].X - xAxis.MinValue) / xTotalAxis) * canvas.Width;

                    Canvas.SetTop(point, y);
                    Canvas.SetLeft(point, x);

                    point.SetBinding(FrameworkElement.MarginProperty, MyMultiBinding);
                    canvas.Children.Add(point);
                }
            }
        }

        /// <summary>
        /// Gets the data point shape visual, used for rendering points onto the canvas
        /// </summary>
        public Shape GetDataPoint()
        {
            Shape shape = null;

            switch (PointType)
            {

                case PointShape.Circle:
                    shape = new Ellipse();
                    shape.Width = PointProperties.Width;
                    shape.Height = PointProperties.Height;
                    break;
                // The X is one polygon that goes back to the centre between corners, tracing four
                // strokes out from the centre. It encloses no area, so its colour comes from a
                // 1-thick stroke using PointProperties.Fill.
                case PointShape.X:

                    //X Shape
                    shape = new Polygon();
                    Point center = new Point(PointProperties.Width / 2, PointProperties.Height / 2);

                    ((Polygon)shape).Points.Add(center);
                    ((Polygon)shape).Points.Add(new Point(0, 0));
                    ((Polygon)shape).Points.Add(center);
                    ((Polygon)shape).Points.Add(new Point(PointProperties.Width, 0));
                    ((Polygon)shape).Points.Add(center);
                    ((Polygon)shape).Points.Add(new Point(PointProperties.Width, PointProperties.Height));
                    ((Polygon)shape).Points.Add(center);
                    ((Polygon)shape).Points.Add(new Point(0, PointProperties.Height));
                    ((Polygon)shape).Points.Add(center);
                    shape.Width = PointProperties.Width;
                    shape.Height = PointProperties.Height;
                    shape.Stroke = PointProperties.Fill;
                    shape.StrokeThickness = 1;
                    break;
                // The third vertex is at the bottom middle, and since y grows downward the
                // triangle points down. The last point repeats the first to close the outline.
                case PointShape.Triangle:

                    //Triangle Shape
                    shape = new Polygon();

                    ((Polygon)shape).Points.Add(new Point(0, 0));
                    ((Polygon)shape).Points.Add(new Point(PointProperties.Width, 0));
                    ((Polygon)shape).Points.Add(new Point(PointProperties.Width / 2, PointProperties.Height));
                    ((Polygon)shape).Points.Add(((Polygon)shape).Points[0]);
                    shape.Width = PointProperties.Width;
                    shape.Height = PointProperties.Height;
                    break;
                case PointShape.Square:
                    shape = new Rectangle();
                    shape.Width = PointProperties.Width;
                    shape.Height = PointProperties.Height;
                    break;
                default:
                    shape = new Rectangle() {Width = 0, Height = 0 };
                    break;
            }


            shape.Fill = PointProperties.Fill;
            // A Stroke set on PointProperties overrides the X marker's fill-coloured stroke. When
            // that Stroke is null, the shape keeps the stroke it already has.
            shape.Stroke = PointProperties.Stroke ?? shape.Stroke;

            // Each marker gets its own zero rotation, so the LayoutTransform binding in
            // DrawToCanvas has a value to read.
            shape.LayoutTransform = new RotateTransform(0);

            return shape;
        }

        //Return the line type for the graph:
        public Line GetLine()
        {
            // Copies the thickness, brush and dash pattern from LineProperties into a new Line.
            // GetPolyLine does the same for the Polyline that DrawToCanvas draws.
            return new Line()
            {
                StrokeThickness = LineProperties.StrokeThickness,
                Stroke = LineProperties.Stroke,
                StrokeDashArray = LineProperties.StrokeDashArray
            };
        }


        /// <summary>
        /// Return the value of a given series at a given position, series need to be linear aswell
        /// </summary>
        internal double EvaluateAt(double x)
        {
            //get Values that are closest on each side:
            Point2D below = new Point2D(double.NegativeInfinity, 0);
            Point2D above = new Point2D(double.PositiveInfinity, 0);

            foreach (Point2D pt in Data)
            {
                double dif = x - pt.X;
                // The test x - pt.X <= x - below.X reduces to pt.X >= below.X. So below ends as
                // the point with the largest X not above x, and above as the one with the smallest
                // X not below it. At equal X the later point wins, and a point exactly at x
                // becomes both. Example: with Data (0,0) and (10,20) and x = 4, below is (0,0) and
                // above is (10,20).
                if (dif >= 0) /*could be smaller*/ if (x - pt.X <= x - below.X) below = pt;
                if (dif <= 0) /*could be larger*/ if (pt.X - x <= above.X - x) above = pt;
            }

            //Run the arithmatic to find the estiamted y positoin
            LineSegment2D edge = new LineSegment2D(below, above);
            // The result is the y of the segment joining those two neighbours, taken at x.
            return edge.EvaluateAtX(x).Y;
        }

        public Shape PointProperties;
        public Line LineProperties = new Line();
        public PointShape PointType;

        private Polyline GetPolyLine()
        {
            return new Polyline()
            {
                StrokeThickness = LineProperties.StrokeThickness,
                Stroke = LineProperties.Stroke,
                StrokeDashArray = LineProperties.StrokeDashArray
            };
        }

        /// <summary>
        /// Collects every marker that DrawToCanvas adds, across all of its calls.
        /// </summary>
        public List<Shape> pts;

        private void menItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mnu = sender as MenuItem;
            object tag = mnu.Tag;

            // The menu item's Tag holds the TextBlock to remove, and the parent ContextMenu's Tag
            // holds an Ellipse. The canvas used is the one UIHelpers.TryFindParent returns for
            // that Ellipse.
            Canvas logicChart = Core.UIHelpers.TryFindParent<Canvas>(((mnu.Parent as ContextMenu).Tag as Ellipse));
            if (logicChart == null) return;
            if (tag == null) return;
            logicChart.Children.Remove(tag as TextBlock);
            // Clearing the Tag makes a second click return early without removing anything.
            mnu.Tag = null;
        }
    }
}
