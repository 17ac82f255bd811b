/*
 * Describes a section by an explicit MultiPolygon and reads all section properties from that
 * polygon's own Area, Centroid and inertia methods. Interpolate builds a new shape polygon by
 * polygon and recomputes its properties.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Math;

namespace Renledex.Core.Section
{
    [System.Serializable]
    public class PolygonalSection : BaseSection
    {
        private MultiPolygon _Polygon;

        public PolygonalSection()
        {
            Polygon = new MultiPolygon();
        }

        public MultiPolygon Polygon
        {
            get { return _Polygon; }
            set { _Polygon = value; }
        }

        public override MultiPolygon GetPolygon()
        {
            return this.Polygon;
        }

        public override BaseSection Interpolate(double loc1, BaseSection val2, double loc2, double loc, InterpolationTypes method)
        {
            if (val2 is PolygonalSection)
            {
                PolygonalSection val = (PolygonalSection)val2;
                // The other section must be a PolygonalSection with a matching count, otherwise
                // null is returned; polygons are paired by index, so both must list corresponding
                // pieces in the same order.
                if (val.Polygon.Count == this.Polygon.Count)
                {
                    PolygonalSection val3 = new PolygonalSection();
                    for (int i = 0; i < this.Polygon.Polygons.Count; ++i)
                    {
                        Polygon t = this.Polygon.Polygons[i].Interpolate(loc1, val.Polygon.Polygons[i], loc2, loc, method);
                        val3.Polygon.Add(t);
                    }

                    val3.Orgin = this.Orgin.Interpolate(loc1, val2.Orgin, loc2, loc, method);
                    // Properties are recomputed here, so the returned section is ready to use
                    // without another call.
                    val3.UpdateSectionProperties();
                    return val3;
                }
            }
            return null;
        }

        public override void UpdateSectionProperties()
        {
            this.BoundingBox = new Geometry.Rect();
            this.BoundingBox.Width = this.Polygon.Width();
            this.BoundingBox.Height = this.Polygon.Height();
            this.BoundingBox.Location = this.Polygon.BoxMin();
            // Location is raised by the height from the BoxMin point, placing it on the upper edge
            // of the box.
            this.BoundingBox.Location.Y += this.BoundingBox.Height;
            
            this.Area = this.Polygon.Area();
            this.Cx = this.Polygon.Centroid().X;
            this.Cy = this.Polygon.Centroid().Y;
            this.Izz = this.Polygon.InertiaXX();
            this.Iyy = this.Polygon.InertiaYY();
            this.J = this.Izz + this.Iyy;
            Point2D boxmin = this.Polygon.BoxMin();
            // Distances from the centroid to the left, right, bottom and top box edges; each
            // divides the matching inertia, and a zero distance from a degenerate polygon gives
            // infinity or NaN.
            double xmax = this.Cx - boxmin.X;
            double xmin = this.Polygon.BoxMax().X - this.Cx;
            double ymax = this.Cy - boxmin.Y;
            double ymin = this.Polygon.BoxMax().Y - this.Cy;
            this.Sl = this.Iyy / xmax;
            this.Sr = this.Iyy / xmin;
            this.Sb = this.Izz / ymax;
            this.St = this.Izz / ymin;
            this.Height = this.Polygon.Height();
            this.Width = this.Polygon.Width();
        }
    }
}
