using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Material;
using Renledex.Core.Reinforcement;
using System;
using System.ComponentModel;

namespace Renledex.Core.Connection
{
    /// <summary>
    /// A corbel on a column, in inches, pounds and psi. Length runs from the outer face to the
    /// column face, LoadLocation is measured back from the column face, and ColumnDepth is the
    /// distance from the column face to the column's far reinforcement. Vu is the factored
    /// vertical load, and NuPercent the horizontal load as a fraction of it.
    /// </summary>
    [Serializable]
    public class Corbel : StaticEntity
    {
        private double length = 12;
        private double height = 24;
        private double taperedHeight = 12;
        private double width = 12;
        private double columnWidth = 16;
        private double columnDepth = 13.5;
        private double topCover = 2;
        private double loadLocation = 6;
        private double vu = 60000;
        private double nuPercent = 0.2;
        private Concrete concrete;
        private MildRebars tensileReinforcement;
        private MildRebars stirrup;

        /// <summary>
        /// The default is 5000 psi normalweight concrete, three #8 tension bars and three #4
        /// closed stirrups, all of 60 ksi steel.
        /// </summary>
        public Corbel() : base()
        {
            Concrete = new Concrete() { Fc = 5000, ConcreteType = ConcreteTypes.Normalweight };
            TensileReinforcement = new MildRebars() { BarArea = 0.79, NumberOfBars = 3 };
            TensileReinforcement.Steel.Yield = 60000;
            Stirrup = new MildRebars() { BarArea = 0.2, NumberOfBars = 3 };
            Stirrup.Steel.Yield = 60000;
        }

        public double Length
        {
            get { return length; }
            set { SetField(ref length, value, "Length"); }
        }

        public double Height
        {
            get { return height; }
            set { SetField(ref height, value, "Height"); }
        }

        /// <summary>
        /// The height of the outer face; the underside tapers from it to Height at the column.
        /// </summary>
        public double TaperedHeight
        {
            get { return taperedHeight; }
            set { SetField(ref taperedHeight, value, "TaperedHeight"); }
        }

        public double Width
        {
            get { return width; }
            set { SetField(ref width, value, "Width"); }
        }

        public double ColumnWidth
        {
            get { return columnWidth; }
            set { SetField(ref columnWidth, value, "ColumnWidth"); }
        }

        public double ColumnDepth
        {
            get { return columnDepth; }
            set { SetField(ref columnDepth, value, "ColumnDepth"); }
        }

        public double TopCover
        {
            get { return topCover; }
            set { SetField(ref topCover, value, "TopCover"); }
        }

        public double LoadLocation
        {
            get { return loadLocation; }
            set { SetField(ref loadLocation, value, "LoadLocation"); }
        }

        public double Vu
        {
            get { return vu; }
            set { SetField(ref vu, value, "Vu"); }
        }

        public double NuPercent
        {
            get { return nuPercent; }
            set { SetField(ref nuPercent, value, "NuPercent"); }
        }

        public Concrete Concrete
        {
            get { return concrete; }
            set { SetField(ref concrete, value, concrete_PropertyChanged, "Concrete"); }
        }

        public MildRebars TensileReinforcement
        {
            get { return tensileReinforcement; }
            set { SetField(ref tensileReinforcement, value, tensileReinforcement_PropertyChanged, "TensileReinforcement"); }
        }

        public MildRebars Stirrup
        {
            get { return stirrup; }
            set { SetField(ref stirrup, value, stirrup_PropertyChanged, "Stirrup"); }
        }

        private void concrete_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(String.Format("Concrete.{0}", e.PropertyName));
        }

        private void tensileReinforcement_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(String.Format("TensileReinforcement.{0}", e.PropertyName));
        }

        private void stirrup_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(String.Format("Stirrup.{0}", e.PropertyName));
        }

        /// <summary>
        /// Nodes of the strut-and-tie model, with x from the outer face and y up from the top of
        /// the corbel. The load node and the column tie's top lie on the tie line, TopCover down;
        /// the bearing node and the column tie's foot lie on the underside at the column, Height
        /// down. StrutAndTie moves the load node along the resultant and the bearing node to the
        /// middle of the compression block. For example, the default corbel gives (6, -2),
        /// (25.5, -2), (12, -24) and (25.5, -24). The last two points are the top tie at the column
        /// face and the middle of the stirrup band there.
        /// </summary>
        public void LocateModelPoints(out Point2D load, out Point2D tieTop, out Point2D bearing, out Point2D tieFoot,
                                      out Point2D syCentroid, out Point2D topTieLocation)
        {
            var tieX = Length + ColumnDepth;
            load = new Point2D(Length - LoadLocation, -TopCover);
            tieTop = new Point2D(tieX, -TopCover);
            bearing = new Point2D(Length, -Height);
            tieFoot = new Point2D(tieX, -Height);

            topTieLocation = new Point2D(Length, -TopCover);
            var d = Height - TopCover - TensileReinforcement.Diameter / 2;
            syCentroid = new Point2D(Length, -(TopCover + TensileReinforcement.Diameter + d / 3.0));
        }
    }
}
