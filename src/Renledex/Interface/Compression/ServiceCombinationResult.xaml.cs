/*
 * Shows one load case's service-combination results as a WPF panel: text blocks with the extreme
 * stresses and deflections, plus two diagrams plotted along the wall height. Results arrive
 * through the Properties dependency property, either from the public Update(props) call, which
 * also fills the text, or by setting the property directly. Each change, and each PropertyChanged
 * raised by the current results object, clears both canvases and redraws the stress and deflection
 * graphs. Both drawing methods build a Graph from the Result list, size the y axis from the
 * plotted data and draw onto their canvas. They then shade red between curves and limits with
 * FillArea, but skip the shading when any axis value is NaN.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renledex.Core.Entity;
using Renledex.Core.Members;
using Renledex.Graphics.Graphs;
using Renledex.Core.Geometry;
using Renledex.Utilities;
using Renledex.Utilities.Enums;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for ServiceCombinationResult.xaml
    /// </summary>
    public partial class ServiceCombinationResult : StackPanel, INotifyPropertyChanged
    {
        #region private data members

        /// <summary>
        /// Both graphs use this field, so the stress and deflection plots get the same insets;
        /// Thickness is a struct, so each graph receives its own copy.
        /// </summary>
        private Thickness margins = new Thickness(40, 15, 10, 25);

        #endregion

        #region constructor(s)

        public ServiceCombinationResult()
        {
            InitializeComponent();
        }

        #endregion

        #region public events

        /// <summary>
        /// Raised by the Properties setter with the name "Properties"; nothing else in this class
        /// raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region public properties

        /// <summary>
        /// CLR wrapper over PropertiesProperty. Only this setter moves the change subscription from
        /// the old results object to the new one, so a value put in through SetValue or a binding
        /// is redrawn by the callback but is not watched for later changes.
        /// </summary>
        public ServiceCombinationResultProperties Properties
        {
            get { return GetValue(PropertiesProperty) as ServiceCombinationResultProperties; }
            set
            {
                // Returning early on the same instance keeps the handler from being attached twice
                // and skips a needless redraw.
                if (Properties == value)
                {
                    return;
                }
                // Results objects are cast to StaticEntity to reach their PropertyChanged event;
                // the old one is unhooked so it stops triggering redraws of this panel.
                if (Properties != null)
                {
                    ((StaticEntity)Properties).PropertyChanged -= Properties_PropertyChanged;
                }
                if (value != null)
                {
                    ((StaticEntity)value).PropertyChanged += Properties_PropertyChanged;
                }
                // The value differs by this point, so SetValue runs PropertiesPropertyChanged,
                // which already redraws; the Update call below then redraws once more.
                SetValue(PropertiesProperty, value);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Properties"));
                }
                Update();
            }
        }

        public static DependencyProperty PropertiesProperty =
            DependencyProperty.RegisterAttached("Properties", typeof(ServiceCombinationResultProperties),
            typeof(ServiceCombinationResult),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PropertiesPropertyChanged)));

        #endregion

        #region public methods

        /// <summary>
        /// Sets the results and fills the heading and summary text blocks. The text is refreshed
        /// only here, so changes raised later by the results object redraw the graphs but leave
        /// these labels unchanged. The headings take the load case: LoadCase 3 gives "7.3.1
        /// Stresses" and "7.3.2 Deflections".
        /// </summary>
        public void Update(ServiceCombinationResultProperties lcResultProps)
        {
            Properties = lcResultProps;
            // A null argument clears the graphs through the setter and leaves the previous text in
            // place.
            if (this.Properties != null)
            {
                this.tbStresses.Text = "7." + Properties.LoadCase.ToString() + ".1 Stresses";
                this.tbDeflections.Text = "7." + Properties.LoadCase.ToString() + ".2 Deflections";
                // Values get one decimal and the fixed words "psi" and "in", so a value of 1234.56
                // at 48.04 reads "1234.6 psi @ 48.0 in".
                this.tbMaxStressInsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in",
                    this.Properties.MaxStressInsideFace,
                    this.Properties.MaxStressLocationInsideFace);
                this.tbMinStressInsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in",
                    this.Properties.MinStressInsideFace,
                    this.Properties.MinStressLocationInsideFace);
                this.tbMaxStressOutsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in",
                    this.Properties.MaxStressOutsideFace,
                    this.Properties.MaxStressLocationOutsideFace);
                this.tbMinStressOutsideFace.Text = String.Format("{0:0.0} psi @ {1:0.0} in",
                    this.Properties.MinStressOutsideFace,
                    this.Properties.MinStressLocationOutsideFace);
                // Deflections keep two decimals, so 0.127 shows as "0.13 in".
                this.tbMaxDeflection.Text = String.Format("{0:0.00} in @ {1:0.0} in",
                    this.Properties.MaxDeflection,
                    this.Properties.MaxDeflectionLocation);
                this.tbMinDeflection.Text = String.Format("{0:0.00} in @ {1:0.0} in",
                    this.Properties.MinDeflection,
                    this.Properties.MinDeflectionLocation);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Static callback for PropertiesProperty. It runs whenever the stored value changes,
        /// including through SetValue or a binding, and routes to the instance's parameterless
        /// Update.
        /// </summary>
        private static void PropertiesPropertyChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            (source as ServiceCombinationResult).Update();
        }

        /// <summary>
        /// Plots deflection against height with an allowable-deflection band. Only the demand curve
        /// is added to graph.Data, so the ± limit series neither draw as lines nor widen the y
        /// range; they are used only by the final FillArea calls.
        /// </summary>
        private void DrawDeflectionDiagram()
        {
            if (this.Properties == null)
            {
                return;
            }

            Graph graph = new Graph();

            // Wall height is converted from feet into the project's small length unit, and it sets
            // the length of the x axis.
            double wallHeight = this.Properties.Project.Member.Height.Convert(Length.FT, this.Properties.Project.Settings.LengthSmall);

            double topLimit;
            double bottomLimit;
            BaseSeries deflectionSeries;
            BaseSeries LimitTopSeries;
            BaseSeries LimitBottomSeries;

            // Setup the x axis
            graph.xAxis.MinValue = 0.0;
            graph.xAxis.MaxValue = wallHeight;
            graph.Legend.Visible = false;

            graph.xAxis.LabelProperties.Text = "Location (" + this.Properties.LengthString + ")";
            graph.xAxis.StringFormatCode = "0.0";
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.Border.Visibility = System.Windows.Visibility.Collapsed;
            graph.Title.Visible = false;

            deflectionSeries = new BaseSeries() { Name = "Demand" };

            // Minor ticks fall every tenth of the height and major ticks every fifth, so a wall
            // 120 units high gets minor 12 and major 24.
            graph.xAxis.MinorUnits = wallHeight / 10f;
            graph.xAxis.MajorUnits = wallHeight / 5f;

            LimitBottomSeries = new BaseSeries() { Name = "Allowable Deflection" };
            LimitTopSeries = new BaseSeries();

            // Converted from inches into the same small length unit as the deflection values, so
            // the band and the curve share one y scale.
            double allwDeflection = this.Properties.Project.Member.AllowableDeflection().Convert(Length.IN, this.Properties.Project.Settings.LengthSmall);

            graph.Margin = margins;
            graph.xAxis.AxisLocation = AxisLocations.Minimum;

            graph.yAxis.StringFormatCode = "0.00";
            graph.yAxis.LabelProperties.Text = "Deflection (" + this.Properties.LengthString + ")";
            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.LabelPosition = LabelPositions.None;
            graph.yAxis.LabelProperties.TextAngle = 90;
            graph.yAxis.TickProperties.TextAngle = 90;

            // Adds one point per design parameter set. Location is scaled by wall height, so 0.5
            // lands at mid-height. Each step also adds matching points at -allowable and
            // +allowable to the lower and upper limit series.
            foreach (DesignParameters dp in this.Properties.Result)
            {
                double Location = dp.Location * wallHeight;
                double m_val = dp.Forces.Dy.Value.Convert(Length.IN, this.Properties.Project.Settings.LengthSmall);

                deflectionSeries.Data.Add(new Point2D(Location, m_val));

                LimitBottomSeries.Data.Add(new Point2D(Location, -allwDeflection));
                LimitTopSeries.Data.Add(new Point2D(Location, allwDeflection));
            }

            deflectionSeries.LineProperties.Stroke = Brushes.Black;
            graph.Data.Add(deflectionSeries);

            // Set the Max Y axis value and min y axis value -- Dynamically from a list of values
            topLimit = double.NegativeInfinity;
            bottomLimit = double.PositiveInfinity;

            foreach (BaseSeries bs in graph.Data)
            {
                foreach (Point2D value in bs.Data)
                {
                    topLimit = Math.Max(topLimit, value.Y);
                    bottomLimit = Math.Min(bottomLimit, value.Y);
                }
            }

            // An empty Result leaves topLimit at -∞ and bottomLimit at +∞, so range is -∞ and
            // Log10 gives NaN, and the axis values end up NaN.
            double range = topLimit - bottomLimit;
            // When every point has the same value, the span falls back to its magnitude and zero
            // is pulled onto the axis. All points at 5 give range 5 and an axis from 0 to 5; all
            // at -5 give -5 to 0; all at 0 give 0 to 1.
            if (range == 0)
            {
                if (topLimit == 0) topLimit = 1;
                range = topLimit.Abs();
                if (topLimit < 0) topLimit = 0;
                if (bottomLimit > 0) bottomLimit = 0;
            }

            // Major spacing is the power of ten at or below the range: top 0.45 and bottom -0.3
            // give range 0.75, scale -1, major 0.1 and minor 0.05.
            double scale = Math.Floor(Math.Log10(range));
            int labelCount;
            // Sets major/minor tick spacing for y axis
            graph.yAxis.MajorUnits = 10d.Power(scale);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2f;

            // Counts major steps from zero out to each end after rounding outward, then truncates
            // the count to int before the busy and sparse tests below.
            labelCount = (int)((Math.Ceiling(topLimit / graph.yAxis.MajorUnits).Abs() * graph.yAxis.MajorUnits +
                Math.Floor(bottomLimit / graph.yAxis.MajorUnits).Abs() * graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);

            // If the graph begins to get busy, increase the axis spacing.
            if (labelCount >= 10)
            {
                // At ten or more steps both spacings double, which roughly halves the number of
                // labels.
                graph.yAxis.MajorUnits *= 2f;
                graph.yAxis.MinorUnits *= 2f;
            }
            else if (labelCount <= 3)
            {
                // At three or fewer steps both spacings halve, which roughly doubles the labels.
                graph.yAxis.MajorUnits /= 2f;
                graph.yAxis.MinorUnits /= 2f;
            }

            // The limits are rounded outward to whole multiples of the final major spacing, so
            // each axis end sits on a labelled tick.
            topLimit = Math.Ceiling(topLimit / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MaxValue = topLimit;
            bottomLimit = Math.Floor(bottomLimit / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MinValue = bottomLimit;

            // Draw the graph
            graph.DrawOnCanvas(ref cvsDeflections);

            // Fill the Areas outside the limit
            if (double.IsNaN(graph.xAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) ||
                double.IsNaN(graph.yAxis.MinValue) ||
                double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) ||
                double.IsNaN(graph.xAxis.MinValue))
            {
                // The graph is already drawn by this point, so a NaN axis value skips only the red
                // shading.
                return;
            }

            // Shades red between the lower limit and the demand curve, and between the curve and
            // the upper limit.
            graph.FillArea(LimitBottomSeries, deflectionSeries, Brushes.Red, false);
            graph.FillArea(deflectionSeries, LimitTopSeries, Brushes.Red, false);
        }

        /// <summary>
        /// Plots outside-face (TopStress) and inside-face (BotStress) stresses along the height,
        /// together with the tension and compression limits at each point. Unlike the deflection
        /// diagram, all four series go into graph.Data, so the limits also set the y range.
        /// </summary>
        private void DrawStressesDiagram()
        {
            if (this.Properties == null)
            {
                return;
            }

            Graph graph = new Graph();
            double wallHeight;

            BaseSeries outsideStressSeries;
            BaseSeries outsideLimitTopSeries;
            BaseSeries insideStressSeries;
            BaseSeries insideLimitTopSeries;
            double topLimit, bottomLimit;

            wallHeight = this.Properties.Project.Member.Height.Convert(Length.FT, this.Properties.Project.Settings.LengthSmall);

            // Setup the x axis
            graph.xAxis.MinValue = 0.0;
            graph.xAxis.MaxValue = wallHeight;
            graph.Legend.Visible = false;

            graph.xAxis.LabelProperties.Text = "Location (" + this.Properties.LengthString + ")";
            graph.xAxis.StringFormatCode = "0.0";
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.Border.Visibility = System.Windows.Visibility.Collapsed;
            graph.Title.Visible = false;

            outsideStressSeries = new BaseSeries();
            outsideLimitTopSeries = new BaseSeries();

            graph.xAxis.MinorUnits = wallHeight / 10f;
            graph.xAxis.MajorUnits = wallHeight / 5f;

            outsideStressSeries.Name = "Outside Face";
            outsideLimitTopSeries.Name = "Max Stress Utilization";

            graph.Margin = margins;
            graph.xAxis.AxisLocation = AxisLocations.Minimum;

            // Stress labels are whole numbers; values are converted from psi into the project's
            // small pressure unit.
            graph.yAxis.StringFormatCode = "0";
            graph.yAxis.LabelProperties.Text = "Stress (" + this.Properties.Project.Settings.PressureSmall_Str + ")";
            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.LabelPosition = LabelPositions.None;
            graph.yAxis.LabelProperties.TextAngle = 90;
            graph.yAxis.TickProperties.TextAngle = 90;

            // Point shapes tell the series apart: squares for the tension limit, circles for
            // inside stress and triangles for the compression limit, while outside stress keeps
            // the default shape.
            outsideLimitTopSeries.PointType = BaseSeries.PointShape.Square;
            // The outside face pairs TopStress with TensionLimit at each location.
            foreach (DesignParameters wallStressResult in this.Properties.Result)
            {
                double Location = wallStressResult.Location * wallHeight;
                double topStress = wallStressResult.TopStress.Value.Convert(Pressure.PSI, this.Properties.Project.Settings.PressureSmall);
                double TLimit = wallStressResult.TensionLimit.Convert(Pressure.PSI, this.Properties.Project.Settings.PressureSmall);

                outsideStressSeries.Data.Add(new Point2D(Location, topStress));
                outsideLimitTopSeries.Data.Add(new Point2D(Location, TLimit));
            }
            outsideStressSeries.LineProperties.Stroke = Brushes.Green;
            graph.Data.Add(outsideStressSeries);
            outsideLimitTopSeries.LineProperties.Stroke = Brushes.Blue;
            graph.Data.Add(outsideLimitTopSeries);

            #region Inside

            insideStressSeries = new BaseSeries();
            insideStressSeries.Name = "Inside Face";

            insideLimitTopSeries = new BaseSeries();
            insideLimitTopSeries.Name = "Min Stress Utilization";

            insideStressSeries.PointType = BaseSeries.PointShape.Circle;
            insideLimitTopSeries.PointType = BaseSeries.PointShape.Triangle;

            // A second pass over the same Result list pairs BotStress with CompressionLimit for
            // the inside face.
            foreach (DesignParameters wallStressResult in this.Properties.Result)
            {
                double Location = wallStressResult.Location * wallHeight;
                double botStress = wallStressResult.BotStress.Value.Convert(Pressure.PSI, this.Properties.Project.Settings.PressureSmall);
                double TLimit = wallStressResult.CompressionLimit.Convert(Pressure.PSI, this.Properties.Project.Settings.PressureSmall);

                insideStressSeries.Data.Add(new Point2D(Location, botStress));
                insideLimitTopSeries.Data.Add(new Point2D(Location, TLimit));
            }
            insideStressSeries.LineProperties.Stroke = Brushes.Black;
            graph.Data.Add(insideStressSeries);
            insideLimitTopSeries.LineProperties.Stroke = Brushes.Red;
            graph.Data.Add(insideLimitTopSeries);

            #endregion

            // Set the Max Y axis value and min y axis value -- Dynamically from a list of values
            topLimit = double.NegativeInfinity;
            bottomLimit = double.PositiveInfinity;

            foreach (BaseSeries bs in graph.Data)
            {
                foreach (Point2D value in bs.Data)
                {
                    topLimit = Math.Max(topLimit, value.Y);
                    bottomLimit = Math.Min(bottomLimit, value.Y);
                }
            }

            double range = topLimit - bottomLimit;
            // Equal values use their magnitude as the span. Unlike the deflection diagram, an
            // all-zero result is not lifted to 1, so range stays 0 and Math.Log10 returns negative
            // infinity.
            if (range == 0)
            {
                range = topLimit.Abs();
                if (topLimit < 0) topLimit = 0;
                if (bottomLimit > 0) bottomLimit = 0;
            }

            // Example: top 850 and bottom -120 give range 970, scale 2, major 100 and minor 50.
            // The count below is 9 + 2 = 11, so the spacings double to 200 and 100, and the axis
            // runs from -200 to 1000.
            double scale = Math.Floor(Math.Log10(range));
            int i;
            // Sets major/minor tick spacing for y axis
            graph.yAxis.MajorUnits = 10d.Power(scale);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2f;
            i = (int)((Math.Ceiling(topLimit / graph.yAxis.MajorUnits).Abs() * graph.yAxis.MajorUnits +
                   Math.Floor(bottomLimit / graph.yAxis.MajorUnits).Abs() * graph.yAxis.MajorUnits) / graph.yAxis.MajorUnits);

            // If the graph begins to get busy, increase the axis spacing.
            if (i >= 10)
            {
                graph.yAxis.MajorUnits *= 2f;
                graph.yAxis.MinorUnits *= 2f;
            }
            else if (i <= 3)
            {
                graph.yAxis.MajorUnits /= 2f;
                graph.yAxis.MinorUnits /= 2f;
            }

            topLimit = Math.Ceiling(topLimit / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MaxValue = topLimit;
            bottomLimit = Math.Floor(bottomLimit / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            graph.yAxis.MinValue = bottomLimit;

            // Draw the graph
            graph.DrawOnCanvas(ref cvsStresses);

            // Fill the Areas outside the limit
            if (double.IsNaN(graph.yAxis.MajorUnits) ||
                double.IsNaN(graph.yAxis.MaxValue) ||
                double.IsNaN(graph.yAxis.MinorUnits) ||
                double.IsNaN(graph.yAxis.MinValue))
            {
                // As in the deflection diagram, the plot is already on cvsStresses; only the
                // shading needs finite axis values.
                return;
            }
            if (double.IsNaN(graph.xAxis.MajorUnits) ||
                double.IsNaN(graph.xAxis.MaxValue) ||
                double.IsNaN(graph.xAxis.MinorUnits) ||
                double.IsNaN(graph.xAxis.MinValue))
            {
                return;
            }
            // Shades red between the tension limit and each stress curve, then between each stress
            // curve and the compression limit.
            graph.FillArea(outsideLimitTopSeries, insideStressSeries, Brushes.Red, false);
            graph.FillArea(outsideLimitTopSeries, outsideStressSeries, Brushes.Red, false);
            graph.FillArea(insideStressSeries, insideLimitTopSeries, Brushes.Red, false);
            graph.FillArea(outsideStressSeries, insideLimitTopSeries, Brushes.Red, false);

        }

        /// <summary>
        /// Fires for any property change on the current results object and redraws both graphs; the
        /// summary text is not refreshed here.
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update();
        }

        /// <summary>
        /// Both canvases are cleared first, so each redraw starts from an empty canvas instead of
        /// stacking on the last one. Each draw method returns early when Properties is null, which
        /// leaves the canvases empty.
        /// </summary>
        private void Update()
        {
            cvsStresses.Children.Clear();
            cvsDeflections.Children.Clear();
            this.DrawStressesDiagram();
            this.DrawDeflectionDiagram();
        }
        #endregion
    }
}
