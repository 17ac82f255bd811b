/*
 * A restraint holds a point and one degree of freedom, with an optional spring stiffness, and is
 * saved to and loaded from a binary stream. WriteFile and ReadFile share an id scheme: the first
 * time an instance is met it gets an id and its body follows, and each later meeting carries only
 * that id, so shared objects load back as one instance.
 */
using Renledex.Core.Entity;
using Renledex.Core.Geometry;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Renledex.Core.BoundaryConditions
{
    [Serializable()]
    public class Restraint : StaticEntity, IRenledexRead<Restraint>, IRenledexWrite
    {
        public Restraint()
        {
            Location = new Point3D();
        }

        DegreesOfFreedom dof;
        public DegreesOfFreedom DoF
        {
            get { return dof; }
            set { this.SetField(ref dof, value); }
        }

        Point3D location;
        public Point3D Location
        {
            get { return location; }
            set { this.SetField(ref location, value, location_PropertyChanged); }
        }

        /// <summary>
        /// The position along the panel (Location.X, ft from the base) that the restraints grid
        /// edits. Setting it replaces Location, so the move is announced as a Location change.
        /// </summary>
        [DependsOn("Location")]
        public double LocationX
        {
            get { return location.X; }
            // Builds a new point that keeps Y and Z and goes through the Location setter; for
            // example, Location (3, 0, 0) with LocationX set to 5 becomes (5, 0, 0).
            set { Location = new Point3D(value, location.Y, location.Z); }
        }

        bool spring;
        public bool Spring
        {
            get { return spring; }
            set { this.SetField(ref spring, value); }
        }

        double stiffness;
        public double Stiffness
        {
            get { return stiffness; }
            set { this.SetField(ref stiffness, value); }
        }

        #region read and write
        /// <summary>
        /// A leading boolean says whether a restraint follows. If it is false, the result is a
        /// fresh Restraint at a new Point3D; if it is true, the placeholder may be swapped for an
        /// instance already read.
        /// </summary>
        public static Restraint Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var hasMore = reader.ReadBoolean();
            Restraint p = new Restraint();
            if (hasMore)
            {
                p = p.ReadFile(ref reader, ref references, checkReferences);
            }
            return p;
        }

        public Restraint ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            var id = -1;
            if (checkReferences)
            {
                id = reader.ReadInt32();
            }
            // With checkReferences false the id stays -1 and nothing is looked up or registered.
            // With it true, a known id returns the earlier instance without reading more.
            if (references.ContainsKey(id) & checkReferences)
            {
                return (Restraint)references[id];
            }
            if (checkReferences)
            {
                // Registered before the body is read, so a later reference to this id in the
                // stream resolves to this same object.
                references.Add(id, this);
            }

            // Discards the type name and version that WriteFile puts first.
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);
            // Same order as WriteFile: DoF as an int, then Spring, Stiffness and Location.
            DoF = (DegreesOfFreedom)reader.ReadInt32();
            Spring = reader.ReadBoolean();
            Stiffness = reader.ReadDouble();
            Location = Point3D.Read(ref reader, ref references, checkReferences);
            return this;
        }

        public override string ToString()
        {
            return Location.X.ToString();
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);
                return;
            }
            if (checkReferences)
            {
                // The id is the count of objects already written; for example, two earlier entries
                // give this one id 2.
                var id = references.Count;
                references.Add(this, id);
                writer.Write(id);
            }

            var type = typeof(Restraint);
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            // Base fields are written with checkReferences false, so no second id goes out for
            // this object.
            base.WriteFile(ref writer, ref references, false);
            writer.Write((int)dof);
            writer.Write(spring);
            writer.Write(stiffness);
            writer.Write(ref location, ref references, checkReferences);
        }

        private void location_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Location");
        }
        #endregion
    }
}
