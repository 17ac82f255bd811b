/*
 * Turns static analysis output into lists for one axis: node displacements shifted by a datum,
 * node rotations, and end forces and moments. It can also sum two outputs. AddResults adds the
 * second output into the first. Force and Moment read one row of FElement across its third
 * dimension and then append the far-end value from the row six higher, taken from the last entry.
 * Their lists are therefore one entry longer than that dimension.
 */
using System.Collections.Generic;
using System.Linq;
using static Renledex.Analysis.SAC2.Methods.Structural;
using Renledex.Analysis.SAC2.Results;

namespace Renledex.Analysis.SAC2.Postprocessing
{
	internal class NodalResults
	{
		public static StaticOutput AddResults(StaticOutput results1, StaticOutput results2)
		{
			// result1 is the same object as results1, so the first argument is changed in place
			// and returned; results2 needs at least as many rows.
			var result1 = results1;
			for (var i = 0; i < result1.Displacement.GetLength(0); i++)
			{
				for (var j = 0; j < 6; j++)
					result1.Displacement[i, j] += results2.Displacement[i, j];
			}
			for (var i = 0; i < result1.FElement.GetLength(0); i++)
			{
				for (var j = 0; j < result1.FElement.GetLength(2); j++)
					result1.FElement[i, 0, j] += results2.FElement[i, 0, j];
			}
			return result1;
		}

		public static List<double> Displacements(StaticOutput SACresults, int direction, double[,] Datum)
		{
			var result = new List<double>();
			var displacement = 0.0;
			for (var i = 0; i < SACresults.Displacement.GetLength(0); i++)
			{
				var dx = SACresults.Displacement[i, direction];
				// Each entry adds the Datum value of its own node.
				displacement = Datum[i, direction];
				result.Add(dx + displacement);
			}
			return result;
		}

		public static List<double> Force(StaticOutput SACresults, int direction)
		{
			var result = new List<double>();
			var sign = 1.0;
			// Direction 0 flips sign: a row value of 5 gives -5, and the appended row-6 end value
			// is negated the other way.
			if (direction == 0)
				sign = -1.0;
			for (var i = 0; i < SACresults.FElement.GetLength(2); i++)
				result.Add(sign * SACresults.FElement[direction, 0, i]);
			result.Add(-sign * SACresults.FElement[direction + 6, 0, SACresults.FElement.GetLength(2) - 1]);
			return result;
		}

		public static List<double> Moment(StaticOutput SACresults, int direction)
		{
			var result = new List<double>();
			var sign = -1.0;
			// Directions 0 to 2 map to moment rows 3 to 5, with end values from rows 9 to 11.
			direction += 3;
			for (var i = 0; i < SACresults.FElement.GetLength(2); i++)
				result.Add(sign * SACresults.FElement[direction, 0, i]);
			result.Add(-sign * SACresults.FElement[direction + 6, 0, SACresults.FElement.GetLength(2) - 1]);
			return result;
		}

		public static List<double> Rotations(StaticOutput SACresults, int direction)
		{
			var result = new List<double>();
			// Rotations are displacement columns 3 to 5.
			direction += 3;
			for (var i = 0; i < SACresults.Displacement.GetLength(0); i++)
				result.Add(SACresults.Displacement[i, direction]);
			return result;
		}

		public static List<double> SumForce(StaticOutput result1, StaticOutput result2, int direction)
		{
			var f1 = Force(result1, direction);
			var f2 = Force(result2, direction);
			var f = new List<double>();
			var count = f1.Count;
			if (count == f2.Count)
			{
				for (var i = 0; i < count; i++)
					f.Add(f1.ElementAt(i) + f2.ElementAt(i));
				return f;
			}
			// Lists of different lengths give null, not an empty list.
			return null;
		}

		public static List<double> SumMoments(StaticOutput result1, StaticOutput result2, int direction)
		{
			var m1 = Moment(result1, direction);
			var m2 = Moment(result2, direction);
			var m = new List<double>();
			var count = m1.Count;
			if (count == m2.Count)
			{
				for (var i = 0; i < count; i++)
					m.Add(m1.ElementAt(i) + m2.ElementAt(i));
				return m;
			}
			return null;
		}
	}
}
