/*
 * Turns section data in model coordinates into WPF geometry for drawing. Section polygons become
 * path figures folded into one CombinedGeometry tree, gaps between insulated-wall wythes become
 * rectangles, mesh wires become X markers along a reference line, and bars become circles. Every
 * point goes through the same mapping: subtract the center, then multiply by the per-axis scale. A
 * CombinedGeometry holds only two children, so the AddItem overloads fill empty slots first and
 * otherwise nest the whole current tree under a new root; callers get that root back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Renledex.Core.Geometry;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Core.Section;
using Renledex.Utilities;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using LineSegment = System.Windows.Media.LineSegment;

namespace Renledex.Graphics.Section

{
    public static class SectionArtist
    {
        /// <summary>
        /// Each polygon from the section is added in order, and the polygon's signed area sets how
        /// its node combines. The result depends on that order, because each new item is combined
        /// with everything added before it.
        /// </summary>
        public static CombinedGeometry CreateGeometry(BaseSection section, double scaleX, double scaleY,  double centerX, double centerY)

        {
            var geometry = new CombinedGeometry();

        
                foreach (var poly in section.GetPolygon())
                {
                    // Polygons with fewer than four vertices come back null and are skipped inside
                    // AddItem.
                    var current = CreatePathGeometry(poly, scaleX, scaleY,centerX,centerY);
                    AddItem(ref geometry, current,poly);
                }
            
            


            return geometry;



        }

        public static CombinedGeometry  CreateInsulation(MultiSection section, double scaleX, double scaleY, double centerX, double centerY)
        {

           
            var geometry = new CombinedGeometry();
            if (section is InsulatedWallSection wall)
            {
                // NaN marks a wythe with no area; the fill spans from the top of the bottom wythe
                // up to the bottom of the top wythe.
                double botWytheBot = double.NaN, topWytheBot = double.NaN;


                if (wall.BotWythe.Area > 0)
                { botWytheBot = wall.BotWythe.BoundingBox.Top; }




                if (wall.TopWythe.Area > 0)
                { topWytheBot = wall.TopWythe.BoundingBox.Bottom; }

                var xValues = GetAllSectionStartEnds(section);
                xValues.Sort();



                // Returns an empty geometry if either wythe is missing, since there would be no
                // vertical extent to fill.
                if (double.IsNaN(botWytheBot) || double.IsNaN(topWytheBot))
                {
                    return geometry;
                }

                // Each gap between neighbouring sorted edges is tested at its midpoint. For
                // example, edges 0, 1 and 3 give the probes 0.5 and 2.
                for (int i = 0; i < xValues.Count -1; i++)
                {
                    var tmpX = 0.5*(xValues[i] + xValues[i +1]);
                    // A strip is drawn only where the probe is not covered by both wythes. Rect
                    // accepts the two corners in either order, so the scale signs do not matter.
                    if (SectionExists(wall.TopWythe , tmpX) && SectionExists(wall.BotWythe , tmpX) )
                    {
                        continue;
                    }

                    {
                        Point start = CreatePoint(new Point2D(xValues[i], botWytheBot), scaleX, scaleY, centerX, centerY);
                        Point end = CreatePoint(new Point2D(xValues[i + 1], topWytheBot), scaleX, scaleY, centerX, centerY);
                        var rectangle = new RectangleGeometry(new Rect(start, end));
                        AddItem(ref geometry,rectangle);
                    }
                }
                
               

            }

            return geometry;
        }





        /// <summary>
        /// overhangs must hold at least two values, the reference-line start and end x. The
        /// reference line sits at the y of the first wire, so all wires are assumed to share one
        /// row.
        /// </summary>
        public static GeometryGroup DrawMesh(List<LocatedObject<BaseMildReinforcement>> lineWires, double[] overhangs, double crossSize, double scaleX, double scaleY, double centerX, double centerY)

        {
            if (lineWires.Count == 0)
            { return new GeometryGroup(); }



            var geom = new GeometryGroup();


            double xRef, 
	            xOverHangLeft, 
	            yRef, 
	            markerSize,
	            inner,
	            outer,
	            upper,
	            lower,
	            verticalMid;
            Point start, end;
            RectangleGeometry rectangle, rectangle2;
            
           
            
            xRef = overhangs[0];
            xOverHangLeft = overhangs[1];
            yRef = lineWires[0].Y;
            // markerSize is applied after the transform, so it is in drawing units rather than
            // model units. It sets the thickness of the reference line and of each cross arm.
            markerSize = 0.01;
            
            //draw ref line
            start = CreatePoint(new Point2D(xRef, yRef), scaleX, scaleY, centerX, centerY);
            start.Y -= markerSize / 2;
            end = CreatePoint(new Point2D(xOverHangLeft, yRef), scaleX, scaleY, centerX, centerY);
            end.Y += markerSize / 2;
            geom.Children.Add(new RectangleGeometry(new Rect(start, end)));

            foreach (var wire in lineWires)
            {
                start = CreatePoint(new Point2D(wire.X, wire.Y), scaleX, scaleY, centerX, centerY);
				// Each arm is crossSize long and markerSize thick and is centred on the wire. With
				// crossSize 0.1, it runs from x - 0.05 to x + 0.05.
				inner = start.X - crossSize/2;
				outer = start.X + crossSize/2;
				upper = start.Y + markerSize / 2;
				lower = start.Y - markerSize / 2;

				var startInner = new Point(inner, lower);
				var startOuter = new Point(outer, upper);
                // verticalMid equals start.Y. Both arms rotate about the wire's centre, one by
                // +45° and one by -45°, to form an X.
                verticalMid = (startOuter.Y + startInner.Y) * 0.5;

	            rectangle= new RectangleGeometry(new Rect(startInner, startOuter));
	            rectangle.Transform = new RotateTransform(45, start.X, verticalMid);
	            rectangle2 = new RectangleGeometry(new Rect(startInner, startOuter));
	            rectangle2.Transform = new RotateTransform(-45, start.X, verticalMid);
				geom.Children.Add(rectangle);
				geom.Children.Add(rectangle2);


            }

            


            return geom;


        }

       
        /// <summary>
        /// Each Point3D carries the bar position in X and Y and its diameter in Z.
        /// </summary>
        public static GeometryGroup DrawReinforcement(List<Point3D> bars, double diameterScale, double scaleX, double scaleY, double centerX, double centerY)
        {
           
            var geom = new GeometryGroup();

            foreach (var bar in bars)
            {
                var item = CreateReinforcment(bar, diameterScale, scaleX, scaleY, centerX, centerY);
                geom.Children.Add(item);

            }


            return geom;
        }


        /// <summary>
        /// ref is needed because, when both slots are full, the caller's root is replaced by a new
        /// node wrapping the old tree.
        /// </summary>
        private static void AddItem(ref CombinedGeometry current, PathGeometry newItem, Polygon basePolygon)
        {
            if (newItem is null)
            { return; }

            

            //check if it is empty
            var bounds = current.Geometry1.Bounds;
            // A slot holding an empty geometry has empty bounds, so the first two items go into
            // Geometry1 and then Geometry2 of the same node.
            if (bounds.IsEmpty)
            {
                current.Geometry1 = newItem;
                // The mode belongs to the node, so the polygon placed in Geometry2 overrides the
                // mode set when Geometry1 was filled.
                SetCombinedMode(ref current,basePolygon);
                return;
            }

            bounds = current.Geometry2.Bounds;
            if (bounds.IsEmpty)
            {
                current.Geometry2 = newItem;
                SetCombinedMode(ref current,basePolygon);
                return;


            }

            //if other we need to create a new
            var combined = new CombinedGeometry();
            combined.Geometry1 = current;
            combined.Geometry2 = newItem;
            current = combined;
            SetCombinedMode(ref current,basePolygon);




        }

        /// <summary>
        /// Follows the same slot-filling and nesting as the overload above, but leaves every
        /// combine mode at its default.
        /// </summary>
        private static void AddItem(ref CombinedGeometry current, Geometry newItem)
        {
            if (newItem is null)
            { return; }



            //check if it is empty
            var bounds = current.Geometry1.Bounds;
            if (bounds.IsEmpty)
            {
                current.Geometry1 = newItem;
                return;
            }

            bounds = current.Geometry2.Bounds;
            if (bounds.IsEmpty)
            {
                current.Geometry2 = newItem;
                return;


            }

            //if other we need to create a new
            var combined = new CombinedGeometry();
            combined.Geometry1 = current;
            combined.Geometry2 = newItem;
            current = combined;




        }





        private static PathGeometry CreatePathGeometry( Polygon poly,double scaleX, double scaleY, double centerX, double centerY)
        {
            //minimum of a triangle is allowed
            if (poly.Verticies.Count < 4)
            { return null; }
            PathFigure figure = new PathFigure();

            figure.StartPoint = CreatePoint(poly.Verticies[0], scaleX, scaleY, centerX, centerY);
            int i = 1;
            while (true)
            {
                //break condition
                if (i >= poly.Verticies.Count - 1)
                { return new PathGeometry { Figures = { figure } }; }

                Point endP = CreatePoint(poly.Verticies[i], scaleX, scaleY, centerX, centerY);
                figure.Segments.Add(new LineSegment { Point = endP });
                i++;
            }

        }

        /// <summary>
        /// Example: point (2, 1) with center (1, 0) and scales (10, -10) maps to (10, -10).
        /// </summary>
        private static Point CreatePoint(Point2D pt, double scaleX, double scaleY, double centerX, double centerY)
        {
            double x = (pt.X - centerX) * scaleX;
            double y = (pt.Y - centerY) * scaleY;
            return new Point(x, y);
        }

        
        private static EllipseGeometry CreateReinforcment(Point3D pt, double diameterScale, double scaleX, double scaleY, double centerX, double centerY)
        {
            // The radius uses only diameterScale, not scaleX or scaleY. With Z = 0.016 and
            // diameterScale 100, r = 0.8 in drawing units.
            double r = pt.Z * diameterScale/2;
            double x = (pt.X - centerX) * scaleX;
            double y = (pt.Y - centerY) * scaleY;
            return new EllipseGeometry(new Point(x,y),  r, r);
        }

        /// <summary>
        /// Collects the left and right x of every leaf section, shifted by the origin of the
        /// MultiSection that directly holds it. Leaves of a nested MultiSection are shifted only by
        /// the nested section's own origin. Values go in through AddUnique, and the list is not
        /// sorted here.
        /// </summary>
        private static List<double> GetAllSectionStartEnds(MultiSection section)
        {
            var edges = new List<double>();
            foreach (var sec in section.Sections)
            {
                //risk of recursion
                switch (sec)
                {
                    case MultiSection multi:
                        foreach (var item in GetAllSectionStartEnds(multi))
                        {
                            edges.AddUnique(item);

                        }
                        break;
                    default:
                        edges.AddUnique(section.Orgin.X + sec.BoundingBox.Left);
                        edges.AddUnique(section.Orgin.X + sec.BoundingBox.Right);
                        break;
                }
                

              


            }

            return edges;

        }

        private static bool SectionExists(MultiSection section, double x)
        {
            var blnOut = false;
            foreach (var item in section.Sections)
            {
                // The probe converts x into the section's local frame and fixes y at 0. Only child
                // sections whose bounding box spans local y = 0 can count as present.
                if (item.BoundingBox.Contains(x - section.Orgin.X, 0))
                {
                    blnOut = true;
                    break;
                }
                
            }
            return blnOut;
        }


        private static void SetCombinedMode(ref CombinedGeometry current , Polygon poly)
        {
            // Positive area unites the polygon with what came before. Zero or negative area
            // subtracts it, which lets reversed polygons act as openings.
            if (poly.Area() > 0d)
            { current.GeometryCombineMode = GeometryCombineMode.Union; }
            else
            { current.GeometryCombineMode = GeometryCombineMode.Exclude; }
        }
    }
}
