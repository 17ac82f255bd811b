/*
 * Holds an observable list of BarSize entries, calls BarSize.lib.CollectionUpdated after each
 * change, and reads and writes itself in the Renledex binary format. Read checks a presence flag
 * and hands off to ReadFile. ReadFile either returns an instance already met in the stream, or
 * registers this one and reads a count of items through BarSize.Read. WriteFile writes either an
 * earlier reference index, or a header, count and items. Both sides number objects in the order
 * they first meet them, so reading and writing must walk the items in the same order.
 */
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class BarSizeCollection : ObservableCollection<BarSize>, IRenledexRead<BarSizeCollection>, IRenledexWrite
    {
        #region Member variables and Properties

        #endregion Member variables and Properties

        #region Construction and Destruction

        public BarSizeCollection() : base()
        {

        }

        #endregion Construction and Destruction

        #region Methods

        /// <summary>
        /// Appends a new BarSize and copies six members from barSize onto it, so the stored element
        /// is a different instance from the argument; Last() is the appended one because Add puts
        /// items at the end.
        /// </summary>
        public void AddTo(BarSize barSize)
        {
            Add(new BarSize());

            this.Last().reinSpec = barSize.reinSpec;

            this.Last().reinType = barSize.reinType;

            this.Last().Size = barSize.Size;

            this.Last().Included = barSize.Included;

            this.Last().Spacings = barSize.Spacings;

            this.Last().Layers = barSize.Layers;

            // Add already raised a collection change before the copies were made, so this second
            // call reports the entry once its values are set.
            BarSize.lib.CollectionUpdated("");
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            BarSize.lib.CollectionUpdated("");
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Returns minimum used bar size
        /// </summary>
        public double MinimumBarSize
        {
            get
            {
                // Starts at positive infinity so the first included size always wins. With no
                // included entries, or an empty collection, positive infinity is returned.
                // Example: sizes 10 (included), 16 (excluded) and 12 (included) give 10.
                var result = double.PositiveInfinity;

                foreach (var bs in this)
                {
                    if (bs.Included == true && bs.Size < result)
                        result = bs.Size;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns maximum used bar size
        /// </summary>
        public double MaximumBarSize
        {
            get
            {
                // Same scan as MinimumBarSize, starting from negative infinity: the sizes above
                // give 12, and a collection with no included entries gives negative infinity.
                var result = double.NegativeInfinity;

                foreach (var bs in this)
                {
                    if (bs.Included == true && bs.Size > result)
                        result = bs.Size;
                }

                return result;
            }
        }

        #endregion Properties

        #region IRenledexRead and IRenledexWrite

        public static BarSizeCollection Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool exists = reader.ReadBoolean();

            BarSizeCollection collection = new BarSizeCollection();

            if (exists)
            {
                collection = collection.ReadFile(ref reader, ref references, checkReferences);
            }

            return collection;
        }

        public BarSizeCollection ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int byteIndex = -1;

            if (checkReferences)
            {
                byteIndex = reader.ReadInt32();
            }

            // With checkReferences off, the index stays -1 and this test is always false, so every
            // body is read in full.
            if (references.ContainsKey(byteIndex) && checkReferences)
            {
                return (BarSizeCollection)references[byteIndex];
            }
            else
            {
                if (checkReferences)
                {
                    // Registered before the items are read, so a later reference to this index in
                    // the stream resolves to this instance.
                    references.Add(byteIndex, this);
                }

                // Consumes the two strings WriteFile emits: the full type name, then the assembly
                // version.
                string type = reader.ReadString();

                string className = reader.ReadString();

                int count = reader.ReadInt32();

                BarSize barSize = null;

                for (int i = 0; i < count; i++)
                {
                    barSize = BarSize.Read(ref reader, ref references, checkReferences);

                    Add(barSize);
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
                    int byteIndex = references.Count;

                    references.Add(this, byteIndex);

                    writer.Write(byteIndex);
                }

                Type type = typeof(BarSizeCollection);

                writer.Write(type.FullName);

                writer.Write(type.Assembly.GetName().Version.ToString());

                writer.Write(this.Count);

                foreach (var barSize in this)
                {
                    var tmp = barSize;

                    writer.Write(ref tmp, ref references, checkReferences);
                }
            }
        }

        #endregion IRenledexRead and IRenledexWrite
    }
}
