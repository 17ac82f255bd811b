/*
 * Models a segment between two points on top of Line's infinite-line logic. Intersection and
 * on-line tests first defer to the base class, then reject any point beyond the two endpoints.
 * Equality ignores direction: segments whose endpoints match in either order compare equal, and
 * the hash sums the endpoint hashes to stay consistent with that. DeltaX, DeltaY and DeltaZ give
 * the pts[0]→pts[1] vector that the span test relies on.
 */
using System;

namespace Renledex.Core.Geometry
{
	[Serializable]
	public class LineSegment : Line, IEquatable<LineSegment>
	{
		public LineSegment()
		{
		}

		public LineSegment(Point point_a, Point point_b)
			: base(point_a, point_b)
		{
		}

		public LineSegment(LineSegment l)
			: base(l)
		{
		}

		public double Length()
		{
			return this.pts[0].Distance(this.pts[1]);
		}
		
		public override bool Intersection(out Point intersect, Line line_2)
		{
			bool result;
			// When the infinite lines do not meet, the result is false regardless of what the base
			// left in intersect.
			if (!base.Intersection(out intersect, line_2))
			{
				result = false;
			}
			else
			{
				// Only hits within the segment's span are kept.
				if (!this.WithinSpan(intersect))
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}
		public override bool Intersection(out Point intersect, LineSegment line_2)
		{
			bool result;
			if (!base.Intersection(out intersect, line_2))
			{
				result = false;
			}
			else
			{
				if (!this.WithinSpan(intersect))
				{
					result = false;
				}
				else
				{
					// The hit must lie inside both segments, so the other segment's span is
					// checked too; this private method is reachable on line_2 because it is the
					// same class.
					if (!line_2.WithinSpan(intersect))
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// A point between the endpoints projects onto pts[0]→pts[1] at a value from zero to the
		/// squared length; any point beyond either end falls outside. There is no tolerance.
		/// </summary>
		private bool WithinSpan(Point point)
		{
			// The dot product is compared against the squared length rather than divided by it,
			// which avoids a square root. With pts (0,0,0)→(2,0,0), the point (1,0,0) gives t = 2,
			// which is within 0 to 4, while (3,0,0) gives t = 6 and falls outside.
			double t = (point.X - this.pts[0].X) * this.DeltaX() + (point.Y - this.pts[0].Y) * this.DeltaY() + (point.Z - this.pts[0].Z) * this.DeltaZ();
			return t >= 0.0 && t <= this.DeltaX() * this.DeltaX() + this.DeltaY() * this.DeltaY() + this.DeltaZ() * this.DeltaZ();
		}

		public bool Equals(LineSegment other)
		{
			bool result;
			if (other == null)
			{
				result = false;
			}
			else
			{
				// A null endpoint on either side makes the result false, even when a segment is
				// compared with itself.
				if (this.pts[0] == null || this.pts[1] == null || (other.pts[0] == null || other.pts[1] == null))
				{
					result = false;
				}
				else
				{
					if (this.pts[0] == other.pts[0] && this.pts[1] == other.pts[1])
					{
						result = true;
					}
					else
					{
						// Reversed endpoint order still matches, so (A,B) equals (B,A).
						if (this.pts[0] == other.pts[1] && this.pts[1] == other.pts[0])
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
				}
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			bool result;
			if (obj == null)
			{
				result = false;
			}
			else
			{
				if (this.pts[0] == null || this.pts[1] == null)
				{
					result = false;
				}
				else
				{
					LineSegment lineSegment = obj as LineSegment;
					if (lineSegment == null)
					{
						result = false;
					}
					else
					{
						if (lineSegment.pts[0] == null || lineSegment.pts[1] == null)
						{
							result = false;
						}
						else
						{
							result = this.Equals(lineSegment);
						}
					}
				}
			}
			return result;
		}

		public static bool operator ==(LineSegment line1, LineSegment line2)
		{
			bool result;
			// Both null gives true through object.Equals and exactly one null gives false; only
			// two non-null segments reach the instance Equals.
			if ((object)line1 == null && (object)line2 == null)
			{
				result = object.Equals((object)line1, (object)line2);
			}
			else
			{
				if ((object)line1 == null && (object)line2 != null)
				{
					result = object.Equals((object)line1, (object)line2);
				}
				else
				{
					if ((object)line1 != null && (object)line2 == null)
					{
						result = object.Equals((object)line1, (object)line2);
					}
					else
					{
						result = line1.Equals(line2);
					}
				}
			}
			return result;
		}

		public static bool operator !=(LineSegment line1, LineSegment line2)
		{
			bool result;
			if ((object)line1 == null && (object)line2 == null)
			{
				result = !object.Equals((object)line1, (object)line2);
			}
			else
			{
				if ((object)line1 == null && (object)line2 != null)
				{
					result = !object.Equals((object)line1, (object)line2);
				}
				else
				{
					if ((object)line1 != null && (object)line2 == null)
					{
						result = !object.Equals((object)line1, (object)line2);
					}
					else
					{
						result = !line1.Equals(line2);
					}
				}
			}
			return result;
		}
		public override int GetHashCode()
		{
			// Addition is order-independent, so reversed segments hash alike, as Equals requires.
			return this.pts[0].GetHashCode() + this.pts[1].GetHashCode();
		}

		public double DeltaX()
		{
			return this.pts[1].X - this.pts[0].X;
		}

		public double DeltaY()
		{
			return this.pts[1].Y - this.pts[0].Y;
		}

		public double DeltaZ()
		{
			return this.pts[1].Z - this.pts[0].Z;
		}
		
		public override bool OnLine(Point point)
		{
			double distanceFromStart = this.pts[0].Distance(point);
			double length = this.Length();
			// A point counts only if it lies within the segment's length of both endpoints. For
			// (0,0,0)→(2,0,0), the point (3,0,0) is 3 from the start and is rejected before the
			// base line test runs.
			if (distanceFromStart <= length)
			{
				if (this.pts[1].Distance(point) <= this.Length())
				{
					return base.OnLine(point);
				}
			}
			return false;
		}
		public override bool Colinear(Line line)
		{
			return base.Colinear(line);
		}
		public Point NearestPoint(Point x0)
		{
			// On a tie the strict comparison picks pts[1].
			return (x0.Distance(this.pts[0]) < x0.Distance(this.pts[1])) ? this.pts[0] : this.pts[1];
		}
	}
}
