/*
 * Draws a WPF chart onto a caller's Canvas. It adds a white content border sized to the canvas and
 * a title, then an inner graph-area canvas inset by Margin, and into that grid lines, axes, each
 * data series and a legend. FillArea shades the regions where one series lies above another and
 * reads graphArea and the axis ranges, so it only works after DrawOnCanvas has run. The public
 * fields hold styling that the constructor gives defaults and that is read at draw time.
 */
using Renledex.Core.Geometry;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Graphics.Graphs
{
	public class Graph
	{
		#region Fields

		public Brush Background;
		public Line Border;
		/// <summary>
		/// Series are drawn in list order and the same list is handed to the legend.
		/// </summary>
		public List<BaseSeries> Data;
		/// <summary>
		/// Null until the first DrawOnCanvas call, which replaces it with a new Canvas each time.
		/// </summary>
		public Canvas graphArea;
		/// <summary>
		/// Its Visibility switches the horizontal grid lines drawn by DrawHorizontalGridLines.
		/// </summary>
		public Line GridLinesX;
		/// <summary>
		/// Its Visibility switches the vertical grid lines drawn by DrawVerticalGridLines.
		/// </summary>
		public Line GridLinesY;
		public Legend Legend;
		/// <summary>
		/// Inset of graphArea inside the content border: with the default 30 on every side, a
		/// 400x300 canvas gives a 340x240 graph area.
		/// </summary>
		public Thickness Margin;
		public TextEntity Title;
		public Axis xAxis;
		public Axis yAxis;
		/// <summary>
		/// Rebuilt on each draw; AddGraphArea reads its size, so CreateContentBorder must run
		/// first.
		/// </summary>
		private Border content;
		#endregion //Fields 

		#region Constructors

		public Graph()
		{
			xAxis = DefaultXAxis();
			yAxis = DefaultYAxis();

			Legend = new Legend() { Position = LegendPositions.TopRight };

			Data = new List<BaseSeries>();

			Margin = new Thickness(30, 30, 30, 30);

			Background = Brushes.White;

			Title = DefaultTitle();

			GridLinesY = new Line();
			GridLinesY.Stroke = Brushes.LightGray;
			GridLinesY.StrokeThickness = 0.5;

			GridLinesX = new Line();
			GridLinesX.Stroke = Brushes.LightGray;
			GridLinesX.StrokeThickness = 0.5;

			Legend.Border.Stroke = Brushes.Black;
			Legend.Border.StrokeThickness = 1;
			Legend.Border.Visibility = Visibility.Visible;
			Legend.Fill = Brushes.White;

			Border = DefaultBorder();
		}

		#endregion //Constructors

		#region Methods

		/// <summary>
		/// Each call adds new children to the canvas without removing earlier ones.
		/// </summary>
		public void DrawOnCanvas(ref Canvas canvas)
		{
			// A NaN Width or Height means the size is automatic; if the canvas has not been laid
			// out yet (actual size zero), nothing is drawn.
			if (double.IsNaN(canvas.Width) || double.IsNaN(canvas.Height))
			{
				if (canvas.ActualHeight == 0 || canvas.ActualWidth == 0)
				{
					return;
				}
			}
			CreateContentBorder(canvas);

			Title.DrawTitleOnCanvas(ref canvas);

			AddGraphArea(ref canvas);
			DrawVerticalGridLines(ref graphArea);
			DrawHorizontalGridLines(ref graphArea);

			// Grid lines are already drawn by now, but axes, series and legend are skipped when
			// any y-axis value is NaN.
			if (double.IsNaN(yAxis.MajorUnits)
				||
				double.IsNaN(yAxis.MaxValue)
				||
				double.IsNaN(yAxis.MinorUnits)
				||
				double.IsNaN(yAxis.MinValue))
			{
				return;
			}

			if (double.IsNaN(xAxis.MajorUnits)
				||
				double.IsNaN(xAxis.MaxValue)
				||
				double.IsNaN(xAxis.MinorUnits)
				||
				double.IsNaN(xAxis.MinValue))
			{
				return;
			}

			Axis.DrawToCanvas(xAxis, yAxis, ref graphArea);

			foreach (var item in Data)
			{
				item.DrawToCanvas(ref graphArea, xAxis, yAxis);
			}

			// Lets code that holds only the graph area get back to this Graph.
			graphArea.Tag = this;
			Legend.DrawToCanvas(ref graphArea, Data);
		}

		/// <summary>
		/// Axis ranges come from xAxis and yAxis, and polygons go into the current graphArea.
		/// </summary>
		public void FillArea(BaseSeries d1, BaseSeries d2, SolidColorBrush solidColorBrush, bool absValues = false)
		{
			var min = double.PositiveInfinity;
			double max = double.NegativeInfinity;
			// Distinct x values from both series, so every interval below lies between
			// neighbouring sample points of either series.
			List<double> list = new List<double>();
			foreach (Point2D pData in d1.Data)
			{
				double x = pData.X;
				if (!list.Contains(x))
				{
					list.Add(x);
				}
				min = Math.Min(x, min);
				max = Math.Max(x, max);
			}

			foreach (Point2D pData in d2.Data)
			{
				double x = pData.X;
				if (!list.Contains(x))
				{
					list.Add(x);
				}
				min = Math.Min(x, min);
				max = Math.Max(x, max);
			}
			list.Sort();

			// On each interval both series are treated as straight segments; for example d1 going
			// 0→2 and d2 going 2→0 over [0,1] cross at x=0.5.
			var intersectionPts = new List<Point2D>();

			for (int i = 0; i < list.Count - 1; i++)
			{
				var xStart = list[i];
				var xEnd = list[i + 1];

				var d1Value1 = d1.EvaluateAt(xStart);
				var d1Value2 = d1.EvaluateAt(xEnd);

				var d2Value1 = d2.EvaluateAt(xStart);
				var d2Value2 = d2.EvaluateAt(xEnd);

				LineSegment2D ls1bis = new LineSegment2D(xStart, d1Value1, xEnd, d1Value2);
				LineSegment2D ls2bis = new LineSegment2D(xStart, d2Value1, xEnd, d2Value2);

				Point2D ptIntersection;
				if (ls1bis.Intersects(ls2bis, out ptIntersection))
				{
					if (ptIntersection.X >= xStart && ptIntersection.X <= xEnd)
					{
						intersectionPts.Add(ptIntersection);
					}
				}
			}

			// Adding the crossing x values splits intervals so the two series no longer swap order
			// inside any one of them.
			foreach (var item in intersectionPts)
			{
				if (list.Contains(item.X) == false)
				{
					list.Add(item.X);
				}
			}
			list.Sort();

			var areaCoords1s = new List<LineSegment2D>();
			var areaCoords2s = new List<LineSegment2D>();

			double epsilon = 1.0E-6;

			for (int j = 0; j < list.Count - 1; j++)
			{
				var xStart = list[j];
				var xEnd = list[j + 1];

				var d1Value1 = d1.EvaluateAt(xStart);
				var d1Value2 = d1.EvaluateAt(xEnd);

				var d2Value1 = d2.EvaluateAt(xStart);
				var d2Value2 = d2.EvaluateAt(xEnd);

				LineSegment2D ls1 = new LineSegment2D(xStart, d1Value1, xEnd, d1Value2);
				LineSegment2D ls2 = new LineSegment2D(xStart, d2Value1, xEnd, d2Value2);

				// Only the comparison uses magnitudes; ls1 and ls2 were built beforehand, so
				// polygons keep the signed values.
				if (absValues)
				{
					d1Value1 = d1Value1.Abs();
					d1Value2 = d1Value2.Abs();

					d2Value1 = d2Value1.Abs();
					d2Value2 = d2Value2.Abs();
				}

				// An interval is kept when d1 exceeds d2 by more than epsilon at either end; with
				// the crossing above, [0,0.5] is dropped and [0.5,1] (d1 1→2, d2 1→0) is kept.
				if (!(d1Value1 - d2Value1 > epsilon
					||
					d1Value2 - d2Value2 > epsilon))
				{
					continue;
				}

				areaCoords1s.Add(ls1);
				areaCoords2s.Add(ls2);
			}

			var areaCoords1section = new List<List<LineSegment2D>>();
			var areaCoords2section = new List<List<LineSegment2D>>();

			// Positive infinity makes the first kept interval open a new section; later a gap
			// larger than 1e-4 between one interval's end and the next one's start also opens one.
			double prevpt = double.PositiveInfinity;

			List<LineSegment2D> sectionA = null;
			List<LineSegment2D> sectionB = null;
			for (int i = 0; i < areaCoords1s.Count; i++)
			{
				if (Math.Abs(areaCoords1s[i].Start.X - prevpt) > 1.0E-4)
				{
					if (sectionA != null)
					{
						areaCoords1section.Add(sectionA);
						areaCoords2section.Add(sectionB);
					}

					sectionA = new List<LineSegment2D>();
					sectionB = new List<LineSegment2D>();
				}

				sectionA.Add(areaCoords1s[i]);
				// Inserting at the front reverses d2's segments, so the lower edge can be walked
				// right to left.
				sectionB.Insert(0, areaCoords2s[i]);
				prevpt = areaCoords1s[i].End.X;
			}
			// If no interval was kept, null lists are added here, which the null check below
			// skips.
			areaCoords1section.Add(sectionA);
			areaCoords2section.Add(sectionB);

			for (int i = 0; i < areaCoords1section.Count; i++)
			{
				if (areaCoords2section[i] != null)
				{
					Polygon polygon = new Polygon();
					PointCollection points = new PointCollection();

					// Vertex order: d2's right end, d2 start points leftwards, d1's left start, d1
					// end points rightwards, then back to d2's right end.
					points.Add(new Point(areaCoords2section[i][0].X2, areaCoords2section[i][0].Y2));

					for (int j = 0; j < areaCoords2section[i].Count; j++)
					{
						points.Add(new Point(areaCoords2section[i][j].X1, areaCoords2section[i][j].Y1));
					}

					points.Add(new Point(areaCoords1section[i][0].X1, areaCoords1section[i][0].Y1));
					for (int j = 0; j < areaCoords1section[i].Count; j++)
					{
						points.Add(new Point(areaCoords1section[i][j].X2, areaCoords1section[i][j].Y2));
					}

					points.Add(new Point(areaCoords2section[i][0].X2, areaCoords2section[i][0].Y2));

					for (int j = 0; j < points.Count; j++)
					{
						var pt = points[j];
						// Data becomes pixels as a fraction of the axis range; y is flipped
						// because canvas y grows downward, e.g. y axis 0..10, height 200, y=2.5
						// gives 50 and then 150.
						var x = (pt.X - this.xAxis.MinValue) / (this.xAxis.MaxValue - this.xAxis.MinValue) * this.graphArea.Width;
						var y = (pt.Y - this.yAxis.MinValue) / (this.yAxis.MaxValue - this.yAxis.MinValue) * this.graphArea.Height;

						y = graphArea.Height - y;
						// Values below the axis minimum are pinned to the bottom edge.
						y = Math.Min(this.graphArea.Height, y);

						points[j] = new Point(x, y);
					}

					points.Add(points[0]);

					polygon.Points = points;

					polygon.Fill = solidColorBrush;
					polygon.SnapsToDevicePixels = true;
					polygon.UseLayoutRounding = true;
					// ZIndex -1 together with inserting at index 0 keeps the fill behind grid
					// lines, axes and series.
					Panel.SetZIndex(polygon, -1);
					this.graphArea.Children.Insert(0, polygon);
				}
			}
		}

		private void AddGraphArea(ref Canvas canvas)
		{
			graphArea = new Canvas();

			Canvas.SetLeft(graphArea, Margin.Left);
			// Width and height are the content size less the margins on each side.
			graphArea.Width = content.Width - Margin.Left - Margin.Right;

			Canvas.SetTop(graphArea, Margin.Top);
			graphArea.Height = content.Height - Margin.Top - Margin.Bottom;

			canvas.Children.Add(graphArea);

			graphArea.Background = Brushes.White;
			graphArea.SnapsToDevicePixels = true;
		}

		private void CreateContentBorder(Panel canvas)
		{
			content = Border.CreateBorder();

			// Falls back to the laid-out size when Width or Height is automatic (NaN).
			content.Width = double.IsNaN(canvas.Width) ? canvas.ActualWidth : canvas.Width;
			content.Height = double.IsNaN(canvas.Height) ? canvas.ActualHeight : canvas.Height;

			canvas.Children.Add(content);
		}

		private Line DefaultBorder()
		{
			return new Line()
			{
				Visibility = Visibility.Visible,
				StrokeThickness = 1,
				Stroke = Brushes.Black
			};
		}

		private TextEntity DefaultTitle()
		{
			var title = new TextEntity();
			title.Foreground = Brushes.Black;
			title.Text = "Title";
			title.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

			return title;
		}

		private Axis DefaultXAxis()
		{
			Axis xAxis;

			xAxis = new Axis();
			xAxis.LabelProperties.Text = "X Axis";
			xAxis.LabelProperties.HorizontalAlignment = HorizontalAlignment.Center;
			xAxis.LabelProperties.VerticalAlignment = System.Windows.VerticalAlignment.Top;

			xAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Center;
			xAxis.TickProperties.VerticalAlignment = System.Windows.VerticalAlignment.Top;

			return xAxis;
		}

		private Axis DefaultYAxis()
		{
			Axis yAxis;
			yAxis = new Axis();
			yAxis.LabelProperties.Text = "Y Axis";
			yAxis.LabelProperties.TextAngle = 90;
			yAxis.LabelProperties.HorizontalAlignment = HorizontalAlignment.Center;
			yAxis.LabelProperties.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

			yAxis.TickProperties.TextAngle = 90;
			yAxis.TickProperties.HorizontalAlignment = HorizontalAlignment.Center;
			yAxis.TickProperties.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;

			return yAxis;
		}

		private void DrawHorizontalGridLines(ref Canvas graphArea)
		{
			if (GridLinesX.Visibility != Visibility.Visible)
			{
				return;
			}

			// One line every MajorUnits from MinValue up to MaxValue inclusive; MajorUnits must be
			// positive or the loop never ends. For 0..10, step 2.5 and height 200, lines fall at y
			// 200, 150, 100, 50 and 0.
			for (double v = yAxis.MinValue; v <= yAxis.MaxValue; v += yAxis.MajorUnits)
			{
				Line line = new Line();

				line.X1 = 0;
				line.X2 = graphArea.Width;

				var val = graphArea.Height - (v - yAxis.MinValue) / (yAxis.MaxValue - yAxis.MinValue) * graphArea.Height;

				line.Y1 = val;
				line.Y2 = val;

				line.Stroke = GridLinesX.Stroke;
				line.StrokeThickness = GridLinesX.StrokeThickness;

				graphArea.Children.Add(line);
			}
		}

		private void DrawVerticalGridLines(ref Canvas graphArea)
		{
			if (GridLinesY.Visibility != Visibility.Visible)
			{
				return;
			}

			for (double v = xAxis.MinValue; v <= xAxis.MaxValue; v += xAxis.MajorUnits)
			{
				Line line = new Line();

				// Same spacing rule as the horizontal lines, without the flip, and stroke and
				// thickness are taken from GridLinesX.
				var val = (v - xAxis.MinValue) / (xAxis.MaxValue - xAxis.MinValue) * graphArea.Width;

				line.X1 = val;
				line.X2 = val;

				line.Y1 = 0;
				line.Y2 = graphArea.Height;

				line.Stroke = GridLinesX.Stroke;
				line.StrokeThickness = GridLinesX.StrokeThickness;

				graphArea.Children.Add(line);
			}
		}
		#endregion //Methods
	}
}
