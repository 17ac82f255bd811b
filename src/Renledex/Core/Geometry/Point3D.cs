using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Utilities;
using Renledex.Core.Voids;

namespace Renledex.Core.Geometry
{
    /// <summary>
    /// 3D point class
    /// </summary>
	[Serializable]
    public class Point3D :Math.Vector3D, IInteroperable<Point3D>, IRenledexRead<Point3D>, IRenledexWrite
    {
        #region Constructors
        /// <summary>
        /// empty constructor
        /// </summary>
        public Point3D() { }

        /// <summary>
        /// Parametized constructor
        /// </summary>
        /// <param name="_x"></param>
        /// <param name="_y"></param>
        /// <param name="_z"></param>
        public Point3D(double _x, double _y, double _z)
        {
            X = _x;
            Y = _y;
            Z = _z;
        }


        #endregion // Constructors

        /// <summary>
        /// Vector from one point to another
        /// </summary>
        /// <param name="p1">First point</param>
        /// <param name="p2">Second point</param>
        /// <returns></returns>
        public static Math.Vector3D operator -(Point3D p1, Point3D p2)
        {
            // The result is the vector from p2 to p1, as a Vector3D rather than a Point3D.
            return new Math.Vector3D { X = (p1.X - p2.X), Y = (p1.Y - p2.Y), Z = (p1.Z - p2.Z) };
        }

        #region Extended Operations

        /// <summary>
        /// Distance between this point and another point
        /// </summary>
        /// <param name="p2">Other point</param>
        /// <returns>The distance between the two points</returns>
        public double Distance(Point3D p2)
        {
            // These locals hide the X, Y and Z properties for the rest of this method. The this.X
            // on the right still reads the property.
            double X = this.X - p2.X;
            double Y = this.Y - p2.Y;
            double Z = this.Z - p2.Z;
            return ((double)System.Math.Sqrt(X * X + Y * Y + Z *Z));
        }


        #endregion // Extended Operations

        #region IRenledexRead
        public static new Point3D Read(ref System.IO.BinaryReader reader,
          ref Dictionary<int, object> references,
          bool checkReferences = true)
        {
            // A false flag means no more data follows. In that case the caller gets a default
            // Point3D at the origin, not null.
            bool exists = reader.ReadBoolean();
            Point3D point = new Point3D();
            if (exists)
                point = point.ReadFile(ref reader, ref references, checkReferences);
            return point;

        }

        public new Point3D ReadFile(ref System.IO.BinaryReader reader,
           ref Dictionary<int, object> references,
           bool checkReferences = true)
        {
            int refNum = -1;
            if (checkReferences)
            {
                // A reference number that was already seen returns the earlier instance. A new
                // number is registered before the body is read, so later references resolve to
                // this object.
                refNum = reader.ReadInt32();
                if (references.ContainsKey(refNum) & checkReferences)
                    return (Point3D)references[refNum];
                else
                    if (checkReferences)
                    references.Add(refNum, this);
            }

            // The type name and version are read and discarded to keep the stream aligned with
            // WriteFile.
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);
            return this;

        }

        #endregion // IRenledexRead

        /// <summary>
        /// Interpolates to the point(Y Value, X Location)
        /// </summary>
        /// <param name="loc1">Y value of point 1, you are interpolating from</param>
        /// <param name="val2">Point value you are interpolating value</param>
        /// <param name="loc2">Y value of point 2, you are interpolating to</param>
        /// <param name="loc">X value of the point you are trying to solve * for *</param>
        /// <param name="method">Type of interpolation</param>
        /// <returns></returns>
        public Point3D Interpolate(double loc1, Point3D val2, double loc2, double loc, Math.InterpolationTypes method = Math.InterpolationTypes.Linear)
        {
            return new Point3D
            {
                X = Core.Math.Interpolation<double>.Interpolate(loc1, X, loc2, val2.X, loc, method),
                Y = Core.Math.Interpolation<double>.Interpolate(loc1, Y, loc2, val2.Y, loc, method),
                Z = Core.Math.Interpolation<double>.Interpolate(loc1, Z, loc2, val2.Z, loc, method)
            };
        }

        public bool PointOnSegment(Point3D bound1, Point3D bound2)
        {
            
            
            double x1 = bound1.X;
            double y1 = bound1.Y;
            double z1 = bound1.Z;
            double x2 = bound2.X;
            double y2 = bound2.Y;
            double z2 = bound2.Z;
            
            // The point is on the segment when its distances to the two ends add up to the segment
            // length. With ends (0,0,0) and (2,0,0), the point (1,0,0) gives 1+1=2 and returns
            // true. The point (1,1,0) gives about 2.83 and returns false.
            double d1 = (double)System.Math.Sqrt((x2 - x1)*(x2 - x1) + (y2 - y1)*(y2 - y1) + (z2 - z1)*(z2 - z1));
            double a = (double)System.Math.Sqrt((x1 - X)*(x1 - X) + (y1 - Y)*(y1 - Y) + (z1 - Z)*(z1 - Z));
            double b = (double)System.Math.Sqrt((x2 - X)*(x2 - X) + (y2 - Y)*(y2 - Y) + (z2 - Z)*(z2 - Z));
            
            // The tolerance is an absolute 1e-12 and is not scaled by the segment length. The end
            // points themselves return true.
            if (System.Math.Abs(d1 - (a+b)) < 1e-12)
            {
                return true;
            }
            return false;
        }
		/// <summary>
		/// Nice Print out of 3D Points
		/// </summary>
		/// <returns>"(X, Y, Z)"</returns>
        public override string ToString()
        {
        	// Values print with default double formatting and no rounding.
        	return $"({X}, {Y}, {Z})";
        }

        /// <summary>
        /// Writes all data to a Renledex File
        /// </summary>
        /// <param name="writer"></param>
		public new void WriteFile(ref Utilities.RenledexWriter writer, 
            ref Dictionary<object,int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                // Numbers follow write order, starting at 0. The reader must see objects in the
                // same order.
                int refNum = references.Count;
                references.Add(this, refNum);
                writer.Write(refNum);
            }

            // The field order here must mirror ReadFile: reference number, type name, version,
            // then the base data.
            Type me = typeof(Point3D);
            writer.Write(me.FullName);
            writer.Write(me.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);
        }

        internal Point3D Copy()
        {
            return new Point3D() { X=X,Y=Y,Z=Z };
        }

        internal Point3D Rotate(Bases bases, double ang)
        {
            double x, y, z;
            // ang is in radians. Each case rotates counter-clockwise when looking down the chosen
            // axis toward the origin. For example, (1,0,0) about Z by π/2 gives about (0,1,0).
            double c = (double)System.Math.Cos(ang);
            double s = (double)System.Math.Sin(ang);
            switch (bases)
            {
                case Bases.X:
                    x = X;
                    y = Y * c - Z * s;
                    z = Y * s + Z * c;
                    break;
                case Bases.Y:
                    x = X * c + Z * s;
                    y = Y;
                    z = -X * s + Z * c;
                    break;
                case Bases.Z:
                    x = X * c - Y * s;
                    y = X * s + Y * c;
                    z = Z;
                    break;
                default:
                    // Any other Bases value returns the origin.
                    x = 0;
                    y = 0;
                    z = 0;
                    break;
            }
            return new Point3D { X = x, Y = y, Z = z };
        }
    }
}
