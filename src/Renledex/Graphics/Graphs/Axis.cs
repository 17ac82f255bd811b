/*
 * Draws a pair of 2D graph axes, with axis lines, major and minor tick marks, tick labels and an
 * axis title, as WPF shapes and text elements added to a Canvas. DrawToCanvas draws the horizontal
 * axis first and then the vertical one, and each axis uses the other axis's MinValue and MaxValue
 * to find where its line sits. DrawHorizontalCanvas and DrawVerticalCanvas map data values to
 * canvas pixels once, using the canvas's Height and Width at the time of the call, and flip y
 * because canvas y grows downward. DrawHorizontalTicks and DrawVerticalTicks build tick lines
 * whose coordinates are bound through convRelativePosition to the canvas's ActualWidth or
 * ActualHeight, and they hand back the labels they create through an out list. GetAxisLocation and
 * GetLine are shared helpers that every drawing method calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Culvert;

namespace Renledex.Graphics.Graphs
{
    /// <summary>
    ///     Represents a single axis for a 2D graph
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// Picks which value on the orthogonal axis this axis crosses, through GetAxisLocation.
        /// Minimum and Maximum use that axis's ends, UserDefined uses ManualAxisLocation, and any
        /// other value makes the draw throw.
        /// </summary>
        public AxisLocations AxisLocation;
        public LabelPositions LabelPosition;
        /// <summary>
        /// Font, alignment, angle and visibility for the axis title. The binding-based tick methods
        /// also use it to style their tick labels.
        /// </summary>
        public TextEntity LabelProperties;
        /// <summary>
        /// GetLine copies only Stroke and StrokeThickness from this Line into each new line. This
        /// Line object itself is never added to a canvas here.
        /// </summary>
        public Line LineProperties;
        /// <summary>
        /// Length in pixels of major ticks. The label code also uses it as a spacing value,
        /// whatever the tick type.
        /// </summary>
        public double MajorTickSize;
        public TickTypes MajorTickType;
        /// <summary>
        /// Data step between major ticks and tick labels. The loops add it repeatedly starting from
        /// MinValue, so it must be positive or the loops cannot end.
        /// </summary>
        public double MajorUnits;
        /// <summary>
        /// Only read when AxisLocation is UserDefined, and then clamped to the orthogonal axis's
        /// range.
        /// </summary>
        public double ManualAxisLocation;
        /// <summary>
        /// With MinValue, sets the data range stretched across the canvas. If the two are equal,
        /// the position divisions become divisions by zero and produce infinite or NaN coordinates.
        /// </summary>
        public double MaxValue;
        public double MinorTickSize;
        public TickTypes MinorTickType;
        /// <summary>
        /// Data step between minor ticks. Like MajorUnits it must be positive, and the minor ticks
        /// are drawn on their own pass, so they also land on major positions.
        /// </summary>
        public double MinorUnits;
        public double MinValue;
        /// <summary>
        /// Composite format applied to the number text produced by StringFormatCode. The default
        /// "{0}" passes the number text through unchanged, while "{0} m" would append a unit.
        /// </summary>
        public string StringFormat;
        /// <summary>
        /// Numeric format passed to double.ToString under the current culture. A null value gives
        /// the general format.
        /// </summary>
        public string StringFormatCode;
        /// <summary>
        /// Text style for the tick labels drawn by DrawHorizontalCanvas and DrawVerticalCanvas,
        /// including their alignment and rotation angle.
        /// </summary>
        public TextEntity TickProperties;
        /// <summary>
        /// When false, both canvas-drawing methods return before adding anything.
        /// </summary>
        public bool Visible;

        /// <summary>
        /// A visible axis with a thin black line, outside major ticks and plain tick labels; the
        /// callers set its range, units, positions and texts.
        /// </summary>
        public Axis()
        {
            LabelProperties = new TextEntity();
            TickProperties = new TextEntity();
            LineProperties = new Line { Stroke = Brushes.Black, StrokeThickness = 1 };
            StringFormat = "{0}";
            MajorTickType = TickTypes.Outside;
            MajorTickSize = 5;
            MinorTickSize = 3;
            Visible = true;
        }

        /// <summary>
        /// Draws the horizontal axis and then the vertical axis, each placed using the other's
        /// range. The canvas needs explicit numeric Height and Width, because those properties are
        /// read directly and WPF leaves them as NaN when they are unset. The ref parameter is never
        /// reassigned.
        /// </summary>
        internal static void DrawToCanvas(Axis xAxes, Axis yAxes, ref Canvas canvas)
        {
            xAxes.DrawHorizontalCanvas(ref canvas, yAxes);
            yAxes.DrawVerticalCanvas(ref canvas, xAxes);
        }

        /// <summary>
        ///     Draws a horizontal axis to a canvas
        /// </summary>
        /// <param name="canvas">The canvas to draw to </param>
        /// <param name="orthogonalAxis"> The vertical axis </param>
        private void DrawHorizontalCanvas(ref Canvas canvas, Axis orthogonalAxis)
        {
            // An invisible axis adds no line, ticks, labels or title.
            if (!Visible)
                return;

            // Get the axis location (the y value of the axis)
            var yIntercept = GetAxisLocation(orthogonalAxis);

            // Line for axis
            var myLine = GetLine();
            // The vertical axis range converts y data values into pixels for everything this
            // method draws.
            var yMax = orthogonalAxis.MaxValue;
            var yMin = orthogonalAxis.MinValue;
            double dy = yMax - yMin;
            // Inverts the data-to-pixel mapping so that larger values sit higher. For example,
            // with Height 200, yMin 0, yMax 10 and an intercept of 2, the result is 200 - 2/10*200
            // = 160.
            var yCoordinate = canvas.Height - (yIntercept - yMin)/dy*canvas.Height;
            myLine.Y1 = yCoordinate;
            myLine.Y2 = yCoordinate;
            myLine.X1 = 0;
            myLine.X2 = canvas.Width;
            canvas.Children.Add(myLine);

            // Ticks
            
            for (var i = MinValue; i <= MaxValue && MajorTickType != TickTypes.None; i += MajorUnits)
            {
                // Linear map of a tick value to a pixel column. With MinValue 0, MaxValue 10,
                // Width 300 and i = 5, x is 150. Because i grows by repeated addition, a step such
                // as 0.1 can overshoot MaxValue slightly and leave out the last tick.
                var x = (i - MinValue)/(MaxValue - MinValue)*canvas.Width;
                myLine = GetLine();
                myLine.X2 = myLine.X1 = x;
                myLine.Y1 = yCoordinate;

                // Inside ticks rise from the line (smaller y), Outside ticks drop below it, and
                // Cross ticks span both sides. None never reaches this point, because the loop
                // condition excludes it.
                switch (MajorTickType)
                {
                    case TickTypes.Inside:
                        myLine.Y2 = yCoordinate - MajorTickSize;
                        break;
                    case TickTypes.Outside:
                        myLine.Y2 = yCoordinate + MajorTickSize;
                        break;
                    case TickTypes.Cross:
                        myLine.Y1 = yCoordinate - MajorTickSize;
                        myLine.Y2 = yCoordinate + MajorTickSize;
                        break;
                }
                canvas.Children.Add(myLine);
            }

            // Minor ticks are drawn in a separate pass over MinorUnits, using MinorTickSize for
            // their length.
            for (var i = MinValue; i <= MaxValue && MinorTickType != TickTypes.None; i += MinorUnits)
            {
                var x = (i - MinValue)/(MaxValue - MinValue)*canvas.Width;
                myLine = GetLine();
                myLine.X2 = myLine.X1 = x;
                myLine.Y1 = yCoordinate;

                switch (MinorTickType)
                {
                    case TickTypes.Inside:
                        myLine.Y2 = yCoordinate - MinorTickSize;
                        break;
                    case TickTypes.Outside:
                        myLine.Y2 = yCoordinate + MinorTickSize;
                        break;
                    case TickTypes.Cross:
                        myLine.Y1 = yCoordinate - MinorTickSize;
                        myLine.Y2 = yCoordinate + MinorTickSize;
                        break;
                }
                canvas.Children.Add(myLine);
            }
            // Labels
            for (double j = MinValue; j <= MaxValue && LabelPosition != LabelPositions.None; j += MajorUnits)
            {
                // Leaves out the label whose value is exactly 0 when this axis is user-placed at
                // 0. The test is exact equality, so a start of -10 with step 2.5 reaches 0 and is
                // skipped, while steps that accumulate rounding may never hit 0 exactly.
                if (j == 0 && AxisLocation == AxisLocations.UserDefined && ManualAxisLocation == 0)
                    continue;
                    
                var x = (j - MinValue)/(MaxValue - MinValue)*canvas.Width;
                var y = 0.0;
                var offset = 0.0;
                // Chooses the data row for the labels: yMax puts them at the canvas top, yMin at
                // the bottom, and NextToAxis on the axis line. Outside and Cross ticks add 1.2 ×
                // MajorTickSize, so that labels below the axis clear the ticks.
                switch (LabelPosition)
                {
                    case LabelPositions.High:
                        y = yMax;
                        break;
                    case LabelPositions.Low:
                        y = yMin;
                        break;
                    case LabelPositions.NextToAxis:
                        y = yIntercept;
                        if (MajorTickType == TickTypes.Cross || MajorTickType == TickTypes.Outside)
                            offset = 1.2*MajorTickSize;
                        break;
                }

                // Offset the canvas
                y = canvas.Height - ((y - yMin)/dy*canvas.Height - offset);
                // Create the TextEntry
                var value = j.ToString(StringFormatCode);
                // Formats in two stages. For example, j = 2.5 with StringFormatCode "F2" gives
                // "2.50", and StringFormat "{0} s" then gives "2.50 s".
                var formattedValue = string.Format(StringFormat, value);
                TextEntry label = TickProperties.DefaultText(formattedValue);
                label.LayoutTransform = new RotateTransform(-TickProperties.TextAngle);
                // Measuring with unbounded space fills DesiredSize before any layout pass,
                // including the effect of the rotation set through LayoutTransform. The alignment
                // offsets below depend on that size.
                label.Measure(new Size(double.MaxValue, double.MaxValue));

                // Calculate offsets
                double left;
                double top;
                // Shifts the label so that its chosen edge or centre sits on the tick position. A
                // centred label 40 pixels wide gets left = 20 and so starts 20 pixels before x.
                switch (TickProperties.HorizontalAlignment)
                {
                    case HorizontalAlignment.Center:
                        left = label.DesiredSize.Width/2;
                        break;
                    case HorizontalAlignment.Right:
                        left = label.DesiredSize.Width;
                        break;
                    default:
                        left = 0;
                        break;
                }
                switch (TickProperties.VerticalAlignment)
                {
                    case VerticalAlignment.Center:
                        top = label.DesiredSize.Height/2;
                        break;
                    case VerticalAlignment.Bottom:
                        top = label.DesiredSize.Height;
                        break;
                    default:
                        top = 0;
                        break;
                }

                // Set offset of label
                Canvas.SetLeft(label, x - left);
                // Adds MajorTickSize once more below the row chosen above, whatever the tick type.
                // With Height 200, range 0 to 10, intercept 2 and Outside ticks of size 5, y = 200
                // - (40 - 6) = 166 and the top edge becomes 171 - top.
                Canvas.SetTop(label, y - top + MajorTickSize);
                // Add label
                canvas.Children.Add(label);
            }

            // Draw Axis Label
            if (LabelProperties.Visible)
            {

                // The title is anchored at the horizontal centre of the canvas, with its row
                // chosen from LabelPosition.
                var xCentre = 0.5*canvas.Width;
                var axisLabelY = 0.0;
                var offset = 0.0;
                var labelOffset = 0.0;
                switch (LabelPosition)
                {
                    case LabelPositions.High:
                        axisLabelY = yMax;
                        // High moves the title up by 1.3 × FontSize, above the top edge. Low and
                        // NextToAxis move it down by the same amount.
                        labelOffset = -LabelProperties.FontSize*1.3;
                        break;
                    case LabelPositions.Low:
                        axisLabelY = yMin;
                        labelOffset = LabelProperties.FontSize*1.3;
                        break;
                    case LabelPositions.NextToAxis:
                        axisLabelY = yIntercept;
                        labelOffset = LabelProperties.FontSize*1.3;
                        if (MajorTickType == TickTypes.Cross || MajorTickType == TickTypes.Outside)
                            offset = 1.2*MajorTickSize;
                        break;
                }

                // With LabelPosition None the switch sets nothing, so the title anchors at data
                // value 0 of the vertical axis with no extra shift.
                if (LabelPosition == LabelPositions.None)
                    labelOffset = 0;

                // Offset the canvas
                axisLabelY = canvas.Height - ((axisLabelY - yMin)/dy*canvas.Height - offset - labelOffset);
                var axisLabel = LabelProperties.DefaultText("");

                // The margin is recomputed by AlignmentConverter each time the title's
                // ActualWidth, ActualHeight or LayoutTransform changes. This lets the title's
                // alignment follow its real size after layout, whereas the tick labels are
                // measured once up front.
                var axisLabelMargin = new MultiBinding();
                axisLabelMargin.Bindings.Add(new Binding("ActualWidth") {Source = axisLabel});
                axisLabelMargin.Bindings.Add(new Binding("ActualHeight") {Source = axisLabel});
                axisLabelMargin.Bindings.Add(new Binding("LayoutTransform") {Source = axisLabel});
                axisLabelMargin.Converter = new AlignmentConverter(LabelProperties.HorizontalAlignment,
                    LabelProperties.VerticalAlignment);

                axisLabelMargin.NotifyOnSourceUpdated = true;
                // The rotation is applied through LayoutTransform, so the rotated size is what the
                // margin bindings see.
                axisLabel.LayoutTransform = new RotateTransform(-LabelProperties.TextAngle);
                axisLabel.SetBinding(FrameworkElement.MarginProperty, axisLabelMargin);
                Canvas.SetTop(axisLabel, axisLabelY);
                Canvas.SetLeft(axisLabel, xCentre);
                canvas.Children.Add(axisLabel);
            }
        }

        /// <summary>
        ///     Draws the tick marks for a horizontal axis
        /// </summary>
        /// <param name="canvas"> The canvas to draw to </param>
        /// <param name="yMin"> The minimum value of the vertical axis </param>
        /// <param name="yMax"> The maximum value of the vertical axis </param>
        /// <param name="yIntercept">The axis location </param>
        /// <param name="labels"> The text labels to return </param>
        private void DrawHorizontalTicks(ref Canvas canvas, double yMin, double yMax, double yIntercept,
            out List<TextEntry> labels)
        {
            // Range of the vertical axis. It is handed to the converter for the tick rows.
            var dy = yMax - yMin;

            labels = new List<TextEntry>();
            var dx = MaxValue - MinValue;
            TextEntry label;

            // Major tick extents are tickRatio × oppTick = 4, and minor extents later use oppTick
            // = 2. They travel to convRelativePosition as the last list entry.
            const double tickRatio = 2;
            var oppTick = tickRatio;
            var lineDown = 0.0;
            var lineUp = 0.0;
            var value = MinValue;
            // Records how far each tick end reaches: Outside sets lineDown to +4, Inside sets
            // lineUp to -4, and Cross sets both. Any value outside the enum throws before anything
            // is drawn.
            switch (MajorTickType)
            {
                case TickTypes.Inside:
                    lineUp = -tickRatio*oppTick;
                    break;
                case TickTypes.Outside:
                    lineDown = tickRatio*oppTick;
                    break;
                case TickTypes.Cross:
                    lineDown = tickRatio*oppTick;
                    lineUp = -tickRatio*oppTick;
                    break;
                case TickTypes.None:
                    break;
                default:
                    throw new Exception("Invalid Tick Type");
            }

            // Ticks for axis
            for (; value <= MaxValue; value += MajorUnits)
            {
                if (MajorTickType != TickTypes.None)
                {
                    // Line parameters
                    var myLine = GetLine();
                    // X1 follows the canvas's ActualWidth through the converter, with the canvas,
                    // -dx and the value's distance from MinValue as parameters. The tick therefore
                    // moves when the canvas is resized.
                    var x1Binding = new Binding
                    {
                        ConverterParameter = new List<object> {canvas, -dx, value - MinValue},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("ActualWidth"),
                        Mode = BindingMode.OneWay,
                        Converter = new convRelativePosition(),
                        Source = canvas
                    };
                    BindingOperations.SetBinding(myLine, Line.X1Property, x1Binding);

                    // Binding X2 to the line's own X1 keeps every tick exactly vertical without
                    // converting a second time.
                    var x2Binding = new Binding
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("X1"),
                        Mode = BindingMode.OneWay,
                        Source = myLine
                    };
                    BindingOperations.SetBinding(myLine, Line.X2Property, x2Binding);

                    // Y1 takes lineDown and Y2 takes lineUp, both relative to the intercept's
                    // distance from yMin. The major Y1 list carries a fifth, string element that
                    // the other lists do not.
                    var y1Binding = new Binding
                    {
                        ConverterParameter = new List<object> {canvas, dy, yIntercept - yMin, lineDown, "a"},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("ActualHeight"),
                        Mode = BindingMode.OneWay,
                        Converter = new convRelativePosition(),
                        Source = canvas
                    };
                    BindingOperations.SetBinding(myLine, Line.Y1Property, y1Binding);

                    var y2Binding = new Binding
                    {
                        ConverterParameter = new List<object> {canvas, dy, yIntercept - yMin, lineUp},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("ActualHeight"),
                        Mode = BindingMode.OneWay,
                        Converter = new convRelativePosition(),
                        Source = canvas
                    };
                    BindingOperations.SetBinding(myLine, Line.Y2Property, y2Binding);

                    // Pins each tick line to the bottom of the canvas as its layout anchor.
                    Canvas.SetBottom(myLine, 0);
                    canvas.Children.Add(myLine);
                }
                // Labels
                if (LabelPosition != LabelPositions.None)
                {
                    // Only checks that LabelPosition is a known value and throws otherwise. The
                    // chosen position does not change where these labels go.
                    switch (LabelPosition)
                    {
                        case LabelPositions.High:
                            break;
                        case LabelPositions.Low:
                            break;
                        case LabelPositions.NextToAxis:
                            break;
                        default:
                            throw new Exception("Invalid Label Position");
                    }
                    var number = value.ToString(StringFormatCode);
                    var formattedNumber = string.Format(StringFormat, number);
                    // These labels use LabelProperties, not TickProperties, and stay unrotated.
                    // This method sets no Canvas.Left or Canvas.Top on them, and it returns them
                    // in labels so the caller can place them.
                    label = LabelProperties.DefaultText(formattedNumber);
                    label.LayoutTransform = new RotateTransform(0);
                    label.Background = Brushes.Transparent;
                    var margin = new MultiBinding();
                    margin.Bindings.Add(new Binding("ActualWidth") {Source = label});
                    margin.Bindings.Add(new Binding("ActualHeight") {Source = label});
                    margin.Bindings.Add(new Binding("LayoutTransform") {Source = label});
                    // Ties the label's margin to its own actual size through a centre-top
                    // AlignmentConverter, so the margin updates after layout.
                    margin.Converter = new AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Top);
                    margin.NotifyOnSourceUpdated = true;
                    label.SetBinding(FrameworkElement.MarginProperty, margin);
                    canvas.Children.Add(label);
                    labels.Add(label);
                }
            }

            // Only the ends named by MinorTickType are reassigned, so values left from the major
            // switch stay in place. Major Cross (±4) followed by minor Outside gives lineDown 2
            // but leaves lineUp at -4.
            switch (MinorTickType)
            {
                case TickTypes.Inside:
                    lineUp = -oppTick;
                    break;
                case TickTypes.Outside:
                    lineDown = oppTick;
                    break;
                case TickTypes.Cross:
                    lineDown = oppTick;
                    lineUp = -oppTick;
                    break;
                case TickTypes.None:
                    break;
                default:
                    throw new Exception("Invalid Tick Type");
            }
            var x = MinValue;

            // Unlike the major loop, this loop stops at once when MinorTickType is None.
            for (; x <= MaxValue && MinorTickType != TickTypes.None; x += MinorUnits)
            {
                // Line parameters
                var myLine = GetLine();
                var x1Binding = new Binding
                {
                    ConverterParameter = new List<object> {canvas, -dx, x - MinValue},
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("ActualWidth"),
                    Mode = BindingMode.OneWay,
                    Converter = new convRelativePosition(),
                    Source = canvas
                };
                BindingOperations.SetBinding(myLine, Line.X1Property, x1Binding);

                var x2Binding = new Binding
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("X1"),
                    Mode = BindingMode.OneWay,
                    Source = myLine
                };
                BindingOperations.SetBinding(myLine, Line.X2Property, x2Binding);

                var y1Binding = new Binding
                {
                    ConverterParameter = new List<object> {canvas, dy, yIntercept - yMin, lineDown},
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("ActualHeight"),
                    Mode = BindingMode.OneWay,
                    Converter = new convRelativePosition(),
                    Source = canvas
                };
                BindingOperations.SetBinding(myLine, Line.Y1Property, y1Binding);

                var y2Binding = new Binding
                {
                    ConverterParameter = new List<object> {canvas, dy, yIntercept - yMin, lineUp},
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("ActualHeight"),
                    Mode = BindingMode.OneWay,
                    Converter = new convRelativePosition(),
                    Source = canvas
                };
                BindingOperations.SetBinding(myLine, Line.Y2Property, y2Binding);

                Canvas.SetBottom(myLine, 0);
                canvas.Children.Add(myLine);
            }
        }

        /// <summary>
        ///     Draws a vertical axis to a canvas
        /// </summary>
        /// <param name="canvas">The canvas to draw to</param>
        /// <param name="orthogonalAxis"> The horizontal axis </param>
        private void DrawVerticalCanvas(ref Canvas canvas, Axis orthogonalAxis)
        {
            // An invisible axis adds nothing.
            if (!Visible)
                return;

            // Get the axis location (the x value of the axis)
            var xIntercept = GetAxisLocation(orthogonalAxis);


            // Line for axis
            var myLine = GetLine();
            var xMax = orthogonalAxis.MaxValue;
            var xMin = orthogonalAxis.MinValue;
            var dx = xMax - xMin;
            // Maps the intercept to a pixel column without flipping. With Width 300, range 0 to 10
            // and an intercept of 4, xCoordinate is 120.
            var xCoordinate = (xIntercept - xMin)/dx*canvas.Width;
            myLine.X1 = xCoordinate;
            myLine.X2 = xCoordinate;
            myLine.Y1 = 0;
            myLine.Y2 = canvas.Height;
            canvas.Children.Add(myLine);
            // Ticks
           
            for (var i = MinValue; i <= MaxValue && MajorTickType != TickTypes.None; i += MajorUnits)
            {
                // Flipped like the horizontal y mapping. With Height 200, range 0 to 10 and i = 5,
                // y is 100.
                var y = canvas.Height - (i - MinValue)/(MaxValue - MinValue)*canvas.Height;
                myLine = GetLine();
                myLine.Y2 = myLine.Y1 = y;
                myLine.X1 = xCoordinate;

                // For the vertical axis, Inside ticks point right (+x), Outside ticks point left,
                // and Cross ticks span both sides.
                switch (MajorTickType)
                {
                    case TickTypes.Inside:
                        myLine.X2 = xCoordinate + MajorTickSize;
                        break;
                    case TickTypes.Outside:
                        myLine.X2 = xCoordinate - MajorTickSize;
                        break;
                    case TickTypes.Cross:
                        myLine.X1 = xCoordinate - MajorTickSize;
                        myLine.X2 = xCoordinate + MajorTickSize;
                        break;
                }

                canvas.Children.Add(myLine);
            }

            // Separate minor-tick pass over MinorUnits, using MinorTickSize for length.
            for (var i = MinValue; i <= MaxValue && MinorTickType != TickTypes.None; i += MinorUnits)
            {
                var y = canvas.Height - (i - MinValue)/(MaxValue - MinValue)*canvas.Height;
                myLine = GetLine();
                myLine.Y2 = myLine.Y1 = y;
                myLine.X1 = xCoordinate;

                switch (MinorTickType)
                {
                    case TickTypes.Inside:
                        myLine.X2 = xCoordinate + MinorTickSize;
                        break;
                    case TickTypes.Outside:
                        myLine.X2 = xCoordinate - MinorTickSize;
                        break;
                    case TickTypes.Cross:
                        myLine.X1 = xCoordinate - MinorTickSize;
                        myLine.X2 = xCoordinate + MinorTickSize;
                        break;
                }

                canvas.Children.Add(myLine);
            }

            // Labels
            for (double j = MinValue; j <= MaxValue && LabelPosition != LabelPositions.None; j += MajorUnits)
            {
                // Each label's row is the flipped position of its value, the same as its major
                // tick.
                var y = canvas.Height - (j - MinValue)/(MaxValue - MinValue)*canvas.Height;
                var x = 0.0;
                var offset = 0.0;
                // High puts labels at the right edge, Low at the left edge, and NextToAxis on the
                // axis line. Outside and Cross ticks push them left by 1.2 × MajorTickSize.
                switch (LabelPosition)
                {
                    case LabelPositions.High:
                        x = xMax;
                        break;
                    case LabelPositions.Low:
                        x = xMin;
                        break;
                    case LabelPositions.NextToAxis:
                        x = xIntercept;
                        if (MajorTickType == TickTypes.Cross || MajorTickType == TickTypes.Outside)
                            offset = 1.2*MajorTickSize;
                        break;
                }

                // Subtracting the offset moves labels left, away from outside ticks. With Width
                // 300, range 0 to 10, intercept 0 and tick size 5, x is -6.
                x = (x - xMin)/dx*canvas.Width - offset;
                // Create the TextEntry
                var value = j.ToString(StringFormatCode);
                var formattedValue = string.Format(StringFormat, value);
                TextEntry label = TickProperties.DefaultText(formattedValue);
                label.LayoutTransform = new RotateTransform(-TickProperties.TextAngle);
                // Measuring first fills DesiredSize, including rotation, so the alignment offsets
                // can be computed.
                label.Measure(new Size(double.MaxValue, double.MaxValue));

                // Calculate offsets
                double left;
                double top;
                switch (TickProperties.HorizontalAlignment)
                {
                    case HorizontalAlignment.Center:
                        left = label.DesiredSize.Width/2;
                        break;
                    case HorizontalAlignment.Right:
                        left = label.DesiredSize.Width;
                        break;
                    default:
                        left = 0;
                        break;
                }
                switch (TickProperties.VerticalAlignment)
                {
                    case VerticalAlignment.Center:
                        top = label.DesiredSize.Height/2;
                        break;
                    case VerticalAlignment.Bottom:
                        top = label.DesiredSize.Height;
                        break;
                    default:
                        top = 0;
                        break;
                }

                // Set offset and add to canvas
                Canvas.SetLeft(label, x - left);
                // Unlike the horizontal labels, no extra MajorTickSize is added here.
                Canvas.SetTop(label, y - top);
                canvas.Children.Add(label);
            }

            // Draw Axis Label
            if (LabelProperties.Visible)
            {
                var yCentre = 0.5*canvas.Height;
                var axisLabelX = 0.0;
                var labelOffset = 0.0;
                var offset = 0.0;
                switch (LabelPosition)
                {
                    case LabelPositions.High:
                        axisLabelX = xMax;
                        // The vertical title spaces itself by 1.5 × FontSize: High moves it right
                        // of the right edge, while Low and NextToAxis move it left.
                        labelOffset = -LabelProperties.FontSize*1.5;
                        break;
                    case LabelPositions.Low:
                        axisLabelX = xMin;
                        labelOffset = LabelProperties.FontSize*1.5;
                        break;
                    case LabelPositions.NextToAxis:
                        axisLabelX = xIntercept;
                        labelOffset = LabelProperties.FontSize*1.5;
                        if (MajorTickType == TickTypes.Cross || MajorTickType == TickTypes.Outside)
                            offset = 1.2*MajorTickSize;
                        break;
                }
                // With None, the title anchors at data value 0 of the horizontal axis with no
                // shift.
                if (LabelPosition == LabelPositions.None)
                    labelOffset = 0;
                // Worked case: Width 300, range 0 to 10, Low, FontSize 12 gives 0 - 0 - 18 = -18,
                // left of the canvas edge.
                axisLabelX = (axisLabelX - xMin)/dx*canvas.Width - offset - labelOffset;
                var axisLabel = LabelProperties.DefaultText("");

                // Same self-sizing margin binding as the horizontal title, driven by the title's
                // actual size and rotation.
                var axisLabelMargin = new MultiBinding();
                axisLabelMargin.Bindings.Add(new Binding("ActualWidth") {Source = axisLabel});
                axisLabelMargin.Bindings.Add(new Binding("ActualHeight") {Source = axisLabel});
                axisLabelMargin.Bindings.Add(new Binding("LayoutTransform") {Source = axisLabel});
                axisLabelMargin.Converter = new AlignmentConverter(LabelProperties.HorizontalAlignment,
                    LabelProperties.VerticalAlignment);
                axisLabelMargin.NotifyOnSourceUpdated = true;
                axisLabel.LayoutTransform = new RotateTransform(-LabelProperties.TextAngle);
                axisLabel.SetBinding(FrameworkElement.MarginProperty, axisLabelMargin);

                // The title is centred vertically on the canvas.
                Canvas.SetTop(axisLabel, yCentre);
                Canvas.SetLeft(axisLabel, axisLabelX);
                canvas.Children.Add(axisLabel);
            }
        }

        /// <summary>
        ///     Draws the tick marks for a vertical axis
        /// </summary>
        /// <param name="canvas"> The canvas to draw to </param>
        /// <param name="xIntercept">The axis location </param>
        /// <param name="xMax"> The maximum x value of the horizontal axis </param>
        /// <param name="xMin"> The minimum x value of the horizontal axis </param>
        /// <param name="labels"> The text labels to return </param>
        private void DrawVerticalTicks(ref Canvas canvas, double xMin, double xMax, double xIntercept,
            out List<TextEntry> labels)
        {
            var dx = xMax - xMin;
            labels = new List<TextEntry>();
            // Sets the passed canvas's background, a side effect on the caller's canvas.
            canvas.Background = Brushes.Transparent;
            var dy = MaxValue - MinValue;

            const double tickRatio = 2;
            var oppTick = tickRatio;
            var lineDown = 0.0;
            var lineUp = 0.0;
            var value = MinValue;
            // Signs are mirrored from the horizontal method: Inside sets lineUp to +4 and Outside
            // sets lineDown to -4. Unknown values throw.
            switch (MajorTickType)
            {
                case TickTypes.Inside:
                    lineUp = tickRatio*oppTick;
                    break;
                case TickTypes.Outside:
                    lineDown = -tickRatio*oppTick;
                    break;
                case TickTypes.Cross:
                    lineDown = -tickRatio*oppTick;
                    lineUp = tickRatio*oppTick;
                    break;
                case TickTypes.None:
                    break;
                default:
                    throw new Exception("Invalid Tick Type");
            }

            // Ticks for axis
            for (Line myLine;
                value <= MaxValue;
                value += MajorUnits)
            {
                if (MajorTickType != TickTypes.None)
                {
                    myLine = GetLine();
                    // Line paramters

                    var y1Binding = new Binding
                    {
                        ConverterParameter = new List<object> {canvas, dy, value - MinValue},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("ActualHeight"),
                        Mode = BindingMode.OneWay,
                        Converter = new convRelativePosition(),
                        Source = canvas
                    };
                    BindingOperations.SetBinding(myLine, Line.Y1Property, y1Binding);

                    // Binding Y2 to Y1 keeps each tick exactly horizontal.
                    var y2Binding = new Binding
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("Y1"),
                        Mode = BindingMode.OneWay,
                        Source = myLine
                    };
                    BindingOperations.SetBinding(myLine, Line.Y2Property, y2Binding);

                    // X1 carries lineDown and X2 carries lineUp, both relative to the intercept's
                    // distance from xMin, with -dx as the span parameter.
                    var x1Binding = new Binding
                    {
                        ConverterParameter = new List<object> {canvas, -dx, xIntercept - xMin, lineDown},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("ActualWidth"),
                        Mode = BindingMode.OneWay,
                        Converter = new convRelativePosition(),
                        Source = canvas
                    };
                    BindingOperations.SetBinding(myLine, Line.X1Property, x1Binding);

                    var x2Binding = new Binding
                    {
                        ConverterParameter = new List<object> {canvas, -dx, xIntercept - xMin, lineUp},
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Path = new PropertyPath("ActualWidth"),
                        Mode = BindingMode.OneWay,
                        Converter = new convRelativePosition(),
                        Source = canvas
                    };
                    BindingOperations.SetBinding(myLine, Line.X2Property, x2Binding);

                    Canvas.SetBottom(myLine, 0);
                    canvas.Children.Add(myLine);
                }

                // Labels
                if (LabelPosition != LabelPositions.None)
                {
                    // Validation only. Unknown positions throw.
                    switch (LabelPosition)
                    {
                        case LabelPositions.High:
                            break;
                        case LabelPositions.Low:
                            break;
                        case LabelPositions.NextToAxis:
                            break;
                        default:
                            throw new Exception("Invalid Label Position");
                    }
                    var number = value.ToString(StringFormatCode);
                    var formattedNumber = string.Format(StringFormat, number);
                    var label = LabelProperties.DefaultText(formattedNumber);
                    // Labels are turned a quarter turn and aligned centre-bottom through the
                    // margin converter. Like the horizontal version, they are returned unplaced in
                    // labels.
                    label.LayoutTransform = new RotateTransform(-90);
                    label.Background = Brushes.Transparent;
                    var margin = new MultiBinding();
                    margin.Bindings.Add(new Binding("ActualWidth") {Source = label});
                    margin.Bindings.Add(new Binding("ActualHeight") {Source = label});
                    margin.Bindings.Add(new Binding("LayoutTransform") {Source = label});
                    margin.Converter = new AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Bottom);
                    margin.NotifyOnSourceUpdated = true;
                    label.SetBinding(FrameworkElement.MarginProperty, margin);

                    canvas.Children.Add(label);
                    labels.Add(label);
                }
            }
            // Reassigns only the ends named by the minor type, so major-tick values for the other
            // end carry over.
            switch (MinorTickType)
            {
                case TickTypes.Inside:
                    lineUp = oppTick;
                    break;
                case TickTypes.Outside:
                    lineDown = -oppTick;
                    break;
                case TickTypes.Cross:
                    lineDown = -oppTick;
                    lineUp = oppTick;
                    break;
                case TickTypes.None:
                    break;
                default:
                    throw new Exception("Invalid Tick Type");
            }
            var i = MinValue;
            // Stops immediately when MinorTickType is None.
            for (Line myLine;
                i <= MaxValue && (MinorTickType != TickTypes.None);
                i += MinorUnits)
            {
                myLine = GetLine();
                // Line paramters
                var y1Binding = new Binding
                {
                    ConverterParameter = new List<object> {canvas, dy, i - MinValue},
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("ActualHeight"),
                    Mode = BindingMode.OneWay,
                    Converter = new convRelativePosition(),
                    Source = canvas
                };
                BindingOperations.SetBinding(myLine, Line.Y1Property, y1Binding);

                var y2Binding = new Binding
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("Y1"),
                    Mode = BindingMode.OneWay,
                    Source = myLine
                };
                BindingOperations.SetBinding(myLine, Line.Y2Property, y2Binding);

                var x1Binding = new Binding
                {
                    ConverterParameter = new List<object> {canvas, -dx, xIntercept - xMin, lineDown},
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("ActualWidth"),
                    Mode = BindingMode.OneWay,
                    Converter = new convRelativePosition(),
                    Source = canvas
                };
                BindingOperations.SetBinding(myLine, Line.X1Property, x1Binding);

                var x2Binding = new Binding
                {
                    ConverterParameter = new List<object> {canvas, -dx, xIntercept - xMin, lineUp},
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Path = new PropertyPath("ActualWidth"),
                    Mode = BindingMode.OneWay,
                    Converter = new convRelativePosition(),
                    Source = canvas
                };
                BindingOperations.SetBinding(myLine, Line.X2Property, x2Binding);

                Canvas.SetBottom(myLine, 0);
                canvas.Children.Add(myLine);
            }
        }

        /// <summary>
        ///     Returns the location of the axis
        /// </summary>
        /// <returns></returns>
        private double GetAxisLocation(Axis axes)
        {
            // Reads this axis's location settings but the other axis's range, because the position
            // is measured along the orthogonal axis.
            switch (AxisLocation)
            {
                case AxisLocations.Minimum:
                    return axes.MinValue;
                case AxisLocations.Maximum:
                    return axes.MaxValue;
                case AxisLocations.UserDefined:
                    // Clamps the manual value into the other axis's range. With range 0 to 10, 15
                    // becomes 10 and -3 becomes 0.
                    var axis = Math.Max(axes.MinValue, ManualAxisLocation);
                    axis = Math.Min(axes.MaxValue, axis);
                    return axis;
                default:
                    throw new Exception("Invalid Axis Location");
            }
        }

        /// <summary>
        ///     Returns a simple line
        /// </summary>
        /// <returns></returns>
        private Line GetLine()
        {
            // A new Line is built on every call, because a WPF element can belong to only one
            // panel at a time. Each tick therefore needs its own instance.
            return new Line
            {
                StrokeThickness = LineProperties.StrokeThickness,
                Stroke = LineProperties.Stroke
            };
        }
    }
}
