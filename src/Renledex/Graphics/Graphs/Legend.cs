/*
 * Builds a legend box that lists each named data series with a short sample of its line and
 * marker, and places that box on a graph canvas. DrawToCanvas does everything in one pass. It
 * fills a vertical stack with one row per series and wraps the stack in a bordered box inside a
 * draggable control added to the canvas. It then positions the control at an anchor on the canvas
 * edge chosen by Position and binds its margin through an alignment converter, so the box is
 * realigned as its size changes. Nothing is drawn unless Visible is true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using Renledex.Interface;

namespace Renledex.Graphics.Graphs
{
    /// <summary>
    /// Represents a data legend
    /// </summary>
    public class Legend
    {
        /// <summary>
        /// Initializes the object.
        /// </summary>
        public Legend()
        {
            // Border starts collapsed and is handed to CreateBorder when the legend is drawn; Fill
            // defaults to white.
            Border = new Line();
            Fill = Brushes.White;
            Text = new TextEntity();
            Border.Visibility = System.Windows.Visibility.Collapsed;
        }

        public Line Border;
        public Brush Fill;
        public bool NoOverlap;
        public LegendPositions Position;
        public TextEntity Text;
        /// <summary>
        /// Defaults to false, so DrawToCanvas draws nothing until this is set.
        /// </summary>
        public bool Visible;

        /// <summary>
        /// Calculates and draws the legend to the canvas
        /// </summary>
        /// <param name="canvas">The canvas to draw the legend</param>
        /// <param name="Data">The data to display</param>
        public void DrawToCanvas(ref Canvas canvas, List<BaseSeries> Data)
        {
            if (Visible)
            {
                Border Legend = ExtentionMethods.CreateBorder(Border);
                Legend.Background = Fill;

                StackPanel Content = new System.Windows.Controls.StackPanel();
                Content.Margin = new Thickness(2);

                // Series with a null or empty Name get no row; the others appear in list order.
                foreach (var data in Data)
                    if (!String.IsNullOrEmpty(data.Name))
                    {
                        StackPanel con = new System.Windows.Controls.StackPanel();
                        con.Orientation = System.Windows.Controls.Orientation.Horizontal;

                        var dataText = Text.DefaultText(data.Name);
                        con.Children.Add(dataText);

                        // The sample cell is 20 pixels wide and as tall as the name text, so the
                        // line runs from x 3 to x 17 at half height and the marker is centred at x
                        // 10.
                        var Column2Canvas = new Canvas();
                        Column2Canvas.Width = 20;
                        // Measure has to run before DesiredSize holds the text height used for the
                        // cell.
                        dataText.Measure(new Size(1000, 1000));
                        Column2Canvas.Height = dataText.DesiredSize.Height;

                        var line = data.GetLine();
                        line.X1 = 3;
                        line.Y1 = Column2Canvas.Height / 2;
                        line.Y2 = Column2Canvas.Height / 2;
                        line.X2 = Column2Canvas.Width - 3;

                        var point = data.GetDataPoint();
                        Canvas.SetLeft(point, Column2Canvas.Width / 2 - point.Width / 2);
                        Canvas.SetTop(point, Column2Canvas.Height / 2 - point.Height / 2);

                        Column2Canvas.Children.Add(line);
                        Column2Canvas.Children.Add(point);

                        con.Children.Add(Column2Canvas);
                        Content.Children.Add(con);
                    }

                Legend.Child = Content;

                #region Draggable Code

                DraggableControl d = new DraggableControl();

                canvas.Children.Add(d);

                #region Position Calculation

                // The anchor goes to the top centre for Top, the bottom centre for Bottom, the
                // middle of the left or right edge for Left and Right, and the top-right corner
                // for TopRight. On a 400 by 300 canvas, Right anchors at (400, 150). Any other
                // Position keeps centre alignment with the anchor at (0, 0).
                HorizontalAlignment HAlignment = System.Windows.HorizontalAlignment.Center;
                VerticalAlignment VAlignment = System.Windows.VerticalAlignment.Center;
                double nx = 0, ny = 0;

                switch (Position)
                {
                    case LegendPositions.Top:
                        VAlignment = System.Windows.VerticalAlignment.Top;
                        HAlignment = System.Windows.HorizontalAlignment.Center;
                        nx = canvas.Width / 2;
                        ny = 0;
                        break;
                    case LegendPositions.Bottom:
                        VAlignment = System.Windows.VerticalAlignment.Bottom;
                        HAlignment = System.Windows.HorizontalAlignment.Center;
                        nx = canvas.Width / 2;
                        ny = canvas.Height;
                        break;
                    case LegendPositions.Left:
                        VAlignment = System.Windows.VerticalAlignment.Center;
                        HAlignment = System.Windows.HorizontalAlignment.Left;
                        nx = 0;
                        ny = canvas.Height / 2;
                        break;
                    case LegendPositions.Right:
                        VAlignment = System.Windows.VerticalAlignment.Center;
                        HAlignment = System.Windows.HorizontalAlignment.Right;
                        nx = canvas.Width;
                        ny = canvas.Height / 2;
                        break;
                    case LegendPositions.TopRight:
                        VAlignment = System.Windows.VerticalAlignment.Top;
                        HAlignment = System.Windows.HorizontalAlignment.Right;
                        nx = canvas.Width;
                        ny = 0;
                        break;
                }
                #endregion

                d.Content = Legend;
                // Forcing layout gives the legend measured sizes before the margin binding reads
                // ActualWidth and ActualHeight.
                Legend.UpdateLayout();
                // Canvas.Left and Top put the control's top-left corner on the anchor; any shift
                // toward the chosen alignment comes from the margin binding below.
                Canvas.SetLeft(d, nx);
                Canvas.SetTop(d, ny);
                #region Binding Code

                // Align this control to its parent
                MultiBinding margin = new MultiBinding();
                // Binding to ActualHeight, ActualWidth and LayoutTransform makes the converter run
                // again whenever the control is resized or transformed, with the two alignments
                // given to its constructor.
                margin.Bindings.Add(new Binding("ActualHeight") { Source = d });
                margin.Bindings.Add(new Binding("ActualWidth") { Source = d });
                margin.Bindings.Add(new Binding("LayoutTransform") { Source = d });
                margin.Converter = new Culvert.AlignmentConverter(
                    HAlignment,
                    VAlignment);
                margin.NotifyOnSourceUpdated = true;

                // Apply binding
                d.SetBinding(FrameworkElement.MarginProperty, margin);

                #endregion
                #endregion
            }
        }
    }
}
