using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Renledex.Core.Interfaces;
using Renledex.Core.Voids;
using Renledex.Utilities;

namespace Renledex.Core.Geometry
{
    /// <summary>
    /// 2D point
    /// </summary>
	[Serializable]
    public class Point2D :Math.Vector2D, IInteroperable<Point2D>, IRenledexRead<Point2D>, IRenledexWrite
    {
        #region Constructors

        /// <summary>
        /// Empty constructor
        /// </summary>
        public Point2D() { }

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="xLoc"></param>
        /// <param name="yLoc"></param>
        public Point2D(double xLoc, double yLoc)
        {
            X = xLoc;
            Y = yLoc;
        }
		

        #endregion // Constructors

        /// <summary>
        /// Creates a string representation of the 2D point.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The format "0.0##" gives one to three decimals. For example, 2 shows as "2.0" and
            // 1.23456 as "1.235".
            return $"X: {X:0.0##} Y: {Y:0.0##}";
        }

        /// <summary>
        /// Calculates the distance between this instance and another 2D point.
        /// </summary>
        /// <param name="point">Other point.</param>
        /// <returns></returns>
        public double DistanceTo(Point2D point)
        {
            return ((point.X - X).Power(2d) +
                    (point.Y - Y).Power(2d)).Sqrt();
        }
		
		internal Renledex.Core.LinAlg.Vector Direction(Point2D jend)
		{
			double dx = jend.X - X;
			double dy = jend.Y - Y;
			// Returns jend minus this, without normalizing. From (1,1) to (4,5) this gives [3,4].
			return new Renledex.Core.LinAlg.Vector(2){[0] = dx, [1] = dy};
		}
		
        /// <summary>
        /// Returns a copy of this point
        /// </summary>
        /// <returns></returns>
        public Point2D Copy()
        {
            return new Point2D { X = X, Y = Y };
        }


        internal Renledex.Core.LinAlg.Vector MakeVector3D()
        {
            Renledex.Core.LinAlg.Vector vector = new Renledex.Core.LinAlg.Vector(3);
            vector.data[0] = X;
            vector.data[1] = Y;
            // Z is fixed at 0, so the point lies in the XY plane.
            vector.data[2] = 0.0;
            return vector;
        }
		
		/// <summary>
		/// This is calculated as Counter Clockwise Positive
		/// </summary>
		/// <param name="ang"></param>
		/// <returns></returns>
		public Point2D Rotate(double ang)
		{
			// ang is in radians, and the rotation is about the origin. For example, (1,0) rotated
			// by π/2 gives about (0,1).
			double cos = System.Math.Cos(ang);
			double sin = System.Math.Sin(ang);
			double x = this.X*cos - this.Y*sin; 
			double y = this.X*sin + this.Y*cos; 
			return new Point2D(x,y); 
		}

        /// <summary>
        /// Interpolates to the point(Y Value, X Location) 
        /// </summary>
        /// <param name="loc1">Y value of point 1, you are interpolating from</param>
        /// <param name="val2">Point value you are interpolating value</param>
        /// <param name="loc2">Y value of point 2, you are interpolating to</param>
        /// <param name="loc">X value of the point you are trying to solve</param>
        /// <param name="method">Type of interpolation</param>
        /// <returns></returns>
        public Point2D Interpolate(double loc1, Point2D val2, double loc2, double loc, Math.InterpolationTypes method)
        {
            // Each coordinate is interpolated on its own, using the same loc1, loc2, loc and
            // method.
            return new Point2D
            {
                X = Core.Math.Interpolation<double>.Interpolate(loc1, X, loc2, val2.X, loc, method),
                Y = Core.Math.Interpolation<double>.Interpolate(loc1, Y, loc2, val2.Y, loc, method)
            };
        }

        public Point2D Translated(double deltaX, double deltaY)
        {
            // Returns a new point and leaves this one unchanged. The Translate overload below
            // moves this point instead.
            return new Point2D(X + deltaX, Y + deltaY);
        }
		
		
		
		public void Translate(double deltaX, double deltaY)
		{
			X += deltaX;
			Y += deltaY;
		}

        /// <summary>
        /// Returns a 2D matrix vector of point2 + point1
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static Math.Vector2D operator +(Point2D p1, Point2D p2)
        {
            // The result is a plain Vector2D, not a Point2D.
            return new Math.Vector2D { X = (p2.X + p1.X), Y = (p2.Y + p1.Y) };
        }

