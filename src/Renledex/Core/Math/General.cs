using System;
using Renledex.Utilities;

namespace Renledex.Core.Math
{
    public static class General
    {
        public static double Heaviside(double a)
        {
            // The value at exactly zero is one half, the midpoint of the step.
            if (a > 0.0)
            {
                return 1.0;
            }

            if (a < 0.0)
            {
                return 0;
            }

            return 0.5;
        }

        public static double Dirac(double a)
        {
            // Only an exact zero gives one; every other input gives zero.
            if (a == 0.0)
            {
                return 1.0;
            }

            return 0.0;
        }

        /// <summary>
        ///     Solves a implicit function F, to a desired tolerance
        /// </summary>
        /// <param name="F"></param>
        /// <param name="tol"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public static double Solve(double solution, Func<double, double> F, double tol, double x = 0.0)
        {
            // This is a secant iteration on F(x) minus solution, where a holds the current
            // residual and d the previous one.
            var f_x = F(x) - solution;

            double a, b, c, d;

            a = f_x;

            // The second starting point is taken ten percent beyond the first guess, or 0.1 when
            // the first guess is zero.
            b = x == 0.0 ? 0.1 : 1.1 * x;

            c = x;

            d = F(b) - solution;

            var j = 0;

            var i = 0;

            // The loop ends once the squared residual is below tol, so tol is compared against a
            // squared value, or after 100 steps, when the last estimate is returned.
            while (a.Power(2) > tol && i++ < 100)
            {
                var f_prime = (d - a) / (b - c);

                b = c;

                c -= a / f_prime;

                // When the step stays small more than ten times in a row, c is pushed ten percent
                // outward so the iteration can get away from a slow region.
                if ((c - b).Power(2) < 0.1)
                {
                    j++;

                    if (j > 10)
                    {
                        c *= 1.1;

                        j = 0;
                    }
                }

                d = a;

                a = F(c) - solution;
            }

            return c;
        }
    }
}
