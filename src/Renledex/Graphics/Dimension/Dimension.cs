using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Line = System.Windows.Shapes.Line;

namespace Renledex.Graphics.Dimension
{
    public static class Dimension
    {
        /// <summary>
        /// Creates a <see cref="Dimension"/> along a single line.
        /// </summary>
        /// <param name="dimensionExtents">Outputted list of extents.</param>
        /// <param name="dimensionPositions">Outputted list of overall positions.</param>
        /// <param name="extHeights">Heights of the extension lines in the dimension.</param>
        /// <param name="projectionLine">The line whose coordinate space the dimension will be created on.</param>
        /// <param name="textWidths">Widths of the measured texts.</param>
        /// <param name="yStart">Starting height.</param>
        /// <param name="pivotStart">Height of pivot start.</param>
        /// <param name="pivotEnd">Height of pivot end.</param>
        /// <param name="yEnd">Height of leader end.</param>
        /// <param name="minSpacing">Minimum allowed spacing between texts.</param>
        public static void CreateDimensions(out List<LineSegment2D> dimensionExtents, out List<LeaderedDim> dimensionPositions, List<Point2D> extHeights, LineSegment2D projectionLine, List<double> textWidths, double yStart, double pivotStart, double pivotEnd, double yEnd, double minSpacing)
        {
            // Assume angle depending on slope.
            double height = projectionLine.End.Y - projectionLine.Start.Y;
            double width = projectionLine.End.X - projectionLine.Start.X;

            // Atan returns a value only in (-π/2, π/2), so a line drawn right to left gives the
            // same angle as the reversed line. When width is zero, the division gives ±infinity
            // and Atan returns ±π/2.
            double angle = Math.Atan(height / width);

            // Create rotated lines
            double c = Math.Sin(angle);
            double s = Math.Cos(angle);

            double xOffs = 0;
            // This is the rotated y of the projection line's start point. Subtracting it puts that
            // line at y' = 0, so extension heights are measured from it.
            double b = s * projectionLine.Start.Y - c * projectionLine.Start.X;

            List<double> dimPositions = new List<double>();
            List<double> extHt = new List<double>();

            foreach (var ext in extHeights)
            {
                // This rotates each point by minus the angle and subtracts b, so the projection
                // line becomes the x axis. For a horizontal line, c = 0 and s = 1, so x' = x and
                // y' = y - projectionLine.Start.Y.
                double x = s * ext.X + c * ext.Y - xOffs;
                double y = s * ext.Y - c * ext.X - b;

                extHt.Add(y);
                dimPositions.Add(x);
            }

            // The layout is done in the rotated frame, where the projection line runs horizontally
            // at y = 0.
            CreateDimensions(out dimensionExtents, out dimensionPositions, extHt, dimPositions, textWidths, yStart,
                pivotStart, pivotEnd, yEnd, minSpacing);

            // This reverses the transform: add b and xOffs back, then rotate by plus the angle. A
            // point that has just been rotated forward comes back to where it started. Extents are
            // changed in place.
            foreach (var extent in dimensionExtents)
            {
                double x = extent.Start.X + xOffs;
                double y = extent.Start.Y + b;

                double rotX = s * x - c * y;
                double rotY = s * y + c * x;

                extent.Start.X = rotX;
                extent.Start.Y = rotY;

                x = extent.End.X + xOffs;
                y = extent.End.Y + b;

                rotX = s * x - c * y;
                rotY = s * y + c * x;

                extent.End.X = rotX;
                extent.End.Y = rotY;
            }

            // Leader starts are only shifted by b and are not rotated. Each dimension keeps the
            // angle, so it can be applied later.
            foreach (var pos in dimensionPositions)
            {
                pos.leaderStart.Y += b;
                pos.angle = angle;
            }
        }


