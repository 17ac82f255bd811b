namespace Renledex.Core.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using Renledex.Core.Connection;
    using Renledex.Core.Entity;
    using Renledex.Utilities;
    using Renledex.Core.Math;
    using Renledex.Core.Interfaces;

    /// <summary>
    /// Represents the definition of a line segment in 3D
    /// </summary>
    [Serializable]
    public class LineSegment3D : StaticEntity, IRenledexRead<LineSegment3D>, IRenledexWrite
    {
        private Point3D start;

        private Point3D end;

        /// <summary>
        /// Default constructor of the object
        /// </summary>
        public LineSegment3D()
        {
            this.StartPoint = new Point3D();
            this.EndPoint = new Point3D();
        }

        /// <summary>
        /// Constructor of the line segment in 3D
        /// </summary>
        /// <param name="_x1">The x-coordinate of the start point of the line segment</param>
        /// <param name="_y1">The y-coordinate of the start point of the line segment</param>
        /// <param name="_z1">The z-coordinate of the start point of the line segment</param>
        /// <param name="_x2">The x-coordinate of the end point of the line segment</param>
        /// <param name="_y2">The y-coordinate of the end point of the line segment</param>
        /// <param name="_z2">The z-coordinate of the end point of the line segment</param>
        public LineSegment3D(double _x1,double _y1, double _z1, double _x2, double _y2, double _z2)
        {
            // The point has to exist before the coordinate setters run, because they write into
            // StartPoint directly.
            this.StartPoint = new Point3D();
            this.X1 = _x1;
            this.Y1 = _y1;
            this.Z1 = _z1;
            this.EndPoint = new Point3D();
            this.X2 = _x2;
            this.Y2 = _y2;
            this.Z2 = _z2;
        }

        /// <summary>
        /// Gets or sets the start point of line segment in 3D
        /// </summary>
        public Point3D StartPoint
        {
            get
            {
                return this.start;
            }

            set
            {
                // SetField is given the handler that forwards changes of the point, so nested
                // coordinate edits raise "Start.X" and the like, which the DependsOn attributes on
                // X1, Y1 and Z1 rely on.
                this.SetField(ref this.start, value, this.start_PropertyChanged);
            }
        }

        private void start_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Start." + e.PropertyName);
        }

        /// <summary>
        /// Gets or sets the end point of the line segment in 3D
        /// </summary>
        public Point3D EndPoint
        {
            get
            {
                return this.end;
            }

            set
            {
                this.SetField(ref this.end, value, this.end_PropertyChanged);
            }
        }

        private void end_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged("End." + e.PropertyName);
        }

        /// <summary>
        /// Gets or sets the X-Coordinate of the first point
        /// </summary>
        [DependsOn("Start.X")]
        public double X1
        {
            get
            {
                return this.StartPoint.X;
            }

            set
            {
                this.StartPoint.X = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate of the first point
        /// </summary>
        [DependsOn("Start.Y")]
        public double Y1
        {
            get
            {
                return this.StartPoint.Y;
            }

            set
            {
                this.StartPoint.Y = value;
            }
        }

        /// <summary>
        /// Gets or sets the Z-Coordinate of the first point
        /// </summary>
        [DependsOn("Start.Z")]
        public double Z1
        {
            get
            {
                return this.StartPoint.Z;
            }

            set
            {
                this.StartPoint.Z = value;
            }
        }

        /// <summary>
        /// Gets or sets the X-Coordinate of the second point
        /// </summary>
        [DependsOn("End.X")]
        public double X2
        {
            get
            {
                return this.EndPoint.X;
            }

            set
            {
                this.EndPoint.X = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate of the second point
        /// </summary>
        [DependsOn("End.Y")]
        public double Y2
        {
            get
            {
                return this.EndPoint.Y;
            }

            set
            {
                this.EndPoint.Y = value;
            }
        }

        /// <summary>
        /// Gets or sets the Z-Coordinate of the second point
        /// </summary>
        [DependsOn("End.Z")]
        public double Z2
        {
            get
            {
                return this.EndPoint.Z;
            }

            set
            {
                this.EndPoint.Z = value;
            }
        }

        /// <summary>
        /// Provides a nice-to-string override of the line segment 3D
        /// </summary>
        /// <returns>A nicely formatted string depicting the nature of the line segment 3D</returns>
        public override string ToString()
        {
            return string.Format("Start: {0}    End: {1}", this.StartPoint.ToString(), this.EndPoint.ToString());
        }

        /// <summary>
        /// Gets the <see cref="Point3D"/> mid-point of the line segment 3D
        /// </summary>
        public Point3D MidPoint
        {
            get
            {
                // This is a new point built from the current coordinates, so later edits to the
                // segment do not change a midpoint that was already returned.
                return new Point3D() { X = 0.5 * (this.StartPoint.X + this.EndPoint.X), Y = 0.5 * (this.StartPoint.Y + this.EndPoint.Y), Z = 0.5 * (this.StartPoint.Z + this.EndPoint.Z) };
            }
        }

        /// <summary>
        /// Gets the vertices of the line segment 3D
        /// </summary>
        public List<Point3D> Vertices
        {
            get
            {
                // The list holds the live point objects, so editing an element moves this segment.
                return new List<Point3D> { this.start, this.end };
            }
        }

        /// <summary>
        /// Gets the length of the <see cref="LineSegment3D"/> defined in 3D
        /// </summary>
        /// <returns>The length of the line segment</returns>
        public double Length()
        {
            return this.StartPoint.Distance(this.EndPoint);
        }

        #region Reading and Writing

        /// <summary>
        /// Reads a <see cref="LineSegment3D"/> object from an renledex binary stream
        /// </summary>
        /// <param name="reader">The reading stream</param>
        /// <param name="references">The objects already read</param>
        /// <param name="checkReferences">Checks for object referencing</param>
        /// <returns>The <see cref="LineSegment3D"/> read from the stream</returns>
        public static LineSegment3D Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // The flag is consumed here, and when it is false a fresh segment with
            // zero-initialised points is returned.
            bool hasValue = reader.ReadBoolean();
            LineSegment3D result = new LineSegment3D();
            if (hasValue)
            {
                result = result.ReadFile(ref reader, ref references, checkReferences);
            }

            return result;
        }

        /// <summary>
        /// Reads a file using an instance of the <see cref="LineSegment3D"/> object
        /// </summary>
        /// <param name="reader">The reading stream</param>
        /// <param name="references">The objects already read</param>
        /// <param name="checkReferences">Checks for object referencing</param>
        /// <returns>Itself</returns>
        public LineSegment3D ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int refKey = -1;
            if (checkReferences)
            {
                refKey = reader.ReadInt32();
            }

            // With checkReferences false the key stays -1 and the lookup is skipped, so the object
            // is always read in full.
            if (!references.ContainsKey(refKey) || !checkReferences)
            {
                if (checkReferences)
                {
                    // The instance is registered before its points are read, so any later
                    // reference to this key inside the same stream resolves to this object.
                    references.Add(refKey, this);
                }

                // The stored type name and assembly version are read only to advance the stream
                // and are not compared with this type.
                reader.ReadString();
                reader.ReadString();
                // Base fields are read without reference checks because they belong to this
                // object's own record, matching WriteFile.
                base.ReadFile(ref reader, ref references, false);
                this.StartPoint = Point3D.Read(ref reader, ref references, checkReferences);
                this.EndPoint = Point3D.Read(ref reader, ref references, checkReferences);
                return this;
            }
            else
            {
                // A key that is already known means only the integer was written, so the stream
                // holds no further data for this object.
                return (LineSegment3D)references[refKey];
            }
        }
        #endregion

        /// <summary>
        /// Writes a file with an instance of <see cref="LineSegment3D"/>
        /// </summary>
        /// <param name="writer">The writing stream</param>
        /// <param name="references">The objects already written</param>
        /// <param name="checkReferences">Checks for already existing references</param>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (!references.ContainsKey(this) || !checkReferences)
            {
                if (checkReferences)
                {
                    // Keys are assigned as the running count, so they are unique only while
                    // entries are never removed from the dictionary during one write.
                    int refKey = references.Count;
                    references.Add(this, refKey);
                    writer.Write(refKey);
                }

                Type type = typeof(LineSegment3D);
                // The order type name, version, base fields, start, end must match ReadFile
                // exactly or every later value in the stream is misread.
                writer.Write(type.FullName);
                writer.Write(type.Assembly.GetName().Version.ToString());
                base.WriteFile(ref writer, ref references, false);
                // The backing fields are passed by ref because the writer takes ref arguments and
                // a property cannot be passed that way.
                writer.Write(ref this.start, ref references, checkReferences);
                writer.Write(ref this.end, ref references, checkReferences);
            }
            else
            {
                // A repeat occurrence writes only its key, which ReadFile resolves from the
                // references it has already read.
                writer.Write(references[this]);
            }
        }

        /// <summary>
        /// Copies the instance of <see cref="LineSegment3D"/> object
        /// </summary>
        /// <returns>The copied <see cref="LineSegment3D"/> object</returns>
        public LineSegment3D Copy()
        {
            // Deep copy: the points are copied too, so the new segment shares no point with this
            // one.
            return new LineSegment3D() { StartPoint = this.StartPoint.Copy(), EndPoint = this.EndPoint.Copy() };
        }
        
        /// <summary>
        /// Shifts a point along the direction of the line segment until one of its coordinates reaches a given value
        /// </summary>
        /// <param name="pt">The <see cref="Point3D"/> to be shifted</param>
        /// <param name="i">The axis of shift, 0 = x-axis and so forth</param>
        /// <param name="value">The value that coordinate <paramref name="i"/> of <paramref name="pt"/> takes after the shift</param>
        public void ShiftEndPoint(Point3D pt, int i, double value)
        {
            // Worked example: start (0,0,0), end (2,4,0), pt (1,2,0), i = 0, value 3. Then dif =
            // 2, vec = (2,4,0), m = 1, newvec = (2,4,0), and pt ends at (3,6,0).
            double dif = value - pt[i];
            Vector3D vec = this.EndPoint - this.StartPoint;
            // When the segment has no extent along axis i, vec[i] is zero and m becomes infinite
            // or NaN, which then spreads to every shifted coordinate.
            double m = dif / vec[i];
            Vector3D newvec = vec * m;

            for (int j = 0; j < 3; j++)
            {
                Point3D ptn = pt;
                // ptn is the same object as pt, so writing ptn[j] moves pt in place and later axes
                // read the already shifted coordinates. The segment itself is never changed.
                ptn[j] = pt[j] + newvec[j];
            }
        }
    }
}
