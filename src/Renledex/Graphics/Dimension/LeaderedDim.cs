/*
 * Builds leader-line geometry for dimension labels and draws a leader with its text and arrowhead
 * onto a WPF canvas. LeaderedDim works in a local frame anchored at leaderStart: the leader drops
 * in negative Y, optionally jogs sideways by PivotWidth between yPivotStart and yPivotEnd, and
 * ends at yEnd. Both textPosition and GetLeader rotate their results about the origin by angle.
 * AdjustForOverlap edits the pivot fields of two neighbouring LeaderedDim instances so their texts
 * spread apart, which changes what later textPosition and GetLeader calls return. LeaderHeader
 * holds already-placed canvas points and text and turns them into a TextBlock, two Lines and a
 * filled triangle.
 */
using Renledex.Core.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Media;
using Line = System.Windows.Shapes.Line;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Graphics.Dimension
{
    /// <summary>
    /// Leader geometry is stored unrotated; callers set the public fields and read rotated results,
    /// and each read recomputes from the current fields.
    /// </summary>
    public class LeaderedDim
    {
        /// <summary>
        /// Origin of the leader in the unrotated frame.
        /// </summary>
        public Point2D leaderStart = new Point2D();

        /// <summary>
        /// Rotation in radians, applied about the coordinate origin rather than about leaderStart.
        /// </summary>
        public double angle;

        /// <summary>
        /// Distance below leaderStart where the leader ends; zero means no leader, so GetLeader
        /// returns an empty list and the text sits straight below leaderStart.
        /// </summary>
        public double yEnd;

        /// <summary>
        /// Extra downward offset from the leader's end to the text anchor.
        /// </summary>
        public double textCover;

        /// <summary>
        /// Depths where the sideways jog begins and ends, plus its width; used only when yEnd and
        /// PivotWidth are both nonzero.
        /// </summary>
        public double yPivotStart;
        public double yPivotEnd;
        public double PivotWidth;

        /// <summary>
        /// Returns {x, y} of the text anchor after rotation. Example with angle 0, leaderStart (10,
        /// 0), yEnd 20, PivotWidth 4 and textCover 2: the anchor is (14, -22).
        /// </summary>
        public double[] textPosition
        {
            get
            {
                double cosA = Math.Cos(angle);
                double sinA = Math.Sin(angle);

                double x;
                double y;

                if (yEnd == 0.0)
                {
                    x = leaderStart.X;
                    y = leaderStart.Y - textCover;
                }
                else
                {
                    x = leaderStart.X + PivotWidth;
                    y = leaderStart.Y - yEnd - textCover;
                }

                // Counter-clockwise rotation by angle, the same formula GetLeader applies to each
                // segment end.
                double _x = cosA * x - sinA * y;
                double _y = cosA * y + sinA * x;

                return new double[] { _x, _y };
            }
        }

        public List<LineSegment2D> GetLeader()
        {
            double cosA = Math.Cos(angle);
            double sinA = Math.Sin(angle);

            var lines = new List<LineSegment2D>();

            // With yEnd zero no segment is produced and the list comes back empty.
            if (yEnd != 0.0)
            {
                var segment = new LineSegment2D();
                // A nonzero PivotWidth gives three segments: down to yPivotStart, a slanted jog
                // PivotWidth sideways to yPivotEnd, then straight down to yEnd at the shifted X.
                if (PivotWidth != 0.0)
                {
                    segment.Start = leaderStart.Copy();
                    segment.End = new Point2D(leaderStart.X, leaderStart.Y - yPivotStart);
                    lines.Add(segment);

                    segment = new LineSegment2D();
                    segment.Start = lines.Last().End.Copy();

                    segment.End = new Point2D(segment.Start.X + PivotWidth, leaderStart.Y - yPivotEnd);
                    lines.Add(segment);

                    segment = new LineSegment2D();
                    segment.Start = lines.Last().End.Copy();

                    segment.End = new Point2D(segment.Start.X, leaderStart.Y - yEnd);
                    lines.Add(segment);
                }
                else
                {
                    segment.Start = leaderStart.Copy();
                    segment.End = new Point2D(leaderStart.X, leaderStart.Y - yEnd);
                    lines.Add(segment);
                }
            }


            // Rotates both ends of each segment in place; the unrotated coordinates are read into
            // x and y first, so the second formula still sees the original X.
            foreach (var l in lines)
            {
                double a, b, x, y;

                x = l.Start.X;
                y = l.Start.Y;
                a = cosA * x - sinA * y;
                b = cosA * y + sinA * x;
                l.Start.X = a;
                l.Start.Y = b;

                x = l.End.X;
                y = l.End.Y;
                a = cosA * x - sinA * y;
                b = cosA * y + sinA * x;
                l.End.X = a;
                l.End.Y = b;
            }

            return lines;
        }

        /// <summary>
        /// Spreads this dim (the left one) and rightDim apart when their texts, of widths leftWidth
        /// and rightWidth, sit closer than minSpacing. Returns false with no changes when there is
        /// already room (within 0.0001) or when the two have different yEnd. Otherwise both get the
        /// given pivot depths and yend, and the shortfall is split evenly between the two
        /// PivotWidths.
        /// </summary>
        internal bool AdjustForOverlap(LeaderedDim rightDim, double leftWidth, double rightWidth, double pivotStart, double pivotEnd, double yend, double minSpacing)
        {
            // a is the right edge of this text and b the left edge of rightDim's text, both taken
            // from the rotated X of textPosition with the text centred on its anchor.
            double a = textPosition[0] + leftWidth / 2;
            double b = rightDim.textPosition[0] - rightWidth / 2;

            // Example: a = 10, b = 12 and minSpacing = 5 give an overlap of 3. This PivotWidth
            // drops by 1.5 and rightDim's rises by 1.5, which with angle 0 and a nonzero yEnd
            // widens the gap from 2 to 5.
            double overlap = (minSpacing) - (b - a);
            if (overlap < 0.0001)
            {
                return false;
            }

            if (yEnd != rightDim.yEnd)
            {
                return false;
            }

            yPivotStart = pivotStart;
            yPivotEnd = pivotEnd;

            // Setting yend here also decides which branch textPosition takes on the next read.
            yEnd = yend;
            rightDim.yEnd = yend;
            rightDim.yPivotStart = pivotStart;
            rightDim.PivotWidth += overlap / 2;
            rightDim.yPivotEnd = pivotEnd;

            PivotWidth -= overlap / 2;

            return true;
        }
    }

    /// <summary>
    /// Holds the canvas points of one leader, running from arrow tip to pivot to text, and draws
    /// them.
    /// </summary>
    public class LeaderHeader
    {
        private Point2D _ArrowHead;
        private HorizontalAlignment _HorizontalTextAlignment;
        private Point2D _PivotPoint;
        private string _Text;
        private Point2D _TextLocation;
        private VerticalAlignment _VerticalTextAlignment;

        public Point2D ArrowHead
        {
            get
            {
                return this._ArrowHead;
            }
            set
            {
                this._ArrowHead = value;
            }
        }

        public HorizontalAlignment HorizontalTextAlignment
        {
            get
            {
                return this._HorizontalTextAlignment;
            }
            set
            {
                this._HorizontalTextAlignment = value;
            }
        }

        public Point2D PivotPoint
        {
            get
            {
                return this._PivotPoint;
            }
            set
            {
                this._PivotPoint = value;
            }
        }

        public string Text
        {
            get
            {
                return this._Text;
            }
            set
            {
                this._Text = value;
            }
        }

        public Point2D TextLocation
        {
            get
            {
                return this._TextLocation;
            }
            set
            {
                this._TextLocation = value;
            }
        }

        public VerticalAlignment VerticalTextAlignment
        {
            get
            {
                return this._VerticalTextAlignment;
            }
            set
            {
                this._VerticalTextAlignment = value;
            }
        }

        /// <summary>
        /// Adds four children to cvs in this order: the label, the tip-to-pivot line, the
        /// pivot-to-text line, then the arrow polygon, all black and at ZIndex 2.
        /// </summary>
        public void DrawToCanvas(ref Canvas cvs)
        {
            var txtBlk = new TextBlock();

            TextBlock cm = txtBlk;
            // The label's Margin is bound to its own ActualWidth, ActualHeight and LayoutTransform
            // through a converter given the two alignments, so the offset from TextLocation is
            // recomputed when the rendered size changes.
            var hXVY = new System.Windows.Data.MultiBinding();
            hXVY.Converter = new Culvert.AlignmentConverter(HorizontalTextAlignment, VerticalTextAlignment);

            hXVY.Bindings.Add(new System.Windows.Data.Binding("ActualWidth") { Source = cm });
            hXVY.Bindings.Add(new System.Windows.Data.Binding("ActualHeight") { Source = cm });
            hXVY.Bindings.Add(new System.Windows.Data.Binding("LayoutTransform") { Source = cm });
            hXVY.NotifyOnSourceUpdated = true;

            cm.SetBinding(TextBlock.MarginProperty, hXVY);
            cm.Text = Text;

            cm.FontSize = 12;
            cm.Foreground = System.Windows.Media.Brushes.Black;

            // TextLocation is the canvas position before the bound margin is applied; the second
            // line below also ends at this point.
            Canvas.SetLeft(cm, TextLocation.X);
            Canvas.SetTop(cm, TextLocation.Y);

            Panel.SetZIndex(txtBlk, 2);
            cvs.Children.Add(txtBlk);

            var line = new Line();
            line.Stroke = System.Windows.Media.Brushes.Black;
            line.StrokeThickness = 0.5;
            line.X1 = ArrowHead.X;
            line.Y1 = ArrowHead.Y;
            line.X2 = PivotPoint.X;
            line.Y2 = PivotPoint.Y;
            Panel.SetZIndex(line, 2);
            cvs.Children.Add(line);

            line = new Line();
            line.Stroke = System.Windows.Media.Brushes.Black;
            line.StrokeThickness = 0.5;
            line.X1 = PivotPoint.X;
            line.Y1 = PivotPoint.Y;
            line.X2 = TextLocation.X;
            line.Y2 = TextLocation.Y;
            Panel.SetZIndex(line, 2);
            cvs.Children.Add(line);

            //arrow
            {
                // Slope of the shaft from the tip toward the pivot; a vertical shaft (equal X)
                // divides by zero and gives an infinite slope, so the base points below are laid
                // off along the shaft's unit direction instead.
                double slope = (PivotPoint.Y - ArrowHead.Y) / (PivotPoint.X - ArrowHead.X);
                double intercept = ArrowHead.Y - slope * ArrowHead.X;
                double angle = Math.Atan(slope);
                double arrowBaseLength = 10;
                double arrowWidth = 5;
                double shaftX = PivotPoint.X - ArrowHead.X;
                double shaftY = PivotPoint.Y - ArrowHead.Y;
                double shaftLength = Math.Sqrt(shaftX * shaftX + shaftY * shaftY);

                // xT is the X of the point arrowBaseLength along the shaft from the tip. Example:
                // with tip (0,0) and pivot (3,4), the slope is 4/3 and xT = sqrt(100 / (1 + 16/9))
                // = 6, while yT3 = 10 * 4/5 = 8, so the base centre is (6, 8). A vertical shaft
                // gives an infinite slope and xT equals the tip's X.
                double xT;
                if (PivotPoint.X > ArrowHead.X)
                {
                    xT = ArrowHead.X + Math.Sqrt(arrowBaseLength * arrowBaseLength / (1 + slope * slope));
                }
                else
                    xT = ArrowHead.X - Math.Sqrt(arrowBaseLength * arrowBaseLength / (1 + slope * slope));

                var yT3 = ArrowHead.Y + arrowBaseLength * shaftY / shaftLength;
                // Perpendicular slope at the base point; the base points themselves are laid off
                // along the shaft's unit normal, which stays exact for horizontal shafts.
                double slopePerpendicular = Math.Tan(angle + Math.PI / 2);

                double b3 = yT3 - slopePerpendicular * xT;

                System.Windows.Point tip = new System.Windows.Point();
                tip.X = ArrowHead.X;
                tip.Y = ArrowHead.Y;

                // Base corners lie arrowWidth/2 either side of (xT, yT3) along the unit normal
                // (-shaftY, shaftX)/shaftLength; in the example above they are (4, 9.5) and (8,
                // 6.5). ArrowHead and PivotPoint must differ, since shaftLength is a divisor here.
                System.Windows.Point pnt1 = new System.Windows.Point();
                pnt1.X = xT - arrowWidth / 2 * shaftY / shaftLength;
                pnt1.Y = yT3 + arrowWidth / 2 * shaftX / shaftLength;

                System.Windows.Point pnt2 = new System.Windows.Point();
                pnt2.X = xT + arrowWidth / 2 * shaftY / shaftLength;
                pnt2.Y = yT3 - arrowWidth / 2 * shaftX / shaftLength;

                var polyArrow = new Polygon();
                polyArrow.Stroke = System.Windows.Media.Brushes.Black;
                polyArrow.Fill = System.Windows.Media.Brushes.Black;
                polyArrow.StrokeThickness = 0.5;

                PointCollection points = new PointCollection();
                points.Add(tip);
                points.Add(pnt1);
                points.Add(pnt2);
                polyArrow.Points = points;
                Panel.SetZIndex(polyArrow, 2);
                cvs.Children.Add(polyArrow);
            }
        }
    }
}