        /// <summary>
        /// Create a horizontal <see cref="Dimension"/> using <see cref="LineSegment2D"/>s.
        /// </summary>
        /// <param name="dimensionExtents">Outputted list of extents.</param>
        /// <param name="dimensionPositions">Outputted list of overall positions.</param>
        /// <param name="extHeights">Heights of the extension lines in the dimension.</param>
        /// <param name="dimPositions">Positions to dimension at.</param>
        /// <param name="textWidths">Widths of the measured texts.</param>
        /// <param name="yStart">Starting height.</param>
        /// <param name="pivotStart">Height of pivot start.</param>
        /// <param name="pivotEnd">Height of pivot end.</param>
        /// <param name="yEnd">Height of leader end.</param>
        /// <param name="minSpacing">Minimum allowed spacing between texts.</param>
        public static void CreateDimensions(out List<LineSegment2D> dimensionExtents, out List<LeaderedDim> dimensionPositions, List<double> extHeights, List<double> dimPositions, List<double> textWidths, double yStart, double pivotStart, double pivotEnd, double yEnd, double minSpacing)
        {
            bool adjust = true;

            // This sorts the caller's list in place. Extents and labels are built from the sorted
            // order. The heights are put in the same order, so each stays with its position.
            List<int> order = Enumerable.Range(0, dimPositions.Count).OrderBy(k => dimPositions[k]).ToList();
            extHeights = order.Select(k => extHeights[k]).ToList();
            dimPositions.Sort();

            dimensionExtents = DefaultExtents(extHeights, dimPositions);
            dimensionPositions = DefaultTextPositions(dimPositions, textWidths, yStart, pivotStart, pivotEnd, yEnd,
                minSpacing);

            // Each pass checks every ordered pair of labels. It repeats until a whole pass makes
            // no change, because moving one label can make it overlap another that was already
            // checked.
            while (adjust == true)
            {
                adjust = false;

                int itr = 0;
                int itw;

                while (itr < dimensionPositions.Count)
                {
                    itw = 0;

                    while (itw < dimensionPositions.Count)
                    {
                        if (itr != itw)
                        {
                            // AdjustForOverlap is always called on the lower-indexed label, with
                            // the higher one as the argument. Each pair is therefore handled the
                            // same way whichever loop visits it first. The widths are passed in
                            // the same order.
                            if (itr < itw)
                            {
                                if (
                                    dimensionPositions[itr].AdjustForOverlap(dimensionPositions[itw], textWidths[itr],
                                        textWidths[itw], pivotStart, pivotEnd, yEnd, minSpacing))
                                    adjust = true;
                            }
                            else if (
                                dimensionPositions[itw].AdjustForOverlap(dimensionPositions[itr], textWidths[itw],
                                    textWidths[itr], pivotStart, pivotEnd, yEnd, minSpacing))
                                adjust = true;
                        }

                        itw++;
                    }

                    itr++;
                }
            }
        }

