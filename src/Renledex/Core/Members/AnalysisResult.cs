/*
 * Holds the results of analysing one member under one load combination: a list of design
 * parameters at stations along the member, plus the support reactions. It behaves as a list of
 * DesignParameters by passing every IList member through to the results list. The static helpers
 * and operators always build a new result at the same stations, so results can be scaled, summed
 * or given a single value. GetParametersAt finds the station that matches a location or
 * interpolates between its neighbours. ReadFile and WriteFile use the same field order, and
 * SetReactions turns solver output arrays into Reaction entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Core;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Core.Force;
using Renledex.Core.Interfaces;
using Renledex.Core.Math;
using Renledex.Utilities;

namespace Renledex.Core.Members
{
	[Serializable]
	public class AnalysisResult : StaticEntity, IList<DesignParameters>, INotifyCollectionChanged, IRenledexRead<AnalysisResult>, IRenledexWrite
	{
		#region Fields (3)

		/// <summary>
		/// Serialized by WriteFile and read back by ReadFile with reference tracking;
		/// SetLoadComination does not assign it.
		/// </summary>
		public LoadCombination combination;
		/// <summary>
		/// Rebuilt from scratch by SetReactions, with one entry for each node and degree of freedom
		/// whose value is not near zero.
		/// </summary>
		public List<Reaction> reactions = new List<Reaction>();
		/// <summary>
		/// Backing store for every list member of this class; NearestLeft and NearestRight expect
		/// its entries in ascending Location order.
		/// </summary>
		public List<DesignParameters> results = new List<DesignParameters>();

		#endregion Fields

		#region Events (1)

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion Events

		#region Constructors (1)

		public AnalysisResult()
		{

		}

		#endregion Constructors

		#region Properties (3)

		public int Count
		{
			get { return this.results.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public DesignParameters this[int index]
		{
			get { return this.results[index]; }
			set { this.results[index] = value; }
		}

		#endregion Properties

		#region Methods (23)

		// Public Methods (20) 

		public static AnalysisResult NegativeInfinity(AnalysisResult results)
		{
			return SetTo(results, double.NegativeInfinity);
		}

		/// <summary>
		/// Only the location and the scaled forces are carried over into new DesignParameters; for
		/// example, val 1.5 applied to a force of 10 gives 15.
		/// </summary>
		public static AnalysisResult operator *(double val, AnalysisResult res)
		{
			DesignParameters temp;
			AnalysisResult result = new AnalysisResult();
			foreach (DesignParameters parameters in res)
			{
				temp = new DesignParameters(0, parameters.Location);
				temp.Forces = parameters.Forces.Scale(val);
				result.Add(temp);
			}

			return result;
		}

		/// <summary>
		/// Entries are paired by index, not by location, so when both operands are given, r2 must
		/// have at least as many entries as r1; for example, forces [5, 7] plus [1, 2] give [6, 9].
		/// </summary>
		public static AnalysisResult operator +(AnalysisResult r1, AnalysisResult r2)
		{
			// there are 3 cases here
			// r1 has values, r2 is null
			// r1 is null, r2 has values
			// r1 and r2 have the same number of values

			AnalysisResult temp = new AnalysisResult();
			AnalysisResult source = r1 ?? r2;

			for (int i = 0; i < source.Count; i++)
			{
				// Locations come from r1 when it is present and from r2 otherwise.
				DesignParameters result = new DesignParameters(0, source[i].Location);
				if (r1 != null)
					result.Forces += r1[i].Forces;

				if (r2 != null)
					result.Forces += r2[i].Forces;

				temp.Add(result);
			}

			return temp;
		}

		public static AnalysisResult PositiveInfinity(AnalysisResult results)
		{
			return SetTo(results, double.PositiveInfinity);
		}

		/// <summary>
		/// A leading boolean records whether the object was written; when it is false, an empty
		/// result is returned and nothing more is read.
		/// </summary>
		public static AnalysisResult Read(ref BinaryReader reader, ref Dictionary<int, object> references,
bool checkReferences = true)
		{
			AnalysisResult result;

			bool parentWrote = reader.ReadBoolean();

			if (!parentWrote)
				result = new AnalysisResult();
			else
				result = new AnalysisResult().ReadFile(ref reader, ref references, checkReferences);

			return result;
		}

		/// <summary>
		/// Keeps each station's location and passes val to the DesignParameters constructor, so
		/// Zero, PositiveInfinity and NegativeInfinity give results with matching stations.
		/// </summary>
		public static AnalysisResult SetTo(AnalysisResult results, double val)
		{
			AnalysisResult result = new AnalysisResult();
			foreach (DesignParameters param in results)
				result.Add(new DesignParameters(val, param.Location));

			return result;
		}

		public static AnalysisResult Zero(AnalysisResult results)
		{
			return SetTo(results, 0);
		}

		public void Add(DesignParameters item)
		{
			this.results.Add(item);
		}

		public void Clear()
		{
			this.results.Clear();
		}

		public bool Contains(DesignParameters item)
		{
			return this.results.Contains(item);
		}

		public void CopyTo(DesignParameters[] array, int arrayIndex)
		{
			this.results.CopyTo(array, arrayIndex);
		}

		public IEnumerator<DesignParameters> GetEnumerator()
		{
			return results.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return results.GetEnumerator();
		}

		/// <summary>
		/// Requires at least one entry, because NearestLeft reads this[0]. For stations 0, 2 and 4
		/// and location 3, there is no exact match, the left neighbour is 2 and the right is 4, so
		/// the value is linearly interpolated at 3. A single-entry list returns that entry.
		/// </summary>
		public DesignParameters GetParametersAt(double location)
		{
			DesignParameters startParam, endParam;

			// check for exact matches
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Location == location)
					return this[i];
			}

			// if none are found, interpolate the load
			startParam = NearestLeft(location);
			// Catches locations within 1E-10 of a station that the exact equality test above
			// missed because of floating-point rounding.
			if (System.Math.Abs(startParam.Location - location) < 1E-10)
				return startParam;
			endParam = NearestRight(location);
			if (System.Math.Abs(endParam.Location - location) < 1E-10)
				return endParam;

			return Interpolation<DesignParameters>.Interpolate(startParam.Location, startParam, endParam.Location,
				endParam, location, InterpolationTypes.Linear);
		}

		public int IndexOf(DesignParameters item)
		{
			return this.results.IndexOf(item);
		}

		public void Insert(int index, DesignParameters item)
		{
			this.results.Insert(index, item);
		}

		/// <summary>
		/// When checkReferences is set, this object is registered under its ID before its contents
		/// are read, so nested objects that point back to it resolve to this instance. An ID that
		/// is already known returns the earlier instance without reading anything more.
		/// </summary>
		public AnalysisResult ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
		{
			DesignParameters parameter;
			int refID = -1;
			if (checkReferences)
				refID = reader.ReadInt32();
			if (checkReferences && references.ContainsKey(refID))
				return (AnalysisResult)references[refID];
			if (checkReferences)
				references.Add(refID, this);

			// type name
			reader.ReadString();
			// version
			reader.ReadString();

			// The base data is read without a reference ID, because this object's ID already
			// covers it.
			base.ReadFile(ref reader, ref references, false);

			combination = LoadCombination.Read(ref reader, ref references, checkReferences);

			int count  = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Reaction r = Reaction.Read(ref reader, ref references, checkReferences);

				reactions.Add(r);
			}

			// discretized results
			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				parameter = DesignParameters.Read(ref reader, ref references, checkReferences);

				results.Add(parameter);
			}

			return this;
		}

		public bool Remove(DesignParameters item)
		{
			return this.results.Remove(item);
		}

		public void RemoveAt(int index)
		{
			this.results.RemoveAt(index);
		}

		public override string ToString()
		{
			return Label;
		}

		/// <summary>
		/// IDs are assigned as references.Count at the moment of registration, so they run in write
		/// order, and ReadFile must meet the objects in that same order.
		/// </summary>
		public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
		{
			// write out a reference ID such that future references to this
			// object can just use the reference ID.  This will avoid problems associated 
			// with circular references and also reduce significantly the space required in the file
			if (references.ContainsKey(this) && checkReferences)
			{
				writer.Write(references[this]);
				return;
			}

			if (checkReferences)
			{
				int refID = references.Count;
				references.Add(this, refID);
				writer.Write(refID);
			}

			Type type = typeof(AnalysisResult);

			writer.Write(type.FullName);
			writer.Write(type.Assembly.GetName().Version.ToString());

			// Written with checkReferences false to mirror the base read in ReadFile.
			base.WriteFile(ref writer, ref references, false);

			writer.Write<LoadCombination>(ref combination, ref references, checkReferences);

			writer.Write(reactions.Count);
			for (int i = 0; i < reactions.Count; i++)
			{
				Reaction r = reactions[i];
				writer.Write<Reaction>(ref r, ref references, checkReferences);
			}

			// discretized results
			writer.Write(results.Count);
			for (int i = 0; i < results.Count; i++)
			{
				DesignParameters val = results[i];
				writer.Write<DesignParameters>(ref val, ref references, checkReferences);
			}
		}

		// Internal Methods (2) 

		internal void SetLoadComination(LoadCombination lc)
		{
			foreach (DesignParameters param in this)
				param.SetLoadCombination(lc);
		}

		/// <summary>
		/// Each row of XYZ is a node, and only its X coordinate is used as the reaction's location.
		/// In outputs.Reaction, columns 0 to 2 are forces and columns 3 to 5 are moments. Clearing
		/// first keeps repeated calls from adding duplicates, and all translational entries come
		/// before any rotational ones.
		/// </summary>
		internal void SetReactions(StructuralMember structuralMember, StaticOutput outputs, InputData inputData)
		{
			reactions.Clear();
			int nodeCount = inputData.XYZ.GetLength(0);

			// translational reactions
			for (int i = 0; i < nodeCount; i++)
			{
				// The PointLoad only holds the three values temporarily and is not kept.
				PointLoad load = new PointLoad();
				load.Location.X = inputData.XYZ[i, 0];
				load.Fx = outputs.Reaction[i, 0];
				load.Fy = outputs.Reaction[i, 1];
				load.Fz = outputs.Reaction[i, 2];

				// Components with an absolute value of 1E-08 or less are skipped; for example, an
				// Fy of 5E-09 adds no reaction.
				if (System.Math.Abs(load.Fx) > 1E-08)
				{
					Reaction reaction = new Reaction();
					reaction.Location = load.Location.X;
					reaction.Magnitude = load.Fx;
					reaction.DoF = DegreesOfFreedom.XTranslation;
					reactions.Add(reaction);
				}
				if (System.Math.Abs(load.Fy) > 1E-08)
				{
					Reaction reaction = new Reaction();
					reaction.Location = load.Location.X;
					reaction.Magnitude = load.Fy;
					reaction.DoF = DegreesOfFreedom.YTranslation;
					reactions.Add(reaction);
				}
				if (System.Math.Abs(load.Fz) > 1E-08)
				{
					Reaction reaction = new Reaction();
					reaction.Location = load.Location.X;
					reaction.Magnitude = load.Fz;
					reaction.DoF = DegreesOfFreedom.ZTranslation;
					reactions.Add(reaction);
				}
			}

			// rotational reactions
			for (int i = 0; i < nodeCount; i++)
			{
				PointLoad load = new PointLoad();
				// The node coordinate is kept as is, like the translational reactions above.
				load.Location.X = inputData.XYZ[i, 0];
				// The Fx, Fy and Fz fields are reused here to hold the moments about x, y and z,
				// which map to XRotation, YRotation and ZRotation.
				load.Fx = outputs.Reaction[i, 3];
				load.Fy = outputs.Reaction[i, 4];
				load.Fz = outputs.Reaction[i, 5];

				if (System.Math.Abs(load.Fx) > 1E-08)
				{
					Reaction reaction = new Reaction();
					reaction.Location = load.Location.X;
					reaction.Magnitude = load.Fx;
					reaction.DoF = DegreesOfFreedom.XRotation;
					reactions.Add(reaction);
				}
				if (System.Math.Abs(load.Fy) > 1E-08)
				{
					Reaction reaction = new Reaction();
					reaction.Location = load.Location.X;
					reaction.Magnitude = load.Fy;
					reaction.DoF = DegreesOfFreedom.YRotation;
					reactions.Add(reaction);
				}
				if (System.Math.Abs(load.Fz) > 1E-08)
				{
					Reaction reaction = new Reaction();
					reaction.Location = load.Location.X;
					reaction.Magnitude = load.Fz;
					reaction.DoF = DegreesOfFreedom.ZRotation;
					reactions.Add(reaction);
				}
			}
		}

		// Private Methods (2) 

		private DesignParameters NearestLeft(double location)
		{
			// Scans upward and returns the last entry whose Location is not greater than location,
			// or the first entry when location lies below all stations.
			DesignParameters left = this[0];
			for (int i = 1; i < this.Count; i++)
			{
				if (this[i].Location > location)
					return left;
				left = this[i];
			}

			return left;
		}

		private DesignParameters NearestRight(double location)
		{
			// Scans downward and returns the first entry whose Location is not less than location,
			// or the last entry when location lies above all stations.
			DesignParameters right = this[this.Count - 1];

			for (int i = this.Count - 2; i > -1; i--)
			{
				if (this[i].Location < location)
					return right;
				right = this[i];
			}
			return right;
		}

		#endregion Methods
	}
}
