/*
 * Keeps a polygon outline together with its area, two moments of inertia and a torsion constant,
 * each set through SetField. Assigning the outline recomputes the area and both inertias; the
 * torsion constant and matProps are set separately.
 */
namespace Renledex.Core.Section {
    using System;
    using Renledex.Utilities;
    using Renledex.Core.Material;
    using Renledex.Core.Geometry;
    using Renledex.Core.Math;
    using Renledex.Core.Connection;
    using Renledex.Core.Reinforcement;
    using Renledex.Core.Voids;
    using Renledex.Core.Entity;

    [Serializable]
    public class CrossSection : StaticEntity {

        private Polygon _Polygon;
        private double _Area;
        private double _TorsionConstant;
        private double _InertiaY;
        private double _InertiaZ;

        public Polygon Polygon {
            get {
                return _Polygon;
            }
            // The field is stored first so the recomputation reads the new outline. InertiaY takes
            // InertiaYY and InertiaZ takes InertiaXX.
            set {
                SetField(ref _Polygon, value, "Polygon");

                this.Area = _Polygon.Area();
                this.InertiaY = _Polygon.InertiaYY();
                this.InertiaZ = _Polygon.InertiaXX();

            }

        }

        public double Area {
            get {
                return _Area;
            }
            set {
                SetField(ref _Area, value, "Area");

            }

        }

        public double TorsionConstant {
            get {
                return _TorsionConstant;
            }
            set {
                SetField(ref _TorsionConstant, value, "TorsionConstant");

            }

        }

        public double InertiaY {
            get {
                return _InertiaY;
            }
            set {
                SetField(ref _InertiaY, value, "InertiaY");

            }

        }

        public double InertiaZ {
            get {
                return _InertiaZ;
            }
            set {
                SetField(ref _InertiaZ, value, "InertiaZ");

            }

        }

        public BaseMaterial matProps;

        public CrossSection() {

            // Assigns the field directly, bypassing the setter, so Area and both inertias start at
            // zero rather than at values computed for the empty outline.
            _Polygon = new Polygon();

        }

        internal double Range() {

            throw new NotImplementedException();

        }
    }
}
