/*
 * Draws a compression member turned on its side onto a WPF canvas, with the panel's height running
 * horizontally and its width vertically. It picks a drawing scale that keeps the canvas within
 * MaxHeight, stores that scale on the member's output and sizes the canvas. It then builds a
 * CanvasMapper that places every later shape. On that frame it adds the outline, dashed end-block
 * lines, crossed-out holes and reveal boxes, then passes the critical and additional sections to
 * DrawSectionLines, whose controls come back through sections.
 */
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

using Renledex.Core;
using Renledex.Core.Wall;
using Renledex.Core.Project;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        public static void DrawExtentsFrontOnSide(ref Canvas memberCanvas, CompressionProject c, out List<DraggableControl> sections)
        {
            // Starts empty, so a null project still leaves the caller with a usable list.
            sections = new List<DraggableControl>();
            // The break at the end means the body runs at most once, so this loop acts as a null
            // check on c.
            while(c != null)
            {
                // Draw the true demensions of the wall
                double scaling = memberCanvas.MaxHeight / memberCanvas.Width * c.Member.Height / c.Member.PanelWidth;
                // A ratio of 1 or more fits in true proportion and draws at scale 1.
                c.Member.Output.HorizontalPanelDrawingScale = System.Math.Min(scaling, 1);
                // Below scale 1 the length axis is stretched by 1/scale. Example: canvas Width
                // 400, MaxHeight 100, Height 20, PanelWidth 10 give scaling 0.5, panelLength 40
                // and a canvas height of 400*10/40 = 100, exactly MaxHeight. At scale 1 the height
                // comes out at or under MaxHeight.
                double panelLength = c.Member.Height / c.Member.Output.HorizontalPanelDrawingScale;
                memberCanvas.Height = memberCanvas.Width * (double)(c.Member.PanelWidth / panelLength);
                CanvasMapper mapper = new CanvasMapper(panelLength, c.Member.PanelWidth, 0.0, 0.0, memberCanvas, System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center);

                // Outline of Member
                Rectangle outline = new Rectangle();
                outline.Stroke = Brushes.Black;
                outline.Width = panelLength * mapper.Scale;
                outline.Height = c.Member.PanelWidth * mapper.Scale;
                outline.StrokeThickness = 1;
                Canvas.SetLeft(outline, mapper.MapX(0.0));
                Canvas.SetTop(outline, mapper.MapY(0.0));
                memberCanvas.Children.Add(outline);
                // Front Edge of Member
                Line bottomline = new Line();
                bottomline.Stroke = Brushes.Black;
                bottomline.StrokeThickness = 1;
                bottomline.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                bottomline.Y2 = c.Member.PanelWidth * mapper.Scale;
                // Measured back from the right end, TopEndBlock/12 in from panelLength. The line
                // is always built but is added only for a positive top end block on a member with
                // more than one wythe.
                Canvas.SetLeft(bottomline, mapper.MapX(panelLength - c.Member.TopEndBlock / (double)12));
                Canvas.SetTop(bottomline, mapper.MapY(0.0));
                if (c.Member.TopEndBlock > 0 && c.Member.NoOfWythes > 1)
                    memberCanvas.Children.Add(bottomline);

                Line midEndBlockLine = new Line();
                midEndBlockLine.Stroke = Brushes.Black;
                midEndBlockLine.StrokeThickness = 1;
                midEndBlockLine.StrokeDashArray = new DoubleCollection(new double[] { 3, 2, 3, 2 });
                midEndBlockLine.Y2 = c.Member.PanelWidth * mapper.Scale;
                if (c.Member.BottomEndBlock > 0 && c.Member.NoOfWythes > 1)
                {
                    // The bottom end block is measured in from the left edge, mirroring the top
                    // one.
                    Canvas.SetLeft(midEndBlockLine, mapper.MapX(c.Member.BottomEndBlock / (double)12));
                    Canvas.SetTop(midEndBlockLine, mapper.MapY(0.0));
                    memberCanvas.Children.Add(midEndBlockLine);
                }


                for (int i = 0; i < c.Member.Holes.Count; ++i)
                {
                    // Holes with a zero or negative dimension are skipped. Because the member lies
                    // on its side, a hole's YLoc and Height run horizontally and its XLoc and
                    // Width run vertically.
                    if (c.Member.Holes[i].Height > 0 && c.Member.Holes[i].Width > 0)
                    {
                        Rectangle rect = new Rectangle();
                        Canvas.SetLeft(rect, mapper.MapX(c.Member.Holes[i].YLoc / (double)12));
                        Canvas.SetTop(rect, mapper.MapY(c.Member.Holes[i].XLoc / (double)12));
                        rect.Width = c.Member.Holes[i].Height / 12 * mapper.Scale;
                        rect.Height = c.Member.Holes[i].Width / 12 * mapper.Scale;
                        // Children added later render on top, so the white fill hides any dashed
                        // end-block lines beneath the opening.
                        rect.Fill = new SolidColorBrush(Colors.White);
                        rect.Stroke = Brushes.Black;
                        rect.StrokeThickness = 1.0;
                        memberCanvas.Children.Add(rect);

                        // rising starts at the hole's lower-left corner and climbs right through a
                        // negative Y2, while falling starts at the upper-left corner. Together
                        // they cross out the opening.
                        Line rising = new Line();
                        rising.Stroke = Brushes.Black;
                        rising.StrokeThickness = 1;
                        rising.X2 = c.Member.Holes[i].Height / 12 * mapper.Scale;
                        rising.Y2 = -c.Member.Holes[i].Width / 12 * mapper.Scale;
                        Canvas.SetLeft(rising, mapper.MapX(c.Member.Holes[i].YLoc / (double)12));
                        Canvas.SetTop(rising, mapper.MapY(c.Member.Holes[i].XLoc / (double)12 + c.Member.Holes[i].Width / 12));
                        memberCanvas.Children.Add(rising);

                        Line falling = new Line();
                        falling.Stroke = Brushes.Black;
                        falling.StrokeThickness = 1;
                        falling.X2 = c.Member.Holes[i].Height / 12 * mapper.Scale;
                        falling.Y2 = c.Member.Holes[i].Width / 12 * mapper.Scale;
                        Canvas.SetLeft(falling, mapper.MapX(c.Member.Holes[i].YLoc / (double)12));
                        Canvas.SetTop(falling, mapper.MapY(c.Member.Holes[i].XLoc / (double)12));
                        memberCanvas.Children.Add(falling);
                    }
                }

                for (int i = 0; i < c.Member.Reveals.Count; ++i)
                {
                    // A reveal needs all three dimensions positive. It is drawn as an unfilled box
                    // with no cross, which sets it apart from a hole.
                    if (c.Member.Reveals[i].Height > 0 && c.Member.Reveals[i].Width > 0 && c.Member.Reveals[i].Depth > 0)
                    {
                        Rectangle rect = new Rectangle();
                        Canvas.SetLeft(rect, mapper.MapX(c.Member.Reveals[i].YLoc / (double)12));
                        Canvas.SetTop(rect, mapper.MapY(c.Member.Reveals[i].XLoc / (double)12));
                        rect.Width = c.Member.Reveals[i].Height / 12 * mapper.Scale;
                        rect.Height = c.Member.Reveals[i].Width / 12 * mapper.Scale;
                        rect.Stroke = Brushes.Black;
                        rect.StrokeThickness = 1.0;
                        memberCanvas.Children.Add(rect);
                    }
                }
                // Section lines are added last, so they sit above every other shape. The returned
                // list replaces the empty one.
                sections = DrawSectionLines(memberCanvas, c.Member.Output.CriticalSections, c.Member.Output.AdditionalSections);
                break; // break out of while loop
            }
        }
        
    }
}
