/*
 * Builds WPF drawing parts without keeping any state between calls. Dimension turns two measured
 * points and an offset point into a list of Line shapes (extension lines, arrowheads and a
 * dimension line) plus a centred TextBlock label, and uses StringWidth so the label is never
 * narrower than its text. Support returns a self-contained Canvas holding a triangle, a row of
 * rollers and a hatched ground line stacked from top to bottom. DashedBrush returns a tiled
 * two-colour checker brush.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;
using Renledex.Utilities;
using System.Windows.Controls;

namespace Renledex.Graphics
{
    /// <summary>
    /// Contains functions useful in drawing.
    /// </summary>
    public class Drawing
    {
        /// <summary>
        /// Measures p1 to p2 along the X axis (Horizontal) or the Y axis (otherwise) and draws the
        /// annotation at the offset given by p3; the caller adds each returned Line and the
        /// TextBlock to its own container.
        /// </summary>
        public static List<Object> Dimension(Point p1, Point p2, Point p3, Orientation orientation, double fontSize, Utilities.Enums.Units units)
        {

            List<Object> figs = new List<Object>();
            TextBlock txt;
            double sw, lineExt;

            double dimSpacing = DoubleExtensionMethods.Abs(fontSize);

            double lineLength;
            if (orientation == Orientation.Horizontal)
            {
                lineLength = DoubleExtensionMethods.Abs(p1.X - p2.X);
            }
            else
            {
                lineLength = DoubleExtensionMethods.Abs(p1.Y - p2.Y);
            }

            // Coincident points along the measured axis give an empty list, with no label either.
            if (lineLength == 0)
                return figs;

            //Dimension lines:
            if (orientation == Orientation.Horizontal)
            {

                // The sign puts the small gap on the side facing p3, so the extension line starts
                // just off p1 and runs toward p3.
                lineExt = p1.Y > p3.Y ? -0.2 * dimSpacing : 0.2 * dimSpacing;

                // Extension line at p1.X, running from near p1 to a third of the spacing beyond
                // the dimension line at p3.Y.
                figs.Add(new Line()
                {
                    X1 = p1.X,
                    Y1 = p1.Y + lineExt,
                    X2 = p1.X,
                    Y2 = p3.Y > p1.Y ? p3.Y + 1 * dimSpacing / 3 : p3.Y - 1 * dimSpacing / 3
                });

                // Recomputed for p2 here; only the last extension line in this branch reads it.
                lineExt = p2.Y > p3.Y ? -0.2 * dimSpacing : 0.2 * dimSpacing;

                // This line and the next form the arrowhead at p1.X: the tip sits on the dimension
                // line and the two barbs mirror each other about it.
                figs.Add(new Line()
                {
                    X1 = p1.X,
                    Y1 = p3.Y,
                    X2 = p3.X > p1.X ? p1.X + 0.5 * dimSpacing : p1.X - 0.5 * dimSpacing,
                    Y2 = p3.Y > p1.Y ? p3.Y + 0.125 * dimSpacing : p3.Y - 0.125 * dimSpacing
                });

                figs.Add(new Line()
                {
                    X1 = p1.X,
                    Y1 = p3.Y,
                    X2 = p3.X > p1.X ? p1.X + 0.5 * dimSpacing : p1.X - 0.5 * dimSpacing,
                    Y2 = p3.Y > p1.Y ? p3.Y - 0.125 * dimSpacing : p3.Y + 0.125 * dimSpacing
                });
                // The dimension line itself, at height p3.Y from p1.X to p2.X.
                figs.Add(new Line()
                {
                    X1 = p1.X,
                    Y1 = p3.Y,
                    X2 = p2.X,
                    Y2 = p3.Y
                });
                // Arrowhead at p2.X built like the one at p1.X, with its barbs toward p3.X; if
                // p3.X lies between the two points, both heads point outward at the extension
                // lines.
                figs.Add(new Line()
                {
                    X1 = p2.X,
                    Y1 = p3.Y,
                    X2 = p3.X > p2.X ? p2.X + 0.5 * dimSpacing : p2.X - 0.5 * dimSpacing,
                    Y2 = p3.Y > p2.Y ? p3.Y + 0.125 * dimSpacing : p3.Y - 0.125 * dimSpacing
                });

                figs.Add(new Line()
                {
                    X1 = p2.X,
                    Y1 = p3.Y,
                    X2 = p3.X > p2.X ? p2.X + 0.5 * dimSpacing : p2.X - 0.5 * dimSpacing,
                    Y2 = p3.Y > p2.Y ? p3.Y - 0.125 * dimSpacing : p3.Y + 0.125 * dimSpacing
                });

                figs.Add(new Line()
                {
                    X1 = p2.X,
                    Y1 = p2.Y + lineExt,
                    X2 = p2.X,
                    Y2 = p3.Y > p2.Y ? p3.Y + dimSpacing / 3 : p3.Y - dimSpacing / 3,
                });

            }
            else
            {

                // Vertical case: the same seven lines as above with X and Y swapped, so the
                // dimension line stands at p3.X.
                lineExt = p1.X > p3.X ? -0.2 * dimSpacing : 0.2 * dimSpacing;
                
             figs.Add(new Line()
                {
                    X1 = p1.X + lineExt,
                    Y1 = p1.Y,
                    X2 = p3.X > p1.X ? p3.X + dimSpacing / 3 : p3.X - dimSpacing / 3,
                    Y2 = p1.Y
                });

                figs.Add(new Line()
                {
                    X1 = p3.X,
                    Y1 = p1.Y,
                    X2 = p3.X > p1.X ? p3.X + 0.125 * dimSpacing : p3.X - 0.125 * dimSpacing,
                    Y2 = p3.Y > p1.Y ? p1.Y + 0.5 * dimSpacing : p1.Y - 0.5 * dimSpacing
                });

                figs.Add(new Line()
                {
                    X1 = p3.X,
                    Y1 = p1.Y,
                    X2 = p3.X > p1.X ? p3.X - 0.125 * dimSpacing : p3.X + 0.125 * dimSpacing,
                    Y2 = p3.Y > p1.Y ? p1.Y + 0.5 * dimSpacing : p1.Y - 0.5 * dimSpacing
                });
                figs.Add(new Line()
                {
                    X1 = p3.X,
                    Y1 = p1.Y,
                    X2 = p3.X,
                    Y2 = p2.Y
                });
                figs.Add(new Line()
                {
                    X1 = p3.X,
                    Y1 = p2.Y,
                    X2 = p3.X > p2.X ? p3.X + 0.125 * dimSpacing : p3.X - 0.125 * dimSpacing,
                    Y2 = p3.Y > p2.Y ? p2.Y + 0.5 * dimSpacing : p2.Y - 0.5 * dimSpacing
                });

                figs.Add(new Line()
                {
                    X1 = p3.X,
                    Y1 = p2.Y,
                    X2 = p3.X > p2.X ? p3.X - 0.125 * dimSpacing : p3.X + 0.125 * dimSpacing,
                    Y2 = p3.Y > p2.Y ? p2.Y + 0.5 * dimSpacing : p2.Y - 0.5 * dimSpacing
                });

                lineExt = p2.X > p3.X ? -0.2 * dimSpacing : 0.2 * dimSpacing;

                figs.Add(new Line()
                {
                    X1 = p2.X + lineExt,
                    Y1 = p2.Y,
                    X2 = p3.X > p2.X ? p3.X + dimSpacing / 3 : p3.X - dimSpacing / 3,
                    Y2 = p2.Y
                });
            }

            //Dimension Text
            if (orientation == Orientation.Horizontal)
            {
                txt = new TextBlock();
                // The label shows the measured length, converted by IN_FT and formatted by
                // FeetToString in the given units.
                txt.Text = EyeshotUltilies.FeetToString(lineLength.IN_FT(),  units,  true);
                txt.FontSize = dimSpacing;
                txt.VerticalAlignment = VerticalAlignment.Center;
                txt.TextAlignment = TextAlignment.Center;
                // Mirrors the text vertically.
                txt.LayoutTransform = new ScaleTransform(1, -1);
                txt.FontFamily = new FontFamily("Arial");
                // Left is the smaller X and the width is twice the distance to p3.X, so the label
                // centres on p3.X; for X values 0 and 100 with p3.X 50 the width is 100 and the
                // centre is 50.
                double width = 2 * DoubleExtensionMethods.Abs(p3.X - DoubleExtensionMethods.Min(p1.X, p2.X));
                // Text wider than that span widens the block, and the label is then no longer
                // centred on p3.X.
                txt.Width = DoubleExtensionMethods.Max(width, StringWidth(txt.Text, "Arial", dimSpacing));
                Canvas.SetLeft(txt, DoubleExtensionMethods.Min(p1.X, p2.X));
                // With a positive fontSize the Min gives 0, so the label's top is exactly p3.Y.
                Canvas.SetTop(txt, p3.Y + 1.2 * DoubleExtensionMethods.Min(fontSize, 0));
            }
            else
            {
                txt = new TextBlock();
                txt.Text = EyeshotUltilies.FeetToString(lineLength.IN_FT(), units, true);
                txt.FontSize = dimSpacing;
                txt.VerticalAlignment = VerticalAlignment.Center;
                txt.TextAlignment = TextAlignment.Center;

                TransformGroup g = new TransformGroup();
                // The matrix takes (1,0) to (0,1) and (0,1) to (-1,0), and the mirror in X then
                // gives (0,1) and (1,0), so the two transforms together swap X and Y.
                g.Children.Add(new MatrixTransform(0, 1, -1, 0, 0, 0));
                g.Children.Add(new ScaleTransform(-1, 1));
                txt.LayoutTransform = g;

                txt.FontFamily = new FontFamily("Arial");
                sw = StringWidth(txt.Text, "Arial", dimSpacing);
                 // Because of that swap, the block's Width lays out along Y; as above, twice the
                 // distance from the smaller Y to p3.Y centres the label on p3.Y.
                 double height = 2 * DoubleExtensionMethods.Abs(p3.Y - DoubleExtensionMethods.Min(p1.Y, p2.Y));
                 txt.Width = DoubleExtensionMethods.Max(height, sw);
                // With a positive fontSize the label's left edge sits 1.2 font sizes before p3.X.
                Canvas.SetLeft(txt, p3.X - 1.2 * DoubleExtensionMethods.Max(fontSize, 0));
                Canvas.SetTop(txt, DoubleExtensionMethods.Min(p1.Y, p2.Y));
            }

            figs.Add(txt);

            return figs;
        }

        /// <summary>
        /// Calculates the width of string text with a font and size.
        /// </summary>
        public static double StringWidth(string text, string font, double size)
        {
            // Measures at the given size using the current culture, left-to-right flow and the
            // named typeface; the brush only satisfies the constructor.
            FormattedText testString = new FormattedText(
                                                  text,
                                                  System.Globalization.CultureInfo.CurrentCulture,
                                                  FlowDirection.LeftToRight,
                                                  new Typeface(font),
                                                  size,
                                                  Brushes.Black);
            return testString.Width;
        }

        /// <summary>
        /// Stacks a triangle of width by height, a row of rollers and a ground line with four
        /// slanted hatches, and shifts all of it so nothing starts left of zero.
        /// </summary>
        public static Canvas Support(double height, double width, double rollerSize, int numRollers, double groundWidth, double hatchSize)
        {
            Canvas canvas   = new Canvas();
            double lineThick = 0.5,
                   top       = 0,
                   left      = 0,
                   spacing;

            //Draw Outline.
            Polygon poly    = new Polygon();
            poly.Points.Add(new Point(0, height));
            poly.Points.Add(new Point(width / 2, 0));
            poly.Points.Add(new Point(width, height));
            // Repeating the first point makes the closing edge an explicit segment.
            poly.Points.Add(poly.Points[0]);
            Brush brush     = Brushes.Black;
            poly.Stroke     = brush;
            poly.StrokeThickness = lineThick;
            canvas.Children.Add(poly);

            //Draw rollers.
            top += height;
            // A single roller is centred under the triangle.
            if (numRollers == 1)
            {
                spacing = 0;
                left = width / 2 - rollerSize / 2;
            }
            else
            {
                // Rollers spread from left 0 to width - rollerSize; for width 40, rollerSize 8 and
                // 3 rollers the spacing is 16 and the lefts are 0, 16 and 32.
                spacing = (width - rollerSize) / (numRollers - 1);
            }
            for (int r = 0; r < numRollers; r++)
            {
                Ellipse roller = new Ellipse();
                roller.Width = rollerSize;
                roller.Height = rollerSize;
                roller.Stroke = brush;
                roller.StrokeThickness = lineThick;
                Canvas.SetTop(roller, top);
                Canvas.SetLeft(roller, left);
                canvas.Children.Add(roller);
                left += spacing;
            }
            // The ground sits directly under the triangle when no rollers are drawn.
            if (rollerSize > 0 && numRollers > 0)
                top += rollerSize;

            //Draw ground hatching.
            left = (width - groundWidth) / 2;
            // Despite its name, this line is drawn itself as the ground line, centred under the
            // triangle.
            Line lineProto = new Line();
            lineProto.Stroke = brush;
            lineProto.StrokeThickness = lineThick;
            int lines = 4;
            // The last hatch top lands hatchSize in from the left end, so its lower end meets the
            // end of the ground; for groundWidth 60 and hatchSize 6 the spacing is 18.
            spacing = (groundWidth - hatchSize) / (lines - 1);
            double bot = top + hatchSize;

            lineProto.X1 = left;
            lineProto.Y1 = top;
            lineProto.X2 = left + groundWidth;
            lineProto.Y2 = top;
            canvas.Children.Add(lineProto);

            left = lineProto.X2;

            // Hatches start at the right end of the ground and step left, each running down and to
            // the left by hatchSize.
            for (int l = 0; l < lines; l++)
            {
                Line hatch = new Line();
                hatch.X1 = left;
                hatch.Y1 = top;
                hatch.X2 = left - hatchSize;
                hatch.Y2 = bot;
                hatch.Stroke = brush;
                hatch.StrokeThickness = lineThick;
                canvas.Children.Add(hatch);
                left -= spacing;
            }

            canvas.Width = Math.Max(width, groundWidth);
            canvas.Height = bot;

            // When the ground is wider than the triangle, the ground's left is negative, e.g.
            // width 40 and groundWidth 60 give -10; shifting everything by 10 brings it to 0.
            foreach (UIElement element in canvas.Children)
            {
                double origLeft = Canvas.GetLeft(element);
                // Lines have no Canvas.Left set and read back NaN, so they count as 0 before
                // shifting.
                if (Double.IsNaN(origLeft))
                    origLeft = 0;
                Canvas.SetLeft(element, origLeft + Math.Max((groundWidth - width) / 2, 0));
            }

            return canvas;
        }

        /// <summary>
        /// Returns a dashed brush.
        /// </summary>
        /// <param name="dashSize">Size of the dash in world units.</param>
        /// <param name="dashBrush">Color of the dash.</param>
        /// <returns>A dashed brush.</returns>
        internal static Brush DashedBrush(double dashSize, Brush dashBrush)
        {
            // Each tile is dashSize square in absolute units, and the 100 by 100 drawing below is
            // scaled into it.
            DrawingBrush dashBrushDemo = new DrawingBrush { Viewport = new Rect(0, 0, dashSize, dashSize), ViewportUnits = BrushMappingMode.Absolute, TileMode = TileMode.Tile };
            GeometryGroup geometryDemo = new GeometryGroup();
            // dashBrush fills the top-left and bottom-right quarters of the tile and gray fills
            // the other two, so colours alternate every half tile along both axes.
            geometryDemo.Children.Add(new RectangleGeometry(new Rect(0, 0, 50, 50)));
            geometryDemo.Children.Add(new RectangleGeometry(new Rect(50, 50, 50, 50)));
            GeometryDrawing whiteSquare = new GeometryDrawing { Brush = dashBrush, Geometry = geometryDemo };
            GeometryGroup greyGeometry = new GeometryGroup();
            greyGeometry.Children.Add(new RectangleGeometry(new Rect(0, 50, 50, 50)));
            greyGeometry.Children.Add(new RectangleGeometry(new Rect(50, 0, 50, 50)));
            GeometryDrawing greySquare = new GeometryDrawing { Brush = Brushes.Gray, Geometry = greyGeometry };
            DrawingGroup checkerBoardDrawingGroup = new DrawingGroup();
            checkerBoardDrawingGroup.Children.Add(greySquare);
            checkerBoardDrawingGroup.Children.Add(whiteSquare);
            dashBrushDemo.Drawing = checkerBoardDrawingGroup;
            return dashBrushDemo;

        }
    }
}
