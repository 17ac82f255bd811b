/*
 * Produces fixed sample curves for two load cases, plus helpers that total load contributions up
 * to a location. Each LC method places two or three fixed points across the panel and samples a
 * Linear or Parabolic fit at nPts evenly spaced locations. Those locations start at 0 and stop
 * short of panelLength, and the method returns the Y values in that order. The two contribution
 * methods report through a ref parameter how much of a load acts at or before a location. They
 * return false and leave that parameter alone when the location precedes the load.
 */
using System.Collections.Generic;
using Renledex.Core.Geometry;
using Renledex.Core.Force;


using Renledex.Analysis.SAC2.Results;

using Renledex.Core;
using Renledex.Core.Voids;
using Renledex.Core.Reinforcement;


namespace Renledex
{
    public static class FakeResults
    {
        /// <summary>
        /// Integrates a linearly varying load from its start to loc, then scales the result by
        /// panelLength. The per-axis slope is the end value minus the start value over the X span,
        /// so a start and end with the same X divide by zero and give infinite or NaN slopes.
        /// </summary>
        public static bool DistributedLoadContributionShear(DistributedLoad load, double loc, double panelLength, ref PointLoad cont)
        {
            double deltaF, dFx, dFy, dFz, x;
            // Locations before the load's start add nothing, and cont keeps whatever was passed
            // in.
            if (loc < load.StartLoad.Location.X)
                return false;
            cont = new PointLoad();
            deltaF = load.EndLoad.Location.X - load.StartLoad.Location.X;
            dFx = (load.EndLoad.Fx - load.StartLoad.Fx) / deltaF;
            dFy = (load.EndLoad.Fy - load.StartLoad.Fy) / deltaF;
            dFz = (load.EndLoad.Fz - load.StartLoad.Fz) / deltaF;
            x = loc - load.StartLoad.Location.X;
            // Average intensity between start and loc times length from the start, e.g. start 2,
            // slope 1, x 3, panelLength 1 gives (2 + 1.5) * 3 = 10.5.
            cont.Fx = (load.StartLoad.Fx + dFx * x / 2) * x * panelLength;
            cont.Fy = (load.StartLoad.Fy + dFy * x / 2) * x * panelLength;
            cont.Fz = (load.StartLoad.Fz + dFz * x / 2) * x * panelLength;
            return true;

        }
        /// <summary>
        /// Straight line from 0 at the start to 66.07 at panelLength, sampled at i * panelLength /
        /// nPts. For panelLength 10 and nPts 5 it samples x = 0, 2, 4, 6 and 8, so the end value is
        /// never included. An nPts of 0 returns an empty list.
        /// </summary>
        public static List<double> LC1_Moment_Pressure(double panelLength, int nPts)
        {
            Point2D p1, p2;
            double deltaX;
            List<double> ret = new List<double>();
            p1 = new Point2D(0, 0);
            p2 = new Point2D(panelLength, 66.07);
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                Point2D p = Linear(p1, p2, i * deltaX);
                ret.Add(p.Y);
            }
            return ret;
        }
        public static List<double> LC1_Moment_Suction(double panelLength, int nPts)
        {
            Point2D p1, p2;
            double deltaX;
            List<double> ret = new List<double>();
            p1 = new Point2D(0, 0);
            p2 = new Point2D(panelLength, 66.07);
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                Point2D p = Linear(p1, p2, i * deltaX);
                ret.Add(p.Y);
            }
            return ret;
        }
        /// <summary>
        /// Constant shear of 0.69 at each of the nPts sample points.
        /// </summary>
        public static List<double> LC1_Shear_Pressure(double panelLength, int nPts)
        {
            double deltaX;
            List<double> ret = new List<double>();
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                ret.Add(0.69);
            }
            return ret;
        }
        public static List<double> LC1_Shear_Suction(double panelLength, int nPts)
        {
            double deltaX;
            List<double> ret = new List<double>();
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                ret.Add(0.69);
            }
            return ret;
        }


        /// <summary>
        /// Parabola through (0, -25.14), (29.5, 0) and (panelLength, 0), so it is zero at 29.5 and
        /// at the panel end. A panelLength of 0 or 29.5 makes two X values equal, so the fit
        /// divides by zero.
        /// </summary>
        public static List<double> LC4_Moment_Pressure(double panelLength, int nPts)
        {
            Point2D p1, p2, p3;
            double deltaX;
            List<double> ret = new List<double>();
            p1 = new Point2D(0, -25.14);
            p2 = new Point2D(29.5, 0);
            p3 = new Point2D(panelLength, 0);
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                Point2D p = Parabolic(p1, p2, p3, i * deltaX);
                ret.Add(p.Y);
            }
            return ret;
        }
        /// <summary>
        /// Parabola that starts at 150.2, reaches 175 at x = 44 and returns to 0 at the panel end.
        /// </summary>
        public static List<double> LC4_Moment_Suction(double panelLength, int nPts)
        {
            Point2D p1, p2, p3;
            double deltaX;
            List<double> ret = new List<double>();
            p1 = new Point2D(0, 150.2);
            p2 = new Point2D(44, 175);
            p3 = new Point2D(panelLength, 0);
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                Point2D p = Parabolic(p1, p2, p3, i * deltaX);
                ret.Add(p.Y);
            }
            return ret;
        }
        /// <summary>
        /// Linear shear from -2.3 at the start to 1.13 at panelLength.
        /// </summary>
        public static List<double> LC4_Shear_Pressure(double panelLength, int nPts)
        {
            Point2D p1, p2;
            double deltaX;
            List<double> ret = new List<double>();
            p1 = new Point2D(0, -2.3);
            p2 = new Point2D(panelLength, 1.13);
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                Point2D p = Linear(p1, p2, i * deltaX);
                ret.Add(p.Y);
            }
            return ret;
        }
        /// <summary>
        /// Linear shear from 1.46 at the start to -2.67 at panelLength.
        /// </summary>
        public static List<double> LC4_Shear_Suction(double panelLength, int nPts)
        {
            Point2D p1, p2;
            double deltaX;
            List<double> ret = new List<double>();
            p1 = new Point2D(0, 1.46);
            p2 = new Point2D(panelLength, -2.67);
            deltaX = panelLength / nPts;
            for (int i = 0; i < nPts; i++)
            {
                Point2D p = Linear(p1, p2, i * deltaX);
                ret.Add(p.Y);
            }
            return ret;
        }
        /// <summary>
        /// Returns the point at X = loc on the line through p1 and p2. The intercept is p1.Y minus
        /// p1.X times the slope, which reduces to p1.Y when p1.X is 0. Points with equal X make the
        /// slope infinite or NaN.
        /// </summary>
        public static Point2D Linear(Point2D p1, Point2D p2, double loc)
        {
            double m = (p2.Y - p1.Y) / (p2.X - p1.X);
            double b = p1.Y;
            if (p1.X != 0)
                b = p1.Y - p1.X * m;

            return new Point2D(loc, m * loc + b);
        }
        /// <summary>
        /// Solves for y = a*x*x + b*x + c passing exactly through the three points, using the
        /// shared denominator (x1-x2)(x1-x3)(x2-x3), and evaluates it at loc. For example, (0,0),
        /// (1,1), (2,4) gives denom -2, a = 1, b = 0 and c = 0.
        /// </summary>
        public static Point2D Parabolic(Point2D p1, Point2D p2, Point2D p3, double loc)
        {
            double denom, a, b, c;
            denom = (p1.X - p2.X) * (p1.X - p3.X) * (p2.X - p3.X);
            a = (p3.X * (p2.Y - p1.Y) + p2.X * (p1.Y - p3.Y) + p1.X * (p3.Y - p2.Y)) / denom;
            b = (p3.X * p3.X * (p1.Y - p2.Y) + p2.X * p2.X * (p3.Y - p1.Y) + p1.X * p1.X * (p2.Y - p3.Y)) / denom;
            c = (p2.X * p3.X * (p2.X - p3.X) * p1.Y + p3.X * p1.X * (p3.X - p1.X) * p2.Y + p1.X * p2.X * (p1.X - p2.X) * p3.Y) / denom;
            return new Point2D(loc, a * loc * loc + b * loc + c);
        }

        /// <summary>
        /// A point load counts in full once loc is at or past its X. Before that, the method
        /// returns false and does not touch cont.
        /// </summary>
        public static bool PointLoadContributionShear(PointLoad load, double loc, ref PointLoad cont)
        {
            if (loc < load.Location.X)
                return false;
            cont = load;
            return true;
        }

    }
}
