/*
 * Places a run of voids along a member: offsets from the start and the end, a depth, a count, and
 * the VoidDesignation that gives their shape. It serializes like VoidDesignation, with the
 * designation read last through the same reference table, so locations that share one designation
 * get one instance back. Changes inside the designation are re-raised on the location under a
 * prefixed property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using Renledex.Core.Entity;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Voids
{
    [Serializable]
    public class VoidLocation : StaticEntity,
    IRenledexWrite,
    IRenledexRead<VoidLocation>
    {
        #region Public Properties

        public double Depth
        {
            get
            {
                return this.depth;
            }
            set
            {
                base.SetField(ref this.depth, value);
            }
        }
        /// <summary>
        /// Passes Designation_PropertyChanged to SetField so that changes inside the assigned
        /// designation reach listeners of this location.
        /// </summary>
        public VoidDesignation Designation
        {
            get
            {
                return this.designation;
            }
            set
            {
                base.SetField(
                    ref this.designation,
                    value,
                    this.Designation_PropertyChanged);
            }
        }
        public double LocFromEnd
        {
            get
            {
                return this.locFromEnd;
            }
            set
            {
                base.SetField(ref this.locFromEnd, value);
            }
        }
        public double LocFromStart
        {
            get
            {
                return this.locFromStart;
            }
            set
            {
                base.SetField(ref this.locFromStart, value);
            }
        }
        public int NoOfVoids
        {
            get
            {
                return this.noOfVoids;
            }
            set
            {
                base.SetField(ref this.noOfVoids, value);
            }
        }

        #endregion

        public VoidLocation()
            : base()
        {
        }

        /// <summary>
        /// A false leading flag gives a new, empty location and reads nothing more.
        /// </summary>
        public static VoidLocation Read(
            ref BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            bool result = reader.ReadBoolean();
            VoidLocation builder = new VoidLocation();
            if (result)
            {
                builder = builder.ReadFile(ref reader, ref references, checkReferences);
            }
            return builder;
        }
        public VoidLocation ReadFile(
            ref BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            int id = -1;
            if (checkReferences)
            {
                id = reader.ReadInt32();
            }

            // A known id returns the instance already built. The rest of this object's data is not
            // in the stream at this point, so none of it is read.
            if ((references.ContainsKey(id) & checkReferences))
            {
                return (VoidLocation)references[id];
            }
            // Added before the body is read, so a later reference to this id, even one nested in
            // its own data, resolves to this object.
            if (checkReferences)
            {
                references.Add(id, this);
            }

            // The type name and version strings are read and discarded.
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(
                ref reader,
                ref references,
                false);
            // Same order as WriteFile: Depth, LocFromEnd, LocFromStart, NoOfVoids, then the
            // designation. Swapping any two shifts every later value.
            this.Depth = reader.ReadDouble();
            this.LocFromEnd = reader.ReadDouble();
            this.LocFromStart = reader.ReadDouble();
            this.NoOfVoids = reader.ReadInt32();
            // VoidDesignation.Read expects its own flag and then its id, so the matching write has
            // to lay them down in that form. If a designation D was first read under id 1 inside
            // one location, a later location whose stream gives id 1 receives that same D.
            this.Designation = VoidDesignation.Read(
                ref reader, ref references, checkReferences);

            return this;
        }
        public void WriteFile(
            ref Utilities.RenledexWriter writer,
            ref Dictionary<object, int> references,
            bool checkReferences = true)
        {
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // The id is the table size before adding, so ids run 0, 1, 2 in the order objects
                // are first written.
                int count = references.Count;
                references.Add(this, count);
                writer.Write(count);
            }
            Type t = typeof(VoidLocation);
            writer.Write(t.FullName);
            writer.Write(t.Assembly.GetName().Version.ToString());
            base.WriteFile(
                ref writer,
                ref references,
                false);
            writer.Write(depth);
            writer.Write(locFromEnd);
            writer.Write(locFromStart);
            writer.Write(noOfVoids);
            writer.Write<VoidDesignation>(
                ref designation, ref references, checkReferences);

            return;
        }

        #region Private Properties

        private double depth;
        private VoidDesignation designation;
        private double locFromEnd;
        private double locFromStart;
        private int noOfVoids;

        #endregion Private Properties

        #region EventHandler Regions

        /// <summary>
        /// Re-raises a designation change under a combined name, so a Width change arrives as
        /// "Designation,Width".
        /// </summary>
        private void Designation_PropertyChanged(
                                                    object sender,
                                                    PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChanged(string.Format(
                "Designation,{0}", e.PropertyName));
        }

        #endregion EventHandler Regions
    }
}
