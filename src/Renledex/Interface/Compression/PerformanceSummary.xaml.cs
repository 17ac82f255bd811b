/*
 * Draws a structural member's results as a set of canvas charts: a P-M interaction diagram, plus
 * envelopes of deflection, flexure utilization, compression stress and tension stress plotted
 * along the member height. Setting a non-null view model, or checking the checkbox, calls
 * UpdateDrawings, which redraws the extents and loading sketches and then runs DrawResults for the
 * five charts. DrawCompressionEnvelope must run before DrawTensionEnvelope, because it stores its
 * rounded axis maximum in compressionLimit and the tension chart reads that value back to size its
 * negative axis. Each envelope fills the segment between neighbouring points with a colour from
 * GetColorFromGradient, and the view model's PrintInBW flag switches that colour to a grey scale.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Core.Reinforcement;
using Renledex.Graphics.Graphs;
using static Renledex.Interface.Compression.CompressionDrawings;
using Renledex.Utilities;
using CoreProject = Renledex.Core.Project.Project;
using Length = Renledex.Utilities.Enums.Length;

namespace Renledex.Interface.Compression
{
    public partial class PerformanceSummary
    {
        public PerformanceSummary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Top of the compression chart's y-axis after rounding to a hundred, set by
        /// DrawCompressionEnvelope and read by DrawTensionEnvelope; it stays 0 until a compression
        /// chart has been drawn, and keeps its earlier value when a later compression draw returns
        /// early.
        /// </summary>
        private double compressionLimit;

        /// <summary>
        /// Registered as attached, so it can be set on any DependencyObject, but
        /// ViewModelPropertyChanged only acts when the target is a PerformanceSummary.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
           DependencyProperty.RegisterAttached("ViewModel", typeof(PerformanceSummaryViewModel),
           typeof(PerformanceSummary), new PropertyMetadata(null, ViewModelPropertyChanged));

        public PerformanceSummaryViewModel ViewModel
        {
            get { return GetViewModelProperty(this); }
            set { SetViewModelProperty(this, value); }
        }

        public static PerformanceSummaryViewModel GetViewModelProperty(DependencyObject obj)
        {
            return (PerformanceSummaryViewModel)obj.GetValue(ViewModelProperty);
        }

        public static void SetViewModelProperty(DependencyObject obj, PerformanceSummaryViewModel value)
        {
            obj.SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// The printing flag only reaches GetColorFromGradient, where true selects the grey
        /// palette. Each canvas is cleared before its chart is drawn so charts don't pile up;
        /// compression is drawn before tension so compressionLimit is current when the tension axis
        /// is sized.
        /// </summary>
        public void DrawResults(bool printing)
        {
            cvsPMDiagram.Children.Clear();
            DrawPMDiagram();
            cvsAnalysisResults.Children.Clear();
            DrawDeflectionEnvelope(ref cvsAnalysisResults, printing);
            cvsAnalysisResults_Moment.Children.Clear();
            DrawMomentEnvelope(ref cvsAnalysisResults_Moment, printing);
            cvsAnalysisResults_Compression.Children.Clear();
            DrawCompressionEnvelope(ref cvsAnalysisResults_Compression, printing);
            cvsAnalysisResults_Tension.Children.Clear();
            DrawTensionEnvelope(ref cvsAnalysisResults_Tension, printing);
        }

        /// <summary>
        /// Maps value onto a five-stop scale split into four equal bands between minValue and
        /// maxValue, blending between the two stops of the band the value falls in through
        /// Point3D.Interpolate. For example, with 0 to 100 the band edges are 25, 50 and 75, so a
        /// value of 60 blends between gren at 50 and yelw at 75. Values at or past the ends return
        /// red or blue (black or white in grey mode). When minValue equals maxValue, every value is
        /// caught by one of the two end checks, so no band with zero width is ever blended.
        /// </summary>
        public SolidColorBrush GetColorFromGradient(double minValue, double maxValue, double value, bool blackWhite)
        {
            var blue = new Point3D(  0,   0, 255);
            var cyan = new Point3D(  0, 255, 255);
            var gren = new Point3D(  0, 255,   0);
            var yelw = new Point3D(255, 255,   0);
            var orng = new Point3D(255, 191.25, 0);

            // Grey mode swaps every stop for a grey level that gets darker as the value rises.
            if (blackWhite)
            {
                blue = new Point3D(255, 255, 255);
                cyan = new Point3D(213, 213, 213);
                gren = new Point3D(171, 171, 171);
                yelw = new Point3D(128, 128, 128);
                orng = new Point3D(120, 120, 120);
            }

            if (value >= maxValue)
            {
                return blackWhite ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.Red);
            }
            if (value <= minValue)
            {
                return blackWhite ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Blue);
            }

            var interval5 = minValue;
            var interval4 = minValue + 0.25 * (maxValue - minValue);
            var interval3 = minValue + 0.50 * (maxValue - minValue);
            var interval2 = minValue + 0.75 * (maxValue - minValue);

            if (value > interval2)
            {
                var color = yelw.Interpolate(interval2, orng, maxValue, value);
                // The blended channels are cast to byte, which drops any fractional part.
                return new SolidColorBrush(Color.FromArgb(255, (byte)color.X, (byte)color.Y, (byte)color.Z));
            }

            if (value > interval3)
            {
                var color = gren.Interpolate(interval3, yelw, interval2, value);
                return new SolidColorBrush(Color.FromArgb(255, (byte)color.X, (byte)color.Y, (byte)color.Z));
            }

            if (value > interval4)
            {
                var color = cyan.Interpolate(interval4, gren, interval3, value);
                return new SolidColorBrush(Color.FromArgb(255, (byte)color.X, (byte)color.Y, (byte)color.Z));
            }

            var blended = blue.Interpolate(interval5, cyan, interval4, value);
            return new SolidColorBrush(Color.FromArgb(255, (byte)blended.X, (byte)blended.Y, (byte)blended.Z));
        }

        private static void ViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any other DependencyObject type, or a null view model, results in no drawing.
            var summary = d as PerformanceSummary;
            if (summary?.ViewModel != null)
                summary.UpdateDrawings(summary.ViewModel.PrintInBW);
        }

        /// <summary>
        /// Redraws everything with the current PrintInBW flag, so the checkbox change shows at
        /// once.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e) => UpdateDrawings(ViewModel.PrintInBW);

        /// <summary>
        /// Plots the larger compressive stress at each point along the height, optionally with the
        /// compression limit curve, and colours each segment by how close its stress comes to the
        /// limit.
        /// </summary>
        private void DrawCompressionEnvelope(ref Canvas cvs, bool printing)
        {
            // Wall height is converted from feet to the project's small length unit. Each
            // result's Location is scaled by this value as a fraction of the height, so 0.5 on a
            // 120 in wall plots at 60 in.
            var yAxisLength = DoubleExtensionMethods.Convert(ViewModel.Project.Member.Height, Length.FT, ((CoreProject)ViewModel.Project).Settings.LengthSmall);
            var graph = new Graph();
            var plane = new BaseSeries();
            var fill = new BaseSeries();
            var maxValue = double.NegativeInfinity;
            var minValue = double.PositiveInfinity;

            graph.Margin = new Thickness(15, 5, 5, 5);
            graph.xAxis.MajorTickType = TickTypes.Outside;
            graph.xAxis.MinorTickType = TickTypes.Outside;

            graph.Title.Visible = false;

            graph.xAxis.LabelProperties.Visible = false;
            graph.GridLinesY.Visibility = Visibility.Collapsed;

            graph.yAxis.Visible = true;
            graph.yAxis.LabelProperties.TextAngle = -90;
            graph.yAxis.LabelProperties.Visible = false;
            graph.yAxis.TickProperties.TextAngle = -90;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.StringFormatCode = "0";


            graph.xAxis.LabelProperties.Visible = false;
            graph.xAxis.AxisLocation = AxisLocations.UserDefined;
            graph.xAxis.LabelPosition = LabelPositions.High;

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = yAxisLength;
            graph.xAxis.MinorUnits = yAxisLength / 10;
            graph.xAxis.MajorUnits = yAxisLength / 5;

            graph.GridLinesX.Visibility = Visibility.Collapsed;
            graph.Border.Visibility = Visibility.Collapsed;

            // Returning here leaves the canvas empty and compressionLimit unchanged.
            if (ViewModel.Project.Member.Output.ControllingServiceResults?.MaxResult == null || ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult.Count == 0) return;

            foreach (var result in ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult)
            {
                var topStress = result.TopStress.Value;
                var botStress = result.BotStress.Value;

                // Taking the maximum with 0 first means a point never plots below zero: top -50
                // and bottom 200 give 200, while top -50 and bottom -30 give 0.
                plane.Data.Add(new Point2D(result.Location * yAxisLength, DoubleExtensionMethods.Max(DoubleExtensionMethods.Max(0, topStress), botStress)));
                fill.Data.Add(new Point2D(result.Location * yAxisLength, result.CompressionLimit));
            }

            graph.Data.Add(plane);
            if (ViewModel.ShowCapacityCurves)
                graph.Data.Add(fill);

            // The y range covers the limit curve only when that curve was added to graph.Data.
            foreach (var series in graph.Data)
            {
                foreach (var point in series.Data)
                {
                    maxValue = Math.Max(maxValue, point.Y);
                    minValue = Math.Min(minValue, point.Y);
                }
            }
            if (maxValue != 0)
                maxValue = Math.Ceiling(maxValue);

            if (minValue != 0)
                minValue = Math.Floor(minValue);

            // A flat data set, such as all zeros, would give the axis no height, so it falls back
            // to 0 to 1000.
            if (maxValue - minValue == 0)
            {
                maxValue = 1000;
                minValue = 0;
            }

            // Rounds the top up to the next hundred (437.2 becomes 438, then 500). The bottom is
            // always pinned at 0, so the earlier floor only matters for the flat-range test above.
            maxValue = Math.Ceiling(maxValue / 100) * 100;
            minValue = 0;
            compressionLimit = maxValue;

            // Two major steps span the axis, so a top of 500 gives ticks every 250 with minor
            // ticks every 125.
            graph.yAxis.MajorUnits = maxValue / 2;
            graph.yAxis.MinorUnits = maxValue / 4;
            graph.yAxis.MaxValue = maxValue;
            graph.yAxis.MinValue = minValue;
            graph.DrawOnCanvas(ref cvs);

            // Each pass fills the trapezoid from one plotted segment down to zero; n points give n
            // - 1 fills.
            for (var result = 0; result < plane.Data.Count - 1; result++)
            {
                var p0 = plane.Data[result];
                var p1 = plane.Data[result + 1];

                // The limits come from MinResult at the same indices as the MaxResult points, so
                // the two lists must have at least as many entries as the plotted points.
                var plt = ViewModel.Project.Member.Output.ControllingServiceResults.MinResult[result].CompressionLimit;
                var plb = ViewModel.Project.Member.Output.ControllingServiceResults.MinResult[result + 1].CompressionLimit;

                var pl = DoubleExtensionMethods.Max(plt, plb);

                var t0 = new BaseSeries();
                var b0 = new BaseSeries();

                t0.Data.Add(p0);
                b0.Data.Add(new Point2D(p0.X, 0));

                t0.Data.Add(p1);
                b0.Data.Add(new Point2D(p1.X, 0));

                // The segment's colour uses whichever of its two end stresses has the larger
                // magnitude, measured against the larger of the two neighbouring limits.
                double u = DoubleExtensionMethods.AbsMax(p0.Y, p1.Y);

                graph.FillArea(t0, b0, GetColorFromGradient(0, DoubleExtensionMethods.Abs(pl), DoubleExtensionMethods.Abs(u), printing));
            }
        }

        /// <summary>
        /// Plots, for each point along the height, the service deflection with the larger
        /// magnitude, optionally with plus and minus allowable-deflection lines, then colours each
        /// segment against that allowance.
        /// </summary>
        private void DrawDeflectionEnvelope(ref Canvas cvs, bool printing)
        {
            var yAxisLength = DoubleExtensionMethods.Convert(ViewModel.Project.Member.Height, Length.FT, ((CoreProject)ViewModel.Project).Settings.LengthSmall);
            var graph = new Graph();
            var plane = new BaseSeries();
            var limit1 = new BaseSeries();
            var limit2 = new BaseSeries();
            var maxValue = double.NegativeInfinity;
            var minValue = double.PositiveInfinity;

            graph.Margin = new Thickness(15, 5, 5, 5);
            graph.xAxis.MajorTickType = TickTypes.Outside;
            graph.xAxis.MinorTickType = TickTypes.Outside;

            graph.Title.Visible = false;

            graph.xAxis.LabelProperties.Visible = false;
            graph.GridLinesX.Visibility = Visibility.Collapsed;
            graph.GridLinesY.Visibility = Visibility.Collapsed;

            graph.yAxis.Visible = true;
            graph.yAxis.LabelProperties.TextAngle = -90;
            graph.yAxis.LabelProperties.Visible = false;
            graph.yAxis.TickProperties.TextAngle = -90;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.StringFormatCode = "0.0";

            graph.xAxis.LabelProperties.Visible = false;
            graph.xAxis.AxisLocation = AxisLocations.UserDefined;
            graph.xAxis.LabelPosition = LabelPositions.High;

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = yAxisLength;
            graph.xAxis.MinorUnits = yAxisLength / 10;
            graph.xAxis.MajorUnits = yAxisLength / 5;

            graph.Border.Visibility = Visibility.Collapsed;

            if (ViewModel.Project.Member.Output.ControllingServiceResults == null) return;

            var checksAgainstLimit = ViewModel.Project.Member.AllowableDeflection();

            // MinResult is read at the same index as MaxResult, so it must be at least as long.
            for (var result = 0; result < ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult.Count; result++)
            {
                var location = ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult[result].Location * yAxisLength;
                var positiveValue = ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult[result].Forces.Dy.Value;
                var negativeValue = ViewModel.Project.Member.Output.ControllingServiceResults.MinResult[result].Forces.Dy.Value;

                var deflection = positiveValue;

                // The sign is kept: a maximum of 0.3 and a minimum of -0.5 plot as -0.5.
                if (DoubleExtensionMethods.Abs(negativeValue) > DoubleExtensionMethods.Abs(positiveValue))
                    deflection = negativeValue;

                plane.Data.Add(new Point2D(location, deflection));
                limit1.Data.Add(new Point2D(location, checksAgainstLimit));
                limit2.Data.Add(new Point2D(location, -checksAgainstLimit));
            }

            graph.Data.Add(plane);
            if (ViewModel.ShowCapacityCurves)
            {
                graph.Data.Add(limit1);
                graph.Data.Add(limit2);
            }

            foreach (var series in graph.Data)
            {
                foreach (var point in series.Data)
                {
                    maxValue = Math.Max(maxValue, point.Y);
                    minValue = Math.Min(minValue, point.Y);
                }
            }
            // Rounding outward to whole units: 0.3 becomes 1 and -0.5 becomes -1.
            if (maxValue != 0)
                maxValue = Math.Ceiling(maxValue);

            if (minValue != 0)
                minValue = Math.Floor(minValue);

            var range = maxValue - minValue;

            // For a flat range: all zeros give 0 to 1; all values at 2 give 0 to 2; all at -3 give
            // -3 to 0.
            if (range == 0)
            {
                if (maxValue == 0) maxValue = 1;
                range = Math.Abs(maxValue);
                if (maxValue < 0) maxValue = 0;
                if (minValue > 0) minValue = 0;
            }

            // The major step starts at the power of ten just below the range, so a range of 2
            // gives power 0 and a step of 1.
            var power = Math.Floor(Math.Log10(range));

            graph.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, power);
            graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2;
            // n counts how many major steps reach from the rounded minimum to the rounded maximum.
            // With max 1, min -1 and step 1 it is 1 + 1 = 2, which keeps the step. Four or more
            // steps double it, and fewer than two halve it, which keeps the axis at roughly two to
            // three major ticks.
            var n = (int)((DoubleExtensionMethods.Abs(Math.Ceiling(maxValue / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits + DoubleExtensionMethods.Abs(Math.Floor(minValue / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits)
                        / graph.yAxis.MajorUnits);

            if (n >= 4)
            {
                graph.yAxis.MajorUnits *= 2;
                graph.yAxis.MinorUnits *= 2;
            }
            else if (n < 2)
            {
                graph.yAxis.MajorUnits /= 2;
                graph.yAxis.MinorUnits /= 2;
            }

            // Bounds are pushed out to whole multiples of the final step so the ends land on
            // ticks.
            maxValue = Math.Ceiling(maxValue / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
            minValue = Math.Floor(minValue / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;

            graph.yAxis.MaxValue = maxValue;
            graph.yAxis.MinValue = minValue;
            graph.DrawOnCanvas(ref cvs);

            // Only the positive limit series is used for the colour scale, and the limits are read
            // from it by index, so it has one entry per plotted point whether or not it is shown.
            for (var result = 0; result < plane.Data.Count - 1; result++)
            {
                var p0 = plane.Data[result];
                var p1 = plane.Data[result + 1];

                var pt = limit1.Data[result].Y;
                var pb = limit1.Data[result + 1].Y;

                var pl = DoubleExtensionMethods.Max(pt, pb);

                var t0 = new BaseSeries();
                var b0 = new BaseSeries();

                t0.Data.Add(p0);
                b0.Data.Add(new Point2D(p0.X, 0));

                t0.Data.Add(p1);
                b0.Data.Add(new Point2D(p1.X, 0));

                double u = DoubleExtensionMethods.Max(p0.Y, p1.Y);

                graph.FillArea(t0, b0, GetColorFromGradient(0, DoubleExtensionMethods.Abs(pl), DoubleExtensionMethods.Abs(u), printing));
            }
        }

        /// <summary>
        /// Plots the governing flexure utilization along the height, optionally with a reference
        /// line at 1, and colours each segment on a fixed 0-to-1 scale.
        /// </summary>
        private void DrawMomentEnvelope(ref Canvas cvs, bool printing)
        {
            var yAxisLength = DoubleExtensionMethods.Convert(ViewModel.Project.Member.Height, Length.FT, ((CoreProject)ViewModel.Project).Settings.LengthSmall);
            var graph = new Graph();
            var plane = new BaseSeries();
            var limit1 = new BaseSeries();
            var maxValue = double.NegativeInfinity;
            var minValue = double.PositiveInfinity;

            graph.Margin = new Thickness(15, 5, 5, 5);
            graph.xAxis.MajorTickType = TickTypes.Outside;
            graph.xAxis.MinorTickType = TickTypes.Outside;

            graph.Title.Visible = false;

            graph.xAxis.LabelProperties.Visible = false;
            graph.GridLinesX.Visibility = Visibility.Collapsed;
            graph.GridLinesY.Visibility = Visibility.Collapsed;

            graph.yAxis.Visible = true;
            graph.yAxis.LabelProperties.TextAngle = -90;
            graph.yAxis.LabelProperties.Visible = false;
            graph.yAxis.TickProperties.TextAngle = -90;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.StringFormatCode = "0.0";

            graph.xAxis.LabelProperties.Visible = false;
            graph.xAxis.AxisLocation = AxisLocations.UserDefined;
            graph.xAxis.LabelPosition = LabelPositions.High;

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = yAxisLength;
            graph.xAxis.MinorUnits = yAxisLength / 10;
            graph.xAxis.MajorUnits = yAxisLength / 5;

            graph.Border.Visibility = Visibility.Collapsed;

            // Only MinMomentResults is checked for count; MaxMomentResults is read at the same
            // indices and must be at least as long.
            if (ViewModel.Project.Member.Output.ControllingResults == null || ViewModel.Project.Member.Output.ControllingResults.MinMomentResults.Count == 0) return;

            for (var result = 0; result < ViewModel.Project.Member.Output.ControllingResults.MinMomentResults.Count; result++)
            {
                var location = ViewModel.Project.Member.Output.ControllingResults.MinMomentResults[result].Location * yAxisLength;
                var negativeValue = ViewModel.Project.Member.Output.ControllingResults.MinMomentResults[result].FlexureUtilization;
                var positiveValue = ViewModel.Project.Member.Output.ControllingResults.MaxMomentResults[result].FlexureUtilization;
                // The larger of the two utilizations governs at each point.
                var moment = Math.Max(negativeValue, positiveValue);

                // Values are capped at 2.5 so one large ratio can't stretch the axis and flatten
                // the rest of the curve.
                moment = Math.Min(moment, 2.5);

                plane.Data.Add(new Point2D(location, moment));
                limit1.Data.Add(new Point2D(location, 1));
            }

            graph.Data.Add(plane);
            if (ViewModel.ShowCapacityCurves)
            {
                graph.Data.Add(limit1);
            }

            foreach (var series in graph.Data)
            {
                foreach (var point in series.Data)
                {
                    maxValue = Math.Max(maxValue, point.Y);
                    minValue = Math.Min(minValue, point.Y);
                }
            }
            // A maximum of exactly 1, usually from the limit line alone, is raised to 1.5 so the
            // line sits below the top edge. Any other maximum is rounded up to a tenth: 0.83
            // becomes 0.9.
            if (maxValue == 1)
                maxValue = 1.5;
            else
                maxValue = Math.Ceiling(maxValue / .1) * .1;

            // An all-zero plot would give no axis height, so the top becomes 1.
            if (maxValue == 0)
                maxValue = 1;

            graph.yAxis.MajorUnits = maxValue / 2;
            graph.yAxis.MinorUnits = maxValue / 4;
            graph.yAxis.MaxValue = maxValue;
            // The bottom is the smallest plotted utilization, not 0, so the axis may start above
            // zero.
            graph.yAxis.MinValue = minValue;
            graph.DrawOnCanvas(ref cvs);

            for (var result = 0; result < plane.Data.Count - 1; result++)
            {
                var p0 = plane.Data[result];
                var p1 = plane.Data[result + 1];

                var t0 = new BaseSeries();
                var b0 = new BaseSeries();

                t0.Data.Add(p0);
                b0.Data.Add(new Point2D(p0.X, 0));

                t0.Data.Add(p1);
                b0.Data.Add(new Point2D(p1.X, 0));

                double u = DoubleExtensionMethods.Max(p0.Y, p1.Y);

                // The gradient runs from 0 to 1, so any segment whose higher end reaches a
                // utilization of 1 is drawn red (black in grey mode).
                graph.FillArea(t0, b0, GetColorFromGradient(0, 1, u, printing));
            }
        }

        /// <summary>
        /// Draws the P-M interaction curve, the demand point and, when it fits, a dashed line at
        /// PCrit. The empty branches stop the method from drawing when the view model,
        /// FlexureInPlace, its Parameter or the PMDiagram points are missing.
        /// </summary>
        private void DrawPMDiagram()
        {
            if (ViewModel == null) { }
            else if (ViewModel.FlexureInPlace == null) { }
            else if (ViewModel.FlexureInPlace.Parameter == null) { }
            else if (ViewModel.FlexureInPlace.Parameter.PMDiagram == null) { }
            else
            {
                var graph = new Graph();

                graph.Margin = new Thickness(45, 20, 25, 45);
                graph.xAxis.AxisLocation = AxisLocations.UserDefined;
                graph.xAxis.ManualAxisLocation = 0;
                graph.xAxis.LabelPosition = LabelPositions.Low;

                graph.Legend.Visible = false;
                graph.Border.Visibility = Visibility.Collapsed;
                graph.Title.Text = "";

                cvsPMDiagram.Children.Clear();

                var xAxisMinimum = double.PositiveInfinity;
                var xAxisMaximum = double.NegativeInfinity;
                var yAxisMinimum = double.PositiveInfinity;
                var yAxisMaximum = double.NegativeInfinity;
                var series = new BaseSeries();
                series.PointProperties.Visibility = Visibility.Hidden;

                foreach (var point in ViewModel.FlexureInPlace.Parameter.PMDiagram)
                {
                    // Moment and force are divided by 12000 and 1000 so they plot on the axes
                    // labelled kip-ft and kip; the force is negated before plotting.
                    var convertedPoint = new Point2D(point.X / 12000, -point.Y / 1000);
                    xAxisMinimum = Math.Min(xAxisMinimum, convertedPoint.X);
                    xAxisMaximum = Math.Max(xAxisMaximum, convertedPoint.X);
                    yAxisMinimum = Math.Min(yAxisMinimum, convertedPoint.Y);
                    yAxisMaximum = Math.Max(yAxisMaximum, convertedPoint.Y);
                    series.Data.Add(convertedPoint);
                }
                // Adding points on the zero-moment axis at the largest and smallest force closes
                // both ends of the curve onto that axis.
                series.Data.Add(new Point2D(0, yAxisMaximum));
                series.Data.Insert(0, new Point2D(0, yAxisMinimum));

                graph.Data.Add(series);

                var power = Math.Floor(Math.Log10(xAxisMaximum - xAxisMinimum));

                graph.xAxis.MajorUnits = DoubleExtensionMethods.Power(10, power);
                graph.xAxis.MinorUnits = graph.xAxis.MajorUnits / 2;
                // Same step-count check as the deflection chart, but with wider limits: eight or
                // more steps double the step and three or fewer halve it.
                var n = (int)((DoubleExtensionMethods.Abs(Math.Ceiling(xAxisMaximum / graph.xAxis.MajorUnits)) * graph.xAxis.MajorUnits + DoubleExtensionMethods.Abs(Math.Floor(xAxisMinimum / graph.xAxis.MajorUnits)) * graph.xAxis.MajorUnits)
                            / graph.xAxis.MajorUnits);

                if (n >= 8)
                {
                    graph.xAxis.MajorUnits *= 2;
                    graph.xAxis.MinorUnits *= 2;
                }
                else if (n <= 3)
                {
                    graph.xAxis.MajorUnits /= 2;
                    graph.xAxis.MinorUnits /= 2;
                }

                xAxisMaximum = Math.Ceiling(xAxisMaximum / graph.xAxis.MajorUnits) * graph.xAxis.MajorUnits;
                xAxisMinimum = Math.Floor(xAxisMinimum / graph.xAxis.MajorUnits) * graph.xAxis.MajorUnits;

                // The moment axis always starts at 0, whatever the rounded minimum is.
                graph.xAxis.MinValue = 0;
                graph.xAxis.MaxValue = xAxisMaximum;
                graph.xAxis.LabelProperties.Text = "ϕMn (kip-ft)";
                graph.xAxis.LabelProperties.FontWeight = FontWeights.Normal;


                graph.yAxis.LabelProperties.Text = "ϕPn (kip)";
                graph.yAxis.LabelProperties.TextAngle = 90;
                graph.yAxis.TickProperties.TextAngle = 90;
                graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
                graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
                graph.yAxis.LabelProperties.FontWeight = FontWeights.Normal;

                var demand = new BaseSeries();
                demand.PointType = BaseSeries.PointShape.Circle;
                demand.PointProperties.Visibility = Visibility.Visible;
                demand.PointProperties.Stroke = Brushes.Blue;
                // The demand moment is taken as an absolute value so the point lands on the
                // positive side, where the axis starts; force uses the same scale and negation as
                // the curve.
                demand.Data.Add(new Point2D(Math.Abs(ViewModel.FlexureInPlace.Parameter.Forces.Mz.Value / 12000), -ViewModel.FlexureInPlace.Parameter.Forces.Fx.Value / 1000));
                graph.Data.Add(demand);

                var intercept = new BaseSeries();
                intercept.LineProperties.StrokeDashArray = new DoubleCollection(new double[] { 5, 5 });
                intercept.PointProperties.Visibility = Visibility.Hidden;
                intercept.Data.Add(new Point2D(0, ViewModel.FlexureInPlace.Parameter.PCrit / 1000));
                intercept.Data.Add(new Point2D(xAxisMaximum, ViewModel.FlexureInPlace.Parameter.PCrit / 1000));

                // The force axis gets its own step and rounding with the same rules as the moment
                // axis.
                power = Math.Floor(Math.Log10(yAxisMaximum - yAxisMinimum));

                graph.yAxis.MajorUnits = DoubleExtensionMethods.Power(10, power);
                graph.yAxis.MinorUnits = graph.yAxis.MajorUnits / 2;
                n = (int)((DoubleExtensionMethods.Abs(Math.Ceiling(yAxisMaximum / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits + DoubleExtensionMethods.Abs(Math.Floor(yAxisMinimum / graph.yAxis.MajorUnits)) * graph.yAxis.MajorUnits)
                            / graph.yAxis.MajorUnits);

                if (n >= 8)
                {
                    graph.yAxis.MajorUnits *= 2;
                    graph.yAxis.MinorUnits *= 2;
                }
                else if (n <= 3)
                {
                    graph.yAxis.MajorUnits /= 2;
                    graph.yAxis.MinorUnits /= 2;
                }

                yAxisMaximum = Math.Ceiling(yAxisMaximum / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;
                yAxisMinimum = Math.Floor(yAxisMinimum / graph.yAxis.MajorUnits) * graph.yAxis.MajorUnits;

                graph.yAxis.MaxValue = yAxisMaximum;
                graph.yAxis.MinValue = yAxisMinimum;

                // The PCrit line is added only when it lies at or below the axis top, so it never
                // pushes past the plotted range.
                if (ViewModel.FlexureInPlace.Parameter.PCrit / 1000 <= yAxisMaximum)
                {
                    graph.Data.Add(intercept);
                }

                graph.DrawOnCanvas(ref cvsPMDiagram);
            }
        }

        /// <summary>
        /// Setting ViewModel in the initializer fires the change callback, so the returned control
        /// has already drawn its charts with the view model's PrintInBW setting.
        /// </summary>
        internal static UIElement GetPrintingItems(PerformanceSummaryViewModel viewModel)
        {
            return new PerformanceSummary { ViewModel = viewModel };
        }

        /// <summary>
        /// Plots the larger tensile stress at each point as a value at or below zero, optionally
        /// with the tension limit curve, and colours each segment against that limit.
        /// </summary>
        private void DrawTensionEnvelope(ref Canvas cvs, bool printing)
        {
            var yAxisLength = DoubleExtensionMethods.Convert(ViewModel.Project.Member.Height, Length.FT, ((CoreProject)ViewModel.Project).Settings.LengthSmall);
            var graph = new Graph();
            var plane = new BaseSeries();
            var fill = new BaseSeries();
            var maxValue = double.NegativeInfinity;
            var minValue = double.PositiveInfinity;

            graph.Margin = new Thickness(15, 5, 5, 5);
            graph.xAxis.MajorTickType = TickTypes.Outside;
            graph.xAxis.MinorTickType = TickTypes.Outside;

            graph.Title.Visible = false;

            graph.xAxis.LabelProperties.Visible = false;
            graph.GridLinesY.Visibility = Visibility.Collapsed;

            graph.yAxis.Visible = true;
            graph.yAxis.LabelProperties.TextAngle = -90;
            graph.yAxis.LabelProperties.Visible = false;
            graph.yAxis.TickProperties.TextAngle = -90;
            graph.yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Right;
            graph.yAxis.TickProperties.VerticalAlignment = VerticalAlignment.Center;
            graph.yAxis.StringFormatCode = "0";


            graph.xAxis.LabelProperties.Visible = false;
            graph.xAxis.AxisLocation = AxisLocations.UserDefined;
            graph.xAxis.LabelPosition = LabelPositions.High;

            graph.xAxis.MinValue = 0;
            graph.xAxis.MaxValue = yAxisLength;
            graph.xAxis.MinorUnits = yAxisLength / 10;
            graph.xAxis.MajorUnits = yAxisLength / 5;

            graph.GridLinesX.Visibility = Visibility.Collapsed;
            graph.Border.Visibility = Visibility.Collapsed;

            if (ViewModel.Project.Member.Output.ControllingServiceResults?.MinResult == null || ViewModel.Project.Member.Output.ControllingServiceResults.MinResult.Count == 0) return;

            foreach (var result in ViewModel.Project.Member.Output.ControllingServiceResults.MinResult)
            {
                var topStress = result.TopStress.Value;
                var botStress = result.BotStress.Value;

                // Taking the minimum with 0 first means a point never plots above zero. Values are
                // rounded to six decimals, which removes tiny residues before the range checks
                // below.
                plane.Data.Add(new Point2D(result.Location * yAxisLength, Math.Round(DoubleExtensionMethods.Min(DoubleExtensionMethods.Min(0, topStress), botStress), 6)));
                fill.Data.Add(new Point2D(result.Location * yAxisLength, Math.Round(result.TensionLimit, 6)));
            }

            graph.Data.Add(plane);
            if (ViewModel.ShowCapacityCurves)
                graph.Data.Add(fill);

            foreach (var series in graph.Data)
            {
                foreach (var point in series.Data)
                {
                    maxValue = Math.Max(maxValue, point.Y);
                    minValue = Math.Min(minValue, point.Y);
                }
            }

            if (maxValue != 0)
                maxValue = Math.Ceiling(maxValue);

            if (minValue != 0)
                minValue = Math.Floor(minValue);

            // When scaling to fit is on, or nothing dips below zero, the negative axis mirrors the
            // compression chart's top, so both stress charts share one scale: a compressionLimit
            // of 500 gives a bottom of -500.
            if (ViewModel.ScaleStressToFit || minValue == 0)
                minValue = -compressionLimit;

            // The bottom is rounded down to a hundred (-437 becomes -500), and the tick steps are
            // half and a quarter of its size.
            minValue = Math.Floor(minValue / 100) * 100;

            graph.yAxis.MajorUnits = DoubleExtensionMethods.Abs(minValue) / 2;
            graph.yAxis.MinorUnits = DoubleExtensionMethods.Abs(minValue) / 4;
            // The top is the largest plotted value rounded up, which is 0 when every plotted value
            // is at or below zero.
            graph.yAxis.MaxValue = maxValue;
            graph.yAxis.MinValue = minValue;
            graph.DrawOnCanvas(ref cvs);

            for (var result = 0; result < plane.Data.Count - 1; result++)
            {
                var p0 = plane.Data[result];
                var p1 = plane.Data[result + 1];

                // Limits are read from MaxResult at the MinResult indices, so MaxResult must be at
                // least as long; the smaller of the two neighbouring limits is used as the scale
                // end.
                var pt = ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult[result].TensionLimit;
                var pb = ViewModel.Project.Member.Output.ControllingServiceResults.MaxResult[result + 1].TensionLimit;

                var pl = DoubleExtensionMethods.Min(pt, pb);

                var t0 = new BaseSeries();
                var b0 = new BaseSeries();

                t0.Data.Add(p0);
                b0.Data.Add(new Point2D(p0.X, 0));

                t0.Data.Add(p1);
                b0.Data.Add(new Point2D(p1.X, 0));

                double u = DoubleExtensionMethods.AbsMax(p0.Y, p1.Y);

                graph.FillArea(t0, b0, GetColorFromGradient(0, DoubleExtensionMethods.Abs(pl), DoubleExtensionMethods.Abs(u), printing));
            }
        }

        /// <summary>
        /// Redraws the extents and loading sketches, then all result charts, and finally sets
        /// PrestressVisible from whether the member has any prestressed reinforcement. Each canvas
        /// check skips a canvas that isn't there.
        /// </summary>
        private void UpdateDrawings(bool printing)
        {
            if (cvsFrontExtents != null)
                if (ViewModel != null)
                {
                    cvsFrontExtents.Children.Clear();
                    CompressionDrawings.DrawExtentsFrontPerfSummary(ref cvsFrontExtents, ViewModel.Project);
                }

            if (cvsModel != null)
                if (ViewModel != null)
                {
                    cvsModel.Children.Clear();
                    CompressionDrawings.DrawLoading(ref cvsModel, ViewModel.Project);
                }

            DrawResults(printing);

            // From here on the view model is used without a null check, so this method relies on
            // its callers passing a non-null one.
            if (ViewModel.Project.Member.StructuralMember == null)
            {
                ViewModel.PrestressVisible = false;
            }
            else
            {
                // The cast to Collection gives access to Count; no member or an empty collection
                // both leave prestress hidden.
                if (((Collection<LocatedReinforcement<BasePrestressedReinforcement>>)ViewModel.Project.Member.StructuralMember.PrestressedReinforcement).Count > 0)
                {
                    ViewModel.PrestressVisible = true;
                }
                else
                {
                    ViewModel.PrestressVisible = false;
                }
            }
        }

        /// <summary>
        /// Only the P-M diagram is redrawn on resize; the envelope charts keep what they drew.
        /// </summary>
        private void cvsPMDiagram_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            cvsPMDiagram.Children.Clear();
            DrawPMDiagram();
        }
    }
}
