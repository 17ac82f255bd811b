/*
 * Holds text styling settings and turns them into a TextEntry through DefaultText. A TextEntry is
 * a Border whose only child is a styled TextBlock. DrawTitleOnCanvas uses DefaultText to place a
 * title at the top centre of a canvas. The title's margin is bound to its measured size and layout
 * transform through an alignment converter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Renledex.Graphics.Graphs
{
    public class TextEntity
    {
        /// <summary>
        /// The border template starts hidden and the fill transparent. So a default title shows
        /// black 11-point Arial text with no border and no background colour.
        /// </summary>
        public TextEntity()
        {
            FontFamily = new FontFamily("Arial");
            Border = new Line();
            Border.Visibility = Visibility.Hidden;
            Fill = Brushes.Transparent;
            FontSize = 11;
            Visible = true;
            Foreground = Brushes.Black;
        }

        public HorizontalAlignment HorizontalAlignment;
        public VerticalAlignment VerticalAlignment;
        public double TextAngle;
        public string Text;
        public FontFamily FontFamily;
        public FontWeight FontWeight;
        public FontStretch FontStretch;
        public double FontSize;
        public FontStyle FontStyle;
        public Brush Foreground;
        public Line Border;
        public Brush Fill;
        public bool Visible;

        internal void DrawTitleOnCanvas(ref Canvas canvas)
        {
            ///Do not Draw Title if not visible
            if (!Visible) return;
            TextEntry title = DefaultText();

            MultiBinding MyMultiBinding = new MultiBinding();

            //Add a multibinding to find the middle of the width/height rectangle:
            MyMultiBinding.Bindings.Add(new Binding("ActualWidth") { Source = title });
            // ActualWidth and ActualHeight are only known after layout. Binding to them lets the
            // margin update once the text has been measured.
            MyMultiBinding.Bindings.Add(new Binding("ActualHeight") { Source = title });

            //Add a multibinding to find the middle of the width/height rectangle:
            MyMultiBinding.Bindings.Add(new Binding("LayoutTransform") { Source = title });

            MyMultiBinding.NotifyOnSourceUpdated = true;

            //The converter then takes the layout transform into consideration when calculating the margin:
            MyMultiBinding.Converter = new Culvert.AlignmentConverter(HorizontalAlignment.Center, VerticalAlignment.Top);

            //Set Title Center Align to Top of Canvas
            Canvas.SetLeft(title, (double.IsNaN(canvas.Width) ? canvas.ActualWidth : canvas.Width) / 2);

            Canvas.SetTop(title, 0);

            title.SetBinding(FrameworkElement.MarginProperty, MyMultiBinding);

            canvas.Children.Add(title);
        }

        internal TextEntry DefaultText(string text = "")
        {
            var TextEntry = new TextEntry();

            // Both an omitted argument and an explicit empty string fall back to the Text field.
            if (text == "")
            {
                TextEntry.TextBlock.Text = Text;
            }
            else
            {
                TextEntry.TextBlock.Text = text;
            }

            TextEntry.Background = Fill;

            TextEntry.TextBlock.FontFamily = FontFamily;
            TextEntry.TextBlock.FontSize = FontSize;
            TextEntry.TextBlock.FontStretch = FontStretch;
            TextEntry.TextBlock.FontStyle = FontStyle;
            TextEntry.TextBlock.FontWeight = FontWeight;
            TextEntry.TextBlock.Foreground = Foreground;
            TextEntry.TextBlock.HorizontalAlignment = HorizontalAlignment;
            TextEntry.TextBlock.VerticalAlignment = VerticalAlignment;

            // The TextEntry takes only the horizontal alignment. The vertical alignment applies to
            // the inner TextBlock alone.
            TextEntry.HorizontalAlignment = HorizontalAlignment;

            // Border acts as a template. Only its StrokeThickness and Stroke are used, and only
            // when it is made visible.
            if (Border.Visibility == Visibility.Visible)
            {
                TextEntry.BorderThickness = new Thickness(Border.StrokeThickness);
                TextEntry.BorderBrush = Border.Stroke;
            }

            return TextEntry;
        }
    }

    public class TextEntry : Border
    {
        public TextEntry()
        {
            TextBlock = new TextBlock();
        }

        /// <summary>
        /// Reads and writes the Border's Child. The getter returns null if Child has been replaced
        /// by something other than a TextBlock.
        /// </summary>
        public TextBlock TextBlock
        {
            get
            {
                return Child as TextBlock;
            }
            set
            {
                Child = value;
            }
        }
    }
}
