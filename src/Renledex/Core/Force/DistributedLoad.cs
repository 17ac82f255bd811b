using Renledex.Analysis.StrutAndTie;
using Renledex.Core.Geometry;
using System;

namespace Renledex.Core.Force
{
	/// <summary>
	/// Represents a distributed <see cref="BaseLoad"/> between two <see cref="Renledex.Core.Geometry.Point3D"/>s
	/// </summary>
	[Serializable]
	public class DistributedLoad : BaseLoad
	{
		/// <summary>
		/// The load at the end of the <see cref="DistributedLoad"/>
		/// </summary>
		public PointLoad EndLoad;

		/// <summary>
		/// The load at the start of the <see cref="DistributedLoad"/>
		/// </summary>
		public PointLoad StartLoad;

		/// <summary>
		/// Represents a distributed <see cref="BaseLoad"/> between two <see cref="Renledex.Core.Geometry.Point3D"/>s
		/// </summary>
		public DistributedLoad() : base()
		{
			// Both end loads are created here, so Length and the magnitude methods never start
			// from null ends.
			StartLoad = new PointLoad();
			EndLoad = new PointLoad();
		}

		/// <summary>
		/// Force, in Newtons, in the local x-direction
		/// </summary>
		public override double Fx
		{
			// The resultant is the trapezoid area, which is the average end intensity times the
			// length. For example, a start of 2 and an end of 4 over a length of 3 gives 9. The
			// setter throws because the resultant is derived from the end loads.
			get
			{
				return (StartLoad.Fx + EndLoad.Fx) / 2 * Length();
			}
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Force, in Newtons, in the local y-direction
		/// </summary>
		public override double Fy
		{
			get
			{
				return (StartLoad.Fy + EndLoad.Fy) / 2 * Length();
			}
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Force, in Newtons, in the local z-direction
		/// </summary>
		public override double Fz
		{
			get
			{
				return (StartLoad.Fz + EndLoad.Fz) / 2 * Length();
			}
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// The location of the <see cref="BaseLoad"/>
		/// </summary>
		public override Point3D Location
		{
			// A distributed load has no single location or moment. These members throw so that
			// callers work with StartLoad and EndLoad instead.
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Moment, in Newton-millimeters, in the local x-direction
		/// </summary>
		public override double Mx
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Moment, in Newton-millimeters, in the local y-direction
		/// </summary>
		public override double My
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Moment, in Newton-millimeters, in the local z-direction
		/// </summary>
		public override double Mz
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Multiplies the values inside a <see cref="DistributedLoad"/> by a double
		/// </summary>
		/// <param name="w">The <see cref="DistributedLoad"/> object</param>
		/// <param name="d">The factor</param>
		/// <returns></returns>
		public static DistributedLoad operator *(DistributedLoad w, double d)
		{
			// The result is a new load with scaled end loads, and the operand is left unchanged.
			return new DistributedLoad()
			{
				StartLoad = w.StartLoad * d,
				EndLoad = w.EndLoad * d
			};
		}

		/// <summary>
		/// Returns a <see cref="bool"/> indicating if the <see cref="BaseLoad"/> contains no forces of any kind
		/// </summary>
		/// <returns></returns>
		public override bool IsZero()
		{
			// The load counts as zero only when both end loads are zero.
			bool start = StartLoad.IsZero(), end = EndLoad.IsZero();
			return start && end;
		}

		/// <summary>
		/// Gives the distance between <see cref="StartLoad"/> and <see cref="EndLoad"/>
		/// </summary>
		/// <returns>An absolute distance in <see cref="double"/></returns>
		public double Length()
		{
			return StartLoad.Location.Distance(EndLoad.Location);
		}

		/// <summary>
		/// String representation of the <see cref="DistributedLoad"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string s = StartLoad.ToString(), e = EndLoad.ToString();
			return string.Format("{0} to {1}", s, e);
		}

		/// <summary>
		/// Gives the x-component of the magnitude of the <see cref="DistributedLoad"/> at a given <see cref="Point3D"/>
		/// </summary>
		/// <param name="loc">The <see cref="Point3D"/> of interest</param>
		/// <returns></returns>
		public double xMagnitudeAt(Point3D loc)
		{
			// Intensity varies linearly from start to end. For example, Fx of 2 at the start and 4
			// at the end, at distance 1 of length 4, gives 2 + 2 * 1 / 4 = 2.5.
			double distance, length;

			if (loc.PointOnSegment(StartLoad.Location, EndLoad.Location))
			{
				distance = loc.Distance(StartLoad.Location);
				length = Length();
				return StartLoad.Fx + (EndLoad.Fx - StartLoad.Fx) * distance / length;
			}

			// Points off the segment carry no load from this entity.
			return 0;
		}

		/// <summary>
		/// Gives the y-component of the magnitude of the <see cref="DistributedLoad"/> at a given <see cref="Point3D"/>
		/// </summary>
		/// <param name="loc">The <see cref="Point3D"/> of interest</param>
		/// <returns></returns>
		public double yMagnitudeAt(Point3D loc)
		{
			double distance, length;

			// The y-component uses the same linear interpolation as xMagnitudeAt and also returns
			// 0 off the segment.
			if (loc.PointOnSegment(StartLoad.Location, EndLoad.Location))
			{
				distance = loc.Distance(StartLoad.Location);
				length = Length();
				return StartLoad.Fy + (EndLoad.Fy - StartLoad.Fy) * distance / length;
			}

			return 0;
		}

		/// <summary>
		/// Gives the z-component of the magnitude of the <see cref="DistributedLoad"/> at a given <see cref="Point3D"/>
		/// </summary>
		/// <param name="loc">The <see cref="Point3D"/> of interest</param>
		/// <returns></returns>
		public double zMagnitudeAt(Point3D loc)
		{
			double distance, length;

			// The z-component uses the same linear interpolation as xMagnitudeAt and also returns
			// 0 off the segment.
			if (loc.PointOnSegment(StartLoad.Location, EndLoad.Location))
			{
				distance = loc.Distance(StartLoad.Location);
				length = Length();
				return StartLoad.Fz + (EndLoad.Fz - StartLoad.Fz) * distance / length;
			}

			return 0;
		}

	}
}
