/*
 * Stores three widths and depths, a location and a side, and saves and loads them in a tagged
 * binary form. WriteFile emits an optional reference id, the type name, the assembly version and
 * the base entity data, then tag/value pairs ending with "End". ReadFile consumes the same
 * sequence and sets properties by tag. A shared reference dictionary on each side maps objects to
 * ids. An object already written is stored again only as its id, and on reading that id yields the
 * earlier instance.
 */
namespace Renledex.Core.Members
{
    using System;
    using System.Collections.Generic;
    using Renledex.Core.Entity;
    using Renledex.Core.Interfaces;
    using Renledex.Utilities;

    [Serializable]
    public class MemberLegs : StaticEntity, IRenledexRead<MemberLegs>, IRenledexWrite
    {
        #region Fields
        double _Location;
        double depth;
        double exteriorWidth;
        double interiorWidth;
        SideLocation side;
        #endregion

        #region Constructors

        /// <summary>
        /// Dimensions start at zero, so Valid reports false until Depth and both widths are set.
        /// </summary>
        public MemberLegs()
            : base()
        {
            Side = SideLocation.Interior;
        }

        #endregion

        #region Properties
        public double Depth
        {
            get { return depth; }
            set { this.SetField(ref depth, value, () => Depth); }   
        }

        public double ExteriorWidth
        {
            get { return exteriorWidth; }
            set { this.SetField(ref exteriorWidth, value, () => ExteriorWidth); }  
        }

        public double InteriorWidth
        {
            get { return interiorWidth; }
            set { this.SetField(ref interiorWidth, value, () => InteriorWidth); } 
        }

        /// <summary>
        /// Treats Location as the centre of the interior width: Location 10 with InteriorWidth 4
        /// gives 8. It is computed on each read, so it has no setter and is not saved.
        /// </summary>
        public double Left 
        { 
            get
            {
                return Location - InteriorWidth/2;
            } 
        }

        public double Location
        {
            get { return _Location; }
            set { this.SetField(ref _Location, value, () => Location); }   
        }
        
        public SideLocation Side
        {
            get { return side; }
            set { this.SetField(ref side, value, () => Side); }
        }

        #endregion

        #region Methods

        #region Save and Open
        /// <summary>
        /// When the leading boolean is false, a fresh default instance is returned rather than
        /// null. When references are checked, the result may be an instance read earlier instead of
        /// the new one.
        /// </summary>
        public static new MemberLegs Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool flag = reader.ReadBoolean();

            MemberLegs result = new MemberLegs();

            if (flag)
            {
                result = result.ReadFile(ref reader, ref references, checkReferences);
            }

            return result;
        }

        public new MemberLegs ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Stays -1 when references are not checked, so nothing is looked up or registered for
            // this object.
            int id = -1;

            //Check if this object has already been read.
            if (checkReferences)
                id = reader.ReadInt32();
            // This instance is registered before its fields are read, so a later reference to the
            // same id resolves to it.
            if (references.ContainsKey(id) && checkReferences)
                return (MemberLegs)references[id];
            else if (checkReferences)
                references.Add(id, this);

            // The type name, version and base part come before the tags, as WriteFile writes them.
            reader.ReadString();
            // The version string is read and ignored; no field depends on it.
            reader.ReadString();
            base.ReadFile(ref reader, ref references, false);
            string typeName = reader.ReadString();
            // Tags may come in any order; each case reads its value and then the next tag.
            while (typeName != "End")
            {
                switch (typeName)
                {
                    // An extra base block may appear as a tag; like the first, it is read without
                    // reference checking.
                    case "Entity":
                        base.ReadFile(ref reader, ref references, false);
                        typeName = reader.ReadString();
                        break;
                    case "Depth":
                        Depth = reader.ReadDouble();
                        typeName = reader.ReadString();
                        break;
                    case "ExteriorWidth":
                        ExteriorWidth = reader.ReadDouble();
                        typeName = reader.ReadString();
                        break;
                    case "InteriorWidth":
                        InteriorWidth = reader.ReadDouble();
                        typeName = reader.ReadString();
                        break;
                    // A Symbol tag carries no value here, so only the next tag is read.
                    case "Symbol":
                        typeName = reader.ReadString();
                        break;
                    case "Side":
                        Side = (SideLocation)reader.ReadInt32();
                        typeName = reader.ReadString();
                        break;
                    case "Location":
                        Location = reader.ReadDouble();
                        typeName = reader.ReadString();
                        break;
                    // An unrecognised tag ends the read at once, returning the object with the
                    // fields set so far.
                    default:
                        return this;
                }
            }

            return this;
        }

        /// <summary>
        /// Location and Side are not checked. A zero, negative or NaN dimension gives false, since
        /// NaN fails every comparison.
        /// </summary>
        public bool Valid()
        {
            if (InteriorWidth > 0 && Depth > 0 && ExteriorWidth > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// With checkReferences false no id is written, so ReadFile must be called with the same
        /// flag.
        /// </summary>
        public new void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                // The reader returns the cached instance for this bare id.
                writer.Write(references[this]);
                return;
            }
            else if (checkReferences)
            {
                //Check if this object has already been written.
                int id = references.Count;
                // Ids follow write order from the dictionary size: the fourth distinct object gets
                // id 3.
                references.Add(this, id);
                writer.Write(id);
            }

            Type type = typeof(MemberLegs);

            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            writer.Write("Depth");
            writer.Write(Depth);

            writer.Write("ExteriorWidth");
            writer.Write(ExteriorWidth);

            writer.Write("InteriorWidth");
            writer.Write(InteriorWidth);

            writer.Write("Side");
            // Side is stored as its integer value, and ReadFile casts it straight back to
            // SideLocation.
            writer.Write((int)Side);

            writer.Write("Location");
            writer.Write(Location);

            //Must be last, denotes a complete object.
            writer.Write("End");
        }
        #endregion

        #endregion

    }
}