        /// <summary>
        /// Draw a <see cref="Dimension"/> on a canvas element.
        /// </summary>
        /// <param name="printCanvas">The canvas element to be drawn on.</param>
        /// <param name="dimExtents">A list of dimension extents.</param>
        /// <param name="dimPos">A list of dimension positions.</param>
        /// <param name="textWidths">Widths of the measured texts.</param>
        /// <param name="brush">Brush used for lined and text.</param>
        /// <param name="strokeThickness">Thickness of measuring lines.</param>
        /// <param name="fontSize">Size of the text</param>
        /// <param name="fontFamily">Font family of the text</param>
        /// <param name="fontStyle">Font style of the text</param>
        /// <param name="fontWeight">Font weight of the text</param>
        /// <param name="fontStretch">Font stretch of the text</param>
        /// <param name="angle">Angle to rotate text by</param>
        /// <param name="dimStrings">TextBlock type</param>
        /// <param name="side">The side from which the texts are measured.</param>
        public static void DrawDimensionOnCanvas(ref Canvas printCanvas, List<LineSegment2D> dimExtents, List<LeaderedDim> dimPos, List<double> textWidths, Brush brush, double strokeThickness, double fontSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double angle, List<string> dimStrings, Alignment side)
        {
            // The caller must pass at least one extent, because index 0 is read before the loop.
            double[] primalExtVector = { dimExtents[0].End.X - dimExtents[0].Start.X, dimExtents[0].End.Y - dimExtents[0].Start.Y };

            foreach (LineSegment2D ext in dimExtents)
            {
                Line line;
                // The vector points from End to Start. After it is normalized and scaled, the line
                // is drawn 2 units past Start, beyond the dimension line.
                Vector2D extVector = ext.Start - ext.End;

                extVector.Normalize();

                extVector *= 2;

                //Draw extent segment
                line = new Line();

                //Set start coordinates
                line.X1 = ext.Start.X + extVector.X;
                line.Y1 = ext.Start.Y + extVector.Y;

                //Set ending coordinates
                line.X2 = ext.End.X;
                line.Y2 = ext.End.Y;

                //Set stroke thickness
                line.StrokeThickness = strokeThickness;
                //Set stroke brush
                line.Stroke = brush;

                //Add to print canvas
                printCanvas.Children.Add(line);

                LineSegment2D newLine = new LineSegment2D();

                // The 2-unit vector is scaled by √2·0.95, which gives about 2.69 units on each
                // side of Start. The tick drawn across Start is therefore about 5.37 units long.
                extVector.X *= Math.Sqrt(2) * 0.95;
                extVector.Y *= Math.Sqrt(2) * 0.95;

                newLine.X1 = ext.Start.X + extVector.X;
                newLine.Y1 = ext.Start.Y + extVector.Y;

                newLine.X2 = ext.Start.X - extVector.X;
                newLine.Y2 = ext.Start.Y - extVector.Y;

                //Rotate
                newLine = newLine.Rotate(45, ext.Start);

                line = new Line();

                //Set start coordinates
                line.X1 = newLine.X1;
                line.Y1 = newLine.Y1;

                //Set ending coordinates
                line.X2 = newLine.X2;
                line.Y2 = newLine.Y2;

                line.StrokeThickness = strokeThickness;
                line.Stroke = brush;

                printCanvas.Children.Add(line);
            }

            // Set up connecting line
            for (int i = 0; i < dimExtents.Count - 1; i++)
            {
                Line line = new Line();

                //Set start coordinates
                line.X1 = dimExtents[i].Start.X;
                line.Y1 = dimExtents[i].Start.Y;

                //Set ending coordinates
                line.X2 = dimExtents[i + 1].Start.X;
                line.Y2 = dimExtents[i + 1].Start.Y;

                //Set stroke thickness
                line.StrokeThickness = strokeThickness;
                //Set stroke brush
                line.Stroke = brush;

                //Add to print canvas
                printCanvas.Children.Add(line);
            }

            foreach (LeaderedDim dim in dimPos)
            {
                //Add to print canvas
                foreach (LineSegment2D leader in dim.GetLeader())
                {
                    Line line = new Line();
                    //Set start coordinates
                    line.X1 = leader.Start.X;
                    line.Y1 = leader.Start.Y;

                    //Set ending coordinates
                    line.X2 = leader.End.X;
                    line.Y2 = leader.End.Y;

                    //Set stroke thickness
                    line.StrokeThickness = strokeThickness;
                    //Set stroke brush
                    line.Stroke = brush;

                    //Add to print canvas
                    printCanvas.Children.Add(line);
                }
            }

            // Sets up extents texts
            for (int i = 0; i < dimStrings.Count; i++)
            {
                TextBlock text = new TextBlock
                {
                    LayoutTransform = new RotateTransform(angle),
                    Text = dimStrings[i]
                };

                // The text is measured with unlimited space, so DesiredSize is its natural size.
                // Because LayoutTransform is applied, that size is the bounding box of the rotated
                // text. In this method, measuring happens after FontSize is assigned.
                text.FontSize = fontSize;
                text.Measure(new Size(double.MaxValue, double.MaxValue));
                text.VerticalAlignment = VerticalAlignment.Center;
                text.HorizontalAlignment = HorizontalAlignment.Center;

                double alignOffsetX = 0;
                double alignOffsetY = 0;

                // This places the text on the named side of its anchor point. Left puts the text's
                // right edge at the anchor, centered vertically. Top puts its bottom edge at the
                // anchor, centered horizontally. Right and Bottom place the left or top edge at
                // the anchor.
                switch (side)
                {
                    case Alignment.Left:
                        alignOffsetY = -text.DesiredSize.Height / 2;
                        alignOffsetX = -text.DesiredSize.Width;
                        break;
                    case Alignment.Right:
                        alignOffsetY = -text.DesiredSize.Height / 2;
                        alignOffsetX = 0;
                        break;
                    case Alignment.Top:
                        alignOffsetY = -text.DesiredSize.Height;
                        alignOffsetX = -text.DesiredSize.Width / 2;
                        break;
                    case Alignment.Bottom:
                        alignOffsetY = 0; 
                        alignOffsetX = -text.DesiredSize.Width / 2;
                        break;
                }

                Canvas.SetTop(text, dimPos[i].textPosition[1] + alignOffsetY);
                Canvas.SetLeft(text, dimPos[i].textPosition[0] + alignOffsetX);

                printCanvas.Children.Add(text);
            }
        }

