/*
 * Builds a draggable vertical marker for a parent canvas: a dashed blue line inside a narrow
 * border, with a round blue badge showing the identifier above it, all held in an inner canvas
 * that becomes this control's content. Bindings tie the heights of this control, its inner canvas
 * and the border to the parent canvas's Height, and the outer control is dragged only sideways.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Renledex.Interface.Compression
{
    public class SectionSelection : DraggableControl
    {
        public string id;
        private Canvas parCan;

        /// <summary>
        /// Sets nothing, so id stays null and the control has no content.
        /// </summary>
        public SectionSelection(string p)
        {
        }   

        public SectionSelection(string p, Canvas parCan)
        {
            id = p;

            Border border = new Border()
            {
                Height = parCan.Height,
                Width = 20
            };
            System.Windows.Shapes.Line l = new System.Windows.Shapes.Line()
            {
                Stroke = Brushes.Blue,
                StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] {5,5}),
            };

            // The border's Height follows this control's Height, which is bound below to the
            // parent's Height, so the border tracks the parent canvas.
            System.Windows.Data.Binding b = new System.Windows.Data.Binding("Height")
            {
                Source = this
            };
            BindingOperations.SetBinding(border, Border.HeightProperty, b);
            BindingOperations.SetBinding(l, System.Windows.Shapes.Line.Y2Property, b);
            border.Child = l;

            // The badge holder uses drag mode None, so only the outer control handles dragging.
            DraggableControl dc = new DraggableControl
            {
                DragMode = DraggableControl.DragModes.None
            };
            // YMin of -20 matches the Canvas.SetTop of -20 below, which places the 20-high badge
            // fully above the top of the line.
            dc.YMin = -20;
            b = new System.Windows.Data.Binding("ActualHeight")
            {
                Source = parCan
            };
            // YMax follows the parent's ActualHeight as it changes.
            b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(dc, DraggableControl.YMaxProperty, b);
            Canvas.SetTop(dc, -20);

            Border badge = new Border();
            badge.Width = 20;
            badge.Height = 20;
            badge.CornerRadius = new CornerRadius(10);
            badge.BorderThickness = new System.Windows.Thickness(1);
            badge.BorderBrush = Brushes.Blue;
            TextBlock tb = new TextBlock();
            badge.Child = tb;
            tb.Text = p.ToString();
            tb.Foreground = Brushes.Blue;
            tb.TextAlignment = System.Windows.TextAlignment.Center;
            dc.Content = badge;
            l.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            l.Y2 = parCan.Height;


            Canvas c = new Canvas()
            {
                Width = 10,
                 Background = Brushes.Transparent,
            };
            c.Children.Add(dc);
            c.Children.Add(border);
            base.Content = c;
            Canvas.SetTop(border, 0);
            Canvas.SetTop(this, 0);
            b = new System.Windows.Data.Binding("Height")
            {
                Source = parCan
            };
            // The same binding drives the height of this control and of its inner canvas.
            BindingOperations.SetBinding(this, FrameworkElement.HeightProperty, b);
            BindingOperations.SetBinding(c, FrameworkElement.HeightProperty, b);
            Width = 20;
            // Drags on the whole marker move it only horizontally.
            DragMode = DraggableControl.DragModes.Horizontal;
            this.parCan = parCan;
        }
       
    }
}
