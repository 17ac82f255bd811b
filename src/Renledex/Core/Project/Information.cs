/*
 * Holds a project's descriptive title-block data (client, people, job and design numbers, date,
 * method fields) and saves and loads it in a fixed binary layout. The fields start with
 * placeholder text, so a new instance shows labels until real values arrive. Read first consumes a
 * presence flag and only then lets ReadFile fill the instance. ReadFile and WriteFile share an
 * identity table so an instance met twice in one stream is stored once and later referred to by
 * number. The order of values in WriteFile must match ReadFile exactly, because nothing in the
 * stream marks where one value ends.
 */
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Renledex.Core.Project
{
    [Serializable]
    public class Information : StaticEntity, IRenledexRead<Information>, IRenledexWrite
    {
        #region Fields

        private string checker = "Checker";
        private string client = "Client Name";
        private string concreteMix = "Concrete Mix";
        /// <summary>
        /// Taken when the instance is constructed, so a fresh or not-fully-defined Information
        /// carries its creation time until a file supplies one.
        /// </summary>
        private DateTime date = DateTime.Now;
        private string description = "Description";
        private string designer = "Designer";
        private string designNumber = "WP-01";
        private string erectWith = "User Defined";
        private string jobNumber = "Job Number";
        private string location = "Project Location";
        private string project = "New Project";
        /// <summary>
        /// The only field that starts empty rather than with placeholder text.
        /// </summary>
        private string revision = "";
        private string stripWith = "User Defined";
        private string task = "Task Name";

        #endregion Fields

        public string Checker { get { return checker; } set { SetField<string>(ref checker, value, "Checker"); } }
        public string Client { get { return client; } set { SetField<string>(ref client, value, "Client"); } }
        public string ConcreteMix { get { return concreteMix; } set { SetField<string>(ref concreteMix, value, "ConcreteMix"); } }
        public DateTime Date { get { return date; } set { SetField<DateTime>(ref date, value, "Date"); } }
        public string Description { get { return description; } set { SetField<string>(ref description, value, "Description"); } }
        public string Designer { get { return designer; } set { SetField<string>(ref designer, value, "Designer"); } }
        public string DesignNumber { get { return designNumber; } set { SetField<string>(ref designNumber, value, "DesignNumber"); } }
        public string ErectWith { get { return erectWith; } set { SetField<string>(ref erectWith, value, "ErectWith"); } }
        public string JobNumber { get { return jobNumber; } set { SetField<string>(ref jobNumber, value, "JobNumber"); } }
        public string Location { get { return location; } set { SetField<string>(ref location, value, "Location"); } }
        public string Project { get { return project; } set { SetField<string>(ref project, value, "Project"); } }
        public string Revision { get { return revision; } set { SetField<string>(ref revision, value, "Revision"); } }
        public string StripWith { get { return stripWith; } set { SetField<string>(ref stripWith, value, "StripWith"); } }
        public string Task { get { return task; } set { SetField<string>(ref task, value, "Task"); } }

        /// <summary>
        /// When the leading flag is false, the freshly constructed instance with its placeholder
        /// defaults is returned and nothing more is read.
        /// </summary>
        public static Information Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool fullyDefined = reader.ReadBoolean();
            Information information = new Information();
            if (fullyDefined)
            {
                information = information.ReadFile(ref reader, ref references, checkReferences);
            }
            return information;
        }

        public Information ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            // Stays -1 when checkReferences is false; the && checkReferences tests below then keep
            // -1 from ever matching or being registered.
            int identity = -1;
            if (checkReferences)
                identity = reader.ReadInt32();
            // An identity already in the table means this object was read earlier, so that
            // instance is returned and `this` is discarded.
            if (references.ContainsKey(identity) && checkReferences)
                return (Information)references[identity];
            // Registered before the body is read, so a nested read that refers back to this
            // identity gets this same instance.
            if (checkReferences)
                references.Add(identity, this);

            // Type name
            reader.ReadString();
            // Version
            reader.ReadString();
            // Passing false makes the base read its data without consuming a second identity
            // number.
            base.ReadFile(ref reader, ref references, false);
            // Values go through the property setters (SetField), not straight into the fields.
            Checker = reader.ReadString();
            Client = reader.ReadString();
            ConcreteMix = reader.ReadString();
            // FromBinary reverses the Int64 from DateTime.ToBinary in WriteFile, which keeps the
            // DateTime's Kind.
            Date = DateTime.FromBinary(reader.ReadInt64());
            Description = reader.ReadString();
            Designer = reader.ReadString();
            DesignNumber = reader.ReadString();
            ErectWith = reader.ReadString();
            JobNumber = reader.ReadString();
            Location = reader.ReadString();
            Project = reader.ReadString();
            Revision = reader.ReadString();
            StripWith = reader.ReadString();
            Task = reader.ReadString();
            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // Already written in this stream: only its identity number goes out, and the reader
            // returns the cached instance.
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            if (checkReferences)
            {
                // Identities count up in write order; the third object registered gets 2. ReadFile
                // uses the same number as its key.
                int identity = references.Count;
                references.Add(this, identity);
                writer.Write(identity);
            }

            // GetType gives the runtime type, so a derived class writes its own name; ReadFile
            // reads these two strings and ignores them.
            System.Type type = this.GetType();
            writer.Write(type.FullName);
            writer.Write(type.Assembly.GetName().Version.ToString());
            base.WriteFile(ref writer, ref references, false);
            writer.Write(checker);
            writer.Write(client);
            writer.Write(concreteMix);
            ((System.IO.BinaryWriter)writer).Write(date.ToBinary());
            writer.Write(description);
            writer.Write(designer);
            writer.Write(designNumber);
            writer.Write(erectWith);
            writer.Write(jobNumber);
            writer.Write(location);
            writer.Write(project);
            writer.Write(revision);
            writer.Write(stripWith);
            writer.Write(task);
        }
    }
}
