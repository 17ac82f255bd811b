/*
 * Builds the WPF shapes for a member drawing: dashed section marker lines with labels, arrows with
 * a triangular head, bar dimension spans, and the positions and lengths of distributed load
 * arrows. Section markers are first sorted by location and given label rectangles, so labels that
 * would overlap are stacked downward. Dimension and load helpers turn model values into canvas
 * units. Positions from GetDistributedLoadArrowLocations feed either overload of
 * GetDistributedLoadArrowLengths, which maps each canvas position back to panel height to read the
 * load.
 */
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.LinAlg;
using Renledex.Core.Math;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Line = System.Windows.Shapes.Line;
using Polygon = System.Windows.Shapes.Polygon;
using Rect = System.Windows.Rect;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// Returns only the draggable markers built from additionalSections; critical markers are
        /// added to memberCanvas but not returned. additionalSections must be non-null, while
        /// criticalSections may be null. A section that appears twice across both lists makes
        /// Dictionary.Add throw.
        /// </summary>
        private static List<DraggableControl> DrawSectionLines(Canvas memberCanvas, ObservableCollection<Core.Members.OutputSection> criticalSections, ObservableCollection<Core.Members.OutputSection> additionalSections)
        {
            var sections = new List<Core.Members.OutputSection>();
            if (criticalSections != null)
                sections.AddRange(criticalSections);
            sections.AddRange(additionalSections);
            // Sorting by Location lets the overlap pass below compare each label only with the
            // labels to its left.
            sections = sections.OrderBy(w => w.Location).ToList();

            // The value is false for critical sections and true for additional ones; a true value
            // later selects the draggable branch.
            Dictionary<Core.Members.OutputSection, bool> criticalSectionDictionary = new Dictionary<Core.Members.OutputSection, bool>();
            if (criticalSections != null)
            {
                foreach (var item in criticalSections)
                {
                    criticalSectionDictionary.Add(item, false);
                }
            }
            foreach (var item in additionalSections)
            {
                criticalSectionDictionary.Add(item, true);
            }
            Dictionary<Core.Members.OutputSection, TextBlock> labelDictionary = new Dictionary<Core.Members.OutputSection, TextBlock>();
            foreach (var item in sections)
            {
                var label = new TextBlock() { Text = item.Label };
                // Green when Pass is true, red when false, black otherwise.
                if(item.Pass==true)
                    label.Foreground = Brushes.Green;
                else if (item.Pass==false)
                    label.Foreground = Brushes.Red;
                else 
                    label.Foreground = Brushes.Black;
                labelDictionary.Add(item, label);
            }


            Dictionary<Core.Members.OutputSection, Rect> boundsDictionary = new Dictionary<Core.Members.OutputSection, Rect>();
            foreach (var item in sections)
            {
                // Location is used as a fraction of the canvas width; 0.25 on a 400 wide canvas
                // puts the marker at x = 100.
                double location = memberCanvas.Width * item.Location;
                var label = labelDictionary[item];
                // Measuring fills in DesiredSize, which gives the label rectangle its width and
                // height.
                label.Measure(new Size(memberCanvas.Width, memberCanvas.Height));
                var bounds = new Rect(location, 2, label.DesiredSize.Width, label.DesiredSize.Height);
                boundsDictionary.Add(item, bounds);
            }

            // Each label is checked against every earlier label in order and moved to the bottom
            // of any it intersects. Rect is a struct, so the moved copy has to be written back
            // into the dictionary.
            for (int i = 1; i < sections.Count; i++)
            {
                var currentBound = boundsDictionary[sections[i]];
                for (int j = 0; j < i; j++)
                {
                    var testBounds = boundsDictionary[sections[j]];
                    if (testBounds.IntersectsWith(currentBound))
                        currentBound.Y = testBounds.Bottom;
                    boundsDictionary[sections[i]] = currentBound;
                }
            }
            List<DraggableControl> draggables = new List<DraggableControl>();
            foreach (var item in sections)
            {
                // Each marker is a 2 wide canvas, the full canvas height tall, holding the label
                // and a dashed line in the label's colour.
                Canvas canvas = new Canvas();
                Rect bounds = boundsDictionary[item];
                TextBlock label = labelDictionary[item];
                // The Z-index and white background keep the label readable where the dashed line
                // passes behind it.
                Panel.SetZIndex(label, 1);
                label.Background = Brushes.White;
                label.Margin = new Thickness(1, 0, 0, 0);
                canvas.Children.Add(label);
                Line line = new Line();
                line.Stroke = label.Foreground;
                line.StrokeDashArray = new DoubleCollection(new double[] { 3, 3 });
                line.Y2 = memberCanvas.Height;
                canvas.Children.Add(line);
                canvas.Height = memberCanvas.Height;
                canvas.Width = 2;
                canvas.Background = Brushes.Transparent;

                Canvas.SetLeft(line, canvas.Width/2);
                Canvas.SetTop(label, bounds.Y);
                Canvas.SetLeft(label,canvas.Width/2);
                if(!criticalSectionDictionary[item])
                {
                    // Shifting left by the canvas width puts the wrapper's left edge at bounds.X -
                    // 2, so the line, at local x = 1, sits at bounds.X - 1.
                    Canvas.SetLeft(canvas, bounds.X - canvas.Width);//Snap Left
                    memberCanvas.Children.Add(canvas);
                }
                else
                {
                    var draggable = new DraggableControl();
                    draggable.Content = canvas;
                    draggable.Width = canvas.Width;
                    draggable.Height = canvas.Height;
                    // With a default StrokeThickness of 1, width 400 and X = 100 give XMin = -99
                    // and XMax = 400 - 99 - 1 = 300.
                    draggable.XMin = -bounds.X + canvas.Width/2;
                    draggable.XMax = memberCanvas.Width + draggable.XMin - line.StrokeThickness ;
                    Canvas.SetLeft(draggable, bounds.X - canvas.Width + line.StrokeThickness / 2);//Snap Left
                    memberCanvas.Children.Add(draggable);
                    draggable.DragMode =  DraggableControl.DragModes.Horizontal;
                    canvas.Cursor = Cursors.Hand;
                    // The section is stored in Tag so code handling the drag can tell which
                    // section the control stands for.
                    draggable.Tag = item;
                    draggables.Add(draggable);
                }
            }
            return draggables;
        }

        /// <summary>
        /// The three lists are parallel and must have the same length. When a point lies within v
        /// of the next one, entry i is removed from every list, so the later of the two points is
        /// kept.
        /// </summary>
        private static void FilterDimensions(ref List<Point2D> dimPoints, ref List<double> textWidths, ref List<string> dims, double v = 1e-8)
        {
            for (int i = 0; i < dimPoints.Count - 1; i++)
            {
                double dist = dimPoints[i].DistanceTo(dimPoints[i + 1]);
                if (dist < v)
                {
                    dimPoints.RemoveAt(i);
                    textWidths.RemoveAt(i);
                    dims.RemoveAt(i);
                    // Stepping back re-examines index i, which now pairs the next surviving point
                    // with its neighbour.
                    i--;
                }
            }
        }
        /// <summary>
        /// v is both the head length and the base width. The triangle's tip is at head, and a 0.5
        /// thick black shaft runs from tail to the centre of the triangle's base, whatever the fill
        /// colour.
        /// </summary>
        private static List<System.Windows.Shapes.Shape> GetArrow(Point head, Point tail, double v, Brush fill)
        {
            Point2D head2D = new Point2D(head.X, head.Y);
            Point2D tail2D = new Point2D(tail.X, tail.Y);
          
            List<System.Windows.Shapes.Shape> lineCollection = new List<Shape>();
            Vector2D vector = tail2D - head2D;
            vector.Normalize();
            double baseWidth = v;
            // Each corner lies v along the axis and v/2 to the side. For v = 10 that gives a side
            // of about 11.18 at an angle of atan(0.5), about 26.57 degrees.
            double sideLength = Math.Sqrt(v * v + baseWidth / 2 * baseWidth / 2);
            Vector2D shaftEnd = (Vector2D)head2D + v * vector;
            double theta = Math.Atan(baseWidth / 2 / v);

            vector.Rotate(theta);
            Vector2D firstCorner = (Vector2D)head2D + sideLength * vector;
            // Rotating by -2θ after +θ leaves the vector at -θ, which mirrors the first corner
            // across the axis.
            vector.Rotate(-2 * theta);
            Vector2D secondCorner = (Vector2D)head2D + sideLength * vector;

            Polygon triangle = new Polygon() ;
            triangle.Points.Add(new Point(firstCorner.X, firstCorner.Y));
            triangle.Points.Add(new Point(((Vector2D)head2D).X, ((Vector2D)head2D).Y));
            triangle.Points.Add(new Point(secondCorner.X, secondCorner.Y));
            // Repeating the first corner closes the outline.
            triangle.Points.Add(new Point(firstCorner.X, firstCorner.Y));
            triangle.Fill = fill;
            triangle.Stroke = fill;
            triangle.StrokeThickness = 0;
            lineCollection.Add(triangle);

            Line line = new Line();
            line.X1 = ((Vector2D)tail2D).X;
            line.X2 = shaftEnd.X;
            line.Y1 = ((Vector2D)tail2D).Y;
            line.Y2 = shaftEnd.Y;
            line.Stroke = System.Windows.Media.Brushes.Black;
            line.StrokeThickness = .5;
            lineCollection.Add(line);
            return lineCollection;
        }
        /// <summary>
        /// Positions and spacing are divided by 12 before use. Five bars at spacing 12 with the
        /// first at 6 give start 0.5, end 4.5 and the label "4 @ ... O.C.", counting spaces rather
        /// than bars.
        /// </summary>
        private static List<BarDimensionObject> GetBarDimensions(ObservableCollection<Core.Reinforcement.MildRebarReinforcement> mildGridReinforcement)
        {
            string spacing;
            List<BarDimensionObject> barDimensionObjects = new List<BarDimensionObject>();
            foreach (var rebar in mildGridReinforcement)
            {
                BarDimensionObject barDimension = new BarDimensionObject { start = rebar.LocOfFirstBar / 12 };
                barDimension.end = barDimension.start + (rebar.NoOfBars - 1) * rebar.Spacing / 12;
                barDimension.depth = rebar.Depth;
                spacing = EyeshotUltilies.FeetToString(rebar.Spacing / 12, Utilities.Enums.Units.USCustomary, true);
                if (rebar.NoOfBars > 2)
                {
                    barDimension.label = string.Format("{0} @ {1} O.C.", rebar.NoOfBars - 1, spacing);
                    barDimension.area = rebar.CustomBarArea;
                    barDimension.size = rebar.BarSize;
                    AddUniqueBarDimensionObject(ref barDimensionObjects, barDimension);
                }
                else if (rebar.NoOfBars == 2)
                {
                    BarDimensionObject barDimensionFirst = new BarDimensionObject();
                    barDimensionFirst.size = rebar.BarSize;
                    barDimensionFirst.area = rebar.CustomBarArea;
                    barDimensionFirst.start = rebar.LocOfFirstBar / 12;
                    barDimensionFirst.end = rebar.LocOfFirstBar / 12;
                    barDimensionFirst.depth = rebar.Depth;
                    barDimensionFirst.label = string.Empty;
                    BarDimensionObject barDimensionSecond = new BarDimensionObject();
                    barDimensionSecond.size = rebar.BarSize;
                    barDimensionSecond.area = rebar.CustomBarArea;
                    barDimensionSecond.start = rebar.LocOfFirstBar / 12 + (rebar.NoOfBars - 1) * rebar.Spacing / 12;
                    barDimensionSecond.end = rebar.LocOfFirstBar / 12 + (rebar.NoOfBars - 1) * rebar.Spacing / 12;
                    barDimensionSecond.depth = rebar.Depth;
                    barDimensionSecond.label = string.Empty;
                    AddUniqueBarDimensionObject(ref barDimensionObjects, barDimensionFirst);
                    AddUniqueBarDimensionObject(ref barDimensionObjects, barDimensionSecond);
                }
            }
            return barDimensionObjects;
        }
        /// <summary>
        /// Lengths are proportional to the absolute load, so maxLoad maps to maxLoadLength. For
        /// example, with a length of 50 for a load of 20, a load of 8 draws at 20.
        /// </summary>
        private static List<double> GetDistributedLoadArrowLengths(double maxLoadLength, double maxLoad, List<double> arrowLocations, WindLoadEntity item, double availableHeight, double panelHeight, bool pressure)
        {
            List<double> arrowLengthList = new List<double>();
            foreach (var location in arrowLocations)
            {
                double loadMag;
                if (pressure)
                    loadMag = item.GetMagnitudePressure(location / availableHeight * panelHeight, panelHeight);
                else
                    loadMag = item.GetMagnitudeSuction(location / availableHeight * panelHeight, panelHeight);
                double arrowSize = maxLoadLength / maxLoad * loadMag.Abs();
                arrowLengthList.Add(arrowSize);
            }
            return arrowLengthList;
        }
        private static List<double> GetDistributedLoadArrowLengths(double maxLoadLength, double minLoadLength, double maxLoad, double minLoad, List<double> arrowLocations, WindLoadEntity item, double availableHeight, double panelHeight, bool pressure)
        {
            List<double> arrowLengthList = new List<double>();
            foreach (var location in arrowLocations)
            {
                double loadMag;
                if (pressure)
                    loadMag = item.GetMagnitudePressure(location / availableHeight * panelHeight, panelHeight);
                else
                    loadMag = item.GetMagnitudeSuction(location / availableHeight * panelHeight, panelHeight);
                // Linear interpolation between the two limits: lengths 10 to 50 over loads 5 to 25
                // give a load of 15 a length of 40 / 20 * 10 + 10 = 30.
                double arrowSize = (maxLoadLength - minLoadLength) / (maxLoad - minLoad) * (loadMag.Abs() - minLoad) + minLoadLength;
                // When the limits are equal, the division above does not throw for doubles, and
                // this line replaces its result with maxLoadLength.
                if (maxLoad == minLoad)
                    arrowSize = maxLoadLength;
                arrowLengthList.Add(arrowSize);
            }
            return arrowLengthList;
        }

        private static List<double> GetDistributedLoadArrowLocations(WindLoadEntity item, double loadSpacing, double cvsHeight, double panelHeight)
        {
            double d;
            // n is the number of evenly spaced points that span the canvas with a step no larger
            // than loadSpacing. A height of 100 with spacing 30 gives n = 4 and a step of about
            // 33.33.
            double n = Math.Floor(cvsHeight / loadSpacing + 1);
            double step = cvsHeight / (n - 1);
            List<double> arrowLocations = new List<double>();
            // EndLocation is measured back from panelHeight; if the load's start is at or past
            // that point, the span is empty and no arrows are placed.
            if (item.StartLocation >= panelHeight - item.EndLocation)
                return arrowLocations;
            arrowLocations.Add(item.StartLocation / panelHeight * cvsHeight);
            // Only grid points strictly inside the span are added, between the exact start and end
            // arrows. With panel height 10, start 2, end 3 and canvas height 100, the result is
            // 20, 33.33, 66.67 and 70.
            for (d = 0; d < (panelHeight - item.EndLocation) / panelHeight * cvsHeight; d += step)
            {
                if (d > item.StartLocation / panelHeight * cvsHeight)
                    arrowLocations.Add(d);
            }
            arrowLocations.Add((panelHeight - item.EndLocation) / panelHeight * cvsHeight);

            return arrowLocations;
        }


    }
}
