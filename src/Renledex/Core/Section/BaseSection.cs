/*
 * Stores the geometric and stiffness properties of a concrete section and reads and writes them in
 * a binary stream whose objects are shared through reference tables. The checks that depend on a
 * force (stress at a point, flexural depth, height and shear area) first turn the section so the
 * bending direction lies along Y. The turning angle is -atan(My/Mz), and the turned copy comes
 * from Rotate, which wraps GetPolygon in a PolygonalSection and recomputes its properties.
 * GetPolygon and UpdateSectionProperties throw here, so every geometric method needs a type that
 * overrides them. The stored values are plain fields that nothing recomputes when they are set.
 */
namespace Renledex.Core.Section {
    using Math = System.Math;
    using Renledex.Core.Entity;
    using Renledex.Core.Geometry;
    using Renledex.Core.Interfaces;
    using Renledex.Core.Material;
    using Renledex.Core.Math;
    using Renledex.Core.Members;
    using Renledex.Core.Reinforcement;
    using Renledex.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    [Serializable]
    public class BaseSection : StaticEntity, IInteroperable<BaseSection>, IRenledexRead<BaseSection>, IRenledexWrite {
        private Rect _BoundingBox;
        /// <summary>
        /// Sb, Sl, Sr and St, like the bounding box, live only in memory: WriteFile and ReadFile
        /// leave them out of the stream.
        /// </summary>
        private double _Sb;
        private double _Sl;
        private double _Sr;
        private double _St;
        private double area;
        private double centroidY;
        private double centroidZ;
        private double height;
        private double iyy;
        private double izz;
        private double j;
        private Concrete material;
        private Point2D orgin;
        private double shearAreaY;
        private double shearAreaZ;
        private double width;

        /// <summary>
        /// Starts with a new Concrete and a default origin point, so Material and Orgin are
        /// non-null before any read; Rotate passes this Material on to its result.
        /// </summary>
        public BaseSection() {
            this.Material = new Concrete();
            Orgin = new Point2D();
        }

        public double Area {
            get {
                return area;
            }
            set {
                area = value;
            }
        }

        public Rect BoundingBox {
            get {
                return _BoundingBox;
            }
            set {
                _BoundingBox = value;
            }
        }

        /// <summary>
        /// Cx reads and writes centroidZ, while Cy reads and writes centroidY; the stream stores
        /// centroidY first, then centroidZ.
        /// </summary>
        public double Cx {
            get {
                return centroidZ;
            }
            set {
                centroidZ = value;
            }
        }

        public double Cy {
            get {
                return centroidY;
            }
            set {
                centroidY = value;
            }
        }

        public virtual double Height {
            get {
                return height;
            }
            set {
                height = value;
            }
        }

        public double Iyy {
            get {
                return iyy;
            }
            set {
                iyy = value;
            }
        }

        public double Izz {
            get {
                return izz;
            }
            set {
                izz = value;
            }
        }

        public double J {
            get {
                return j;
            }
            set {
                j = value;
            }
        }

        public Concrete Material {
            get {
                return material;
            }
            set {
                material = value;
            }
        }

        public Point2D Orgin {
            get {
                return orgin;
            }
            set {
                orgin = value;
            }
        }

        public double Sb {
            get {
                return _Sb;
            }
            set {
                _Sb = value;
            }
        }

        public double ShearAreaY {
            get {
                return shearAreaY;
            }
            set {
                shearAreaY = value;
            }
        }

        public double ShearAreaZ {
            get {
                return shearAreaZ;
            }
            set {
                shearAreaZ = value;
            }
        }

        public double Sl {
            get {
                return _Sl;
            }
            set {
                _Sl = value;
            }
        }

        public double Sr {
            get {
                return _Sr;
            }
            set {
                _Sr = value;
            }
        }

        public double St {
            get {
                return _St;
            }
            set {
                _St = value;
            }
        }

        public virtual double Width {
            get {
                return width;
            }
            set {
                width = value;
            }
        }

