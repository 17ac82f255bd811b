/*
 * Draws a rectangular frame inside a WPF Canvas from four new Line shapes that copy the stroke
 * styling of a given line. Each frame line keeps one coordinate at zero and binds its other end to
 * the canvas's ActualWidth or ActualHeight, so the frame follows the canvas as it resizes.
 * CreateBorder is called first and maps the same line's thickness and brush onto a new Border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace Renledex.Graphics.Graphs
{
    #region Extentions
    public static class ExtentionMethods
    {
        /// <summary>
        /// Only a visible source line produces a frame; a Hidden or Collapsed line leaves the
        /// canvas unchanged. Each call adds four more children, so calling it twice on one canvas
        /// stacks two identical frames.
        /// </summary>
        public static void DrawBoarderOnCanvas(this Line ln, ref Canvas canvas)
        {
            if (ln.Visibility == Visibility.Visible)
            {
                CreateBorder(ln);

                // The bottom line is built here, but it is only positioned and bound further down,
                // next to the other bottom-line setup.
                Line lineBottom = new Line();
                lineBottom.Stroke = ln.Stroke;
                lineBottom.StrokeDashArray = ln.StrokeDashArray;
                lineBottom.StrokeDashCap = ln.StrokeDashCap;
                lineBottom.StrokeDashOffset = ln.StrokeDashOffset;
                lineBottom.StrokeEndLineCap = ln.StrokeEndLineCap;
                lineBottom.StrokeLineJoin = ln.StrokeLineJoin;
                lineBottom.StrokeMiterLimit = ln.StrokeMiterLimit;
                lineBottom.StrokeStartLineCap = ln.StrokeStartLineCap;
                lineBottom.StrokeThickness = ln.StrokeThickness;

                // With X1, Y1 and Y2 left at zero, binding X2 to the canvas width gives a
                // horizontal line. For a 400 by 300 canvas it runs from x 0 to 400.
                Binding topWidthBinding = new Binding();
                topWidthBinding.Source = canvas;
                topWidthBinding.Path = new PropertyPath("ActualWidth");
                topWidthBinding.Mode = BindingMode.OneWay;
                topWidthBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;


                Line lineTop = new Line();
                lineTop.Stroke = ln.Stroke;
                lineTop.StrokeDashArray = ln.StrokeDashArray;
                lineTop.StrokeDashCap = ln.StrokeDashCap;
                lineTop.StrokeDashOffset = ln.StrokeDashOffset;
                lineTop.StrokeEndLineCap = ln.StrokeEndLineCap;
                lineTop.StrokeLineJoin = ln.StrokeLineJoin;
                lineTop.StrokeMiterLimit = ln.StrokeMiterLimit;
                lineTop.StrokeStartLineCap = ln.StrokeStartLineCap;
                lineTop.StrokeThickness = ln.StrokeThickness;

                // Canvas.Top at zero pins the horizontal top line to the canvas's upper edge.
                Canvas.SetTop(lineTop, 0);

                BindingOperations.SetBinding(lineTop, Line.X2Property, topWidthBinding);

                Line lineRight = new Line();
                lineRight.Stroke = ln.Stroke;
                lineRight.StrokeDashArray = ln.StrokeDashArray;
                lineRight.StrokeDashCap = ln.StrokeDashCap;
                lineRight.StrokeDashOffset = ln.StrokeDashOffset;
                lineRight.StrokeEndLineCap = ln.StrokeEndLineCap;
                lineRight.StrokeLineJoin = ln.StrokeLineJoin;
                lineRight.StrokeMiterLimit = ln.StrokeMiterLimit;
                lineRight.StrokeStartLineCap = ln.StrokeStartLineCap;
                lineRight.StrokeThickness = ln.StrokeThickness;


                // X1 and X2 stay zero, so binding Y2 to the canvas height gives a vertical line.
                // For a 400 by 300 canvas it runs from y 0 to 300.
                Binding rightHeightBinding = new Binding();
                rightHeightBinding.Source = canvas;
                rightHeightBinding.Path = new PropertyPath("ActualHeight");
                rightHeightBinding.Mode = BindingMode.OneWay;
                rightHeightBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                // Canvas.Right at zero aligns the right edge of the line's element with the
                // canvas's right edge, instead of measuring from the left.
                Canvas.SetRight(lineRight, 0);

                BindingOperations.SetBinding(lineRight, Line.Y2Property, rightHeightBinding);

                Line lineLeft = new Line();
                lineLeft.Stroke = ln.Stroke;
                lineLeft.StrokeDashArray = ln.StrokeDashArray;
                lineLeft.StrokeDashCap = ln.StrokeDashCap;
                lineLeft.StrokeDashOffset = ln.StrokeDashOffset;
                lineLeft.StrokeEndLineCap = ln.StrokeEndLineCap;
                lineLeft.StrokeLineJoin = ln.StrokeLineJoin;
                lineLeft.StrokeMiterLimit = ln.StrokeMiterLimit;
                lineLeft.StrokeStartLineCap = ln.StrokeStartLineCap;
                lineLeft.StrokeThickness = ln.StrokeThickness;

                Canvas.SetLeft(lineLeft, 0);

                Binding leftHeightBinding = new Binding();
                leftHeightBinding.Source = canvas;
                leftHeightBinding.Path = new PropertyPath("ActualHeight");
                leftHeightBinding.Mode = BindingMode.OneWay;
                leftHeightBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                BindingOperations.SetBinding(lineLeft, Line.Y2Property, leftHeightBinding);

                // Canvas.Bottom at zero sits the bottom line's element on the canvas's lower edge,
                // mirroring the top line.
                Canvas.SetBottom(lineBottom, 0);

                Binding bottomWidthBinding = new Binding();
                bottomWidthBinding.Source = canvas;
                bottomWidthBinding.Path = new PropertyPath("ActualWidth");
                bottomWidthBinding.Mode = BindingMode.OneWay;
                bottomWidthBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                BindingOperations.SetBinding(lineBottom, Line.X2Property, bottomWidthBinding);

                // Children added later are drawn over earlier ones, so where the lines meet at the
                // corners the bottom line is on top.
                canvas.Children.Add(lineLeft);
                canvas.Children.Add(lineTop);
                canvas.Children.Add(lineRight);
                canvas.Children.Add(lineBottom);
            }
        }

        /// <summary>
        /// The Border is only created here; it is neither attached to any parent nor given a child.
        /// A line that is not visible yields a Border with default thickness and brush.
        /// </summary>
        public static Border CreateBorder(this Line ln)
        {
            Border border = new Border();
            if (ln.Visibility == Visibility.Visible)
            {
                border.BorderThickness = new Thickness(ln.StrokeThickness);
                border.BorderBrush = ln.Stroke;
            }
            return border;
        }
    }
    #endregion
}
