/*
 * Draws a strip footing's cross-section, with an optional pedestal, as WPF shapes on a Canvas, and
 * can add dimension annotations or reinforcement bars on top. Every public method first calls
 * DrawStripFooting to draw the outline. It then builds its own CanvasMapper from the same slab
 * width, total height and margin arguments of 4 * spacing (60), so its later coordinates land on
 * that outline. A change to these mapper arguments has to be made in all four places. Dimensions
 * go through DrawDimension, which measures each label's text and passes the geometry to the
 * Graphics.Dimension helpers. Nothing here clears the canvas, so each call adds children to
 * whatever it already holds.
 */
using Renledex.Core;
using Renledex.Core.Geometry;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Graphics.Dimension;
using Renledex.Utilities;
using Renledex.Utilities.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;

namespace Renledex.Interface.Foundation
{
    /// <summary>
    /// Holds no state: every method takes the canvas and project as arguments and keeps nothing
    /// between calls.
    /// </summary>
    public static class FoundationDrawings
    {
        /// <summary>
        /// Creates and draws a footing and pedestal on a <see cref="Canvas"/> object.
        /// </summary>
        /// <param name="memberCanvas">The <see cref="Canvas"/> object.</param>
        public static void DrawStripFooting(ref Canvas memberCanvas, StripFootingProject s)
        {
            // Width is the slab width, and height stacks the pedestal on the slab. With SlabWidth
            // 48, SlabThickness 12 and PedHeight 24, the mapper fits a 48 by 36 section. Lengths
            // are divided by 12 before FeetToString elsewhere in this class, so these values are
            // inches.
            double maxX = s.Member.SlabWidth, maxY = s.Member.SlabThickness + s.Member.PedHeight;

            double spacing = 15; // Percent
            // The margins are 60 for a spacing of 15. The dimension and rebar methods rebuild the
            // mapper with these same numbers, which keeps their shapes aligned with this outline.
            CanvasMapper mapper = new CanvasMapper(maxX, maxY, 4 * spacing, 4 * spacing, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            // Without a positive pedestal height and width, the section is a single rectangle.
            // maxY still includes PedHeight, so a positive height with zero width gives a
            // rectangle PedHeight taller than the slab.
            if ((s.Member.PedHeight <= 0) || (s.Member.PedWidth <= 0))
            {
                Rectangle slab = new Rectangle();
                memberCanvas.Children.Add(slab);
                slab.StrokeThickness = 1;
                // The Rectangle has no coordinate system of its own, so its size is set by
                // multiplying model lengths by mapper.Scale.
                slab.Width = maxX * mapper.Scale;
                slab.Height = maxY * mapper.Scale;
                slab.Stroke = System.Windows.Media.Brushes.Black;
                Canvas.SetLeft(slab, mapper.MapX(0)); //The squared rectangle point of lower left
                Canvas.SetBottom(slab, mapper.MapY(0)); //The squared rectangle point of lower left
            }
            else
            {
                Polygon footing = new Polygon();
                // The twelve points trace the perimeter counter-clockwise on screen: up the slab's
                // left edge, over the pedestal with its key notch, and back down the right side.
                Point a,b,c,d,e,f,g,h,i,j,k,l;

                // The points are already scaled, and y is negated because WPF's y axis grows
                // downward, so the outline climbs from a at the bottom-left corner. In a sample
                // with SlabThickness 12, PedLocation 18 and a top at 36, the path runs a(0,0), up
                // to b at y 12, across to c at x 18, then up to d at y 36.
                a = new Point(0, 0);
                b = new Point(0, -s.Member.SlabThickness * mapper.Scale);
                c = new Point(s.Member.PedLocation * mapper.Scale, -s.Member.SlabThickness * mapper.Scale);
                d = new Point(s.Member.PedLocation * mapper.Scale, -maxY * mapper.Scale);
                // Points e to h cut a notch KeyDepth deep into the pedestal top, centred on
                // WallLocation and WallThickness wide. With WallLocation 24 and WallThickness 8,
                // the notch runs from x 20 to x 28. With KeyDepth 0, f and g sit on the top edge
                // and the notch flattens to a line.
                e = new Point((s.Member.WallLocation - s.Member.WallThickness / 2) * mapper.Scale, -maxY * mapper.Scale);
                f = new Point((s.Member.WallLocation - s.Member.WallThickness / 2) * mapper.Scale, (-maxY + s.Member.KeyDepth) * mapper.Scale);
                g = new Point((s.Member.WallLocation + s.Member.WallThickness / 2) * mapper.Scale, (-maxY + s.Member.KeyDepth) * mapper.Scale);
                h = new Point((s.Member.WallLocation + s.Member.WallThickness / 2) * mapper.Scale, -maxY * mapper.Scale);
                // i and j come down the pedestal's right face (x 30 for PedWidth 12), then k and l
                // finish along the slab's right edge. The Polygon closes l back to a by itself.
                i = new Point((s.Member.PedLocation + s.Member.PedWidth) * mapper.Scale, -maxY * mapper.Scale);
                j = new Point((s.Member.PedLocation + s.Member.PedWidth) * mapper.Scale, -s.Member.SlabThickness * mapper.Scale);
                k = new Point(s.Member.SlabWidth * mapper.Scale, -s.Member.SlabThickness * mapper.Scale);
                l = new Point(s.Member.SlabWidth * mapper.Scale, 0);
                // The points must stay in perimeter order; any other order makes the outline cross
                // itself.
                PointCollection perimeter = new PointCollection();
                perimeter.Add(a);
                perimeter.Add(b);
                perimeter.Add(c);
                perimeter.Add(d);
                perimeter.Add(e);
                perimeter.Add(f);
                perimeter.Add(g);
                perimeter.Add(h);
                perimeter.Add(i);
                perimeter.Add(j);
                perimeter.Add(k);
                perimeter.Add(l);

                footing.Points = perimeter;
                memberCanvas.Children.Add(footing);
                footing.StrokeThickness = 1;
                footing.Stroke = System.Windows.Media.Brushes.Black;
                Canvas.SetLeft(footing, mapper.MapX(0)); //The squared rectangle point of lower left
                Canvas.SetBottom(footing, mapper.MapY(0)); //The squared rectangle point of lower left
            }
        }

        /// <summary>
        /// Creates and draws a footing and pedestal on a <see cref="Canvas"/> object.
        /// </summary>
        /// <param name="memberCanvas">The <see cref="Canvas"/> object.</param>
        public static void DrawStripFootingDims(ref Canvas memberCanvas, StripFootingProject s)
        {
            // The outline is added first, so the dimension shapes added later render above it in
            // the canvas's child order.
            DrawStripFooting(ref memberCanvas, s);

            List<Point2D> dimPoints = new List<Point2D>();
            LineSegment2D dimLine;
            List<string> dims;

            // Uses the same extents and mapper arguments as DrawStripFooting, so mapped positions
            // match the drawn outline. DrawDimension derives its witness-line distances from
            // dimExt.
            double maxX = s.Member.SlabWidth, maxY = s.Member.SlabThickness + s.Member.PedHeight;
            double spacing = 15; // Percent
            double dimExt = spacing; // Percent
            CanvasMapper mapper = new CanvasMapper(maxX, maxY, 4 * spacing, 4 * spacing, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            // Slab Width
            {
                // Vertical values here are depths from the pedestal top: y 0 is that top, where
                // the key spans 0 to KeyDepth, and maxY is the slab bottom. Each dimension gets
                // two feature points offset 3 units from the outline and a parallel line farther
                // out.
                dimPoints.Add(new Point2D(mapper.MapX(0), mapper.MapY(maxY) + 3));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.SlabWidth), mapper.MapY(maxY) + 3));

                // The overall width line sits 25 units out, while the wall-location line on the
                // same side uses 10, so the two stacked dimensions don't overlap.
                dimLine = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(maxY) + 25), new Point2D(mapper.MapX(s.Member.SlabWidth), mapper.MapY(maxY) + 25));

