/*
 * Draws a side section of a wall member onto a WPF canvas and supplies a crosshatch brush. The
 * outline's width is the panel thickness plus the deepest valid leg on each side, and its height
 * is the member height. Thickness, depth and location values are divided by 12.0 to put them in
 * the same units as Height. A CanvasMapper built from that outline turns model coordinates into
 * canvas positions for every shape. The outline, leg divider lines, optional insulation, hole
 * lines, reveals and a support marker are then added to the canvas in that order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core;
using Renledex.Core.Project;
using Renledex.Core.Members;


namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {
        /// <summary>
        /// The canvas must already be sized, since the CanvasMapper fits the outline into it.
        /// exteriorPos is not read in the body.
        /// </summary>
        public static void DrawWallSide(ref Canvas memberCanvas, CompressionProject c, bool bDrawInsulation, 
                                        bool bDrawSupports, double exteriorPos, Thickness margins)
        {
            // get dimensions for overall rect
            var width = c.Member.PanelThickness / 12.0;
            var interiorLegDepth = 0.0;
            var exteriorLegDepth = 0.0;

            // Keeps only the deepest valid leg on each side, skipping invalid legs. If a side has
            // no valid leg its depth stays 0, and its divider line is not drawn. For example,
            // exterior legs of 6 and 10 give exteriorLegDepth = 10/12.
            for (var x = 0; x < c.Member.Legs.Count(); x++)
            {
                if (c.Member.Legs[x].Valid())
                {
                    if (c.Member.Legs[x].Side == SideLocation.Exterior && (c.Member.Legs[x].Depth / 12.0) > exteriorLegDepth)
                        exteriorLegDepth = c.Member.Legs[x].Depth / 12.0;
                    if (c.Member.Legs[x].Side == SideLocation.Interior && (c.Member.Legs[x].Depth / 12.0) > interiorLegDepth)
                        interiorLegDepth = c.Member.Legs[x].Depth / 12.0;
                }
            }

            // The total width covers the panel plus one leg depth per side. For a 12.0 panel with
            // a 6.0 interior leg and no exterior leg, width = 1.0 + 0.5 = 1.5.
            width += interiorLegDepth + exteriorLegDepth;

            var height = c.Member.Height;
            var insulationPos = 0.0;
            // insulationPos is the x offset where the panel body starts when the top is not
            // exterior. With the numbers above and the top not interior, insulationPos = 1.5 - 0.5
            // = 1.0.
            if (c.Member.TopInForm == SideLocation.Interior)
                insulationPos = interiorLegDepth;
            else
                insulationPos = width - interiorLegDepth;

            // draw overall rect
            var rect = new Core.Geometry.Rect {Height = height, Width = width};

            // Scale converts model lengths to canvas pixels. MapX and MapY give the Left and
            // Bottom offsets used with Canvas.SetLeft and Canvas.SetBottom.
            var cm = new CanvasMapper(rect, margins, memberCanvas);

            var border = new Border();
            border.BorderThickness = new Thickness(1.0);
            border.BorderBrush = Brushes.Black;
            // Border sizes are scaled lengths rather than mapped positions. The outline is
            // anchored at the model origin.
            border.Width = width * cm.Scale;
            border.Height = height * cm.Scale;
            Canvas.SetLeft(border, cm.MapX(0.0));
            Canvas.SetBottom(border, cm.MapY(0.0));
            memberCanvas.Children.Add(border);

            // Draws a vertical line where the exterior leg meets the panel. Only Y2 is set, so the
            // line rises from its bottom anchor through the full scaled height.
            if (exteriorLegDepth > 0.0)
            {
                var Line = new Line();
                Canvas.SetBottom(Line, cm.MapY(0));
                Canvas.SetLeft(Line, cm.MapX(exteriorLegDepth));
                Line.Stroke = Brushes.Black;
                Line.StrokeThickness = 1;
                Line.Y2 = height * cm.Scale;
                memberCanvas.Children.Add(Line);
            }

            if (interiorLegDepth > 0.0)
            {
                var Line = new Line();
                Canvas.SetBottom(Line, cm.MapY(0));
                // The interior divider is placed at insulationPos, not at interiorLegDepth. It
                // therefore moves to width - interiorLegDepth when the top is not interior.
                Canvas.SetLeft(Line, cm.MapX(insulationPos));
                Line.Stroke = Brushes.Black;
                Line.StrokeThickness = 1;
                Line.Y2 = height * cm.Scale;
                memberCanvas.Children.Add(Line);
            }
            
            if (bDrawInsulation)
            {
                // Insulation is drawn only for more than one wythe and a positive insulation
                // thickness. Its height is what remains between the bottom and top end blocks.
                if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
                {
                    var ins = new Border();
                    ins.BorderBrush = Brushes.Black;
                    ins.Width = (c.Member.InsulationThickness / 12.0) * cm.Scale;
                    // This returns from DrawWallSide itself. When the end blocks leave no height,
                    // holes, reveals and supports are not drawn either.
                    if ((height - (c.Member.BottomEndBlock / 12.0) - (c.Member.TopEndBlock / 12.0)) <= 0.0)
                        return;
                    ins.Height = (height - (c.Member.BottomEndBlock / 12.0) - (c.Member.TopEndBlock / 12.0))  * cm.Scale;
                    ins.BorderThickness = new Thickness(1.0);
                    // The insulation starts after the exterior wythe, measured from the origin or
                    // from insulationPos depending on which side is on top.
                    if (c.Member.TopInForm == SideLocation.Exterior)
                        Canvas.SetLeft(ins, cm.MapX(c.Member.ExteriorWytheThickness / 12.0));
                    else
                        Canvas.SetLeft(ins, cm.MapX((c.Member.ExteriorWytheThickness / 12.0) + insulationPos));
                    Canvas.SetBottom(ins, cm.MapY(c.Member.BottomEndBlock / 12.0));

                    memberCanvas.Children.Add(ins);
                }
            }
            
            // Each hole becomes two blue horizontal lines, at YLoc and at YLoc + Height. Both
            // lines span only the panel thickness and leave out the legs.
            foreach (var hl in c.Member.Holes)
            {
                var line = new Line();
                line.Stroke = Brushes.Blue;
                line.StrokeThickness = 1.0;
                line.X2 = ((c.Member.PanelThickness / 12.0) * cm.Scale);
                if (c.Member.TopInForm == SideLocation.Exterior)
                    Canvas.SetLeft(line, cm.MapX(0.0));
                else
                    Canvas.SetLeft(line, cm.MapX(insulationPos));
                Canvas.SetBottom(line, cm.MapY(hl.YLoc / 12.0));

                memberCanvas.Children.Add(line);

                line = new Line();
                line.Stroke = Brushes.Blue;
                line.StrokeThickness = 1.0;
                line.X2 = ((c.Member.PanelThickness / 12.0) * cm.Scale);
                if (c.Member.TopInForm == SideLocation.Exterior)
                    Canvas.SetLeft(line, cm.MapX(0.0));
                else
                    Canvas.SetLeft(line, cm.MapX(insulationPos));
                Canvas.SetBottom(line, cm.MapY((hl.YLoc + hl.Height) / 12.0));

                memberCanvas.Children.Add(line);
            }

            // Each reveal is a white-filled rectangle at its YLoc. By default it starts at the
            // panel's left edge, at 0 or insulationPos.
            foreach (var r in c.Member.Reveals)
            {
                var rev = new System.Windows.Shapes.Rectangle();
                rev.Stroke = Brushes.DarkGreen;
                var RevealStrokeThickness = 1.0;
                rev.StrokeThickness = RevealStrokeThickness;
                rev.Fill = Brushes.White;
                rev.Height = (r.Height / 12.0) * cm.Scale;
                // The extra pixel of width, together with the -1 shift for interior reveals, makes
                // the rectangle overlap one more pixel on the panel-face side.
                rev.Width = ((r.Depth / 12.0) * cm.Scale) + 1.0;
                if (c.Member.TopInForm == SideLocation.Exterior)
                    Canvas.SetLeft(rev, cm.MapX(0.0));
                else
                    Canvas.SetLeft(rev, cm.MapX(insulationPos));
                // Interior-face reveals are moved to the far face. With PanelThickness 8 and Depth
                // 1 and the top exterior, the left offset is MapX(7/12) - 1.
                if (r.Face == SideLocation.Interior)
                {
                    if (c.Member.TopInForm == SideLocation.Exterior)
                        Canvas.SetLeft(rev, cm.MapX(((c.Member.PanelThickness - r.Depth) / 12.0)) - 1.0);
                    else
                        Canvas.SetLeft(rev, cm.MapX(((c.Member.PanelThickness - r.Depth) / 12.0) + insulationPos) - 1.0);
                }
                Canvas.SetBottom(rev, cm.MapY(r.YLoc / 12.0));
                // A z-index of 1 keeps the white-filled reveal above the outline and lines added
                // with the default index of 0.
                Panel.SetZIndex(rev, 1);
                memberCanvas.Children.Add(rev);
            }

            if (bDrawSupports)
            {
                // The support marker is built in canvas pixels after mapping, so its 8-pixel size
                // does not change with Scale.
                var tabWidth = 8.0;
                Point topPoint = new Point();
                // The tip sits at the top corner on the exterior face side. The base is 8 pixels
                // outward from that face, with its corners 4 pixels above and below the tip,
                // forming a filled triangle.
                if (c.Member.ExteriorFaceSide == Core.Members.CompressionMember.ExtFaceSide.Left)
                    topPoint.X = cm.MapX(0);
                else
                    topPoint.X = cm.MapX(width);
                topPoint.Y = cm.MapY(height);
                Point lowerPoint = new Point();
                if (c.Member.ExteriorFaceSide == Core.Members.CompressionMember.ExtFaceSide.Left)
                    lowerPoint.X = topPoint.X - tabWidth;
                else
                    lowerPoint.X = topPoint.X + tabWidth;
                lowerPoint.Y = topPoint.Y + (tabWidth / 2.0);
                Point middlePoint = new Point();
                if (c.Member.ExteriorFaceSide == Core.Members.CompressionMember.ExtFaceSide.Left)
                    middlePoint.X = topPoint.X - tabWidth;
                else
                    middlePoint.X = topPoint.X + tabWidth;
                middlePoint.Y = topPoint.Y - (tabWidth / 2.0);
                Polygon poly = new Polygon();
                poly.Stroke = Brushes.Black;
                poly.Fill = Brushes.Black;
                poly.StrokeThickness = 1.0;
                var pc = new PointCollection();
                pc.Add(topPoint);
                pc.Add(lowerPoint);
                pc.Add(middlePoint);
                poly.Points = pc;
                memberCanvas.Children.Add(poly);
            }
        }

        public static VisualBrush HatchBrush()
        {
            // Absolute viewport and viewbox units make each tile 7 by 7 device-independent units,
            // whatever the size of the element being filled. Tiling repeats the pattern.
            VisualBrush vb = new VisualBrush() { TileMode = TileMode.Tile, Viewport = new Rect(0d, 0d, 7d, 7d), 
                            ViewportUnits = BrushMappingMode.Absolute, Viewbox = new Rect(0d, 0d, 7d, 7d), 
                            ViewboxUnits = BrushMappingMode.Absolute };
            Canvas canvas = new Canvas();
            Rectangle rect = new Rectangle();
            rect.Fill = System.Windows.Media.Brushes.White;
            rect.Width = 7d;
            rect.Height = 7d;
            // The two diagonals cross corner to corner over the white square, giving an X in each
            // tile. Adjacent tiles join these into a continuous crosshatch.
            Path path1 = new Path();
            path1.Stroke = System.Windows.Media.Brushes.Black;
            path1.StrokeThickness = 0.5f;
            path1.Data = System.Windows.Media.Geometry.Parse("M 0 0 l 7 7");
            Path path2 = new Path();
            path2.Stroke = System.Windows.Media.Brushes.Black;
            path2.StrokeThickness = 0.5f;
            path2.Data = System.Windows.Media.Geometry.Parse("M 0 7 l 7 -7");

            canvas.Children.Add(rect);
            canvas.Children.Add(path1);
            canvas.Children.Add(path2);
            vb.Visual = canvas;

            return vb;
        }
    }
}
