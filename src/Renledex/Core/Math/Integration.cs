using System;
using System.Linq;
using devDept.Geometry;
using System.Windows.Media.Media3D;

namespace Renledex.Core.Math
{
    /// <summary>
    /// Every Integrate overload maps [lb, ub] onto [-1, 1] with c = (ub - lb)/2 and midpoint (ub +
    /// lb)/2. It then sums weight * c * F over the Gauss points. An n-point rule is exact for
    /// polynomials up to degree 2n - 1. Swapping lb and ub makes c negative and flips the sign of
    /// the result.
    /// </summary>
    static public class Integration
    {
        /// <summary>
        /// returns weight and abcissa pairs for given number of Gauss points
        /// No error checking is performed on n. Call getGaussPoints from user function
        /// Reference: Stroud and Secrest, Gaussian Quadratures Formulas,
        /// Prentice Hall, 1966, QA299.4 G3 S8
        /// Qaudrature order n=1 to 10
        /// weight, absissa
        /// </summary>
        /// <param name="n">quadrature order</param>
        /// <returns>double[,] weight, absissa</returns>
        public static double[,] GaussPoints(int n)
        {
            // Each row is {weight, abscissa} on [-1, 1], and the weights of every order add up to
            // 2, the length of that interval. The row order differs between orders (order 6 lists
            // the positive point first), and the sum does not depend on it.
            if (n == 1)
            {
                return new double[,] { { 2, 0 } };
            }
            else if (n == 2)
            {
                return new double[,] { { 1, -0.5773502691896257 }, { 1, 0.5773502691896257 } };
            }
            else if (n == 3)
            {
                return new double[,] { { 0.8888888888888888, 0 }, { 0.5555555555555556, -0.7745966692414834 }, { 0.5555555555555556, 0.7745966692414834 } };
            }
            else if (n == 4)
            {
                return new double[,] { { 0.6521451548625461, -0.3399810435848563 }, { 0.6521451548625461, 0.3399810435848563 },
                    {0.3478548451374538, -0.8611363115940526},{0.3478548451374538, 0.8611363115940526}};
            }
            else if (n == 5)
            {
                return new double[,]{{0.5688888888888889, 0.0000000000000000},  {0.4786286704993665, -0.5384693101056831},
                  {0.4786286704993665, 0.5384693101056831},  {0.2369268850561891, -0.9061798459386640},
                 {0.2369268850561891, 0.9061798459386640}};
            }
            else if (n == 6)
            {
                return new double[,]{{0.3607615730481386, 0.6612093864662645},
                 {0.3607615730481386, -0.6612093864662645},  {0.4679139345726910, -0.2386191860831969},
                {0.4679139345726910, 0.2386191860831969},  {0.1713244923791704, -0.9324695142031520},
                {0.1713244923791704, 0.9324695142031520}};
            }

            else if (n == 7)
            {
                return new double[,]{{0.4179591836734694, 0.0000000000000000},   {0.3818300505051189, 0.4058451513773972},
                    {0.3818300505051189, -0.4058451513773972},   {0.2797053914892766, -0.7415311855993945},
                   {0.2797053914892766, 0.7415311855993945},   {0.1294849661688697, -0.9491079123427585},
                   {0.1294849661688697, 0.9491079123427585}};
            }
            else if (n == 8)
            {
                return new double[,] {{0.362683783378362, -0.1834346424956498},
                 {0.362683783378362, 0.1834346424956498},   {0.3137066458778873, -0.525532409916329},
                  {0.3137066458778873, 0.525532409916329},   {0.2223810344533745, -0.7966664774136267},
                 {0.2223810344533745, 0.7966664774136267},   {0.1012285362903763, -0.9602898564975363},
                  {0.1012285362903763, 0.9602898564975363}};
            }
            else if (n == 9)
            {
                return new double[,]{{0.3302393550012598,0.000000000000000},{0.1806481606948574,-0.8360311073266358},
                {0.1806481606948574,0.8360311073266358},{0.0812743883615744,-0.9681602395076261},
                {0.0812743883615744,0.9681602395076261},{0.3123470770400029,-0.3242534234038089},
                {0.3123470770400029,0.3242534234038089},{0.2606106964029354,-0.6133714327005904},
                 {0.2606106964029354,0.6133714327005904}};
            }
            else if (n == 10)
            {
                return new double[,] {{0.2955242247147529,-0.1488743389816312},
                 {0.2955242247147529,0.1488743389816312},  {0.2692667193099963,-0.4333953941292472},
                 {0.2692667193099963,0.4333953941292472},  {0.219086362515982,-0.6794095682990244},
                 {0.219086362515982,0.6794095682990244},  {0.1494513491505806,-0.8650633666889845},
                 {0.1494513491505806,0.8650633666889845},  {0.0666713443086881,-0.9739065285171717},
                {0.0666713443086881,0.9739065285171717}};
            }
            // Any n outside 1 to 10 falls through to a 1x1 array with no abscissa column. Callers
            // read gs[j, 1] for j < n, so only orders 1 to 10 give usable rows.
            return new double[1, 1] { { 0 } };
        }

