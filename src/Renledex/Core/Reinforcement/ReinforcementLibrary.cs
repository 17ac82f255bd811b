using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

using Renledex.Core.Entity;
using Renledex.Core.Interfaces;
using Renledex.Utilities;

namespace Renledex.Core.Reinforcement
{
    /// <summary>
    /// Defines a <see cref="ReinforcementLibrary"/> type as a structure of <see cref="CustomReinforcement"/>
    /// objects, including mesh and rebar libraries, as well as various specifications.
    /// </summary>
    [Serializable]
    public class ReinforcementLibrary : StaticEntity, IEnumerable<CustomReinforcement>, IRenledexRead<ReinforcementLibrary>, IRenledexWrite, INotifyCollectionChanged
    {
        /// <summary>
        /// Holds reinforcement specification
        /// </summary>
        public Specification _reinSpec;
        /// <summary>
        /// Gets or sets the reinforcement specification
        /// </summary>
        public Specification ReinSpec
        {
            get { return _reinSpec; }
            set
            {
                if (value == Specification.Canadian && ReinType == Types.Mesh)
                    ReinType = Types.Rebar;

                if (value != _reinSpec)
                {
                    _reinSpec = value;
                    CollectionUpdated();
                    NotifyPropertyChanged("Sizes");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Holds reinforcement type
        /// </summary>
        public Types _reinType;
        /// <summary>
        /// Gets or sets the reinforcement type
        /// </summary>
        public Types ReinType
        {
            get { return _reinType; }
            set
            {
                // The mesh library has no Canadian entry, so the spec is moved to US before the
                // type changes; otherwise reading Sizes would throw KeyNotFoundException. Changing
                // the spec here raises its own notifications while the type still holds the old
                // value.
                if (value == Types.Mesh && ReinSpec == Specification.Canadian)
                    ReinSpec = Specification.US;

                if(value != _reinType)
                {
                    _reinType = value;
                    CollectionUpdated();
                    NotifyPropertyChanged("Sizes");
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Dictionary containing rebar and mesh libraries for supported specifications.
        /// </summary>
        Dictionary<Types, Dictionary<Specification, BarSizeCollection>> libraries;

        /// <summary>
        /// Property that returns the current [ReinType][ReinSpec] <see cref="BarSizeCollection"/>
        /// within the library.
        /// </summary>
        public BarSizeCollection Sizes 
        { 
            get 
            { 
                // Throws KeyNotFoundException for any type and spec pair the constructor did not
                // create. Mesh with Canadian is the only such pair among the defaults.
                return libraries[ReinType][ReinSpec]; 
            } 
        }

        /// <summary>
        /// Property that returns a double list of the available sizes within the library.
        /// </summary>
        public List<double> AvailableSizes 
        {
            get 
            {
                var retList = new List<double>();

                foreach (BarSize size in Sizes)
                {
                    retList.Add(size.Size);
                }

                return retList;
            } 
        }

        /// <summary>
        /// Returns an enumarable list containing all the selected sizes and spacings.
        /// </summary>
        [DependsOn("ReinSpec", "ReinType")]
        public IEnumerable<CustomReinforcement> SelectedSizes
        {
            get
            {
                var singleLayer = new List<CustomReinforcement>();
                var multiLayer = new List<CustomReinforcement>();

                foreach (BarSize size in Sizes)
                {
                    if(size.Included)
                    {
                        var cr = new CustomReinforcement();

                        cr._BarArea = AbstractReinforcement.Area(size.reinType, size.reinSpec, size.Size);
                        cr._Spacing = 12.0;
                        cr._BarSize = size.Size;
                        cr._Layers = size.Layers;
                        cr._Diameter = AbstractReinforcement.Diameter(size.reinType, size.reinSpec, size.Size);

                        if (cr._Layers == 1)
                        {
                            singleLayer.Add(cr);
                            continue;
                        }

                        multiLayer.Add(cr);
                    }
                }

                var sorted = new List<CustomReinforcement>();
                var singleLayerByArea = singleLayer.OrderBy(o => o._Area).ToList();
                var multiLayerByArea = multiLayer.OrderBy(o => o._Area).ToList();
                
                foreach (var item in singleLayerByArea)
                {
                    sorted.Add(item);
                }

                foreach (var item in multiLayerByArea)
                {
                    sorted.Add(item);
                }

                return sorted;
            }
        }

        /// <summary>
        /// Returns a new <see cref="ReinforcementLibrary"/> type with <see cref="ReinType"/> and
        /// <see cref="ReinSpec"/> set to <see cref="Types.Rebar"/> and <see cref="Specification.US"/>, respectively.
        /// Defaults for <see cref="CustomReinforcement"/> are then added, only for <see cref="Types.Rebar"/> and
        /// for <see cref="Types.Mesh"/>.
        /// </summary>
        public ReinforcementLibrary()
        {
            libraries = new Dictionary<Types, Dictionary<Specification, BarSizeCollection>>();

            libraries.Add(Types.Rebar, new Dictionary<Specification, BarSizeCollection>());

            libraries[Types.Rebar].Add(Specification.US, new BarSizeCollection());
            libraries[Types.Rebar].Add(Specification.Metric, new BarSizeCollection());
            libraries[Types.Rebar].Add(Specification.Canadian, new BarSizeCollection());

            libraries.Add(Types.Mesh, new Dictionary<Specification, BarSizeCollection>());

            libraries[Types.Mesh].Add(Specification.US, new BarSizeCollection());
            libraries[Types.Mesh].Add(Specification.Metric, new BarSizeCollection());

            AddDefaultValues();

            _reinSpec = Specification.US;
            _reinType = Types.Rebar;
        }

        /// <summary>
        /// Adds all available default spacings for the choice of <see cref="Specification"/>
        /// </summary>
        public void AddDefaultValues()
        {
            int index = 0;

            //Rebar US
            foreach (int size in Rebar.BarSizes(ReinSpec))
            {
                var barsize = new BarSize(this, ReinSpec, ReinType, size);

                // The first rebar group is filled under whatever spec and type the fields hold at
                // this point. The constructor sets its US and Rebar values only after this method
                // returns. The size 3 bar is listed but starts excluded.
                if(barsize.Size == 3.0)
                    barsize.Included = false;
                else
                    barsize.Included = true;

                // Sizes[index] below assumes AddTo appends at the end, so index has to advance
                // exactly once per added size.
                Sizes.AddTo(barsize);

                // Spacings 4 to 18 inclusive, in inches.
                for (int i = 4; i < 19; i++)
                {
                    Sizes[index].Spacings.Add(new Spacing((double)i));
                }

                index++;
            }

            //Rebar CDN
            ReinSpec = Specification.Canadian;
            index = 0;
            foreach (int size in Rebar.BarSizes(ReinSpec))
            {
                var barsize = new BarSize(this, ReinSpec, ReinType, size);

                barsize.Included = true;
                Sizes.AddTo(barsize);

                for (int i = 4; i < 19; i++)
                {
                    // Spacings 100 mm to 450 mm in 25 mm steps, stored in inches; for example 4 ×
                    // 25 = 100 mm.
                    Sizes[index].Spacings.Add(new Spacing((i * 25.0).MM_IN()));
                }

                index++;
            }

            //Rebar Metric
            ReinSpec = Specification.Metric;
            index = 0;
            foreach (int size in Rebar.BarSizes(ReinSpec))
            {
                // The loop stops at the first size above 36, so any later entry in the list is
                // skipped even if it is smaller.
                if (size > 36)
                    break;

                var barsize = new BarSize(this, ReinSpec, ReinType, size);

                barsize.Included = true;
                Sizes.AddTo(barsize);

                for (int i = 4; i < 19; i++)
                {
                    Sizes[index].Spacings.Add(new Spacing((i * 25.0).MM_IN()));
                }

                index++;
            }

            //Mesh US
            ReinType = Types.Mesh;
            ReinSpec = Specification.US;
            index = 0;

            // Mesh sizes run from 4.0 to 31.0 in steps of 0.5. The integer counter avoids
            // accumulating floating-point steps.
            for (int size = 40; size < 315; size += 5)
            {
                var barsize = new BarSize(this, ReinSpec, ReinType, size / 10.0);

                barsize.Included = true;
                Sizes.AddTo(barsize);

                int spaces = 9;

                // Sizes below 10.0 get spacings 2, 4 and 6. Larger sizes also get 8.
                if (size < 100)
                    spaces = 8;

                for (int space = 2; space < spaces; space += 2)
                {
                    Sizes[index].Spacings.Add(new Spacing(space));
                }

                index++;

                // Sizes 25, 27, 29 and 31 get a second, two-layer entry after the single-layer
                // one. Index advances again so that Sizes[index] points at the new entry.
                switch (size)
                {
                    case 250:
                    case 270:
                    case 290:
                    case 310:

                        barsize = new BarSize(this, ReinSpec, ReinType, size / 10.0);

                        barsize.Included = true;
                        barsize.Layers = 2;
                        Sizes.AddTo(barsize);

                        for (int space = 2; space < 9; space += 2)
                        {
                            Sizes[index].Spacings.Add(new Spacing(space));
                        }

                        index++;

                        break;
                    default:
                        break;
                }
            }

            //Mesh Metric
            ReinSpec = Specification.Metric;
            index = 0;
            for (int size = 40; size < 315; size += 5)
            {
                // The same mesh counter is scaled by 1/1000 and converted from square inches to
                // square millimetres; for example 40 gives 0.040 before conversion.
                var barsize = new BarSize(this, ReinSpec, ReinType, (size / 1000.0).IN2_MM2());

                barsize.Included = true;
                Sizes.AddTo(barsize);

                int spaces = 9;

                if (size < 100)
                    spaces = 8;

                for (int space = 2; space < spaces; space += 2)
                {
                    // Mesh spacing 2 becomes 2 × 25 = 50 mm, stored in inches.
                    Sizes[index].Spacings.Add(new Spacing((space * 25.0).MM_IN()));
                }

                index++;

                switch (size)
                {
                    case 250:
                    case 270:
                    case 290:
                    case 310:

                        barsize = new BarSize(this, ReinSpec, ReinType, (size / 1000.0).IN2_MM2());

                        barsize.Included = true;
                        barsize.Layers = 2;
                        Sizes.AddTo(barsize);

                        for (int space = 2; space < 9; space += 2)
                        {
                            Sizes[index].Spacings.Add(new Spacing((space * 25.0).MM_IN()));
                        }

                        index++;

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Property that returns the current minimum available <see cref="CustomReinforcement._Area"/>
        /// based on the current <see cref="Specification"/> and <see cref="Types"/>.
        /// </summary>
        public double MinimumBarSize
        {
            get
            {
                return Sizes.MinimumBarSize;
            }
        }

        /// <summary>
        /// Property that returns the current maximum available <see cref="CustomReinforcement._Area"/>
        /// based on the current <see cref="Specification"/> and <see cref="Types"/>.
        /// </summary>
        public double MaximumBarSize
        {
            get
            {
                return Sizes.MaximumBarSize;
            }
        }

        /// <summary>
        /// Property that returns the current maximum available <see cref="CustomReinforcement._Spacing"/>
        /// based on the current <see cref="Specification"/> and <see cref="Types"/>.
        /// </summary>
        public double MaximumBarSpacing
        {
            get
            {
                // Returns negative infinity when no included or excluded size has any spacing.
                // Every size is considered, not only included ones.
                var result = double.NegativeInfinity;

                foreach (BarSize size in Sizes)
                {
                    foreach (Spacing spc in size.Spacings)
                    {
                        if (spc.Space > result)
                        {
                            result = spc.Space;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Property that returns the current minimum available <see cref="CustomReinforcement._Spacing"/>
        /// based on the current <see cref="Specification"/> and <see cref="Types"/>.
        /// </summary>
        public double MinimumBarSpacing
        {
            get
            {
                // Returns positive infinity when there are no spacings at all.
                var result = double.PositiveInfinity;

                foreach (BarSize size in Sizes)
                {
                    foreach (Spacing spc in size.Spacings)
                    {
                        if (spc.Space < result)
                        {
                            result = spc.Space;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Notification event handler called by the <see cref="INotifyCollectionChanged"/>
        /// interface.
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Calls the event handler delegate for the <see cref="INotifyCollectionChanged"/> interface.
        /// </summary>
        /// <param name="name">Name of the property raising the event.</param>
        public void CollectionUpdated(string name = "")
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a NullReferenceException. Reset tells views to re-read
            // everything, because Sizes switches to a different collection.
            var temp = CollectionChanged;
            if (temp != null)
                temp(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Gets the enumerator for the current <see cref="ReinforcementLibrary"/>'s included sizes
        /// combined with each of their spacings, single layer items first, each group sorted by area.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> type.</returns>
        public IEnumerator GetEnumerator()
        {
            // The list is rebuilt on every enumeration, so it reflects the current spec, type and
            // Included flags. One item is produced per included size and spacing pair.
            var single = new List<CustomReinforcement>();
            var layered = new List<CustomReinforcement>();

            foreach (BarSize size in Sizes)
            {
                if (size.Included)
                {
                    foreach (Spacing spacing in size.Spacings)
                    {
                        var cr = new CustomReinforcement();

                        cr._BarArea = AbstractReinforcement.Area(size.reinType, size.reinSpec, size.Size);
                        cr._Spacing = spacing.Space;
                        cr._BarSize = size.Size;
                        cr._Layers = size.Layers;
                        cr._Diameter = AbstractReinforcement.Diameter(size.reinType, size.reinSpec, size.Size);

                        if (cr._Layers == 1)
                            single.Add(cr);
                        else
                            layered.Add(cr);
                    }
                }
            }

            // OrderBy is a stable sort, so items with equal area keep their size-then-spacing
            // order.
            single = single.OrderBy(o => o._Area).ToList();
            layered = layered.OrderBy(o => o._Area).ToList();

            foreach (var item in single)
            {
                yield return item;
            }

            foreach (var item in layered)
            {
                yield return item;
            }
        }

        #region IEnumerable Methods
        /// <summary>
        /// Gets the enumerator for the current <see cref="ReinforcementLibrary"/>'s available 
        /// <see cref="CustomReinforcement"/> types based on the current <see cref="ReinSpec"/> and
        /// <see cref="ReinType"/>.
        /// </summary>
        /// <returns>An enumeration of <see cref="CustomReinforcement"/> types.</returns>
        IEnumerator<CustomReinforcement> IEnumerable<CustomReinforcement>.GetEnumerator()
        {
            // The generic enumerator wraps the non-generic one and keeps its ordering.
            var enumerator = GetEnumerator();

            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as CustomReinforcement;
            }
        } 
        #endregion IEnumerable Methods

        /// <summary>
        /// Constructs a new instance of a <see cref="ReinforcementLibrary"/> after reading from
        /// a file. An indicator of whether the reinforcement has been found and written to file already
        /// passed separately.
        /// </summary>
        /// <param name="reader">reference to the <see cref="System.IO.BinaryReader"/> object being used</param>
        /// <param name="references">list of referenced objects within the file</param>
        /// <param name="checkReferences">indicator of whether referenced objects have been found already</param>
        public static new ReinforcementLibrary Read(ref BinaryReader reader, ref Dictionary<int, dynamic> references, bool checkReferences = true)
        {
            // A false flag means no library was stored, and a fresh default library is returned
            // instead.
            bool isReference = reader.ReadBoolean();
            ReinforcementLibrary T = new ReinforcementLibrary();

            if (isReference)
            {
                if (checkReferences)
                {
                    // When the stored id is already known, ReadFile returns the earlier instance,
                    // not the newly constructed one.
                    T = T.ReadFile(ref reader, ref references);
                }
                else
                {
                    T = T.ReadFile(ref reader, ref references, false);
                }
            }

            return T;
        }

        /// <summary>
        /// Reads a <see cref="ReinforcementLibrary"/> object from file into the current instance.
        /// </summary>
        /// <param name="reader">reference to the <see cref="System.IO.BinaryReader"/> object being used</param>
        /// <param name="references">list of referenced objects within the file</param>
        /// <param name="checkReferences">indicator of whether referenced objects have been found already</param>
        public new ReinforcementLibrary ReadFile(ref BinaryReader reader, ref Dictionary<int, dynamic> references, bool checkReferences = true)
        {
            int tempTnt = -1;

            // Ids are read only when reference checking is on. This must mirror WriteFile, which
            // writes them under the same condition.
            if (checkReferences)
                tempTnt = reader.ReadInt32();

            if (references.ContainsKey(tempTnt) && checkReferences)
                return (ReinforcementLibrary)references[tempTnt];

            if (checkReferences)
                references.Add(tempTnt, this);

            // Skips the type name and assembly version that WriteFile writes. They are not
            // checked.
            reader.ReadString();
            reader.ReadString();

            base.ReadFile(ref reader, ref references, false);

            // Assigned before the bar size collections are read below.
            BarSize.lib = this;

            // The fields are set directly so that loading raises no change notifications. The
            // enums are stored as Int32 values.
            _reinSpec = (Specification)reader.ReadInt32();
            _reinType = (Types)reader.ReadInt32();

            tempTnt = -1;

            if(checkReferences)
                tempTnt = reader.ReadInt32();

            // A shared libraries dictionary that was already read is reused as the same instance.
            if (references.ContainsKey(tempTnt) && checkReferences)
            {
                libraries = (Dictionary<Types, Dictionary<Specification, BarSizeCollection>>)references[tempTnt];
                return this;
            }

            libraries = new Dictionary<Types, Dictionary<Specification, BarSizeCollection>>();

            if (checkReferences)
                references.Add(tempTnt, libraries);
            
            // Outer count is the number of types. Each type is followed by its own reference id
            // and spec count.
            int cnt = reader.ReadInt32();

            for (int i = 0; i < cnt; i++)
            {
                Types type;

                type = (Types)reader.ReadInt32();

                Dictionary<Specification, BarSizeCollection> spec = new Dictionary<Specification, BarSizeCollection>();

                tempTnt = -1;

                if(checkReferences)
                    tempTnt = reader.ReadInt32();

                // A known id means this inner dictionary was read earlier, and its contents are
                // not repeated in the stream.
                if (references.ContainsKey(tempTnt) && checkReferences)
                {
                    spec = (Dictionary<Specification, BarSizeCollection>)references[tempTnt];
                }
                else
                {
                    if (checkReferences)
                        references.Add(tempTnt, spec);

                    int count = reader.ReadInt32();

                    for (int j = 0; j < count; j++)
                    {
                        Specification key;

                        key = (Specification)reader.ReadInt32();

                        BarSizeCollection sizes;

                        sizes = BarSizeCollection.Read(ref reader, ref references, checkReferences);

                        spec.Add(key, sizes);

                    }
                }
                libraries.Add(type, spec);
            }

            return this;
        }

        /// <summary>
        /// Writes a <see cref="ReinforcementLibrary"/> object to file.
        /// </summary>
        /// <param name="writer">reference to the <see cref="RenledexWriter"/> object being used</param>
        /// <param name="references">list of referenced objects within the file</param>
        /// <param name="checkReferences">indicator of whether referenced objects have been found already</param>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<dynamic, int> references, bool checkReferences = true)
        {
            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);

                return;
            }

            if (checkReferences)
            {
                // Ids are allocated as the current dictionary count, so they follow the order
                // objects are first written. Reading must visit objects in the same order.
                int tempCnt = references.Count;
                references.Add(this, tempCnt);
                writer.Write(tempCnt);
            }

            // The type name and version are written for every non-reference entry. ReadFile reads
            // and discards them.
            Type T = typeof(ReinforcementLibrary);
            writer.Write(T.FullName);
            writer.Write(T.Assembly.GetName().Version.ToString());

            base.WriteFile(ref writer, ref references, false);

            writer.Write((int)_reinSpec);
            writer.Write((int)_reinType);

            // The dictionary itself is tracked as a reference, so a library sharing it writes only
            // its id.
            if (references.ContainsKey(libraries) && checkReferences) 
                writer.Write(references[libraries]);
            else
            {
                if(checkReferences)
                {
                    int tempCnt = references.Count;
                    references.Add(libraries, tempCnt);
                    writer.Write(tempCnt);
                }

                int cnt = libraries.Count;
                writer.Write(cnt);

                foreach (var item in libraries)
                {
                    writer.Write((int)item.Key);

                    if (references.ContainsKey(item.Value) && checkReferences)
                    {
                        writer.Write(references[item.Value]);
                    }
                    else
                    {
                        if (checkReferences)
                        {
                            int tempCnt = references.Count;
                            references.Add(item.Value, tempCnt);
                            writer.Write(tempCnt);
                        }

                        int count = item.Value.Count;
                        writer.Write(count);

                        foreach (var specEntry in item.Value)
                        {
                            writer.Write((int)specEntry.Key);

                            BarSizeCollection sizes = specEntry.Value;

                            // Each collection writes its own reference handling through the
                            // writer.
                            writer.Write<BarSizeCollection>(ref sizes, ref references, checkReferences);
                        }

                    }
                }
            }
        }
    }
}
