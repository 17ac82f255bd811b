/*
 * Observable list of Spacing items that calls BarSize.lib.CollectionUpdated on every change and
 * reads and writes itself in the Renledex binary format, in the same pattern as BarSizeCollection.
 * ReadFile either returns an instance already registered under the stream's reference index, or
 * registers itself and reads a count followed by that many items through Spacing.Read. WriteFile
 * writes either an index, or a header, count and items in the same order.
 */
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class SpacingCollection : ObservableCollection<Spacing>, IRenledexRead<SpacingCollection>, IRenledexWrite
    {
        #region Member variables and Properties

        #endregion Member variables and Properties

        #region Construction and Destruction

        public SpacingCollection() : base()
        {

        }

        #endregion Construction and Destruction

        #region Methods

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // Each Add during ReadFile passes through here, so loading n items makes n calls.
            BarSize.lib.CollectionUpdated("");
        }

        #endregion Methods

        #region IRenledexRead and IRenledexWrite

        public static SpacingCollection Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool exists = reader.ReadBoolean();

            SpacingCollection collection = new SpacingCollection();

            // When the presence flag is false, an empty collection is returned.
            if (exists)
            {
                collection = collection.ReadFile(ref reader, ref references, checkReferences);
            }

            return collection;
        }

        public SpacingCollection ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int byteIndex = -1;

            if (checkReferences)
            {
                byteIndex = reader.ReadInt32();
            }

            if (references.ContainsKey(byteIndex) && checkReferences)
            {
                // On a reference hit the earlier instance is returned, and the new empty
                // collection made by Read is dropped.
                return (SpacingCollection)references[byteIndex];
            }
            else
            {
                if (checkReferences)
                {
                    // Registered before the items are read, matching WriteFile, which registers
                    // before writing them, so the indices line up on both sides.
                    references.Add(byteIndex, this);
                }

                string type = reader.ReadString();

                string className = reader.ReadString();

                int count = reader.ReadInt32();

                Spacing spacing = new Spacing();

                for (int i = 0; i < count; i++)
                {
                    spacing = Spacing.Read(ref reader, ref references, checkReferences);

                    Add(spacing);
                }
            }

            return this;
        }

        public void WriteFile(ref RenledexWriter writer, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
            }
            else
            {
                if (checkReferences)
                {
                    // Example: if two objects are already registered, this collection gets index
                    // 2.
                    int byteIndex = references.Count;

                    references.Add(this, byteIndex);

                    writer.Write(byteIndex);
                }

                Type type = typeof(SpacingCollection);

                writer.Write(type.FullName);

                writer.Write(type.Assembly.GetName().Version.ToString());

                writer.Write(this.Count);

                foreach (var spacing in this)
                {
                    var tmp = spacing;

                    // Each item gets the same references map, so numbering continues across the
                    // whole object graph.
                    writer.Write(ref tmp, ref references, checkReferences);
                }
            }
        }

        #endregion IRenledexRead and IRenledexWrite
    }
}
