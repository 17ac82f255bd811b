/*
 * Models a 2D line segment held as two mutable endpoint points, with queries for slope, angle,
 * length, bounding box, distance, projection, overlap and intersection against another segment.
 * Most geometric queries compute on the two endpoints live, so editing a point in place changes
 * later results. Endpoint property changes are passed on as nested names such as "Start.X", which
 * match the DependsOn paths on X1 through Y2. Binary persistence is symmetric: WriteFile emits a
 * reference id, type name, version, base data and both points, and ReadFile consumes them in that
 * same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Core.LinAlg;
using Renledex.Core.Math;
using Renledex.Utilities;

namespace Renledex.Core.Geometry
{
	[Serializable]
	public class LineSegment2D : StaticEntity, IRenledexRead<LineSegment2D>, IRenledexWrite
	{
		private Point2D end;

		private Point2D start;

		public LineSegment2D()
		{
			Start = new Point2D();
			End = new Point2D();
		}

		/// <summary>
		/// Stores the given point instances themselves, so later in-place edits through X1..Y2 or
		/// Translate also change those caller-owned points.
		/// </summary>
		public LineSegment2D(Point2D point_a, Point2D point_b)
		{
			Start = point_a;
			End = point_b;
		}

		/// <summary>
		/// Centres a segment of the given length on midPoint at angle beta, which Math.Cos and
		/// Math.Sin take in radians. Example: mid (0,0), beta 0, length 4 gives (-2,0) to (2,0).
		/// </summary>
		public LineSegment2D(Point2D midPoint, double beta, double length)
		{
			Start = new Point2D(midPoint.X, midPoint.Y);
			double dx = length * System.Math.Cos(beta);
			double dy = length * System.Math.Sin(beta);
			Start = new Point2D(midPoint.X - dx / 2.0, midPoint.Y - dy / 2.0);
			End = new Point2D(midPoint.X + dx / 2.0, midPoint.Y + dy / 2.0);
		}

		public LineSegment2D(double x1, double y1, double x2, double y2)
		{
			Start = new Point2D(x1, y1);
			End = new Point2D(x2, y2);
		}

		public Point2D End
		{
			get
			{
				return end;
			}
			set
			{
				SetField(ref end, value, end_PropertyChanged, "End");
			}
		}

		/// <summary>
		/// MinX/MaxX/MinY/MaxY form the axis-aligned bounding box that the overlap tests and
		/// Intersects compare.
		/// </summary>
		public double MaxX
		{
			get
			{
				return Start.X.Max(End.X);
			}
		}

		public double MaxY
		{
			get
			{
				return Start.Y.Max(End.Y);
			}
		}

		public double MinX
		{
			get
			{
				return Start.X.Min(End.X);
			}
		}

		public double MinY
		{
			get
			{
				return Start.Y.Min(End.Y);
			}
		}

		public Point2D Start
		{
			get
			{
				return start;
			}
			set
			{
				SetField(ref start, value, start_PropertyChanged, "Start");
			}
		}

		/// <summary>
		/// Writes straight into the Start point instance rather than replacing it.
		/// </summary>
		[DependsOn("Start.X")]
		public double X1
		{
			get
			{
				return Start.X;
			}
			set
			{
				Start.X = value;
			}
		}

		[DependsOn("End.X")]
		public double X2
		{
			get
			{
				return End.X;
			}
			set
			{
				End.X = value;
			}
		}

		[DependsOn("Start.Y")]
		public double Y1
		{
			get
			{
				return Start.Y;
			}
			set
			{
				Start.Y = value;
			}
		}

		[DependsOn("End.Y")]
		public double Y2
		{
			get
			{
				return End.Y;
			}
			set
			{
				End.Y = value;
			}
		}

		/// <summary>
		/// A leading boolean marks presence; when it is false the result is a new segment built by
		/// the default constructor. When ReadFile resolves an already-seen id, the segment created
		/// here is discarded in favour of the earlier instance.
		/// </summary>
		public static LineSegment2D Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
		{
			var exists = reader.ReadBoolean();
			var line = new LineSegment2D();
			if (exists)
			{
				line = line.ReadFile(ref reader, ref references, checkReferences);
			}
			return line;
		}

		/// <summary>
		/// Copies both endpoints first, so the input segment is left unchanged.
		/// </summary>
		public static LineSegment2D Translate(LineSegment2D na, Vector2D translation)
		{
			var copy = new LineSegment2D
			           	{
							Start = new Point2D(na.Start.X, na.Start.Y),
			           		End = new Point2D(na.End.X, na.End.Y)
			           	};
			copy.Translate(translation.X, translation.Y);
			return copy;
		}

		/// <summary>
		/// Non-vertical results add DEG_RAD(180.0) when x is negative and DEG_RAD(360.0) when x is
		/// positive and y negative. Vertical segments return Atan of ±infinity, i.e. +π/2 upward
		/// and -π/2 downward. A zero-length segment gives Atan(NaN), so NaN.
		/// </summary>
		public double Angle()
		{
			var x = End.X - Start.X;
			var y = End.Y - Start.Y;
			var angRad = 0.0;
			if (x == 0.0)
			{
				return System.Math.Atan(y/x);
			}
			if (y == 0.0)
			{
				return x > 0.0 ? 0.0 : DoubleExtensionMethods.DEG_RAD(180.0);
			}
			if (x > 0.0 && y > 0.0)
			{
				angRad = System.Math.Atan(y/x);
			}
			else if (x < 0.0 && (y > 0.0 || y < 0.0))
			{
				angRad = DoubleExtensionMethods.DEG_RAD(180.0) + System.Math.Atan(y/x);
			}
			else if (x > 0.0 && y < 0.0)
			{
				angRad = DoubleExtensionMethods.DEG_RAD(360.0) + System.Math.Atan(y/x);
			}
			return angRad;
		}

		/// <summary>
		/// Perpendicular distance to the infinite line through the segment: |cross product| /
		/// length. Example: segment (0,0)-(4,0), point (1,3): |4·(0-3) - (0-1)·0| = 12, length 4,
		/// result 3.
		/// </summary>
		public double DistanceToPoint(Point2D pt)
		{
			if ((Vector) pt == null)
			{
				return 0.0;
			}
			var ptx = pt.X;
			var startx = start.X;
			var endx = end.X;
			var pty = pt.Y;
			var starty = start.Y;
			var endy = end.Y;
			var y = ((endx - startx)*(starty - pty) - (startx - ptx)*(endy - starty)).Abs();
			var p = System.Math.Sqrt(System.Math.Pow(endx - startx, 2.0) + System.Math.Pow(endy - starty, 2.0));
			return y/p;
		}

		/// <summary>
		/// Returns the point on the segment's line at x. Horizontal lines use MaxY, which equals
		/// both Y values. A vertical segment yields null unless its endpoints are within 1E-05,
		/// then a copy of Start. Example: (0,0)-(2,4) at x=1 gives slope 2, so Y = 2.
		/// </summary>
		public Point2D EvaluateAtX(double x)
		{
			var pt = new Point2D();
			pt.X = x;
			var slopex = Slope();
			if (slopex == 0.0)
			{
				pt.Y = MaxY;
				return pt;
			}
			if (double.IsInfinity(slopex))
			{
				if (Start.DistanceTo(End) < 1E-05)
				{
					return Start.Copy();
				}
				return null;
			}
			var dx = x - Start.X;
			pt.Y = Start.Y + slopex*dx;
			return pt;
		}

		/// <summary>
		/// Closed intervals: segments that only touch at one X still count as overlapping.
		/// </summary>
		public bool IsOverlappingInX(LineSegment2D segment)
		{
			return (MinX <= segment.MaxX && MaxX >= segment.MinX);
		}

		public bool IsOverlappingInY(LineSegment2D segment)
		{
			return (MinY <= segment.MaxY && MaxY >= segment.MinY);
		}

		public double Length()
		{
			return Start.DistanceTo(End);
		}

		public Point2D MidPoint()
		{
			return new Point2D
			       	{
			       		X = 0.5*(Start.X + End.X),
			       		Y = 0.5*(Start.Y + End.Y)
			       	};
		}

		/// <summary>
		/// Sorts the four endpoints by X and takes the first adjacent pair lying inside both X
		/// ranges as the shared span. Example: this (0,0)-(4,4) and (2,0)-(6,0) sort to X 0,2,4,6.
		/// Pair (0,2) fails since 0 &lt; 2, and pair (2,4) is chosen.
		/// </summary>
		public LineSegment2D OverlapInX(LineSegment2D segment)
		{
			if (!IsOverlappingInX(segment))
			{
				return null;
			}
			var line = new LineSegment2D();
			var list = new List<Point2D>();
			list.Add(Start);
			list.Add(End);
			list.Add(segment.Start);
			list.Add(segment.End);
			list = list.OrderBy(p => p.X).ToList();
			for (var i = 0; i < 3; i++)
			{
				if (list[i].X >= MinX && list[i].X >= segment.MinX && list[i + 1].X <= MaxX && list[i + 1].X <= segment.MaxX)
				{
					line.Start.X = list[i].X;
					line.Start.Y = list[i].Y;
					// When the chosen pair has equal X and both ranges extend further, the end
					// steps to the next point so the span is not zero-width.
					if (list[i].X == list[i + 1].X && i < 2 && list[i + 1].X < segment.MaxX && list[i + 1].X < MaxX)
					{
						i++;
					}
					line.End.X = list[i + 1].X;
					line.End.Y = list[i + 1].Y;
					break;
				}
			}
			// Ys from the sorted points may belong to the other segment, so they are recomputed on
			// this segment's line. In the example, slope 1 gives (2,2)-(4,4). A vertical segment
			// keeps its own endpoint Ys.
			double slope = Slope();
			if (double.IsInfinity(slope))
			{
				line.Start.Y = Start.Y;
				line.End.Y = End.Y;
				return line;
			}
			line.Start.Y = Start.Y + slope*(line.Start.X - Start.X);
			line.End.Y = End.Y + slope*(line.End.X - End.X);
			return line;
		}

		public LineSegment2D OverlapInY(LineSegment2D segment)
		{
			if (!IsOverlappingInY(segment))
			{
				return null;
			}
			var line = new LineSegment2D();
			var list = new List<Point2D>();
			list.Add(Start);
			list.Add(End);
			list.Add(segment.Start);
			list.Add(segment.End);
			list = list.OrderBy(p => p.Y).ToList();
			for (var i = 0; i < 3; i++)
			{
				if (list[i].Y >= MinY && list[i].Y >= segment.MinY && list[i + 1].Y <= MaxY && list[i + 1].Y <= segment.MaxY)
				{
					line.Start.X = list[i].X;
					line.Start.Y = list[i].Y;
					if (list[i].Y == list[i + 1].Y && i < 2 && list[i + 1].Y < segment.MaxY && list[i + 1].Y < MaxY)
					{
						i++;
					}
					line.End.X = list[i + 1].X;
					line.End.Y = list[i + 1].Y;
					break;
				}
			}
			// Inverse slope maps Y to X. A horizontal segment gives 1/0 = infinity and keeps its
			// own endpoint Xs. A vertical one gives 0, so both Xs stay at Start.X.
			var slope = 1.0/Slope();
			if (double.IsInfinity(slope))
			{
				line.Start.X = Start.X;
				line.End.X = End.X;
				return line;
			}
			line.Start.X = Start.X + (line.Start.Y - Start.Y)*slope;
			line.End.X = End.X + (line.End.Y - End.Y)*slope;
			return line;
		}

		/// <summary>
		/// The perpendicular foot lies on the segment, endpoints included, exactly when it is no
		/// farther than the segment's length from both Start and End.
		/// </summary>
		public bool ProjectionOnSegment(Point2D sPt)
		{
			var perpendicularIntersection = PerpendicularIntersection(sPt);
			var distance = start.DistanceTo(perpendicularIntersection);
			var endDistance = end.DistanceTo(perpendicularIntersection);
			var length = Length();
			if (distance <= length)
			{
				if (endDistance <= length)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With checkReferences, an id is read first, and an id already in references returns the
		/// earlier instance without reading further.
		/// </summary>
		public LineSegment2D ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
		{
			var objectName = -1;
			if (checkReferences)
			{
				objectName = reader.ReadInt32();
			}
			if (references.ContainsKey(objectName) && checkReferences)
			{
				return (LineSegment2D) references[objectName];
			}
			// Registering before reading the points lets nested data that refers back to this
			// segment resolve to it.
			if (checkReferences)
			{
				references.Add(objectName, this);
			}
			// Type name and version written by WriteFile; read only to advance the stream.
			reader.ReadString();
			reader.ReadString();
			base.ReadFile(ref reader, ref references, false);
			Start = Point2D.Read(ref reader, ref references, checkReferences);
			End = Point2D.Read(ref reader, ref references, checkReferences);
			return this;
		}

		/// <summary>
		/// For a vertical segment, |x| &lt; double.Epsilon only when x is zero. The result is
		/// +infinity when End is level with or above Start and -infinity when it is below, so a
		/// zero-length segment gives +infinity.
		/// </summary>
		public double Slope()
		{
			var y = End.Y - Start.Y;
			var x = End.X - Start.X;
			if (x.Abs() >= double.Epsilon)
			{
				return y/x;
			}
			if (x < 0.0)
			{
				return y < 0.0 ? double.PositiveInfinity : double.NegativeInfinity;
			}
			return y < 0.0 ? double.NegativeInfinity : double.PositiveInfinity;
		}

		public override string ToString()
		{
			return string.Format("Start: {0}    End: {1}", Start.ToString(), End.ToString());
		}

		public void Transform(Point2D orgin, Vector2D translation, double scaleFactor)
		{
			Start.Translate(orgin, translation, scaleFactor);
			End.Translate(orgin, translation, scaleFactor);
		}

		public void Translate(double dx, double dy)
		{
			Start.Translate(dx, dy);
			End.Translate(dx, dy);
		}

		/// <summary>
		/// A segment already in references is written as its id alone, so shared instances are
		/// stored once.
		/// </summary>
		public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
		{
			var alreadyWritten = references.ContainsKey(this) && checkReferences;
			if (alreadyWritten)
			{
				writer.Write(references[this]);
				return;
			}
			if (checkReferences)
			{
				// Ids are assigned from the dictionary's current count, giving 0, 1, 2 in write
				// order.
				var count = references.Count;
				references.Add(this, count);
				writer.Write(count);
			}
			var type = typeof (LineSegment2D);
			writer.Write(type.FullName);
			writer.Write(type.Assembly.GetName().Version.ToString());
			// Base data is written with checkReferences false, so no second id precedes it,
			// matching ReadFile.
			base.WriteFile(ref writer, ref references, false);
			writer.Write<Point2D>(ref start, ref references, checkReferences);
			writer.Write<Point2D>(ref end, ref references, checkReferences);
		}

		internal LineSegment2D Copy()
		{
			return new LineSegment2D
			       	{
			       		Start = Start.Copy(),
			       		End = End.Copy()
			       	};
		}

		/// <summary>
		/// Vertical segments are handled through EvaluateAtX. Two vertical segments of nonzero
		/// length report no hit, because EvaluateAtX returns null for a vertical cut.
		/// </summary>
		internal bool Intersects(LineSegment2D cut, out Point2D intersect)
		{
			var minX = MinX;
			var maxX = MaxX;
			// A vertical segment hits another whose X range overlaps it when the point taken on the
			// other segment at that X lies within the vertical segment's Y range.
			if (minX == maxX)
			{
				if (IsOverlappingInX(cut))
				{
					intersect = cut.EvaluateAtX(MinX);
					if (!ReferenceEquals(intersect, null) && intersect.Y >= MinY && intersect.Y <= MaxY)
					{
						return true;
					}
				}
				intersect = null;
				return false;
			}
			if (cut.MinX == cut.MaxX)
			{
				if (IsOverlappingInX(cut))
				{
					intersect = EvaluateAtX(cut.MinX);
					if (!ReferenceEquals(intersect, null) && intersect.Y >= cut.MinY && intersect.Y <= cut.MaxY)
					{
						return true;
					}
				}
				intersect = null;
				return false;
			}
			var yIntercept = YIntercept();
			var slope = Slope();
			var cutYIntercept = cut.YIntercept();
			var cutSlope = cut.Slope();
			// Equal slopes, parallel or collinear, report no intersection.
			if (slope == cutSlope)
			{
				intersect = null;
				return false;
			}
			// Solves m1·x + b1 = m2·x + b2 for x. Example: (0,0)-(4,4) has m=1, b=0, and
			// (0,4)-(4,0) has m=-1, b=4, so x = 4/2 = 2, giving (2,2).
			intersect = EvaluateAtX((cutYIntercept - yIntercept)/(slope - cutSlope));
			// Hits exactly at an endpoint X of either segment are rejected, as are points outside
			// either segment's X span.
			if (intersect.X == Start.X || intersect.X == End.X || intersect.X == cut.Start.X || intersect.X == cut.End.X ||
			    intersect.X < minX || intersect.X > maxX || intersect.X < cut.MinX || intersect.X > cut.MaxX)
			{
				intersect = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Projects item onto the infinite line: Start + (d·v / v·v)·v, with v = End - Start.
		/// Example: (0,0)-(4,0), item (1,3): 4/16 = 0.25, foot (1,0).
		/// </summary>
		internal Point2D PerpendicularIntersection(Point2D item)
		{
			var lineStart = End - start;
			var toItem = item - start;
			var dot = lineStart.Dot(toItem);
			var lengthSquared = lineStart.Dot(lineStart);
			lineStart *= dot/lengthSquared;
			var copy = start.Copy();
			copy.X += lineStart.X;
			copy.Y += lineStart.Y;
			return copy;
		}

		internal LineSegment2D Rotate(double ang, Point2D CenterOfRotation)
		{
			return new LineSegment2D(Start.Rotate(ang, CenterOfRotation.X, CenterOfRotation.Y),
			                         End.Rotate(ang, CenterOfRotation.X, CenterOfRotation.Y));
		}

		internal LineSegment2D Rotate(double ang)
		{
			return new LineSegment2D(Start.Rotate(ang), End.Rotate(ang));
		}

		/// <summary>
		/// Prefixes nested point property names so listeners see "End.X" or "End.Y", the paths X2
		/// and Y2 declare.
		/// </summary>
		private void end_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("End." + e.PropertyName);
		}

		private void start_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged("Start." + e.PropertyName);
		}

		/// <summary>
		/// b = y - m·x at Start. Only meaningful for non-vertical segments, which is why Intersects
		/// handles vertical ones first.
		/// </summary>
		private double YIntercept()
		{
			var slope = Slope();
			return (Start.Y - (Start.X*slope));
		}
	}
}
