/*
 * Shows a wall section's cracking state, its cracked moment of inertia, a drawing of the section
 * and its reinforcement, and a P-M interaction diagram, all taken from the view model's current
 * member and design parameters. Setting ViewModel moves this control's PropertyChanged
 * subscription from the old view model to the new one, and re-raises the new one's changes with
 * the name prefixed by "ViewModel.". Update does not run on its own and must be called. It returns
 * early when Member or Parameters is missing, fills the section in lazily, works out cracking,
 * redraws the section, and then redraws the P-M diagram.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Renledex.Core.Reinforcement;
using Renledex.Core.Members;
using Renledex.Core.Project;
using Renledex.Graphics.Graphs;
using Renledex.Utilities;
using Renledex.Core.Geometry;
using Renledex.Core.Math;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for ucWallSection.xaml
    /// </summary>
    public partial class ucWallSection : UserControl, INotifyPropertyChanged
    {
        public ucWallSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by SetField for this control's own properties, and by ViewModel_PropertyChanged
        /// for changes forwarded from the view model.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region ViewModel Item
        private ucWallSectionViewModel _ViewModel;
        public ucWallSectionViewModel ViewModel
        {
            get { return _ViewModel; }
            set
            {
                // Passing the handler lets SetField unhook it from the old view model and hook it
                // to the new one; CallerMemberName supplies "ViewModel" as the property name.
                SetField(ref _ViewModel, value, ViewModel_PropertyChanged); // MVVM
            }
        }
        #endregion

        #region Feature: Update
        public void Update()
        {
            // A missing Member or Parameters returns without touching any control, so the previous
            // display stays on screen.
            if (ViewModel.Member == null)
                return;

            if (ViewModel.Parameters == null)
                return;

            #region Cracking
            double Mcr;
            // The sign of Mz picks the cracking moment: a positive moment uses McrPositive, while
            // zero or negative uses McrNegative.
            if (ViewModel.Parameters.Forces.Mz.Value > 0.0)
                Mcr = ViewModel.Parameters.McrPositive;
            else
                Mcr = ViewModel.Parameters.McrNegative;

            // Magnitudes are compared, so the sign of Mcr does not matter, and equality counts as
            // cracked. Example: Mz = -600000 and McrNegative = -480000 give 600000 >= 480000, so
            // the text reads "40.0 kip-ft (cracked)".
            bool isCracked = (ViewModel.Parameters.Forces.Mz.Value.Abs() >= Mcr.Abs());

            string strCracked = string.Format("{0:0.0} kip-ft ({1})", Mcr.Abs() / 12000, (isCracked)?"cracked" : "uncracked");
            txtCracked.Text = strCracked;

            // The section is cached on Parameters, so later calls reuse the stored value instead
            // of asking the member again.
            if (ViewModel.Parameters.Section == null)
                ViewModel.Parameters.Section = ViewModel.Member.StructuralMember.GetSection(ViewModel.Parameters.Location);

            var prestrand = ViewModel.Member.StructuralMember.GetReinforcementAt<BasePrestressedReinforcement>(ViewModel.Parameters.Location, ViewModel.Member.StructuralMember.PrestressedReinforcement, ViewModel.Parameters.Section);
            var rebar = ViewModel.Member.StructuralMember.GetReinforcementAt<BaseMildReinforcement>(ViewModel.Parameters.Location, ViewModel.Member.StructuralMember.MildReinforcement, null);

            // Collapsed on every call so the label shows only when this pass finds the section
            // cracked.
            lblICrack.Visibility = Visibility.Collapsed;

            double Icracked = 0, ydist = 0;
            CompressionProject project = new CompressionProject();
            project.Member = ViewModel.Member;

            if(isCracked)
            {
                lblICrack.Visibility = Visibility.Visible;

                // CrackSection returns the cracked inertia and ydist through out parameters. Only
                // Icracked is shown here.
                ViewModel.Member.Compliance.CrackSection(
                    ViewModel.Parameters.Section,
                    prestrand,
                    rebar,
                    ViewModel.Parameters.PrestressLosses,
                    ViewModel.Parameters.Forces.Mz.Value,
                    ViewModel.Parameters.Forces.Fx.Value,
                    out Icracked, out ydist);

                txtICrack.Text = string.Format("{0:0}", Icracked);
            }
            #endregion

            #region Drawings
            cvsSectionView.Children.Clear();

            // activeMild points to the same list object as rebar, so removing mesh entries below
            // also changes rebar.
            List<LocatedObject<BaseMildReinforcement>> activeMild = rebar;
            List<LocatedObject<BaseMildReinforcement>> prestressMild = new List<LocatedObject<BaseMildReinforcement>>();
            for(int i = 0; i < activeMild.Count; i++)
            {
                
                if(activeMild[i].Object.ReinfType == Types.Mesh)
                {
                    prestressMild.Add(activeMild[i]);
                    // Mesh entries move into their own list so the drawing can treat them apart
                    // from the other mild bars.
                    activeMild.RemoveAt(i);
                    // Stepping i back makes the loop check the element that shifted into the freed
                    // slot. Without it, two mesh entries next to each other would leave the second
                    // one in place.
                    i -= 1;
                }
            }
            // The bool tells whether the moment is non-negative; the section is drawn in its
            // in-place state with the faces labelled "Exterior" and "Interior".
            CompressionDrawings.DrawSection(ref cvsSectionView, ViewModel.Member, ViewModel.Parameters.Section, prestrand, activeMild, prestressMild, (ViewModel.Parameters.Forces.Mz.Value >= 0), "Exterior", "Interior", CompressionMember.MemberState.Inplace);
            
            
            #endregion

            DrawPMDiagram();
        }
        #endregion

        #region Utility: SetField
        /// <summary>
        /// Set the value as well as raises the property changed event
        /// </summary>
        /// <param name="field">Backing field with initial value</param>
        /// <param name="value">New field value</param>
        /// <param name="propEvent">Handler attached to the value's property changes</param>
        /// <param name="propertyName">Property Name</param>
        /// <returns>True if changed, False if not.</returns>
        protected bool SetField<T>(ref T field, T value, Action<object, PropertyChangedEventArgs> propEvent, [CallerMemberName] string propertyName = null)
        {
            // Setting an equal value does nothing: it changes no subscription and raises no event.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            if (propEvent != null)
            {

                // The handler is rebuilt from the same target and method as when it was added, and
                // delegates with equal target and method compare equal, so -= removes the
                // subscription made earlier.
                if (field is INotifyPropertyChanged oldObservable)
                    if (field != null) oldObservable.PropertyChanged -= (PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(PropertyChangedEventHandler), propEvent.Target, propEvent.Method);

                if (value is INotifyPropertyChanged newObservable)
                    if (value != null) newObservable.PropertyChanged += (PropertyChangedEventHandler)Delegate.CreateDelegate(typeof(PropertyChangedEventHandler), propEvent.Target, propEvent.Method);
            }

            field = value;
            // Raised after the assignment so listeners read the new value.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            return true;
        }
        #endregion

        #region Utility: Draw PM Diagram
        private void DrawPMDiagram()
        {
            DesignParameters para = ViewModel.Parameters;
            if (para == null)
                return;

            List<Point3D> PMDiagram = ViewModel.Parameters.PMDiagram;
            if (PMDiagram == null)
                return;

            Graph g = new Graph();

            cvsPMDiagram.Children.Clear();
            double xmin = double.PositiveInfinity, xmax = double.NegativeInfinity, ymin = double.PositiveInfinity, ymax = double.NegativeInfinity;
            BaseSeries pmCurve = new BaseSeries();
            pmCurve.PointProperties.Visibility = Visibility.Hidden;
            foreach (var pt in ViewModel.Parameters.PMDiagram)
            {
                // Moment is divided by 12000 and axial force by 1000 to match the kip-ft and kip
                // axis labels; the axial value is negated before plotting.
                Point2D pt2d = new Point2D(pt.X / 12000, -pt.Y / 1000);
                xmin = Math.Min(xmin, pt2d.X);
                xmax = Math.Max(xmax, pt2d.X);
                ymin = Math.Min(ymin, pt2d.Y);
                ymax = Math.Max(ymax, pt2d.Y);
                pmCurve.Data.Add(pt2d);
            }
            // The points (0, ymin) and (0, ymax) are added at the start and end so the curve
            // closes onto the vertical axis at both extremes.
            pmCurve.Data.Add(new Point2D(0, ymax));
            pmCurve.Data.Insert(0, new Point2D(0, ymin));
            g.Data.Add(pmCurve);

            BaseSeries crackSeries = new BaseSeries();
            crackSeries.PointProperties.Fill = System.Windows.Media.Brushes.White;
            crackSeries.PointProperties.Stroke = System.Windows.Media.Brushes.Blue;
            crackSeries.PointType = BaseSeries.PointShape.Square;
            crackSeries.PointProperties.Visibility = Visibility.Visible;
            // The absolute value of the demand moment puts the marker on the positive-moment side,
            // where the curve is drawn.
            crackSeries.Data.Add(new Point2D(Math.Abs(ViewModel.Parameters.Forces.Mz.Value / 12000), -ViewModel.Parameters.Forces.Fx.Value/1000));
            g.Data.Add(crackSeries);

            BaseSeries hoopReqd = new BaseSeries();
            hoopReqd.LineProperties.StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] { 5, 5 });
            hoopReqd.PointProperties.Visibility = Visibility.Hidden;
            // A dashed horizontal line at PCrit that runs from zero to the unrounded xmax; it is
            // added to the graph only if it fits under the rounded ymax.
            hoopReqd.Data.Add(new Point2D(0, ViewModel.Parameters.PCrit / 1000));
            hoopReqd.Data.Add(new Point2D(xmax, ViewModel.Parameters.PCrit / 1000));

            // Calculate Power of ten
            double power = Math.Floor(Math.Log10(xmax - xmin));

            // The major unit is the largest power of ten not above the data range. Example: x from
            // 0 to 350 gives floor(log10 350) = 2, so the major unit is 100, the minor unit is 50,
            // and xmax rounds up to 400.
            g.xAxis.MajorUnits = DoubleExtensionMethods.Power(10, power);
            g.xAxis.MinorUnits = g.xAxis.MajorUnits / 2;

            // Adjust the value of xmax
            xmax = Math.Ceiling(xmax / g.xAxis.MajorUnits) * g.xAxis.MajorUnits;
            // xmin is rounded here, but the axis minimum is set to 0 just below, so this value is
            // not used for the axis.
            xmin = Math.Floor(xmin / g.xAxis.MajorUnits) * g.xAxis.MajorUnits;

            g.xAxis.AxisLocation = AxisLocations.UserDefined;
            g.xAxis.ManualAxisLocation = 0;
            g.xAxis.MinValue = 0;
            g.xAxis.MaxValue = xmax;
            g.xAxis.LabelPosition = LabelPositions.NextToAxis;
            g.xAxis.LabelProperties.Text = "ϕMn (kip-ft)";
            g.xAxis.LabelProperties.FontWeight = FontWeights.Normal;

            power = Math.Floor(Math.Log10(ymax - ymin));

            g.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, power);
            g.yAxis.MinorUnits = g.yAxis.MajorUnits / 2;
            g.yAxis.LabelProperties.Text = "ϕPn (kip)";
            g.yAxis.LabelProperties.TextAngle = 90;
            g.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            g.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            g.yAxis.TickProperties.TextAngle = 90;
            g.yAxis.LabelProperties.FontWeight = FontWeights.Normal;

            // Counts the major divisions between the rounded-out ymax and ymin. Example: ymax 1200
            // and ymin -300 give a major unit of 1000 and (2000 + 1000) / 1000 = 3 lines. Three or
            // fewer halve the units to 500, so the axis runs from -500 to 1500. Counts from 4 to 7
            // keep the units, and 8 or more double them.
            int numGridLines = (int)((Math.Abs(Math.Ceiling(ymax / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits
                                    + Math.Abs(Math.Floor(ymin / g.yAxis.MajorUnits)) * g.yAxis.MajorUnits) / g.yAxis.MajorUnits);
            if (numGridLines < 8)
            {
                if (numGridLines <= 3)
                {
                    g.yAxis.MajorUnits /= 2;
                    g.yAxis.MinorUnits /= 2;
                }
            }
            else
            {
                g.yAxis.MajorUnits *= 2;
                g.yAxis.MinorUnits *= 2;
            }
            
            // The limits are rounded only after the units are adjusted, so both axis ends fall on
            // a major tick.
            ymax = Math.Ceiling(ymax / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;
            ymin = Math.Floor(ymin / g.yAxis.MajorUnits) * g.yAxis.MajorUnits;

            g.yAxis.MaxValue = ymax;
            g.yAxis.MinValue = ymin;
            g.Margin = new Thickness(45, 20, 25, 45);
            g.Title.Text = "";
            g.Legend.Visible = false;
            g.Border.Visibility = Visibility.Collapsed;

            // Only the upper limit is checked, so the PCrit line is skipped when it would lie
            // above the axis.
            if (ViewModel.Parameters.PCrit/1000 <= ymax)
                g.Data.Add(hoopReqd);

            g.DrawOnCanvas(ref cvsPMDiagram);
        }
        #endregion

        #region Event Handler: ViewModel Property Changed
        /// <summary>
        /// Forwards the view model's changes as "ViewModel.&lt;name&gt;" so bindings on nested
        /// paths are notified through this control.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ViewModel." + e.PropertyName));
        }
        #endregion
    }
}
