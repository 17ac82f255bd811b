/*
 * A WPF panel that reports the controlling load-combination results for a compression member. It
 * shows text summaries, section views and three diagrams (moment, shear and utilization) built
 * with the Renledex Graph library. Results come from a ControllingLoadCombinationResultProperties
 * object held in the Properties dependency property. Assigning that object, or raising a change on
 * it, clears and redraws the three canvases. Update(project) also refills the text blocks and
 * section panels. Moving the mouse over the shear canvas highlights the nearest curve and labels
 * the vertex under the cursor in graph units.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core.Geometry;
using Renledex.Core.Project;
using Renledex.Graphics.Graphs;
using Renledex.Graphics.Graphs.Series;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Point = System.Windows.Point;

namespace Renledex.Interface.Compression
{
    public partial class ControllingLoadCombinationResult : StackPanel, INotifyPropertyChanged, IComponentConnector
    {
        /// <summary>
        /// Registered as an attached property whose change callback redraws the diagrams. Writing
        /// it through SetValue or a binding runs that callback, but it skips the subscription
        /// bookkeeping that the CLR setter below performs.
        /// </summary>
        public static DependencyProperty PropertiesProperty =
            DependencyProperty.RegisterAttached("Properties", typeof(ControllingLoadCombinationResultProperties),
                typeof(ControllingLoadCombinationResult),
                new FrameworkPropertyMetadata(null, PropertiesPropertyChanged));

        /// <summary>
        /// Marker dot that cvsShear_MouseMove currently shows, or null when none is shown;
        /// RemovePoint detaches it before a new one is made.
        /// </summary>
        private Ellipse pt;

        /// <summary>
        /// Coordinate label paired with pt; it is created, placed and removed alongside the marker.
        /// </summary>
        private TextBlock ptText;

        /// <summary>
        /// Graph margins of 40 left, 15 top, 10 right and 25 bottom, used by the moment diagram.
        /// </summary>
        private Thickness margins = new Thickness(40.0, 15.0, 10.0, 25.0);

        /// <summary>
        /// InitializeComponent builds the named XAML elements (text blocks, wrap panels, canvases,
        /// flexSec, shearSec) that every Update path writes into, so it must run first.
        /// </summary>
        public ControllingLoadCombinationResult()
        {
            InitializeComponent();
        }

        public ControllingLoadCombinationResultProperties Properties
        {
            get { return GetValue(PropertiesProperty) as ControllingLoadCombinationResultProperties; }
            set
            {
                // Assigning the same object again returns here, so the change handler is never
                // subscribed twice and no redraw happens.
                if (Properties == value)
                {
                    return;
                }
                if (value != null)
                {
                    // Subscribing lets edits inside the results object trigger
                    // Properties_PropertyChanged, which redraws the diagrams.
                    value.PropertyChanged += Properties_PropertyChanged;
                }
                // The old value is read before SetValue, because afterwards the getter already
                // returns the new object.
                var oldProperties = Properties;
                if (oldProperties != null)
                {
                    oldProperties.PropertyChanged -= Properties_PropertyChanged;
                }
                // SetValue fires PropertiesPropertyChanged, which calls Update, so together with
                // the explicit Update below the diagrams are drawn twice per assignment.
                SetValue(PropertiesProperty, value);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Properties"));
                }
                Update();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the polyline vertex whose X is closest to x, with no interpolation between
        /// vertices. Ties keep the earlier vertex, and an empty polyline yields (0, 0). Example:
        /// vertices at X = 0, 10 and 20 with x = 14 give the vertex at X = 10, since 4 &lt; 6.
        /// </summary>
        public Point Evaluate(Polyline ln, double x)
        {
            var result = new Point();
            var bestDistance = double.PositiveInfinity;
            foreach (var point in ln.Points)
            {
                var distance = Math.Abs(point.X - x);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    result = point;
                }
            }
            return result;
        }

        /// <summary>
        /// Collects the Polyline elements among what InterfaceHelpers.GetChildren returns for the
        /// canvas. Other element types, such as axes text, are skipped.
        /// </summary>
        public List<Polyline> GetCurves(Canvas cvs)
        {
            var list = new List<Polyline>();
            foreach (var uiElement in InterfaceHelpers.GetChildren(cvs, true))
            {
                var polyline = uiElement as Polyline;
                if (polyline != null)
                {
                    list.Add(uiElement as Polyline);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the polyline closest to pt, or null if even the closest one is not strictly
        /// nearer than tolerance. A polyline's distance is the least of its vertex distances and of
        /// its perpendicular segment distances where the projection lands on the segment. Example:
        /// with tolerance 15, curves at 20 and 8 return the second, and curves at 20 and 18 return
        /// null. A polyline with fewer than two points keeps an infinite distance and is never
        /// chosen. A duplicate entry in lines makes Dictionary.Add throw.
        /// </summary>
        public Polyline NearestCurve(List<Polyline> lines, Point pt, double tolerance)
        {
            Polyline result = null;
            var dictionary = new Dictionary<Polyline, double>();
            foreach (var key in lines)
            {
                dictionary.Add(key, double.PositiveInfinity);
            }
            var point2D = new Point2D(pt.X, pt.Y);
            foreach (var polyline in lines)
            {
                for (var index = 0; index < polyline.Points.Count - 1; index++)
                {
                    var start = new Point2D(polyline.Points[index].X, polyline.Points[index].Y);
                    var end = new Point2D(polyline.Points[index + 1].X, polyline.Points[index + 1].Y);
                    var lineSegment2D = new LineSegment2D(start, end);
                    var segmentDistance = lineSegment2D.DistanceToPoint(point2D);
                    // Endpoint distances are always taken, so a point lying beyond a segment's
                    // ends is still measured, to the nearest vertex.
                    var startDistance = start.DistanceTo(point2D);
                    var endDistance = end.DistanceTo(point2D);
                    dictionary[polyline] = Renledex.Utilities.DoubleExtensionMethods.Min(dictionary[polyline], startDistance);
                    dictionary[polyline] = Renledex.Utilities.DoubleExtensionMethods.Min(dictionary[polyline], endDistance);
                    // Perpendicular distance only counts when ProjectionOnSegment is true.
                    // Otherwise it would measure against the infinite line through the segment.
                    if (lineSegment2D.ProjectionOnSegment(point2D))
                    {
                        dictionary[polyline] = Renledex.Utilities.DoubleExtensionMethods.Min(dictionary[polyline], segmentDistance);
                    }
                }
            }
            var nearestDistance = double.PositiveInfinity;
            // The result is set only on a new minimum below tolerance. If the overall minimum
            // exceeds tolerance, no earlier curve can be under it, so null is returned.
            foreach (var curve in lines)
            {
                if (dictionary[curve] < nearestDistance)
                {
                    nearestDistance = dictionary[curve];
                    if (nearestDistance < tolerance)
                    {
                        result = curve;
                    }
                }
            }
            return result;
        }

        public void Update(CompressionProject project)
        {
            // Going through the setter swaps event subscriptions and redraws the diagrams. When
            // the project has no controlling results, the method returns and the text blocks keep
            // whatever they last showed.
            Properties = project.Member.Output.ControllingResults;
            if (Properties == null)
            {
                return;
            }
            // Utilization is shown to two decimals and its location to one decimal in inches, e.g.
            // "0.87 @ 42.0 in".
            tbMaxFlexUtil.Text = string.Format("{0:0.00} @ {1:0.0} in", Properties.MaxFlexureUtilization, Properties.MaxFlexureUtilizationLocation);
            tbMaxShearUtil.Text = string.Format("{0:0.00} @ {1:0.0} in", Properties.MaxShearUtilization,
                Properties.MaxShearUtilizationLocation);
            if (Properties.FlexureSection != null)
            {
                // Relies on the XAML layout of flexSec: child 0 is the title TextBlock and child 1
                // the ucWallSection. If that changes, the as cast yields null and the next member
                // access throws.
                var flexureTitle = flexSec.Children[0] as TextBlock;
                // Without a controlling moment combination, the title and section view keep their
                // previous content.
                if (Properties.FlexureSection.Parameters.Forces.Mz.Combo != null)
                {
                    flexureTitle.Text = "8.4 Flexure " + Properties.FlexureSection.Location + " (" +
                                        Properties.FlexureSection.Parameters.Forces.Mz.Combo + ")";
                    // A new view model is assigned each time, and Update makes the section control
                    // render it.
                    var ucWallSection = flexSec.Children[1] as ucWallSection;
                    ucWallSection.ViewModel = new ucWallSectionViewModel
                    {
                        Parameters = Properties.FlexureSection.Parameters,
                        Member = Properties.FlexureSection.Member,
                        Information = Properties.FlexureSection.Information
                    };
                    ucWallSection.Update();
                }
            }
            // Same layout assumption as flexSec: title first, ucWallSection second.
            var shearTitle = shearSec.Children[0] as TextBlock;
            if (Properties.ShearSection != null)
            {
                if (Properties.ShearSection.Parameters.Forces.Fy.Combo != null)
                {
                    shearTitle.Text = "8.5 Shear " + Properties.ShearSection.Location + " (" +
                                      Properties.ShearSection.Parameters.Forces.Fy.Combo + ")";
                    var shearView = shearSec.Children[1] as ucWallSection;
                    shearView.ViewModel = new ucWallSectionViewModel
                    {
                        Parameters = Properties.ShearSection.Parameters,
                        Member = Properties.ShearSection.Member,
                        Information = Properties.ShearSection.Information
                    };
                    shearView.Update();
                }
            }
            tbMaxShear.Text = string.Format("{0:0.0} kips @ {1:0.0} in", Properties.MaxShear, Properties.MaxShearLocation);
            tbMinShear.Text = string.Format("{0:0.0} kips @ {1:0.0} in", Properties.MinShear, Properties.MinShearLocation);
            // Clearing first keeps repeated updates from piling up old entries; a null list leaves
            // the panel empty.
            wpZeroShearLocs.Children.Clear();
            if (Properties.ZeroShearLocations != null)
            {
                for (var i = 0; i < Properties.ZeroShearLocations.Count; i++)
                {
                    var textBlock = new TextBlock();
                    // Each location is padded with spaces so adjacent entries in the wrap panel
                    // stay apart.
                    textBlock.Text = string.Format(" {0:0.0} ", Properties.ZeroShearLocations[i]);
                    wpZeroShearLocs.Children.Add(textBlock);
                }
            }
            tbMaxMoment.Text = string.Format("{0:0.0} kip-ft @ {1:0.0} in", Properties.MaxMoment, Properties.MaxMomentLocation);
            tbMinMoment.Text = string.Format("{0:0.0} kip-ft @ {1:0.0} in", Properties.MinMoment, Properties.MinMomentLocation);
            // Contraflexure points are the zero-moment locations, rebuilt the same way as the
            // zero-shear list.
            wpContraflexure.Children.Clear();
            if (Properties.ZeroMomentLocations != null)
            {
                for (var j = 0; j < Properties.ZeroMomentLocations.Count; j++)
                {
                    var textBlock = new TextBlock();
                    textBlock.Text = string.Format(" {0:0.0} ", Properties.ZeroMomentLocations[j]);
                    wpContraflexure.Children.Add(textBlock);
                }
            }
            // Rebuilt last, after the fixed flexure and shear sections, so the extra sections
            // follow them.
            UpdateAdditionalSections();
        }

        /// <summary>
        /// Rebuilds additionalSectionsStack with one title-plus-view panel per SectionViews entry,
        /// in list order. Stack child i therefore matches SectionViews[i], which
        /// UpdateAdditionalSection depends on. A null Properties or SectionViews leaves the stack
        /// empty.
        /// </summary>
        public void UpdateAdditionalSections()
        {
            var children = additionalSectionsStack.Children;
            children.Clear();
            if (Properties == null || Properties.SectionViews == null)
            {
                return;
            }
            var number = 1;
            foreach (var sectionViewProperties in Properties.SectionViews)
            {
                var stackPanel = new StackPanel();
                DocumentOutline.SetAllowSplit(stackPanel, false);
                var ucWallSection = new ucWallSection();
                ucWallSection.ViewModel = new ucWallSectionViewModel
                {
                    Parameters = sectionViewProperties.Parameters,
                    Member = sectionViewProperties.Member,
                    Information = sectionViewProperties.Information
                };
                ucWallSection.Update();
                var tb = new TextBlock();
                // Headings continue the numbering after 8.5: the first entry is "8.6", the second
                // "8.7", and so on, followed by location and label.
                tb.Text = string.Concat("8.", 5 + number, " ", sectionViewProperties.Location, " ",
                    sectionViewProperties.Label);
                tb.FontWeight = FontWeights.SemiBold;
                tb.Margin = new Thickness(12.0, 0.0, 0.0, 0.0);
                stackPanel.Children.Add(tb);
                stackPanel.Children.Add(ucWallSection);
                additionalSectionsStack.Children.Add(stackPanel);
                number++;
            }
        }

        /// <summary>
        /// Recomputes the controlling flexure and shear results at Sections[index] and stores them
        /// in SectionViews at 2 × index and 2 × index + 1. It then swaps the matching two panels in
        /// additionalSectionsStack. This assumes two section views per section, flexure then shear,
        /// and a stack already built by UpdateAdditionalSections. An index outside that range
        /// throws.
        /// </summary>
        internal void UpdateAdditionalSection(int index)
        {
            var location = Properties.Sections[index].Location;
            var flexureParameters = Properties.ControllingFlexureSection(location);
            var shearParameters = Properties.ControllingShearSection(location);
            Properties.SectionViews[2 * index].Parameters = flexureParameters;
            Properties.SectionViews[2 * index + 1].Parameters = shearParameters;
            var stackPanel = new StackPanel();
            var ucWallSection = new ucWallSection();
            ucWallSection.ViewModel = new ucWallSectionViewModel
            {
                Parameters = flexureParameters,
                Member = Properties.SectionViews[index].Member,
                Information = Properties.SectionViews[index].Information
            };
            ucWallSection.Update();
            var textBlock = new TextBlock();
            // Location is multiplied by member height, so it is a fraction of the height; 0.25 on
            // a 12 ft member prints 3 ft. With index 1 the headings are 8.3.4 (flexure) and 8.3.5
            // (shear).
            textBlock.Text = string.Concat("8.3.", 2 + 2 * index, " Flexure Section - ",
                EyeshotUltilies.FeetToString(flexureParameters.Location * Properties.Project.Member.Height,
                    Units.USCustomary, true), "from Bottom");
            textBlock.Margin = new Thickness(12.0, 0.0, 0.0, 0.0);
            textBlock.FontWeight = FontWeights.SemiBold;
            stackPanel.Children.Add(textBlock);
            stackPanel.Children.Add(ucWallSection);
            var shearPanel = new StackPanel();
            var shearView = new ucWallSection();
            shearView.ViewModel = new ucWallSectionViewModel
            {
                Parameters = shearParameters,
                Member = Properties.SectionViews[index].Member,
                Information = Properties.SectionViews[index].Information
            };
            shearView.Update();
            var shearTitle = new TextBlock();
            shearTitle.Text = string.Concat("8.3.", 3 + 2 * index, " Shear Section - ",
                EyeshotUltilies.FeetToString(shearParameters.Location * Properties.Project.Member.Height,
                    Units.USCustomary, true), "from Bottom");
            shearTitle.Margin = new Thickness(12.0, 0.0, 0.0, 0.0);
            shearTitle.FontWeight = FontWeights.SemiBold;
            shearPanel.Children.Add(shearTitle);
            shearPanel.Children.Add(shearView);
            // After the first removal, the child that was at 2 × index + 1 shifts down to 2 ×
            // index, so the second call removes it.
            additionalSectionsStack.Children.RemoveAt(2 * index);
            additionalSectionsStack.Children.RemoveAt(2 * index);
            DocumentOutline.SetAllowSplit(stackPanel, false);
            DocumentOutline.SetAllowSplit(shearPanel, false);
            // The new panels are placed back at 2 × index and 2 × index + 1.
            additionalSectionsStack.Children.Insert(2 * index, stackPanel);
            additionalSectionsStack.Children.Insert(2 * index + 1, shearPanel);
        }

        /// <summary>
        /// The dependency-property callback forwards any value change to the instance's Update,
        /// which redraws the three diagrams.
        /// </summary>
        private static void PropertiesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as ControllingLoadCombinationResult).Update();
        }

        /// <summary>
        /// A 4 × 4 black dot; cvsShear_MouseMove centres it on the chosen vertex by offsetting half
        /// its size.
        /// </summary>
        private Ellipse CreatePoint()
        {
            return new Ellipse
            {
                Width = 4.0,
                Height = 4.0,
                Fill = Brushes.Black
            };
        }

        /// <summary>
        /// Maps a canvas position back to graph units, assuming the axes span the full canvas width
        /// and height, with y flipped because canvas Y grows downward. Example: a 400 wide canvas
        /// with x from 0 to 20 and loc.X = 100 gives 5.0. A 200 high canvas with y from −10 to 10
        /// and loc.Y = 50 gives 150/200 × 20 − 10 = 5.0.
        /// </summary>
        private TextBlock CreatePointText(Point loc, Graph graph, Canvas cvs)
        {
            // Alpha 175 of 255 gives a semi-opaque white backing so the label stays readable over
            // the curves.
            var color = Color.FromArgb(175, byte.MaxValue, byte.MaxValue, byte.MaxValue);
            var textBlock = new TextBlock
            {
                Background = new SolidColorBrush(color)
            };
            var xRange = graph.xAxis.MaxValue - graph.xAxis.MinValue;
            var xValue = loc.X / cvs.Width * xRange + graph.xAxis.MinValue;
            var yRange = graph.yAxis.MaxValue - graph.yAxis.MinValue;
            var yValue = (cvs.Height - loc.Y) / cvs.Height * yRange + graph.yAxis.MinValue;
            textBlock.Text = string.Format("({0:0.0}, {1:0.0})", xValue, yValue);
            return textBlock;
        }

        private void cvsShear_MouseMove(object sender, MouseEventArgs e)
        {
            // The drawn graph sits in the second child of the canvas that raised the event, and
            // the point lookup works in that inner canvas's coordinates.
            var canvas = (sender as Canvas).Children[1] as Canvas;
            // The old marker and label are removed first, so only one pair is ever on screen.
            RemovePoint();
            RemovePointText();
            var lines = GetCurves(canvas);
            var position = e.GetPosition(canvas);
            // Tolerance is in the inner canvas's units, the same space GetPosition returns.
            double tolerance = 15;
            // Every curve is reset to thin black first, so only the current nearest curve stays
            // highlighted.
            foreach (var polyline in lines)
            {
                polyline.StrokeThickness = 1.0;
                polyline.Stroke = Brushes.Black;
            }
            var nearest = NearestCurve(lines, position, tolerance);
            if (nearest == null)
            {
                return;
            }
            // Tag is expected to hold the Graph that drew this canvas; CreatePointText reads its
            // axis ranges.
            var graph = canvas.Tag as Graph;
            nearest.StrokeThickness = 1.5;
            nearest.Stroke = Brushes.Blue;
            // The marker snaps to the nearest vertex by X, not to the exact cursor point, while
            // the label is placed at the cursor.
            var point = Evaluate(nearest, position.X);
            pt = CreatePoint();
            ptText = CreatePointText(point, graph, canvas);
            canvas.Children.Add(pt);
            Canvas.SetLeft(pt, point.X - pt.Width / 2.0);
            Canvas.SetTop(pt, point.Y - pt.Height / 2.0);
            Canvas.SetLeft(ptText, position.X + 3.0);
            // The label has not been laid out yet, so Measure is needed for DesiredSize to hold a
            // height. The label can then sit 3 units above the cursor.
            ptText.Measure(new Size(1000.0, 1000.0));
            Canvas.SetTop(ptText, position.Y - 3.0 - ptText.DesiredSize.Height);
            canvas.Children.Add(ptText);
        }

        /// <summary>
        /// Plots the minimum and maximum moment envelopes against location and shades their gap to
        /// the matching nominal capacity in red. Location runs from 0 to the member height
        /// converted from feet into the small length unit, with majors at a fifth and minors at a
        /// tenth of it. Moments and capacities are converted from lb-in into the large moment unit.
        /// </summary>
        private void DrawMomentDiagram()
        {
            if (Properties == null || Properties.Project == null)
            {
                return;
            }
            var graph = new Graph();
            graph.xAxis.AxisLocation = AxisLocations.Minimum;
            graph.xAxis.ManualAxisLocation = 0.0;
            graph.xAxis.LabelPosition = LabelPositions.Low;
            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            graph.xAxis.StringFormatCode = "0.0";
            graph.yAxis.LabelProperties.TextAngle = 90.0;
            graph.yAxis.LabelProperties.Text = "Moment (" + Properties.MomentString + ")";
            graph.yAxis.StringFormatCode = "0";
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.yAxis.TickProperties.TextAngle = 90.0;
            var height = Renledex.Utilities.DoubleExtensionMethods.Convert(Properties.Project.Member.Height, Length.FT,
                Properties.Project.Settings.LengthSmall);
            graph.xAxis.MinorUnits = height / 10.0;
            graph.xAxis.MajorUnits = height / 5.0;
            graph.xAxis.MinValue = 0.0;
            graph.xAxis.MaxValue = height;
            graph.Margin = margins;
            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            var minMomentSeries = new BaseSeries();
            minMomentSeries.PointProperties.Visibility = Visibility.Collapsed;
            // The capacity series stay out of graph.Data, so they play no part in the y range
            // below; they are used only as fill bounds.
            var minCapacitySeries = new BaseSeries();
            foreach (var designParameters in Properties.MinMomentResults)
            {
                var location = designParameters.Location * height;
                var moment = Renledex.Utilities.DoubleExtensionMethods.Convert(designParameters.Forces.Mz.Value, Moment.LBIN,
                    Properties.Project.Settings.MomentLarge);
                var capacity = Renledex.Utilities.DoubleExtensionMethods.Convert(designParameters.FlexureCapacityNominalNegative,
                    Moment.LBIN, Properties.Project.Settings.MomentLarge);
                // The capacity follows the sign of the moment: positive moments use the positive
                // nominal capacity, while zero and negative moments keep the negative one.
                if (moment > 0.0)
                {
                    capacity = Renledex.Utilities.DoubleExtensionMethods.Convert(designParameters.FlexureCapacityNominalPositive,
                        Moment.LBIN, Properties.Project.Settings.MomentLarge);
                }
                minMomentSeries.Data.Add(new Point2D(location, moment));
                minCapacitySeries.Data.Add(new Point2D(location, capacity));
            }
            minMomentSeries.LineProperties.Stroke = Brushes.Blue;
            graph.Data.Add(minMomentSeries);
            var maxMomentSeries = new BaseSeries();
            maxMomentSeries.PointProperties.Visibility = Visibility.Collapsed;
            var maxCapacitySeries = new BaseSeries();
            foreach (var parameters in Properties.MaxMomentResults)
            {
                var location = parameters.Location * height;
                var moment = Renledex.Utilities.DoubleExtensionMethods.Convert(parameters.Forces.Mz.Value, Moment.LBIN,
                    Properties.Project.Settings.MomentLarge);
                var capacity = Renledex.Utilities.DoubleExtensionMethods.Convert(parameters.FlexureCapacityNominalNegative,
                    Moment.LBIN, Properties.Project.Settings.MomentLarge);
                if (moment > 0.0)
                {
                    capacity = Renledex.Utilities.DoubleExtensionMethods.Convert(parameters.FlexureCapacityNominalPositive,
                        Moment.LBIN, Properties.Project.Settings.MomentLarge);
                }
                maxMomentSeries.Data.Add(new Point2D(location, moment));
                maxCapacitySeries.Data.Add(new Point2D(location, capacity));
            }
            maxMomentSeries.LineProperties.Stroke = Brushes.Black;
            graph.Data.Add(maxMomentSeries);
            // The range spans both moment envelopes. With no results at all, max and min stay
            // infinite, the range is not zero, and Log10 gives NaN.
            var max = double.NegativeInfinity;
            var min = double.PositiveInfinity;
            foreach (var series in graph.Data)
            {
                foreach (var point2D in series.Data)
                {
                    max = Math.Max(max, point2D.Y);
                    min = Math.Min(min, point2D.Y);
                }
            }
            var range = max - min;
            // A flat diagram has no range, so its magnitude is used instead and the axis is
            // stretched to include zero. All values at 5 plot from 0 to 5 with a unit of 1, and
            // all at 0 from 0 to 1.
            if (range == 0.0)
            {
                if (max == 0.0) max = 1.0;
                range = Renledex.Utilities.DoubleExtensionMethods.Abs(max);
                if (max < 0.0)
                {
                    max = 0.0;
                }
                if (min > 0.0)
                {
                    min = 0.0;
                }
            }
            // The major unit is the power of ten at or below the range. Example: max 37 and min
            // −12 give a range of 49, a major unit of 10 and a minor unit of 5.
            var exponent = Math.Floor(Math.Log10(range));
            graph.yAxis.MajorUnits = Renledex.Utilities.DoubleExtensionMethods.Power(10.0, exponent);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2.0;
            // Counts whole major units from zero up to the rounded-up max plus from zero down to
            // the rounded-down min. For 37 and −12 that is 4 + 2 = 6, which leaves the units
            // unchanged.
            var divisions =
                (int)
                ((Renledex.Utilities.DoubleExtensionMethods.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) *
                  graph.yAxis.MajorUnits +
                  Renledex.Utilities.DoubleExtensionMethods.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) *
                  graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);
            // Too many or too few ticks rescale both units. Example: max 120 and min 0 give a
            // major unit of 100 and 2 divisions, so the units halve to 50 and 25 and the axis runs
            // 0 to 150. Max 95 and min 0 give 10 divisions, so the major unit doubles to 20.
            if (divisions >= 10)
            {
                graph.yAxis.MajorUnits *= 2.0;
                graph.yAxis.MinorUnits *= 2.0;
            }
            else if (divisions <= 3)
            {
                graph.yAxis.MajorUnits /= 2.0;
                graph.yAxis.MinorUnits /= 2.0;
            }
            // The limits are rounded outward to whole major units, so the axis ends on a tick: 37
            // and −12 become 40 and −20.
            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            graph.DrawOnCanvas(ref cvsMoment);
            // The graph has already been drawn, but NaN axis values, e.g. from empty results, skip
            // the red fills.
            if (double.IsNaN(graph.yAxis.MajorUnits) || double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) || double.IsNaN(graph.yAxis.MinValue))
            {
                return;
            }
            if (double.IsNaN(graph.xAxis.MajorUnits) || double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) || double.IsNaN(graph.xAxis.MinValue))
            {
                return;
            }
            graph.FillArea(minMomentSeries, minCapacitySeries, Brushes.Red, true);
            graph.FillArea(maxMomentSeries, maxCapacitySeries, Brushes.Red, true);
        }

        /// <summary>
        /// Mirrors DrawMomentDiagram for shear. Fy is converted from lb into the large force unit.
        /// Capacity is made positive and also stored negated, so each envelope is bounded by
        /// ±capacity. The y-range, tick and NaN handling repeat the moment diagram's.
        /// </summary>
        private void DrawShearDiagram()
        {
            if (Properties == null || Properties.Project == null)
            {
                return;
            }
            var graph = new Graph();
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            graph.xAxis.StringFormatCode = "0.0";
            graph.yAxis.LabelProperties.TextAngle = 90.0;
            graph.yAxis.LabelProperties.Text = "Shear Force (" + Properties.ForceString + ")";
            graph.yAxis.StringFormatCode = "0";
            graph.yAxis.TickProperties.TextAngle = 90.0;
            var height = Renledex.Utilities.DoubleExtensionMethods.Convert(Properties.Project.Member.Height, Length.FT,
                Properties.Project.Settings.LengthSmall);
            graph.xAxis.AxisLocation = AxisLocations.Minimum;
            graph.xAxis.ManualAxisLocation = 0.0;
            graph.xAxis.LabelPosition = LabelPositions.Low;
            graph.xAxis.MinorUnits = height / 10.0;
            graph.xAxis.MajorUnits = height / 5.0;
            graph.xAxis.MinValue = 0.0;
            graph.xAxis.MaxValue = height;
            graph.Margin = new Thickness(40.0, 15.0, 10.0, 25.0);
            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            var minShearSeries = new BaseSeries();
            minShearSeries.PointProperties.Visibility = Visibility.Collapsed;
            var minCapacitySeries = new BaseSeries();
            var minNegativeCapacitySeries = new BaseSeries();
            foreach (var designParameters in Properties.MinShearResults)
            {
                var location = designParameters.Location * height;
                var shear = Renledex.Utilities.DoubleExtensionMethods.Convert(designParameters.Forces.Fy.Value, Force.LB,
                    Properties.Project.Settings.ForceLarge);
                // Abs makes the capacity magnitude independent of the stored sign, so the mirrored
                // series really sits below zero.
                var capacity = Renledex.Utilities.DoubleExtensionMethods.Abs(Renledex.Utilities.DoubleExtensionMethods.Convert(
                    designParameters.ShearCapacityNominal.Value, Force.LB, Properties.Project.Settings.ForceLarge));
                minShearSeries.Data.Add(new Point2D(location, shear));
                minCapacitySeries.Data.Add(new Point2D(location, capacity));
                minNegativeCapacitySeries.Data.Add(new Point2D(location, -capacity));
            }
            minShearSeries.LineProperties.Stroke = Brushes.Blue;
            graph.Data.Add(minShearSeries);
            var maxShearSeries = new BaseSeries();
            maxShearSeries.PointProperties.Visibility = Visibility.Collapsed;
            var maxCapacitySeries = new BaseSeries();
            var maxNegativeCapacitySeries = new BaseSeries();
            foreach (var parameters in Properties.MaxShearResults)
            {
                var location = parameters.Location * height;
                var shear = Renledex.Utilities.DoubleExtensionMethods.Convert(parameters.Forces.Fy.Value, Force.LB,
                    Properties.Project.Settings.ForceLarge);
                var capacity = Renledex.Utilities.DoubleExtensionMethods.Abs(Renledex.Utilities.DoubleExtensionMethods.Convert(
                    parameters.ShearCapacityNominal.Value, Force.LB, Properties.Project.Settings.ForceLarge));
                maxShearSeries.Data.Add(new Point2D(location, shear));
                maxCapacitySeries.Data.Add(new Point2D(location, capacity));
                maxNegativeCapacitySeries.Data.Add(new Point2D(location, -capacity));
            }
            maxShearSeries.LineProperties.Stroke = Brushes.Black;
            graph.Data.Add(maxShearSeries);
            var max = double.NegativeInfinity;
            var min = double.PositiveInfinity;
            foreach (var series in graph.Data)
            {
                foreach (var point2D in series.Data)
                {
                    max = Math.Max(max, point2D.Y);
                    min = Math.Min(min, point2D.Y);
                }
            }
            var range = max - min;
            // Same flat-range handling as the moment diagram: all-zero shear plots from 0 to 1.
            if (range == 0.0)
            {
                if (max == 0.0) max = 1.0;
                range = Renledex.Utilities.DoubleExtensionMethods.Abs(max);
                if (max < 0.0)
                {
                    max = 0.0;
                }
                if (min > 0.0)
                {
                    min = 0.0;
                }
            }
            var exponent = Math.Floor(Math.Log10(range));
            graph.yAxis.MajorUnits = Renledex.Utilities.DoubleExtensionMethods.Power(10.0, exponent);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2.0;
            var divisions =
                (int)
                ((Renledex.Utilities.DoubleExtensionMethods.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) *
                  graph.yAxis.MajorUnits +
                  Renledex.Utilities.DoubleExtensionMethods.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) *
                  graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);
            if (divisions >= 10)
            {
                graph.yAxis.MajorUnits *= 2.0;
                graph.yAxis.MinorUnits *= 2.0;
            }
            else if (divisions <= 3)
            {
                graph.yAxis.MajorUnits /= 2.0;
                graph.yAxis.MinorUnits /= 2.0;
            }
            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            graph.DrawOnCanvas(ref cvsShear);
            if (double.IsNaN(graph.yAxis.MajorUnits) || double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) || double.IsNaN(graph.yAxis.MinValue))
            {
                return;
            }
            if (double.IsNaN(graph.xAxis.MajorUnits) || double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) || double.IsNaN(graph.xAxis.MinValue))
            {
                return;
            }
            // Each envelope gets two red fills: one against +capacity and one against −capacity,
            // the latter with the series order swapped.
            graph.FillArea(minShearSeries, minCapacitySeries, Brushes.Red, false);
            graph.FillArea(minNegativeCapacitySeries, minShearSeries, Brushes.Red, false);
            graph.FillArea(maxShearSeries, maxCapacitySeries, Brushes.Red, false);
            graph.FillArea(maxNegativeCapacitySeries, maxShearSeries, Brushes.Red, false);
        }

        /// <summary>
        /// Plots flexure and shear utilization along the member with a constant 1.0 capacity line.
        /// Each flexure point comes from ControllingFlexureSection at a MinMomentResults location.
        /// Each shear point comes from ControllingShearSection at a MinShearResults location. The
        /// values attached as metadata carry the demand, capacity and controlling combination of
        /// each point.
        /// </summary>
        private void DrawUtilizationDiagram()
        {
            if (Properties == null || Properties.Project == null)
            {
                return;
            }
            var graph = new Graph();
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.yAxis.LabelProperties.TextAngle = 90.0;
            graph.yAxis.TickProperties.TextAngle = 90.0;
            graph.yAxis.StringFormatCode = "0.0";
            graph.yAxis.LabelProperties.Text = "Utilization";
            var height = Renledex.Utilities.DoubleExtensionMethods.Convert(Properties.Project.Member.Height, Length.FT,
                Properties.Project.Settings.LengthSmall);
            graph.xAxis.AxisLocation = AxisLocations.Minimum;
            graph.xAxis.ManualAxisLocation = 0.0;
            graph.xAxis.LabelPosition = LabelPositions.Low;
            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            graph.xAxis.StringFormatCode = "0.0";
            graph.xAxis.MinorUnits = height / 10.0;
            graph.xAxis.MajorUnits = height / 5.0;
            graph.xAxis.MinValue = 0.0;
            graph.xAxis.MaxValue = height;
            graph.Margin = new Thickness(40.0, 15.0, 10.0, 25.0);
            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            var utilzationSeries = new UtilzationSeries
            {
                Name = "Flexure"
            };
            utilzationSeries.PointProperties.Visibility = Visibility.Collapsed;
            var shearSeries = new UtilzationSeries
            {
                Name = "Shear"
            };
            shearSeries.PointProperties.Visibility = Visibility.Collapsed;
            shearSeries.LineProperties.Stroke = Brushes.Blue;
            var capacitySeries = new BaseSeries
            {
                Name = "Capacity"
            };
            capacitySeries.PointProperties.Visibility = Visibility.Collapsed;
            capacitySeries.LineProperties.Stroke = Brushes.Green;
            // The capacity line gets one point per flexure location, so it only spans where moment
            // results exist.
            for (var i = 0; i < Properties.MinMomentResults.Count; i++)
            {
                var location = Properties.MinMomentResults[i].Location * height;
                var controllingFlexureSection = Properties.ControllingFlexureSection(Properties.MinMomentResults[i].Location);
                var utilization = controllingFlexureSection.FlexureUtilization;
                utilzationSeries.Data.Add(new Point2D(location, utilization));
                utilzationSeries.MetaData.Add(new UtilzationSeries.UtilizationSeriesMetaData
                {
                    Capacity = controllingFlexureSection.CorrespondingFlexureCapacity / 12000.0,
                    Demand = controllingFlexureSection.Forces.Mz.Value / 12000.0,
                    LoadCombinations = controllingFlexureSection.Forces.Mz.Combo.ToString()
                });
                capacitySeries.Data.Add(new Point2D(location, 1.0));
            }
            graph.Data.Add(utilzationSeries);
            for (var i = 0; i < Properties.MinShearResults.Count; i++)
            {
                var location = Properties.MinShearResults[i].Location * height;
                var controllingShearSection = Properties.ControllingShearSection(Properties.MinShearResults[i].Location);
                var utilization = controllingShearSection.ShearUtilization;
                shearSeries.Data.Add(new Point2D(location, utilization));
                shearSeries.MetaData.Add(new UtilzationSeries.UtilizationSeriesMetaData
                {
                    Capacity = controllingShearSection.ShearCapacityNominal.Value / 1000.0,
                    Demand = Renledex.Utilities.DoubleExtensionMethods.Abs(controllingShearSection.Forces.Fy.Value) /
                             1000.0,
                    LoadCombinations = controllingShearSection.Forces.Fy.Combo.ToString()
                });
            }
            graph.Data.Add(shearSeries);
            // The capacity series is in graph.Data, so the y range always reaches 1.0 when there
            // are flexure points. Example: utilizations from 0 up to that line give a major unit
            // of 1 and 1 division, which halves to 0.5 and 0.25 on a 0-to-1 axis.
            graph.Data.Add(capacitySeries);
            var max = double.NegativeInfinity;
            var min = double.PositiveInfinity;
            foreach (var series in graph.Data)
            {
                foreach (var point2D in series.Data)
                {
                    max = Math.Max(max, point2D.Y);
                    min = Math.Min(min, point2D.Y);
                }
            }
            var range = max - min;
            // Unlike the moment and shear diagrams, a zero max is not raised to 1 here, so an
            // all-zero flat set gives a zero range.
            if (range == 0.0)
            {
                range = Renledex.Utilities.DoubleExtensionMethods.Abs(max);
                if (max < 0.0)
                {
                    max = 0.0;
                }
                if (min > 0.0)
                {
                    min = 0.0;
                }
            }
            var exponent = Math.Floor(Math.Log10(range));
            graph.yAxis.MajorUnits = Renledex.Utilities.DoubleExtensionMethods.Power(10.0, exponent);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2.0;
            var divisions =
                (int)
                ((Renledex.Utilities.DoubleExtensionMethods.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) *
                  graph.yAxis.MajorUnits +
                  Renledex.Utilities.DoubleExtensionMethods.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) *
                  graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);
            if (divisions >= 10)
            {
                graph.yAxis.MajorUnits *= 2.0;
                graph.yAxis.MinorUnits *= 2.0;
            }
            else if (divisions <= 3)
            {
                graph.yAxis.MajorUnits /= 2.0;
                graph.yAxis.MinorUnits /= 2.0;
            }
            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            cvsUtilization.Children.Clear();
            graph.DrawOnCanvas(ref cvsUtilization);
            if (double.IsNaN(graph.yAxis.MajorUnits) || double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) || double.IsNaN(graph.yAxis.MinValue))
            {
                return;
            }
            if (double.IsNaN(graph.xAxis.MajorUnits) || double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) || double.IsNaN(graph.xAxis.MinValue))
            {
                return;
            }
            // Both utilization curves are shaded in red against the 1.0 capacity line.
            graph.FillArea(utilzationSeries, capacitySeries, Brushes.Red, true);
            graph.FillArea(shearSeries, capacitySeries, Brushes.Red, true);
        }

        /// <summary>
        /// Any property change on the results object redraws the three diagrams only; the text
        /// blocks and section views refresh only through Update(project).
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// The marker is detached from whichever canvas holds it. If it has no Canvas parent, the
        /// field is left unchanged.
        /// </summary>
        private void RemovePoint()
        {
            if (pt == null)
            {
                return;
            }
            var canvas = pt.Parent as Canvas;
            if (canvas == null)
            {
                return;
            }
            canvas.Children.Remove(pt);
            pt = null;
        }

        private void RemovePointText()
        {
            if (ptText == null)
            {
                return;
            }
            var canvas = ptText.Parent as Canvas;
            if (canvas == null)
            {
                return;
            }
            canvas.Children.Remove(ptText);
            ptText = null;
        }

        /// <summary>
        /// The canvases are cleared first so each redraw starts empty. Each Draw method returns
        /// early without Properties or a project, which then leaves its canvas blank.
        /// </summary>
        private void Update()
        {
            cvsUtilization.Children.Clear();
            cvsShear.Children.Clear();
            cvsMoment.Children.Clear();
            DrawMomentDiagram();
            DrawShearDiagram();
            DrawUtilizationDiagram();
        }
    }
}
