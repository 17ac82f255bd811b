using Renledex.Core.Entity;
using Renledex.Utilities;
using System;

namespace Renledex.Core.Connection
{
    using Math = System.Math;
	[Serializable]
	public class Weld : StaticEntity
	{
		private PlateWeldLocations weldLocation;
		private double size = 0.1875;
		private double length = 2;
		private double electrode = 70;

		public Weld() { }

		public PlateWeldLocations WeldLocation
		{
			get { return weldLocation; }
			set { SetField(ref weldLocation, value, "WeldLocation"); }
		}

		public double Size
		{
			get { return size; }
			set { SetField(ref size, value, "Size"); }
		}

		public double Length
		{
			get { return length; }
			set { SetField(ref length, value, "Length"); }
		}

		public double Electrode
		{
			get { return electrode; }
			set { SetField(ref electrode, value, "Electrode"); }
		}

		/// <summary>
		/// Returns the nominal capacity of the weld considering the angle for shear and tensile, in radians: pi/2 is tension, 0 is shear
		/// </summary>
		/// <param name="theta">The angle in radians used to determine strength, pi/2 corresponds to tension, 0 corresponds to shear</param>
		/// <returns></returns>
		public double NominalCapacity(double theta)
		{
			// The result is 0.6 times the electrode strength, times the directional factor (1 +
			// 0.5 sin^1.5 θ), times the throat (size / √2). It is per unit length, and the callers
			// multiply by length. Example: electrode 70, size 0.1875, θ 0 gives 42 × 0.1326 ≈
			// 5.57.
			return (0.6 * Electrode * (1 + 0.5 * Math.Pow(Math.Sin(theta), 1.5)) * (size / Math.Sqrt(2)));
		}

		/// <summary>
		/// Returns the nominal capacity of the weld
		/// </summary>
		/// <param name="theta">The angle for strength in radians (pi/2 corresponds to tension, 0 to shear)</param>
		/// <param name="electrode">The strength of the weld electrode in ksi</param>
		/// <param name="filletSize">The size of the fillet weld in inches</param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static double NominalCapacity(double theta, double electrode, double filletSize, double length)
		{
			// Unlike the instance overload, this one already includes length in the result.
			return (0.6 * electrode * (1 + 0.5 * Math.Pow(Math.Sin(theta), 1.5)) * (filletSize / Math.Sqrt(2)) * length);
		}

		public double ShearCapacity(double LoadFactor, double numWelds)
		{
			double thetaZeroNominalCapacity = NominalCapacity(0);
			
			// The per-length capacity is scaled by this weld's length, then by the weld count and
			// the load factor.
			return LoadFactor * thetaZeroNominalCapacity * length * numWelds;
		}

		public double TensionCapacity(double LoadFactor, double numWelds)
		{
			double thetaNinetyNominalCapacity = NominalCapacity(Math.PI / 2);

			return LoadFactor * thetaNinetyNominalCapacity * length * numWelds;
		}
	}
}
