using Renledex.Core.Geometry;
using System.Collections.Generic;

namespace Renledex.Core.Section
{
    /// <summary>
    /// Cross-section of an insulated (sandwich) wall panel: a bottom and a top concrete wythe with
    /// insulation between them. The insulation has no section of its own and carries nothing; it
    /// is only the gap between the wythes. PercentComposite (0 to 1) sets how much composite action
    /// the connectors give, and the section properties are worked out from it.
    /// Derived from MultiSection, with Sections holding BotWythe and TopWythe, because the drawing
    /// code treats a wall as a MultiSection (SectionArtist.CreateInsulation,
    /// GetAllSectionStartEnds, Biaxial.GetPolygonBoundaries).
    /// </summary>
    [System.Serializable]
    public class InsulatedWallSection : MultiSection
    {
        /// <summary>
        /// Composite percentages for each state, copied from the member by BuildSections.
        /// SetPercentComposite picks one of them.
        /// </summary>
        public double _compDeflection;
        public double _compService;
        public double _compUltimate;

        private MultiSection botWythe;
        // A fresh section reports the fully composite (geometric) centroid, which is what
        // CompressionMember.CreateSection compares legs against before any state is set.
        private double percentComposite = 1.0;
        private MultiSection topWythe;
        private bool topWytheStructural;

        public InsulatedWallSection()
        {
            this.botWythe = new MultiSection();
            this.topWythe = new MultiSection();
            SetSections();
        }

        /// <summary>
        /// One slice of a sandwich panel, bottom wythe at y = 0, insulation above it and the top
        /// wythe above that, all width wide. Example: (12, 2, 3, 3) gives the bottom wythe from 0
        /// to 3 and the top wythe from 5 to 8.
        /// </summary>
        public InsulatedWallSection(double width, double insulationThickness, double botWytheThickness, double topWytheThickness)
        {
            this.botWythe = new MultiSection();
            this.botWythe.Sections.Add(new RectangularSection(width, botWytheThickness));

            this.topWythe = new MultiSection();
            this.topWythe.Sections.Add(new RectangularSection(width, topWytheThickness)
            {
                Orgin = new Point2D(0, botWytheThickness + insulationThickness)
            });

            SetSections();
            UpdateSectionProperties();
        }

        /// <summary>
        /// Kinds of composite action, one for each of the member's composite percentages.
        /// </summary>
        public enum CompositeStates
        {
            Deflection,
            Service,
            Ultimate
        }

        public MultiSection BotWythe
        {
            get { return botWythe; }
            set
            {
                botWythe = value;
                SetSections();
                // Recomputed so Cy is the centroid of the wythes just set; CreateSection places
                // legs by comparing their centroid with it.
                UpdateSectionProperties();
            }
        }

        /// <summary>
        /// Share of full composite action, 0 (structural wythe alone) to 1 (both wythes acting as
        /// one section). Setting it does not recompute the properties; call
        /// UpdateSectionProperties, or use SetPercentComposite(CompositeStates).
        /// </summary>
        public double PercentComposite
        {
            get { return percentComposite; }
            set { percentComposite = value; }
        }

        public MultiSection TopWythe
        {
            get { return topWythe; }
            set
            {
                topWythe = value;
                SetSections();
                UpdateSectionProperties();
            }
        }

        /// <summary>
        /// True when the top wythe carries the load without composite action; otherwise the bottom
        /// wythe does.
        /// </summary>
        public bool TopWytheStructural
        {
            get { return topWytheStructural; }
            set { topWytheStructural = value; }
        }

        /// <summary>
        /// The two wythes' polygons, shifted by Orgin. The insulation adds no polygon.
        /// </summary>
        public override MultiPolygon GetPolygon()
        {
            MultiPolygon poly1 = new MultiPolygon();
            foreach (MultiSection wythe in new[] { botWythe, topWythe })
            {
                if (wythe == null)
                    continue;
                foreach (Polygon poly in wythe.GetPolygon())
                {
                    Polygon poly2 = new Polygon();
                    foreach (Point2D point in poly.GetAllVerticies())
                    {
                        poly2.Verticies.Add(new Point2D(point.X + this.Orgin.X, point.Y + this.Orgin.Y));
                    }
                    poly1.Polygons.Add(poly2);
                }
            }
            return poly1;
        }

        /// <summary>
        /// TopWythe when TopWytheStructural is set, otherwise BotWythe.
        /// </summary>
        public BaseSection GetStructuralWythe()
        {
            return this.TopWytheStructural ? this.TopWythe : this.BotWythe;
        }

        /// <summary>
        /// Sets PercentComposite from the value for the given state and recomputes the properties.
        /// </summary>
        public void SetPercentComposite(CompositeStates state)
        {
            switch (state)
            {
                case CompositeStates.Deflection:
                    this.PercentComposite = _compDeflection;
                    break;
                case CompositeStates.Service:
                    this.PercentComposite = _compService;
                    break;
                case CompositeStates.Ultimate:
                    this.PercentComposite = _compUltimate;
                    break;
            }
            UpdateSectionProperties();
        }

