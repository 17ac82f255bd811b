/*
 * Draws up to three diagrams (moment, shear and axial force) along the member's height from the
 * results held in a LoadCaseResultProperties object. Both the Properties setter and the
 * dependency-property callback lead to Update, which clears the three canvases and redraws each
 * diagram whose Show flag is set. Each draw method builds a Graph whose x axis spans the member
 * height, converted from feet into the project's small length unit, and scales each result's
 * Location by that length to get x. It then converts the force or moment into the project's large
 * unit and picks y-axis limits rounded to a power of ten before drawing on that diagram's canvas.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using Renledex.Core.Geometry;
using Renledex.Core.Project;
using Renledex.Graphics.Graphs;
using System.ComponentModel;


namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for LoadCaseResult.xaml
    /// </summary>
    public partial class LoadCaseResult : StackPanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the graph margin. Update overwrites it with (20, 10, 10, 25) before any draw
        /// method runs, so the diagrams are drawn with that value rather than with this initial
        /// one.
        /// </summary>
        private Thickness margins = new Thickness(10);

        //Constructors
        public LoadCaseResult()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised only from the Properties setter, with the property name "Properties".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Dependency Properties
        /// <summary>
        /// Carries the results and display flags for the control. Only assignments through the
        /// Properties setter move the PropertyChanged subscription. A value set by SetValue, a
        /// binding or a style reaches only PropertiesPropertyChanged, which redraws but does not
        /// subscribe to the new object.
        /// </summary>
        public static DependencyProperty PropertiesProperty = DependencyProperty.RegisterAttached(
            "Properties",
            typeof(LoadCaseResultProperties),
            typeof(LoadCaseResult),
            new FrameworkPropertyMetadata((LoadCaseResultProperties)new LoadCaseResultProperties(), PropertiesPropertyChanged));
        public LoadCaseResultProperties Properties
        {
            get { return GetValue(PropertiesProperty) as LoadCaseResultProperties; }
            set 
            {
                // Assigning the same instance again returns early, so the handler is not attached
                // twice and no redraw happens.
                if (ReferenceEquals(Properties, value)) return;

                // Detaches from the old object before attaching to the new one, so edits to a
                // replaced Properties object no longer trigger redraws.
                if (Properties != null) Properties.PropertyChanged -= Properties_PropertyChanged;
                if (value != null) value.PropertyChanged += Properties_PropertyChanged;

                SetValue(PropertiesProperty, value);
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Properties"));
                Update();
                
            }
        }

        /// <summary>
        /// Runs for every change of the dependency property's value and redraws the control from
        /// the new value.
        /// </summary>
        private static void PropertiesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e) { (source as LoadCaseResult).Update(); }
        #endregion

        //Methods
        private void DrawAxialDiagram()
        {
            //Define Graph Properties
            double compLength = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            // A new Graph is built on every draw, so no axis or series settings carry over from
            // the previous update.
            Graph diagram = new Graph();
            diagram.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            diagram.xAxis.MinValue = 0;
            diagram.xAxis.MaxValue = compLength;
            diagram.xAxis.StringFormatCode = "0.0";
            diagram.xAxis.LabelPosition = LabelPositions.Low;
            diagram.xAxis.TickProperties.TextAngle = 90;
            diagram.xAxis.StringFormatCode = "0.0";
            // The axis title is hidden, so the location label text set above is assigned but not
            // drawn.
            diagram.xAxis.LabelProperties.Visible = false;
            diagram.xAxis.AxisLocation = AxisLocations.Maximum;
            diagram.xAxis.ManualAxisLocation = 0;
            // Major ticks fall at every fifth of the height and minor ticks at every tenth. For
            // example, a 10 ft member shown in inches gives compLength 120, major 24 and minor 12.
            diagram.xAxis.MajorUnits = compLength / 5;
            diagram.xAxis.MinorUnits = compLength / 10;

            diagram.yAxis.LabelProperties.Text = "Axial Force (" + Properties.ForceString + ")";
            diagram.yAxis.LabelProperties.TextAngle = 90;
            diagram.yAxis.StringFormatCode = "0.0";
            diagram.yAxis.TickProperties.TextAngle = 90;
            
            diagram.Legend.Visible = false;
            diagram.Margin = margins;

            diagram.Border.Visibility = Visibility.Collapsed;
             
            //Get data for diagram
            BaseSeries series = new BaseSeries();
            // Each result becomes one point. A result at Location 0.5 on a 120-inch member is
            // plotted at x = 60.
            foreach (Core.Members.DesignParameters result in Properties.Result)
            {
                double locationX = result.Location * compLength;
                // Results are held in pounds and shown in the project's large force unit.
                double locationY = result.Forces.Fx.Value.Convert(Force.LB, Properties.Project.Settings.ForceLarge);
                series.Data.Add(new Point2D(locationX, locationY));
            }

            //Add data to graph
            diagram.Data.Add(series);

            //Calculate Axis Properties
            double maxY = double.NegativeInfinity;
            // The extremes start at the infinities, so the first point sets both of them.
            double minY = double.PositiveInfinity;

            foreach (BaseSeries datalist in diagram.Data)
            {
                foreach (Point2D point in datalist.Data)
                {
                    maxY = Math.Max(maxY, point.Y);
                    minY = Math.Min(minY, point.Y);
                }
            }

            //Account for the scenario where all values are equal, so the range still includes 0
            double range = maxY - minY;
            // When every value is equal, the axis is stretched to reach zero. All values of 5 give
            // range 5 and minY 0, so the axis runs from 0 to 5. All values of -3 give range 3 and
            // maxY 0, so the axis runs from -3 to 0.
            if (range == 0)
            {
                range = maxY.Abs();
                if (maxY < 0) maxY = 0;
                if (minY > 0) minY = 0;
            }

            // The major unit is the largest power of ten not above the range. For max 37.2 and min
            // -12.5, the range is 49.7, log10 gives 1.696, the floor is 1 and the major unit is
            // 10.
            double power_of_10 = Math.Floor(Math.Log10(range));

            diagram.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, power_of_10);
            
            // Rounds the top limit up to a whole major unit. In the example above, ceil(3.72) × 10
            // = 40, and the minor unit becomes 5.
            maxY = Math.Ceiling(maxY / diagram.yAxis.MajorUnits) * diagram.yAxis.MajorUnits;
            diagram.yAxis.MaxValue = maxY;
            diagram.yAxis.MinorUnits = diagram.yAxis.MajorUnits / 2;

            // Rounds the bottom limit down in the same way. In the example, floor(-1.25) × 10 =
            // -20, so the axis runs from -20 to 40.
            minY = Math.Floor(minY / diagram.yAxis.MajorUnits) * diagram.yAxis.MajorUnits;
            diagram.yAxis.MinValue = minY;

            // Update has already cleared this canvas, so only the new diagram remains on it.
            diagram.DrawOnCanvas(ref cvsAxial);
        }

        /// <summary>
        /// Plots the moment Mz along the height. It follows the same layout and axis rules as the
        /// axial diagram, except for the all-zero case.
        /// </summary>
        private void DrawMomentDiagram()
        {
            //Define Graph Properties
            double compLength = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            Graph diagram = new Graph();
            diagram.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            diagram.xAxis.MinValue = 0;
            diagram.xAxis.MaxValue = compLength;
            diagram.xAxis.StringFormatCode = "0.0";
            diagram.xAxis.LabelPosition = LabelPositions.Low;
            diagram.xAxis.TickProperties.TextAngle = 90;
            diagram.xAxis.StringFormatCode = "0.0";
            diagram.xAxis.LabelProperties.Visible = false;
            diagram.xAxis.AxisLocation = AxisLocations.Maximum;
            diagram.xAxis.ManualAxisLocation = 0;
            diagram.xAxis.MajorUnits = compLength / 5;
            diagram.xAxis.MinorUnits = compLength / 10;

            diagram.yAxis.LabelProperties.Text = "Moment (" + Properties.MomentString + ")";
            diagram.yAxis.LabelProperties.TextAngle = 90;
            diagram.yAxis.StringFormatCode = "0.0";
            diagram.yAxis.TickProperties.TextAngle = 90;

            diagram.Legend.Visible = false;
            diagram.Margin = margins;

            diagram.Border.Visibility = Visibility.Collapsed;

            //Get data for diagram
            BaseSeries series = new BaseSeries();
            foreach (Core.Members.DesignParameters result in Properties.Result)
            {
                double locationX = result.Location * compLength;
                // Moments are held in pound-inches and shown in the project's large moment unit.
                double locationY = result.Forces.Mz.Value.Convert(Moment.LBIN, Properties.Project.Settings.MomentLarge);
                series.Data.Add(new Point2D(locationX, locationY));
            }

            //Add data to graph
            diagram.Data.Add(series);

            //Calculate Axis Properties
            double maxY = double.NegativeInfinity;
            double minY = double.PositiveInfinity;

            foreach (BaseSeries datalist in diagram.Data)
            {
                foreach (Point2D point in datalist.Data)
                {
                    maxY = Math.Max(maxY, point.Y);
                    minY = Math.Min(minY, point.Y);
                }
            }

            //Account for the scenario where all values are equal, so the range still includes 0
            double range = maxY - minY;
            if (range == 0)
            {
                // When every moment is zero, maxY becomes 1, so the range is 1, the major unit is
                // 1 and the axis runs from 0 to 1 instead of taking the logarithm of zero.
                if (maxY == 0) maxY = 1;
                range = maxY.Abs();
                if (maxY < 0) maxY = 0;
                if (minY > 0) minY = 0;
            }

            // For example, moments spanning 250 in the large unit give power 2 and a major unit of
            // 100, so 180 rounds up to a top limit of 200.
            double power_of_10 = Math.Floor(Math.Log10(range));

            diagram.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, power_of_10);

            maxY = Math.Ceiling(maxY / diagram.yAxis.MajorUnits) * diagram.yAxis.MajorUnits;
            diagram.yAxis.MaxValue = maxY;
            diagram.yAxis.MinorUnits = diagram.yAxis.MajorUnits / 2;

            minY = Math.Floor(minY / diagram.yAxis.MajorUnits) * diagram.yAxis.MajorUnits;
            diagram.yAxis.MinValue = minY;

            diagram.DrawOnCanvas(ref cvsMoment);
        }

        /// <summary>
        /// Plots the shear force Fy along the height. Its axis rules, including the all-zero case,
        /// match the moment diagram.
        /// </summary>
        private void DrawShearDiagram()
        {
            //Define Graph Properties
            double compLength = Properties.Project.Member.Height.Convert(Length.FT, Properties.Project.Settings.LengthSmall);

            Graph diagram = new Graph();
            diagram.xAxis.LabelProperties.Text = "Location (" + Properties.LengthString + ")";
            diagram.xAxis.MinValue = 0;
            diagram.xAxis.MaxValue = compLength;
            diagram.xAxis.StringFormatCode = "0.0";
            diagram.xAxis.LabelPosition = LabelPositions.Low;
            diagram.xAxis.TickProperties.TextAngle = 90;
            diagram.xAxis.StringFormatCode = "0.0";
            diagram.xAxis.LabelProperties.Visible = false;
            diagram.xAxis.AxisLocation = AxisLocations.Maximum;
            diagram.xAxis.ManualAxisLocation = 0;
            diagram.xAxis.MajorUnits = compLength / 5;
            diagram.xAxis.MinorUnits = compLength / 10;

            diagram.yAxis.LabelProperties.Text = "Shear Force (" + Properties.ForceString + ")";
            diagram.yAxis.LabelProperties.TextAngle = 90;
            diagram.yAxis.StringFormatCode = "0.0";
            diagram.yAxis.TickProperties.TextAngle = 90;

            diagram.Legend.Visible = false;
            diagram.Margin = margins;

            diagram.Border.Visibility = Visibility.Collapsed;

            //Get data for diagram
            BaseSeries series = new BaseSeries();
            foreach (Core.Members.DesignParameters result in Properties.Result)
            {
                double locationX = result.Location * compLength;
                // Fy is converted from pounds into the project's large force unit, as the axial
                // force is.
                double locationY = result.Forces.Fy.Value.Convert(Force.LB, Properties.Project.Settings.ForceLarge);
                series.Data.Add(new Point2D(locationX, locationY));
            }

            //Add data to graph
            diagram.Data.Add(series);

            //Calculate Axis Properties
            double maxY = double.NegativeInfinity;
            double minY = double.PositiveInfinity;

            foreach (BaseSeries datalist in diagram.Data)
            {
                foreach (Point2D point in datalist.Data)
                {
                    maxY = Math.Max(maxY, point.Y);
                    minY = Math.Min(minY, point.Y);
                }
            }

            //Account for the scenario where all values are equal, so the range still includes 0
            double range = maxY - minY;
            if (range == 0)
            {
                // With all shears zero, the axis becomes 0 to 1, with a major unit of 1 and a
                // minor unit of 0.5.
                if (maxY == 0) maxY = 1;
                range = maxY.Abs();
                if (maxY < 0) maxY = 0;
                if (minY > 0) minY = 0;
            }

            double power_of_10 = Math.Floor(Math.Log10(range));

            diagram.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, power_of_10);

            maxY = Math.Ceiling(maxY / diagram.yAxis.MajorUnits) * diagram.yAxis.MajorUnits;
            diagram.yAxis.MaxValue = maxY;
            diagram.yAxis.MinorUnits = diagram.yAxis.MajorUnits / 2;

            minY = Math.Floor(minY / diagram.yAxis.MajorUnits) * diagram.yAxis.MajorUnits;
            diagram.yAxis.MinValue = minY;

            diagram.DrawOnCanvas(ref cvsShear);
        }

        /// <summary>
        /// Any change on the current Properties object redraws all diagrams, whichever property
        /// changed.
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e) { Update(); }
        private void Update()
        {
            // Resets the margin before every draw, leaving extra room on the left and bottom.
            margins = new Thickness(20, 10, 10, 25);

            // Every draw adds to its canvas, so the old diagrams are removed first.
            cvsAxial.Children.Clear();
            cvsShear.Children.Clear();
            cvsMoment.Children.Clear();

            // When Properties is null, the canvases are left empty.
            if (Properties == null) return;

            // Each Show flag decides on its own whether its diagram is drawn. A diagram that is
            // switched off keeps the empty canvas cleared above.
            if (Properties.ShowFlexure) DrawMomentDiagram();

            if (Properties.ShowShear) DrawShearDiagram();

            if (Properties.ShowAxial) DrawAxialDiagram();
        }
    }
}