        /// <summary>
        /// Reads a leading Boolean presence flag. When it is true, the body comes from ReadFile,
        /// which may return an instance already held in references; when it is false, a new default
        /// section is returned. The break means the loop runs at most once.
        /// </summary>
        public static BaseSection Read(ref BinaryReader reader, ref Dictionary<int, Object> references, Boolean checkReferences = true) {

            bool returnValue = reader.ReadBoolean();

            BaseSection section = new BaseSection();

            while (returnValue) {

                section = section.ReadFile(ref reader, ref references, checkReferences);
                break;
            } 
            return section;
        }

        public virtual Double Crack(List<LocatedObject<BasePrestressedReinforcement>> strands, List<LocatedObject<BaseMildReinforcement>> bars, double losses, double Mz, double P) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws here, yet GetHeight and Rotate call it, and StressAt and the shear-area methods
        /// call those, so all of them work only on a type that overrides it.
        /// </summary>
        public virtual MultiPolygon GetPolygon() {
            throw new NotImplementedException();
        }

        public virtual BaseSection Interpolate(double loc1, BaseSection val2, double loc2, double loc, InterpolationTypes method) {

            throw new NotImplementedException();

        }

        /// <summary>
        /// Must read exactly the layout WriteFile produces: the optional reference ID, type name,
        /// version string, ten doubles, material, then origin. With checkReferences false no ID is
        /// read, and because the &amp; test then includes false, the -1 key can never match.
        /// </summary>
        public BaseSection ReadFile(ref BinaryReader reader, ref Dictionary<int, Object> references, Boolean checkReferences = true) {

            int referenceID = -1;

            if (checkReferences) {
                referenceID = reader.ReadInt32();
            }

            if ((references.ContainsKey(referenceID) & checkReferences)) {
                return (BaseSection)references[referenceID];

            }

            // Registering this before the body is read lets nested objects that point back to this
            // section resolve to it rather than read it again.
            if (checkReferences) {

                references.Add(referenceID, this);

            }

            // The type name and version that WriteFile wrote are read and discarded without being
            // checked.
            reader.ReadString();
            reader.ReadString();

            Area = reader.ReadDouble();
            centroidY = reader.ReadDouble();
            centroidZ = reader.ReadDouble();
            // Height and Width are virtual, so an override of their setters runs during the read.
            Height = reader.ReadDouble();
            Iyy = reader.ReadDouble();
            Izz = reader.ReadDouble();
            J = reader.ReadDouble();
            ShearAreaY = reader.ReadDouble();
            ShearAreaZ = reader.ReadDouble();
            Width = reader.ReadDouble();
            this.Material = Concrete.Read(ref reader, ref references, checkReferences);
            Orgin = Point2D.Read(ref reader, ref references, checkReferences);

            return this;

        }

        /// <summary>
        /// Turns the section, the neutral axis and the point by minus the arctangent of the axis
        /// slope, so the axis lies level. It then returns moment times lever arm over the turned
        /// section's Izz, plus axial over the turned polygon's area. The lever arm is the axis
        /// start Y minus the point's Y. Example: moment 10, y 2, Izz 4, axial 6 and area 3 give
        /// 10*2/4 + 6/3 = 7.
        /// </summary>
        public double StressAt(Point2D location, LineSegment2D nA, double moment, double axial) {
            var nB = Rotate(-Math.Atan(nA.Slope()));
            var rNA = nA.Rotate(-Math.Atan(nA.Slope()));
            var rLoc = location.Rotate(-Math.Atan(nA.Slope()));
            var poly = nB.GetPolygon();

            double y = 0;

            var diA = rNA.Start.Y;
            var stA = axial / poly.Area();
            y = diA - rLoc.Y;

            var inertia = nB.Izz;

            return moment * y / inertia + stA;

        }

        /// <summary>
        /// Rotate calls this on the PolygonalSection it builds, so the properties of a turned copy
        /// come from that type's version.
        /// </summary>
        public virtual void UpdateSectionProperties() {
            throw new Exception("Must override this routine");
       
        }

        /// <summary>
        /// If this section was already written, only its ID goes out and the body is skipped.
        /// Otherwise the new ID is the table's current count, so IDs run 0, 1, 2 in first-write
        /// order, and ReadFile must meet objects in that same order to match them.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, int> references, Boolean checkReferences = true) {

