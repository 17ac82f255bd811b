/*
 * Builds the WPF elements of a linear dimension and returns them in one list: two extension lines,
 * a dimension line with a two-stroke arrowhead at each end, and a length label whose Canvas
 * position is set here. p1 and p2 are the measured points. p3 places the dimension line (its Y
 * when horizontal, its X when vertical) and the label's centre. The magnitude of fontSize scales
 * every offset, and its sign picks which side of the line the label sits on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Utilities.ExtensionMethods;
using Renledex.Utilities.Enums;

namespace Renledex.Utilities.Global_Utils
{
    public class Drawing
    {
        public static List<object> Dimension(Point p1, Point p2, Point p3, Orientation orientation, double fontSize, Units units)
        {
            var results = new List<object>();

            // Only the magnitude of fontSize is used here; the label placement further down reads
            // its sign.
            var height = fontSize.Abs();

            // Only the axis of the orientation counts: horizontally, points (0, 0) and (100, 40)
            // measure 100.
            var length = orientation == Orientation.Horizontal ?
                (p1.X - p2.X).Abs() :
                (p1.Y - p2.Y).Abs();
            // Ends that coincide exactly on that axis give an empty list, with no lines and no
            // label.
            if (length == 0)
                return results;

            switch (orientation)
            {
                case Orientation.Horizontal:

                    // Each extension line starts 0.2 × height away from its point, toward p3, and
                    // ends height/3 past the dimension line.
                    var p1Y = p1.Y > p3.Y ? -0.2*height : 0.2*height;
                    var p2Y = p2.Y > p3.Y ? -0.2*height : 0.2*height;

                    results.Add(new Line
                    {
                        X1 = p1.X,
                        Y1 = p1.Y + p1Y,
                        X2 = p1.X,
                        Y2 = p3.Y > p1.Y ? p3.Y + height/3 : p3.Y - height/3,
                    });

                    // Arrowhead strokes at p1 have their tip on the dimension line, and their
                    // tails reach height/2 along it toward p3.X and height/8 to either side. With
                    // p3 between the points, the arrows point outward.
                    results.Add(new Line
                    {
                        X1 = p1.X,
                        Y1 = p3.Y,
                        X2 = p3.X > p1.X ? p1.X + height/2 : p1.X - height/2,
                        Y2 = p3.Y > p1.Y ? p3.Y + height/8 : p3.Y - height/8
                    });
                    results.Add(new Line
                    {
                        X1 = p1.X,
                        Y1 = p3.Y,
                        X2 = p3.X > p1.X ? p1.X + height/2 : p1.X - height/2,
                        Y2 = p3.Y > p1.Y ? p3.Y - height/8 : p3.Y + height/8
                    });
                    // The dimension line itself, from p1.X to p2.X at p3.Y.
                    results.Add(new Line
                    {
                        X1 = p1.X,
                        Y1 = p3.Y,
                        X2 = p2.X,
                        Y2 = p3.Y
                    });
                    results.Add(new Line
                    {
                        X1 = p2.X,
                        Y1 = p3.Y,
                        X2 = p3.X > p2.X ? p2.X + height/2 : p2.X - height/2,
                        Y2 = p3.Y > p2.Y ? p3.Y + height/8 : p3.Y - height/8
                    });

                    results.Add(new Line
                    {
                        X1 = p2.X,
                        Y1 = p3.Y,
                        X2 = p3.X > p2.X ? p2.X + height/2 : p2.X - height/2,
                        Y2 = p3.Y > p2.Y ? p3.Y - height/8 : p3.Y + height/8
                    });

                    results.Add(new Line
                    {
                        X1 = p2.X,
                        Y1 = p2.Y + p2Y,
                        X2 = p2.X,
                        Y2 = p3.Y > p2.Y ? p3.Y + height/3 : p3.Y - height/3
                    });
                    break;

                // The same seven lines turned a quarter turn: the extension lines are horizontal
                // and the dimension line runs along p3.X.
                case Orientation.Vertical:

                    var p1X = p1.X > p3.X ? -0.2*height : 0.2*height;
                    var p2X = p2.X > p3.X ? -0.2*height : 0.2*height;

                    results.Add(new Line
                    {
                        X1 = p1.X + p1X,
                        Y1 = p1.Y,
                        X2 = p3.X > p1.X ? p3.X + height/3 : p3.X - height/3,
                        Y2 = p1.Y
                    });

                    results.Add(new Line
                    {
                        X1 = p3.X,
                        Y1 = p1.Y,
                        X2 = p3.X > p1.X ? p3.X + height/8 : p3.X - height/8,
                        Y2 = p3.Y > p1.Y ? p1.Y + height/2 : p1.Y - height/2,
                    });
                    results.Add(new Line
                    {
                        X1 = p3.X,
                        Y1 = p1.Y,
                        X2 = p3.X > p1.X ? p3.X - height/8 : p3.X + height/8,
                        Y2 = p3.Y > p1.Y ? p1.Y + height/2 : p1.Y - height/2
                    });

                    results.Add(new Line
                    {
                        X1 = p3.X,
                        Y1 = p1.Y,
                        X2 = p3.X,
                        Y2 = p2.Y
                    });

                    results.Add(new Line
                    {
                        X1 = p3.X,
                        Y1 = p2.Y,
                        X2 = p3.X > p2.X ? p3.X + height/8 : p3.X - height/8,
                        Y2 = p3.Y > p2.Y ? p2.Y + height/2 : p2.Y - height/2
                    });

                    results.Add(new Line
                    {
                        X1 = p3.X,
                        Y1 = p2.Y,
                        X2 = p3.X > p2.X ? p3.X - height/8 : p3.X + height/8,
                        Y2 = p3.Y > p2.Y ? p2.Y + height/2 : p2.Y - height/2
                    });

                    results.Add(new Line
                    {
                        X1 = p2.X + p2X,
                        Y1 = p2.Y,
                        X2 = p3.X > p2.X ? p3.X + height/3 : p3.X - height/3,
                        Y2 = p2.Y
                    });
                    break;
            }

            // The label shows the measured length after IN_FT and FeetToString, using the given
            // units.
            var tb = new TextBlock
            {
                FontSize = height,
                Text = EyeshotUltilies.FeetToString(length.IN_FT(), units, true),
                TextAlignment = TextAlignment.Center,
                FontFamily = new FontFamily("Arial"),
                VerticalAlignment = VerticalAlignment.Center
            };
            var textWidth = StringWidth(tb.Text, "Arial", height);
            switch (orientation)
            {
                case Orientation.Horizontal:
                    tb.LayoutTransform = new ScaleTransform(1, -1);
                    // The width is twice the distance from p3 to the smaller end, and never less
                    // than the text width. For example, p1.X 0, p2.X 100 and p3.X 50 give width
                    // 100 from left 0, which centres the label at 50.
                    tb.Width = (2*(p3.X - p1.X.Min(p2.X)).Abs()).Max(textWidth);
                    Canvas.SetLeft(tb, p1.X.Min(p2.X));
                    // With a positive fontSize the top is p3.Y. A negative one, such as −10, moves
                    // it to p3.Y − 12, on the other side of the line.
                    Canvas.SetTop(tb, p3.Y + 1.2* fontSize.Min(0));
                    results.Add(tb);
                    break;

                case Orientation.Vertical:

                    tb.Width = (2*(p3.Y - p1.Y.Min(p2.Y)).Abs()).Max(textWidth);
                    // A positive fontSize of 10 puts the left edge at p3.X − 12, and a negative
                    // one puts it at p3.X, so the sign again picks the side.
                    Canvas.SetLeft(tb, p3.X - 1.2* fontSize.Max(0));
                    Canvas.SetTop(tb, p1.Y.Min(p2.Y));

                    // A horizontal mirror is followed by the matrix, which maps (x, y) to (−y, x),
                    // a quarter turn. As a layout transform, it makes the width set above run
                    // along the vertical span.
                    var scale = new TransformGroup();
                    scale.Children.Add(new ScaleTransform(-1, 1));
                    scale.Children.Add(new MatrixTransform(0,1,-1,0,0,0));
                    tb.LayoutTransform = scale;

                    results.Add(tb);
                    break;
            }
            return results;
        }

        /// <summary>
        /// Returns the width of the text laid out on one line in the named font family at the given
        /// size, using the current culture.
        /// </summary>
        public static double StringWidth(string text, string font, double size)
        {
            var tf = new FormattedText
            (
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(font),
                size,
                Brushes.Black
            );
            return tf.Width;
        }
    }
}