        /// <summary>
        /// Integrate a function of 1-variables, x
        /// </summary>
        /// <param name="lb">Lower bound</param>
        /// <param name="ub">Upper bound</param>
        /// <param name="F">Function, 'double' tyoe of double</param>
        /// <param name="n">Integrating order</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double> F, int n)
        {
            double answer = 0, Fx;
            double c, x;
            double[,] gs = GaussPoints(n);
            for (int j = 0; j < n; j++)
            {
                c = 0.5 * (ub - lb);
                // The abscissa is subtracted from the midpoint, not added. The points come in plus
                // and minus pairs (or sit at zero), so the same set of x values is visited either
                // way. Example: lb = 0, ub = 4, n = 2 gives c = 2 and x = 2 -/+ 1.1547, so about
                // 0.845 and 3.155. For F(x) = x*x this sums to 2 * (0.714 + 9.953) = 21.33, which
                // is 64/3 exactly.
                x = (0.5 * (ub + lb)) - c * gs[j, 1];

                Fx = F(x);

                // The weight is scaled by c because dx = c * d(xi) under the mapping. Without it
                // the result would be the integral over [-1, 1].
                answer = answer + Fx * c * gs[j, 0];
            }
            return answer;
        }

        /// <summary>
        /// Integrate a function of 2-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y), G=f(y)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 2-variables: [x,y]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is written in place. Slot c is overwritten at each point, and after the
                // call it holds the last Gauss x, not the caller's value. The other slots pass
                // through unchanged as fixed values. para needs at least two entries, and c must
                // be 0 or 1.
                para[c] = x;
                // Only para[0] and para[1] reach F, so entries past the second are ignored.
                Fx = F(para[0], para[1]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }
        /// <summary>
        /// Integrate a function of 3-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,z), G=f(y,z)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 3-variables: [x,y,z]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is changed in place: slot c ends up holding the last Gauss x. It must have
                // at least three entries, and c must index one of them.
                para[c] = x;
                Fx = F(para[0], para[1], para[2]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }


        /// <summary>
        /// Integrate a function of 4-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,z,w), G=f(y,z,w)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 4-variables: [x,y,z,w]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is changed in place: slot c ends up holding the last Gauss x. It must have
                // at least four entries, and c must index one of them.
                para[c] = x;
                Fx = F(para[0], para[1], para[2], para[3]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }

        /// <summary>
        /// Integrate a function of 5-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,z,w,v), G=f(y,z,w,v)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 5-variables: [x,y,z,w,v]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double, double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is changed in place: slot c ends up holding the last Gauss x. It must have
                // at least five entries, and c must index one of them.
                para[c] = x;
                Fx = F(para[0], para[1], para[2], para[3], para[4]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }
        /// <summary>
        /// Integrate a function of 6-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,z,w,v,t), G=f(y,z,w,v,t)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 6-variables: [x,y,z,w,v,t]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double, double, double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is changed in place: slot c ends up holding the last Gauss x. It must have
                // at least six entries, and c must index one of them.
                para[c] = x;
                Fx = F(para[0], para[1], para[2], para[3], para[4], para[5]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }

        /// <summary>
        /// Integrate a function of 7-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,z,w,v,t,u), G=f(y,z,w,v,t,u)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 7-variables: [x,y,z,w,v,t,u]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double, double, double, double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is changed in place: slot c ends up holding the last Gauss x. It must have
                // at least seven entries, and c must index one of them.
                para[c] = x;
                Fx = F(para[0], para[1], para[2], para[3], para[4], para[5], para[6]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }

