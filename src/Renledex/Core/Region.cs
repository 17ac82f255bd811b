using System;
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;

namespace Renledex.Core
{
    #region Region

    /// <summary>
    /// A span along X between Start and End. Sections at the two ends are given by iEnd and jEnd,
    /// and sections in between come from interpolation.
    /// </summary>
    [Serializable]
    public class Region<T> : StaticEntity where T : IInteroperable<T>
    {
        public Region()
        {
            this.Start = new Point3D();
            this.End = new Point3D();
        }

        /// <summary>
        /// BoundRegion clips the region to start..end: an end outside the range is moved onto it,
        /// and an end already inside stays where it is.
        /// </summary>
        public void BoundRegion(double start, double end)
        {
            if (Start.X < start)
            {
                // The section is sampled before Start.X changes, because GetSection interpolates
                // using the current ends. It is cloned so the new end does not share state with
                // the old one.
                T iSection = this.GetSection(start).DeepClone();
                Start.X = start;
                this.iEnd = iSection;
            }

            if (End.X > end)
            {
                // jEnd is sampled before End.X moves, for the same reason as the start end.
                T jSection = this.GetSection(end).DeepClone();
                End.X = end;
                jEnd = jSection;
            }
        }

        /// <summary>
        /// Both ends are inclusive.
        /// </summary>
        public bool Contains(double location)
        {
            if (Start.X <= location)
                if (End.X >= location)
                    return true;
            return false;
        }

        #region Methods
        /// <summary>
        /// The result is interpolated between iEnd at Start.X and jEnd at End.X. A location outside
        /// the span is passed straight to Interpolate, unchanged.
        /// </summary>
        public T GetSection(double location)
        {
            return this.iEnd.Interpolate(this.Start.X, this.jEnd, this.End.X, location, this.InterpolationMethod);
        }
        #endregion

        #region Derived
        private Point3D start;
        /// <summary>
        /// Gets or sets the Start
        /// </summary>
        public Point3D Start
        {
            get { return start; }
            set { this.SetField(ref start, value, "Start"); }
        }

        private T iend;
        /// <summary>
        /// Gets or sets the iEnd
        /// </summary>
        public T iEnd
        {
            get { return iend; }
            set { this.SetField(ref iend, value, "iEnd"); }
        }

        private InterpolationTypes interpolation;
        /// <summary>
        /// Gets or sets the InterpolationMethod
        /// </summary>
        public InterpolationTypes InterpolationMethod
        {
            get { return interpolation; }
            set { this.SetField(ref interpolation, value, "InterpolationMethod"); }
        }

        private Point3D end;
        /// <summary>
        /// Gets or sets the End
        /// </summary>
        public Point3D End
        {
            get { return end; }
            set { this.SetField(ref end, value, "End"); }
        }

        private T jend;
        /// <summary>
        /// Gets or sets the jEnd
        /// </summary>
        public T jEnd
        {
            get { return jend; }
            set { this.SetField(ref jend, value, "jEnd"); }
        }
        #endregion
    }
    #endregion
}
