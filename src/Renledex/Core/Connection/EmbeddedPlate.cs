using Renledex.Core.Material;
using System;
using System.ComponentModel;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// A plate cast into concrete. Each cover is the concrete beyond that plate edge; the default,
    /// double.PositiveInfinity, means open concrete with no edge on that side. Concrete strength
    /// is in ksi, like the steel of the plate.
    /// </summary>
    [Serializable]
    public class EmbeddedPlate : Plate
    {
        private double leftCover = double.PositiveInfinity;
        private double rightCover = double.PositiveInfinity;
        private double topCover = double.PositiveInfinity;
        private double bottomCover = double.PositiveInfinity;
        private double slabThickness = 6;
        private Concrete concrete;

        public EmbeddedPlate() : base()
        {
            Concrete = new Concrete() { Fc = 5 };
        }

        public double LeftCover
        {
            get { return leftCover; }
            set { SetField(ref leftCover, value, "LeftCover"); }
        }

        public double RightCover
        {
            get { return rightCover; }
            set { SetField(ref rightCover, value, "RightCover"); }
        }

        public double TopCover
        {
            get { return topCover; }
            set { SetField(ref topCover, value, "TopCover"); }
        }

        public double BottomCover
        {
            get { return bottomCover; }
            set { SetField(ref bottomCover, value, "BottomCover"); }
        }

        public double SlabThickness
        {
            get { return slabThickness; }
            set { SetField(ref slabThickness, value, "SlabThickness"); }
        }

        public Concrete Concrete
        {
            get { return concrete; }
            set { SetField(ref concrete, value, concrete_PropertyChanged, "Concrete"); }
        }

        private void concrete_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(String.Format("Concrete.{0}", e.PropertyName));
        }
    }
}
