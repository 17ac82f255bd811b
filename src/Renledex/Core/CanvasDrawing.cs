/*
 * Builds WPF shapes for drafting-style annotations on a Canvas. The DimensionY and DimensionX
 * overloads return three black half-thickness lines (two extension lines and one dimension line),
 * followed by a bordered label spanning the measured distance. They add nothing to a canvas
 * themselves; the caller places the returned list. DrawAxes works differently: it adds two
 * arrow-headed axis polygons and their text labels straight into the given canvas, positioned from
 * its ActualHeight.
 */
using Renledex.Core.Geometry;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Core
{
    public static class CanvasDrawing
    {
        /// <summary>
        /// Dimensions the vertical distance between ext1 and ext2, with the dimension line at
        /// dimPos.X and the label length taken from the drawn span.
        /// </summary>
        public static List<UIElement> DimensionY(Point2D ext1, Point2D ext2, Point2D dimPos, double fontSize, Units units, double scale = 1)
        {
            // Every line end is pushed by this many units, and each sign is -2 or +2 depending on
            // which side of dimPos the point lies.
            int i = 2;
            double sign = ext1.Y < dimPos.Y ? -i : i;
            double sign1y = ext2.Y < dimPos.Y ? -i : i;
            double sign2x = ext1.X > dimPos.X ? -i : i;
            double sign1x = ext2.X > dimPos.X ? -i : i;
            List<UIElement> retVal = new List<UIElement>();
            Line line1 = new Line();
            // Both ends shift by the same amount, leaving a gap at the object and an overshoot
            // past the dimension line: ext1.X 100 and dimPos.X 80 give sign2x -2, so the line runs
            // from 98 to 78.
            line1.X1 = ext1.X + sign2x;
            line1.Y1 = ext1.Y;
            line1.X2 = dimPos.X + sign2x;
            line1.Y2 = ext1.Y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = ext2.X + sign1x;
            line1.Y1 = ext2.Y;
            line1.X2 = dimPos.X + sign1x;
            line1.Y2 = ext2.Y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = dimPos.X;
            // With ext1.Y 10, ext2.Y 60 and dimPos.Y 30, sign is -2 and sign1y +2, so the
            // dimension line runs from 8 to 62 and crosses each extension line by 2.
            line1.Y1 = ext1.Y + sign;
            line1.X2 = dimPos.X;
            line1.Y2 = ext2.Y + sign1y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);

            Border border = new Border();
            // The label box is as tall as the span and 30 wide; its left at dimPos.X - 15 centres
            // it on the dimension line, and its top at the smaller Y puts it over the span.
            border.Height = (ext1.Y-ext2.Y).Abs();
            border.Width = 30;
            Canvas.SetLeft(border, dimPos.X - 15);
            Canvas.SetTop(border, ext1.Y.Min(ext2.Y));
          
            TextBlock block = new TextBlock();



            // The drawn span is divided by scale before IN_FT and FeetToString, so a 120-unit span
            // at scale 4 is labelled from 30.
            block.Text = ((border.Height/scale).IN_FT().FeetToString(units, true));
            // The white background blanks only the part of the dimension line behind the text; the
            // rest of the box stays transparent.
            block.Background = Brushes.White;
            block.FontSize = fontSize;

            block.HorizontalAlignment = HorizontalAlignment.Center;
            block.VerticalAlignment = VerticalAlignment.Center;
            // NaN height lets the text take its natural height, so centre alignment puts it midway
            // along the box.
            block.Height = Double.NaN;
            border.Child = block;
            // Added after the lines, so a caller adding the list in order gets the label drawn
            // over them.
            retVal.Add(border);


            return retVal;
        }

        /// <summary>
        /// Draws the same lines and box as the other DimensionY overload, but the label shows
        /// dimLength as given, without scale or IN_FT.
        /// </summary>
        public static List<UIElement> DimensionY(Point2D ext1, Point2D ext2, Point2D dimPos, double fontSize, Units units,  double dimLength, double scale = 1)
        {
            int i = 2;
            double sign = ext1.Y < dimPos.Y ? -i : i;
            double sign1y = ext2.Y < dimPos.Y ? -i : i;
            double sign2x = ext1.X > dimPos.X ? -i : i;
            double sign1x = ext2.X > dimPos.X ? -i : i;
            List<UIElement> retVal = new List<UIElement>();
            Line line1 = new Line();
            line1.X1 = ext1.X + sign2x;
            line1.Y1 = ext1.Y;
            line1.X2 = dimPos.X + sign2x;
            line1.Y2 = ext1.Y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = ext2.X + sign1x;
            line1.Y1 = ext2.Y;
            line1.X2 = dimPos.X + sign1x;
            line1.Y2 = ext2.Y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = dimPos.X;
            line1.Y1 = ext1.Y + sign;
            line1.X2 = dimPos.X;
            line1.Y2 = ext2.Y + sign1y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);

            Border border = new Border();
            border.Height = (ext1.Y - ext2.Y).Abs();
            border.Width = 30;
            Canvas.SetLeft(border, dimPos.X - 15);
            Canvas.SetTop(border, ext1.Y.Min(ext2.Y));

            TextBlock block = new TextBlock();
    
            block.Text = (dimLength .FeetToString(units, true));
            block.Background = Brushes.White;
            block.FontSize = fontSize;

            block.HorizontalAlignment = HorizontalAlignment.Center;
            block.VerticalAlignment = VerticalAlignment.Center;
            block.Height = Double.NaN;
            border.Child = block;
            retVal.Add(border);


            return retVal;
        }

        /// <summary>
        /// Dimensions the horizontal distance between ext1 and ext2: vertical extension lines run
        /// to dimPos.Y and a horizontal dimension line joins them there.
        /// </summary>
        public static List<UIElement> DimensionX(Point2D ext1, Point2D ext2, Point2D dimPos, double fontSize, Units units, double scale = 1)
        {
            int i = 2;
            // The comparisons mirror DimensionY: ext1.Y 100 and dimPos.Y 120 give sign +2, so the
            // extension line runs from 102 to 122, 2 short of the point and 2 past the dimension
            // line.
            double sign = ext1.Y > dimPos.Y ? -i : i;
            double sign1y = ext2.Y > dimPos.Y ? -i : i;
            double sign2x = ext1.X < dimPos.X ? -i : i;
            double sign1x = ext2.X < dimPos.X ? -i : i;

            List<UIElement> retVal = new List<UIElement>();
            Line line1 = new Line();
            line1.X1 = ext1.X;
            line1.Y1 = ext1.Y + sign;
            line1.X2 = ext1.X;
            line1.Y2 = dimPos.Y + sign;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = ext2.X;
            line1.Y1 = ext2.Y + sign1y;
            line1.X2 = ext2.X;
            line1.Y2 = dimPos.Y + sign1y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            // With ext1.X 10, ext2.X 60 and dimPos.X 30, sign2x is -2 and sign1x +2, so the line
            // runs from 8 to 62.
            line1.X1 = ext1.X + sign2x;
            line1.Y1 = dimPos.Y;
            line1.X2 = ext2.X + sign1x;
            line1.Y2 = dimPos.Y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);


            Border border = new Border();
            // The box width is the absolute horizontal span. Its left edge is placed at the
            // leftmost extension point, so the box covers the span.
            border.Width = (ext1.X - ext2.X).Abs();
            border.Height = 30;
            Canvas.SetLeft(border, ext1.X.Min(ext2.X));
            // Top at dimPos.Y - 15 with height 30 centres the box on the dimension line.
            Canvas.SetTop(border, dimPos.Y - 15);
            TextBlock block = new TextBlock();
         
            block.Text = ((border.Width/scale).IN_FT().FeetToString(units, true));
            block.Background = Brushes.White;
            block.FontSize = fontSize;
            block.HorizontalAlignment = HorizontalAlignment.Center;
            block.VerticalAlignment = VerticalAlignment.Center;
            block.Height = Double.NaN;
            border.Child = block;
            retVal.Add(border);

            


            return retVal;
        }
       



        /// <summary>
        /// Same lines and box as the other DimensionX overload, labelled with dimLength unscaled.
        /// </summary>
        public static List<UIElement> DimensionX(Point2D ext1, Point2D ext2, Point2D dimPos, double fontSize, Units units, double dimLength, double scale = 1)
        {
            int i = 2;
            double sign = ext1.Y > dimPos.Y ? -i : i;
            double sign1y = ext2.Y > dimPos.Y ? -i : i;
            double sign2x = ext1.X < dimPos.X ? -i : i;
            double sign1x = ext2.X < dimPos.X ? -i : i;

            List<UIElement> retVal = new List<UIElement>();
            Line line1 = new Line();
            line1.X1 = ext1.X;
            line1.Y1 = ext1.Y + sign;
            line1.X2 = ext1.X;
            line1.Y2 = dimPos.Y + sign;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = ext2.X;
            line1.Y1 = ext2.Y + sign1y;
            line1.X2 = ext2.X;
            line1.Y2 = dimPos.Y + sign1y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);
            line1 = new Line();
            line1.X1 = ext1.X + sign2x;
            line1.Y1 = dimPos.Y;
            line1.X2 = ext2.X + sign1x;
            line1.Y2 = dimPos.Y;
            line1.Stroke = Brushes.Black;
            line1.StrokeThickness = .5;
            retVal.Add(line1);


            Border border = new Border();
            border.Width = (ext1.X - ext2.X).Abs();
            border.Height = 30;
            Canvas.SetLeft(border, ext1.X.Min(ext2.X));
            Canvas.SetTop(border, dimPos.Y - 15);
            TextBlock block = new TextBlock();
            block.Text = (dimLength .FeetToString(units, true));
            block.Background = Brushes.White;
            block.FontSize = fontSize;
            block.HorizontalAlignment = HorizontalAlignment.Center;
            block.VerticalAlignment = VerticalAlignment.Center;
            block.Height = Double.NaN;
            border.Child = block;
            retVal.Add(border);




            return retVal;
        }


        /// <summary>
        /// Adds a Y axis rising ySize from (xLoc, yLoc) and an X axis running xSize to the right,
        /// each a closed polygon with an arrowhead arrowSize long and 2/3 arrowSize wide, plus a
        /// text label at each tip.
        /// </summary>
        public static void DrawAxes(ref Canvas printCanvas, double xSize, double ySize, double xLoc, double yLoc, double fontSize, double arrowSize, string xLabel, string yLabel)
        {
            // arrowSize carrying the sign of ySize, so the arrowhead base stays on the origin side
            // of the tip: with arrowSize 9, ySize 200 puts the base 9 below the tip, and ySize
            // -200 puts it 9 above.
            double arrowFactor = arrowSize * ySize / ySize.Abs();
            Polygon yAxis = new Polygon();
            PointCollection pIn = new PointCollection();
            // Points go origin, arrowhead base, left wing, tip, right wing, base; closing back to
            // the origin makes the shaft a zero-width outline while the head is filled.
            Point point1 = new Point(xLoc, yLoc);
            Point point2 = new Point(xLoc, yLoc - ySize + arrowFactor);
            Point point3 = new Point(xLoc - arrowSize / 3, yLoc - ySize + arrowFactor);
            Point point4 = new Point(xLoc, yLoc - ySize);
            Point point5 = new Point(xLoc + arrowSize / 3, yLoc - ySize + arrowFactor);
            Point point6 = new Point(xLoc, yLoc - ySize + arrowFactor);
            pIn.Add(point1);
            pIn.Add(point2);
            pIn.Add(point3);
            pIn.Add(point4);
            pIn.Add(point5);
            pIn.Add(point6);
            yAxis.Points = pIn;
            yAxis.Fill = Brushes.Black;
            yAxis.Stroke = Brushes.Black;
            yAxis.StrokeThickness = .5;
            // Placement uses bottom offsets from printCanvas.ActualHeight, so the canvas must
            // already be laid out for the axes to land at yLoc.
            Canvas.SetBottom(yAxis, printCanvas.ActualHeight - yLoc + (ySize + arrowFactor / 3).Min(0));
            printCanvas.Children.Add(yAxis);

            TextBlock yLabelBlock;
            // The label's bottom edge is at the tip height, yLoc - ySize, and its left edge just
            // right of the arrowhead wing.
            Canvas.SetBottom(yLabelBlock = new TextBlock()
            {
                Text = yLabel
            }, printCanvas.ActualHeight -yLoc+ySize);
            Canvas.SetLeft(yLabelBlock, xLoc + arrowSize * 1.0 / 3.0);
            printCanvas.Children.Add(yLabelBlock);

            Polygon xAxis = new Polygon();
            pIn = new PointCollection();
            point1 = new Point(xLoc, yLoc);
            point2 = new Point(xLoc + xSize - arrowSize, yLoc);
            // Same outline along X: base at xLoc + xSize - arrowSize, wings arrowSize / 3 above
            // and below, tip at xLoc + xSize.
            point3 = new Point(xLoc + xSize - arrowSize, yLoc - arrowSize / 3);
            point4 = new Point(xLoc + xSize, yLoc);
            point5 = new Point(xLoc + xSize - arrowSize, yLoc + arrowSize / 3);
            point6 = new Point(xLoc + xSize - arrowSize, yLoc);
            pIn.Add(point1);
            pIn.Add(point2);
            pIn.Add(point3);
            pIn.Add(point4);
            pIn.Add(point5);
            pIn.Add(point6);
            xAxis.Points = pIn;
            xAxis.Fill = Brushes.Black;
            xAxis.Stroke = Brushes.Black;
            xAxis.StrokeThickness = .5;
            // This bottom offset is the lower wing, yLoc + arrowSize / 3, the lowest point of the
            // polygon.
            Canvas.SetBottom(xAxis, printCanvas.ActualHeight - yLoc - arrowSize / 3);
            // Left is 0 because the points already hold canvas x values.
            Canvas.SetLeft(xAxis, 0);
            printCanvas.Children.Add(xAxis);

            TextBlock xLabelBlock;
            // The label starts at the tip and sits on the axis, its bottom edge at yLoc.
            Canvas.SetLeft(xLabelBlock = new TextBlock()
            {
                Text = xLabel
            }, xLoc + xSize);
            Canvas.SetBottom(xLabelBlock, printCanvas.ActualHeight-yLoc);
            printCanvas.Children.Add(xLabelBlock);
        }
    }
}
