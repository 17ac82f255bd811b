/*
 * A WPF panel that shows the controlling service results of a compression member as three graphs
 * (inside-face stress, outside-face stress and deflection) plus six text summaries of extreme
 * values. Assigning Properties subscribes to the results object's PropertyChanged, so any later
 * change clears all three canvases and redraws them through Update. Each Draw method builds a
 * Graph whose x axis runs from zero to the member height, plots the MaxResult and MinResult
 * series, picks a y-axis step with a power-of-ten loop, then draws and shades red areas between
 * paired series. A mouse-move handler finds the polyline nearest the cursor, highlights it and
 * shows a dot and a coordinate label. The pt and ptText fields hold that one marker between moves
 * so the next move can remove it.
 */
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Graphics.Graphs;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for ControllingServiceCombinationResult.xaml
    /// </summary>
    public partial class ControllingServiceCombinationResult : StackPanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets and sets the properties of the control.
        /// </summary>
        public ControllingServiceCombinationResultProperties Properties
        {
            // Returns null when the stored value is not a
            // ControllingServiceCombinationResultProperties.
            get { return (this.GetValue(PropertiesProperty) as ControllingServiceCombinationResultProperties); }
            set
            {
                // Only a different object rewires the event and redraws. Assigning the current
                // value again does nothing.
                if (this.Properties != value)
                {
                    // The value must derive from StaticEntity, because the cast result is used
                    // directly. This subscription is what makes edits inside the results object
                    // redraw the diagrams.
                    if (value != null)
                        (value as StaticEntity).PropertyChanged += Properties_PropertyChanged;

                    // The getter still returns the old value here, because SetValue comes after.
                    // The old object is therefore unsubscribed before it is replaced.
                    if (this.Properties != null)
                        (this.Properties as StaticEntity).PropertyChanged -= Properties_PropertyChanged;

                    // SetValue also raises the registered callback PropertiesPropertyChanged,
                    // which calls Update, so a change here redraws once there and once more below.
                    // Setting the dependency property directly, for example through a binding,
                    // runs only that callback and skips the event wiring above.
                    this.SetValue(PropertiesProperty, value);

                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Properties"));

                    this.Update();
                }
            }
        }

        /// <summary>
        /// The properties property - allows for binding
        /// </summary>
        public static DependencyProperty PropertiesProperty = DependencyProperty.RegisterAttached(
            "Properties", 
            typeof(ControllingServiceCombinationResultProperties), 
            typeof(ControllingServiceCombinationResult), 
            new FrameworkPropertyMetadata(null, ControllingServiceCombinationResult.PropertiesPropertyChanged));

        /// <summary>
        /// Graph margins shared by all three diagrams, in WPF's left, top, right, bottom order: 40,
        /// 15, 10, 25.
        /// </summary>
        Thickness margins = new Thickness(40, 15, 10, 25);

        /// <summary>
        /// Initializes an instance of the control.
        /// </summary>
        public ControllingServiceCombinationResult()
        {
            // Creates the named canvases and text blocks from the XAML; Update and the Draw
            // methods write into them.
            this.InitializeComponent();
        }

        /// <summary>
        /// The event triggered when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// when the properties change, update the control.
        /// </summary>
        private static void PropertiesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as ControllingServiceCombinationResult).Update();
        }

        /// <summary>
        /// Creates a point that maps to a location on the diagram.
        /// </summary>
        private Ellipse CreatePoint()
        {
            // A 4 by 4 dot; the mouse-move handler centres it by subtracting half its width and
            // height.
            return new Ellipse { Width = 4, Height = 4, Fill = Brushes.Black };
        }

        /// <summary>
        /// Creates a textbox to display the point values.
        /// </summary>
        private TextBlock CreatePointText(System.Windows.Point loc, Graph graph, Canvas cvs)
        {
            // Alpha 175 of 255 gives a partly see-through white backing, so the label stays
            // readable over the curves.
            TextBlock text = new TextBlock { Background = new SolidColorBrush(Color.FromArgb(175, 255, 255, 255)) };
            // Maps canvas units back to graph units linearly, which relies on the canvas having an
            // explicit Width and Height. For example, an x axis from 0 to 10 on a 200-wide canvas
            // maps loc.X 50 to 50 / 200 * 10 + 0 = 2.5.
            double xrange = graph.xAxis.MaxValue - graph.xAxis.MinValue;
            double x = (loc.X / cvs.Width) * xrange + graph.xAxis.MinValue;
            double yrange = graph.yAxis.MaxValue - graph.yAxis.MinValue;
            // Y is flipped because canvas Y grows downward. On a 100-high canvas with a y axis
            // from -2 to 2, loc.Y 25 gives (75 / 100) * 4 - 2 = 1.0.
            double y = ((cvs.Height - loc.Y) / cvs.Height) * yrange + graph.yAxis.MinValue;
            text.Text = String.Format("({0:0.0}, {1:0.0})", x, y);
            return text;
        }

        /// <summary>
        /// When the mouse moves over the shear diagram, if the mouse is over one of the points,
        /// then create a point and text box for it.
        /// </summary>
        private void cvsShear_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Expects the sender's second child to be the plot canvas that holds the curves and
            // carries the Graph in its Tag.
            Canvas cvs = (sender as Canvas).Children[1] as Canvas;
            // The old marker is cleared before the nearest curve is searched. Moving away from
            // every curve therefore leaves no marker behind.
            RemovePoint();
            RemovePointText();

            // Every polyline is reset to black, 1 thick, including series drawn blue, which undoes
            // the previous highlight.
            foreach (Polyline line in GetCurves(cvs))
            {
                line.StrokeThickness = 1;
                line.Stroke = Brushes.Black;
            }
            System.Windows.Point pm = e.GetPosition(cvs);
            // A curve is picked only if it lies less than 15 canvas units from the cursor.
            double tol = 15;
            List<Polyline> lines = GetCurves(cvs);
            Polyline nearest = NearestCurve(lines, pm, tol);
            if (nearest == null) return;

            // Snaps to the existing vertex whose X is closest to the cursor; there is no
            // interpolation between vertices.
            System.Windows.Point loc = Evaluate(nearest, pm.X);
            nearest.StrokeThickness = 1.5;

            pt = CreatePoint();
            Canvas.SetLeft(pt, loc.X - pt.Width / 2);
            Canvas.SetTop(pt, loc.Y - pt.Height / 2);
            nearest.Stroke = Brushes.Blue;
            cvs.Children.Add(pt);

            // The label's coordinates come from the Graph stored in the canvas Tag, so they read
            // in axis units rather than pixels.
            Graph g = (cvs.Tag as Graph);
            ptText = CreatePointText(loc, g, cvs);
            // Measuring before the label is added gives DesiredSize, which positions its bottom
            // edge 3 units above the cursor, offset 3 units to the right.
            ptText.Measure(new Size(1000, 1000));
            Canvas.SetLeft(ptText, pm.X + 3);
            Canvas.SetTop(ptText, (pm.Y - 3) - ptText.DesiredSize.Height);
            cvs.Children.Add(ptText);
        }

        /// <summary>
        /// Gets the location on the curve for a given x coordinate.
        /// </summary>
        public System.Windows.Point Evaluate(Polyline ln, double x)
        {
            // A polyline with no points leaves this default (0, 0) as the result.
            System.Windows.Point ans = new System.Windows.Point();
            double error;
            double minError = Double.PositiveInfinity;
            // A linear scan over the vertices. Strict < keeps the first vertex on a tie: for
            // vertices at x 0, 2 and 4 and x = 3, the errors are 3, 1 and 1, and the vertex at 2
            // is returned.
            foreach (System.Windows.Point pt in ln.Points)
            {
                error = Math.Abs(pt.X - x);
                if (error < minError)
                {
                    minError = error;
                    ans = pt;
                }
            }
            return ans;
        }

        /// <summary>
        /// Gets the list of curves on the canvas.
        /// </summary>
        public List<Polyline> GetCurves(Canvas cvs)
        {
            List<Polyline> curves = new List<Polyline>();
            UIElement el;
            // Only the Polyline elements among the children that GetChildren returns are kept;
            // other shapes such as the marker dot are skipped.
            foreach (UIElement child in InterfaceHelpers.GetChildren(cvs, true))
            {
                el = child;
                Polyline p = el as Polyline;
                if (p != null) curves.Add(el as Polyline);
            }
            return curves;
        }

        /// <summary>
        /// Gets the nearest curve to a given location.
        /// </summary>
        public Polyline NearestCurve(List<Polyline> lines, System.Windows.Point pt, double tolerance)
        {
            Polyline nearest = null;
            // Holds each curve's smallest distance so far, starting at infinity. The same polyline
            // listed twice would make Dictionary.Add throw.
            Dictionary<Polyline, double> lineCalc = new Dictionary<Polyline, double>();
            foreach (Polyline line in lines) lineCalc.Add(line, Double.PositiveInfinity);
            Point2D point = new Point2D(pt.X, pt.Y);
            foreach (Polyline line in lines)
            {
                // Walks each segment between consecutive vertices. A polyline with fewer than two
                // points keeps infinity and can never be chosen.
                for (int i = 0; i < (line.Points.Count - 1); i++)
                {
                    Point2D startPt = new Point2D(line.Points[i].X, line.Points[i].Y);
                    Point2D endPt = new Point2D(line.Points[i + 1].X, line.Points[i + 1].Y);
                    LineSegment2D s = new LineSegment2D(startPt, endPt);
                    // A segment's distance is the smaller of its endpoint distances, and the
                    // perpendicular distance counts only when the point projects inside the
                    // segment. For (0,0)-(10,0), the point (5,3) gives 3 by projection, while
                    // (13,4) falls past the end and gives dEnd = 5.
                    double dPoint = s.DistanceToPoint(point);
                    double dStart = startPt.DistanceTo(point);
                    double dEnd = endPt.DistanceTo(point);
                    lineCalc[line] = Math.Min(lineCalc[line], dStart);
                    lineCalc[line] = Math.Min(lineCalc[line], dEnd);
                    if (s.ProjectionOnSegment(point))
                    {
                        lineCalc[line] = Math.Min(lineCalc[line], dPoint);
                    }
                }
            }
            // Min only decreases, so the result is the overall closest curve if that one is under
            // tolerance, else null. Ties keep the earlier curve.
            double Min = Double.PositiveInfinity;
            foreach (Polyline line in lines)
            {
                if (lineCalc[line] < Min)
                {
                    Min = lineCalc[line];
                    if (Min < tolerance) nearest = line;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        private void Update()
        {
            // Clearing also detaches any hover marker, whose field then has no parent; RemovePoint
            // and RemovePointText skip such a marker. A Draw method that returns early leaves its
            // canvas empty.
            cvsInsideFaceStress.Children.Clear();
            cvsOutsideFaceStress.Children.Clear();
            cvsDeflections.Children.Clear();
            DrawInsideFaceStressDiagram();
            DrawOutsideFaceStressDiagram();
            DrawDeflectionsDiagram();
        }

        /// <summary>
        /// Shows the controlling service results of the given project.
        /// </summary>
        /// <param name="project">The project whose results are shown.</param>
        public void Update(CompressionProject project)
        {
            // Assigning Properties redraws the diagrams through the setter when the results object
            // differs from the current one.
            var p = project.Member.Output.ControllingServiceResults;
            Properties = p;
            // With no results the text blocks keep whatever text they had before.
            if (Properties == null) return;
            
            // The unit labels here are fixed text, and the numbers are printed as Properties holds
            // them, to one decimal.
            tbMaxStressInsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MaxStressInsideFace, Properties.MaxStressLocationInsideFace);
            tbMinStressInsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MinStressInsideFace, Properties.MinStressLocationInsideFace);

            tbMaxStressOutsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MaxStressOutsideFace, Properties.MaxStressLocationOutsideFace);
            tbMinStressOutsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MinStressOutsideFace, Properties.MinStressLocationOutsideFace);

            // Deflections are shown to two decimals and locations to one.
            tbMaxDeflection.Text = String.Format("{0:0.00} in @ {1:0.0} in", Properties.MaxDeflection, Properties.MaxDeflectionLocation);
            tbMinDeflection.Text = String.Format("{0:0.00} in @ {1:0.0} in", Properties.MinDeflection, Properties.MinDeflectionLocation);
        }

        /// <summary>
        /// The single hover dot and label currently shown; the mouse-move handler replaces them,
        /// and they may still refer to elements already cleared from a canvas.
        /// </summary>
        Ellipse pt;
        TextBlock ptText;
        /// <summary>
        /// Removes the point from the diagram.
        /// </summary>
        private void RemovePoint()
        {
            // Removes the dot only while it is still attached to a Canvas. Otherwise the field is
            // left as it is and is overwritten on the next hover.
            if (pt != null && pt.Parent != null && pt.Parent as Canvas != null)
            {
                (pt.Parent as Canvas).Children.Remove(pt);
                pt = null;
            }
        }

        /// <summary>
        /// Removes the point textbox from the diagram.
        /// </summary>
        private void RemovePointText()
        {
            // Same rule as RemovePoint, applied to the label.
            if (ptText != null && ptText.Parent != null && ptText.Parent as Canvas != null)
            {
                (ptText.Parent as Canvas).Children.Remove(ptText);
                ptText = null;
            }
        }

        /// <summary>
        /// Draws the deflections diagram.
        /// </summary>
        private void DrawDeflectionsDiagram()
        {
            // Without results or a project nothing is drawn, and the canvas stays cleared.
            if (Properties == null) return;
            CompressionProject project = Properties.Project;
            if (project == null) return;

            Graph g = new Graph();
            g.xAxis.AxisLocation = AxisLocations.Minimum;
            g.xAxis.LabelPosition = LabelPositions.NextToAxis;
            g.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            g.xAxis.StringFormatCode = "0.0";
            g.xAxis.ManualAxisLocation = 0;
            g.xAxis.MinValue = 0;
            // The member height, converted from feet to the small length unit, is the x-axis
            // span.
            double dmax = Properties.Project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            g.xAxis.MaxValue = dmax;
            // Five major and ten minor ticks across the member height.
            g.xAxis.MajorUnits = dmax / 5.0;
            g.xAxis.MinorUnits = dmax / 10.0;
            g.yAxis.LabelProperties.Text = "Deflection (" + project.Settings.LengthSmall_Str + ")";
            g.yAxis.StringFormatCode = "0.00";
            g.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            g.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            g.yAxis.TickProperties.TextAngle = 90;
            g.yAxis.LabelProperties.TextAngle = 90;
            g.Border.Visibility = Visibility.Hidden;
            g.Title.Visible = false;
            g.Legend.Visible = false;
            g.Margin = margins;

            BaseSeries maxPoints = new BaseSeries();
            foreach (DesignParameters r in Properties.MaxResult)
            {
                // Location is scaled by dmax, so it is a fraction of the member height: 0.5 on a
                // 120-unit height plots at 60.
                double x = r.Location * dmax;
                // Dy is converted from inches to the project's small length unit.
                double y = r.Forces.Dy.Value.Convert(Length.IN, project.Settings.LengthSmall);
                maxPoints.Data.Add(new Point2D(x, y));
            }
            maxPoints.LineProperties.Stroke = Brushes.Black;
            g.Data.Add(maxPoints);

            // maxLine is filled from MinResult, not MaxResult, drawn blue and without point
            // markers.
            BaseSeries maxLine = new BaseSeries();
            maxLine.PointProperties.Visibility = Visibility.Hidden;

            // aDeflect at -d and minPoints at +d share MinResult's locations. They are never added
            // to g.Data, so they are neither drawn as lines nor counted in the y range; they serve
            // only as boundaries for the FillArea calls.
            BaseSeries aDeflect = new BaseSeries() { Name = "Allowable Deflection" };
            BaseSeries minPoints = new BaseSeries();
            double d = Properties.Project.Member.AllowableDeflection().Convert(Length.IN, project.Settings.LengthSmall);
            foreach (DesignParameters r in Properties.MinResult)
            {
                double x = r.Location * dmax;
                double y = r.Forces.Dy.Value.Convert(Length.IN, project.Settings.LengthSmall);
                maxLine.Data.Add(new Point2D(x, y));
                aDeflect.Data.Add(new Point2D(x, -d));
                minPoints.Data.Add(new Point2D(x, d));
            }
            maxLine.LineProperties.Stroke = Brushes.Blue;
            g.Data.Add(maxLine);

            // Only series in g.Data count here: maxPoints and maxLine.
            double maxy = Double.NegativeInfinity;
            double miny = Double.PositiveInfinity;

            foreach (BaseSeries bs in g.Data)
            {
                foreach (Point2D p in bs.Data)
                {
                    maxy = Math.Max(maxy, p.Y);
                    miny = Math.Min(miny, p.Y);
                }
            }

            double range = maxy - miny;
            // With all values equal, the span falls back to their size and the axis is widened to
            // include zero: all at 5 gives range 5 and axis 0..5, all at zero an axis 0..1. With no
            // points at all, maxy stays -Infinity and miny +Infinity, so range is -Infinity and pow
            // is NaN.
            if (range == 0) //All data is the same value
            {
                if (maxy == 0) maxy = 1;
                range = Math.Abs(maxy);
                if (maxy < 0) maxy = 0;
                if (miny > 0) miny = 0;
            }
            // The step's power of ten comes from the span. For example, a range of 0.37 gives
            // log10 of about -0.43 and pow -1, a step of 0.1.
            double pow = Math.Floor(Math.Log10(range));

            //Alter maxy and miny if they aren't meaningfull numbers.
            do
            {
                //calculates the number of major units needed to span the range.
                int numberOfMajorUnits = (int)((Math.Abs(Math.Ceiling(maxy / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits + Math.Abs(Math.Floor(miny / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits) / g.yAxis.MajorUnits);
                g.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, pow);
                g.yAxis.MinorUnits = g.yAxis.MajorUnits / 2;
                // For example, a count of 2 with pow 0 stops with a major step of 0.5 and a minor
                // step of 0.25.
                if (numberOfMajorUnits < 10)
                {
                    if (numberOfMajorUnits <= 3)
                    {
                        g.yAxis.MajorUnits /= 2;
                        g.yAxis.MinorUnits /= 2;
                    }
                    break;
                }
                g.yAxis.MajorUnits *= 2;
                g.yAxis.MinorUnits *= 2;
            } while (true);

            // Rounds both ends outward to whole steps: with a step of 0.5, maxy 0.8 becomes 1.0
            // and miny -0.3 becomes -0.5.
            maxy = Math.Ceiling(maxy / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            miny = Math.Floor(miny / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            g.yAxis.MinValue = miny;
            g.yAxis.MaxValue = maxy;

            // The fills come after DrawOnCanvas, which lays out the graph on the canvas they are
            // drawn on.
            g.DrawOnCanvas(ref cvsDeflections);

            // Shades red between -d and the blue curve, and between the black curve and +d.
            g.FillArea(aDeflect, maxLine, Brushes.Red);
            g.FillArea(maxPoints, minPoints, Brushes.Red);
        }

        /// <summary>
        /// Draws the inside face stress diagram.
        /// </summary>
        private void DrawInsideFaceStressDiagram()
        {
            // Without results or a project nothing is drawn, and the canvas stays cleared.
            if (Properties == null) return;
            CompressionProject project = Properties.Project;
            if (project == null) return;

            Graph g = new Graph();
            g.xAxis.AxisLocation = AxisLocations.Minimum;
            g.xAxis.LabelPosition = LabelPositions.NextToAxis;
            g.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            g.xAxis.StringFormatCode = "0.0";
            g.xAxis.ManualAxisLocation = 0;
            g.xAxis.MinValue = 0;
            double dmax = Properties.Project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            g.xAxis.MaxValue = dmax;
            g.xAxis.MajorUnits = dmax / 5.0;
            g.xAxis.MinorUnits = dmax / 10.0;
            g.yAxis.LabelProperties.Text = "Stress (" + project.Settings.PressureSmall_Str + ")";
            g.yAxis.StringFormatCode = "0";
            g.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            g.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            g.yAxis.TickProperties.TextAngle = 90;
            g.yAxis.LabelProperties.TextAngle = 90;
            g.Border.Visibility = Visibility.Hidden;
            g.Title.Visible = false;
            g.Legend.Visible = false;
            g.Margin = margins;

            BaseSeries sigMax = new BaseSeries();
            BaseSeries critSigMax = new BaseSeries();
            foreach (DesignParameters r in Properties.MaxResult)
            {
                double x = r.Location * dmax;
                // The inside face uses BotStress. Each MaxResult point is paired with
                // TensionLimit, and each MinResult point below with CompressionLimit.
                double y = r.BotStress.Value.Convert(Pressure.PSI, project.Settings.PressureSmall);
                double yy = r.TensionLimit.Convert(Pressure.PSI, project.Settings.PressureSmall);
                sigMax.Data.Add(new Point2D(x, y));
                // The limit series stay out of g.Data, so they do not widen the y range and are
                // used only as fill boundaries.
                critSigMax.Data.Add(new Point2D(x, yy));
            }
            sigMax.LineProperties.Stroke = Brushes.Black;
            g.Data.Add(sigMax);

            BaseSeries sigMin = new BaseSeries();
            sigMin.PointProperties.Visibility = Visibility.Hidden;
            BaseSeries critSigMin = new BaseSeries();
            foreach (DesignParameters r in Properties.MinResult)
            {
                double x = r.Location * dmax;
                double y = r.BotStress.Value.Convert(Pressure.PSI, project.Settings.PressureSmall);
                double yy = r.CompressionLimit.Convert(Pressure.PSI, project.Settings.PressureSmall);
                sigMin.Data.Add(new Point2D(x, y));
                critSigMin.Data.Add(new Point2D(x, yy));
            }
            sigMin.LineProperties.Stroke = Brushes.Blue;
            g.Data.Add(sigMin);

            double maxy = Double.NegativeInfinity;
            double miny = Double.PositiveInfinity;

            foreach (BaseSeries bs in g.Data)
            {
                foreach (Point2D p in bs.Data)
                {
                    maxy = Math.Max(maxy, p.Y);
                    miny = Math.Min(miny, p.Y);
                }
            }

            double range = maxy - miny;
            if (range == 0) //All data is the same value
            {
                range = Math.Abs(maxy);
                if (maxy < 0) maxy = 0;
                if (miny > 0) miny = 0;
            }
            // The step search, the example values and the rounding below follow the same rules as
            // in the deflection diagram.
            double pow = Math.Floor(Math.Log10(range));

            //Alter maxy and miny if they aren't meaningfull numbers.
            int numberOfMajorUnits;
            do
            {
                //calculates the number of major units needed to span the range.
                numberOfMajorUnits = (int)((Math.Abs(Math.Ceiling(maxy / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits + Math.Abs(Math.Floor(miny / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits) / g.yAxis.MajorUnits);
                g.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, pow);
                g.yAxis.MinorUnits = g.yAxis.MajorUnits / 2;
                if (numberOfMajorUnits < 10)
                {
                    if (numberOfMajorUnits <= 3)
                    {
                        g.yAxis.MajorUnits /= 2;
                        g.yAxis.MinorUnits /= 2;
                    }
                    break;
                }
                g.yAxis.MajorUnits *= 2;
                g.yAxis.MinorUnits *= 2;
            } while (true);

            maxy = Math.Ceiling(maxy / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            miny = Math.Floor(miny / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;

            // These checks read the axis values before miny and maxy are assigned. If any is NaN,
            // nothing is drawn and the canvas stays cleared.
            if (!Double.IsNaN(g.yAxis.MajorUnits) && !Double.IsNaN(g.yAxis.MinorUnits) && !Double.IsNaN(g.yAxis.MaxValue) && !Double.IsNaN(g.yAxis.MinValue))
            {
                // The x values come from dmax, so a NaN member height stops the drawing here.
                if (!Double.IsNaN(g.xAxis.MajorUnits) && !Double.IsNaN(g.xAxis.MinorUnits) && !Double.IsNaN(g.xAxis.MaxValue) && !Double.IsNaN(g.xAxis.MinValue))
                {
                    g.yAxis.MinValue = miny;
                    g.yAxis.MaxValue = maxy;

                    g.DrawOnCanvas(ref cvsInsideFaceStress);

                    // Shades red between each limit curve and its stress curve.
                    g.FillArea(critSigMax, sigMax, Brushes.Red);
                    g.FillArea(critSigMin, sigMin, Brushes.Red);
                }
            }
        }

        /// <summary>
        /// Draws the outside face stress diagram.
        /// </summary>
        private void DrawOutsideFaceStressDiagram()
        {
            // The outside face follows the inside-face steps, but plots TopStress instead of
            // BotStress.
            if (Properties == null) return;
            CompressionProject project = Properties.Project;
            if (project == null) return;

            Graph g = new Graph();
            g.xAxis.AxisLocation = AxisLocations.Minimum;
            g.xAxis.LabelPosition = LabelPositions.NextToAxis;
            g.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            g.xAxis.StringFormatCode = "0.0";
            g.xAxis.ManualAxisLocation = 0;
            g.xAxis.MinValue = 0;
            double dmax = Properties.Project.Member.Height.Convert(Length.FT, project.Settings.LengthSmall);
            g.xAxis.MaxValue = dmax;
            g.xAxis.MajorUnits = dmax / 5.0;
            g.xAxis.MinorUnits = dmax / 10.0;
            g.yAxis.LabelProperties.Text = "Stress (" + project.Settings.PressureSmall_Str + ")";
            g.yAxis.StringFormatCode = "0";
            g.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            g.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            g.yAxis.TickProperties.TextAngle = 90;
            g.yAxis.LabelProperties.TextAngle = 90;
            g.Border.Visibility = Visibility.Hidden;
            g.Title.Visible = false;
            g.Legend.Visible = false;
            g.Margin = margins;

            BaseSeries sigMax = new BaseSeries();
            BaseSeries critSigMax = new BaseSeries();
            foreach (DesignParameters r in Properties.MaxResult)
            {
                double x = r.Location * dmax;
                // TopStress is converted from psi to the project's small pressure unit, as is each
                // limit.
                double y = r.TopStress.Value.Convert(Pressure.PSI, project.Settings.PressureSmall);
                double yy = r.TensionLimit.Convert(Pressure.PSI, project.Settings.PressureSmall);
                sigMax.Data.Add(new Point2D(x, y));
                critSigMax.Data.Add(new Point2D(x, yy));
            }
            sigMax.LineProperties.Stroke = Brushes.Black;
            g.Data.Add(sigMax);

            BaseSeries sigMin = new BaseSeries();
            sigMin.PointProperties.Visibility = Visibility.Hidden;
            BaseSeries critSigMin = new BaseSeries();
            foreach (DesignParameters r in Properties.MinResult)
            {
                double x = r.Location * dmax;
                double y = r.TopStress.Value.Convert(Pressure.PSI, project.Settings.PressureSmall);
                double yy = r.CompressionLimit.Convert(Pressure.PSI, project.Settings.PressureSmall);
                sigMin.Data.Add(new Point2D(x, y));
                critSigMin.Data.Add(new Point2D(x, yy));
            }
            sigMin.LineProperties.Stroke = Brushes.Blue;
            g.Data.Add(sigMin);

            double maxy = Double.NegativeInfinity;
            double miny = Double.PositiveInfinity;

            foreach (BaseSeries bs in g.Data)
            {
                foreach (Point2D p in bs.Data)
                {
                    maxy = Math.Max(maxy, p.Y);
                    miny = Math.Min(miny, p.Y);
                }
            }

            // The same all-equal fallback and power-of-ten step search as for the inside face.
            double range = maxy - miny;
            if (range == 0) //All data is the same value
            {
                range = Math.Abs(maxy);
                if (maxy < 0) maxy = 0;
                if (miny > 0) miny = 0;
            }
            double pow = Math.Floor(Math.Log10(range));

            //Alter maxy and miny if they aren't meaningfull numbers.
            int numberOfMajorUnits;
            do
            {
                //calculates the number of major units needed to span the range.
                numberOfMajorUnits = (int)((Math.Abs(Math.Ceiling(maxy / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits + Math.Abs(Math.Floor(miny / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits) / g.yAxis.MajorUnits);
                g.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, pow);
                g.yAxis.MinorUnits = g.yAxis.MajorUnits / 2;
                if (numberOfMajorUnits < 10)
                {
                    if (numberOfMajorUnits <= 3)
                    {
                        g.yAxis.MajorUnits /= 2;
                        g.yAxis.MinorUnits /= 2;
                    }
                    break;
                }
                g.yAxis.MajorUnits *= 2;
                g.yAxis.MinorUnits *= 2;
            } while (true);

            maxy = Math.Ceiling(maxy / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            miny = Math.Floor(miny / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;

            // Nothing is drawn if any axis value checked here is NaN. miny and maxy are applied
            // only after these checks pass.
            if (!Double.IsNaN(g.yAxis.MajorUnits) && !Double.IsNaN(g.yAxis.MinorUnits) && !Double.IsNaN(g.yAxis.MaxValue) && !Double.IsNaN(g.yAxis.MinValue))
            {
                if (!Double.IsNaN(g.xAxis.MajorUnits) && !Double.IsNaN(g.xAxis.MinorUnits) && !Double.IsNaN(g.xAxis.MaxValue) && !Double.IsNaN(g.xAxis.MinValue))
                {
                    g.yAxis.MinValue = miny;
                    g.yAxis.MaxValue = maxy;

                    g.DrawOnCanvas(ref cvsOutsideFaceStress);

                    // The red fills bound the tension limit against the MaxResult stresses and the
                    // compression limit against the MinResult stresses.
                    g.FillArea(critSigMax, sigMax, Brushes.Red);
                    g.FillArea(critSigMin, sigMin, Brushes.Red);
                }
            }
        }

        /// <summary>
        /// Update when properties change
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Redraws all three diagrams; the summary text blocks are refreshed only by
            // Update(CompressionProject).
            this.Update();
        }
    }
}