        /// <summary>
        /// Each property is the non-composite value plus PercentComposite times (composite minus
        /// non-composite).
        /// Non-composite means the structural wythe alone (its own area, centroid, inertias and
        /// section moduli), not the two wythes bending separately (sum of their own inertias). The
        /// callers use it that way: CompressionMember.CalculateCG moves the CG from the structural
        /// wythe's mid-depth toward the panel's by the composite factor, and
        /// ACI318_14.CrackingMoment, CalculatePMDiagramSandwich, ShearCapacity and
        /// Biaxial.FlexureStrength_SandwwichPanel interpolate from the structural wythe alone at 0
        /// to the full section at 1.
        /// Composite means both wythes as one section about their common centroid, by the
        /// parallel-axis theorem; the insulation carries nothing.
        /// The section moduli are interpolated directly. The structural wythe's own fibre
        /// distances are not those of the full section, so they are not worked out again from the
        /// interpolated inertia.
        /// Example: width 12, wythes 3 and 3, insulation 2, bottom wythe structural: at 0, Area
        /// 36, Cy 1.5 and Izz 27; at 1, Area 72, Cy 4 and Izz 27 + 27 + 2·36·2.5² = 504.
        /// </summary>
        public override void UpdateSectionProperties()
        {
            MultiPolygon poly1 = GetPolygon();
            BoundingBox = new Geometry.Rect();
            if (poly1.Count == 0)
            {
                // No wythe has any geometry yet (a new section before its wythes are filled).
                this.Area = 0;
                this.Cx = 0;
                this.Cy = 0;
                this.Izz = 0;
                this.Iyy = 0;
                this.J = 0;
                this.Sb = 0;
                this.St = 0;
                this.Sl = 0;
                this.Sr = 0;
                return;
            }
            BoundingBox.Width = poly1.Width();
            BoundingBox.Height = poly1.Height();
            BoundingBox.Location = poly1.BoxMin();
            // Location is the top-left corner: the box minimum raised by the height.
            BoundingBox.Location.Y += BoundingBox.Height;

            // The wythes carry the panel's material, for the callers that analyse a wythe alone.
            // An empty wythe is left unchanged, with zero area.
            var wythes = new List<MultiSection>();
            foreach (MultiSection wythe in new[] { botWythe, topWythe })
            {
                if (wythe == null)
                    continue;
                wythe.Material = this.Material;
                if (wythe.Sections.Count > 0)
                {
                    wythe.UpdateSectionProperties();
                    wythes.Add(wythe);
                }
            }

            // Fully composite: both wythes about their common centroid. Wythe centroids are in
            // this section's frame, so Orgin is added as MultiSection does.
            double areaC = 0, CxNum = 0, CyNum = 0;
            foreach (MultiSection wythe in wythes)
            {
                areaC += wythe.Area;
                CxNum += wythe.Area * (wythe.Cx + Orgin.X);
                CyNum += wythe.Area * (wythe.Cy + Orgin.Y);
            }
            double CxC = CxNum / areaC;
            double CyC = CyNum / areaC;
            double IzzC = 0, IyyC = 0;
            foreach (MultiSection wythe in wythes)
            {
                IzzC += wythe.Izz + wythe.Area * System.Math.Pow(wythe.Cy + Orgin.Y - CyC, 2);
                IyyC += wythe.Iyy + wythe.Area * System.Math.Pow(wythe.Cx + Orgin.X - CxC, 2);
            }
            // As in MultiSection, xmax is the distance from the centroid to the left edge and ymax
            // the distance to the bottom edge.
            Point2D boxmin = poly1.BoxMin();
            Point2D boxmax = poly1.BoxMax();
            double xmax = CxC - boxmin.X;
            double xmin = boxmax.X - CxC;
            double ymax = CyC - boxmin.Y;
            double ymin = boxmax.Y - CyC;
            double SlC = IyyC / xmax;
            double SrC = IyyC / xmin;
            double SbC = IzzC / ymax;
            double StC = IzzC / ymin;

            // Non-composite: the structural wythe alone. An empty structural wythe gives zeros.
            BaseSection structural = GetStructuralWythe();
            bool hasStructural = structural != null && wythes.Contains((MultiSection)structural);
            double areaN = hasStructural ? structural.Area : 0;
            double CxN = hasStructural ? structural.Cx + Orgin.X : 0;
            double CyN = hasStructural ? structural.Cy + Orgin.Y : 0;
            double IzzN = hasStructural ? structural.Izz : 0;
            double IyyN = hasStructural ? structural.Iyy : 0;
            double SlN = hasStructural ? structural.Sl : 0;
            double SrN = hasStructural ? structural.Sr : 0;
            double SbN = hasStructural ? structural.Sb : 0;
            double StN = hasStructural ? structural.St : 0;

            double k = this.PercentComposite;
            this.Area = areaN + k * (areaC - areaN);
            this.Cx = CxN + k * (CxC - CxN);
            this.Cy = CyN + k * (CyC - CyN);
            this.Izz = IzzN + k * (IzzC - IzzN);
            this.Iyy = IyyN + k * (IyyC - IyyN);
            // J is taken as the polar moment Izz + Iyy, as in the other sections.
            this.J = this.Izz + this.Iyy;
            this.Sl = SlN + k * (SlC - SlN);
            this.Sr = SrN + k * (SrC - SrN);
            this.Sb = SbN + k * (SbC - SbN);
            this.St = StN + k * (StC - StN);
            // Width and Height are those of the whole panel, insulation included.
            this.Width = BoundingBox.Width;
            this.Height = BoundingBox.Height;
        }

        /// <summary>
        /// Keeps the inherited Sections list as the two wythes, bottom first, so code that walks a
        /// MultiSection's Sections sees both wythes.
        /// </summary>
        private void SetSections()
        {
            var list = new List<BaseSection>();
            if (botWythe != null)
                list.Add(botWythe);
            if (topWythe != null)
                list.Add(topWythe);
            this.Sections = list;
        }
    }
}
