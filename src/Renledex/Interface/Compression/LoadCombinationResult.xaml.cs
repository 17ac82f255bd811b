/*
 * Shows one load combination's results: summary text, flexure, shear and additional wall-section
 * views, and moment, shear and utilization plots drawn onto canvases. A caller hands a
 * LoadCombinationResultProperties to Update, which stores it through the Properties setter, fills
 * the text, rebuilds the section panels through UpdateAdditionalSections and then draws the three
 * diagrams. Each Draw method turns every DesignParameters entry in Properties.Result into points
 * along the member height, sizes the y axis from the plotted values and shades regions in red.
 * UpdateAdditionalSection later swaps a single section panel in place and relies on the panel
 * order that UpdateAdditionalSections builds. Change notifications from the held properties object
 * are raised again on this control with a "Properties." prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Renledex.Core.Geometry;
using Renledex.Graphics.Graphs;
using Renledex.Graphics.Graphs.Series;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using CallaDor;
using System.Windows.Controls;
using System;
using System.Windows.Media;
using Renledex.Core.Math;
using Renledex.Core.Members;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for LoadCombinationResult.xaml
    /// </summary>
    public partial class LoadCombinationResult : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Properties; assign it only through SetField, which also handles the
        /// PropertyChanged hookup on the old and new objects.
        /// </summary>
        private LoadCombinationResultProperties _Properties;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Left, top, right and bottom margins shared by all three graphs built in the Draw
        /// methods.
        /// </summary>
        private Thickness margins = new Thickness(40, 15, 10, 25);

        public LoadCombinationResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting a different instance raises PropertyChanged for "Properties" and passes
        /// _Properties_PropertyChanged to SetField as the handler for changes inside the held
        /// object.
        /// </summary>
        public LoadCombinationResultProperties Properties
        {
            get
            {
                return _Properties;
            }
            set
            {
                SetField(ref _Properties, value, _Properties_PropertyChanged);
            }
        }

        /// <summary>
        /// Refreshes every part of the view from lcResultProps, which must not be null because its
        /// members are read before any null check. Headers follow one numbering scheme per load
        /// case: .1 utilization, .2 shear diagram, .3 moment diagram, .4 flexure section, .5 shear
        /// section, and .6 onward for additional sections.
        /// </summary>
        public void Update(LoadCombinationResultProperties lcResultProps)
        {
            Properties = lcResultProps;

            SectionViewProperties flexuresection = Properties.FlexureSection;

            // Utilizations use two decimals and locations one decimal; for example 0.876 at 42.27
            // shows as "0.88 @ 42.3 in".
            tbMaxFlexUtil.Text = string.Format("{0:0.00} @ {1:0.0} in", Properties.MaxFlexureUtilization, Properties.MaxFlexureUtilizationLocation);

            tbMaxShearUtil.Text = string.Format("{0:0.00} @ {1:0.0} in", Properties.MaxShearUtilization, Properties.MaxShearUtilizationLocation);

            // The first child of flexSec is taken as the flexure header and the second as the
            // wall-section control; the as-cast yields null if a child has another type.
            var utilizationheader = flexSec.Children[0] as TextBlock;
            // Set before the null check, so the utilization title still updates when there is no
            // flexure section.
            tbUtilization.Text = "9." + Properties.LoadCase + ".1 Utilization";

            // With no flexure section, the header and section control keep whatever they showed
            // before, since nothing here clears them.
            if (flexuresection != null)
            {
                utilizationheader.Text = "9." + Properties.LoadCase + ".4 Flexure " + Properties.FlexureSection.Location;

                ucWallSection flexsec = flexSec.Children[1] as ucWallSection;
                // A fresh view model is built from the section's Parameters, Member and
                // Information, and Update is called afterwards so the control redraws from it.
                flexsec.ViewModel = new ucWallSectionViewModel()
                {
                    Parameters = Properties.FlexureSection.Parameters,
                    Member = Properties.FlexureSection.Member,
                    Information = Properties.FlexureSection.Information
                };
                flexsec.Update();
            }

            // Same child layout as flexSec: the header text is at index 0 and the wall-section
            // control is at index 1.
            var shearsectionheader = shearSec.Children[0] as TextBlock;
            if (Properties.ShearSection != null)
            {
                shearsectionheader.Text = "9." + Properties.LoadCase + ".5 Shear " + Properties.ShearSection.Location;
                ucWallSection shearsec = shearSec.Children[1] as ucWallSection;
                shearsec.ViewModel = new ucWallSectionViewModel()
                {
                    Parameters = Properties.ShearSection.Parameters,
                    Member = Properties.ShearSection.Member,
                    Information = Properties.ShearSection.Information
                };
                shearsec.Update();
            }

            tbShearDiagram.Text = "9." + Properties.LoadCase + ".2 Shear Diagram";
            tbMaxShear.Text = string.Format("{0:0.0} kips @ {1:0.0} in", Properties.MaxShear, Properties.MaxShearLocation);
            tbMinShear.Text = string.Format("{0:0.0} kips @ {1:0.0} in", Properties.MinShear, Properties.MinShearLocation);
            // Cleared before refilling so repeated Update calls don't stack old locations; a null
            // list leaves the panel empty.
            wpZeroShearLocs.Children.Clear();
            if (Properties.ZeroShearLocations != null)
            {
                for (int i = 0; i < Properties.ZeroShearLocations.Count; i++)
                {
                    TextBlock txtblkZeroShearLoc = new TextBlock();
                    // Each location becomes its own TextBlock padded with a space on each side;
                    // for example 12.34 shows as " 12.3 ".
                    txtblkZeroShearLoc.Text = string.Format(" {0:0.0} ", Properties.ZeroShearLocations[i]);
                    wpZeroShearLocs.Children.Add(txtblkZeroShearLoc);
                }
            }

            tbMomentDiagram.Text = "9." + Properties.LoadCase + ".3 Moment Diagram";
            tbMaxMoment.Text = string.Format("{0:0.0} kip-ft @ {1:0.0} in", Properties.MaxMoment, Properties.MaxMomentLocation);
            tbMinMoment.Text = string.Format("{0:0.0} kip-ft @ {1:0.0} in", Properties.MinMoment, Properties.MinMomentLocation);
            wpContraflexure.Children.Clear();
            if (Properties.ZeroMomentLocations != null)
            {
                for (int i = 0; i < Properties.ZeroMomentLocations.Count; i++)
                {
                    TextBlock txtblkZeroMomentLoc = new TextBlock();
                    txtblkZeroMomentLoc.Text = string.Format(" {0:0.0} ", Properties.ZeroMomentLocations[i]);
                    wpContraflexure.Children.Add(txtblkZeroMomentLoc);
                }
            }

            // Each Draw method clears and redraws its own canvas, so calling Update again replaces
            // the plots rather than layering them.
            UpdateAdditionalSections();

            DrawMomentDiagram();
            DrawShearDiagram();
            DrawUtilizationDiagram();
        }

        /// <summary>
        /// Builds one panel per entry in Properties.SectionViews, in list order, so the panel at
        /// child index k belongs to SectionViews[k]; UpdateAdditionalSection depends on this. The
        /// stack is cleared first, so a null Properties leaves it empty.
        /// </summary>
        public void UpdateAdditionalSections()
        {
            additionalSectionsStack.Children.Clear();

            if (Properties == null)
                return;

            // Starts at 1 so the first additional header is numbered .6, after the .5 shear
            // section; for example, load case 2 with three views gives 9.2.6, 9.2.7 and 9.2.8.
            int i = 1;

            foreach (SectionViewProperties s in Properties.SectionViews)
            {
                StackPanel stackpanel = new StackPanel();
                // Each panel gets DocumentOutline.AllowSplit set to false, the same as the panel
                // rebuilt in UpdateAdditionalSection.
                stackpanel.SetValue(DocumentOutline.AllowSplitProperty, false);
                TextBlock headertext = new TextBlock();
                ucWallSection section = new ucWallSection();

                section.ViewModel = new ucWallSectionViewModel()
                {
                    Parameters = s.Parameters,
                    Member = s.Member,
                    Information = s.Information
                };

                headertext.Text = "9." + Properties.LoadCase + "." + (5 + i) + " " + s.Location;
                headertext.Margin = new Thickness(12, 0, 0, 0);
                headertext.FontWeight = FontWeights.SemiBold;

                stackpanel.Children.Add(headertext);
                stackpanel.Children.Add(section);

                // Update runs after the control is placed in its panel but before the panel is
                // added to the stack.
                section.Update();
                additionalSectionsStack.Children.Add(stackpanel);

                i++;
            }
        }

        /// <summary>
        /// Refreshes the single section panel at index. It finds the result entry whose Location
        /// equals Properties.Sections[index].Location, stores that entry in SectionViews[index],
        /// and replaces the panel at the same child index. index must be valid for Sections,
        /// SectionViews and the stack's children, or the list access throws.
        /// </summary>
        internal void UpdateAdditionalSection(int index, int lcIndex)
        {
            double location = Properties.Sections[index].Location;
            DesignParameters paramtersToUpdate = new DesignParameters();

            // Linear search with exact double equality, where the first match wins; if no entry
            // matches, the default-constructed DesignParameters from above is used.
            foreach (DesignParameters d in Properties.Result)
                if (d.Location == location)
                {
                    paramtersToUpdate = d;
                    break;
                }

            // Written back to the stored view, so a later UpdateAdditionalSections rebuild shows
            // the same parameters.
            Properties.SectionViews[index].Parameters = paramtersToUpdate;

            // Create New
            var stackpanel = new StackPanel();
            stackpanel.SetValue(DocumentOutline.AllowSplitProperty, false);
            var headertext = new TextBlock();
            var section = new ucWallSection();

            section.ViewModel = new ucWallSectionViewModel()
            {
                Parameters = paramtersToUpdate,
                Member = Properties.SectionViews[index].Member,
                Information = Properties.SectionViews[index].Information
            };

            // Location is multiplied by the member height before formatting, the same way the
            // diagrams turn Location into an x position. The number part is 2 plus index, so index
            // 0 gives 9.3.2.
            headertext.Text = "9.3." + (2+index).ToString() + " Section - " +
                EyeshotUltilies.FeetToString(paramtersToUpdate.Location*Properties.Project.Member.Height, 0, true) + "from Bottom";
            headertext.Margin = new Thickness(12, 0, 0, 0);
            headertext.FontWeight = FontWeights.SemiBold;

            stackpanel.Children.Add(headertext);
            stackpanel.Children.Add(section);

            section.Update();

            // The old panel at index is removed and the rebuilt one is inserted at the same
            // index.
            additionalSectionsStack.Children.RemoveAt(index);
            additionalSectionsStack.Children.Insert(index, stackpanel);
        }

        /// <summary>
        /// Assigns value to field and raises PropertyChanged with the caller's member name,
        /// returning false with no event when the comparer finds the two equal. When propEvent is
        /// given, it removes propEvent.Invoke from the old value's PropertyChanged and adds it to
        /// the new value's, for whichever of the two implements INotifyPropertyChanged.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, Action<Object, System.ComponentModel.PropertyChangedEventArgs> propEvent, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            if (propEvent != null)
            {
                if (field is System.ComponentModel.INotifyPropertyChanged)
                {
                    if (field != null)
                        ((field as System.ComponentModel.INotifyPropertyChanged)).PropertyChanged -= propEvent.Invoke;
                }
                if (value is System.ComponentModel.INotifyPropertyChanged)
                {
                    if (value != null)
                        ((value as System.ComponentModel.INotifyPropertyChanged)).PropertyChanged += propEvent.Invoke;
                }
            }

            // The field is stored before the event fires, so handlers that read the property see
            // the new value.
            field = value;
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>
        /// Raises a change inside the held properties object as a change of this control; for
        /// example, a nested "MaxMoment" change becomes "Properties.MaxMoment".
        /// </summary>
        private void _Properties_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Properties." + e.PropertyName));
            }
        }

        /// <summary>
        /// Builds the moment graph on cvsMoment. The x axis runs from 0 to the member height in the
        /// small length unit. The y axis holds demand Mz, positive and negative nominal capacity
        /// and, when enabled, the 1.2 Mcr bounds, all in the large moment unit. Returns without
        /// touching the canvas if Properties is null.
        /// </summary>
        private void DrawMomentDiagram()
        {
            LoadCombinationResultProperties p = Properties;

            if (p == null)
                return;

            Graph graphFlexure = new Graph();
            graphFlexure.Legend.Visible = false;
            graphFlexure.Border.Visibility = Visibility.Collapsed;
            graphFlexure.Title.Visible = false;
            graphFlexure.Margin = margins;
            
            // Height is converted from feet to the project's small length unit, so 12 ft becomes
            // 144 when that unit is inches; this value is also the x-axis maximum.
            double maxX = p.Project.Member.Height.Convert(Length.FT, p.Project.Settings.LengthSmall);

            graphFlexure.xAxis.MinValue = 0;
            graphFlexure.xAxis.MaxValue = maxX;
            graphFlexure.xAxis.LabelProperties.Text = "Location (" + p.LengthString + ")";
            graphFlexure.xAxis.AxisLocation = AxisLocations.UserDefined;
            graphFlexure.xAxis.StringFormatCode = "0.0";
            graphFlexure.xAxis.ManualAxisLocation = 0;
            graphFlexure.xAxis.LabelPosition = LabelPositions.Low;
            // Fixed tick spacing gives five major and ten minor intervals over the height; for
            // example, 144 gives majors every 28.8 and minors every 14.4.
            graphFlexure.xAxis.MinorUnits = maxX / 10;
            graphFlexure.xAxis.MajorUnits = maxX / 5;


            graphFlexure.yAxis.LabelProperties.Text = "Moment (" + p.MomentString + ")";
            graphFlexure.yAxis.StringFormatCode = "0";
            graphFlexure.yAxis.LabelProperties.TextAngle = 90;
            graphFlexure.yAxis.TickProperties.TextAngle = 90;
            graphFlexure.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graphFlexure.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;

            BaseSeries demandFlexure = new BaseSeries() { Name = "Demand" };
            BaseSeries capacityFlexure = new BaseSeries() { Name = "Capacity" };
            BaseSeries negativeCapacity = new BaseSeries();

            BaseSeries mcrPos = new BaseSeries() { Name = "1.2 Mcr" };
            BaseSeries mcrNeg = new BaseSeries();
            mcrPos.LineProperties.Stroke = mcrNeg.LineProperties.Stroke = System.Windows.Media.Brushes.Green;

            capacityFlexure.LineProperties.Stroke = negativeCapacity.LineProperties.Stroke = System.Windows.Media.Brushes.Blue;


            // Every result entry adds one point to each of the five series at the same x, so all
            // series share the same x positions in Result order.
            foreach (DesignParameters d in p.Result)
            {
                // Location is scaled by maxX, so a value of 0.5 on a 144-unit member plots at 72.
                double x = d.Location * maxX;
                double y = d.Forces.Mz.Value.Convert(Moment.KIPFT, p.Project.Settings.MomentLarge);

                double cPos = d.FlexureCapacityNominalPositive.Convert(Moment.KIPFT, p.Project.Settings.MomentLarge);
                double cNeg = d.FlexureCapacityNominalNegative.Convert(Moment.KIPFT, p.Project.Settings.MomentLarge);

                double mrPos = d.McrPositive.Convert(Moment.KIPFT, p.Project.Settings.MomentLarge);
                // McrNegative is negated so its curve sits below the axis, while
                // FlexureCapacityNominalNegative is used as given.
                double mrNeg = -d.McrNegative.Convert(Moment.KIPFT, p.Project.Settings.MomentLarge);

                demandFlexure.Data.Add(new Point2D(x, y));
                // This series carries the negative nominal capacity and is the lower bound that
                // the second fill works against.
                negativeCapacity.Data.Add(new Point2D(x, cNeg));
                capacityFlexure.Data.Add(new Point2D(x, cPos));
                mcrPos.Data.Add(new Point2D(x, mrPos));
                mcrNeg.Data.Add(new Point2D(x, mrNeg));
            }

            graphFlexure.Data.Add(demandFlexure);
            graphFlexure.Data.Add(capacityFlexure);
            graphFlexure.Data.Add(negativeCapacity);
            // The Mcr series are always filled but are added to the graph only when CalculateMcr
            // is set, so only then do they affect the y range computed below.
            if (p.Project.Member.CalculateMcr)
            {
                graphFlexure.Data.Add(mcrPos);
                graphFlexure.Data.Add(mcrNeg);
            }

            // Starting at opposite infinities lets the first plotted point set both bounds. If
            // Result is empty, range comes out as negative infinity, Log10 gives NaN, and the NaN
            // checks after drawing skip the fills.
            double maxY = Double.NegativeInfinity;
            double minY = Double.PositiveInfinity;

            foreach (BaseSeries b in graphFlexure.Data)
            {
                foreach (Point2D d in b.Data)
                {
                    maxY = Math.Max(maxY, d.Y);
                    minY = Math.Min(minY, d.Y);
                }
            }

            double range = maxY - minY;

            // A range of zero means every plotted y is the same value. The range then becomes that
            // value's magnitude and the axis is stretched to include zero, so all values at 4
            // gives range 4, minY 0 and maxY 4. If that value is 0, Log10 of 0 drives the major
            // unit to 0 and the bounds to NaN.
            if (range == 0)
            {
                range = maxY.Abs();
                if (maxY < 0)
                    maxY = 0;

                if (minY > 0)
                    minY = 0;
            }

            // The major unit is the power of ten at or below the range; for example, a range of 75
            // gives 10^1 = 10 and a minor unit of 5.
            double exponentNumber = Math.Floor(Math.Log10(range));

            graphFlexure.yAxis.MajorUnits = Math.Pow(10, exponentNumber);
            graphFlexure.yAxis.MinorUnits = graphFlexure.yAxis.MajorUnits / 2;

            // Counts major steps between the rounded-down minimum and the rounded-up maximum: maxY
            // 45, minY -30 and unit 10 give 5 + 3 = 8. Both terms are absolute values, so when
            // minY is positive its steps are added too.
            int yDivisions = (int)((Math.Ceiling(maxY / graphFlexure.yAxis.MajorUnits).Abs() * graphFlexure.yAxis.MajorUnits + Math.Floor(minY / graphFlexure.yAxis.MajorUnits).Abs() *
                graphFlexure.yAxis.MajorUnits) / graphFlexure.yAxis.MajorUnits);

            // Four to nine divisions keep the unit, three or fewer halve it, and ten or more
            // double it. For example, max 120 and min -30 with unit 100 give 2 + 1 = 3, so the
            // unit becomes 50 and the minor unit 25.
            if (yDivisions < 10)
            {
                if (yDivisions <= 3)
                {
                    graphFlexure.yAxis.MajorUnits /= 2;
                    graphFlexure.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                graphFlexure.yAxis.MajorUnits *= 2;
                graphFlexure.yAxis.MinorUnits *= 2;
            }

            // Bounds snap outward to whole multiples of the final unit; continuing the example,
            // 120 and -30 become 150 and -50.
            maxY = Math.Ceiling(maxY / graphFlexure.yAxis.MajorUnits) * graphFlexure.yAxis.MajorUnits;
            minY = Math.Floor(minY / graphFlexure.yAxis.MajorUnits) * graphFlexure.yAxis.MajorUnits;

            graphFlexure.yAxis.MaxValue = maxY;
            graphFlexure.yAxis.MinValue = minY;

            cvsMoment.Children.Clear();
            // The graph is drawn before the NaN checks, so a degenerate axis still reaches the
            // canvas and only the red fills are skipped.
            graphFlexure.DrawOnCanvas(ref cvsMoment);

            if (Double.IsNaN(graphFlexure.yAxis.MajorUnits) || Double.IsNaN(graphFlexure.yAxis.MaxValue) || Double.IsNaN(graphFlexure.yAxis.MinorUnits) || Double.IsNaN(graphFlexure.yAxis.MinValue))
                return;

            if (Double.IsNaN(graphFlexure.xAxis.MajorUnits) || Double.IsNaN(graphFlexure.xAxis.MaxValue) || Double.IsNaN(graphFlexure.xAxis.MinorUnits) || Double.IsNaN(graphFlexure.xAxis.MinValue))
                return;

            // Shades in red between demand and positive capacity, then between negative capacity
            // and demand; the last argument is false here and true in the utilization diagram.
            graphFlexure.FillArea(demandFlexure, capacityFlexure, System.Windows.Media.Brushes.Red, false);
            graphFlexure.FillArea(negativeCapacity, demandFlexure, System.Windows.Media.Brushes.Red, false);
        }

        /// <summary>
        /// Uses the same layout and y-axis sizing as DrawMomentDiagram, drawn on cvsShear. It plots
        /// signed Fy demand against the nominal shear capacity and its mirror image, converted from
        /// kips to the project's large force unit.
        /// </summary>
        private void DrawShearDiagram()
        {
            LoadCombinationResultProperties p = Properties;

            if (p == null)
                return;

            Graph graphShear = new Graph();
            graphShear.Legend.Visible = false;
            graphShear.Border.Visibility = Visibility.Collapsed;
            graphShear.Title.Visible = false;
            graphShear.Margin = margins;

            double maxX = p.Project.Member.Height.Convert(Length.FT, p.Project.Settings.LengthSmall);

            graphShear.xAxis.MinValue = 0;
            graphShear.xAxis.MaxValue = maxX;
            graphShear.xAxis.LabelProperties.Text = "Location (" + p.LengthString + ")";
            graphShear.xAxis.AxisLocation = AxisLocations.UserDefined;
            graphShear.xAxis.StringFormatCode = "0.0";
            graphShear.xAxis.ManualAxisLocation = 0;
            graphShear.xAxis.LabelPosition = LabelPositions.Low;
            graphShear.xAxis.MinorUnits = maxX / 10;
            graphShear.xAxis.MajorUnits = maxX / 5;

            graphShear.yAxis.LabelProperties.Text = "Shear Force (" + p.ForceString + ")";
            graphShear.yAxis.StringFormatCode = "0";
            graphShear.yAxis.LabelProperties.TextAngle = 90;
            graphShear.yAxis.TickProperties.TextAngle = 90;
            graphShear.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graphShear.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;

            BaseSeries demand = new BaseSeries() { Name = "Demand" };
            BaseSeries capacity = new BaseSeries() { Name = "Capacity" };
            // Shear has one nominal capacity per point, so this lower bound is built below by
            // negating it rather than read from the result.
            BaseSeries negativeCapacity = new BaseSeries();

            capacity.LineProperties.Stroke = negativeCapacity.LineProperties.Stroke = System.Windows.Media.Brushes.Blue;

            foreach (DesignParameters d in p.Result)
            {
                double x = d.Location * maxX;
                double y = d.Forces.Fy.Value.Convert(Force.K, p.Project.Settings.ForceLarge);

                double c = d.ShearCapacityNominal.Value.Convert(Force.K, p.Project.Settings.ForceLarge);

                demand.Data.Add(new Point2D(x, y));
                capacity.Data.Add(new Point2D(x, c));
                negativeCapacity.Data.Add(new Point2D(x, -c));
            }

            graphShear.Data.Add(demand);
            graphShear.Data.Add(capacity);
            graphShear.Data.Add(negativeCapacity);

            double maxY = Double.NegativeInfinity;
            double minY = Double.PositiveInfinity;

            foreach (BaseSeries b in graphShear.Data)
            {
                foreach (Point2D d in b.Data)
                {
                    maxY = Math.Max(maxY, d.Y);
                    minY = Math.Min(minY, d.Y);
                }
            }

            double range = maxY - minY;

            if (range == 0)
            {
                range = maxY.Abs();
                if (maxY < 0)
                    maxY = 0;

                if (minY > 0)
                    minY = 0;
            }

            // Same power-of-ten rule as the moment graph; for example, a shear range of 38 gives a
            // major unit of 10 and a minor unit of 5.
            double exponentNumber = Math.Floor(Math.Log10(range));

            graphShear.yAxis.MajorUnits = Math.Pow(10, exponentNumber);
            graphShear.yAxis.MinorUnits = graphShear.yAxis.MajorUnits / 2;

            int yDivisions = (int)((Math.Ceiling(maxY / graphShear.yAxis.MajorUnits).Abs() * graphShear.yAxis.MajorUnits + Math.Floor(minY / graphShear.yAxis.MajorUnits).Abs() *
                graphShear.yAxis.MajorUnits) / graphShear.yAxis.MajorUnits);

            if (yDivisions < 10)
            {
                if (yDivisions <= 3)
                {
                    graphShear.yAxis.MajorUnits /= 2;
                    graphShear.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                graphShear.yAxis.MajorUnits *= 2;
                graphShear.yAxis.MinorUnits *= 2;
            }

            maxY = Math.Ceiling(maxY / graphShear.yAxis.MajorUnits) * graphShear.yAxis.MajorUnits;
            minY = Math.Floor(minY / graphShear.yAxis.MajorUnits) * graphShear.yAxis.MajorUnits;

            graphShear.yAxis.MaxValue = maxY;
            graphShear.yAxis.MinValue = minY;

            cvsShear.Children.Clear();
            // As in the moment graph, drawing happens before the NaN checks, which gate only the
            // fills.
            graphShear.DrawOnCanvas(ref cvsShear);

            if (Double.IsNaN(graphShear.yAxis.MajorUnits) || Double.IsNaN(graphShear.yAxis.MaxValue) || Double.IsNaN(graphShear.yAxis.MinorUnits) || Double.IsNaN(graphShear.yAxis.MinValue))
                return;

            if (Double.IsNaN(graphShear.xAxis.MajorUnits) || Double.IsNaN(graphShear.xAxis.MaxValue) || Double.IsNaN(graphShear.xAxis.MinorUnits) || Double.IsNaN(graphShear.xAxis.MinValue))
                return;

            graphShear.FillArea(demand, capacity, System.Windows.Media.Brushes.Red, false);
            graphShear.FillArea(negativeCapacity, demand, System.Windows.Media.Brushes.Red, false);
        }

        /// <summary>
        /// Plots flexure and shear utilization for each result entry against a constant line at 1
        /// on cvsUtilization. Each utilization point carries capacity, demand and load-combination
        /// metadata. Axis setup and y sizing repeat the other two diagrams.
        /// </summary>
        private void DrawUtilizationDiagram()
        {
            LoadCombinationResultProperties p = Properties;

            if (p == null)
                return;

            Graph graphUtilization = new Graph();
            graphUtilization.Legend.Visible = false;
            graphUtilization.Border.Visibility = Visibility.Collapsed;
            graphUtilization.Title.Visible = false;
            graphUtilization.Margin = margins;

            double maxX = p.Project.Member.Height.Convert(Length.FT, p.Project.Settings.LengthSmall);

            graphUtilization.xAxis.MinValue = 0;
            graphUtilization.xAxis.MaxValue = maxX;
            graphUtilization.xAxis.LabelProperties.Text = "Location (" + p.LengthString + ")";
            graphUtilization.xAxis.AxisLocation = AxisLocations.UserDefined;
            graphUtilization.xAxis.StringFormatCode = "0.0";
            graphUtilization.xAxis.ManualAxisLocation = 0;
            graphUtilization.xAxis.LabelPosition = LabelPositions.Low;
            graphUtilization.xAxis.MinorUnits = maxX / 10;
            graphUtilization.xAxis.MajorUnits = maxX / 5;

            graphUtilization.yAxis.LabelProperties.Text = "Utilization";
            graphUtilization.yAxis.StringFormatCode = "0.0";
            graphUtilization.yAxis.LabelProperties.TextAngle = 90;
            graphUtilization.yAxis.TickProperties.TextAngle = 90;
            graphUtilization.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graphUtilization.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;

            // UtilzationSeries keeps a MetaData list next to Data; both are appended once per
            // entry, so index k of each refers to the same result.
            UtilzationSeries flexure = new UtilzationSeries()
            {
                PointType = BaseSeries.PointShape.Square,
                Name = "Flexure"
            };

            UtilzationSeries shear = new UtilzationSeries()
            {
                PointType = BaseSeries.PointShape.Circle,
                Name = "Shear"
            };

            BaseSeries zero = new BaseSeries()
            {
                PointType = BaseSeries.PointShape.Triangle,
                Name = "Capacity"
            };

            shear.LineProperties.Stroke = System.Windows.Media.Brushes.Blue;
            zero.LineProperties.Stroke = System.Windows.Media.Brushes.Green;

            foreach (DesignParameters d in p.Result)
            {
                double x = d.Location * maxX;
                double y1 = d.FlexureUtilization;
                flexure.Data.Add(new Point2D(x, y1));

                // Capacity and demand are both divided by 12000, so their ratio is unchanged;
                // flexure demand keeps the sign of Mz.
                flexure.MetaData.Add(new UtilzationSeries.UtilizationSeriesMetaData()
                {
                    Capacity = d.CorrespondingFlexureCapacity / 12000,
                    Demand = d.Forces.Mz.Value / 12000,
                    LoadCombinations = d.Forces.Mz.Combo.ToString()
                });

                // Every x gets y = 1, giving a flat reference line that the fills below use as
                // their bound.
                zero.Data.Add(new Point2D(x, 1));

                double y2 = d.ShearUtilization;
                shear.Data.Add(new Point2D(x, y2));

                // Shear metadata divides both values by 1000 and uses the absolute Fy, unlike the
                // signed shear plotted in DrawShearDiagram.
                shear.MetaData.Add(new UtilzationSeries.UtilizationSeriesMetaData()
                {
                    Capacity = d.ShearCapacityNominal.Value / 1000,
                    Demand = d.Forces.Fy.Value.Abs() / 1000,
                    LoadCombinations = d.Forces.Fy.Combo.ToString()
                });
            }

            graphUtilization.Data.Add(flexure);
            graphUtilization.Data.Add(shear);
            graphUtilization.Data.Add(zero);

            // The reference line at 1 is part of Data, so the y range includes 1 whenever Result
            // has entries. For example, utilizations from 0.2 to 0.9 give range 0.8 and unit 0.1,
            // then about 12 divisions double the unit to 0.2, so the axis spans 0.2 to 1.0.
            double maxY = Double.NegativeInfinity;
            double minY = Double.PositiveInfinity;

            foreach (BaseSeries b in graphUtilization.Data)
            {
                foreach (Point2D d in b.Data)
                {
                    maxY = Math.Max(maxY, d.Y);
                    minY = Math.Min(minY, d.Y);
                }
            }

            double range = maxY - minY;

            if (range == 0)
            {
                range = maxY.Abs();
                if (maxY < 0)
                    maxY = 0;

                if (minY > 0)
                    minY = 0;
            }

            double exponentNumber = Math.Floor(Math.Log10(range));

            graphUtilization.yAxis.MajorUnits = Math.Pow(10, exponentNumber);
            graphUtilization.yAxis.MinorUnits = graphUtilization.yAxis.MajorUnits / 2;

            int yDivisions = (int)((Math.Ceiling(maxY / graphUtilization.yAxis.MajorUnits).Abs() * graphUtilization.yAxis.MajorUnits + Math.Floor(minY / graphUtilization.yAxis.MajorUnits).Abs() *
                graphUtilization.yAxis.MajorUnits) / graphUtilization.yAxis.MajorUnits);

            if (yDivisions < 10)
            {
                if (yDivisions <= 3)
                {
                    graphUtilization.yAxis.MajorUnits /= 2;
                    graphUtilization.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                graphUtilization.yAxis.MajorUnits *= 2;
                graphUtilization.yAxis.MinorUnits *= 2;
            }

            maxY = Math.Ceiling(maxY / graphUtilization.yAxis.MajorUnits) * graphUtilization.yAxis.MajorUnits;
            minY = Math.Floor(minY / graphUtilization.yAxis.MajorUnits) * graphUtilization.yAxis.MajorUnits;

            graphUtilization.yAxis.MaxValue = maxY;
            graphUtilization.yAxis.MinValue = minY;

            cvsUtilization.Children.Clear();
            graphUtilization.DrawOnCanvas(ref cvsUtilization);

            if (Double.IsNaN(graphUtilization.yAxis.MajorUnits) || Double.IsNaN(graphUtilization.yAxis.MaxValue) || Double.IsNaN(graphUtilization.yAxis.MinorUnits) || Double.IsNaN(graphUtilization.yAxis.MinValue))
                return;

            if (Double.IsNaN(graphUtilization.xAxis.MajorUnits) || Double.IsNaN(graphUtilization.xAxis.MaxValue) || Double.IsNaN(graphUtilization.xAxis.MinorUnits) || Double.IsNaN(graphUtilization.xAxis.MinValue))
                return;

            // Both utilization series are filled in red against the y = 1 line, with the last
            // argument true.
            graphUtilization.FillArea(flexure, zero, System.Windows.Media.Brushes.Red, true);
            graphUtilization.FillArea(shear, zero, System.Windows.Media.Brushes.Red, true);
        }
    }
}
