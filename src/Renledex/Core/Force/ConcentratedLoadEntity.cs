using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.Members;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Renledex.Core.Force
{
    using Math = System.Math;
	/// <summary>
	/// Represents a concentrated load applied at a vertical location
	/// </summary>
	[Serializable]
	public class ConcentratedLoadEntity : StaticEntity, IRenledexRead<ConcentratedLoadEntity>, IRenledexWrite
	{
		double _DeadHorz = default(double), _DeadVert = default(double), _LiveHorz = default(double), _LiveVert = default(double), _PressureHorz = default(double), _PressureVert = default(double), _RoofHorz = default(double), _RoofVert = default(double), _SeismicHorz = default(double), _SeismicVert = default(double), _SuctionHorz = default(double), _SuctionVert = default(double), eccentricity, location;

		public ConcentratedLoadEntity() : base()
		{ }

		/// <summary>
		/// Horizontal component of dead load
		/// </summary>
		public double DeadHorz
		{
			get { return _DeadHorz; }
			set
			{
				SetField(ref _DeadHorz, value, "DeadHorz");
			}
		}

		/// <summary>
		/// Vertical component of dead load
		/// </summary>
		public double DeadVert
		{
			get { return _DeadVert; }
			set
			{
				SetField(ref _DeadVert, value, "DeadVert");
			}
		}

		/// <summary>
		/// Eccentricity
		/// </summary>
		public double Eccentricity
		{
			get { return eccentricity; }
			set
			{
				SetField(ref eccentricity, value, "Eccentricity");
			}
		}

		/// <summary>
		/// Horizontal component of live load
		/// </summary>
		public double LiveHorz
		{
			get { return _LiveHorz; }
			set
			{
				SetField(ref _LiveHorz, value, "LiveHorz");
			}
		}

		/// <summary>
		/// Vertical component of live load
		/// </summary>
		public double LiveVert
		{
			get { return _LiveVert; }
			set
			{
				SetField(ref _LiveVert, value, "LiveVert");
			}
		}

		/// <summary>
		/// Vertical location of load
		/// </summary>
		public double Location
		{
			get { return location; }
			set
			{
				SetField(ref location, value, "Location");
			}
		}

		/// <summary>
		/// Horizontal component of wall pressure
		/// </summary>
		public double PressureHorz
		{
			get { return _PressureHorz; }
			set
			{
				SetField(ref _PressureHorz, value, "PressureHorz");
			}
		}

		/// <summary>
		/// Vertical component of wall pressure
		/// </summary>
		public double PressureVert
		{
			get { return _PressureVert; }
			set
			{
				SetField(ref _PressureVert, value, "PressureVert");
			}
		}

		/// <summary>
		/// Horizontal roof load
		/// </summary>
		public double RoofHorz
		{
			get { return _RoofHorz; }
			set
			{
				SetField(ref _RoofHorz, value, "RoofHorz");
			}
		}

		/// <summary>
		/// Vertical roof load
		/// </summary>
		public double RoofVert
		{
			get { return _RoofVert; }
			set
			{
				SetField(ref _RoofVert, value, "RoofVert");
			}
		}

		/// <summary>
		/// Horizontal seismic load
		/// </summary>
		public double SeismicHorz
		{
			get { return _SeismicHorz; }
			set
			{
				SetField(ref _SeismicHorz, value, "SeismicHorz");
			}
		}

		/// <summary>
		/// Vertical seismic load
		/// </summary>
		public double SeismicVert
		{
			get { return _SeismicVert; }
			set
			{
				SetField(ref _SeismicVert, value, "SeismicVert");
			}
		}

		/// <summary>
		/// Horizontal component of suction load
		/// </summary>
		public double SuctionHorz
		{
			get { return _SuctionHorz; }
			set
			{
				SetField(ref _SuctionHorz, value, "SuctionHorz");
			}
		}

		/// <summary>
		/// Vertical component of suction load
		/// </summary>
		public double SuctionVert
		{
			get { return _SuctionVert; }
			set
			{
				SetField(ref _SuctionVert, value, "SuctionVert");
			}
		}

		/// <summary>
		/// Reads a <see cref="ConcentratedLoadEntity"/> from a <see cref="BinaryReader"/>
		/// </summary>
		/// <param name="reader">The <see cref="BinaryReader"/> to read from</param>
		/// <param name="references">A <see cref="Dictionary{TKey, TValue}"/> of the reference points</param>
		/// <param name="checkReferences">Whether or not to check the existing references</param>
		/// <returns>The loaded <see cref="ConcentratedLoadEntity"/></returns>
		public static ConcentratedLoadEntity Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
		{
			// A leading flag says whether an entity body follows. When it is false, nothing more
			// is read and a default entity with all loads at zero is returned.
			bool check = reader.ReadBoolean();

			ConcentratedLoadEntity rtn = new ConcentratedLoadEntity();

			if (check)
				rtn = rtn.ReadFile(ref reader, ref references, checkReferences);

			return rtn;
		}

		/// <summary>
		/// Gives the absolute maximum horizontal load magnitude
		/// </summary>
		/// <returns></returns>
		public double MaxHorizontalMagnitude()
		{
			return DeadHorz.AbsMax(LiveHorz).AbsMax(SuctionHorz).AbsMax(PressureHorz).AbsMax(RoofHorz).AbsMax(SeismicHorz);
		}

		/// <summary>
		/// Gives the absolute maximum applied load magnitude
		/// </summary>
		/// <returns></returns>
		public double MaxMagnitude()
		{
			return MaxVerticalMagnitude().AbsMax(MaxHorizontalMagnitude());
		}

		/// <summary>
		/// Gives the absolute maximum vertical load magnitude
		/// </summary>
		/// <returns></returns>
		public double MaxVerticalMagnitude()
		{
			return DeadVert.AbsMax(LiveVert).AbsMax(SuctionVert).AbsMax(PressureVert).AbsMax(RoofVert).AbsMax(SeismicVert);
		}

		/// <summary>
		/// Reads a file from a <see cref="BinaryReader"/>
		/// </summary>
		/// <param name="reader">The <see cref="BinaryReader"/> to read with</param>
		/// <param name="references">A <see cref="Dictionary{TKey, TValue}"/> of the reference points</param>
		/// <param name="checkReferences">Whether or not to check the existing references</param>
		/// <returns>The loaded <see cref="ConcentratedLoadEntity"/></returns>
		public ConcentratedLoadEntity ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
		{
			int key = -1;

			if (checkReferences)
				key = reader.ReadInt32();

			// A key already in the table means this entity was written earlier in the stream. Only
			// its key was stored, so the existing instance is returned and no body is read.
			if (references.ContainsKey(key) && checkReferences)
				return (ConcentratedLoadEntity)references[key];

			// The entity is registered before its body is read, so later references to the same
			// key resolve to this instance.
			if (checkReferences)
				references.Add(key, this);

			// These two strings are the type name and version written by WriteFile. They are read
			// only to advance the stream.
			reader.ReadString();
			reader.ReadString();
			base.ReadFile(ref reader, ref references, false);
			// The field order here must match WriteFile exactly. Any reordering or insertion on
			// one side only will shift every later value in the file.
			DeadHorz = reader.ReadDouble();
			DeadVert = reader.ReadDouble();
			LiveHorz = reader.ReadDouble();
			LiveVert = reader.ReadDouble();
			PressureHorz = reader.ReadDouble();
			PressureVert = reader.ReadDouble();
			RoofHorz = reader.ReadDouble();
			RoofVert = reader.ReadDouble();
			SeismicHorz = reader.ReadDouble();
			SeismicVert = reader.ReadDouble();
			SuctionHorz = reader.ReadDouble();
			SuctionVert = reader.ReadDouble();
			Eccentricity = reader.ReadDouble();
			Location = reader.ReadDouble();

			return this;
		}

		/// <summary>
		/// Writes a file to a <see cref="BinaryWriter"/>
		/// </summary>
		/// <param name="writer">The <see cref="BinaryWriter"/> to write with</param>
		/// <param name="references">A <see cref="Dictionary{TKey, TValue}"/> of the existing references</param>
		/// <param name="checkReferences">Whether or not to check the existing references</param>
		public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
		{
			// An entity already written is stored only by its reference number. ReadFile relies on
			// this to skip the body.
			if (references.ContainsKey(this) && checkReferences)
			{
				writer.Write(references[this]);
				return;
			}

			if (checkReferences)
			{
				// Reference numbers follow write order. The first entity gets 0, the next 1, and
				// so on.
				int referenceNumber = references.Count;
				references.Add(this, referenceNumber);
				writer.Write(referenceNumber);
			}

			Type thisType = typeof(InternalForce);

			writer.Write(thisType.FullName);
			writer.Write(thisType.Assembly.GetName().Version.ToString());
			base.WriteFile(ref writer, ref references, checkReferences: false);
			// The field order must stay in step with ReadFile.
			writer.Write(_DeadHorz);
			writer.Write(_DeadVert);
			writer.Write(_LiveHorz);
			writer.Write(_LiveVert);
			writer.Write(_PressureHorz);
			writer.Write(_PressureVert);
			writer.Write(_RoofHorz);
			writer.Write(_RoofVert);
			writer.Write(_SeismicHorz);
			writer.Write(_SeismicVert);
			writer.Write(_SuctionHorz);
			writer.Write(_SuctionVert);
			writer.Write(eccentricity);
			writer.Write(location);
		}

		internal List<AppliedLoad> ExtractAppliedLoads(double systemEccenticity, bool topInt)
		{
			List<AppliedLoad> rtn = new List<AppliedLoad>();

			// Each load type is added independently. A type with both components zero adds
			// nothing, so the list may be empty.
			AddAppliedLoad(ref rtn, systemEccenticity, topInt, DeadVert, DeadHorz, ACI318_14_LoadTypes.D); //Dead
			AddAppliedLoad(ref rtn, systemEccenticity, topInt, LiveVert, LiveHorz, ACI318_14_LoadTypes.L); //Live
			AddAppliedLoad(ref rtn, systemEccenticity, topInt, RoofVert, RoofHorz, ACI318_14_LoadTypes.R); //Roof Live
			AddAppliedLoad(ref rtn, systemEccenticity, topInt, PressureVert, PressureHorz, ACI318_14_LoadTypes.Wp); //Pressure
			AddAppliedLoad(ref rtn, systemEccenticity, topInt, SuctionVert, SuctionHorz, ACI318_14_LoadTypes.W); //Suction
			AddAppliedLoad(ref rtn, systemEccenticity, topInt, SeismicVert, SeismicHorz, ACI318_14_LoadTypes.E); //Earthquake

			return rtn;
		}

		internal void MapLoads(List<StructuralMember> members, double totalHeight, out StructuralMember mem, out double loc)
		{
			// The delta tolerance lets a location that sits on a member end, up to rounding, still
			// match that member.
			double prevEle = 0.0, eleLeft = 0.0, delta = 0.0000000001;
			mem = null;
			loc = 0.0;

			foreach (StructuralMember member in members)
			{
				// eleLeft is the running sum of member lengths, which is the top of the current
				// member. prevEle is the bottom of the current member.
				eleLeft += member.Length;

				// Members are tested in list order, so a location exactly on a shared boundary
				// maps to the earlier member at its top end. If no member contains the location,
				// mem stays null and loc stays 0.
				if (prevEle - this.Location <= delta && this.Location - eleLeft <= delta)
				{
					mem = member;
					// loc is the fraction along the member. For example, members of length 3 and 4
					// with Location 5 give the second member and (5 - 3) / 4 = 0.5.
					loc = (this.Location - prevEle) / member.Length;
					return;
				}

				prevEle = eleLeft;
			}
		}

		private void AddAppliedLoad(ref List<AppliedLoad> rtn, double systemEccenticity, bool topInt, double v, double h, ACI318_14_LoadTypes t)
		{
			// Components with a magnitude of 1e-9 or less are treated as absent, so they produce
			// no load entry.
			if (Math.Abs(v) > 1e-9)
			{
				AppliedLoad load = new AppliedLoad();
				load.LoadType = t;
				load.Force = new PointLoad();
				// The value is scaled by 1000 and its sign is flipped to give Fx. The eccentric
				// moment is that Fx times the combined system and load eccentricity. For example,
				// v = 2 with eccentricities 0.1 and 0.05 gives Fx = -2000 and Mz = -300.
				load.Force.Fx = -v * 1000;
				load.Force.Mz = load.Force.Fx * (systemEccenticity + this.Eccentricity);
				rtn.Add(load);
			}

			// Horizontal loads get only an Fy force with no eccentric moment.
			if (Math.Abs(h) > 1e-9)
			{
				AppliedLoad load = new AppliedLoad();
				load.Force = new PointLoad();
				load.Force.Fy = -h * 1000;
				load.LoadType = t;
				rtn.Add(load);
			}
		}
	}
}
