/*
 * Holds base shear reinforcement as area, bar size, spacing and steel, each set through SetField,
 * and creates a fresh Steel on construction. Interpolate builds a new value lying between this one
 * at loc1 and val2 at loc2.
 */
using System;
using Renledex.Core.Entity;
using Renledex.Core.Material;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Reinforcement
{
    public class BaseShearReinforcement : StaticEntity, IInteroperable<BaseShearReinforcement>
    {
        private double area;
        private MildSizes size;
        private double spacing;
        private Steel steel;

        public BaseShearReinforcement()
        {
            Steel = new Steel();
        }

        public double Area
        {
            get { return area; }
            set { SetField(ref area, value, "Area"); }
        }

        public MildSizes Size
        {
            get { return size; }
            set { SetField(ref size, value, "Size"); }
        }

        public double Spacing
        {
            get { return spacing; }
            set { SetField(ref spacing, value, "Spacing"); }
        }

        public Steel Steel
        {
            get { return steel; }
            set { SetField(ref steel, value, "Steel"); }
        }

        public BaseShearReinforcement Interpolate(double loc1, BaseShearReinforcement val2, double loc2, double loc, Core.Math.InterpolationTypes method)
        {
            // Area, Spacing and Steel are interpolated at loc with the given method. Size is not
            // carried over, so the result keeps the default MildSizes value.
            return new BaseShearReinforcement() { Area = Core.Math.Interpolation<double>.Interpolate(loc1, Area, loc2, val2.Area, loc, method)
                                                 , Spacing = Core.Math.Interpolation<double>.Interpolate(loc1, this.Spacing, loc2, val2.Spacing, loc, method)
                                                  , Steel = Core.Math.Interpolation<Steel>.Interpolate(loc1, Steel, loc2, val2.Steel, loc, method) };
        }
    }
}
