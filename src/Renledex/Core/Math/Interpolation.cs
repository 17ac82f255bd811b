/*
 * Blends two values of type T at a position between two locations using step, linear or power-mean
 * rules. Int, float and double values are computed in double arithmetic, and any other type must
 * supply its own blending through IInteroperable<T>.
 */
using System;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Math
{
    public static class Interpolation<T>
    {
        public static T StepLow(T pt1, T pt2, double percent)
        {
            return pt1;
        }

        public static T StepHigh(T pt1, T pt2, double percent)
        {
            return pt2;
        }

        public static T Linear(T pt1, T pt2, double percent)
        {
            // Computes pt1 + (pt2 - pt1) * percent without clamping, so percent 0.5 between 2 and
            // 6 gives 4 and percent 1.5 gives 8.
            return (T) Convert.ChangeType(Convert.ToDouble(pt1) + (Convert.ToDouble(pt2) - Convert.ToDouble(pt1)) * percent, typeof(T));
        }

        public static T Interpolate(double loc1, T val1, double loc2, T val2, double loc,
            InterpolationTypes interpMthod)
        {
            var retVal = default(double);

            var power = 1.0;
            switch (interpMthod)
            {
                case InterpolationTypes.Quadratic:
                    power = 2.0;
                    break;
                case InterpolationTypes.Cubic:
                    power = 3.0;
                    break;
                // Returns the value at the smaller location without blending; when the locations
                // are equal the comparison is false, so val2 is returned.
                case InterpolationTypes.MinLocationValue:
                    if (loc1 < loc2) return val1;
                    return val2;
                case InterpolationTypes.MaxLocationValue:
                    if (loc1 < loc2) return val2;
                    return val1;
            }

            if (!(val1 is int || val1 is float || val1 is double))
            {
                if (val1 is IInteroperable<T>)
                    return ((T) val1 as IInteroperable<T>).Interpolate(loc1, val2, loc2, loc, interpMthod);
                throw new Exception("Must impletment IInteroperable");
            }

            var d = ((double) (object) loc2 - (double) (object) loc1);
            // Equal locations would divide by zero, so the first value is returned.
            if (d == 0) return val1;

            var l = ((double) (object) loc - (double) (object) loc1);
            // Quadratic and cubic blend the power-th roots and raise the result back: quadratic
            // between 4 and 16 at the midpoint gives (2*0.5 + 4*0.5)^2 = 9, where linear gives 10;
            // l/d is not clamped, so positions outside the range extrapolate.
            switch (power)
            {
                case 1.0:
                    retVal = Convert.ToDouble(val1) * (1 - l/d) + Convert.ToDouble(val2)*(l/d);
                    break;
                default:
                    retVal = System.Math.Pow(
                        System.Math.Pow(Convert.ToDouble(val1), 1.0/power) * (1 - l/d)
                        + System.Math.Pow(Convert.ToDouble(val2), 1.0/power)*(l/d), power);
                    break;
            }
            // The result is converted back to T; for an int T it is rounded.
            return (T) Convert.ChangeType(retVal, typeof(T));
        }
    }
}