        /// <summary>
        /// Draw a <see cref="Dimension"/> on a canvas element.
        /// </summary>
        /// <param name="printCanvas">The canvas element to be drawn on.</param>
        /// <param name="dimExtents">A list of dimension extents.</param>
        /// <param name="dimPos">A list of dimension positions.</param>
        /// <param name="textWidths">Widths of the measured texts.</param>
        /// <param name="brush">Brush used for lined and text.</param>
        /// <param name="strokeThickness">Thickness of measuring lines.</param>
        /// <param name="fontSize">Size of the text</param>
        /// <param name="fontFamily">Font family of the text</param>
        /// <param name="fontStyle">Font style of the text</param>
        /// <param name="fontWeight">Font weight of the text</param>
        /// <param name="fontStretch">Font stretch of the text</param>
        /// <param name="textBackground">Brush used for the text background.</param>
        /// <param name="angle">Angle to rotate text by</param>
        /// <param name="dimStrings">TextBlock type</param>
        public static void DrawDimensionOnCanvas(ref Canvas printCanvas, List<LineSegment2D> dimExtents, List<LeaderedDim> dimPos, List<double> textWidths, Brush brush, double strokeThickness, double fontSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, Brush textBackground, double angle, List<string> dimStrings)
        {
            //Create primal extent vector
            double[] primalExtVector = { dimExtents[0].End.X - dimExtents[0].Start.X, dimExtents[0].End.Y - dimExtents[0].Start.Y };

            foreach (LineSegment2D ext in dimExtents)
            {
                Line line;
                Vector2D extVector = ext.Start - ext.End;

                //Create unit extent vector
                extVector.Normalize();

                extVector *= 2;

                //Draw extent segment
                line = new Line();

                //Set start coordinates
                line.X1 = ext.Start.X + extVector.X;
                line.Y1 = ext.Start.Y + extVector.Y;

                //Set ending coordinates
                line.X2 = ext.End.X;
                line.Y2 = ext.End.Y;

                //Set stroke thickness
                line.StrokeThickness = strokeThickness;
                //Set stroke brush
                line.Stroke = brush;

                //Add to print canvas
                printCanvas.Children.Add(line);

                LineSegment2D newLine = new LineSegment2D();

                extVector.X *= Math.Sqrt(2) * 0.95;
                extVector.Y *= Math.Sqrt(2) * 0.95;

                newLine.X1 = ext.Start.X + extVector.X;
                newLine.Y1 = ext.Start.Y + extVector.Y;

                newLine.X2 = ext.Start.X - extVector.X;
                newLine.Y2 = ext.Start.Y - extVector.Y;

                //Rotate
                newLine = newLine.Rotate(45, ext.Start);

                line = new Line();

                //Set start coordinates
                line.X1 = newLine.X1;
                line.Y1 = newLine.Y1;

                //Set ending coordinates
                line.X2 = newLine.X2;
                line.Y2 = newLine.Y2;

                line.StrokeThickness = strokeThickness;
                line.Stroke = brush;

                printCanvas.Children.Add(line);
            }

            // Set up connecting line
            for (int i = 0; i < dimExtents.Count - 1; i++)
            {
                Line line = new Line();

                //Set start coordinates
                line.X1 = dimExtents[i].Start.X;
                line.Y1 = dimExtents[i].Start.Y;

                //Set ending coordinates
                line.X2 = dimExtents[i + 1].Start.X;
                line.Y2 = dimExtents[i + 1].Start.Y;

                //Set stroke thickness
                line.StrokeThickness = strokeThickness;
                //Set stroke brush
                line.Stroke = brush;

                //Add to print canvas
                printCanvas.Children.Add(line);
            }

            foreach (LeaderedDim dim in dimPos)
            {
                //Add to print canvas
                foreach (LineSegment2D leader in dim.GetLeader())
                {
                    Line line = new Line();

                    //Set start coordinates
                    line.X1 = leader.Start.X;
                    line.Y1 = leader.Start.Y;

                    //Set ending coordinates
                    line.X2 = leader.End.X;
                    line.Y2 = leader.End.Y;

                    //Set stroke thickness
                    line.StrokeThickness = strokeThickness;
                    //Set stroke brush
                    line.Stroke = brush;

                    //Add to print canvas
                    printCanvas.Children.Add(line);
                }
            }

            // Sets up extents texts
            for (int i = 0; i < dimStrings.Count; i++)
            {
                TextBlock text = new TextBlock();

                //Set text
                text.Text = dimStrings[i];

                //Set other active properties
                text.VerticalAlignment = VerticalAlignment.Center;
                text.HorizontalAlignment = HorizontalAlignment.Center;

                text.Background = textBackground;

                text.FontSize = fontSize;

                text.LayoutTransform = new RotateTransform(angle);

                // Measuring happens after the font size and rotation are set, so DesiredSize is
                // the rotated box at the final size. The text is then centered on its anchor
                // point.
                text.Measure(new Size(double.MaxValue, double.MaxValue));
                Canvas.SetTop(text, dimPos[i].textPosition[1] - text.DesiredSize.Height / 2);
                Canvas.SetLeft(text, dimPos[i].textPosition[0] - text.DesiredSize.Width / 2);

                //Add to print canvas
                printCanvas.Children.Add(text);
            }
        }

