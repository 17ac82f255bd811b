using System;

namespace Renledex.Core.Geometry
{
    /// <summary>
    /// Axis-aligned rectangle in model coordinates, with y pointing up. Location is the top-left
    /// corner, so the rectangle spans Left..Right = Location.X..Location.X + Width and
    /// Bottom..Top = Location.Y - Height..Location.Y. Sections set it from their polygon as
    /// Location = BoxMin() and then Location.Y += Height.
    /// </summary>
    /// <remarks>
    /// This is a class, not a struct like System.Windows.Rect, so that
    /// section.BoundingBox.Location.Y += ... changes the stored rectangle.
    /// </remarks>
    [Serializable]
    public class Rect
    {
        #region Constructors

        /// <summary>
        /// Empty constructor: a zero-size rectangle with its top-left corner at the origin.
        /// </summary>
        public Rect()
        {
            Location = new Point2D();
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Size along X
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Size along Y
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Top-left corner (smallest X, largest Y). The point itself is stored, so changing its
        /// coordinates moves the rectangle.
        /// </summary>
        public Point2D Location { get; set; }

        /// <summary>
        /// Y of the top edge
        /// </summary>
        public double Top
        {
            get { return Location.Y; }
        }

        /// <summary>
        /// Y of the bottom edge
        /// </summary>
        public double Bottom
        {
            get { return Location.Y - Height; }
        }

        /// <summary>
        /// X of the left edge
        /// </summary>
        public double Left
        {
            get { return Location.X; }
        }

        /// <summary>
        /// X of the right edge
        /// </summary>
        public double Right
        {
            get { return Location.X + Width; }
        }

        /// <summary>
        /// A copy of the top-left corner
        /// </summary>
        public Point2D TopLeft
        {
            get { return new Point2D(Left, Top); }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Whether the point (x, y) lies inside the rectangle or on its edge.
        /// </summary>
        public bool Contains(double x, double y)
        {
            return x >= Left && x <= Right && y >= Bottom && y <= Top;
        }

        /// <summary>
        /// Whether part of the rectangle lies above the line Y = y (its top edge is above y).
        /// A rectangle crossing the line is both above and below it.
        /// </summary>
        public bool IsAbove(double y)
        {
            return Top > y;
        }

        /// <summary>
        /// Whether part of the rectangle lies below the line Y = y (its bottom edge is below y).
        /// </summary>
        public bool IsBelow(double y)
        {
            return Bottom < y;
        }

        /// <summary>
        /// Whether part of the rectangle lies left of the line X = x (its left edge is left of x).
        /// </summary>
        public bool IsLeft(double x)
        {
            return Left < x;
        }

        /// <summary>
        /// Whether part of the rectangle lies right of the line X = x (its right edge is right of
        /// x).
        /// </summary>
        public bool IsRight(double x)
        {
            return Right > x;
        }

        #endregion // Methods
    }
}
