using Renledex.Core.Entity;
using Renledex.Core.Material;
using Renledex.Utilities;
using System;
using System.ComponentModel;

namespace Renledex.Core.Connection
{
    using Math = System.Math;
    /// <summary>
    /// A headed shear stud, in inches and ksi. The default is a 3/4 in stud, 4 in long, with a
    /// 1.25 in head 0.375 in thick, of AWS D1.1 Type B steel.
    /// </summary>
    [Serializable]
    public class Stud : StaticEntity
    {
        private double diameter = 0.75;
        private double headArea = Math.PI * 1.25 * 1.25 / 4;
        private double headLength = 0.375;
        private double length = 4;
        private Steel steelProps;

        public Stud()
        {
            SteelProps = new Steel() { ElasticModulus = 29000, Yield = 51, Ultimate = 65 };
        }

        public double Diameter
        {
            get { return diameter; }
            set { SetField(ref diameter, value, "Diameter"); }
        }

        /// <summary>
        /// The shank area, π d² / 4.
        /// </summary>
        [DependsOn("Diameter")]
        public double Area
        {
            get { return Math.PI * Diameter * Diameter / 4; }
        }

        /// <summary>
        /// The gross area of the head; the bearing area is this less the shank area.
        /// </summary>
        public double HeadArea
        {
            get { return headArea; }
            set { SetField(ref headArea, value, "HeadArea"); }
        }

        public double HeadLength
        {
            get { return headLength; }
            set { SetField(ref headLength, value, "HeadLength"); }
        }

        /// <summary>
        /// The overall length, head included.
        /// </summary>
        public double Length
        {
            get { return length; }
            set { SetField(ref length, value, "Length"); }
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
    }
}
