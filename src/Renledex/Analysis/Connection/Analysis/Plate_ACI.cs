/*
 * Holds demand and capacity values for a steel plate's three forces and three moments. Demands
 * start at zero and are set by other code, while RunCapacityAnalysis fills all six capacities from
 * a Plate. Every property setter goes through SetField with its own property name.
 */
using Renledex.Core.Entity;
using Renledex.Core.Connection;
using Renledex.Utilities;
using DevExpress.Mvvm;
using System;

namespace Renledex.Analysis.Connection.Analysis
{
    [Serializable()]
    public class Plate_ACI : StaticEntity
    {
        private double xDemand;
        private double yDemand;
        private double zDemand;
        private double mxDemand;
        private double myDemand;
        private double mzDemand;
        /// <summary>
        /// Capacities start at positive infinity rather than zero, so a plate that has not been
        /// analysed reads as unlimited instead of as having no strength.
        /// </summary>
        private double xCapacity = double.PositiveInfinity;
        private double yCapacity = double.PositiveInfinity;
        private double zCapacity = double.PositiveInfinity;
        private double mxCapacity = double.PositiveInfinity;
        private double myCapacity = double.PositiveInfinity;
        private double mzCapacity = double.PositiveInfinity;

        public Plate_ACI()
            : base()
        {
        }

        public double MxDemand
        {
            get { return mxDemand; }
            set { this.SetField(ref mxDemand, value, "MxDemand"); }
        }

        public double MyDemand
        {
            get { return myDemand; }
            set { this.SetField(ref myDemand, value, "MyDemand"); }
        }

        public double MzDemand
        {
            get { return mzDemand; }
            set { this.SetField(ref mzDemand, value, "MzDemand"); }
        }

        public double MxCapacity
        {
            get { return mxCapacity; }
            set { this.SetField(ref mxCapacity, value, "MxCapacity"); }
        }

        public double MyCapacity
        {
            get { return myCapacity; }
            set { this.SetField(ref myCapacity, value, "MyCapacity"); }
        }

        public double MzCapacity
        {
            get { return mzCapacity; }
            set { this.SetField(ref mzCapacity, value, "MzCapacity"); }
        }

        public double XCapacity
        {
            get { return xCapacity; }
            set { this.SetField(ref xCapacity, value, "XCapacity"); }
        }

        public double YCapacity
        {
            get { return yCapacity; }
            set { this.SetField(ref yCapacity, value, "YCapacity"); }
        }

        public double ZCapacity
        {
            get { return zCapacity; }
            set { this.SetField(ref zCapacity, value, "ZCapacity"); }
        }

        public double XDemand
        {
            get { return xDemand; }
            set { this.SetField(ref xDemand, value, "XDemand"); }
        }

        public double YDemand
        {
            get { return yDemand; }
            set { this.SetField(ref yDemand, value, "YDemand"); }
        }

        public double ZDemand
        {
            get { return zDemand; }
            set { this.SetField(ref zDemand, value, "ZDemand"); }
        }

        /// <summary>
        /// Each capacity is a resistance factor times a nominal strength. X uses the tension
        /// factor, while Y and Z use the shear factor. For example, phiTension 0.9 and FxCapacity
        /// 100 give XCapacity 90.
        /// </summary>
        public void RunCapacityAnalysis(Plate plate, double phiFlexure, double phiShear, double phiTension)
        {
            this.XCapacity = phiTension * plate.FxCapacity();
            this.YCapacity = phiShear * plate.FyCapacity();
            this.ZCapacity = phiShear * plate.FzCapacity();

            // These are elastic section moduli of a rectangle, breadth times depth squared over
            // six; length 10 and thickness 0.5 give 10 × 0.25 / 6 ≈ 0.417.
            double zxPlate = 1.0 / 6.0 * plate.Length * plate.Thickness.Power(2); // Length times thickness squared, divided by six
            double zyPlate = 1.0 / 6.0 * plate.Width * plate.Thickness.Power(2);  // Width times thickness squared, divided by six
            // Unlike the other two, the Z modulus squares the width, because bending about that
            // axis acts across the plate's width.
            double zzPlate = 1.0 / 6.0 * plate.Thickness * plate.Width.Power(2);  // Thickness times width squared, divided by six

            // Moment capacity is phiFlexure times yield stress times modulus; 0.9 × 50 × 0.417 ≈
            // 18.75, in whatever units the plate's dimensions and yield use.
            this.MxCapacity = phiFlexure * plate.SteelProps.Yield * zxPlate;
            this.MyCapacity = phiFlexure * plate.SteelProps.Yield * zyPlate;
            this.MzCapacity = phiFlexure * plate.SteelProps.Yield * zzPlate;
        }
    }
}
