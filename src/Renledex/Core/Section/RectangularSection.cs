/*
 * Models a solid Width by Height rectangle placed at Orgin. Size changes go through SetField,
 * GetPolygon builds the outline from CreateRectangle shifted by Orgin, and UpdateSectionProperties
 * uses closed-form rectangle formulas with the centroid and edge distances taken from that
 * outline. Interpolate only produces new dimensions, material and origin; its properties are
 * filled in when UpdateSectionProperties is called.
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
    public class RectangularSection : BaseSection
    {
        /// <summary>
        /// Backing values passed to SetField; the getters read the base class values instead.
        /// </summary>
        private double rectHeight;
        private double rectWidth;

        public RectangularSection()
        {
            // This constructor is deliberately left blank
        }

        public RectangularSection(double w, double h)
        {
            this.Width = w;
            this.Height = h;
        }

        public override double Height
        {
            get { return base.Height; }
            // base.Height is set only when SetField returns true, keeping the two copies in step.
            set { if (this.SetField<double>(ref this.rectHeight, value, "Height")) base.Height = value; }
        }

        public override double Width
        {
            get { return base.Width; }
            set { if (this.SetField<double>(ref this.rectWidth, value, "Width")) base.Width = value; }
        }

        public override double Crack(List<LocatedObject<BasePrestressedReinforcement>> strands, List<LocatedObject<BaseMildReinforcement>> bars,
                                     double losses, double Mz, double P)
        {
            // Hands this rectangle to the ACI318_14 cracking routine and returns only the Icracked
            // output.
            var member = new ACI318_14();
            double Icracked, ybarCracked;
            member.CrackSection(this, strands, bars, losses, Mz, P, out Icracked, out ybarCracked);
            return Icracked;
        }

        public override MultiPolygon GetPolygon()
        {
            MultiPolygon poly1 = new MultiPolygon();
            // Creates the list if the new MultiPolygon left it null, so the Add below cannot fail.
            if (poly1.Polygons == null)
                poly1.Polygons = new List<Polygon>();
            poly1.Polygons.Add(Polygon.CreateRectangle(this.Width, this.Height));
            foreach (Point2D point in poly1.Polygons[0].Verticies)
            {
                point.X = point.X + this.Orgin.X;
                point.Y = point.Y + this.Orgin.Y;
            }
            return poly1;
        }

        public override BaseSection Interpolate(double loc1, BaseSection val2, double loc2, double loc, InterpolationTypes method)
        {
            // A val2 of another section type throws InvalidCastException here, and a null val2
            // fails at sect2.Width.
            RectangularSection sect2 = (RectangularSection)val2;
            double w = Interpolation<double>.Interpolate(loc1, this.Width, loc2, sect2.Width, loc, method);
            double h = Interpolation<double>.Interpolate(loc1, this.Height, loc2, sect2.Height, loc, method);
            RectangularSection sect3 = new RectangularSection(w, h);
            sect3.Material = this.Material.Interpolate(loc1, sect2.Material, loc2, loc, method);
            sect3.Orgin = this.Orgin.Interpolate(loc1, sect2.Orgin, loc2, loc, method);
            return sect3;
        }

        public override void UpdateSectionProperties()
        {
            MultiPolygon poly1 = GetPolygon();
            BoundingBox = new Geometry.Rect();
            BoundingBox.Width = poly1.Width();
            BoundingBox.Height = poly1.Height();
            BoundingBox.Location = poly1.BoxMin();
            BoundingBox.Location.Y += BoundingBox.Height;

            // Example: Width 10 and Height 20 give Area 200, Izz 10*20^3/12 = 6666.67 and Iyy
            // 20*10^3/12 = 1666.67.
            this.Area = this.Width * this.Height;
            Point2D centroid = poly1.Centroid();
            this.Cx = centroid.X;
            this.Cy = centroid.Y;
            this.Izz = 1.0 / 12.0 * this.Width * this.Height*this.Height*this.Height;
            this.Iyy = 1.0 / 12.0 * (this.Height) * this.Width * this.Width * this.Width;
            this.J = this.Izz + this.Iyy;
            Point2D boxmin = poly1.BoxMin();
            Point2D boxmax = poly1.BoxMax();
            // If the centroid sits at mid-box, ymax and ymin are both 10 in that example, so Sb
            // and St are both 666.67.
            double xmax = this.Cx - boxmin.X;
            double xmin = boxmax.X - this.Cx;
            double ymax = this.Cy - boxmin.Y;
            double ymin = boxmax.Y - this.Cy;
            this.Sl = this.Iyy / xmax;
            this.Sr = this.Iyy / xmin;
            this.Sb = this.Izz / ymax;
            this.St = this.Izz / ymin;
        }
    }
}