                // dims is created only here and always holds exactly one label. Each later block
                // removes that label and adds its own, which depends on this block running first
                // and unconditionally.
                dims = new List<string>();
                // Converts model inches to feet for formatting; 48 becomes 4.
                dims.Add(EyeshotUltilies.FeetToString(s.Member.SlabWidth / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }

            // Wall Location, when there is a length to dimension
            if (s.Member.WallLocation > 0)
            {
                // Measured from the slab's left edge to the wall centreline, not to a wall face.
                dimPoints.Clear();
                dimPoints.Add(new Point2D(mapper.MapX(0), mapper.MapY(maxY) + 3));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.WallLocation), mapper.MapY(maxY) + 3));

                dimLine = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(maxY) + 10), new Point2D(mapper.MapX(s.Member.WallLocation), mapper.MapY(maxY) + 10));

                dims.RemoveAt(0);
                dims.Add(EyeshotUltilies.FeetToString(s.Member.WallLocation / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }
            // Wall Thickness
            if (s.Member.WallThickness > 0)
            {
                dimPoints.Clear();
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.WallLocation - s.Member.WallThickness / 2), mapper.MapY(0) - 3 ));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.WallLocation + s.Member.WallThickness / 2), mapper.MapY(0) - 3));

                dimLine = new LineSegment2D(new Point2D(mapper.MapX(s.Member.WallLocation - s.Member.WallThickness / 2), mapper.MapY(0) - 10), new Point2D(mapper.MapX(s.Member.WallLocation + s.Member.WallThickness / 2), mapper.MapY(0) - 10));
                dims.RemoveAt(0);
                dims.Add(EyeshotUltilies.FeetToString(s.Member.WallThickness / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }

            if (s.Member.PedWidth > 0)
            {
                // The pedestal width line goes 25 units out on the same side as the wall-thickness
                // line (10), so the two stay apart.
                dimPoints.Clear();
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.PedLocation), mapper.MapY(0) - 3));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.PedLocation + s.Member.PedWidth), mapper.MapY(0) - 3));

                dimLine = new LineSegment2D(new Point2D(mapper.MapX(s.Member.PedLocation), mapper.MapY(0) - 25), new Point2D(mapper.MapX(s.Member.PedLocation + s.Member.PedWidth), mapper.MapY(0) - 25));
                dims.RemoveAt(0);
                dims.Add(EyeshotUltilies.FeetToString(s.Member.PedWidth / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }
            if (s.Member.PedLocation > 0)
            {
                // Distance from the slab's left edge to the pedestal's left face, drawn at the
                // slab-top depth.
                dimPoints.Clear();
                dimPoints.Add(new Point2D(mapper.MapX(0), mapper.MapY(maxY - s.Member.SlabThickness) - 3));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.PedLocation), mapper.MapY(maxY - s.Member.SlabThickness) - 3));

                dimLine = new LineSegment2D(new Point2D(mapper.MapX(0), mapper.MapY(maxY - s.Member.SlabThickness) - 10), new Point2D(mapper.MapX(s.Member.PedLocation), mapper.MapY(maxY - s.Member.SlabThickness) - 10));
                dims.RemoveAt(0);
                dims.Add(EyeshotUltilies.FeetToString(s.Member.PedLocation / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }

            // Slab thickness
            dimPoints.Clear();
            // Vertical dimensions use x offsets instead: witness points 3 units left of the slab
            // edge and the line at 13. Slab thickness is drawn with no check for a zero value.
            dimPoints.Add(new Point2D(mapper.MapX(0) - 3, mapper.MapY(maxY)));
            dimPoints.Add(new Point2D(mapper.MapX(0) - 3, mapper.MapY(maxY - s.Member.SlabThickness)));

            dimLine = new LineSegment2D(new Point2D(mapper.MapX(0) - 13, mapper.MapY(maxY)), new Point2D(mapper.MapX(0)- 13, mapper.MapY(maxY - s.Member.SlabThickness)));

            dims.RemoveAt(0);
            dims.Add(EyeshotUltilies.FeetToString(s.Member.SlabThickness / 12, Units.USCustomary, true));
            DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);

            // Ped Height
            if (s.Member.PedHeight > 0)
            {
                dimPoints.Clear();
                // Measured on the pedestal's right face, from the slab-top depth up to the
                // pedestal top at y 0.
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.PedLocation + s.Member.PedWidth) + 3, mapper.MapY(maxY - s.Member.SlabThickness)));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.PedLocation + s.Member.PedWidth) + 3, mapper.MapY(0)));

                dimLine = new LineSegment2D(new Point2D(mapper.MapX(s.Member.PedLocation + s.Member.PedWidth) + 13, mapper.MapY(maxY - s.Member.SlabThickness)), new Point2D(mapper.MapX(s.Member.PedLocation + s.Member.PedWidth) + 13, mapper.MapY(0)));
                dims.RemoveAt(0);
                dims.Add(EyeshotUltilies.FeetToString(s.Member.PedHeight / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }
            if (s.Member.KeyDepth > 0)
            {
                dimPoints.Clear();
                // Drawn along the notch's right wall, at WallLocation plus half WallThickness,
                // from depth KeyDepth up to the top.
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.WallLocation + s.Member.WallThickness / 2) + 3, mapper.MapY(s.Member.KeyDepth)));
                dimPoints.Add(new Point2D(mapper.MapX(s.Member.WallLocation + s.Member.WallThickness / 2) + 3, mapper.MapY(0)));

                dimLine = new LineSegment2D(new Point2D(mapper.MapX(s.Member.WallLocation + s.Member.WallThickness / 2) + 13, mapper.MapY(s.Member.KeyDepth)), new Point2D(mapper.MapX(s.Member.WallLocation + s.Member.WallThickness / 2) + 13, mapper.MapY(0)));
                dims.RemoveAt(0);
                dims.Add(EyeshotUltilies.FeetToString(s.Member.KeyDepth / 12, Units.USCustomary, true));

                DrawDimension(dimPoints, dimLine, dims, ref memberCanvas, dimExt);
            }
        }

        /// <summary>
        /// Draws a dimension line on a canvas.
        /// </summary>
        /// <param name="dimPoints">The collection of <see cref="Point2D"/> from where the dimension line will propagate</param>
        /// <param name="dimLine">The <see cref="LineSegment2D"/> that will form the dimension line</param>
        /// <param name="memberCanvas">The <see cref="Canvas"/> object</param>
        /// <param name="dimExt">The extension of the witness lines</param>
        private static void DrawDimension(List<Point2D> dimPoints, LineSegment2D dimLine, List<string> dims, ref Canvas memberCanvas, double dimExt)
        {
            {
                // The same font values go to both measurement and drawing, so the measured widths
                // match the rendered text.
                FontFamily fontFamily = new FontFamily("Segoe UI");
                double fontSize = 11; // in Pt
                FontStyle fontStyle = FontStyles.Normal;
                FontWeight fontWeight = FontWeights.Normal;
                FontStretch fontStretch = FontStretches.Normal;

                // Holds one width per label, matched by index with dims, for CreateDimensions to
                // size the text space.
                List<double> textSizes = new List<double>();
                for (int i = 0; i < dims.Count(); i++)
                {
                    textSizes.Add(Graphics.Dimension.Dimension.MeasureString(dims[i], fontSize, fontFamily, fontStyle, fontWeight, fontStretch).Width);
                }

                List<LineSegment2D> lineSegments;
                List<LeaderedDim> lds;

                // With dimExt 15, the derived arguments are 5, 10 and 15. lineSegments and lds
                // come back as outputs and go straight to the drawing call with the same widths
                // and labels.
                Graphics.Dimension.Dimension.CreateDimensions(out lineSegments, out lds,
                    dimPoints, dimLine, textSizes, -1, dimExt / 3, dimExt / 3 * 2, dimExt, 4);
                // Draws in black with a 0.5 stroke, reusing the font values used for measuring.
                Graphics.Dimension.Dimension.DrawDimensionOnCanvas(ref memberCanvas, lineSegments, lds, textSizes, System.Windows.Media.Brushes.Black, .5, fontSize, fontFamily, fontStyle, fontWeight, fontStretch, 0, dims);
            }
        }
        /// <summary>
        /// Draws and outline the possition of the mild reinforcement in an inverted T footing and pedestal on a <see cref="Canvas"/> object.
        /// </summary>
        /// <param name="memberCanvas">The <see cref="Canvas"/> object.</param>
        public static void DrawMildRebar(ref Canvas memberCanvas, StripFootingProject s)
        {
            // This redraws the outline, so calling it after DrawStripFootingDims on the same
            // canvas adds a second outline.
            DrawStripFooting(ref memberCanvas, s);

            double maxX = s.Member.SlabWidth, maxY = s.Member.SlabThickness + s.Member.PedHeight;

            double spacing = 15; // Percent
            CanvasMapper mapper = new CanvasMapper(maxX, maxY, 4 * spacing, 4 * spacing, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            // Bar coordinates are fractions of the section: X is multiplied by maxX and Y by maxY,
            // so X 0.5 on a 48-wide slab lands at 24.
            for (int i = 0; i < s.Member.MildReinforcement.Count; i++)
            {
                LinearLocatedReinforcement<BaseMildReinforcement> r = s.Member.MildReinforcement[i];

                // A bar whose endpoints differ in X runs across the section and is drawn as a
                // strip. Otherwise it is seen end-on and drawn as a circle of its diameter.
                if (r.FirstPoint.X != r.LastPoint.X)
                {
                    Rectangle rebar = new Rectangle();
                    memberCanvas.Children.Add(rebar);
                    rebar.StrokeThickness = 1;
                    rebar.Stroke =System.Windows.Media.Brushes.Blue;
                    rebar.Fill = System.Windows.Media.Brushes.Blue;
                    // LastPoint.X must exceed FirstPoint.X, since WPF rejects a negative Width.
                    // LastPoint.Y is not read, so the strip is always horizontal at FirstPoint's
                    // height.
                    rebar.Width = (r.LastPoint.X - r.FirstPoint.X) * maxX * mapper.Scale;
                    rebar.Height = r.Reinforcement.Diameter * mapper.Scale;
                    // Left is shifted by half a diameter, so X 0.5, width 48 and diameter 1 give
                    // 23.5.
                    Canvas.SetLeft(rebar, mapper.MapX(r.FirstPoint.X * maxX - r.Reinforcement.Diameter / 2)); //The squared rectangle point of lower left
                    // FirstPoint.Y is measured up from the slab bottom, while this vertical
                    // coordinate is a depth from the pedestal top, hence 1 minus Y. Y 0.1 with
                    // maxY 36 maps to depth 32.4.
                    Canvas.SetTop(rebar, mapper.MapY((1-r.FirstPoint.Y) * maxY)); //The squared rectangle point of lower left
                }
                else
                {
                    Ellipse rebar = new Ellipse();
                    memberCanvas.Children.Add(rebar);
                    rebar.StrokeThickness = 1;
                    rebar.Stroke = System.Windows.Media.Brushes.Blue;
                    rebar.Fill = System.Windows.Media.Brushes.Blue;
                    rebar.Width = r.Reinforcement.Diameter * mapper.Scale;
                    rebar.Height = r.Reinforcement.Diameter * mapper.Scale;
                    // Uses the same half-diameter shift and depth conversion as the strip branch.
                    Canvas.SetLeft(rebar, mapper.MapX(r.FirstPoint.X * maxX - r.Reinforcement.Diameter / 2)); //The squared rectangle point of lower left
                    Canvas.SetTop(rebar, mapper.MapY((1 - r.FirstPoint.Y) * maxY)); //The squared rectangle point of lower left
                }
            }
        }

        /// <summary>
        /// Draws and outline the possition of the mesh reinforcement in an inverted T footing and pedestal on a <see cref="Canvas"/> object.
        /// </summary>
        /// <param name="memberCanvas">The <see cref="Canvas"/> object.</param>
        public static void DrawMeshRebar(ref Canvas memberCanvas, StripFootingProject s)
        {
            // Mirrors DrawMildRebar but walks MeshReinforcement; the two loops need to change
            // together to keep placement consistent.
            DrawStripFooting(ref memberCanvas, s);

            double maxX = s.Member.SlabWidth, maxY = s.Member.SlabThickness + s.Member.PedHeight;

            double spacing = 15; // Percent
            CanvasMapper mapper = new CanvasMapper(maxX, maxY, 4 * spacing, 4 * spacing, memberCanvas, HorizontalAlignment.Center, VerticalAlignment.Center);

            for (int i = 0; i < s.Member.MeshReinforcement.Count; i++)
            {
                LinearLocatedReinforcement<BaseMildReinforcement> r = s.Member.MeshReinforcement[i];

                // Differing X ends give a horizontal strip; equal X ends give an end-on circle.
                if (r.FirstPoint.X != r.LastPoint.X)
                {
                    Rectangle rebar = new Rectangle();
                    memberCanvas.Children.Add(rebar);
                    rebar.StrokeThickness = 1;
                    rebar.Stroke = System.Windows.Media.Brushes.Blue;
                    rebar.Fill = System.Windows.Media.Brushes.Blue;
                    // LastPoint.X must exceed FirstPoint.X, or WPF rejects the negative Width.
                    rebar.Width = (r.LastPoint.X - r.FirstPoint.X) * maxX * mapper.Scale;
                    rebar.Height = r.Reinforcement.Diameter * mapper.Scale;
                    Canvas.SetLeft(rebar, mapper.MapX(r.FirstPoint.X * maxX - r.Reinforcement.Diameter / 2)); //The squared rectangle point of lower left
                    // Converts the fraction measured from the bottom into a depth from the
                    // pedestal top, the same way as in DrawMildRebar.
                    Canvas.SetTop(rebar, mapper.MapY((1 - r.FirstPoint.Y) * maxY)); //The squared rectangle point of lower left
                }
                else
                {
                    Ellipse rebar = new Ellipse();
                    memberCanvas.Children.Add(rebar);
                    rebar.StrokeThickness = 1;
                    rebar.Stroke = System.Windows.Media.Brushes.Blue;
                    rebar.Fill = System.Windows.Media.Brushes.Blue;
                    rebar.Width = r.Reinforcement.Diameter * mapper.Scale;
                    rebar.Height = r.Reinforcement.Diameter * mapper.Scale;
                    // The half-diameter shift places the circle's horizontal span around
                    // FirstPoint's X.
                    Canvas.SetLeft(rebar, mapper.MapX(r.FirstPoint.X * maxX - r.Reinforcement.Diameter / 2)); //The squared rectangle point of lower left
                    Canvas.SetTop(rebar, mapper.MapY((1 - r.FirstPoint.Y) * maxY)); //The squared rectangle point of lower left
                }
            }
        }

    }
}
