/*
 * Shows the erection results for a wall member as text lines, section views and four graphs of
 * moment, shear, stress and utilization along the member height. Update(project) reads
 * project.Member.Output.ErectionResults into Properties, fills the text blocks and section views,
 * and then rebuilds the extra section panels. Setting Properties, or any property change on the
 * results object, calls the private Update, which redraws all four graphs. Each Draw method builds
 * a Graph from Properties.Result, scales x by the member height, picks a y scale from the data,
 * draws onto its own canvas and adds red fills. UpdateAdditionalSection replaces one panel in
 * place, so it depends on the panel order that UpdateAdditionalSections builds.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Renledex.Core.Members;
using Renledex.Utilities;
using Renledex.Graphics.Graphs;
using Renledex.Core.Project;
using Renledex.Interface;
using System.Windows.Media;
using Renledex.Core.Geometry;
using Renledex.Utilities.Enums;
using Renledex.Core.Entity;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for ErectionResults.xaml
    /// </summary>
    public partial class ErectionResults : StackPanel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// All four graphs use this margin: 40 left, 15 top, 10 right and 25 bottom.
        /// </summary>
        private Thickness margins = new Thickness(40, 15, 10, 25);

        public ErectionResults()
        {
            // Builds the children defined in XAML, such as the canvases, text blocks, flexSec,
            // shearSec and additionalSectionsStack. Every method below uses them, so this must run
            // before any update.
            InitializeComponent();            
        }

        //----------------------------
        #region dependency properties
        //----------------------------

        public static DependencyProperty PropertiesProperty = DependencyProperty.RegisterAttached("Properties",
                typeof(ErectionResultsProperties), typeof(ErectionResults), new FrameworkPropertyMetadata(
                    default(ErectionResultsProperties), PropertiesPropertyChanged));

        /// <summary>
        /// CLR wrapper over PropertiesProperty. Assigning through it moves the change subscription
        /// from the old results object to the new one, raises PropertyChanged and redraws the
        /// graphs.
        /// </summary>
        public ErectionResultsProperties Properties
        {
            // The "as" cast gives null when nothing of type ErectionResultsProperties is stored.
            get { return GetValue(PropertiesProperty) as ErectionResultsProperties; }
            set
            {
                // Assigning the value already held returns here, with no resubscribe, no
                // notification and no redraw.
                if (Properties == value) return;

                if(value != null) value.PropertyChanged += Properties_PropertyChanged;
                // The getter still returns the old value at this point, because SetValue has not
                // run yet. The unsubscribe must therefore stay before SetValue, or it would detach
                // the new value instead.
                if(Properties != null) Properties.PropertyChanged -= Properties_PropertyChanged;
                
                // SetValue also calls PropertiesPropertyChanged, which runs Update. A value set
                // straight through SetValue, as WPF bindings do, reaches only that callback and
                // gets no PropertyChanged subscription.
                SetValue(PropertiesProperty, value);

                // Notifies INotifyPropertyChanged listeners such as bindings that the Properties
                // value changed.
                if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Properties"));

                // Redraws the four graphs from the new value. With null, each Draw method returns
                // before clearing its canvas.
                Update();
            }
        }

        /// <summary>
        /// Only the Properties setter raises this event.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        //--------
        #endregion

        //----------
        #region methods
        //----------

        public void Update(CompressionProject project)
        {
            // project, its Member and its Output must be non-null here. Only ErectionResults
            // itself may be null.
            var p = project.Member.Output.ErectionResults;
            // If this results object is already set, the setter returns at once and the graphs are
            // not redrawn by this call. The text below is still refreshed.
            Properties = p;

            // Null results end the update here, so the text, the section views and the graphs keep
            // whatever they showed before.
            if (Properties == null) return;

            tbCenterOfLift.Text = $"Center of Lift (in): {Properties.CenterOfLift:0.0}";
            // TiltPotential is in radians and is shown in degrees. For example, 0.0175 rad gives
            // 0.0175 × 180 / π ≈ 1.0.
            tbTiltPotential.Text = $"Tilt Potential (deg): {Properties.TiltPotential * 180 / Math.PI:0.0}";

            tbUtilMaxFlex.Text = $"{Properties.MaxFlexureUtilization:0.00} @ {Properties.MaxFlexureUtilizationLocation:0.0} in";

            // When FlexureSection is null, the header and view from any earlier update stay as
            // they were.
            if (Properties.FlexureSection != null)
            {
                // The casts rely on flexSec holding the header TextBlock at index 0 and the
                // ucWallSectionSH at index 1.
                var header = flexSec.Children[0] as TextBlock;
                header.Text = "5.6 Flexure " + Properties.FlexureSection.Location;
                var section = flexSec.Children[1] as ucWallSectionSH;
                // Project comes from the results object, and the other three values come from the
                // flexure section.
                section.ViewModel = new ucWallSectionSHViewModel
                {
                    Project = Properties.Project,
                    Parameters = Properties.FlexureSection.Parameters,
                    Member = Properties.FlexureSection.Member,
                    Information = Properties.FlexureSection.Information
                };
                section.Update();
            }

            tbUtilMaxShear.Text = $"{Properties.MaxShearUtilization:0.00} @ {Properties.MaxShearUtilizationLocation:0.0} in";

            // Same pattern as the flexure block, using shearSec and heading 5.7.
            if(Properties.ShearSection != null)
            {
                var header = shearSec.Children[0] as TextBlock;
                header.Text = "5.7 Shear " + Properties.ShearSection.Location;
                var section = shearSec.Children[1] as ucWallSectionSH;
                section.ViewModel = new ucWallSectionSHViewModel
                {
                    Project = Properties.Project,
                    Parameters = Properties.ShearSection.Parameters,
                    Member = Properties.ShearSection.Member,
                    Information = Properties.ShearSection.Information
                };
                section.Update();
            }

            tbMaxStress.Text = $"{Properties.MaxStress:0.0} psi @ {Properties.MaxStressLocation:0.0} in";
            tbMinStress.Text = $"{Properties.MinStress:0.0} psi @ {Properties.MinStressLocation:0.0} in";

            tbMaxShear.Text = $"{Properties.MaxShear:0.0} k @ {Properties.MaxShearLocation:0.0} in";
            tbMinShear.Text = $"{Properties.MinShear:0.0} k @ {Properties.MinShearLocation:0.0} in";

            // Clearing on every call stops old locations from piling up. A null list leaves the
            // panel empty.
            wpZeroShearLocs.Children.Clear();
            if (Properties.ZeroShearLocations != null)
            {               
                for (int i = 0; i < Properties.ZeroShearLocations.Count; i++)
                {
                    TextBlock tb = new TextBlock();
                    // Each zero-shear location is padded with spaces and shown to one decimal, one
                    // TextBlock per location.
                    tb.Text = $" {Properties.ZeroShearLocations[i]:0.0} ";
                    wpZeroShearLocs.Children.Add(tb);
                }
            }

            tbMaxMoment.Text = $"{Properties.MaxMoment:0.0} k-ft @ {Properties.MaxMomentLocation:0.0} in";
            tbMinMoment.Text = $"{Properties.MinMoment:0.0} k-ft @ {Properties.MinMomentLocation:0.0} in";

            // Same as the zero-shear list, filled from ZeroMomentLocations.
            wpContraflexure.Children.Clear();
            if (Properties.ZeroMomentLocations != null)
            {
                for (int i = 0; i < Properties.ZeroMomentLocations.Count; i++)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = $" {Properties.ZeroMomentLocations[i]:0.0} ";
                    wpContraflexure.Children.Add(tb);
                }
            }

            listInsertLoads.ItemsSource = Properties.InsertLoads;
            // Sizes the list at 18.5 per row for Count + 1 rows, so 3 loads give 4 × 18.5 = 74.
            // InsertLoads must be non-null.
            listInsertLoads.Height = ((Properties.InsertLoads.Count + 1) * 18.5);

            // Rebuilt last, after Properties has been assigned above.
            UpdateAdditionalSections();
        }

        /// <summary>
        /// Rebuilds one panel per SectionViews entry, in order, so child i of
        /// additionalSectionsStack belongs to SectionViews[i]. UpdateAdditionalSection relies on
        /// this.
        /// </summary>
        public void UpdateAdditionalSections()
        {
            var panel = additionalSectionsStack.Children;
            // The stack is cleared before the null checks, so missing results leave it empty
            // rather than stale.
            panel.Clear();
            if (Properties == null) return;
            if (Properties.SectionViews == null) return;

            var count = 1;
            foreach (var section in Properties.SectionViews)
            {
                var newPanel = new StackPanel();
                var sec = new ucWallSectionSH();
                
                var text = new TextBlock();
                // Numbering continues after 5.6 flexure and 5.7 shear. The first extra section is
                // 5.8 and the third is 5.10.
                text.Text = $"5.{7 + count} {section.Location}";
                text.FontWeight = FontWeights.SemiBold;
                                
                var margin = new Thickness();
                margin.Left = 12;
                
                text.Margin = margin;
                
                // Project comes from the results object, and Parameters, Member and Information
                // come from this section entry.
                sec.ViewModel = new ucWallSectionSHViewModel
                {
                    Project = Properties.Project,
                    Parameters = section.Parameters,
                    Member = section.Member,
                    Information = section.Information
                };

                DocumentOutline.SetAllowSplit(newPanel, false);

                // The heading goes above its section view, as in flexSec and shearSec.
                newPanel.Children.Add(text);
                
                newPanel.Children.Add(sec);

                panel.Add(newPanel);

                // The view is updated only after its panel has been added to the stack.
                sec.Update();
                ++count;
            }
        }

        /// <summary>
        /// Refreshes the section at index. It takes the design results whose Location matches
        /// Sections[index], stores them on SectionViews[index], and swaps in a new panel at the
        /// same position. index must be valid for Sections, SectionViews and the stack children.
        /// </summary>
        internal void UpdateAdditionalSection(int index)
        {
            var a = Properties.Sections[index].Location;

            // If no result matches, this empty DesignParameters is what gets stored and shown.
            var param = new DesignParameters();

            // The first result whose Location equals the section location exactly wins, and later
            // duplicates are ignored.
            foreach (var p in Properties.Result)
                if (p.Location == a)
                {
                    param = p;
                    break;
                }

            Properties.SectionViews[index].Parameters = param;

            var panel = new StackPanel();
            var sec = new ucWallSectionSH();

            var text = new TextBlock();
            // Heading numbers are 5.3.(2 + index), so index 0 gives 5.3.2, unlike the 5.(7 +
            // count) scheme in UpdateAdditionalSections. Location is a fraction of Member.Height
            // in feet, so 0.25 × 20 ft gives 5 ft, which FeetToString formats.
            text.Text = "5.3." + (2 + index).ToString() + " Section - " + EyeshotUltilies.FeetToString(param.Location * Properties.Project.Member.Height, Units.USCustomary, true) + "from Bottom";
            text.FontWeight = FontWeights.SemiBold;

            var margin = new Thickness();
            margin.Left = 12;

            text.Margin = margin;

            sec.ViewModel = new ucWallSectionSHViewModel
            {
                Project = Properties.Project,
                Parameters = param,
                Member = Properties.SectionViews[index].Member,
                Information = Properties.SectionViews[index].Information
            };

            DocumentOutline.SetAllowSplit(panel, false);

            panel.Children.Add(text);

            panel.Children.Add(sec);

            // Removing and then inserting at the same index keeps every other panel in its place.
            additionalSectionsStack.Children.RemoveAt(index);

            additionalSectionsStack.Children.Insert(index, panel);

            // The view is updated only after its panel is back in the stack.
            sec.Update();            
        }

        /// <summary>
        /// Runs on every change of the dependency property, including ones made through bindings.
        /// The source is taken to be an ErectionResults.
        /// </summary>
        private static void PropertiesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var se = source as ErectionResults;

            se.Update();
        }
               
        /// <summary>
        /// Plots bending demand against the positive and negative nominal capacities, plus optional
        /// 1.2 Mcr lines, then shades in red between demand and capacity. It draws nothing when
        /// there are no results or no project.
        /// </summary>
        private void DrawMomentDiagram()
        {
            if (Properties == null) return;
            if (Properties.Project == null) return;
            
            var graph = new Graph();            

            // Height is in feet and is converted to the project's small length unit. Each result's
            // Location is a fraction of the height, so x = Location × len. For example, if the
            // small unit is inches, a 20 ft wall gives len 240 and Location 0.5 plots at 120.
            var len = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;

            var capPos = new BaseSeries { Name = "Capacity" };
            var capNeg = new BaseSeries();

            var dmdPos = new BaseSeries { Name = "Demand" };

            BaseSeries crac = new BaseSeries { Name = "1.2 Mcr" };
            BaseSeries neac = new BaseSeries();

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = len;

            // The x axis gets five major and ten minor divisions over the full height.
            graph.xAxis.MinorUnits = len / 10;
            graph.xAxis.MajorUnits = len / 5;

            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            
            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.LabelPosition = LabelPositions.Low;

            graph.yAxis.StringFormatCode = "0";
            
            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            graph.yAxis.LabelProperties.Text = "Moment (" + Properties.MomentString + ")";

            graph.xAxis.StringFormatCode = "0.0";

            graph.Margin = margins;

            graph.yAxis.LabelProperties.TextAngle = 90;
            graph.yAxis.TickProperties.TextAngle = 90;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            graph.xAxis.AxisLocation = AxisLocations.Minimum;

            capPos.LineProperties.Stroke = Brushes.Blue;
            capNeg.LineProperties.Stroke = Brushes.Blue;

            neac.LineProperties.Stroke = Brushes.Green;
            crac.LineProperties.Stroke = Brushes.Green;

            foreach (var p in Properties.Result)
            {
                var positionX = p.Location * len;

                // Capacities and demand arrive in kip-ft and are converted to the project's large
                // moment unit.
                var capPosY = p.FlexureCapacityNominalPositive.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);
                var capNegY = p.FlexureCapacityNominalNegative.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);

                var dmdY = p.Forces.Mz.Value.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);

                var cracY = 1.2 * p.McrPositive.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);
                // McrNegative is negated, so a positive value plots below zero, mirroring the
                // positive cracking line.
                var cracNY = -1.2 * p.McrNegative.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);

                capPos.Data.Add(new Point2D(positionX, capPosY));
                capNeg.Data.Add(new Point2D(positionX, capNegY));

                dmdPos.Data.Add(new Point2D(positionX, dmdY));

                crac.Data.Add(new Point2D(positionX, cracY));
                neac.Data.Add(new Point2D(positionX, cracNY));
            }

            graph.Data.Add(dmdPos);
            graph.Data.Add(capPos);
            graph.Data.Add(capNeg);
            // The cracking lines join graph.Data only when CalculateMcr is set. The min/max scan
            // below only covers graph.Data, so lines that are left out do not widen the y range.
            if(Properties.Project.Member.CalculateMcr)
            {
                graph.Data.Add(crac);
                graph.Data.Add(neac);
            }

            // Finds the y extremes over every series that will be drawn.
            foreach (var series in graph.Data)
                foreach (var point in series.Data)
                {
                    max = Math.Max(max, point.Y);
                    min = Math.Min(min, point.Y);
                }

            var units = max - min;

            // A zero range means all points share one value. The range then becomes that value's
            // size, and zero is pulled into the axis. For example, all points at 5 give units 5,
            // min 0 and max 5.
            if (units == 0)
            {
                units = Math.Abs(max);
                if (max < 0) max = 0;
                if (min > 0) min = 0;
            }

            //try to find a pretty yAxis scale
            var orderOfMagnitude = Math.Floor(Math.Log10(units));

            // The major step is the power of ten just below the range. For example, min −35 and
            // max 120 give a range of 155, log10 ≈ 2.19, and a step of 100.
            graph.yAxis.MajorUnits = Math.Pow(10, orderOfMagnitude);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2;

            // Counts major steps from the rounded-out min to the rounded-out max. With step 100,
            // that is (ceil(1.2) × 100 + |floor(−0.35)| × 100) / 100 = 3.
            var numLines = (int)((Math.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits + Math.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);

            // A single adjustment only: 10 or more lines doubles the step, and 3 or fewer halves
            // it. In the example, 3 halves the step to 50 with a minor step of 25.
            if (numLines >= 10)
            {
                graph.yAxis.MajorUnits *= 2;
                graph.yAxis.MinorUnits *= 2;
            }
            else if (numLines <= 3)
            {
                graph.yAxis.MajorUnits /= 2;
                graph.yAxis.MinorUnits /= 2;
            }

            // Snaps the limits outward to whole steps. With step 50, max 120 becomes 150 and min
            // −35 becomes −50.
            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;

            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            
            // Clearing first means a redraw replaces the old graph instead of stacking on it.
            cvsMoment.Children.Clear();

            // The axes are drawn before the NaN checks, so only the fills below are skipped.
            graph.DrawOnCanvas(ref cvsMoment);

            // Empty results give max −∞ and min +∞, a NaN step from Log10(−∞), and NaN limits.
            // All-zero data gives Log10(0) = −∞, a step of 0, and max = 0/0 = NaN. Either case
            // stops here.
            if (double.IsNaN(graph.yAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) ||
                double.IsNaN(graph.yAxis.MinValue)) return;

            if (double.IsNaN(graph.xAxis.MajorUnits) ||
                double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) ||
                double.IsNaN(graph.xAxis.MinValue)) return;

            // Demand is the first argument against positive capacity and the second against
            // negative capacity.
            graph.FillArea(dmdPos, capPos, Brushes.Red, false);
            graph.FillArea(capNeg, dmdPos, Brushes.Red, false);
        }

        /// <summary>
        /// Plots shear demand against a capacity envelope of ±nominal shear capacity, using the
        /// same setup, y scaling and NaN guards as DrawMomentDiagram.
        /// </summary>
        private void DrawShearDiagram()
        {
            if (Properties == null) return;
            if (Properties.Project == null) return;
            
            var graph = new Graph();

            // Same x scaling as the moment graph: Location × height in the small length unit.
            var len = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;

            var capNeg = new BaseSeries();

            var dmdP = new BaseSeries { Name = "Demand" };
            var capPos = new BaseSeries { Name = "Capacity" };

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = len;

            graph.xAxis.MinorUnits = len / 10;
            graph.xAxis.MajorUnits = len / 5;

            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            
            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.LabelPosition = LabelPositions.Low;

            graph.yAxis.StringFormatCode = "0";

            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            graph.yAxis.LabelProperties.Text = "Shear Force (" + Properties.ForceString + ")";

            graph.xAxis.StringFormatCode = "0.0";
            graph.Margin = margins;

            graph.yAxis.LabelProperties.TextAngle = 90;
            graph.yAxis.TickProperties.TextAngle = 90;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            graph.xAxis.AxisLocation = AxisLocations.Minimum;

            capPos.LineProperties.Stroke = Brushes.Blue;
            capNeg.LineProperties.Stroke = Brushes.Blue;
            
            foreach (var p in Properties.Result)
            {
                var positionX = p.Location * len;

                // Demand Fy and nominal shear capacity arrive in kips and are converted to the
                // project's large force unit.
                var dmd = p.Forces.Fy.Value.Convert(Force.K, Properties.Project.Settings.ForceLarge);
                var capacity = p.ShearCapacityNominal.Value.Convert(Force.K, Properties.Project.Settings.ForceLarge);

                dmdP.Data.Add(new Point2D(positionX, dmd));
                // capPos carries the positive capacity and capNeg carries its negation, giving a
                // symmetric envelope that demand is shaded against above and below.
                capPos.Data.Add(new Point2D(positionX, capacity));
                capNeg.Data.Add(new Point2D(positionX, -capacity));
            }

            // All three series count toward the y range, so the axis always covers both +capacity
            // and −capacity.
            graph.Data.Add(dmdP);
            graph.Data.Add(capPos);
            graph.Data.Add(capNeg);

            foreach (var series in graph.Data)
                foreach (var point in series.Data)
                {
                    max = Math.Max(max, point.Y);
                    min = Math.Min(min, point.Y);
                }

            // Same y-scale steps as in DrawMomentDiagram: range, power-of-ten step, line count,
            // one adjustment, and limits snapped outward.
            var units = max - min;

            if (units == 0)
            {
                units = Math.Abs(max);
                if (max < 0) max = 0;
                if (min > 0) min = 0;
            }

            //try to find a pretty yAxis scale
            var orderOfMagnitude = Math.Floor(Math.Log10(units));

            graph.yAxis.MajorUnits = Math.Pow(10, orderOfMagnitude);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2;

            var numLines = (int)((Math.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits + Math.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);

            if (numLines >= 10)
            {
                graph.yAxis.MajorUnits *= 2;
                graph.yAxis.MinorUnits *= 2;
            }
            else if (numLines <= 3)
            {
                graph.yAxis.MajorUnits /= 2;
                graph.yAxis.MinorUnits /= 2;
            }

            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;

            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            
            cvsShear.Children.Clear();
            
            // Draws onto cvsShear even when the NaN checks below then skip the fills.
            graph.DrawOnCanvas(ref cvsShear);

            if (double.IsNaN(graph.yAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) ||
                double.IsNaN(graph.yAxis.MinValue)) return;

            if (double.IsNaN(graph.xAxis.MajorUnits) ||
                double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) ||
                double.IsNaN(graph.xAxis.MinValue)) return;

            // Unlike the moment graph, demand is the first argument both times, with the last
            // argument true.
            graph.FillArea(dmdP, capPos, Brushes.Red, true);
            graph.FillArea(dmdP, capNeg, Brushes.Red, true);
        }

        /// <summary>
        /// Plots top and bottom stress against the tension and compression limits along the height,
        /// then shades in red between each stress line and each limit.
        /// </summary>
        private void DrawStressDiagram()
        {
            if (Properties == null) return;
            if (Properties.Project == null) return;
            
            var graph = new Graph();

            var len = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;

            var topStress = new BaseSeries { Name = "Top Stress" };
            var bottomStress = new BaseSeries { Name = "Bot Stress" };

            var tension = new BaseSeries { Name = "Tensile Limit" };
            var comp = new BaseSeries { Name = "Compression Limit" };

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = len;

            graph.xAxis.MinorUnits = len / 10;
            graph.xAxis.MajorUnits = len / 5;

            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            // Bottom stress is drawn in blue, top stress keeps the default stroke, and the limits
            // are drawn in red and green below.
            bottomStress.LineProperties.Stroke = Brushes.Blue;

            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.LabelPosition = LabelPositions.Low;

            graph.yAxis.StringFormatCode = "0";

            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            // Uses the project's small pressure unit string, not a value taken from Properties.
            graph.yAxis.LabelProperties.Text = "Stress (" + Properties.Project.Settings.PressureSmall_Str + ")";

            graph.xAxis.StringFormatCode = "0.0";
            graph.Margin = margins;

            graph.yAxis.LabelProperties.TextAngle = 90;
            graph.yAxis.TickProperties.TextAngle = 90;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            graph.xAxis.AxisLocation = AxisLocations.Minimum;

            comp.LineProperties.Stroke = Brushes.Red;
            tension.LineProperties.Stroke = Brushes.Green;
            
            foreach (var p in Properties.Result)
            {
                var positionX = p.Location * len;

                // Stresses and limits arrive in psi and are converted to the
                // project's small pressure unit.
                var topY = p.TopStress.Value.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);
                var bottomY = p.BotStress.Value.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);
                var tensY = p.TensionLimit.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);
                var compY = p.CompressionLimit.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);

                bottomStress.Data.Add(new Point2D(positionX, bottomY));
                topStress.Data.Add(new Point2D(positionX, topY));
                tension.Data.Add(new Point2D(positionX, tensY));

                // Each result adds one point to every one of the four series.
                comp.Data.Add(new Point2D(positionX, compY));
            }

            // The limits count toward the y range like the stresses, so both limit lines always
            // fit on the axis.
            graph.Data.Add(topStress);
            graph.Data.Add(bottomStress);
            graph.Data.Add(tension);
            graph.Data.Add(comp);

            foreach (var series in graph.Data)
                foreach (var point in series.Data)
                {
                    max = Math.Max(max, point.Y);
                    min = Math.Min(min, point.Y);
                }

            // Same y-scale steps and NaN guards as in DrawMomentDiagram.
            var units = max - min;

            if (units == 0)
            {
                units = Math.Abs(max);
                if (max < 0) max = 0;
                if (min > 0) min = 0;
            }

            //try to find a pretty yAxis scale
            var orderOfMagnitude = Math.Floor(Math.Log10(units));

            graph.yAxis.MajorUnits = Math.Pow(10, orderOfMagnitude);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2;

            var numLines = (int)((Math.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits + Math.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);

            if (numLines >= 10)
            {
                graph.yAxis.MajorUnits *= 2;
                graph.yAxis.MinorUnits *= 2;
            }
            else if (numLines <= 3)
            {
                graph.yAxis.MajorUnits /= 2;
                graph.yAxis.MinorUnits /= 2;
            }

            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;

            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            
            cvsStress.Children.Clear();

            graph.DrawOnCanvas(ref cvsStress);

            if (double.IsNaN(graph.yAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) ||
                double.IsNaN(graph.yAxis.MinValue)) return;

            if (double.IsNaN(graph.xAxis.MajorUnits) ||
                double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) ||
                double.IsNaN(graph.xAxis.MinValue)) return;

            // Each stress line is paired with the compression limit as the first argument, and
            // with the tension limit as the second.
            graph.FillArea(topStress, comp, Brushes.Red, false);
            graph.FillArea(bottomStress, comp, Brushes.Red, false);
            graph.FillArea(tension, topStress, Brushes.Red, false);
            graph.FillArea(tension, bottomStress, Brushes.Red, false);
        }

        /// <summary>
        /// Plots flexure and shear utilization along the height against a flat capacity line at 1,
        /// then shades in red between each utilization line and that line.
        /// </summary>
        private void DrawUtilizationDiagram()
        {
            if (Properties == null) return;
            if (Properties.Project == null) return;

            var graph = new Graph();

            var len = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;

            // The series are told apart by point marker: circle for flexure, square for shear, X
            // for capacity.
            var flx = new BaseSeries { PointType = BaseSeries.PointShape.Circle, Name = "Flexure" };
            var shr = new BaseSeries { PointType = BaseSeries.PointShape.Square, Name = "Shear" };
            var cap = new BaseSeries { PointType = BaseSeries.PointShape.X, Name = "Capacity" };

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = len;

            graph.xAxis.MinorUnits = len / 10;
            graph.xAxis.MajorUnits = len / 5;

            graph.Border.Visibility = Visibility.Collapsed;
            graph.Title.Visible = false;
            graph.Legend.Visible = false;
            shr.LineProperties.Stroke = Brushes.Blue;

            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.LabelPosition = LabelPositions.Low;

            // The y axis uses one decimal place, since utilization values sit near 0 to 1.
            graph.yAxis.StringFormatCode = "0.0";
            graph.yAxis.LabelProperties.Text = "Utilization";

            graph.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            graph.xAxis.StringFormatCode = "0.0";
            graph.Margin = margins;

            graph.yAxis.LabelProperties.TextAngle = 90;
            graph.yAxis.TickProperties.TextAngle = 90;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            graph.xAxis.AxisLocation = AxisLocations.Minimum;

            cap.LineProperties.Stroke = Brushes.Green;
            
            // Two separate passes over Result build the flexure and shear series, each with one
            // point per result.
            foreach (var p in Properties.Result)
            {
                var x = p.Location * len;

                var y1 = p.FlexureUtilization;
                flx.Data.Add(new Point2D(x, y1));
            }

            graph.Data.Add(flx);

            foreach (var p in Properties.Result)
            {
                var x = p.Location * len;

                var y1 = p.ShearUtilization;
                shr.Data.Add(new Point2D(x, y1));
            }

            graph.Data.Add(shr);
            // The capacity line has only two points, at y = 1 from 0 to len. Because it is always
            // included, the y range always contains 1.
            cap.Data.Add(new Point2D(0, 1));
            cap.Data.Add(new Point2D(len, 1));
            graph.Data.Add(cap);

            foreach (var series in graph.Data)
                foreach (var point in series.Data)
                {
                    max = Math.Max(max, point.Y);
                    min = Math.Min(min, point.Y);
                }

            // With no results, only the capacity line remains: units becomes 1 and min becomes 0.
            // That gives a step of 1, then 1 line, which halves the step to 0.5, so the axis runs
            // from 0 to 1.
            var units = max - min;

            if (units == 0)
            {
                units = Math.Abs(max);
                if (max < 0) max = 0;
                if (min > 0) min = 0;
            }

            //try to find a pretty yAxis scale
            var orderOfMagnitude = Math.Floor(Math.Log10(units));

            graph.yAxis.MajorUnits = Math.Pow(10, orderOfMagnitude);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2;

            var numLines = (int)((Math.Abs(Math.Ceiling(max / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits + Math.Abs(Math.Floor(min / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);

            if (numLines >= 10)
            {
                graph.yAxis.MajorUnits *= 2;
                graph.yAxis.MinorUnits *= 2;
            }
            else if (numLines <= 3)
            {
                graph.yAxis.MajorUnits /= 2;
                graph.yAxis.MinorUnits /= 2;
            }

            max = Math.Ceiling(max / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            min = Math.Floor(min / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;

            graph.yAxis.MaxValue = max;
            graph.yAxis.MinValue = min;
            
            cvsUtilization.Children.Clear();

            // Drawn before the NaN checks. The NaN checks rarely trip here, because the capacity
            // line always supplies finite points.
            graph.DrawOnCanvas(ref cvsUtilization);

            if (double.IsNaN(graph.yAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) ||
                double.IsNaN(graph.yAxis.MinValue)) return;

            if (double.IsNaN(graph.xAxis.MajorUnits) ||
                double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) ||
                double.IsNaN(graph.xAxis.MinValue)) return;
            
            // Both utilization series are compared against the same capacity line, with true as
            // the last argument.
            graph.FillArea(flx, cap, Brushes.Red, true);
            graph.FillArea(shr, cap, Brushes.Red, true);
        }

        /// <summary>
        /// Any property change on the results object redraws all four graphs. The text blocks and
        /// section views are refreshed only by Update(project).
        /// </summary>
        private void Properties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Each Draw method clears only its own canvas, so calling this again replaces the graphs
        /// rather than adding to them.
        /// </summary>
        private void Update()
        {
            DrawMomentDiagram();
            DrawShearDiagram();
            DrawStressDiagram();

            DrawUtilizationDiagram();
        }
        //------
        #endregion
    }
}
