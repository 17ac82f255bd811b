/*
 * Stores a weld group's X, Y and Z demand components with the factored capacities found for each
 * axis and for their resultant, and draws the weld's load pattern on a WPF canvas along either
 * plate direction. RunCapacityAnalysis gets the weld line segments from the connection's
 * WeldLoading, then calls CalculateCapacity once per unit axis and once with the current demand
 * vector, multiplying each nominal sum by the resistance factor. XDemand, YDemand and ZDemand must
 * therefore be set before RunCapacityAnalysis, or the resultant capacity comes out as zero. The
 * two drawing methods share one layout: plate line, stud lines from the stud cover plus the
 * pattern spacings, load arrows scaled to the largest load, then dimension strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.Connection;
using Renledex.Core.Geometry;
using Renledex.Core.Force;
using Renledex.Core.Reinforcement;
using Renledex.Core.Voids;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using GridSpace = Renledex.Core.Connection.StudPattern.GridSpace;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;



namespace Renledex.Analysis.Connection.Analysis
{
    [Serializable]
    public class Weld_ACI : StaticEntity
    {
        #region Member Variables

        /// <summary>
        /// Demands start at zero, so ResultantDemand is zero until a caller sets at least one
        /// component.
        /// </summary>
        private double xDemand = 0;
        private double yDemand = 0;
        private double zDemand = 0;
        /// <summary>
        /// Capacities start at positive infinity and keep that value until RunCapacityAnalysis
        /// overwrites them with factored values.
        /// </summary>
        private double xCapacity = double.PositiveInfinity;
        private double yCapacity = double.PositiveInfinity;
        private double zCapacity = double.PositiveInfinity;
        private double resultantCapacity = double.PositiveInfinity;

        #endregion

        #region Constructors

        public Weld_ACI()
        {
           
        }

        #endregion
        #region Public Properties

        public double XCapacity
        {
            get { return xCapacity; }
            set
            {
                SetField(ref xCapacity, value, "XCapacity");
            }
        }

        public double YCapacity
        {
            get { return yCapacity; }
            set
            {
                SetField(ref yCapacity, value, "YCapacity");
            }
        }

        public double ZCapacity
        {
            get { return zCapacity; }
            set
            {
                SetField(ref zCapacity, value, "ZCapacity");
            }
        }

        public double ResultantCapacity
        {
            get { return resultantCapacity; }
            set
            {
                SetField(ref resultantCapacity, value, "ResultantCapacity");
            }
        }


        public double XDemand
        {
            get { return xDemand; }
            set
            {
                SetField(ref xDemand, value, "XDemand");
            }
        }

        public double YDemand
        {
            get { return yDemand; }
            set
            {
                SetField(ref yDemand, value, "YDemand");
            }
        }

        public double ZDemand
        {
            get { return zDemand; }
            set
            {
                SetField(ref zDemand, value, "ZDemand");
            }
        }

        /// <summary>
        /// Euclidean length of the three demand components; for example X = 3, Y = 4, Z = 0 gives
        /// sqrt(9 + 16 + 0) = 5. The DependsOn attribute names the three properties this read-only
        /// value is built from.
        /// </summary>
        [DependsOn("XDemand", "YDemand", "ZDemand")]
        public double ResultantDemand
        {
            get { return (XDemand.Power(2) + YDemand.Power(2) + ZDemand.Power(2)).Sqrt(); }      
        }

        #endregion


        /// <summary>
        /// Clears the canvas and draws the plate along its Length as a horizontal line, with stud
        /// lines and weld loads as arrows. The resultant from WeldLoading is used as a force per
        /// unit weld length. It is multiplied by segment length for point loads, labelled k, and
        /// used directly for distributed loads, labelled klf. Positions along the drawing come from
        /// weld-segment Y values plus TopCover.
        /// </summary>
        public void DrawLoadingBendingX(ref Canvas printCanvas, WeldedConnection weld, double fontSize, double demand, string xAxis, string yAxis)
        {
            List<LineSegment2D> weldLines;
            double resultant;

            // WeldLoading is called before the canvas is cleared, so its segments and resultant
            // are ready for every later step.
            weld.WeldLoading(demand, out weldLines, out resultant);
            printCanvas.Children.Clear();
            
            //Draw the plate
            double width = printCanvas.ActualWidth - 20;
            double length = width / 4;
            Line line = new Line();
            line.X2 = width;
            line.StrokeThickness = 1;
            line.Stroke = Brushes.Black;
            Canvas.SetLeft(line, 10);
            Canvas.SetTop(line, printCanvas.ActualHeight / 2);
            printCanvas.Children.Add(line);

            EmbeddedStudPlate plate = weld.LargePlate;
            double totalLine = plate.LengthStudCover;
            // lineLocation is the stud position as a fraction of plate Length, mapped to screen x
            // as 10 + width * fraction. For example, Length 20 and LengthStudCover 4 give 0.2, so
            // x = 10 + 80 = 90.
            double lineLocation = totalLine / plate.Length;
            //Shear stud
            line = new Line();
            line.Y2 = length;
            line.StrokeThickness = 1;
            line.Stroke = Brushes.Black;
            Canvas.SetLeft(line, 10 + width * lineLocation);
            Canvas.SetTop(line, printCanvas.ActualHeight / 2);
            printCanvas.Children.Add(line);
            //pattern
            line = new Line();
            line.X2 = length / 5;
            line.StrokeThickness = 1;
            line.Stroke = Brushes.Black;
            Canvas.SetLeft(line, 10 + width * lineLocation - length / 10);
            Canvas.SetTop(line, printCanvas.ActualHeight / 2 + length);
            printCanvas.Children.Add(line);
            // Each row spacing adds to the running total, so stud i is drawn at the cover plus the
            // sum of the first i spacings.
            foreach (GridSpace space in weld.LargePlate.Pattern.RowSpacing)
            {
                totalLine += space.Space;
                lineLocation = totalLine / plate.Length;
                //Shear stud
                line = new Line();
                line.Y2 = length;
                line.StrokeThickness = 1;
                line.Stroke = Brushes.Black;
                Canvas.SetLeft(line, 10 + width * lineLocation);
                Canvas.SetTop(line, printCanvas.ActualHeight / 2);
                printCanvas.Children.Add(line);
                //pattern
                line = new Line();
                line.X2 = length / 5;
                line.StrokeThickness = 1;
                line.Stroke = Brushes.Black;
                Canvas.SetLeft(line, 10 + width * lineLocation-length/10);
                Canvas.SetTop(line, printCanvas.ActualHeight / 2 + length);
                printCanvas.Children.Add(line);
            }
            //Axes
            CanvasDrawing.DrawAxes(ref printCanvas, 20, 20, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);

            // With no resultant there are no loads to draw, so the method ends here.
            if(resultant == 0) { return; }

            //Draw point loads
            List<PointLoad> pointLoads = new List<PointLoad>();
            List<DistributedLoad> distributedLoads = new List<DistributedLoad>();
            // maxLoad starts at negative infinity so the first absolute force replaces it. Arrow
            // heights are later scaled by |Fz| / maxLoad.
            double maxLoad = double.NegativeInfinity;
            foreach (LineSegment2D segment in weldLines)
            {
                // A segment with constant Y covers a single position along the plate length, so it
                // becomes a concentrated load of segment length times resultant.
                if (segment.Start.Y == segment.End.Y)
                {
                    //Point Load
                    PointLoad load = new PointLoad();
                    load.Fz = segment.Length() * resultant;
                    // TopCover is added to put the load in the same coordinate as LengthStudCover
                    // and plate.Length, which the screen mapping uses.
                    load.Location.X = segment.Start.Y + weld.TopCover;
                    maxLoad = maxLoad.Max(load.Fz.Abs());
                    //Combine point loads
                    bool add = true;
                    // Loads at exactly the same position are summed into the existing entry. For
                    // example, two 3-long segments at the same Y with resultant 1.5 give 4.5 each
                    // and are combined into 9.0.
                    foreach (PointLoad point in pointLoads)
                    {
                        if (point != null && point.Location.X == load.Location.X)
                        {
                            point.Fz += load.Fz;
                            add = false;
                        }
                    }
                    if (add) { pointLoads.Add(load); }
                }
                else
                {
                    //Distributed Load
                    PointLoad startLoad = new PointLoad();
                    startLoad.Fz = resultant;
                    startLoad.Location.X = segment.Start.Y + weld.TopCover;
                    maxLoad = maxLoad.Max(startLoad.Fz.Abs());
                    PointLoad endLoad = new PointLoad();
                    endLoad.Fz = resultant;
                    endLoad.Location.X = segment.End.Y + weld.TopCover;
                    maxLoad = maxLoad.Max(endLoad.Fz.Abs());
                    DistributedLoad distributed = new DistributedLoad();
                    distributed.StartLoad = startLoad;
                    distributed.EndLoad = endLoad;
                    //Combine distributed loads
                    bool add = true;
                    // A match needs equal start and equal end positions in the same order.
                    // Matching entries have both end intensities added.
                    foreach (DistributedLoad load in distributedLoads)
                    {
                        if (load != null && load.StartLoad.Location.X == distributed.StartLoad.Location.X && load.EndLoad.Location.X == distributed.EndLoad.Location.X)
                        {
                            load.StartLoad.Fz += distributed.StartLoad.Fz;
                            load.EndLoad.Fz += distributed.EndLoad.Fz;
                            add = false;
                        }
                    }
                    if (add) { distributedLoads.Add(distributed); }
                }
            }
            //Draw Point Loads
            List<double> keyLocations;
            double conversion;
            double testDemand;
            foreach (PointLoad point in pointLoads)
            {
                // A zero force is set to 1 before scaling, so that load still gets a visible
                // arrow. This also changes the stored value and its label.
                if(point.Fz == 0) { point.Fz = 1; }
                Polygon polygon = new Polygon();
                PointCollection points = new PointCollection();
                // The arrow runs from 6 units above the plate line (p0) to the tip p3 at the
                // scaled height, with a head 4 wide and 6 tall. For example, Fz 4.5, maxLoad 9 and
                // length 100 put the tip at -50 and the head base at -44.
                Point p0 = new Point(0, -6);
                Point p1 = new Point(0, -length * (point.Fz / maxLoad).Abs() + 6);
                Point p2 = new Point(2, -length * (point.Fz / maxLoad).Abs() + 6);
                Point p3 = new Point(0, -length * (point.Fz / maxLoad).Abs());
                Point p4 = new Point(-2, -length * (point.Fz / maxLoad).Abs() + 6);
                Point p5 = new Point(0, -length * (point.Fz / maxLoad).Abs() + 6);
                points.Add(p0);
                points.Add(p1);
                points.Add(p2);
                points.Add(p3);
                points.Add(p4);
                points.Add(p5);
                polygon.Points = points;
                polygon.Fill = Brushes.Black;
                polygon.Stroke = Brushes.Black;
                polygon.StrokeThickness = 1;
                // The arrow's x uses the same location-to-screen mapping as the stud lines, and
                // its y origin is the plate line.
                Canvas.SetLeft(polygon, 10 + width * (point.Location.X) / plate.Length);
                Canvas.SetTop(polygon, printCanvas.ActualHeight / 2);
                
                // The label box is 50 wide and shifted left by 25 to centre it on the arrow. It
                // sits 17 units above the tip.
                Border border = new Border();
                border.Height = 20;
                border.Width = 50;
                
                Canvas.SetLeft(border, 10 + width * (point.Location.X) / plate.Length - 25);
                Canvas.SetTop(border, printCanvas.ActualHeight / 2 - length * (point.Fz / maxLoad).Abs() - 17);
                TextBlock tb = new TextBlock();
                tb.Text = point.Fz.Abs().ToString("0.0##") + " (k)";
                tb.Background = Brushes.White;
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;     
                tb.Height = fontSize;
                tb.FontSize = fontSize;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                border.Child = tb;
                printCanvas.Children.Add(polygon);
                printCanvas.Children.Add(border);
                //Draw Dim line X
                keyLocations = new List<double>();
                // conversion is screen units per plate unit, passed to DimensionX along with the
                // screen points.
                conversion = width / plate.Length;
                testDemand = plate.LengthStudCover;
                keyLocations.Add(0);
                keyLocations.Add(plate.Length);
                if(!keyLocations.Contains(testDemand)) { keyLocations.Add(testDemand); }
                foreach (GridSpace space in plate.Pattern.RowSpacing)
                {
                    testDemand += space.Space;
                    if (! keyLocations.Contains(testDemand))
                    {
                        keyLocations.Add(testDemand);
                    }
                }
                foreach (PointLoad load in pointLoads)
                {
                    if(!keyLocations.Contains(load.Location.X)) { keyLocations.Add(load.Location.X); }
                }
                keyLocations.Sort();
                for (int i = 0; i < keyLocations.Count - 1; i++)
                {
                    // The dimension line is drawn at the stud tick level, mid-height plus length,
                    // and its text sits lower at mid-height plus 1.5 length.
                    List<UIElement> elements = CanvasDrawing.DimensionX(new Point2D(10 + width / plate.Length * keyLocations[i], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Length * keyLocations[i + 1], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Length * (keyLocations[i] + keyLocations[i + 1]) / 2, printCanvas.ActualHeight / 2 + 1.5 * length), fontSize, Units.USCustomary, conversion);
                    foreach (UIElement elem in elements)
                    {
                        printCanvas.Children.Add(elem);
                    }
                }
            }
            //Draw Distributed Loads
            foreach (DistributedLoad dist in distributedLoads)
            {
                // Five arrows are spread evenly over the span at fractions 0, 0.25, 0.5, 0.75 and
                // 1. count / 4.0 is used because integer count / 4 would give 0 for the first
                // four.
                for (int count = 0; count < 5; count++)
                {
                    // This check only changes the value on the first pass. Later passes see the
                    // replaced value.
                    if(dist.StartLoad.Fz == 0) { dist.StartLoad.Fz = 1; }
                    Polygon polygon = new Polygon();
                    PointCollection points = new PointCollection();
                    Point p0 = new Point(0, -6);
                    Point p1 = new Point(0, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    Point p2 = new Point(2, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    Point p3 = new Point(0, -length * (dist.StartLoad.Fz / maxLoad).Abs());
                    Point p4 = new Point(-2, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    Point p5 = new Point(0, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    points.Add(p0);
                    points.Add(p1);
                    points.Add(p2);
                    points.Add(p3);
                    points.Add(p4);
                    points.Add(p5);
                    polygon.Points = points;
                    polygon.Fill = Brushes.Black;
                    polygon.Stroke = Brushes.Black;
                    polygon.StrokeThickness = 1;
                    
                    Canvas.SetLeft(polygon, 10 + width * (dist.StartLoad.Location.X + count / 4.0 * (dist.EndLoad.Location.X - dist.StartLoad.Location.X)) / plate.Length);
                    Canvas.SetTop(polygon, printCanvas.ActualHeight / 2);
                    printCanvas.Children.Add(polygon);
                }
                // The line joins the arrow tips. It starts at the smaller end position and uses
                // the absolute span as its length, so a segment drawn end-to-start still gives a
                // rightward line.
                line = new Line();
                line.Stroke = Brushes.Black;
                Canvas.SetLeft(line, 10 + width * (dist.StartLoad.Location.X.Min(dist.EndLoad.Location.X)) / plate.Length);
                line.X2 = width * (dist.StartLoad.Location.X - dist.EndLoad.Location.X).Abs() / plate.Length;
                line.StrokeThickness = 1;
                
                // The top is set from StartLoad only. Both ends get the same resultant and the
                // same merged additions, so the start intensity stands for the whole span.
                Canvas.SetTop(line, printCanvas.ActualHeight / 2 - length * (dist.StartLoad.Fz / maxLoad).Abs());
                printCanvas.Children.Add(line);

                // The label box is as wide as the loaded span, so the centred text lands at the
                // middle of the distributed load.
                Border border = new Border();
                border.Height = 20;
                border.Width = width * (dist.StartLoad.Location.X - dist.EndLoad.Location.X).Abs() / plate.Length;
                
                Canvas.SetLeft(border, 10 + width * (dist.StartLoad.Location.X.Min(dist.EndLoad.Location.X)) / plate.Length);
                Canvas.SetTop(border, printCanvas.ActualHeight / 2 - length * (dist.StartLoad.Fz / maxLoad).Abs() - 17);
                TextBlock tb = new TextBlock();
                tb.Text = dist.StartLoad.Fz.Abs().ToString("0.0##") + " (klf)";
                tb.Background = Brushes.White;
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tb.Height = fontSize;
                tb.FontSize = fontSize;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                border.Child = tb;
                printCanvas.Children.Add(border);
                //Draw Dim line x
                keyLocations = new List<double>();
                conversion = width / plate.Length;
                testDemand = plate.LengthStudCover;
                keyLocations.Add(0);
                keyLocations.Add(plate.Length);
                if (!keyLocations.Contains(testDemand)) { keyLocations.Add(testDemand); }
                foreach (GridSpace space in plate.Pattern.RowSpacing)
                {
                    testDemand += space.Space;
                    if (!keyLocations.Contains(testDemand))
                    {
                        keyLocations.Add(testDemand);
                    }
                }
                foreach (DistributedLoad dLoad in distributedLoads)
                {
                    if (!keyLocations.Contains(dLoad.StartLoad.Location.X)) { keyLocations.Add(dLoad.StartLoad.Location.X); }
                    if (!keyLocations.Contains(dLoad.EndLoad.Location.X)) { keyLocations.Add(dLoad.EndLoad.Location.X); }
                }
                keyLocations.Sort();
                for (int i = 0; i < keyLocations.Count - 1; i++)
                {
                    List<UIElement> elements = CanvasDrawing.DimensionX(new Point2D(10 + width / plate.Length * keyLocations[i], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Length * keyLocations[i + 1], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Length * (keyLocations[i] + keyLocations[i + 1]) / 2, printCanvas.ActualHeight / 2 + 1.5 * length), fontSize, Units.USCustomary, conversion);
                    foreach (UIElement elem in elements)
                    {
                        printCanvas.Children.Add(elem);
                    }
                }                
            }
        }

        /// <summary>
        /// Same drawing as DrawLoadingBendingX, but across plate Width. It uses WidthStudCover and
        /// column spacings for the studs, and weld-segment X values plus LeftCover for load
        /// positions.
        /// </summary>
        public void DrawLoadingBendingY(ref Canvas printCanvas, WeldedConnection weld, double fontSize, double demand, string xAxis, string yAxis)
        {
            List<LineSegment2D> weldLines;
            double resultant;

            weld.WeldLoading(demand, out weldLines, out resultant);
            printCanvas.Children.Clear();

            //Draw the plate
            double width = printCanvas.ActualWidth - 20;
            double length = width / 4;
            Line line = new Line();
            line.X2 = width;
            line.StrokeThickness = 1;
            line.Stroke = Brushes.Black;
            Canvas.SetLeft(line, 10);
            Canvas.SetTop(line, printCanvas.ActualHeight / 2);
            printCanvas.Children.Add(line);

            EmbeddedStudPlate plate = weld.LargePlate;
            // The stud fraction is taken over plate Width. For example, Width 12 and
            // WidthStudCover 3 give 0.25, so x = 10 + width / 4.
            double totalLine = plate.WidthStudCover;
            double lineLocation = totalLine / plate.Width;
            //Shear stud
            line = new Line();
            line.Y2 = length;
            line.StrokeThickness = 1;
            line.Stroke = Brushes.Black;
            Canvas.SetLeft(line, 10 + width * lineLocation);
            Canvas.SetTop(line, printCanvas.ActualHeight / 2);
            printCanvas.Children.Add(line);
            //pattern
            line = new Line();
            line.X2 = length / 5;
            line.StrokeThickness = 1;
            line.Stroke = Brushes.Black;
            Canvas.SetLeft(line, 10 + width * lineLocation - length / 10);
            Canvas.SetTop(line, printCanvas.ActualHeight / 2 + length);
            printCanvas.Children.Add(line);
            // Column spacings build up the stud positions across the width, just as row spacings
            // do along the length.
            foreach (GridSpace space in weld.LargePlate.Pattern.ColSpacing)
            {
                totalLine += space.Space;
                lineLocation = totalLine / plate.Width;
                //Shear stud
                line = new Line();
                line.Y2 = length;
                line.StrokeThickness = 1;
                line.Stroke = Brushes.Black;
                Canvas.SetLeft(line, 10 + width * lineLocation);
                Canvas.SetTop(line, printCanvas.ActualHeight / 2);
                printCanvas.Children.Add(line);
                //pattern
                line = new Line();
                line.X2 = length / 5;
                line.StrokeThickness = 1;
                line.Stroke = Brushes.Black;
                Canvas.SetLeft(line, 10 + width * lineLocation - length / 10);
                Canvas.SetTop(line, printCanvas.ActualHeight / 2 + length);
                printCanvas.Children.Add(line);
            }

            //Axes
            CanvasDrawing.DrawAxes(ref printCanvas, 20, 20, 0, printCanvas.ActualHeight, fontSize, 6, xAxis, yAxis);

            if (resultant == 0) { return; }

            //Draw point loads
            List<PointLoad> pointLoads = new List<PointLoad>();
            List<DistributedLoad> distributedLoads = new List<DistributedLoad>();
            double maxLoad = double.NegativeInfinity;
            foreach (LineSegment2D segment in weldLines)
            {
                // A segment with constant X covers one position across the width, so it becomes a
                // point load. A segment that varies in X becomes a distributed load.
                if (segment.Start.X == segment.End.X)
                {
                    //Point Load
                    PointLoad load = new PointLoad();
                    load.Fz = segment.Length() * resultant;
                    // LeftCover puts the segment's X in the same coordinate as WidthStudCover and
                    // plate.Width.
                    load.Location.X = segment.Start.X + weld.LeftCover;
                    maxLoad = maxLoad.Max(load.Fz.Abs());
                    //Combine point loads
                    bool add = true;
                    foreach (PointLoad point in pointLoads)
                    {
                        if (point != null && point.Location.X == load.Location.X)
                        {
                            point.Fz += load.Fz;
                            add = false;
                        }
                    }
                    if (add) { pointLoads.Add(load); }
                }
                else
                {
                    //Distributed Load
                    PointLoad startLoad = new PointLoad();
                    startLoad.Fz = resultant;
                    startLoad.Location.X = segment.Start.X + weld.LeftCover;
                    maxLoad = maxLoad.Max(startLoad.Fz.Abs());
                    PointLoad endLoad = new PointLoad();
                    endLoad.Fz = resultant;
                    endLoad.Location.X = segment.End.X + weld.LeftCover;
                    maxLoad = maxLoad.Max(endLoad.Fz.Abs());
                    DistributedLoad distributed = new DistributedLoad();
                    distributed.StartLoad = startLoad;
                    distributed.EndLoad = endLoad;
                    //Combine distributed loads
                    bool add = true;
                    foreach (DistributedLoad load in distributedLoads)
                    {
                        if (load != null && load.StartLoad.Location.X == distributed.StartLoad.Location.X && load.EndLoad.Location.X == distributed.EndLoad.Location.X)
                        {
                            load.StartLoad.Fz += distributed.StartLoad.Fz;
                            load.EndLoad.Fz += distributed.EndLoad.Fz;
                            add = false;
                        }
                    }
                    if (add) { distributedLoads.Add(distributed); }
                }
            }
            //Draw Point Loads
            List<double> keyLocations;
            double conversion;
            double testDemand;
            foreach (PointLoad point in pointLoads)
            {
                if(point.Fz == 0) { point.Fz = 1; }
                Polygon polygon = new Polygon();
                PointCollection points = new PointCollection();
                Point p0 = new Point(0, -6);
                Point p1 = new Point(0, -length * (point.Fz / maxLoad).Abs() + 6);
                Point p2 = new Point(2, -length * (point.Fz / maxLoad).Abs() + 6);
                Point p3 = new Point(0, -length * (point.Fz / maxLoad).Abs());
                Point p4 = new Point(-2, -length * (point.Fz / maxLoad).Abs() + 6);
                Point p5 = new Point(0, -length * (point.Fz / maxLoad).Abs() + 6);
                points.Add(p0);
                points.Add(p1);
                points.Add(p2);
                points.Add(p3);
                points.Add(p4);
                points.Add(p5);
                polygon.Points = points;
                polygon.Fill = Brushes.Black;
                polygon.Stroke = Brushes.Black;
                polygon.StrokeThickness = 1;
               
                // Screen x is 10 plus width times location over plate Width. This matches the
                // mapping used for the stud lines drawn above.
                Canvas.SetLeft(polygon, 10 + width * (point.Location.X) / plate.Width);
                Canvas.SetTop(polygon, printCanvas.ActualHeight / 2);
                
                Border border = new Border();
                border.Height = 20;
                border.Width = 50;
                
                Canvas.SetLeft(border, 10 + width * (point.Location.X) / plate.Width - 25);
                Canvas.SetTop(border, printCanvas.ActualHeight / 2 - length * (point.Fz / maxLoad).Abs() - 17);
                TextBlock tb = new TextBlock();
                tb.Text = point.Fz.Abs().ToString("0.0##") + " (k)";
                tb.Background = Brushes.White;
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tb.Height = fontSize;
                tb.FontSize = fontSize;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                border.Child = tb;
                printCanvas.Children.Add(polygon);
                printCanvas.Children.Add(border);
                //Draw Dim line X
                keyLocations = new List<double>();
                // conversion is screen units per unit of plate width. The dimension points are
                // built from the width-direction studs and the point-load positions.
                conversion = width / plate.Width;
                testDemand = plate.WidthStudCover;
                keyLocations.Add(0);
                keyLocations.Add(plate.Width);
                if(!keyLocations.Contains(testDemand)) { keyLocations.Add(testDemand); }
                foreach (GridSpace space in plate.Pattern.ColSpacing)
                {
                    testDemand += space.Space;
                    if (! keyLocations.Contains(testDemand))
                    {
                        keyLocations.Add(testDemand);
                    }
                }
                foreach (PointLoad load in pointLoads)
                {
                    if(!keyLocations.Contains(load.Location.X)) { keyLocations.Add(load.Location.X); }
                }
                keyLocations.Sort();
                for (int i = 0; i < keyLocations.Count - 1; i++)
                {
                    List<UIElement> elements = CanvasDrawing.DimensionX(new Point2D(10 + width / plate.Width * keyLocations[i], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Width * keyLocations[i + 1], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Width * (keyLocations[i] + keyLocations[i + 1]) / 2, printCanvas.ActualHeight / 2 + 1.5 * length), fontSize, Units.USCustomary, conversion);
                    foreach (UIElement elem in elements)
                    {
                        printCanvas.Children.Add(elem);
                    }
                }
            }
            //Draw Distributed Loads
            foreach (DistributedLoad dist in distributedLoads)
            {
                for (int count = 0; count < 5; count++)
                {
                    if (dist.StartLoad.Fz == 0) { dist.StartLoad.Fz = 1; }
                    Polygon polygon = new Polygon();
                    PointCollection points = new PointCollection();
                    Point p0 = new Point(0, -6);
                    Point p1 = new Point(0, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    Point p2 = new Point(2, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    Point p3 = new Point(0, -length * (dist.StartLoad.Fz / maxLoad).Abs());
                    Point p4 = new Point(-2, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    Point p5 = new Point(0, -length * (dist.StartLoad.Fz / maxLoad).Abs() + 6);
                    points.Add(p0);
                    points.Add(p1);
                    points.Add(p2);
                    points.Add(p3);
                    points.Add(p4);
                    points.Add(p5);
                    polygon.Points = points;
                    polygon.Fill = Brushes.Black;
                    polygon.Stroke = Brushes.Black;
                    polygon.StrokeThickness = 1;
                    
                    // The five arrows sit at quarter fractions between the start and end X
                    // positions, mapped over plate Width.
                    Canvas.SetLeft(polygon, 10 + width * (dist.StartLoad.Location.X + count / 4.0 * (dist.EndLoad.Location.X - dist.StartLoad.Location.X)) / plate.Width);
                    Canvas.SetTop(polygon, printCanvas.ActualHeight / 2);
                    printCanvas.Children.Add(polygon);
                }
                line = new Line();
                line.Stroke = Brushes.Black;
                
                Canvas.SetLeft(line, 10 + width * (dist.StartLoad.Location.X.Min(dist.EndLoad.Location.X)) / plate.Width);
                line.X2 = width * (dist.StartLoad.Location.X - dist.EndLoad.Location.X).Abs() / plate.Width;
                line.StrokeThickness = 1;
                
                Canvas.SetTop(line, printCanvas.ActualHeight / 2 - length * (dist.StartLoad.Fz / maxLoad).Abs());
                printCanvas.Children.Add(line);

                Border border = new Border();
                border.Height = 20;
                border.Width = width * (dist.StartLoad.Location.X - dist.EndLoad.Location.X).Abs() / plate.Width;
                
                Canvas.SetLeft(border, 10 + width * (dist.StartLoad.Location.X.Min(dist.EndLoad.Location.X)) / plate.Width);
                Canvas.SetTop(border, printCanvas.ActualHeight / 2 - length * (dist.StartLoad.Fz / maxLoad).Abs() - 17);
                TextBlock tb = new TextBlock();
                tb.Text = dist.StartLoad.Fz.Abs().ToString("0.0##") + " (klf)";
                tb.Background = Brushes.White;
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tb.Height = fontSize;
                tb.FontSize = fontSize;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                border.Child = tb;
                printCanvas.Children.Add(border);
                //Draw Dim line x
                keyLocations = new List<double>();
                // The same dimension build is repeated here, using the ends of the distributed
                // loads across the width.
                conversion = width / plate.Width;
                testDemand = plate.WidthStudCover;
                keyLocations.Add(0);
                keyLocations.Add(plate.Width);
                if (!keyLocations.Contains(testDemand)) { keyLocations.Add(testDemand); }
                foreach (GridSpace space in plate.Pattern.ColSpacing)
                {
                    testDemand += space.Space;
                    if (!keyLocations.Contains(testDemand))
                    {
                        keyLocations.Add(testDemand);
                    }
                }
                foreach (DistributedLoad dLoad in distributedLoads)
                {
                    if (!keyLocations.Contains(dLoad.StartLoad.Location.X)) { keyLocations.Add(dLoad.StartLoad.Location.X); }
                    if (!keyLocations.Contains(dLoad.EndLoad.Location.X)) { keyLocations.Add(dLoad.EndLoad.Location.X); }
                }
                keyLocations.Sort();
                for (int i = 0; i < keyLocations.Count - 1; i++)
                {
                    List<UIElement> elements = CanvasDrawing.DimensionX(new Point2D(10 + width / plate.Width * keyLocations[i], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Width * keyLocations[i + 1], printCanvas.ActualHeight / 2 + length),
                        new Point2D(10 + width / plate.Width * (keyLocations[i] + keyLocations[i + 1]) / 2, printCanvas.ActualHeight / 2 + 1.5 * length), fontSize, Units.USCustomary, conversion);
                    foreach (UIElement elem in elements)
                    {
                        printCanvas.Children.Add(elem);
                    }
                }                
            }
        }




        /// <summary>
        /// Finds the factored weld capacity for unit demand along X, Y and Z, and for the direction
        /// of the current demand vector. Demand 1 is passed to WeldLoading only to get the
        /// segments; its resultant is not used. Set the demand properties first, because the
        /// resultant step reads them.
        /// </summary>
        public void RunCapacityAnalysis(WeldedConnection weld, double resistanceFactor)
        {
            List<LineSegment2D> weldLines;
            double resultant;

            weld.WeldLoading(1, out weldLines, out resultant);

            //Calculate capacity in X
            CalculateXCapacity(weld, weldLines, resistanceFactor);
            //Calculate capacity in Y
            CalculateYCapacity(weld, weldLines, resistanceFactor);
            //Calculate capacity in Z
            CalculateZCapacity(weld, weldLines, resistanceFactor);
            //Capacity of resultant demands
            CalculateResultantCapacity(weld, weldLines, resistanceFactor);
        }

        /// <summary>
        /// Z is normal to the plate, so each segment's in-plane direction is at 90 degrees to the
        /// demand when the weld is a single segment or collinear.
        /// </summary>
        private void CalculateZCapacity(WeldedConnection weld, List<LineSegment2D> weldLines, double resistanceFactor)
        {
            double nominalCapacityZ = CalculateCapacity(weld, weldLines, 0, 0, 1);
            ZCapacity = resistanceFactor * nominalCapacityZ;
        }

        /// <summary>
        /// The nominal capacity for a unit demand along Y is multiplied by the resistance factor.
        /// </summary>
        private void CalculateYCapacity(WeldedConnection weld, List<LineSegment2D> weldLines, double resistanceFactor)
        {
            double nominalCapacityY = CalculateCapacity(weld, weldLines, 0, 1, 0);
            YCapacity = resistanceFactor * nominalCapacityY;
        }

        /// <summary>
        /// The factored X capacity is resistanceFactor times the nominal sum. For example, a
        /// nominal 50 and a factor 0.75 give 37.5.
        /// </summary>
        private void CalculateXCapacity(WeldedConnection weld, List<LineSegment2D> weldLines, double resistanceFactor)
        {
            double nominalCapacityX = CalculateCapacity(weld, weldLines, 1, 0, 0);
            XCapacity = resistanceFactor * nominalCapacityX;
        }

        /// <summary>
        /// The current demand components are used only as a direction. CalculateCapacity divides by
        /// their magnitude, so scaling all three by the same factor leaves the result unchanged.
        /// </summary>
        private void CalculateResultantCapacity(WeldedConnection weld, List<LineSegment2D> weldLines, double resistanceFactor)
        {
            double nominalCapacityResult = CalculateCapacity(weld, weldLines, XDemand, YDemand, ZDemand);
            ResultantCapacity = resistanceFactor * nominalCapacityResult;
        }

        /// <summary>
        /// Sums Weld.NominalCapacity over all segments of nonzero length for the given demand
        /// direction. Each segment's angle is the arccosine of the normalised dot product of its
        /// direction with the demand. A zero demand vector returns 0.
        /// </summary>
        private double CalculateCapacity(WeldedConnection weld, List<LineSegment2D> weldLines, double dirX, double dirY, double dirZ)
        {            
            double demandCompReform = 0;
            
            double[] demandComp = { dirX, dirY, dirZ };
            double demandMagnitude = demandComp.Sum(a => a.Power(2)).Sqrt();
            
            // With no direction there is no angle to form, and dividing by a zero magnitude would
            // give NaN. So zero is returned here.
            if (demandMagnitude == 0) { return demandCompReform; }
            
            Weld plateWeld = weld.PlateWeld;
            
            // The group is treated as collinear when every segment's Slope equals the first
            // segment's slope. A single segment is always collinear.
            bool collinear = true;
            double slope = double.NaN;
            foreach (LineSegment2D segment in weldLines)
            {
                if (double.IsNaN(slope)) { slope = segment.Slope(); }
                if (segment.Slope() != slope) { collinear = false; }
            }

            foreach (LineSegment2D segment in weldLines)
            {
                double length = segment.Length();
                // A zero-length segment would make lineMagnitude zero and the cosine NaN, so it is
                // skipped.
                if (length == 0) { continue; }
                // The segment direction lies in the plate plane with a Z component of 0. A pure Z
                // demand therefore gives cosine 0 and an angle of pi/2 for every segment.
                double[] lineComp = new double[] { segment.End.X - segment.Start.X, segment.End.Y - segment.Start.Y, 0 };
                double lineMagnitude = lineComp.Sum(a => a.Power(2)).Sqrt();
                // For example, a segment running along X with demand (1, 0, 0) gives cosine 1 and
                // theta 0. With demand (0, 1, 0) the result is cosine 0 and theta pi/2. Math.Acos
                // returns radians.
                double theta = (lineComp[0] * demandComp[0] + lineComp[1] * demandComp[1] + lineComp[2] * demandComp[2]) / (lineMagnitude * demandMagnitude);
                theta = Math.Acos(theta);
                // When there is more than one segment and they are not all parallel, every
                // segment's angle is set to 0. Only a single segment or a collinear group keeps
                // its true angle.
                if (weldLines.Count > 1 && !collinear)
                {
                    theta = 0;
                }
                // Each segment adds its nominal capacity for this angle, electrode, weld size and
                // length. The returned total is the sum over all segments.
                double nominalCapacity = Weld.NominalCapacity(theta, plateWeld.Electrode, plateWeld.Size, length);
                demandCompReform += nominalCapacity;
            }
            return demandCompReform;
        }
    }
}