        public static void DrawDimensionOnCanvas(ref Canvas printCanvas, List<LineSegment2D> dimExtents, List<LeaderedDim> dimPos, List<double> textWidths, Brush brush, double strokeThickness, double fontSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double angle, List<string> dimStrings)
        {
            double[] primalExtVector = { dimExtents[0].End.X - dimExtents[0].Start.X, dimExtents[0].End.Y - dimExtents[0].Start.Y };

            foreach (LineSegment2D ext in dimExtents)
            {
                Line line;
                Vector2D extVector = ext.Start - ext.End;

                //Create unit extent vector
                extVector.Normalize();

                extVector *= 2;

                //Draw extent segment
                line = new Line();

                //Set start coordinates
                line.X1 = ext.Start.X + extVector.X;
                line.Y1 = ext.Start.Y + extVector.Y;

                //Set ending coordinates
                line.X2 = ext.End.X;
                line.Y2 = ext.End.Y;

                //Set stroke thickness
                line.StrokeThickness = strokeThickness;
                //Set stroke brush
                line.Stroke = brush;

                //Add to print canvas
                printCanvas.Children.Add(line);

                LineSegment2D newLine = new LineSegment2D();

                extVector.X *= Math.Sqrt(2) * 0.95;
                extVector.Y *= Math.Sqrt(2) * 0.95;

                newLine.X1 = ext.Start.X + extVector.X;
                newLine.Y1 = ext.Start.Y + extVector.Y;

                newLine.X2 = ext.Start.X - extVector.X;
                newLine.Y2 = ext.Start.Y - extVector.Y;

                //Rotate
                newLine = newLine.Rotate(45, ext.Start);

                line = new Line();

                //Set start coordinates
                line.X1 = newLine.X1;
                line.Y1 = newLine.Y1;

                //Set ending coordinates
                line.X2 = newLine.X2;
                line.Y2 = newLine.Y2;

                line.StrokeThickness = strokeThickness;
                line.Stroke = brush;

                printCanvas.Children.Add(line);
            }

            // Set up connecting line
            for (int i = 0; i < dimExtents.Count - 1; i++)
            {
                Line line = new Line();

                //Set start coordinates
                line.X1 = dimExtents[i].Start.X;
                line.Y1 = dimExtents[i].Start.Y;

                //Set ending coordinates
                line.X2 = dimExtents[i + 1].Start.X;
                line.Y2 = dimExtents[i + 1].Start.Y;

                //Set stroke thickness
                line.StrokeThickness = strokeThickness;
                //Set stroke brush
                line.Stroke = brush;

                //Add to print canvas
                printCanvas.Children.Add(line);
            }

            foreach (LeaderedDim dim in dimPos)
            {
                //Add to print canvas
                foreach (LineSegment2D leader in dim.GetLeader())
                {
                    Line line = new Line();

                    //Set start coordinates
                    line.X1 = leader.Start.X;
                    line.Y1 = leader.Start.Y;

                    //Set ending coordinates
                    line.X2 = leader.End.X;
                    line.Y2 = leader.End.Y;

                    //Set stroke thickness
                    line.StrokeThickness = strokeThickness;
                    //Set stroke brush
                    line.Stroke = brush;

                    //Add to print canvas
                    printCanvas.Children.Add(line);
                }
            }

            // Sets up extents texts
            for (int i = 0; i < dimStrings.Count; i++)
            {
                TextBlock text = new TextBlock();

                //Set text
                text.Text = dimStrings[i];

                //Set other active properties
                text.VerticalAlignment = VerticalAlignment.Center;
                text.HorizontalAlignment = HorizontalAlignment.Center;

                text.Background = (SolidColorBrush)Brushes.White;

                text.FontSize = fontSize;

                text.LayoutTransform = new RotateTransform(angle);

                // Measuring happens after the font size and rotation are set, so centering uses
                // the final rotated size. The white background covers lines that pass underneath
                // the label.
                text.Measure(new Size(double.MaxValue, double.MaxValue));
                Canvas.SetTop(text, dimPos[i].textPosition[1] - text.DesiredSize.Height / 2);
                Canvas.SetLeft(text, dimPos[i].textPosition[0] - text.DesiredSize.Width / 2);

                //Add to print canvas
                printCanvas.Children.Add(text);
            }
        }

