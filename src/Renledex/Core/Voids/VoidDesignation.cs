/*
 * Names a void's shape and size and writes or reads them in a binary stream shared with other
 * entities. A reference table maps each object to an integer id, so an object reached twice is
 * written once and read back as the same instance. WriteFile and ReadFile keep one order: the id
 * when references are checked, type name, assembly version, base entity data, Height, Shape,
 * Width.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Renledex.Core.Entity;
using Renledex.Core.Interfaces;

namespace Renledex.Core.Voids
{
    [Serializable]
    public class VoidDesignation : StaticEntity,
    IRenledexWrite,
    IRenledexRead<VoidDesignation>
    {
        /// <summary>
        /// A fresh designation defaults to an ellipse, which is also what Read returns when the
        /// stream flag is false.
        /// </summary>
        public VoidDesignation() : base()
        {
            this.shape = VoidShapes.Ellipse;
        }

        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                base.SetField(ref this.height, value);
            }
        }
        public VoidShapes Shape
        {
            get
            {
                return this.shape;
            }
            set
            {
                base.SetField(ref this.shape, value);
            }
        }
        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                base.SetField(ref this.width, value);
            }
        }

        private double height;

        private VoidShapes shape;

        private double width;

        /// <summary>
        /// Reads a leading flag first. A false flag yields a new default designation rather than
        /// null, and nothing more is consumed.
        /// </summary>
        public static VoidDesignation Read(
            ref BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            bool result = reader.ReadBoolean();
            VoidDesignation builder = new VoidDesignation();
            if (result)
            {
                builder = builder.ReadFile(ref reader, ref references, checkReferences);
            }
            return builder;
        }
        public VoidDesignation ReadFile(
            ref BinaryReader reader,
            ref Dictionary<int, object> references,
            bool checkReferences = true)
        {
            int id = -1;
            if (checkReferences)
            {
                id = reader.ReadInt32();
            }

            // With checking off, id stays -1 and the test is false, so the body is always read.
            if ((references.ContainsKey(id) & checkReferences))
            {
                return (VoidDesignation)references[id];
            }
            // Registering before the body is read means any later reference to this id in the same
            // stream resolves to this instance.
            if (checkReferences)
            {
                references.Add(id, this);
            }

            // Skips the type name and assembly version that WriteFile puts before the base data.
            reader.ReadString();
            reader.ReadString();
            base.ReadFile(
                ref reader,
                ref references,
                false);
            this.Height = reader.ReadDouble();
            this.Shape = (VoidShapes)reader.ReadInt32();
            this.Width = reader.ReadDouble();

            return this;
        }
        public void WriteFile(
            ref Utilities.RenledexWriter writer,
            ref Dictionary<object, int> references,
            bool checkReferences = true)
        {
            // An object already in the table is written as its id alone, and ReadFile finds that
            // id in its own table.
            if (references.ContainsKey(this) & checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // Ids follow first-write order: an empty table gives 0, and the next new object
                // gets 1.
                int count = references.Count;
                references.Add(this, count);
                writer.Write(count);
            }
            Type t = typeof(VoidDesignation);
            writer.Write(t.FullName);
            writer.Write(t.Assembly.GetName().Version.ToString());
            base.WriteFile(
                ref writer,
                ref references,
                false);
            writer.Write(height);
            writer.Write((int)shape);
            writer.Write(width);

            return;
        }
    }
}
