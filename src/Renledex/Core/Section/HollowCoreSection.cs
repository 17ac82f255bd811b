/*
 * Adds hollow-core slab dimensions to BaseSection: slab thickness and width, plus the core count,
 * core size and first and last core offsets, each stored through SetField. None of these setters
 * touch the inherited Height, Width, Area or polygon. The type keeps BaseSection's GetPolygon and
 * UpdateSectionProperties, so the geometric methods behave as they do on the base.
 */
namespace Renledex.Core.Section {
    public class HollowCoreSection : BaseSection {

        private double _CoreDepth;
        private double _CoreHeight;
        private int _CoreQuantity;
        private double _CoreWidth;
        private double _FirstCoreFromLeft;
        private double _LastCoreFromRight;
        private double _SlabThickness;
        private double _SlabWidth;

        public double CoreDepth {
            get {
                return _CoreDepth;
            }
            set {
                SetField(ref _CoreDepth, value, "CoreDepth");

            }

        }

        public double CoreHeight {
            get {
                return _CoreHeight;
            }
            set {
                SetField(ref _CoreHeight, value, "CoreHeight");

            }

        }

        /// <summary>
        /// Stored as an int, so the count is a whole number; no setter here checks ranges or how
        /// these values relate to one another.
        /// </summary>
        public int CoreQuantity {
            get {
                return _CoreQuantity;
            }
            set {
                SetField(ref _CoreQuantity, value, "CoreQuantity");

            }

        }

        public double CoreWidth {
            get {
                return _CoreWidth;
            }
            set {
                SetField(ref _CoreWidth, value, "CoreWidth");

            }

        }

        public double FirstCoreFromLeft {
            get {
                return _FirstCoreFromLeft;
            }
            set {
                SetField(ref _FirstCoreFromLeft, value, "FirstCoreFromLeft");

            }

        }

        public double LastCoreFromRight {
            get {
                return _LastCoreFromRight;
            }
            set {
                SetField(ref _LastCoreFromRight, value, "LastCoreFromRight");

            }

        }

        public double SlabThickness {
            get {
                return _SlabThickness;
            }
            set {
                SetField(ref _SlabThickness, value, "SlabThickness");

            }

        }

        /// <summary>
        /// SlabWidth and SlabThickness are separate from the inherited Width and Height; setting
        /// one pair leaves the other unchanged.
        /// </summary>
        public double SlabWidth {
            get {
                return _SlabWidth;
            }
            set {
                SetField(ref _SlabWidth, value, "SlabWidth");

            }

        }

        public HollowCoreSection() {
        }
    }
}
