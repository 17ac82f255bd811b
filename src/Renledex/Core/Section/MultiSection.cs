/*
 * Treats a list of child sections as one composite section offset by its own Orgin. GetPolygon
 * gathers every child's polygons shifted by that origin, and UpdateSectionProperties refreshes
 * each child before combining their areas, area-weighted centroids and parallel-axis inertias, so
 * the children must be in place before it runs. Interpolate pairs children by index with another
 * MultiSection, and Crack hands the whole composite to the ACI318_14 cracking routine.
 */
using Renledex.Core.Geometry;
using Renledex.Core.Math;
using Renledex.Core.Members;
using Renledex.Core.Reinforcement;
using Renledex.Utilities;
using System.Collections.Generic;

namespace Renledex.Core.Section
{
    [System.Serializable]
    public class MultiSection : BaseSection
    {
        private List<BaseSection> sections;

        public MultiSection()
        {
            this.Sections = new List<BaseSection>();
        }

        public List<BaseSection> Sections
        {
            get { return sections; }
            set { sections = value; }
        }

        /// <summary>
        /// Only Icracked from CrackSection is returned; the ybarCracked output is not passed on.
        /// </summary>
        public override double Crack(List<LocatedObject<BasePrestressedReinforcement>> strands, List<LocatedObject<BaseMildReinforcement>> bars, double losses,
                                     double Mz, double P)
        {
            var member = new ACI318_14();
            double Icracked, ybarCracked;
            member.CrackSection(this, strands, bars, losses, Mz, P, out Icracked, out ybarCracked);
            return Icracked;
        }

        public override MultiPolygon GetPolygon()
        {
            MultiPolygon poly1 = new MultiPolygon();
            foreach (BaseSection sect in this.sections)
            {
                // Vertices are copied into new Polygon objects, so the children's own polygons are
                // left unmoved while this origin is added.
                foreach (Polygon poly in sect.GetPolygon())
                {
                    List<Point2D> verts = poly.GetAllVerticies();
                    Polygon poly2 = new Polygon();
                    foreach (Point2D point in verts)
                    {
                        poly2.Verticies.Add(new Point2D(point.X + this.Orgin.X, point.Y + this.Orgin.Y));
                    }
                    poly1.Polygons.Add(poly2);
                }
            }
            return poly1;
        }

        public override BaseSection Interpolate(double loc1, BaseSection val2, double loc2, double loc, InterpolationTypes method)
        {
            // Returns null when val2 is not a MultiSection or holds a different number of
            // children; otherwise the children are interpolated pairwise by index.
            if (val2 is MultiSection)
            {
                MultiSection sect2 = (MultiSection)val2;
                if (sect2.Sections.Count == this.Sections.Count)
                {
                    MultiSection ms = new MultiSection();
                    for (int i = 0; i < Sections.Count; i++)
                    {
                        BaseSection bs = Sections[i].Interpolate(loc1, ((MultiSection)val2).Sections[i], loc2, loc, method);
                        ms.Orgin = this.Orgin.Interpolate(loc1, val2.Orgin, loc2, loc, method);
                        ms.Sections.Add(bs);
                    }
                    ms.Material = this.Material.Interpolate(loc1, val2.Material, loc2, loc, method);
                    // Material is taken from the first child once properties are computed,
                    // replacing the interpolated material whenever any children exist.
                    ms.UpdateSectionProperties();
                    if(ms.sections.Count>0)
                        ms.Material =  ms.Sections[0].Material;
                    return ms;
                }
            }
            return null;
        }

        public override void UpdateSectionProperties()
        {
            MultiPolygon poly1 = GetPolygon();
            BoundingBox = new Geometry.Rect();
            BoundingBox.Width = poly1.Width();
            BoundingBox.Height = poly1.Height();
            BoundingBox.Location = poly1.BoxMin();
            BoundingBox.Location.Y += BoundingBox.Height;
            
            this.Area = 0;
            double CxNum = 0, CyNum = 0;
            foreach (BaseSection s1 in Sections)
            {
                // Each child is refreshed first so its Area, Cx, Cy, Izz and Iyy are current.
                // Example: areas 100 and 50 with Cy 5 and 20 at zero origin give CyNum 1500 and Cy
                // 1500/150 = 10.
                s1.UpdateSectionProperties();
                this.Area += s1.Area;
                CxNum += s1.Area * (s1.Cx+Orgin.X);
                CyNum += s1.Area * (s1.Cy+Orgin.Y);
            }
            // If the areas sum to zero, both divisions yield NaN because these are doubles.
            this.Cx = CxNum / this.Area;
            this.Cy = CyNum / this.Area;
            this.Izz = 0;
            this.Iyy = 0;
            foreach (BaseSection s1 in Sections)
            {
                // Parallel-axis theorem: each child's own inertia plus its area times the squared
                // offset to the composite centroid; in the example, offsets of -5 and 10 add 2500
                // and 5000 to Izz.
                this.Izz += s1.Izz + s1.Area * System.Math.Pow(s1.Cy + Orgin.Y - this.Cy, 2);
                this.Iyy += s1.Iyy + s1.Area * System.Math.Pow(s1.Cx + Orgin.X - this.Cx, 2);
            }
            this.J = this.Izz + this.Iyy;
            Point2D boxmin = poly1.BoxMin();
            double xmax = this.Cx - boxmin.X;
            double xmin = poly1.BoxMax().X - this.Cx;
            double ymax = this.Cy - boxmin.Y;
            double ymin = poly1.BoxMax().Y - this.Cy;
            this.Sl = Iyy / xmax;
            this.Sr = Iyy / xmin;
            this.Sb = Izz / ymax;
            this.St = Izz / ymin;
            this.Width = BoundingBox.Width;
            this.Height = BoundingBox.Height;
        }
    }
}