        /// <summary>
        /// Returns the vector size of a string element using FormattedText. <see href="http://msdn.microsoft.com/en-us/library/mt149379(v=vs.110).aspx/"/>
        /// </summary>
        /// <param name="candidate">A string, either of length one or more.</param>
        /// <param name="fontSize">The size of the text</param>
        /// <param name="fontFamily">The <see cref="System.Windows.Media.FontFamily"/> founding the text.</param>
        /// <param name="fontStyle">The <see cref="System.Windows.FontStyle"/> founding the text.</param>
        /// <param name="fontWeight">The <see cref="System.Windows.FontWeight"/> founding the text.</param>
        /// <param name="fontStretch">The <see cref="System.Windows.FontStretch"/> founding the text.</param>
        /// <returns>The <see cref="Size"/> of the text.</returns>
        public static Size MeasureString(string candidate, double fontSize,
            FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
        {
            // The current UI culture and left-to-right flow are used, so the measured width
            // follows that culture's text shaping. The brush has no effect on the measured size.
            var formattedText = new FormattedText(
                candidate,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily, fontStyle, fontWeight, fontStretch),
                fontSize,
                Brushes.Black
            );

            // Two units are added to the height as a small vertical margin around the text.
            return new Size(formattedText.Width, formattedText.Height + 2);
        }

        /// <summary>
        /// This builds one vertical extension for each position. Start Y is left at its default,
        /// and End Y is the matching height.
        /// </summary>
        private static List<LineSegment2D> DefaultExtents(List<double> extHeights, List<double> dimPositions)
        {
            List<LineSegment2D> output = new List<LineSegment2D>();

            for (int i = 0; i < dimPositions.Count; i++)
            {
                LineSegment2D extensionLine = new LineSegment2D
                {
                    Start = {X = dimPositions[i]},
                    End = {X = dimPositions[i], Y = extHeights[i]}
                };

                output.Add(extensionLine);
            }

            return output;
        }

        /// <summary>
        /// This builds one label for each gap between neighbouring positions, so n positions give n
        /// - 1 labels. It returns none when there are fewer than two positions. textWidths[i]
        /// belongs to the gap that starts at position i.
        /// </summary>
        private static List<LeaderedDim> DefaultTextPositions(List<double> dimPositions, List<double> textWidths, double yStart, double pivotStart, double pivotEnd, double yend, double minSpacing)
        {
            List<LeaderedDim> output = new List<LeaderedDim>();

            for (int i = 0; i < dimPositions.Count - 1; i++)
            {
                LeaderedDim label = new LeaderedDim();

                //Default text at yStart
                label.textCover = yStart;

                // The leader starts at the midpoint of the gap, at y = 0 on the baseline.
                label.leaderStart = new Point2D((dimPositions[i] + dimPositions[i + 1]) / 2, 0);

                // The leader heights are set only when the text does not fit in its gap. For
                // example, with positions 0 and 10, a text width of 8 and a spacing of 3, 10 <=
                // 11, so a leader is set. Gaps wide enough for the text keep the default values
                // from LeaderedDim.
                if (dimPositions[i + 1] - dimPositions[i] <= textWidths[i] + minSpacing)
                {
                    label.textCover = yStart;
                    label.yEnd = yend;
                    label.yPivotEnd = pivotEnd;
                    label.yPivotStart = pivotStart;
                }

                output.Add(label);
            }

            return output;
        }
    }
}