        /// <summary>
        /// Returns a 2D matrix vector of point1 - point2
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static Math.Vector2D operator -(Point2D p1, Point2D p2)
        {
            return new Math.Vector2D { X = (p1.X - p2.X), Y = (p1.Y - p2.Y) };
        }

        /// <summary>
        /// Rotates this point about the point [x,y]
        /// </summary>
        /// <param name="ang">Angle in degrees</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>this[x,y] rotated about [xin,yin]</returns>
        public Point2D Rotate(double ang, double x, double y)
        {
            //convert to a relative point from the X and Y axis
            var a = X - x;
            // Shift so the pivot sits at the origin, rotate, then shift back. For example, (2,1)
            // rotated 90° about (1,1) becomes (1,0), then (0,1), then (1,2).
            var b = Y - y;
            Point2D point = new Point2D(a, b);
            Point2D newpoint = point.Rotate(ang.DEG_RAD());
            newpoint.X = newpoint.X + x;
            newpoint.Y = newpoint.Y + y;
            return newpoint;
        }


        #region IRenledexRead
        public new static Point2D Read(ref System.IO.BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            // A false flag means no more data follows. In that case the caller gets a default
            // Point2D, not null.
            bool exists = reader.ReadBoolean();
            Point2D point = new Point2D();
            if (exists)
                point = point.ReadFile(ref reader, ref references, checkReferences);
            return point;
        }

        public new Point2D ReadFile(ref System.IO.BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            int refNum = -1;
            if (checkReferences)
            {
                // A reference number that was already seen returns the earlier instance, so shared
                // points stay shared. A new number is registered before the body is read.
                refNum = reader.ReadInt32();
                if (references.ContainsKey(refNum) & checkReferences)
                    return (Point2D)references[refNum];
                else
                    if (checkReferences)
                    references.Add(refNum, this);
            }

            // The type name and version that WriteFile writes are read and discarded. They must
            // still be consumed to keep the stream aligned.
            reader.ReadString();
            reader.ReadString();
            // References are off here because this level already read the reference number. This
            // matches the base call in WriteFile.
            base.ReadFile(ref reader, ref references, false);
            return this;
        }

        #endregion IRenledexRead

        #region IRenledexWrite
        public new void WriteFile(ref Utilities.RenledexWriter writer, 
            ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // A point that was already written gets only its reference number and no body.
            // ReadFile then returns the instance it already registered.
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                // Numbers follow write order, starting at 0. The reader rebuilds the same numbers
                // only if it reads in the same order.
                int refNum = references.Count;
                references.Add(this, refNum);
                writer.Write(refNum);
            }

            // The field order here must mirror ReadFile: reference number, type name, version,
            // then the base data.
            Type me = typeof(Point2D);
            writer.Write(me.FullName);
            writer.Write(me.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);
        }
        #endregion IRenledexWrite

        /// <summary>
        /// 2D vector operator for subtracting one point from another point
        /// </summary>
        /// <param name="End"></param>
        /// <param name="Start"></param>
        /// <returns></returns>
        internal static Math.Vector2D Difference(Point2D End, Point2D Start)
        {
            Math.Vector2D difference = new Math.Vector2D();
            difference.data[0] = End.X - Start.X;
            difference.data[1] = End.Y - Start.Y;
            return difference;
        }
		
		/// <summary>
		/// Translates the structure and scales it about the origin
		/// </summary>
		/// <param name="orgin"></param>
		/// <param name="translation"></param>
		/// <param name="scaleFactor"></param>
		public void Translate(Point2D orgin, Math.Vector2D translation, double scaleFactor)
		{
			// Translation is applied before scaling, so the shift is scaled too. For example, X=2
			// with translation 1, origin 0 and scale 2 gives (2+1)*2 = 6.
			X += translation.X;
			X = orgin.X + (X - orgin.X)*scaleFactor;
			Y += translation.Y;
			Y = orgin.Y + (Y - orgin.Y)*scaleFactor;
		}

        internal void Scale(double scale)
        {
            // Scales about (0,0). Use Translate with an origin to scale about another point.
            X *= scale;
            Y *= scale;
        }

    }
}
