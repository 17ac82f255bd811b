/*
 * Records whether a corner is rounded and its radius, both set through SetField; the code does not
 * link Radius to HasFillet, so a radius can be stored while HasFillet is false.
 */
namespace Renledex.Core.Section {
    using Renledex.Utilities;
    using Renledex.Core.Material;
    using Renledex.Core.Geometry;
    using Renledex.Core.Math;
    using Renledex.Core.Connection;
    using Renledex.Core.Reinforcement;
    using Renledex.Core.Voids;
    using Renledex.Core.Entity;
    
    public class Fillet : StaticEntity {

        private bool _HasFillet;
        private double _Radius;

        public bool HasFillet {
            get {
                return _HasFillet;
            }
            set {
                SetField(ref _HasFillet, value, "HasFillet");
            }

        }

        public double Radius {
            get {
                return _Radius;
            }
            set {
                SetField(ref _Radius, value, "Radius");
            }

        }

        public Fillet() {
        }

    }
}
