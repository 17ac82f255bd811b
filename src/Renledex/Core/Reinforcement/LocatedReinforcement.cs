using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using System;
using System.Collections.Generic;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// Holds a piece of reinforcement together with its centroid path along the member, as points
    /// ordered by X.
    /// </summary>
    public class LocatedReinforcement<T> : Entity.StaticEntity where T : IInteroperable<T>
    {
        #region Properties

        List<Point3D> centroids;
        public List<Point3D> Centroids { get { return centroids; } set { SetField(ref centroids, value, "Centroids"); } }

        T reinforcement;
        public T Reinforcement { get { return reinforcement; } set { SetField(ref reinforcement, value, "Reinforcement"); } }

        #endregion Properties

        #region Constructors

        public LocatedReinforcement() 
        { 
            Centroids = new List<Point3D>(); 
        }

        #endregion

        public bool GetCentroid(double location, out Point3D cent)
        {
            cent = null;
            // Walks consecutive pairs, so Centroids must be sorted by ascending X; with fewer than
            // two points the loop never runs and the result is false.
            for (int start = 0; start < Centroids.Count - 1; start++)
            {
                Point3D first = Centroids[start];
                Point3D last = Centroids[start + 1];
                // A location equal to a shared X matches the earlier segment first, so that point
                // is interpolated from its left segment.
                if (location >= first.X && location <= last.X)
                {
                    // Linear interpolation between the bracketing pair, e.g. points at X 0 and 10
                    // with Y 2 and 4 give Y 3 at location 5.
                    cent = first.Interpolate(first.X, last, last.X, location, Math.InterpolationTypes.Linear);
                    return true;
                }
            }
            return false;
        }

        public void AddLocation(double location, double yLocation, double zLocation)
        {
            Point3D p = new Point3D();
            p.X = location;
            p.Y = yLocation;
            p.Z = zLocation;
            Centroids.Add(p);
        }

        /// <summary>
        /// Gets the vertical slope.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="memLength">The length the reinforcement must have to give a slope.</param>
        /// <param name="slope">The slope.</param>
        /// <returns>True if a slope exists, False otherwise.</returns>
        public bool GetVerticalSlope(double location, double memLength, out double slope)
        {
            slope = 0;
            Point3D first = new Point3D();
            Point3D last = new Point3D();
            first.X = double.NegativeInfinity;
            last.X = double.PositiveInfinity;

            //   Find the first and last points that contain the location. If we are interpolating past the beginning or end
            //   of the reinforcement, this is the maximum/minimum possible value.  
            //   This also is a check on whether this particular reinforcement can be interpolated for this location.  
            foreach (Point3D s in Centroids)
            {
                double diff = location - s.X;
                if (diff > 0)
                {
                    // first starts at negative infinity, so the first point below the location is
                    // always taken and later ones replace it by this comparison.
                    if (first.X - location < diff)
                        first = s;
                }
                else if (diff < 0)
                {
                    // last starts at positive infinity, so the first point above the location is
                    // always taken and later ones replace it by this comparison.
                    if ((location - last.X) < diff)
                        last = s;
                }
                else
                {
                    double left;
                    double right;
                    // On an exact point the slope is sampled 0.01 either side; if one side has no
                    // neighbour its out value stays 0 and still enters the Max.
                    GetVerticalSlope(location + 0.01, memLength, out right);
                    GetVerticalSlope(location - 0.01, memLength, out left);
                    // The vertical case keeps the larger of the two side slopes.
                    slope = System.Math.Max(left, right);
                    return true;
                }
            }

            //   If the first x value is below the current cross section x value and the second is above, 
            //   we can calculate the slope because we know that the slope crosses the value specified.
            if (first.X != double.NegativeInfinity && last.X != double.PositiveInfinity)
            {
                // Rise in Y over run in X between the bracketing points, e.g. Y 2 to 4 over X 0 to
                // 10 gives 0.2 before dividing by memLength.
                slope = (last.Y - first.Y) / (last.X - first.X);

                //   Vertical reinforcement does not need the Sine and Cosine calculations as it is an
                //   easy calculation of Tan of the angle between the start and the end.
                slope = slope / memLength;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Gets the horizontal slope.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="memLength">The length the reinforcement must have to have a slope greeater than zero. Set this to the span.</param>
        /// <param name="slope">The slope.</param>
        /// <returns>True if reinforcement could calculate a slope off of it, False otherwise.</returns>
        public bool GetHorizontalSlope(double location, double memLength, out double slope)
        {
            slope = 0;
            Point3D first = new Point3D();
            Point3D last = new Point3D();
            first.X = double.NegativeInfinity;
            last.X = double.PositiveInfinity;

            //   Find the first and last points that contain the location. If we are interpolating past the beginning or end
            //   of the reinforcement, this is the maximum/minimum possible value.  
            //   This also is a check on whether this particular reinforcement can be interpolated for this location.  
            foreach (Point3D s in Centroids)
            {
                double diff = location - s.X;
                if (diff > 0)
                {
                    if (first.X - location < diff)
                        first = s;
                }
                else if (diff < 0)
                {
                    if ((location - last.X) < diff)
                        last = s;
                }
                else
                {
                    double left;
                    double right;
                    GetHorizontalSlope(location + 0.01, memLength, out right);
                    GetHorizontalSlope(location - 0.01, memLength, out left);
                    // The horizontal case keeps the smaller of the two side slopes, unlike the
                    // vertical case which keeps the larger.
                    slope = System.Math.Min(left, right);
                    return true;
                }
            }

            //   If the first x value is below the current cross section x value and the second is above, 
            //   we can calculate the slope because we know that the slope crosses the value specified.
            if (first.X != double.NegativeInfinity && last.X != double.PositiveInfinity)
            {
                // Uses Z rather than Y, so this is the slope across the member's width.
                slope = (last.Z - first.Z) / (last.X - first.X);
                slope = slope / memLength;
                return true;
            }
            else
                return false;
        }

        public bool IsPrestressed()
        {
            // Matches only the exact type, so a class derived from BasePrestressedReinforcement
            // returns false.
            if (reinforcement.GetType() == typeof(BasePrestressedReinforcement))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Checks the min reinforcement x location and the maximum x location and determines if the specified location lies in the range.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>True if the specified location is contained in this reinforcement.</returns>
        internal bool Contains(double location)
        {
            bool greater = false;
            bool less = false;
            // Order of points does not matter here: true once any point lies at or below the
            // location and any point at or above it; an empty list gives false.
            foreach (var point in Centroids)
            {
                if (point.X <= location)
                    greater = true;
                if (point.X >= location)
                    less = true;
                if (greater && less)
                    return true;
            }
            return false;
        }

    }
}
