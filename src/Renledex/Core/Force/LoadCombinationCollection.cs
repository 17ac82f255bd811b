/*
 * Keeps an observable list of load combinations and reads and writes it in a binary format that
 * uses reference ids, so an object seen twice in one stream is stored once and comes back as the
 * same instance. WriteFile and ReadFile keep the same order: object id, type name, version, base
 * entity data, list id, item count, then each combination. AddLoadCombination appends a
 * combination with preset factors. ModifyForSoilFactors builds a new collection that holds two
 * copies of each combination, with the earth factors set in both orders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Analysis.SAC2.Results;
using System.Collections.Specialized;
using Renledex.Utilities;

namespace Renledex.Core.Force
{
    [Serializable]
    public class LoadCombinationCollection : StaticEntity, IRenledexRead<LoadCombinationCollection>, IRenledexWrite
    {


        #region Public Properties
        /// <summary>
        /// Setting a new list hands collection_CollectionChanged to SetField together with the
        /// list; that handler reports edits inside the list as a change of Collection.
        /// </summary>
        public ObservableCollection<LoadCombination> Collection
        {
            get { return collection; }
            set { SetField(ref collection, value, collection_CollectionChanged, "Collection"); }
        }
        #endregion

        #region Public Fields
        /// <summary>
        /// Only the one-argument constructor sets it, and ModifyForSoilFactors copies it; WriteFile
        /// and ReadFile do not touch it, so an instance made by Read has it null.
        /// </summary>
        public Type enumType;

        #endregion

        #region Public Constructors

        public LoadCombinationCollection()
        {
            Collection = new ObservableCollection<LoadCombination>();
        }

        public LoadCombinationCollection(Type EnumType)
        {
            Collection = new ObservableCollection<LoadCombination>();
            enumType = EnumType;
        }



        #endregion

        #region Public Methods

        /// <summary>
        /// A leading Boolean says whether a body follows; when it is false, the result is a new
        /// empty collection and nothing more is read. checkReferences must match the value used
        /// when writing, because it decides whether ids are in the stream.
        /// </summary>
        public static LoadCombinationCollection Read(ref BinaryReader reader, ref Dictionary<Int32, Object> references,
            Boolean checkReferences = true)
        {
            LoadCombinationCollection result = new LoadCombinationCollection();

            if (reader.ReadBoolean())
                result = result.ReadFile(ref reader, ref references, checkReferences);


            return result;
        }

        /// <summary>
        /// Creates a combination with H_Min 0.9, H_Max 1.6 and T 1, appends it to Collection and
        /// returns it so the caller can adjust it further.
        /// </summary>
        public LoadCombination AddLoadCombination()
        {
            LoadCombination loadcomb = new LoadCombination();

            loadcomb.H_Min = 0.9;
            loadcomb.H_Max = 1.6;
            loadcomb.T = 1;

            Collection.Add(loadcomb);

            return loadcomb;
        }

        /// <summary>
        /// Fields must be read in exactly the order WriteFile wrote them. A known id returns the
        /// earlier instance and leaves this one unused; otherwise this is registered before its
        /// body is read, so nested references back to it resolve.
        /// </summary>
        public LoadCombinationCollection ReadFile(ref BinaryReader reader, ref Dictionary<Int32, Object> references,
            Boolean checkReferences = true)
        {
            #region ReferenceId
            Int32 referenceId = -1;
            if (checkReferences)
                referenceId = reader.ReadInt32();

            if (checkReferences && references.ContainsKey(referenceId))
                return (LoadCombinationCollection)references[referenceId];

            if (checkReferences)
                references.Add(referenceId, this);
            // The type name and version strings are read only to move past them in the stream;
            // neither is checked.
            reader.ReadString();
            #endregion

            #region Version
            reader.ReadString();
            #endregion

            #region StaticEntity
            // Base data is written without its own id, so it is read with checkReferences false.
            base.ReadFile(ref reader, ref references, false);
            #endregion

            #region local ReferenceId
            // The inner list has its own id. If that list was already read, the shared list is
            // reused and the stream holds nothing more for it, so the method returns here.
            referenceId = -1;
            if (checkReferences)
                referenceId = reader.ReadInt32();

            if (checkReferences && references.ContainsKey(referenceId))
            {
                Collection = (ObservableCollection<LoadCombination>)(references[referenceId]);
                return this;
            }
            else
            {
                // The fresh list is registered before its items are read, which matches the order
                // in which WriteFile gave out ids.
                Collection = new ObservableCollection<LoadCombination>();
                if (checkReferences)
                    references.Add(referenceId, Collection);
            }
            #endregion

            // Number of items that follow; for example 3 means three LoadCombination records are
            // read.
            Int32 Collection_quantity = reader.ReadInt32();
            for (Int32 n = 0; n < Collection_quantity; n++)
            {
                LoadCombination item = LoadCombination.Read(ref reader, ref references, checkReferences);

                Collection.Add(item);
            }
            return this;
        }

        /// <summary>
        /// Ids are given out as references.Count at the moment each object is first seen, so the
        /// first object gets 0, the next 1, and so on, and ReadFile depends on the same sequence.
        /// An object already in references is written as its id alone.
        /// </summary>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, Int32> references, Boolean checkReferences = true)
        {
            Type type = typeof(LoadCombinationCollection);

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

            #region StaticEntity
            // Base data goes out without its own id, as ReadFile expects.
            base.WriteFile(ref writer, ref references, false);
            #endregion

            #region Reference Id of Collection
            // If the list was already written for another owner, only its id goes out, and
            // ReadFile stops after reading that id.
            if (references.ContainsKey(collection) && checkReferences)
                writer.Write(references[collection]);
            else
            {
                if (checkReferences)
                {
                    Int32 referenceId = references.Count;
                    references.Add(collection, referenceId);
                    writer.Write(referenceId);
                }
                writer.Write(collection.Count);

                foreach (var item in collection)
                {
                    LoadCombination current = item;
                    // Each item must be written in the form that LoadCombination.Read consumes in
                    // ReadFile's loop.
                    writer.Write(ref current, ref references, checkReferences);
                }
            }
            #endregion
        }


        /// <summary>
        /// Returns a new collection with two entries per input combination, in input order: a clone
        /// with H_Min set to earthMinFactor and H_Max to earthMaxFactor, then a clone with the two
        /// swapped. For example, 0.5 and 1.2 give (0.5, 1.2) then (1.2, 0.5), and three inputs give
        /// six entries. Only the clones are changed here.
        /// </summary>
        internal LoadCombinationCollection ModifyForSoilFactors(Double earthMinFactor, Double earthMaxFactor)
        {
            LoadCombinationCollection newCollection = new LoadCombinationCollection(this.enumType);

            foreach (LoadCombination item in Collection)
            {
                LoadCombination lcMin = item.DeepClone();
                lcMin.H_Min = earthMinFactor;
                lcMin.H_Max = earthMaxFactor;
                newCollection.Collection.Add(lcMin);

                LoadCombination lcMax = item.DeepClone();
                lcMax.H_Max = earthMinFactor;
                lcMax.H_Min = earthMaxFactor;
                newCollection.Collection.Add(lcMax);
            }

            return newCollection;
        }
        #endregion

        #region Internal Events
        /// <summary>
        /// Reports any add, remove or replace in the list as a change of the Collection property.
        /// </summary>
        void collection_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("Collection");
        }
        #endregion

        #region Private fields
        ObservableCollection<LoadCombination> collection;
        #endregion

    }


    internal class ObservableCollection<T1, T2>
    {
        public ObservableCollection()
        {

        }
    }
}
