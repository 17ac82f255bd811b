using Renledex.Core.Entity;
using Renledex.Core.Material;
using System;
using System.ComponentModel;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// A steel plate, in kips and inches like Weld. Its length runs along its x axis, so the
    /// section that carries the forces is Width by Thickness. The capacities are nominal; Plate_ACI
    /// multiplies them by its resistance factors.
    /// </summary>
    [Serializable]
    public class Plate : StaticEntity
    {
        private double length;
        private double width;
        private double thickness;
        private Steel steelProps;

        public Plate() : base()
        {
            // ASTM A36 plate: Fy 36 ksi, Fu 58 ksi.
            SteelProps = new Steel() { ElasticModulus = 29000, Yield = 36, Ultimate = 58 };
        }

        public double Length
        {
            get { return length; }
            set { SetField(ref length, value, "Length"); }
        }

        public double Width
        {
            get { return width; }
            set { SetField(ref width, value, "Width"); }
        }

        public double Thickness
        {
            get { return thickness; }
            set { SetField(ref thickness, value, "Thickness"); }
        }

        public Steel SteelProps
        {
            get { return steelProps; }
            set { SetField(ref steelProps, value, steelProps_PropertyChanged, "SteelProps"); }
        }

        private void steelProps_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(String.Format("SteelProps.{0}", e.PropertyName));
        }

        /// <summary>
        /// Tensile yielding along the length on the gross section: Fy × Width × Thickness. For
        /// example, a 4 x 0.25 A36 plate gives 36 × 1.0 = 36.
        /// </summary>
        public double FxCapacity()
        {
            return SteelProps.Yield * Width * Thickness;
        }

        /// <summary>
        /// Shear yielding across the width on the same section: 0.6 × Fy × Width × Thickness.
        /// </summary>
        public double FyCapacity()
        {
            return 0.6 * SteelProps.Yield * Width * Thickness;
        }

        /// <summary>
        /// Shear yielding through the thickness, on the same section as FyCapacity.
        /// </summary>
        public double FzCapacity()
        {
            return 0.6 * SteelProps.Yield * Width * Thickness;
        }
    }
}