        /// <summary>
        /// Integrate a function of 8-variables for a one-variable variableï¼Œx
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,z,w,v,t,u,a), G=f(y,z,w,v,t,u,a)
        /// </summary>
        /// <param name="lb">lower bound(x)</param>
        /// <param name="ub">upper boud(x)</param>
        /// <param name="F">function</param>
        /// <param name="para">function 8-variables: [x,y,z,w,v,t,u,a]</param>
        /// <param name="n">points</param>
        /// <param name="c">para position, 0-x</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double, double, double, double, double, double, double, double, double> F, double[] para, int n, int c)
        {
            double answer = 0, Fx;
            double ce, x;
            double[,] gs = GaussPoints(n);

            for (int i = 0; i < n; i++)
            {
                ce = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - ce * gs[i, 1];
                // para is changed in place: slot c ends up holding the last Gauss x. It must have
                // at least eight entries, and c must index one of them.
                para[c] = x;
                Fx = F(para[0], para[1], para[2], para[3], para[4], para[5], para[6], para[7]);
                answer = answer + Fx * ce * gs[i, 0];
            }
            return answer;
        }

        /// <summary>
        /// Integrate a function of K-variables for a one-variable variable x
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F = f(x,y,...), G=f(y,...)
        /// </summary>
        /// <param name="lb">lower bound</param>
        /// <param name="ub">upper boud</param>
        /// <param name="F">function</param>
        /// <param name="para">function K-variables array</param>
        /// <param name="n">points</param>
        /// <returns></returns>
        public static double Integrate(double lb, double ub, Func<double[], double, double> F, double[] para, int n)
        {
            double answer = 0, Fx;
            double c, x;
            double[,] gs = GaussPoints(n);
            for (int j = 0; j < n; j++)
            {
                c = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - c * gs[j, 1];

                // Here para is handed to F as a whole and never written. The integration variable
                // travels separately as x.
                Fx = F(para, x);

                answer = answer + Fx * c * gs[j, 0];
            }
            return answer;
        }

        /// <summary>
        /// Centroid/Stroid
        /// </summary>
        /// <param name="lb">lower bound</param>
        /// <param name="ub">upper bound</param>
        /// <param name="F">function K-variables not used, only G which by x</param>
        /// <param name="para">function K-variables array</param>
        /// <param name="n">points</param>
        /// <returns></returns>
        public static double Centroid(double lb, double ub, Func<double[], double, double> F, double[] para, int n)
        {
            // The result is the first moment over the total, (integral of x*F) / (integral of F),
            // both taken with the same points. Example: F = 1 on [0, 4] gives 8 / 4 = 2, the
            // midpoint.
            double answer1 = 0, answer2 = 0, Fx, F1;
            double c, x;
            double[,] gs = GaussPoints(n);
            for (int j = 0; j < n; j++)
            {
                c = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - c * gs[j, 1];

                // F is evaluated twice at each point, once for the moment and once for the total.
                // Any side effects in F therefore happen 2n times.
                F1 = x * F(para, x);

                Fx = F(para, x);


                answer1 = answer1 + F1 * c * gs[j, 0];
                answer2 = answer2 + Fx * c * gs[j, 0];
            }
            // If the integral of F comes out as zero, this is a floating-point division by zero.
            // The result is then infinity or NaN rather than an exception.
            return answer1 / answer2;
        }

        /// <summary>
        /// Integrate a function of K-variables for a one-variable variable x
        /// One variable for another, y
        /// The first variable for count, but only the second variable for calculation
        /// e.g. F(x,y,...)=[x1,x2,x3,...]
        /// </summary>
        /// <param name="lb">lower bound</param>
        /// <param name="ub">upper boud</param>
        /// <param name="F">function</param>
        /// <param name="n">points</param>
        /// <returns></returns>
        public static double[] IntegrateArray(double lb, double ub, Func<double, double[]> F, int n)
        {

            double[,] gs = GaussPoints(n);
            double c, x;
            double[] Fx;
            // The array starts as a single zero. It is replaced whenever F returns a different
            // length, so the result length follows F.
            double[] stresses = new double[] { 0 };
            for (int j = 0; j < n; j++)
            {
                c = 0.5 * (ub - lb);
                x = (0.5 * (ub + lb)) - c * gs[j, 1];

                Fx = F(x);
                // If F changes its output length between points, the sums gathered so far are
                // dropped and accumulation restarts from zeros. Only a consistent length gives the
                // full integral. A null result from F fails on Fx.Length.
                if (stresses == null ||stresses.Length != Fx.Length)
                    stresses = new double[Fx.Length];

                //sum array
                for (int k = 0; k < Fx.Length; k++)
                {
                    // Each component is integrated independently with the same weights and scaling
                    // as the scalar version.
                    stresses[k] += Fx[k] *c * gs[j, 0];
                }
            }
            return stresses;
        }
    }
}
