/*
 * Models an embedded plate carrying a grid of studs, adding a stud pattern, a stud definition,
 * supplementary steel and a count of rows in tension to the dimensions and covers of
 * EmbeddedPlate. Changes inside the Stud and StudPattern objects are re-raised as dotted property
 * names ("Studs.X", "Pattern.X"), so listeners on the plate see them. The whole plate can be
 * written to a file and read back with BinaryFormatter, and OpenFile calls EstablishNotifyParents
 * on the restored object before returning it. Two drawing methods clear a WPF canvas and redraw
 * it: DrawPlate shows the plate inside its four covers, and DrawStudPattern shows the studs inside
 * the plate, each with dimension lines from CanvasDrawing. Both convert model lengths through a
 * CanvasMapper, using MapY as an offset from the canvas bottom and ActualHeight minus MapY as a
 * top-down y for dimension points.
 */
using Renledex.Analysis;
using Renledex.Core.Geometry;
using Renledex.Utilities;

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Runtime.Serialization.Formatters.Binary;
using Line = System.Windows.Shapes.Line;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// BinaryFormatter needs Serializable on every type it writes, so this mark is what lets
    /// SaveFile and OpenFile handle the plate together with its Stud and StudPattern.
    /// </summary>
    [Serializable]
    public class EmbeddedStudPlate : EmbeddedPlate
    {
        /// <summary>
        /// One Stud object for the plate; DrawStudPattern uses its Diameter for every circle it
        /// draws.
        /// </summary>
        private Stud studs;
        private StudPattern pattern;
        private double supplementarySteel;
        /// <summary>
        /// Defaults to one row; the setter stores it already capped at Pattern.NumRows.
        /// </summary>
        private double rowsInTension = 1; 

        /// <summary>
        /// Assigns through the properties rather than the fields, so the change handlers are passed
        /// to SetField from the start.
        /// </summary>
        public EmbeddedStudPlate() : base()
        {
            Studs = new Stud();
            Pattern = new StudPattern();
        }

        /// <summary>
        /// The getter reads Pattern.NumRows, so this attribute ties the property to that dotted
        /// name, which pattern_PropertyChanged raises.
        /// </summary>
        [DependsOn("Pattern.NumRows")]
        public double RowsInTension
        {
            // Capped on both read and write: with NumRows 4, setting 3 stores 3; if the pattern
            // drops to 2 rows the getter yields 2, and it yields 3 again once the pattern grows
            // back to 4.
            get { return rowsInTension.Min( Pattern.NumRows ); }
            set { this.SetField(ref rowsInTension, value.Min(Pattern.NumRows)); }
        }

        public double LengthStudCover
        {
            // Half the plate length left over after the pattern height, i.e. the edge distance on
            // each side when the pattern is centred; Length 12 and TotalHeight 8 give 2. It goes
            // negative when the pattern is taller than the plate.
            get { return (Length - Pattern.TotalHeight()) / 2.0; }
        }

        public double WidthStudCover
        {
            // Same as LengthStudCover across the width; Width 10 and TotalWidth 6 give 2.
            get { return (Width - Pattern.TotalWidth()) / 2.0; }
        }

        public Stud Studs
        {
            get { return studs; }
            set { this.SetField(ref studs, value, studs_PropertyChanged); }
        }

        private void studs_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Prefixes the child's property name, so a Diameter change on the stud is reported as
            // "Studs.Diameter".
            NotifyPropertyChanged(String.Format("Studs.{0}", e.PropertyName));
        }

        public StudPattern Pattern
        {
            get { return pattern; }
            set { this.SetField(ref pattern, value, pattern_PropertyChanged); }
        }

        private void pattern_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // This is how "Pattern.NumRows" reaches listeners, the name RowsInTension depends on.
            NotifyPropertyChanged(String.Format("Pattern.{0}", e.PropertyName));
        }

        public double SupplementarySteel
        {
            get { return supplementarySteel; }
            set { this.SetField(ref supplementarySteel, value); }
        }

        public double StudToEdgeOfPlate()
        {
            // The same values as WidthStudCover and LengthStudCover; the smaller is returned.
            // Width 10 with pattern width 6 gives 2, Length 12 with pattern height 6 gives 3, so
            // the result is 2.
            double widthCover = (this.Width - Pattern.TotalWidth()) / 2.0;
            double lengthCover = (this.Length - Pattern.TotalHeight()) / 2.0;

            return widthCover.Min(lengthCover);
        }

        public StudPattern EffectiveStudPattern(double spacing)
        {
            // Returns the plate's own Pattern object, not a new one.
            return Pattern;
        }

        public void SaveFile(String path)
        {
            // FileMode.Create truncates an existing file. The stream is opened before the try, so
            // a bad path or access error propagates to the caller instead of showing the message
            // box.
            FileStream fileStream = new FileStream(path, FileMode.Create);
            BinaryFormatter formatter = new BinaryFormatter();

            try
            {
                // Writes this plate and every serializable object it references.
                formatter.Serialize(fileStream, this);
            }
            catch (Exception e)
            {
                // The error is shown to the user and not rethrown, so the caller returns normally
                // either way.
                MessageBox.Show("Failed to serialize. Reason: " + e.Message);
            }
            finally
            {
                // Runs on success and failure alike, releasing the file.
                fileStream.Close();
            }
        }

        public static EmbeddedStudPlate OpenFile(String path)
        {
            EmbeddedStudPlate plate;
            // Opened outside the try, like SaveFile, so errors opening the file propagate without
            // a message box.
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // BinaryFormatter consults its Binder to resolve each stored type name to a type
                // while reading.
                formatter.Binder = new ProjectFileBinder();
                // If the file holds some other root type, the cast throws InvalidCastException,
                // which the catch below reports.
                plate = (EmbeddedStudPlate)formatter.Deserialize(fileStream);
            }
            catch (Exception e)
            {
                MessageBox.Show("Failed to deserialize. Reason: " + e.Message);
                // Rethrowing keeps the original stack trace and means control never reaches the
                // code below with plate unassigned.
                throw;
            }
            finally
            {
                fileStream.Close();
            }

            // Reached only after a successful read and once the stream is closed; the restored
            // object gets this call before any caller sees it.
            plate.EstablishNotifyParents();

            return plate;
        }

        public void DrawPlate(ref Canvas printCanvas, Double fontSize, string xAxis, string yAxis)
        {
            // Canvas-unit gap between a dimension line and its label; twice this value is also
            // handed to the mapper and to DrawAxes.
            double dimSpace = 15;
            printCanvas.Children.Clear();

            // Model extent including both covers, with an infinite cover drawn as 6; Width 10,
            // LeftCover 2 and an infinite RightCover give 10 + 2 + 6 = 18.
            Double xL = Width + (LeftCover == Double.PositiveInfinity ? 6 : LeftCover) + (RightCover == Double.PositiveInfinity ? 6 : RightCover);
            Double yL = Length + (TopCover == Double.PositiveInfinity ? 6 : TopCover) + (BottomCover == Double.PositiveInfinity ? 6 : BottomCover);
            // Maps the model box xL by yL onto the canvas; every later coordinate goes through
            // this mapper.
            CanvasMapper mapper = new CanvasMapper(xL, yL, 2 * dimSpace, dimSpace, printCanvas);

            /* Draw X Axis */
            Line line = new Line();
            // X1 defaults to 0, so the line spans the full scaled width; an infinite cover is
            // drawn blue and dashed, a finite one solid black.
            line.X2 = xL * mapper.Scale;
            line.StrokeThickness = 1;
            if (BottomCover == Double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }

            // SetBottom takes an offset from the canvas bottom, which is the form MapY yields.
            Canvas.SetLeft(line, mapper.MapX(0));
            Canvas.SetBottom(line, mapper.MapY(0));
            printCanvas.Children.Add(line);

            /* Draw Right Y Axis */
            line = new Line();
            line.Y2 = yL * mapper.Scale;
            line.StrokeThickness = 1;
            if (RightCover == Double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }

            // Same vertical span as the left edge, but placed at x = xL.
            Canvas.SetLeft(line, mapper.MapX(xL));
            Canvas.SetBottom(line, mapper.MapY(0));
            printCanvas.Children.Add(line);

            /* Draw Upper X Axis */
            line = new Line();
            // Runs from xL back to 0, the same span as the bottom line, placed at height yL.
            line.X1 = xL * mapper.Scale;
            Canvas.SetLeft(line, mapper.MapX(0));
            Canvas.SetBottom(line, mapper.MapY(yL));
            line.StrokeThickness = 1;
            if (TopCover == Double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(line);

            /* Draw Left Y Axis */
            line = new Line();
            // Y1 holds the length and Y2 stays 0, covering the same span as the right edge.
            line.Y1 = yL * mapper.Scale;
            Canvas.SetLeft(line, mapper.MapX(0));
            Canvas.SetBottom(line, mapper.MapY(0));
            line.StrokeThickness = 1;
            if (LeftCover == Double.PositiveInfinity)
            {
                line.Stroke = Brushes.Blue;
                line.StrokeDashArray = new DoubleCollection() { 4, 2, 6, 4 };
            }
            else
            {
                line.Stroke = Brushes.Black;
            }
            printCanvas.Children.Add(line);

            /* Draw the plate */

            Rectangle rect = new Rectangle();
            // The plate outline, scaled from model Width and Length.
            rect.Width = mapper.Scale * Width;
            rect.Height = mapper.Scale * Length;
            rect.StrokeThickness = 1;
            rect.Stroke = Brushes.Black;
            // ZIndex 1 keeps the outline above the boundary lines, which keep the default 0.
            Panel.SetZIndex(rect, 1);

            // Uses the same substitute of 6 as xL and yL, so the plate sits exactly inside the
            // drawn boundary.
            Canvas.SetLeft(rect, mapper.MapX(LeftCover == double.PositiveInfinity ? 6 : LeftCover));
            Canvas.SetBottom(rect, mapper.MapY(BottomCover == double.PositiveInfinity ? 6 : BottomCover));
            printCanvas.Children.Add(rect);

            // A cover is dimensioned only when it is finite; an infinite side gets no dimension.
            if (LeftCover != Double.PositiveInfinity)
            {
                // ActualHeight minus MapY turns the bottom-based offset into a top-down y for the
                // dimension points; the third point places the label dimSpace below the line, at
                // mid-span.
                foreach (UIElement element in CanvasDrawing.DimensionX(new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0)),
                    new Point2D(mapper.MapX(0 + (LeftCover == double.PositiveInfinity ? 6 : LeftCover)), printCanvas.ActualHeight - mapper.MapY(0)),
                    new Point2D(mapper.MapX(0 + (LeftCover == double.PositiveInfinity ? 6 : LeftCover) / 2.0), printCanvas.ActualHeight - mapper.MapY(0) + dimSpace),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // The plate width is always dimensioned, from the left cover to the left cover plus
            // Width; LeftCover 2 and Width 10 give 2 to 12, labelled at 7.
            foreach (UIElement element in CanvasDrawing.DimensionX(new Point2D(mapper.MapX(0 + (LeftCover == double.PositiveInfinity ? 6 : LeftCover)), printCanvas.ActualHeight - mapper.MapY(0)),
                                                 new Point2D(mapper.MapX(0 + Width + (LeftCover == double.PositiveInfinity ? 6 : LeftCover)), printCanvas.ActualHeight - mapper.MapY(0)),
                                                 new Point2D(mapper.MapX(0 + Width / 2.0 + (LeftCover == double.PositiveInfinity ? 6 : LeftCover)), printCanvas.ActualHeight - mapper.MapY(0) + dimSpace),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
            {
                printCanvas.Children.Add(element);
            }

            if (RightCover != Double.PositiveInfinity)
            {
                // Starts at the plate's right edge and spans the right cover.
                foreach (UIElement element in CanvasDrawing.DimensionX(new Point2D(mapper.MapX(0 + Width + (LeftCover == double.PositiveInfinity ? 6 : LeftCover)), printCanvas.ActualHeight - mapper.MapY(0)),
                    new Point2D(mapper.MapX(0 + Width + (LeftCover == double.PositiveInfinity ? 6 : LeftCover) + (RightCover == double.PositiveInfinity ? 6 : RightCover)), printCanvas.ActualHeight - mapper.MapY(0)),
                    new Point2D(mapper.MapX(0 + Width + (LeftCover == double.PositiveInfinity ? 6 : LeftCover) + (RightCover == double.PositiveInfinity ? 6 : RightCover) / 2.0), printCanvas.ActualHeight - mapper.MapY(0) + dimSpace),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            if (BottomCover != Double.PositiveInfinity)
            {
                // Vertical dimensions run up the left boundary, with labels dimSpace to the left
                // of x = 0.
                foreach (UIElement element in CanvasDrawing.DimensionY(new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0)),
                    new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0 + BottomCover)),
                    new Point2D(mapper.MapX(0) - dimSpace, printCanvas.ActualHeight - mapper.MapY(0 + BottomCover / 2.0)),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // The plate length, starting above the bottom cover (6 when that cover is infinite).
            foreach (UIElement element in CanvasDrawing.DimensionY(new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0 + (BottomCover == double.PositiveInfinity ? 6 : BottomCover))),
                    new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0 + (BottomCover == double.PositiveInfinity ? 6 : BottomCover) + Length)),
                    new Point2D(mapper.MapX(0) - dimSpace, printCanvas.ActualHeight - mapper.MapY(0 + (BottomCover == double.PositiveInfinity ? 6 : BottomCover) + Length / 2.0)),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
            {
                printCanvas.Children.Add(element);
            }

            if (TopCover != Double.PositiveInfinity)
            {
                // Stacked above the plate length, so it starts at bottom cover plus Length.
                foreach (UIElement element in CanvasDrawing.DimensionY(new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0 + (BottomCover == double.PositiveInfinity ? 6 : BottomCover) + Length)),
                    new Point2D(mapper.MapX(0), printCanvas.ActualHeight - mapper.MapY(0 + (BottomCover == double.PositiveInfinity ? 6 : BottomCover) + Length + TopCover)),
                    new Point2D(mapper.MapX(0) - dimSpace, printCanvas.ActualHeight - mapper.MapY(0 + (BottomCover == double.PositiveInfinity ? 6 : BottomCover) + Length + TopCover / 2.0)),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // Draws the axes named by xAxis and yAxis over the finished drawing.
            CanvasDrawing.DrawAxes(ref printCanvas, 2 * dimSpace, 2 * dimSpace, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);
        }

        public void DrawStudPattern(ref Canvas printCanvas, Double fontSize, string xAxis, string yAxis, HorizontalAlignment horzAlign = HorizontalAlignment.Center, VerticalAlignment vertAlign = VerticalAlignment.Top)
        {
            // Starts from an empty canvas; anything previously drawn, including DrawPlate output,
            // is removed.
            printCanvas.Children.Clear();

            Double patternWidth = Pattern.TotalWidth();
            Double patternLength = Pattern.TotalHeight();

            // The drawing must fit whichever is larger, the plate or the pattern.
            Double maxX = Width.Max(patternWidth);
            Double maxY = Length.Max(patternLength);

            // Pattern size minus plate size, so it is negative when the pattern fits inside the
            // plate and is not halved, unlike WidthStudCover; Width 10 and pattern width 6 give
            // -4.
            Double widthCover = (patternWidth - Width);
            Double lengthCover = (patternLength - Length);

            // Shifts the plate right or up only when the pattern is larger than the plate;
            // otherwise 0.
            Double widthEmbedCover = widthCover.Max(0);
            Double lengthEmbedCover = lengthCover.Max(0);

            Double dimSpace = 15;
            // The alignment arguments go only to the mapper, which decides where the drawing sits
            // on the canvas.
            CanvasMapper mapper = new CanvasMapper(maxX, maxY, 2 * dimSpace, dimSpace, printCanvas, horzAlign, vertAlign);

            Rectangle rect = new Rectangle();
            rect.Width = mapper.Scale * Width;
            rect.Height = mapper.Scale * Length;
            rect.StrokeThickness = 1;
            rect.Stroke = Brushes.Black;
            Panel.SetZIndex(rect, 1);

            // The plate's lower-left corner sits at the embed offsets.
            Canvas.SetLeft(rect, mapper.MapX(widthEmbedCover));
            Canvas.SetBottom(rect, mapper.MapY(lengthEmbedCover));
            printCanvas.Children.Add(rect);

            // One circle per stud location reported by the pattern.
            foreach (Point2D location in Pattern.GetLocations())
            {
                Ellipse ellipse = new Ellipse();
                ellipse.Width = Studs.Diameter * mapper.Scale;
                ellipse.Height = Studs.Diameter * mapper.Scale;
                ellipse.StrokeThickness = 1;
                ellipse.Stroke = Brushes.Black;
                Panel.SetZIndex(ellipse, 2);
                // Canvas.SetLeft and SetBottom place the circle's corner, so half the diameter is
                // subtracted; minus widthCover/2 shifts the pattern by half the spare width. With
                // Width 10 and pattern width 6 that shift is +2.
                Canvas.SetLeft(ellipse, mapper.MapX(location.X - (widthCover + Studs.Diameter) / 2.0));
                Canvas.SetBottom(ellipse, mapper.MapY(0 - (lengthCover + Studs.Diameter) / 2.0 + location.Y));
                printCanvas.Children.Add(ellipse);
            }

            // An edge dimension is drawn only when the pattern width differs from the plate width;
            // in the 10 and 6 example it runs from 0 to 2, labelled at 1.
            if (widthCover != 0)
            {
                foreach (UIElement element in CanvasDrawing.DimensionX(new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                    new Point2D(mapper.MapX(widthEmbedCover - widthCover / 2.0), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                    new Point2D(mapper.MapX(widthEmbedCover - widthCover / 4.0), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover) + dimSpace),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // Running total of column spaces; spacings 3 and 3 give segments 0 to 3 and 3 to 6
            // before the offset is added.
            Double spaceEnd = 0;
            foreach (StudPattern.GridSpace space in Pattern.ColSpacing)
            {
                spaceEnd += space.Space;

                Double spaceStart = spaceEnd - space.Space;

                // Each segment is offset by widthEmbedCover minus widthCover/2, which is 2 in the
                // example, so the segments land at 2 to 5 and 5 to 8.
                foreach (UIElement element in CanvasDrawing.DimensionX(new Point2D(mapper.MapX(widthEmbedCover - widthCover / 2.0 + spaceStart), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                    new Point2D(mapper.MapX(widthEmbedCover - widthCover / 2.0 + spaceEnd), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                    new Point2D(mapper.MapX(widthEmbedCover - widthCover / 2.0 + (spaceStart + spaceEnd) / 2.0), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover) + dimSpace),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    // ZIndex 3 keeps the spacing dimensions above the plate outline and the stud
                    // circles.
                    Panel.SetZIndex(element, 3);
                    printCanvas.Children.Add(element);
                }
            }

            if (widthCover != 0)
            {
                // The right edge distance, from 8 to 10 in the 10 and 6 example, labelled at 9.
                foreach (UIElement element in CanvasDrawing.DimensionX(new Point2D(mapper.MapX(widthEmbedCover + widthCover / 2.0 + Width), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                                                     new Point2D(mapper.MapX(widthEmbedCover + Width), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                                                     new Point2D(mapper.MapX(widthEmbedCover + Width + widthCover / 4.0), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover) + dimSpace),
                                                fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // Mirrors the left edge dimension along the height, on the plate's left side.
            if (lengthCover != 0)
            {
                foreach (UIElement element in CanvasDrawing.DimensionY(new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover)),
                    new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover - lengthCover / 2.0)),
                    new Point2D(mapper.MapX(widthEmbedCover) - dimSpace, printCanvas.ActualHeight - mapper.MapY(0 - lengthCover / 4.0)),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // Reset so the row totals start at the bottom, independent of the column loop.
            spaceEnd = 0;
            foreach (StudPattern.GridSpace space in Pattern.RowSpacing)
            {
                spaceEnd += space.Space;
                Double spaceStart = spaceEnd - space.Space;
                // Same offset scheme as the columns, using lengthCover and lengthEmbedCover.
                foreach (UIElement element in CanvasDrawing.DimensionY(new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover - lengthCover / 2.0 + spaceStart)),
                    new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover - lengthCover / 2.0 + spaceEnd)),
                    new Point2D(mapper.MapX(widthEmbedCover) - dimSpace, printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover - lengthCover / 2.0 + (spaceEnd + spaceStart) / 2.0)),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    Panel.SetZIndex(element, 3);
                    printCanvas.Children.Add(element);
                }
            }

            if (lengthCover != 0)
            {
                // The top edge distance; Length 12 and pattern height 8 give lengthCover -4, so it
                // spans 12 down to 10, labelled at 11.
                foreach (UIElement element in CanvasDrawing.DimensionY(new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover + Length)),
                    new Point2D(mapper.MapX(widthEmbedCover), printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover + Length + lengthCover / 2.0)),
                    new Point2D(mapper.MapX(widthEmbedCover) - dimSpace, printCanvas.ActualHeight - mapper.MapY(lengthEmbedCover + Length + lengthCover / 4.0)),
                                            fontSize, Renledex.Utilities.Enums.Units.USCustomary, mapper.Scale))
                {
                    printCanvas.Children.Add(element);
                }
            }

            // Axes are drawn last, with the same arguments as in DrawPlate.
            CanvasDrawing.DrawAxes(ref printCanvas, 2 * dimSpace, 2 * dimSpace, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);
        }
    }
}
