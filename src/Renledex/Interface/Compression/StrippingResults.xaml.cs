/*
 * Shows the stripping results of a compression project. Update(project) takes the results object
 * from project.Member.Output and fills the text fields, the flexure and shear section views, the
 * insert-load list and the extra section views. Assigning that object to Properties redraws four
 * diagrams (moment, shear, utilization and stress) onto named canvases. The four static Draw
 * methods share one axis routine: the x axis spans the member height in the small length unit, and
 * the y axis is rounded out to a power-of-ten step chosen from the data. While a results object is
 * held, the control listens to its PropertyChanged and redraws the diagrams on each change.
 * UpdateAdditionalSections builds one titled panel per section view, and UpdateAdditionalSection
 * later swaps one panel in place, so it needs that list built first.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Renledex.Core.Project;
using Renledex.Core.Members;
using Renledex.Core.Geometry;

using Renledex.Graphics.Graphs;
using Renledex.Utilities;
using Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for StrippingResults.xaml
    /// </summary>
    public partial class StrippingResults : StackPanel, INotifyPropertyChanged
    {

        #region Constructors


        public StrippingResults()
        {
            // InitializeComponent creates the named elements from the XAML: the canvases, text
            // blocks, flexSec, shearSec and the stacks. Every other method reads them, so it has
            // to run first.
            InitializeComponent();          
        }


        #endregion


        #region Fields

        /// <summary>
        /// Raised only by the Properties setter, with the name "Properties", after the new value
        /// has been stored.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged; 

        /// <summary>
        /// Shared by all four diagrams as their Graph margin: 40 left, 15 top, 10 right, 25 bottom.
        /// Thickness is a struct, so each assignment copies it.
        /// </summary>
        private static Thickness margins = new Thickness(40, 15, 10, 25);

        /// <summary>
        /// Defaults to null. Its change callback redraws the diagrams whenever the stored value
        /// changes. This includes values set by binding or in XAML, which call SetValue directly
        /// and skip the CLR setter below, so they get no PropertyChanged subscription.
        /// </summary>
        public static DependencyProperty PropertiesProperty = DependencyProperty.RegisterAttached(
                  "Properties",
                  typeof(StrippingResultsProperties), typeof(StrippingResults),
                  new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PropertiesPropertyChanged)));


        #endregion


        #region Properties

        public StrippingResultsProperties Properties
        {
            // The "as" cast makes the getter return null when nothing, or something of another
            // type, is stored.
            get { return this.GetValue(PropertiesProperty) as StrippingResultsProperties; }
            set
            {
                // Properties still returns the old value here, because SetValue has not run yet.
                // The unsubscription below relies on this.
                StrippingResultsProperties oldValue = Properties;
                StrippingResultsProperties newValue = value;

                // This is a reference check. Assigning the same object again only redraws the four
                // diagrams and returns here, so that object is never subscribed twice.
                if (oldValue == newValue) { Update(); return; }

                if (newValue != null) newValue.PropertyChanged += new PropertyChangedEventHandler(Properties_PropertyChanged);
                // This must stay before SetValue. Afterwards, Properties would return the new
                // object, and the old one would keep calling Properties_PropertyChanged on this
                // control.
                if (Properties != null) Properties.PropertyChanged -= new PropertyChangedEventHandler(Properties_PropertyChanged);

                // SetValue can raise PropertiesPropertyChanged, which draws the diagrams once
                // before the explicit Update below.
                this.SetValue(PropertiesProperty, value);

                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Properties"));

                Update();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Fills the whole report from project.Member.Output.StrippingResults. project, its Member
        /// and its Output must not be null. The results object may be null: the cleared containers
        /// then stay empty, and the text fields and the flexure and shear views keep whatever they
        /// showed before.
        /// </summary>
        public void Update(CompressionProject project)
        {
            // Dynamic content is cleared first, so a null results object leaves no stale diagrams
            // or extra sections behind.
            additionalSectionsStack.Children.Clear();
            wpContraflexure.Children.Clear();
            cvsUtilization.Children.Clear();
            cvsStress.Children.Clear();
            cvsShear.Children.Clear();
            cvsMoment.Children.Clear();
            
            // Drawing happens only inside this setter. It draws all four diagrams onto the canvases
            // cleared above, for the same results object as well as for a new one.
            this.Properties = project.Member.Output.StrippingResults;

            if (Properties == null) return;


            // One decimal place: a CenterOfLift of 123.456 shows as "Center of Lift (in): 123.5".
            tbCenterOfLift.Text = String.Format("Center of Lift (in): {0:0.0}", Properties.CenterOfLift);
                        
            // The casts assume flexSec's first child is the title TextBlock and its second is a
            // ucWallSectionSH; shearSec is read the same way. A null FlexureSection leaves the
            // previous title and view untouched.
            if (Properties.FlexureSection != null)
            {
                ((TextBlock)flexSec.Children[0]).Text = "3.6 Flexure " + Properties.FlexureSection.Location;
                ucWallSectionSH wallSection = ((ucWallSectionSH)flexSec.Children[1]);
                wallSection.ViewModel = new ucWallSectionSHViewModel()
                {
                    Project = Properties.Project,
                    Parameters = Properties.FlexureSection.Parameters,
                    Member = Properties.FlexureSection.Member,
                    Information = Properties.FlexureSection.Information
                };
                // Update runs after the new view model is assigned, so the section view redraws
                // from the flexure section's parameters.
                wallSection.Update();
            }


            if (Properties.ShearSection != null)
            {

                ((TextBlock)shearSec.Children[0]).Text = "3.7 Shear " + Properties.ShearSection.Location;
                // Same child layout as flexSec: index 1 must be a ucWallSectionSH or the cast
                // throws.
                ucWallSectionSH wallSection = ((ucWallSectionSH)shearSec.Children[1]);
                wallSection.ViewModel = new ucWallSectionSHViewModel()
                {
                    Project = Properties.Project,
                    Parameters = Properties.ShearSection.Parameters,
                    Member = Properties.ShearSection.Member,
                    Information = Properties.ShearSection.Information
                };
                // The shear view shares the results object's Project but takes its own Parameters,
                // Member and Information.
                wallSection.Update();
            }
         
            // Utilization gets two decimals and location one: 0.8765 at 120.04 gives "0.88 @ 120.0
            // in".
            tbUtilMaxShear.Text = String.Format("{0:0.00} @ {1:0.0} in", Properties.MaxShearUtilization, Properties.MaxShearUtilizationLocation);
            tbUtilMaxFlex.Text = String.Format("{0:0.00} @ {1:0.0} in", Properties.MaxFlexureUtilization, Properties.MaxFlexureUtilizationLocation);
                         
            tbMaxStress.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MaxStress, Properties.MaxStressLocation);
            tbMinStress.Text = String.Format("{0:0.0} psi @ {1:0.0} in", Properties.MinStress, Properties.MinStressLocation);

            // Shear values are formatted as kips and locations as inches here, independent of the
            // unit settings the diagrams use.
            tbMaxShear.Text = String.Format("{0:0.0} k @ {1:0.0} in", Properties.MaxShear, Properties.MaxShearLocation);
            tbMinShear.Text = String.Format("{0:0.0} k @ {1:0.0} in", Properties.MinShear, Properties.MinShearLocation);
            
            // Zero-shear locations are rebuilt as one space-padded TextBlock each. A null list
            // leaves the panel empty.
            wpZeroShearLocs.Children.Clear();
            if (Properties.ZeroShearLocations != null)
                for (int i = 0; i < Properties.ZeroShearLocations.Count; i++)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = String.Format(" {0:0.0} ", Properties.ZeroShearLocations[i]);
                    wpZeroShearLocs.Children.Add(tb);
                }
                        
            // Moment extremes are labelled in k-ft, with their locations in inches.
            tbMaxMoment.Text = String.Format("{0:0.0} k-ft @ {1:0.0} in", Properties.MaxMoment, Properties.MaxMomentLocation);
            tbMinMoment.Text = String.Format("{0:0.0} k-ft @ {1:0.0} in", Properties.MinMoment, Properties.MinMomentLocation);

            wpContraflexure.Children.Clear();

            // Zero-moment locations fill wpContraflexure the same way: one padded TextBlock per
            // value, none for a null list.
            if (Properties.ZeroMomentLocations != null)
                for (int i = 0; i < Properties.ZeroMomentLocations.Count; i++)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = String.Format(" {0:0.0} ", Properties.ZeroMomentLocations[i]);
                    wpContraflexure.Children.Add(tb);
                }



                        
            // InsertLoads must not be null here, because Count is read without a check. The list
            // is sized to one row more than the item count at 18.5 each, so 3 loads give 4 × 18.5
            // = 74.
            listInsertLoads.ItemsSource = Properties.InsertLoads;
            listInsertLoads.Height = (Properties.InsertLoads.Count + 1) * 18.5;

            // TiltPotential is held in radians and shown in degrees: 0.1 rad × 180 / π ≈ 5.7.
            tbTiltPotential.Text = String.Format("Tilt Potential (deg): {0:0.0}", Properties.TiltPotential*180.0/Math.PI);

           

            // Rebuilds the extra section panels last. It clears additionalSectionsStack again
            // itself.
            UpdateAdditionalSections();
        }


        /// <summary>
        /// Replaces every panel in additionalSectionsStack with one per entry of
        /// Properties.SectionViews, in list order, so panel i matches SectionViews[i].
        /// UpdateAdditionalSection depends on that match. A null Properties or SectionViews leaves
        /// the stack empty.
        /// </summary>
        public void UpdateAdditionalSections()
        {
            // add the section views to the report
            // remove and items in the second portion of the report (not created dynamically)
            additionalSectionsStack.Children.Clear();

            if (Properties == null) return;
            if (Properties.SectionViews == null) return;

            // count starts at 1, so the first extra section is titled 3.8, following 3.6 flexure
            // and 3.7 shear; the third is titled 3.10.
            int count = 1;
            foreach (SectionViewProperties sv in Properties.SectionViews)
            {

                
                // create a section for each
                ucWallSectionSH wallSection = new ucWallSectionSH();
                // Every section view shares the results object's Project and takes its parameters,
                // member and information from its own entry.
                wallSection.ViewModel = new ucWallSectionSHViewModel()
                {
                    Project = Properties.Project,
                    Parameters = sv.Parameters,
                    Member = sv.Member,
                    Information = sv.Information
                };

                // The view draws itself before it is placed in the panel.
                wallSection.Update();

                StackPanel sectionPanel = new StackPanel();
                
                TextBlock tbTitle = new TextBlock();

                tbTitle.Text = "3." + (7 + count) + " " + sv.Location;
                tbTitle.FontWeight = FontWeights.SemiBold;
                tbTitle.Margin = new Thickness(12, 0, 0, 0);
                sectionPanel.Children.Add(tbTitle);
                sectionPanel.Children.Add(wallSection);

                         
                additionalSectionsStack.Children.Add(sectionPanel);
                
                

                // Each panel is marked with AllowSplit false after being added;
                // UpdateAdditionalSection does the same for the panel it swaps in.
                DocumentOutline.SetAllowSplit(sectionPanel, false);
                

               


                count++;                
            }
        }


        /// <summary>
        /// Rebuilds the panel at index after that section's location changes. Sections,
        /// SectionViews and the stack's children must all have an entry at index, so
        /// UpdateAdditionalSections must already have run for the current SectionViews; otherwise
        /// the indexing throws.
        /// </summary>
        internal void UpdateAdditionalSection(int index)
        {
            // create a section for each
            double location = Properties.Sections[index].Location;

            // The search compares doubles exactly, so Sections[index].Location must equal a Result
            // location bit for bit. The first match wins; with no match, dp stays a new, default
            // DesignParameters.
            DesignParameters dp = new DesignParameters();
            foreach (DesignParameters tdp in Properties.Result)
            {
                if (tdp.Location == location)
                {
                    dp = tdp;
                    break;
                }
              
            }

            // update the view properties
            Properties.SectionViews[index].Parameters = dp;

          
            
            // The view is built from dp, which was also written back to
            // SectionViews[index].Parameters above, so a later full rebuild shows the same
            // parameters.
            ucWallSectionSH wallSection = new ucWallSectionSH();

            wallSection.ViewModel = new ucWallSectionSHViewModel()
            {
                Project = Properties.Project,
                Parameters = dp,
                Member = Properties.SectionViews[index].Member,
                Information = Properties.SectionViews[index].Information
            };

            wallSection.Update();



            StackPanel sectionPanel = new StackPanel();

            

            TextBlock tbTitle = new TextBlock();
            // dp.Location is a fraction of the member height, as in the diagrams, so 0.5 on a 30
            // ft member gives 15 ft. The number is 3.3.(2 + index): index 0 gives 3.3.2, unlike
            // the 3.8-onward numbering of the full rebuild.
            tbTitle.Text = "3.3." + (2 + index) + " Section - " + EyeshotUltilies.FeetToString(dp.Location*Properties.Project.Member.Height, Units.USCustomary, true) + "from Bottom";
            
            tbTitle.FontWeight = FontWeights.SemiBold;
            tbTitle.Margin = new Thickness(12, 0, 0, 0);
            sectionPanel.Children.Add(tbTitle);
            sectionPanel.Children.Add(wallSection);


            // The rebuilt panel takes the old one's place, so panels keep the SectionViews order.
            additionalSectionsStack.Children.RemoveAt(index);
            additionalSectionsStack.Children.Insert(index, sectionPanel);

            // The replacement panel gets the same AllowSplit setting the full rebuild gives its
            // panels.
            DocumentOutline.SetAllowSplit(sectionPanel, false);
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// WPF calls this when the stored Properties value changes. It draws only the four
        /// diagrams, not the text fields, which only Update(project) fills.
        /// </summary>
        private static void PropertiesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as StrippingResults).Update();
        }


        #endregion


        #region Plotting


        /// <summary>
        /// Draws the moment diagram.
        /// </summary>
        internal static void DrawMomentDiagram(IResultsDiagrams Properties, Canvas cvsMoment)
        {
            // Static and given its canvas, so any IResultsDiagrams can be drawn onto any canvas.
            // It returns without touching the canvas when there is no results object or project,
            // so the canvas keeps what it held.
            if (Properties == null) return;
            if (Properties.Project == null) return;
            

            Graph moment = new Graph();

            // the length of the wall
            double length = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            // set the margins for the diagram
            moment.Margin = margins;

            // move the tick labels to the horizontal axes
            moment.xAxis.AxisLocation = AxisLocations.UserDefined;

            // set the range of the x-axis
            moment.xAxis.MinValue = 0;
            // Length is the member height converted from feet to the small length unit, and every
            // DesignParameters.Location is scaled by it below.
            moment.xAxis.MaxValue = length;

            // Minor ticks fall every tenth of the length and major ticks every fifth: a 360 in
            // member gets 36 and 72.
            moment.xAxis.MinorUnits = length / 10.0;
            moment.xAxis.MajorUnits = length / 5.0;

            // no legend, border, or title
            moment.Legend.Visible = false;
            moment.Border.Visibility = Visibility.Collapsed;
            moment.Title.Visible = false;

            // set the axisLocation of the x-axis to be 0
            moment.xAxis.ManualAxisLocation = 0;
            moment.xAxis.LabelPosition = LabelPositions.Low;

            moment.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            moment.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            moment.yAxis.StringFormatCode = "0";
            moment.yAxis.LabelProperties.Text = "Moment (" + Properties.MomentString + ")";
            moment.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            moment.xAxis.StringFormatCode = "0.0";

            // rotate the axis labels 
            moment.yAxis.LabelProperties.TextAngle = 90;
            moment.yAxis.TickProperties.TextAngle = 90;

            // create a series for the design moments
            BaseSeries dM = new BaseSeries()
            {
                Name = "Demand"
            };

            // series for the capacity
            BaseSeries cap = new BaseSeries()
            {
                Name = "Capacity"


            };

            // series for the negative capacity
            BaseSeries capn = new BaseSeries();

            // create a series for the cracking moment
            BaseSeries mcr = new BaseSeries()
            {
                Name = "1.2 Mcr"
            };
            BaseSeries mcrn = new BaseSeries();
            
            cap.LineProperties.Stroke = Brushes.Blue;
            capn.LineProperties.Stroke = Brushes.Blue;
            mcr.LineProperties.Stroke = Brushes.Green;
            mcrn.LineProperties.Stroke = Brushes.Green;

            // loop through each of the design parameters
            foreach (DesignParameters dp in Properties.Result)
            {
                // convert the location
                double location = dp.Location * length;

                // convert the values to the correct units
                double dmV = dp.Forces.Mz.Value.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);
                // The cracking lines are scaled by 1.2. McrNegative is negated so its line plots
                // below zero, while FlexureCapacityNominalNegative is plotted with its stored
                // sign.
                double mcrV = 1.2 * dp.McrPositive.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);
                double mnV = dp.FlexureCapacityNominalPositive.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);

                double mcrnV = -1.2 * dp.McrNegative.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);
                double mnnV = dp.FlexureCapacityNominalNegative.Convert(Moment.KIPFT, Properties.Project.Settings.MomentLarge);

                // add the data
                dM.Data.Add(new Point2D(location, dmV));
                cap.Data.Add(new Point2D(location, mnV));
                mcr.Data.Add(new Point2D(location, mcrV));

                mcrn.Data.Add(new Point2D(location, mcrnV));
                capn.Data.Add(new Point2D(location, mnnV));



            }


            // add the data to the diagram
            moment.Data.Add(dM);
            moment.Data.Add(cap);
            moment.Data.Add(capn);
            
           
            // The Mcr points are always computed but only added when CalculateMcr is set. The
            // y-range scan below reads moment.Data, so lines left out do not widen the axis.
            if (Properties.Project.Member.CalculateMcr)
            {
                moment.Data.Add(mcr);
                moment.Data.Add(mcrn);
            }

            // Scans every added series for y extremes. With no points at all, maxA stays -∞ and
            // minA +∞, so the range below is -∞, its Log10 is NaN, and every y-axis value ends up
            // NaN.
            double maxA = Double.NegativeInfinity;
            double minA = Double.PositiveInfinity;
            foreach (BaseSeries series in moment.Data)
            {
                foreach (Point2D pt in series.Data)
                {
                    maxA = Math.Max(maxA, pt.Y);
                    minA = Math.Min(minA, pt.Y);
                }
            }

            double range = maxA - minA;
            // Flat data: the range becomes |maxA| and the axis is stretched to reach zero. All
            // values 5 give range 5 and limits 0 to 5; all values -5 give -5 to 0. All zeros leave
            // range 0, so the exponent is Log10(0) = -∞.
            if (range == 0)
            {
                range = maxA.Abs();
                if (maxA < 0) maxA = 0;
                if (minA > 0) minA = 0;
            }

            // The step is the largest power of ten not above the range: a range of 137 gives
            // exponent 2, major 100 and minor 50.
            double power = Math.Floor(Math.Log10(range));
            int Nunits;
            moment.yAxis.MajorUnits = 10.0.Power(power);
            moment.yAxis.MinorUnits = moment.yAxis.MajorUnits / 2;

            // Nunits reduces to |ceil(max/step)| + |floor(min/step)|. With max 120 and min -17 at
            // step 100 it is 2 + 1 = 3, so the step halves to 50 (minor 25). A count of 10 or more
            // doubles the step; 4 to 9 keep it.
            Nunits = (int)((Math.Ceiling(maxA / moment.yAxis.MajorUnits).Abs() * moment.yAxis.MajorUnits +
                Math.Floor(minA / moment.yAxis.MajorUnits).Abs() * moment.yAxis.MajorUnits) / moment.yAxis.MajorUnits);

            if (Nunits < 10)
            {
                if (Nunits <= 3)
                {
                    moment.yAxis.MajorUnits /= 2;
                    moment.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                moment.yAxis.MajorUnits *= 2;
                moment.yAxis.MinorUnits *= 2;
            }

            // The limits are rounded outward to whole steps: at step 50, 120 becomes 150 and -17
            // becomes -50.
            maxA = Math.Ceiling(maxA / moment.yAxis.MajorUnits) * moment.yAxis.MajorUnits;
            minA = Math.Floor(minA / moment.yAxis.MajorUnits) * moment.yAxis.MajorUnits;

            moment.yAxis.MaxValue = maxA;
            moment.yAxis.MinValue = minA;

            // The canvas is cleared and the graph drawn even when axis values are NaN; only the
            // red fills below are skipped then.
            cvsMoment.Children.Clear();
            moment.DrawOnCanvas(ref cvsMoment);
                        
            if (Double.IsNaN(moment.yAxis.MajorUnits) || 
                Double.IsNaN(moment.yAxis.MaxValue) || 
                Double.IsNaN(moment.yAxis.MinorUnits) || 
                Double.IsNaN(moment.yAxis.MinValue)) return;

            if (Double.IsNaN(moment.xAxis.MajorUnits) ||
                Double.IsNaN(moment.xAxis.MaxValue) ||
                Double.IsNaN(moment.xAxis.MinorUnits) ||
                Double.IsNaN(moment.xAxis.MinValue)) return;

            // Both fills are red. The argument order pairs demand with the positive capacity, then
            // the negative capacity with demand.
            moment.FillArea(dM, cap, Brushes.Red);
            moment.FillArea(capn, dM, Brushes.Red);

        }


        internal static void DrawShearDiagram(IResultsDiagrams Properties, Canvas cvsShear)
        {
            // Same layout and y scaling as the moment diagram, here for shear force Fy converted
            // from kips to the large force unit.
            if (Properties == null) return;
            if (Properties.Project == null) return;


            Graph shear = new Graph();

            // the length of the wall
            double length = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            // set the margins for the diagram
            shear.Margin = margins;

            // move the tick labels to the horizontal axes
            shear.xAxis.AxisLocation = AxisLocations.UserDefined;

            // set the range of the x-axis
            shear.xAxis.MinValue = 0;
            shear.xAxis.MaxValue = length;

            shear.xAxis.MinorUnits = length / 10.0;
            shear.xAxis.MajorUnits = length / 5.0;

            // no legend, border, or title
            shear.Legend.Visible = false;
            shear.Border.Visibility = Visibility.Collapsed;
            shear.Title.Visible = false;
            
            // set the axisLocation of the x-axis to be 0
            shear.xAxis.ManualAxisLocation = 0;
            shear.xAxis.LabelPosition = LabelPositions.Low;
            
            shear.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            shear.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            shear.yAxis.StringFormatCode = "0";
            shear.yAxis.LabelProperties.Text = "Shear Force (" + Properties.ForceString + ")";
            shear.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            shear.xAxis.StringFormatCode = "0.0";

            // rotate the axis labels 
            shear.yAxis.LabelProperties.TextAngle = 90;
            shear.yAxis.TickProperties.TextAngle = 90;

            // create a series for the design shears
            BaseSeries dV = new BaseSeries()
            {
                Name = "Demand"
            };

            // series for the capacity
            BaseSeries cap = new BaseSeries()
            {
                Name = "Capacity"
            };

            // series for the negative capacity
            BaseSeries negativeCapacity = new BaseSeries();
            cap.LineProperties.Stroke = Brushes.Blue;
            negativeCapacity.LineProperties.Stroke = Brushes.Blue;

            // loop through each of the design parameters
            foreach (DesignParameters dp in Properties.Result)
            {
                // convert the location
                double location = dp.Location * length;

                // convert the values to the correct units
                double dVv = dp.Forces.Fy.Value.Convert(Force.K, Properties.Project.Settings.ForceLarge);
                double capv = dp.ShearCapacityNominal.Value.Convert(Force.K, Properties.Project.Settings.ForceLarge);
                                           
                // add the data
                dV.Data.Add(new Point2D(location, dVv));
                cap.Data.Add(new Point2D(location, capv));                
                // The lower capacity line mirrors the upper one, so the y range always reaches at
                // least ±capacity at every plotted location.
                negativeCapacity.Data.Add(new Point2D(location, -capv));
             }


            // add the data to the diagram
            shear.Data.Add(dV);
            shear.Data.Add(cap);
            shear.Data.Add(negativeCapacity);


            double maxA = Double.NegativeInfinity;
            double minA = Double.PositiveInfinity;
            foreach (BaseSeries series in shear.Data)
            {
                foreach (Point2D pt in series.Data)
                {
                    maxA = Math.Max(maxA, pt.Y);
                    minA = Math.Min(minA, pt.Y);
                }
            }

            double range = maxA - minA;
            if (range == 0)
            {
                range = maxA.Abs();
                if (maxA < 0) maxA = 0;
                if (minA > 0) minA = 0;
            }

            double power = Math.Floor(Math.Log10(range));
            int Nunits;

            shear.yAxis.MajorUnits = 10.0.Power(power);
            shear.yAxis.MinorUnits = shear.yAxis.MajorUnits / 2;

            // Same count as the moment diagram: |ceil(max/step)| + |floor(min/step)|, with 3 or
            // fewer halving the step and 10 or more doubling it.
            Nunits = (int)((Math.Ceiling(maxA / shear.yAxis.MajorUnits).Abs() * shear.yAxis.MajorUnits + 
                Math.Floor(minA / shear.yAxis.MajorUnits).Abs() * shear.yAxis.MajorUnits) / shear.yAxis.MajorUnits);   
                
            if (Nunits < 10)
            {
                if (Nunits <= 3)
                {
                    shear.yAxis.MajorUnits /= 2;
                    shear.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                shear.yAxis.MajorUnits *= 2;
                shear.yAxis.MinorUnits *= 2;
            }


            // The limits are rounded outward to whole multiples of the final step.
            maxA = Math.Ceiling(maxA / shear.yAxis.MajorUnits) * shear.yAxis.MajorUnits;
            minA = Math.Floor(minA / shear.yAxis.MajorUnits) * shear.yAxis.MajorUnits;

           


            shear.yAxis.MaxValue = maxA;
            shear.yAxis.MinValue = minA;

            // The graph is drawn before the NaN checks, so empty or all-zero data still produces
            // axes without fills.
            cvsShear.Children.Clear();
            shear.DrawOnCanvas(ref cvsShear);

            if (Double.IsNaN(shear.yAxis.MajorUnits) ||
                Double.IsNaN(shear.yAxis.MaxValue) ||
                Double.IsNaN(shear.yAxis.MinorUnits) ||
                Double.IsNaN(shear.yAxis.MinValue)) return;


            if (Double.IsNaN(shear.xAxis.MajorUnits) ||
                Double.IsNaN(shear.xAxis.MaxValue) ||
                Double.IsNaN(shear.xAxis.MinorUnits) ||
                Double.IsNaN(shear.xAxis.MinValue)) return;


            shear.FillArea(dV, cap, Brushes.Red);
            // The order mirrors the moment diagram: demand against capacity, then the negative
            // capacity against demand.
            shear.FillArea(negativeCapacity, dV, Brushes.Red);
        }


        internal static void DrawStressDiagram(IResultsDiagrams Properties, Canvas cvsStress)
        {
            // Same layout and scaling again, for top and bottom stress against the tension and
            // compression limits, all converted from psi to the small pressure unit.
            if (Properties == null) return;
            if (Properties.Project == null) return;


            Graph stress = new Graph();

            // the length of the wall
            double length = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            // set the margins for the diagram
            stress.Margin = margins;

            // move the tick labels to the horizontal axes
            stress.xAxis.AxisLocation = AxisLocations.UserDefined;

            // set the range of the x-axis
            stress.xAxis.MinValue = 0;
            stress.xAxis.MaxValue = length;

            stress.xAxis.MinorUnits = length / 10.0;
            stress.xAxis.MajorUnits = length / 5.0;

            // no legend, border, or title
            stress.Legend.Visible = false;
            stress.Border.Visibility = Visibility.Collapsed;
            stress.Title.Visible = false;

            // set the axisLocation of the x-axis to be 0
            stress.xAxis.ManualAxisLocation = 0;
            stress.xAxis.LabelPosition = LabelPositions.Low;

            stress.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            stress.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;

            stress.yAxis.StringFormatCode = "0";
            // The y label reads the pressure unit string from the project settings, not from the
            // IResultsDiagrams strings the other labels use.
            stress.yAxis.LabelProperties.Text = "Stress (" + Properties.Project.Settings.PressureSmall_Str + ")";
            stress.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            stress.xAxis.StringFormatCode = "0.0";

            // rotate the axis labels 
            stress.yAxis.LabelProperties.TextAngle = 90;
            stress.yAxis.TickProperties.TextAngle = 90;

            // series for the top stress
            BaseSeries str = new BaseSeries()
            {
                Name = "Top Stress"
            };

            // series for the bottom stress
            BaseSeries bstr = new BaseSeries()
            {
                Name = "Bot Stress"
            };

            // series for the stress limits
            BaseSeries tens = new BaseSeries()
            {
                Name = "Tensile Limit"
            };
            BaseSeries comp = new BaseSeries()
            {
                Name = "Compression Limit"
            };

            // Top stress keeps the Graph's default stroke; bottom stress is blue, the tension
            // limit green and the compression limit red.
            bstr.LineProperties.Stroke = Brushes.Blue;
            tens.LineProperties.Stroke = Brushes.Green;

            comp.LineProperties.Stroke = Brushes.Red;


            // loop through each of the design parameters
            foreach (DesignParameters dp in Properties.Result)
            {
                // convert the location
                double location = dp.Location * length;

                // convert the values to the correct units
                double strV = dp.TopStress.Value.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);
                double bstrV = dp.BotStress.Value.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);

                double tensV = dp.TensionLimit.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);
                double compV = dp.CompressionLimit.Convert(Pressure.PSI, Properties.Project.Settings.PressureSmall);

                // add the data
                str.Data.Add(new Point2D(location, strV));
                bstr.Data.Add(new Point2D(location, bstrV));
                tens.Data.Add(new Point2D(location, tensV));
                comp.Data.Add(new Point2D(location, compV));
            }


            // add the data to the diagram
            stress.Data.Add(str);
            stress.Data.Add(bstr);
            stress.Data.Add(tens);
            // All four series, limits included, take part in the y-range scan, so both limit lines
            // always fit on the axis.
            stress.Data.Add(comp);

            double maxA = Double.NegativeInfinity;
            double minA = Double.PositiveInfinity;
            foreach (BaseSeries series in stress.Data)
            {
                foreach (Point2D pt in series.Data)
                {
                    maxA = Math.Max(maxA, pt.Y);
                    minA = Math.Min(minA, pt.Y);
                }
            }

            double range = maxA - minA;
            if (range == 0)
            {
                range = maxA.Abs();
                if (maxA < 0) maxA = 0;
                if (minA > 0) minA = 0;
            }

            double power = Math.Floor(Math.Log10(range));
            int Nunits;
            stress.yAxis.MajorUnits = 10.0.Power(power);
            stress.yAxis.MinorUnits = stress.yAxis.MajorUnits / 2;

            Nunits = (int)((Math.Ceiling(maxA / stress.yAxis.MajorUnits).Abs() * stress.yAxis.MajorUnits +
                Math.Floor(minA / stress.yAxis.MajorUnits).Abs() * stress.yAxis.MajorUnits) / stress.yAxis.MajorUnits);

            if (Nunits < 10)
            {
                if (Nunits <= 3)
                {
                    stress.yAxis.MajorUnits /= 2;
                    stress.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                stress.yAxis.MajorUnits *= 2;
                stress.yAxis.MinorUnits *= 2;
            }

            maxA = Math.Ceiling(maxA / stress.yAxis.MajorUnits) * stress.yAxis.MajorUnits;
            minA = Math.Floor(minA / stress.yAxis.MajorUnits) * stress.yAxis.MajorUnits;

            stress.yAxis.MaxValue = maxA;
            stress.yAxis.MinValue = minA;

            cvsStress.Children.Clear();
            stress.DrawOnCanvas(ref cvsStress);

            if (Double.IsNaN(stress.yAxis.MajorUnits) ||
                Double.IsNaN(stress.yAxis.MaxValue) ||
                Double.IsNaN(stress.yAxis.MinorUnits) ||
                Double.IsNaN(stress.yAxis.MinValue)) return;


            if (Double.IsNaN(stress.xAxis.MajorUnits) ||
                Double.IsNaN(stress.xAxis.MaxValue) ||
                Double.IsNaN(stress.xAxis.MinorUnits) ||
                Double.IsNaN(stress.xAxis.MinValue)) return;




            // Four red fills: each stress line is paired with the compression limit, and each is
            // paired in reverse order with the tension limit.
            stress.FillArea(str, comp, Brushes.Red);
            stress.FillArea(bstr, comp, Brushes.Red);
            stress.FillArea(tens, str, Brushes.Red);
            stress.FillArea(tens, bstr, Brushes.Red);

        }

        internal static void DrawUtilizationDiagram(IResultsDiagrams Properties, Canvas cvsUtilization)
        {
            // Plots flexure and shear utilization as plain fractions, with no unit conversion.
            if (Properties == null) return;
            if (Properties.Project == null) return;

            Graph util = new Graph();

            // the length of the wall
            double length = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            // set the margins for the diagram
            util.Margin = margins;

            // move the tick labels to the horizontal axes
            util.xAxis.AxisLocation = AxisLocations.UserDefined;

            // set the range of the x-axis
            util.xAxis.MinValue = 0;
            util.xAxis.MaxValue = length;

            util.xAxis.MinorUnits = length / 10.0;
            util.xAxis.MajorUnits = length / 5.0;

            // no legend, border, or title
            util.Legend.Visible = false;
            util.Border.Visibility = Visibility.Collapsed;
            util.Title.Visible = false;

            // set the axisLocation of the x-axis to be 0
            util.xAxis.ManualAxisLocation = 0;
            util.xAxis.LabelPosition = LabelPositions.Low;

            util.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            util.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;


            // One decimal on the y labels, since the steps here are usually fractions of 1.
            util.yAxis.StringFormatCode = "0.0";
            util.yAxis.LabelProperties.Text = "Utilization";
            util.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            util.xAxis.StringFormatCode = "0.0";

            // rotate the axis labels 
            util.yAxis.LabelProperties.TextAngle = 90;
            util.yAxis.TickProperties.TextAngle = 90;
            
            // series for the flexure utilization
            BaseSeries strMax = new BaseSeries()
            {
                Name = "Flexure",
                PointType = BaseSeries.PointShape.Circle
            };

            // series for the shear utilization
            BaseSeries botStrMax = new BaseSeries()
            {
                Name = "Shear",
                PointType = BaseSeries.PointShape.X
            };

            // series for the capacity
            BaseSeries max = new BaseSeries()
            {
                Name = "Capacity",
                PointType = BaseSeries.PointShape.None
            };

            botStrMax.LineProperties.Stroke = Brushes.Blue;
            max.LineProperties.Stroke = Brushes.Green;

            // loop through each of the design parameters
            foreach (DesignParameters dp in Properties.Result)
            {
                // convert the location
                double location = dp.Location * length;

                // store the utilizations as fractions
                double strMaxV = dp.FlexureUtilization;
                double botStrMaxV = dp.ShearUtilization;
                               
                // add the data
                strMax.Data.Add(new Point2D(location, strMaxV));
                botStrMax.Data.Add(new Point2D(location, botStrMaxV));
                
            }


            // add the data to the diagram
            util.Data.Add(strMax);
            util.Data.Add(botStrMax);
            // The capacity line is a flat y = 1 from 0 to length. Its two points keep the data
            // from ever being empty and make the y range always include 1.
            max.Data.Add(new Point2D(0, 1));
            max.Data.Add(new Point2D(length, 1));
            util.Data.Add(max);

            double maxA = Double.NegativeInfinity;
            double minA = Double.PositiveInfinity;
            foreach (BaseSeries series in util.Data)
            {
                foreach (Point2D pt in series.Data)
                {
                    maxA = Math.Max(maxA, pt.Y);
                    minA = Math.Min(minA, pt.Y);
                }
            }

            double range = maxA - minA;
            if (range == 0)
            {
                range = maxA.Abs();
                if (maxA < 0) maxA = 0;
                if (minA > 0) minA = 0;
            }

            double power = Math.Floor(Math.Log10(range));
            int Nunits;
                
            // Example: utilizations from 0.2 to 0.9 with the line at 1 give range 0.8, exponent -1
            // and step 0.1. Nunits = 10 + 2 = 12, so the step doubles to 0.2, and the limits come
            // out as 0.2 and 1.0.
            util.yAxis.MajorUnits = Math.Pow(10, power);
            util.yAxis.MinorUnits = util.yAxis.MajorUnits / 2;

            Nunits = (int)((Math.Ceiling(maxA / util.yAxis.MajorUnits).Abs() * util.yAxis.MajorUnits +
                Math.Floor(minA / util.yAxis.MajorUnits).Abs() * util.yAxis.MajorUnits) / util.yAxis.MajorUnits);

            if (Nunits < 10)
            {
                if (Nunits <= 3)
                {
                    util.yAxis.MajorUnits /= 2;
                    util.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                util.yAxis.MajorUnits *= 2;
                util.yAxis.MinorUnits *= 2;
            }

            maxA = Math.Ceiling(maxA / util.yAxis.MajorUnits) * util.yAxis.MajorUnits;
            minA = Math.Floor(minA / util.yAxis.MajorUnits) * util.yAxis.MajorUnits;

            util.yAxis.MaxValue = maxA;
            util.yAxis.MinValue = minA;

            cvsUtilization.Children.Clear();
            util.DrawOnCanvas(ref cvsUtilization);

            if (Double.IsNaN(util.yAxis.MajorUnits) ||
                Double.IsNaN(util.yAxis.MaxValue) ||
                Double.IsNaN(util.yAxis.MinorUnits) ||
                Double.IsNaN(util.yAxis.MinValue)) return;


            if (Double.IsNaN(util.xAxis.MajorUnits) ||
                Double.IsNaN(util.xAxis.MaxValue) ||
                Double.IsNaN(util.xAxis.MinorUnits) ||
                Double.IsNaN(util.xAxis.MinValue)) return;

            // Both utilization lines are filled against the y = 1 line, with FillArea's extra flag
            // set to true, unlike in the other diagrams.
            util.FillArea(strMax, max, Brushes.Red, true);
            util.FillArea(botStrMax, max, Brushes.Red, true);
        }



        #endregion


        /// <summary>
        /// Any property change on the held results object redraws the four diagrams. Text fields
        /// and section views are refreshed only by Update(project).
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Draws moment, shear, utilization and stress, in that order, from the current Properties.
        /// Each Draw method returns at once on a null results object or project, leaving its canvas
        /// as it was.
        /// </summary>
        private void Update()
        {
            DrawMomentDiagram(Properties, cvsMoment);
            DrawShearDiagram(Properties, cvsShear);
            DrawUtilizationDiagram(Properties, cvsUtilization);
            DrawStressDiagram(Properties, cvsStress);
        }
    }
}
