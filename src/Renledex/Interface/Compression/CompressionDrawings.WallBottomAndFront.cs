/*
 * Draws two views of a wall member onto a WPF Canvas: a bottom view showing the panel thickness,
 * an optional hatched insulation band and each leg's profile, and a front elevation showing the
 * panel outline, leg edges, end block lines, reveals and holes. Both methods place shapes through
 * a CanvasMapper, using its Scale for sizes and MapX/MapY for positions, with Canvas.SetBottom so
 * vertical positions count up from the bottom of the drawing. Lengths read from legs, reveals,
 * holes, thicknesses and end blocks are divided by 12 before mapping, while PanelWidth and Height
 * are used as they are. Every shape is appended to memberCanvas.Children and nothing is removed,
 * so callers that redraw must clear the canvas first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renledex.Core;
using Renledex.Core.Members;
using Renledex.Core.Project;

namespace Renledex.Interface.Compression
{
    public static partial class CompressionDrawings
    {

        /// <summary>
        /// Draws the bottom view of the member; when no mapper is given it builds one sized to the
        /// panel width and the combined panel and leg depth, otherwise the caller's mapper sets
        /// scale and placement. inEndBlock suppresses the insulation band.
        /// </summary>
        public static void DrawWallBottom(ref Canvas memberCanvas,
            CompressionProject c, bool drawOrgin = true, bool inEndBlock = false, CanvasMapper map = null)
        {

            // TotalDepth starts at the panel thickness and later gains the deepest leg on each
            // side; e.g. PanelThickness 8 with an interior leg Depth 12 and an exterior leg Depth
            // 6 gives 8/12 + 1 + 0.5 ≈ 2.167.
            double offset = c.Member.PanelThickness / 12;
            double depth = 0;
            double TotalDepth = offset;
            double interiorLegMax = 0;
            double exteriorLegMax = 0;
            // First pass finds only the deepest valid leg per side; invalid legs and legs whose
            // Side is neither Exterior nor Interior contribute nothing, and with no legs both
            // maxima stay 0.
            for (int legNumber = 0; legNumber < c.Member.Legs.Count(); legNumber++)
            {
                if (c.Member.Legs[legNumber].Valid())
                {
                    if (c.Member.Legs[legNumber].Side == SideLocation.Exterior)
                        if (c.Member.Legs[legNumber].Depth / 12 > exteriorLegMax)
                            exteriorLegMax = c.Member.Legs[legNumber].Depth / 12;
                    if (c.Member.Legs[legNumber].Side == SideLocation.Interior)
                        if (c.Member.Legs[legNumber].Depth / 12 > interiorLegMax)
                            interiorLegMax = c.Member.Legs[legNumber].Depth / 12;
                }
            }
            // TotalDepth is only used to size a new mapper, so a passed-in map ignores it
            // entirely.
            TotalDepth += interiorLegMax + exteriorLegMax;

            double panelWidth = c.Member.PanelWidth;
            double padding = 10;
            if (map == null)
            {
                // The 25-unit padding is applied on both axes and the drawing is centered in the
                // canvas.
                map = new CanvasMapper(panelWidth, TotalDepth, padding * 2.5, padding * 2.5, memberCanvas, HorizontalAlignment.Center,
                    VerticalAlignment.Center);
            }
            // The panel's lower face sits at the deepest interior leg's depth, so interior legs
            // drawn downward from it reach down to the bottom of the mapped area.
            depth = interiorLegMax;
            {
                Rectangle rectPanelLeft = new Rectangle();
                rectPanelLeft.Stroke = Brushes.Black;
                rectPanelLeft.Width = panelWidth * map.Scale;
                // Same height as offset, so the panel rectangle matches the thickness counted in
                // TotalDepth.
                rectPanelLeft.Height = c.Member.PanelThickness / 12 * map.Scale;
                rectPanelLeft.StrokeThickness = 1;
                Canvas.SetLeft(rectPanelLeft, map.MapX(0));
                Canvas.SetBottom(rectPanelLeft, map.MapY(depth));
                memberCanvas.Children.Add(rectPanelLeft);
                if (!inEndBlock)
                {
                    // The insulation band is only drawn for members with more than one wythe and a
                    // positive insulation thickness.
                    if (c.Member.NoOfWythes > 1 && c.Member.InsulationThickness > 0)
                    {
                        rectPanelLeft = new Rectangle();
                        rectPanelLeft.Stroke = Brushes.Black;
                        rectPanelLeft.Width = c.Member.PanelWidth * map.Scale;
                        rectPanelLeft.Height = c.Member.InsulationThickness / 12 * map.Scale;
                        rectPanelLeft.StrokeThickness = 1;
                        Canvas.SetLeft(rectPanelLeft, map.MapX(0));
                        // The band's lower edge is raised above the panel's lower face by the
                        // wythe thickness on the TopInForm side, interior or exterior.
                        if (c.Member.TopInForm == SideLocation.Interior)
                        {
                            Canvas.SetBottom(rectPanelLeft, map.MapY(c.Member.InteriorWytheThickness / 12 + depth));
                        }
                        else
                        {
                            Canvas.SetBottom(rectPanelLeft, map.MapY(c.Member.ExteriorWytheThickness / 12 + depth));
                        }
                        // Builds the hatch fill: a 10 by 10 white tile crossed by two diagonals
                        // forming an X, repeated across the band.
                        VisualBrush vb = new VisualBrush();

                        Canvas c1 = new Canvas();
                        Path DiagonalLine = new Path();
                        Path DiagonalLine2 = new Path();
                        Rectangle r = new Rectangle();
                        r.Fill = Brushes.White;
                        r.Width = 10;
                        r.Height = 10;
                        c1.Children.Add(r);
                        // Path mini-language: the first diagonal runs from the top-left corner to
                        // the bottom-right, the second from the bottom-left to the top-right.
                        DiagonalLine.Data = Geometry.Parse("M 0 0 l 10 10");
                        DiagonalLine2.Data = Geometry.Parse("M 0 10 l 10 -10");
                        c1.Children.Add(DiagonalLine);
                        c1.Children.Add(DiagonalLine2);
                        DiagonalLine.Stroke = Brushes.Black;
                        DiagonalLine2.Stroke = Brushes.Black;
                        // Viewport and Viewbox are both absolute 10 by 10 rectangles, so each tile
                        // maps one to one and the hatch keeps the same pixel size whatever the map
                        // scale.
                        vb.Viewport = new Rect(0, 0, 10, 10);
                        vb.TileMode = TileMode.Tile;
                        vb.ViewportUnits = BrushMappingMode.Absolute;
                        vb.Visual = c1;
                        vb.ViewboxUnits = BrushMappingMode.Absolute;
                        vb.Viewbox = new Rect(0, 0, 10, 10);
                        rectPanelLeft.Fill = vb;
                        memberCanvas.Children.Add(rectPanelLeft);
                    }
                }
            }

            // Second pass draws each valid leg as an open trapezoid below the panel, then masks
            // the panel border where the leg joins it.
            for (int legNumber = 0; legNumber < c.Member.Legs.Count(); legNumber++)
            {
                if (c.Member.Legs[legNumber].Valid())
                {
                    Polyline pline = new Polyline();

                    {
                        PointCollection pc = new PointCollection();
                        Point p = new Point();
                        // Polyline points run top-left, bottom-left, bottom-right, top-right; the
                        // top spans InteriorWidth and the bottom spans ExteriorWidth centered on
                        // it. E.g. Left 24, InteriorWidth 8, ExteriorWidth 6 give x values 2,
                        // 2.083, 2.583 and 2.667 before mapping, with the outer points nudged half
                        // a pixel inward.
                        p.X = map.MapX(c.Member.Legs[legNumber].Left / 12) + .5;
                        // Y values are local to the polyline and grow downward, so the top points
                        // sit at 0 and the bottom points at the scaled leg depth.
                        p.Y = map.Scale * (0);
                        pc.Add(p);
                        Point p2 = new Point();
                        p2.X = map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 24 - c.Member.Legs[legNumber].ExteriorWidth / 24) + .5;
                        p2.Y = map.Scale * (0 + c.Member.Legs[legNumber].Depth / 12);
                        Point p3 = new Point();
                        p3.X = map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 24 + c.Member.Legs[legNumber].ExteriorWidth / 24) - .5;
                        p3.Y = map.Scale * (0 + c.Member.Legs[legNumber].Depth / 12);
                        Point p4 = new Point();
                        p4.X = map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 12) - .5;
                        p4.Y = map.Scale * (0);
                        {
                            pc.Add(p2);
                            pc.Add(p3);
                            pc.Add(p4);
                        }

                        pline.Points = pc;
                    }
                    pline.StrokeThickness = 1;
                    // Places the leg so its lower edge is its own depth below the panel's lower
                    // face, leaving its top edge on that face.
                    Canvas.SetBottom(pline, map.MapY(depth - c.Member.Legs[legNumber].Depth / 12));
                    pline.Stroke = Brushes.Black;
                    // The white fill hides whatever lies behind the leg, and ZIndex 1 keeps it
                    // above shapes left at the default ZIndex.
                    pline.Fill = Brushes.White;
                    Canvas.SetZIndex(pline, 1);

                    // A Polyline is not closed, so no stroke is drawn along the leg's top edge.
                    memberCanvas.Children.Add(pline);
                    {
                        // A 4 pixel white line laid over the panel's lower border across the leg's
                        // interior width, inset 1 pixel at each end, erases that stretch of border
                        // so the leg reads as joined to the panel.
                        Line topLeg = new Line();
                        topLeg.StrokeThickness = 4;
                        Canvas.SetLeft(topLeg, map.MapX(c.Member.Legs[legNumber].Left / 12) + 1);
                        // Lowered 2 pixels so the thick stroke straddles the panel's lower border
                        // rather than sitting above it.
                        Canvas.SetBottom(topLeg, map.MapY(depth) - 2);
                        topLeg.X2 = c.Member.Legs[legNumber].InteriorWidth / 12 * map.Scale - 2;
                        topLeg.Stroke = Brushes.White;
                        memberCanvas.Children.Add(topLeg);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the front elevation in a mapper fitted to PanelWidth by Height within the given
        /// margins; every vertical line spans the full Height.
        /// </summary>
        public static void DrawWallFront(ref Canvas memberCanvas, CompressionProject c, Thickness margins)
        {

            double canvasWidth = c.Member.PanelWidth;
            double canvasHeight = c.Member.Height;

            var map = new CanvasMapper(new Renledex.Core.Geometry.Rect { Width = canvasWidth, Height = canvasHeight }, margins, memberCanvas);
            Rectangle rectPanelLeft = new Rectangle();
            rectPanelLeft.Stroke = Brushes.Black;
            rectPanelLeft.Width = canvasWidth * map.Scale;
            rectPanelLeft.Height = canvasHeight * map.Scale;
            rectPanelLeft.StrokeThickness = 1;
            Canvas.SetLeft(rectPanelLeft, map.MapX(0));
            Canvas.SetBottom(rectPanelLeft, map.MapY(0));
            memberCanvas.Children.Add(rectPanelLeft);
            // For each valid leg, vertical lines mark its edges. With TopInForm Exterior the
            // exterior-width edges are solid, and the interior-width edges are added solid when
            // the interior is wider or dashed when it is narrower; with Interior everything is
            // dashed. Any other TopInForm value draws no leg lines.
            for (int legNumber = 0; legNumber < c.Member.Legs.Count(); legNumber++)
            {

                if (c.Member.TopInForm == SideLocation.Exterior)
                {
                    if (c.Member.Legs[legNumber].Valid())
                    {
                        Line line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.Y2 = canvasHeight * map.Scale;
                        Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 24 - c.Member.Legs[legNumber].ExteriorWidth / 24));
                        Canvas.SetBottom(line, map.MapY(0));
                        memberCanvas.Children.Add(line);
                        line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.Y2 = canvasHeight * map.Scale;
                        Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 24 + c.Member.Legs[legNumber].ExteriorWidth / 24));
                        Canvas.SetBottom(line, map.MapY(0));
                        memberCanvas.Children.Add(line);
                        // When the widths are equal no extra lines are needed, since the centered
                        // exterior edges then fall exactly on Left and Left + InteriorWidth.
                        if (c.Member.Legs[legNumber].InteriorWidth > c.Member.Legs[legNumber].ExteriorWidth)
                        {
                            line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.Y2 = canvasHeight * map.Scale;
                            Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12));
                            Canvas.SetBottom(line, map.MapY(0));
                            memberCanvas.Children.Add(line);
                            line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.Y2 = canvasHeight * map.Scale;
                            Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 12));
                            Canvas.SetBottom(line, map.MapY(0));
                            memberCanvas.Children.Add(line);
                        }
                        if (c.Member.Legs[legNumber].InteriorWidth < c.Member.Legs[legNumber].ExteriorWidth)
                        {
                            line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            // The dash pattern is measured in multiples of StrokeThickness, so
                            // with thickness 1 it gives 3 pixels on and 2 off.
                            line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                            line.Y2 = canvasHeight * map.Scale;
                            Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12));
                            Canvas.SetBottom(line, map.MapY(0));

                            memberCanvas.Children.Add(line);
                            line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                            line.Y2 = canvasHeight * map.Scale;
                            Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 12));
                            Canvas.SetBottom(line, map.MapY(0));
                            memberCanvas.Children.Add(line);
                        }
                    }
                }
                else if (c.Member.TopInForm == SideLocation.Interior)
                {
                    if (c.Member.Legs[legNumber].Valid())
                    {
                        Line line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                        line.Y2 = canvasHeight * map.Scale;
                        Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 24 - c.Member.Legs[legNumber].ExteriorWidth / 24));
                        Canvas.SetBottom(line, map.MapY(0));
                        memberCanvas.Children.Add(line);
                        line = new Line();
                        line.Stroke = Brushes.Black;
                        line.StrokeThickness = 1;
                        line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                        line.Y2 = canvasHeight * map.Scale;
                        Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 24 + c.Member.Legs[legNumber].ExteriorWidth / 24));
                        Canvas.SetBottom(line, map.MapY(0));

                        memberCanvas.Children.Add(line);
                        // Unlike the exterior branch, both wider and narrower interior widths
                        // produce the same dashed pair.
                        if (c.Member.Legs[legNumber].InteriorWidth != c.Member.Legs[legNumber].ExteriorWidth)
                        {
                            line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                            line.Y2 = canvasHeight * map.Scale;
                            Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12));
                            Canvas.SetBottom(line, map.MapY(0));
                            memberCanvas.Children.Add(line);

                            line = new Line();
                            line.Stroke = Brushes.Black;
                            line.StrokeThickness = 1;
                            line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                            line.Y2 = canvasHeight * map.Scale;
                            Canvas.SetLeft(line, map.MapX(c.Member.Legs[legNumber].Left / 12 + c.Member.Legs[legNumber].InteriorWidth / 12));
                            Canvas.SetBottom(line, map.MapY(0));

                            memberCanvas.Children.Add(line);
                        }
                    }
                }

            }
            // End block lines are horizontal dashed lines across the full panel width, drawn only
            // when more than one wythe exists; the top one is measured down from Height, the
            // bottom one up from 0.
            if (c.Member.TopEndBlock > 0)
                if(c.Member.NoOfWythes>1)
                { 
                Line line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                line.X2 = c.Member.PanelWidth * map.Scale;
                Canvas.SetLeft(line, map.MapX(0));
                Canvas.SetBottom(line, map.MapY(canvasHeight - c.Member.TopEndBlock/12));
                memberCanvas.Children.Add(line);
            }

            if (c.Member.BottomEndBlock > 0)
                if(c.Member.NoOfWythes>1)
                {
                Line line = new Line();
                line.Stroke = Brushes.Black;
                line.StrokeThickness = 1;
                line.StrokeDashArray = new DoubleCollection() { 3, 2, 3, 2 };
                line.X2 = c.Member.PanelWidth * map.Scale;
                Canvas.SetLeft(line, map.MapX(0));
                Canvas.SetBottom(line, map.MapY(c.Member.BottomEndBlock/12));
                memberCanvas.Children.Add(line);
            }

            // Reveals with any zero or negative height, width or depth are skipped; the rest are
            // dark green rectangles placed at their XLoc and YLoc from the panel's lower-left
            // corner.
            for (int reveal = 0; reveal < c.Member.Reveals.Count; reveal++)
            {

                if (c.Member.Reveals[reveal].Height > 0 && c.Member.Reveals[reveal].Width > 0 && c.Member.Reveals[reveal].Depth > 0)
                {
                    Rectangle rect = new Rectangle();
                    rect.Stroke = Brushes.DarkGreen;
                    rect.Width = c.Member.Reveals[reveal].Width / 12 * map.Scale;
                    rect.Height = c.Member.Reveals[reveal].Height / 12 * map.Scale;
                    rect.StrokeThickness = 1;
                    // Only reveals on the exterior face get a dash pattern; all others are drawn
                    // solid.
                    if (c.Member.Reveals[reveal].Face == SideLocation.Exterior)
                        rect.StrokeDashArray = new DoubleCollection() { 2, -2 };
                    Canvas.SetLeft(rect, map.MapX(c.Member.Reveals[reveal].XLoc / 12));
                    Canvas.SetBottom(rect, map.MapY(c.Member.Reveals[reveal].YLoc / 12));
                    memberCanvas.Children.Add(rect);
                }
            }
            
            // Every hole is drawn as a blue rectangle crossed by two diagonals, with no dimension
            // check as done for reveals, so zero-sized holes still add their shapes.
            foreach (var hole in c.Member.Holes)
            {
                Rectangle rect = new Rectangle();
                rect.Stroke = Brushes.Blue;
                rect.Width = hole.Width / 12 * map.Scale;
                rect.Height = hole.Height / 12 * map.Scale;
                rect.StrokeThickness = 1;
                Canvas.SetLeft(rect, map.MapX(hole.XLoc / 12));
                Canvas.SetBottom(rect, map.MapY(hole.YLoc / 12));
                memberCanvas.Children.Add(rect);
                // Both diagonals share the rectangle's left and bottom position; the first runs
                // from local (0,0) to (width,height), the second from (0,height) to (width,0),
                // giving an X across the hole.
                Line line = new Line();
                line.Stroke = rect.Stroke;
                line.StrokeThickness = rect.StrokeThickness;
                line.X2 = hole.Width * map.Scale / 12;
                line.Y2 = hole.Height * map.Scale / 12;
                Canvas.SetLeft(line, map.MapX(hole.XLoc / 12));
                Canvas.SetBottom(line, map.MapY(hole.YLoc / 12));
                memberCanvas.Children.Add(line);
                line = new Line();
                line.Stroke = rect.Stroke;
                line.StrokeThickness = rect.StrokeThickness;
                line.Y1 = hole.Height * map.Scale / 12;
                line.X2 = hole.Width * map.Scale / 12;
                Canvas.SetLeft(line, map.MapX(hole.XLoc / 12));
                Canvas.SetBottom(line, map.MapY(hole.YLoc / 12));
                memberCanvas.Children.Add(line);
            }
        }
    }
}