            if (references.ContainsKey(this) & checkReferences) {
                writer.Write(references[this]);
                return;

            }

            if (checkReferences) {
                var value = references.Count;

                references.Add(this, value);

                writer.Write(value);

            }

            // Always writes BaseSection's own name and version, even when the object is a
            // subclass.
            Type myType = typeof(BaseSection);

            writer.Write(myType.FullName);
            writer.Write(myType.Assembly.GetName().Version.ToString());
            // This field order must stay identical to the reads in ReadFile; inserting or moving
            // one value shifts every later value.
            writer.Write(area);
            writer.Write(centroidY);
            writer.Write(centroidZ);
            writer.Write(height);
            writer.Write(iyy);
            writer.Write(izz);
            writer.Write(j);
            writer.Write(shearAreaY);
            writer.Write(shearAreaZ);
            writer.Write(width);
            writer.Write<Concrete>(ref material, ref references, checkReferences);
            writer.Write<Point2D>(ref orgin, ref references, checkReferences);

        }

        /// <summary>
        /// Finds the area-weighted centroid of the reinforcement present at location and turns it
        /// into the bending frame. The result is height minus centroid Y when Mr is positive, and
        /// centroid Y otherwise. Mild bars are weighted by Area, strands by StrandArea times
        /// NumberStrands. Example at angle 0: bars of area 1 at Y 2 and Y 4 give centroid Y 3, so
        /// with height 10 and positive Mr the depth is 7.
        /// </summary>
        internal Double GetFlexureDepth<T>(InternalForce force, List<LocatedReinforcement<T>> reinforcement, Double location) where T : IInteroperable<T> {

            // When My and Mz are both zero the ratio is NaN, and the section is left unturned. A
            // zero Mz with a nonzero My gives an infinite ratio and a quarter turn. Example: My =
            // Mz = 5 gives -atan(1) = -π/4.
            double angle = -Math.Atan(force.My.Value / force.Mz.Value);

            if (double.IsNaN(angle)) {
                angle = 0;
            }

            var height = this.GetHeight(force);

            double areaS = 0;
            double fyACy = 0;
            double fyACz = 0;

            foreach (LocatedReinforcement<T> each in reinforcement) {

                Point3D position;

                if (each.GetCentroid(location, out position)) {

                    BaseMildReinforcement bar = each.Reinforcement as BaseMildReinforcement;

                    if (bar != null) {
                        areaS = areaS + bar.Area;
                        fyACy = fyACy + bar.Area * position.X;
                        fyACz = fyACz + bar.Area * position.Y;
                    } else {
                        BasePrestressedReinforcement strand = each.Reinforcement as BasePrestressedReinforcement;

                        areaS = areaS + strand.StrandArea * strand.NumberStrands;
                        fyACy = fyACy + strand.StrandArea * strand.NumberStrands * position.X;
                        fyACz = fyACz + strand.StrandArea * strand.NumberStrands * position.Y;
                    }
                }
            }

            // When no reinforcement is found, the divisor becomes 1, so the centroid lands at the
            // origin instead of dividing by zero.
            if (areaS == 0) {
                areaS = 1;
            }

            Point2D centroid = new Point2D(fyACy / areaS, fyACz / areaS);

            centroid = centroid.Rotate(angle);

            if (force.Mr.Value > 0) {
                return height - centroid.Y;
            }

            return centroid.Y;

        }

