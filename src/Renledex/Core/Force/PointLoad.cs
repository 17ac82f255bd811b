/*
 * Represents a point load with three force components, three moments and a location, and raises a
 * change notification through SetField whenever one of them is set. A load can be scaled by a
 * number, measured, printed, and written to or read from the binary stream with reference ids.
 * WriteFile and ReadFile keep the same order: id, type name, version, base load data, the six
 * components, then the location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using Renledex.Core.Geometry;
using Renledex.Analysis.SAC2.Results;

namespace Renledex.Core.Force
{
    using Math = System.Math;
    [Serializable]
    public class PointLoad : BaseLoad, IRenledexRead<PointLoad>, IRenledexWrite
    {

        #region Publics
        /// <summary>
        /// The forces start at zero through the setters; the moments keep the field default of
        /// zero.
        /// </summary>
        public PointLoad()
        {
            Location = new Point3D();
            Fx = 0;
            Fy = 0;
            Fz = 0;
        }

        /// <summary>
        /// Sets only the force components; the moments stay zero and Location is a new Point3D.
        /// </summary>
        public PointLoad(double x, double y, double z)
        {
            Location = new Point3D();
            Fx = x;
            Fy = y;
            Fz = z;
        }

        public override double Fx
        {
            get { return fx; }
            set { SetField(ref fx, value, "Fx"); }
        }

        public override double Fy
        {
            get { return fy; }
            set { SetField(ref fy, value, "Fy"); }
        }

        public override double Fz
        {
            get { return fz; }
            set { SetField(ref fz, value, "Fz"); }
        }

        public override Point3D Location
        {
            get { return location; }
            set { SetField(ref location, value, location_PropertyChanged, "Location"); }
        }

        public override double Mx
        {
            get { return mx; }
            set { SetField(ref mx, value, "Mx"); }
        }

        public override double My
        {
            get { return my; }
            set { SetField(ref my, value, "My"); }
        }

        public override double Mz
        {
            get { return mz; }
            set { SetField(ref mz, value, "Mz"); }
        }

        /// <summary>
        /// Scales every force and moment by d; for example, Fx 10 with d 1.5 gives 15. The nested
        /// initializer sets coordinates on the Point3D made by the constructor, so the result does
        /// not share p's Location object.
        /// </summary>
        public static PointLoad operator *(PointLoad p, Double d)
        {
            PointLoad result = new PointLoad()
            {
                Fx = p.Fx * d,
                Fy = p.Fy * d,
                Fz = p.Fz * d,
                Mx = p.Mx * d,
                My = p.My * d,
                Mz = p.Mz * d,
                Location = { X = p.Location.X, Y = p.Location.Y, Z = p.Location.Z },
            };
            return result;
        }

        /// <summary>
        /// A leading Boolean says whether a body follows; when it is false, a default load with
        /// zero components is returned.
        /// </summary>
        public static PointLoad Read(ref BinaryReader reader, ref Dictionary<Int32, Object> references,
            Boolean checkReferences = true)
        {
            PointLoad result = new PointLoad();

            if (reader.ReadBoolean())
                result = result.ReadFile(ref reader, ref references, checkReferences);

            return result;
        }

        /// <summary>
        /// Relies on Magnitude, which uses only the forces, so a load that has moments but no force
        /// counts as zero.
        /// </summary>
        public override Boolean IsZero()
        {
            return Magnitude() == 0;
        }

        /// <summary>
        /// Length of the force vector; for example, Fx 3, Fy 4 and Fz 0 give 5.
        /// </summary>
        public Double Magnitude()
        {
            return Math.Sqrt(fx * fx + fy * fy + fz * fz);
        }

        /// <summary>
        /// Fields must be read in the order WriteFile wrote them. A known id returns the earlier
        /// instance; otherwise this is registered first, so later references to it resolve.
        /// </summary>
        public PointLoad ReadFile(ref BinaryReader reader, ref Dictionary<Int32, Object> references,
            Boolean checkReferences = true)
        {
            #region ReferenceId
            Int32 referenceId = -1;
            if (checkReferences)
                referenceId = reader.ReadInt32();

            if (checkReferences && references.ContainsKey(referenceId))
                return (PointLoad)references[referenceId];

            if (checkReferences)
                references.Add(referenceId, this);

            // The type name and version are read only to move past them in the stream; neither is
            // checked.
            reader.ReadString();
            #endregion

            #region Version
            reader.ReadString();
            #endregion

            #region BaseLoad
            base.ReadFile(ref reader, ref references, false);
            #endregion

            #region Fx
            // Values are assigned through the properties, so each one raises its change
            // notification while being read.
            Fx = reader.ReadDouble();
            #endregion

            #region Fy
            Fy = reader.ReadDouble();
            #endregion

            #region Fz
            Fz = reader.ReadDouble();
            #endregion

            #region Mx
            Mx = reader.ReadDouble();
            #endregion

            #region My
            My = reader.ReadDouble();
            #endregion

            #region Mz
            Mz = reader.ReadDouble();
            #endregion

            #region Point3D
            // Location is written without an id, so it must be read with checkReferences false to
            // stay aligned with the stream.
            Location = Point3D.Read(ref reader, ref references, false);
            #endregion
            return this;
        }

        /// <summary>
        /// Shows the forces and location but not the moments; Fx 1, Fy 2 and Fz 3 at (4, 5, 6)
        /// print as &lt;1 2 3&gt; @ (4, 5, 6).
        /// </summary>
        public override string ToString()
        {
            return string.Format("<{0} {1} {2}> @ ({3}, {4}, {5})", Fx, Fy, Fz,
                Location.X, Location.Y, Location.Z);
        }

        /// <summary>
        /// An object already in references is written as its id alone; otherwise it gets the next
        /// id, equal to references.Count, and its full body follows.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, Int32> references, Boolean checkReferences = true)
        {
            Type type = typeof(PointLoad);

            #region IsNothing
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                Int32 referenceId = references.Count;
                references.Add(this, referenceId);
                writer.Write(referenceId);
            }
            #endregion

            #region FullName
            writer.Write(type.FullName);
            #endregion

            #region Version
            writer.Write(type.Assembly.GetName().Version.ToString());
            #endregion

            // Base data goes out without its own id, as ReadFile expects.
            base.WriteFile(ref writer, ref references, false);
            #region fx
            // Backing fields are written directly, in the order fx, fy, fz, mx, my, mz, which is
            // the order ReadFile reads them back.
            writer.Write(fx);
            #endregion
            #region fy
            writer.Write(fy);
            #endregion
            #region fz
            writer.Write(fz);
            #endregion
            #region mx
            writer.Write(mx);
            #endregion
            #region my
            writer.Write(my);
            #endregion
            #region mz
            writer.Write(mz);
            #endregion
            #region Location
            writer.Write(ref location, ref references, false);
            #endregion
        }

        #endregion

        #region internal Events
        /// <summary>
        /// Handler passed to SetField with the location; it reports any property change of the
        /// point as a change of Location.
        /// </summary>
        void location_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Location");
        }
        #endregion

        #region Private fields
        private Double fx;

        private Double fy;

        private Double fz;

        private Point3D location;

        private Double mx;

        private Double my;

        private Double mz;
        #endregion

    }
}
