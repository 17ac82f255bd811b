/*
 * Draws a compression member's detail onto a WPF canvas. It shows an outlined rectangle with the
 * member's Height running across and its PanelWidth running up, a pair of lift-loop circles at
 * each lift point, an optional edge-lifter symbol at the far end, and two dimension chains. One
 * CanvasMapper, built from the member's size, turns model coordinates into canvas positions, and
 * its Scale sizes every symbol. Both chains follow the same order: collect canvas points, format
 * each segment length, measure each label, pass the three lists through FilterDimensions, then
 * build and draw them with the Dimension helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using System.Windows.Shapes;
using System.Windows.Media;
using Renledex.Core.Project;
using Renledex.Core.Geometry;
using Renledex.Graphics.Dimension;
using Renledex.Core;
using Renledex.Utilities.Enums;
using Renledex.Utilities;
using System.Windows.Shapes;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
       

        /// <summary>
        /// Adds shapes to memberCanvas without clearing it, and draws nothing when c is null. It
        /// expects LiftPoints to hold at least NoOfLiftLoops entries, because both loops index it
        /// up to that count.
        /// </summary>
        internal static void DrawFrontStrippingBlockingDetail(ref Canvas memberCanvas, CompressionProject c)
        {
            if (c == null)
                return;

            double Member_Depth;
            double Member_Width;

            Member_Depth = c.Member.Height;
            Member_Width = c.Member.PanelWidth;

            // This value of 10 feeds the mapper's two 70 arguments and every pixel offset in the
            // dimension calls below, so changing it moves all of them together.
            double scale = 10;

            CanvasMapper MemberCM = new CanvasMapper(Member_Depth, Member_Width, 7 * scale, 7 * scale, memberCanvas);

            Rectangle memberRect = new Rectangle();
            memberRect.Stroke = Brushes.Black;
            // The rectangle's width comes from the depth and its height from the panel width, so
            // the member's length runs horizontally on the canvas.
            memberRect.Width = Member_Depth * MemberCM.Scale;
            memberRect.Height = Member_Width * MemberCM.Scale;
            memberRect.StrokeThickness = 1;
            Canvas.SetLeft(memberRect, MemberCM.MapX(0));
            Canvas.SetBottom(memberRect, MemberCM.MapY(0));
            memberCanvas.Children.Add(memberRect);


            double x = 0.2;
            // Rounds the 0.2 fraction so the loop row sits on a quarter inch of the panel width.
            // For a PanelWidth of 8, that is 96 in × 0.2 = 19.2, which becomes 76.8 quarters,
            // rounds to 77, gives 19.25 in, and makes x = 19.25 / 96 ≈ 0.2005.
            x = Math.Round(c.Member.PanelWidth * 12 * x * 4) / 4 / (c.Member.PanelWidth * 12);

            for (int i = 0; i < c.Member.NoOfLiftLoops; ++i)
            {
                // The stored value is divided by 12 so it is in the same units as Height, which
                // the dimension chain below mixes with these values.
                double LiftPoint = c.Member.LiftPoints[i].Value / 12;

                foreach (double level in new double[] { x, 1 - x })
                {
                    System.Windows.Shapes.Ellipse liftLoop = new System.Windows.Shapes.Ellipse();
                    liftLoop.Stroke = Brushes.Black;
                    liftLoop.StrokeThickness = 1;
                    liftLoop.Height = 0.5 * MemberCM.Scale;
                    liftLoop.Width = 0.5 * MemberCM.Scale;
                    // Subtracting half the circle's size centres the 0.5-unit circle on the lift
                    // point, rather than leaving its corner there.
                    Canvas.SetLeft(liftLoop, MemberCM.MapX(LiftPoint) - liftLoop.Width / 2);
                    Canvas.SetBottom(liftLoop, MemberCM.MapY(level * c.Member.PanelWidth) - liftLoop.Height / 2);
                    memberCanvas.Children.Add(liftLoop);
                }
            }

            if (c.Member.ErectionEdgeLifter)
            {
                // The two arrays hold the same levels in opposite order. Each pass puts the arc at
                // one level and the lines at the other, with the arc placed by Canvas.SetBottom
                // and the lines by raw X/Y coordinates.
                double[] arcLevels = new double[] { 1 - x, x };
                double[] lineLevels = new double[] { x, 1 - x };

                for (int k = 0; k < arcLevels.Length; ++k)
                {
                    System.Windows.Shapes.Path arcPath = new System.Windows.Shapes.Path();
                    arcPath.Stroke = Brushes.Black;
                    arcPath.StrokeThickness = 1;
                    Canvas.SetLeft(arcPath, MemberCM.MapX(0));
                    Canvas.SetBottom(arcPath, MemberCM.MapY(arcLevels[k] * c.Member.PanelWidth) - 0.3 * MemberCM.Scale);

                    PathGeometry arcGeometry = new PathGeometry();
                    PathFigure arcFigure = new PathFigure();
                    ArcSegment arc = new ArcSegment();
                    arc.IsLargeArc = false;
                    // The start and end points are 0.5 units apart and the radius is 0.25, so the
                    // small counterclockwise arc is exactly a half circle at the member's far end.
                    arcFigure.StartPoint = new System.Windows.Point(Member_Depth * MemberCM.Scale, -0.25 * MemberCM.Scale);
                    arc.Point = new System.Windows.Point(Member_Depth * MemberCM.Scale, 0.25 * MemberCM.Scale);
                    arc.Size = new System.Windows.Size(0.25 * MemberCM.Scale, 0.25 * MemberCM.Scale);
                    arc.SweepDirection = SweepDirection.Counterclockwise;
                    arcFigure.Segments.Add(arc);
                    arcGeometry.Figures.Add(arcFigure);
                    arcPath.Data = arcGeometry;
                    memberCanvas.Children.Add(arcPath);

                    // Two lines run one scale unit back from the far end and spread ±0.25 units
                    // apart at their inner ends.
                    foreach (double offset in new double[] { 0.25, -0.25 })
                    {
                        System.Windows.Shapes.Line edgeLine = new System.Windows.Shapes.Line();
                        edgeLine.Stroke = Brushes.Black;
                        edgeLine.StrokeThickness = 1;
                        edgeLine.X1 = MemberCM.MapX(Member_Depth);
                        edgeLine.Y1 = MemberCM.MapY(lineLevels[k] * c.Member.PanelWidth);
                        edgeLine.X2 = MemberCM.MapX(Member_Depth) - MemberCM.Scale;
                        edgeLine.Y2 = MemberCM.MapY(lineLevels[k] * c.Member.PanelWidth) + offset * MemberCM.Scale;
                        memberCanvas.Children.Add(edgeLine);
                    }
                }
            }

            FontFamily fontFamily = new FontFamily("Segoe UI");
            FontStyle fontStyle = FontStyles.Normal;
            FontWeight fontWeight = FontWeights.Normal;
            FontStretch fontStretch = FontStretches.Normal;
            double dimensionFontSize = 11;

            List<Point2D> points = new List<Point2D>();
            LineSegment2D linesegment2D = new LineSegment2D(new Point2D(MemberCM.MapX(0), MemberCM.MapY(0) - 10), new Point2D(MemberCM.MapX(Member_Depth), MemberCM.MapY(0) - 10));
            List<string> strings = new List<string>();
            List<LineSegment2D> lineSegment2Ds = new List<LineSegment2D>();
            List<LeaderedDim> leaderedDims = new List<LeaderedDim>();

            List<double> widths = new List<double>();

            // The array holds the start (0), every lift point and the end (Height). Only the first
            // array_len entries count after the removals below, and later slots keep stale values.
            int array_len = c.Member.NoOfLiftLoops + 2;
            double[] LiftArray = new double[array_len];
            LiftArray[0] = 0;
            LiftArray[c.Member.NoOfLiftLoops + 1] = c.Member.Height;
            for (int i = 0; i < c.Member.NoOfLiftLoops; ++i)
            {
                double LiftPoint = c.Member.LiftPoints[i].Value / 12;

                LiftArray[1 + i] = LiftPoint;

            }

            Array.Sort(LiftArray);
            // After sorting, equal neighbours are removed by shifting the tail left. The i-- step
            // re-checks the same slot. For example, lifts {5, 5} with Height 20 give [0,5,5,20],
            // which becomes [0,5,20] with array_len 3.
            for (int i = 0; i < array_len - 1; ++i)
            {
                if (LiftArray[i] == LiftArray[i + 1])
                {
                    for (int j = i + 1; j < array_len - 1; ++j)
                    {
                        LiftArray[j] = LiftArray[j + 1];
                    }
                    array_len--;
                    i--;
                }
            }


            // The zero start is dropped so every entry is a segment end. Continuing the example,
            // [0,5,20] becomes [5,20] with array_len 2.
            if (LiftArray[0] == 0)
            {
                for (int i = 0; i < array_len - 1; ++i)

                {
                    LiftArray[i] = LiftArray[i + 1];
                }
                array_len--;
            }

            // The first segment runs from the member start and each later one is the gap to the
            // previous end. For [5,20] this gives lengths 5 and 15.
            double[] LocalDistances = new double[array_len];
            LocalDistances[0] = LiftArray[0];

           for (int i = 1; i < array_len; ++i)
            {
                LocalDistances[i] = LiftArray[i] - LiftArray[i - 1];
            }

            // The start point is added first, so there is one more point than there are labels.
            // For the example that is 3 points for 2 strings.
            points.Add(new Point2D(MemberCM.MapX(0), MemberCM.MapY(0) - 3));

            for (int i = 0; i < array_len; ++i)
            {
                points.Add(new Point2D(MemberCM.MapX(0) + LiftArray[i] * MemberCM.Scale, MemberCM.MapY(0) - 3));
            }


            strings = new List<string>();
            for (int i = 0; i < array_len; ++i)
            {
                strings.Add(EyeshotUltilies.FeetToString(LocalDistances[i], Units.USCustomary));
            }


            widths = new List<double>();
            for (int i = 0; i < strings.Count(); i++)
            {
                widths.Add(Dimension.MeasureString(strings[i], dimensionFontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            }

            // The points, widths and labels are passed together by reference, so they must stay in
            // matching order.
            FilterDimensions(ref points, ref widths, ref strings);

            Dimension.CreateDimensions(out lineSegment2Ds, out leaderedDims, points, linesegment2D, widths, 1, -scale * 1 / 3, -scale * 2 / 3, -scale, 4);
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineSegment2Ds, leaderedDims, widths, Brushes.Black, 0.5, dimensionFontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0.0, strings);


            points = new List<Point2D>();

            // This chain runs up the left side, one scale unit out from the rectangle, from the
            // top edge down to the bottom edge.
            linesegment2D = new LineSegment2D(new Point2D(MemberCM.MapX(0) - scale, MemberCM.MapY(Member_Width)), new Point2D(MemberCM.MapX(0) - scale, MemberCM.MapY(0)));


            // The four points mark the panel edge, both loop rows and the far edge, giving three
            // segments: edge distance, the gap between rows, and edge distance again.
            points.Add(new Point2D(MemberCM.MapX(0) - 3, MemberCM.MapY(0)));
            points.Add(new Point2D(MemberCM.MapX(0) - 3, MemberCM.MapY(x * Member_Width)));
            points.Add(new Point2D(MemberCM.MapX(0) - 3, MemberCM.MapY((1 - x) * Member_Width)));
            points.Add(new Point2D(MemberCM.MapX(0) - 3, MemberCM.MapY(Member_Width)));

            strings = new List<string>();

            strings.Add(EyeshotUltilies.FeetToString(x * c.Member.PanelWidth, Units.USCustomary));
            // The middle label is the width left over after both edge distances. With PanelWidth 8
            // and x ≈ 0.2005, that is 96 − 2 × 19.25 = 57.5 in.
            strings.Add(EyeshotUltilies.FeetToString((c.Member.PanelWidth - 2 * x * c.Member.PanelWidth), Units.USCustomary));
            strings.Add(EyeshotUltilies.FeetToString(x * c.Member.PanelWidth, Units.USCustomary));

            widths = new List<double>();

            for (int i = 0; i < strings.Count(); i++)
            {
                widths.Add(Dimension.MeasureString(strings[i], dimensionFontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
            }

            lineSegment2Ds = new List<LineSegment2D>();
            leaderedDims = new List<LeaderedDim>();

            FilterDimensions(ref points, ref widths, ref strings);



            Dimension.CreateDimensions(out lineSegment2Ds, out leaderedDims, points, linesegment2D, widths, 1, -scale * 1 / 3, -scale * 2 / 3, -scale, 4);

            // Apart from the data, the only argument that differs from the bottom chain's call is
            // −90 in place of 0.0.
            Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineSegment2Ds, leaderedDims, widths, Brushes.Black, 0.5, dimensionFontSize, fontFamily, fontStyle, fontWeight, fontStretch, -90, strings);
        }
    }
}