        /// <summary>
        /// Returns the height of the outline after it is turned about the origin into the bending
        /// frame; relies on GetPolygon.
        /// </summary>
        internal Double GetHeight(InternalForce force) {

            double angle = -Math.Atan(force.My.Value / force.Mz.Value);

            if (double.IsNaN(angle)) {
                angle = 0;
            }

            MultiPolygon primary = this.GetPolygon();
            primary.Rotate(new Point2D(), angle);

            return primary.Height();
        }
        /// <summary>
        /// Cuts the turned outline at the ratio d over turned height and sums the pieces on one
        /// side of the cut: below it when Mr is positive, above it otherwise. Example: height 10
        /// and d 6 cut at 0.6; with positive Mr, a piece centred at Y 3 (0.3) counts and one at Y 8
        /// (0.8) does not.
        /// </summary>
        internal Double GetShearArea<T>(InternalForce force, Double location, Double d) where T : IInteroperable<T> {
            double angle = -Math.Atan(force.My.Value / force.Mz.Value);

            if (double.IsNaN(angle)) {
                angle = 0;
            }

            MultiPolygon poly = this.Rotate(angle).GetPolygon();

            double heigth = this.GetHeight(force);

            List<Polygon> split = (List<Polygon>)PolygonSplitter.SplitVertically(poly, d / heigth);

            double totalArea = 0;

            Point2D centroid = new Point2D();
            foreach (Polygon each in split) {

                if (force.Mr.Value > 0) {

                    // Tention at Top 

                    centroid = each.Centroid();
                    if ((centroid.Y / heigth) < d / heigth) {

                        totalArea = totalArea + each.Area();
                    }

                } else {

                    //Tension at bottom

                    centroid = each.Centroid();
                    if ((centroid.Y / heigth) > d / heigth) {

                        totalArea = totalArea + each.Area();
                    }

                }

            }

            return totalArea;
        }

        /// <summary>
        /// First raises d to at least 0.8 of the stored Height, and measures the cut from the
        /// opposite end to the generic overload. Example: with Height 10, d 7 becomes 8. Positive
        /// Mr then cuts at 0.2 and keeps pieces centred above the cut; otherwise it cuts at 0.8 and
        /// keeps pieces below. Ratios use the stored Height, not the turned outline's height.
        /// </summary>
        internal Double GetShearArea(InternalForce force, Double location, Double d) {

            double angle = -Math.Atan(force.My.Value / force.Mz.Value);

            if (double.IsNaN(angle)) {
                angle = 0;
            }

            d = Math.Max(d, .8 * this.Height);

            MultiPolygon poly = this.Rotate(angle).GetPolygon();

            double startH = 0;

            if (force.Mr.Value > 0) {
                startH = (this.Height - d) / this.Height;
            } else {
                startH = (d / this.Height);
            }

            List<Polygon> split = (List<Polygon>)PolygonSplitter.SplitVertically(poly, startH);

            double totalArea = 0;

            Point2D centroid = new Point2D();
            foreach (Polygon each in split) {

                if (force.Mr.Value > 0) {

                    // Tention at Top 

                    centroid = each.Centroid();
                    if ((centroid.Y / this.Height) > startH) {

                        totalArea = totalArea + each.Area();
                    }

                } else {

                    //Tension at bottom

                    centroid = each.Centroid();
                    if ((centroid.Y / this.Height) < startH) {

                        totalArea = totalArea + each.Area();
                    }

                }

            }

            return totalArea;
        }

        /// <summary>
        /// Unturned version: cuts at (Height - d)/Height and keeps pieces whose centroid, measured
        /// up from the outline's lowest point and divided by Height, lies above the cut. Example:
        /// Height 10 and d 8 cut at 0.2, so a piece centred 6 above the bottom (0.6) counts.
        /// </summary>
        internal Double GetShearArea(Double d) {

            MultiPolygon poly = this.GetPolygon();

            double start = 0;

            start = (this.Height - d) / this.Height;

            List<Polygon> split = (List<Polygon>)PolygonSplitter.SplitVertically(poly, start);

            double totalArea = 0;

            Point2D centroid = new Point2D();
            Point2D box = poly.BoxMin();

            foreach (Polygon each in split) {

                centroid = each.Centroid();

                var worker = (centroid.Y - box.Y) / Height;

                if (worker > start) {

                    totalArea = totalArea + each.Area();
                }
            }

            return totalArea;

        }

        /// <summary>
        /// Builds a polygonal copy turned about its own centroid, gives it this section's Material,
        /// and recomputes its properties before returning it.
        /// </summary>
        internal BaseSection Rotate(Double ang) {

            PolygonalSection newSection = new PolygonalSection() { Polygon = this.GetPolygon() };

            Point2D ctrPoint = newSection.Polygon.Centroid();
            newSection.Polygon.Rotate(new Point2D(ctrPoint.X, ctrPoint.Y), ang);
            newSection.Material = this.Material;
        
            newSection.UpdateSectionProperties();

            return newSection;

        }
    }
}
