using System;

namespace Renledex.Core.Geometry
{
    using Math = System.Math;
	/// <summary>
	/// Tridimensional Point
	/// </summary>
	[Serializable]
	public class Point : IEquatable<Point>
	{
		
		/// <summary>
		/// The coordinates
		/// </summary>
		public Renledex.Core.LinAlg.Vector coor;
		
		/// <summary>
		/// The default constructor
		/// </summary>
		public Point()
		{
			// The vector holds x, y and z at indices 0, 1 and 2. The X, Y and Z properties read
			// and write those slots directly.
			coor = new Renledex.Core.LinAlg.Vector(3);
		}
		
		/// <summary>
		/// A xyz coordinate constructor
		/// </summary>
		/// <param name="x">The x coordinate</param>
		/// <param name="y">the y coordinate</param>
		/// <param name="z">the z coordinate</param>
		public Point(double x, double y, double z)
		{
			coor = new Renledex.Core.LinAlg.Vector(3);
			coor.data[0] = x;
			coor.data[1] = y;
			coor.data[2] = z;
		}
		
		/// <summary>
		/// A copy constructor
		/// </summary>
		/// <param name="p">The point to be copied</param>
		public Point(Point p)
		{
			// p must not be null, because p.coor is read here.
			coor = new Renledex.Core.LinAlg.Vector(p.coor);
		}
		
		/// <summary>
		/// The x property
		/// </summary>
		public double X {
			get {
				return coor.data[0];
			}
			set {
				coor.data[0] = value;
			}
		}
		
		/// <summary>
		/// The Y Property
		/// </summary>
		public double Y {
			get {
				return coor.data[1];
			}
			set {
				coor.data[1] = value;
			}
		}
		
		/// <summary>
		/// The Z Property
		/// </summary>
		public double Z {
			get {
				return coor.data[2];
			}
			set {
				coor.data[2] = value;
			}
		}
		
		/// <summary>
		/// Computes the distance between this point and some other point
		/// </summary>
		/// <param name="point_2">The other point</param>
		/// <returns>The Pythagorian distance</returns>
		public double Distance(Point point_2)
		{
			return (this.coor - point_2.coor).L2Norm();
		}
		
		public bool Equals(Point other)
		{
			if(other == null){return false;}
			if(this.coor == null){return false;}
			return this.coor.Equals(other.coor);
		}
		
		public override bool Equals(Object obj)
		{
			if(obj == null){return false;}
			if(this.coor == null){return false;}
			Point pt = obj as Point;
			if(pt == null){return false;}
			if(pt.coor == null){return false;}
			return this.Equals(pt);
		}
		
		public static bool operator ==(Point point1, Point point2)
		{
			// Casting to object compares references, so this line does not call the overloaded
			// operator again. When either side is null, the result is true only if both are null.
			if((object)point1 == null || (object)point2 == null){
				return object.Equals(point1,point2);
			}//getting around recursion...
			return point1.Equals(point2);
		}
		public static bool operator !=(Point point1, Point point2)
		{
			if(point1 == null || point2 == null){
				return !object.Equals(point1,point2);
			}
			return !point1.Equals(point2);
		}
		
		public override int GetHashCode()
		{
			// The hash comes from coor because Equals also compares coor.
			return coor.GetHashCode();
		}
		
		public Point LinearInterpolate(Point pt, double percent)
		{
			return new Point(){coor = this.coor.LinearInterpolate(pt.coor, percent)};
		}
		public override string ToString ()
		{
			// Rounding is only for display. For example, 3.14159 shows as 3.14. Math.Round uses
			// round-half-to-even by default, and ToString follows the current culture.
			int decimals = 2;
			return "("  + System.Math.Round(this.X,decimals).ToString() + "," +
				           System.Math.Round(this.Y,decimals).ToString() + "," +
				           System.Math.Round(this.Z,decimals).ToString() + ")";
		}
		
		
	}
}
