using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Renledex.Core.Interfaces;
using Renledex.Utilities;

namespace Renledex.Core.Entity
{
    [Serializable]
    public class StaticEntity : INotifyPropertyChanged, IRenledexRead<StaticEntity>, IRenledexWrite
    {
        //=============================================================================
        // STATIC METHODS
        //=============================================================================
        /// <summary>
        /// Reads a StaticEntity from file via its reader rather than an assembly qualified type name
        /// </summary>
        /// <param name="reader">BinaryReader object pointing to the data</param>
        /// <param name="references"></param>
        /// <param name="checkReferences"></param>
        /// <seealso cref="WriteFile"/>
        public static StaticEntity Read(ref BinaryReader reader, ref Dictionary<Int32, Object> references, Boolean checkReferences = true)
        {
            // read a bool to see if the entityType was null or not while writing
            Boolean typeIsNull = reader.ReadBoolean();
            // initialize it with a new StaticEntity
            StaticEntity res = new StaticEntity();
            // if for some reason the assembly qualified name was null, return a new StaticEntity
            if (typeIsNull)
                return res;

            // read the static entity data from the file
            return res.ReadFile(ref reader, ref references, checkReferences);
        }

        //=============================================================================
        // INSTANCE METHODS
        //=============================================================================
        /// <summary>
        /// Effectively establishes weak "parent" references throughout the entire object graph
        /// </summary>
        public void EstablishNotifyParents()
        {
            // Initialize a new dictionary to pass through the recursive call...
            EstablishLinks(this, new Dictionary<INotifyPropertyChanged, INotifyPropertyChanged>(new ReferenceEqualityComparer()));
        }

        /// <summary>
        /// Calls properties changed for each of the passed in arguments (if not a duplicate)
        /// </summary>
        /// <param name="property">The properties.</param>
        public void NotifyPropertyChanged([CallerMemberName] String property = null)
        {
            //fill the properties queue if pause is requested to be implemented on the parent entity
            if (PausePropertyChanged)
            {
                // While paused, each property name is queued only once, keeping the order of its
                // first change, so a property set many times raises a single notice when replayed.
                if (!properties.Contains(property)) properties.Enqueue(property);
                return;
            }
            //call the property changed event for the message (probably related to an attribute)
            if (sv != null)
            {
                sv(this, new PropertyChangedEventArgs(property));
                // A null name raises the notice but does not look up dependents. Dependents are
                // notified recursively, so a chain such as A to B to C fires all three.
                if (property != null)
                {
                    // setup dependent attributes if null
                    if (m_DependentAttributes == null)
                        SetupDependentAttributes();
                    // notify all of the properties that are dependent on this one
                    if (m_DependentAttributes.ContainsKey(property))
                        foreach (String p in m_DependentAttributes[property])
                            NotifyPropertyChanged(p);
                }
            }
            
            
        }

        public StaticEntity ReadFile(ref BinaryReader reader, ref Dictionary<Int32, Object> references, Boolean checkReferences = true)
        {
            // default object reference id when references are not checked

            Int32 refs = -1;

            // get the objectReferenceID

            if (checkReferences)
            {
                // The reference id comes before the type name, matching the order WriteFile uses
                // when checkReferences is true.
                refs = reader.ReadInt32();
            }

            // check to see if it's been read already
            // if so, return it as it was read


            if (references.ContainsKey(refs) && checkReferences)
            {
                // An id already seen returns the shared instance. This instance is left unfilled.
                return (StaticEntity)references[refs];
            }

            // otherwise add it to the dictionary

            if (checkReferences)
            {
                // The entity is registered before its contents are read, so a later reference to
                // the same id in this stream resolves to this instance.
                references.Add(refs, this);
            }

            // skip the type name
            reader.ReadString();

            // read the version (for parsing purposes)
            String v = reader.ReadString();

            if (v == "1.0.0.0")
            {
                ReadData_V1_0_0_0(ref reader, ref references, checkReferences);
            }
            else
            {
                ReadData_V1_1_0_0(ref reader, ref references, checkReferences);
            }
            return this;
        }

        /// <summary>
        /// Unpauses the property changed event and clears the change queue.
        /// </summary>
        public void UnpauseAndClearPropertyChanged()
        {
            // Pending names are discarded without being raised, unlike setting
            // PausePropertyChanged to false.
            this.pauseNotify = false;
            properties.Clear();
        }

        /// <summary>
        /// Writes a StaticEntity object to the writer.
        /// </summary>
        /// <param name="writer">Writer that preferably already has the Header written.</param>
        /// <param name="references"></param>
        /// <param name="checkReferences"></param>
        /// <seealso cref="Read"/>
        public void WriteFile(ref RenledexWriter writer, ref Dictionary<Object, Int32> references, Boolean checkReferences = true)
        {
            // Assumes (RenledexFile) header already written

            // see if the references dictionary contains the object
            if (references.ContainsKey(this) && checkReferences)
            {
                // write the reference object # id
                writer.Write(references[this]);
                // return (no need to do anything else)
                return;
            }

            if (checkReferences)
            {
                // use the count of objects as the "object reference" # for the file
                Int32 i = references.Count;
                // Add(object, #)
                references.Add(this, i);
                // write the object reference # to the binary writer
                writer.Write(i);
            }


            //writes the type for easy init on read
            Type t = typeof(StaticEntity);
            // The name is always that of StaticEntity, even for a derived type. ReadFile reads it
            // and discards it.
            writer.Write(t.FullName);

            //writes the assembly version
            writer.Write(t.Assembly.GetName().Version.ToString());

            // write the (drawing entity) unique ID
            writer.Write(this.id);

            // write the label
            writer.Write(this.label);

            // write the selection attribute
            writer.Write(this.selected);

        }
        
        //=============================================================================
        // FIELDS
        //=============================================================================
        public Boolean pauseNotify = false;
        internal Dictionary<String, IEnumerable<String>> m_DependentAttributes;

        //=============================================================================
        // PRIVATE FIELDS
        //=============================================================================
        [NonSerialized]
        private PropertyChangedEventHandler sv;
        private string id = string.Empty;
        private string label = String.Empty;
        private Queue<String> properties = new Queue<string>();


        private Boolean selected = false;

        //=============================================================================
        // PROPERTIES
        //=============================================================================
        public string ID
        {
            get { return id; }
            set { SetField(ref id, value); }
        }
        public string Label
        {
            get { return label; }
            set { SetField(ref label, value); }
        }
        public Boolean PausePropertyChanged
        {
            get { return pauseNotify; }
            set
            {
                // Setting false replays the queued names in order. Each replayed name also
                // notifies its dependents.
                pauseNotify = value;
                if (!pauseNotify)
                    while (properties.Count > 0)
                        NotifyPropertyChanged(properties.Dequeue());
            }
        }
        public Boolean Selected
        {
            get { return selected; }
            set { SetField(ref selected, value); }
        }

        //=============================================================================
        // EVENTS
        //=============================================================================
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.sv;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    // The compare-exchange loop retries until no other thread changed the handler
                    // between the read and the swap, so concurrent subscriptions are not lost.
                    handler = System.Threading.Interlocked.CompareExchange(ref sv, (PropertyChangedEventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.sv;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Removal uses the same retry loop as adding a handler.
                    handler = System.Threading.Interlocked.CompareExchange(ref sv, (PropertyChangedEventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while (handler != comparand);
            }
        }

        //=============================================================================
        // PRIVATE METHODS
        //=============================================================================

        /// <summary>
        /// Establishes the links.
        /// </summary>
        /// <param name="prop">The property.</param>
        /// <param name="visited">The visited.</param>
        private void EstablishLinks(INotifyPropertyChanged prop, Dictionary<INotifyPropertyChanged, INotifyPropertyChanged> visited)
        {
            PropertyInfo[] props = prop.GetType().GetProperties();

            for (Int32 i = 0; i < props.Length; i++)
            {
                PropertyInfo pInfo = props[i];
                // Only readable and writable properties without indexers are visited, because each
                // value is written back.
                if (!pInfo.CanRead || !pInfo.CanWrite || pInfo.GetIndexParameters().Count() > 0)
                    continue;

                Object o = pInfo.GetValue(prop);
                if (o == null)
                    continue;
                Type oType = o.GetType();
                if (oType.IsGenericType)
                {
                    // Among generic types only ObservableCollection<T> is handled. Any other
                    // generic value is skipped entirely, even if it implements
                    // INotifyPropertyChanged.
                    if (oType.GetGenericTypeDefinition() != typeof(System.Collections.ObjectModel.ObservableCollection<>) ||
                        visited.ContainsKey(o as INotifyPropertyChanged))
                        continue;
                    // The visited set uses reference equality, so distinct but equal objects are
                    // each processed and cycles end.
                    visited.Add(o as INotifyPropertyChanged, o as INotifyPropertyChanged);
                    IEnumerable e = o as IEnumerable;
                    MethodInfo rem = oType.GetMethod("RemoveAt");
                    MethodInfo add = oType.GetMethod("Add");
                    MethodInfo clr = oType.GetMethod("Clear");
                    // Setting null and then the same value makes the setter see two real changes,
                    // so SetField re-attaches its handlers and raises notices.
                    pInfo.SetValue(prop, null);
                    pInfo.SetValue(prop, o);
                    List<Object> objs = new List<Object>();

                    foreach (Object item in e)
                        objs.Add(item);
                    // The items are copied and the collection is cleared. Each item is then linked
                    // before it is re-added, so the collection raises an Add for every item in its
                    // original order.
                    clr.Invoke(o, null);

                    foreach (Object item in objs)
                    {
                        if (item is INotifyPropertyChanged)
                            EstablishLinks(item as INotifyPropertyChanged, visited);
                        add.Invoke(o, new Object[] { item });
                    }
                }
                else if (o is INotifyPropertyChanged)
                {
                    if (!visited.ContainsKey(o as INotifyPropertyChanged))
                    {
                        visited.Add(o as INotifyPropertyChanged, o as INotifyPropertyChanged);
                        EstablishLinks(o as INotifyPropertyChanged, visited);
                    }
                    // This reset runs even when the value was already visited, so every owner
                    // re-attaches its handlers to a shared child.
                    pInfo.SetValue(prop, null);
                    pInfo.SetValue(prop, o);
                }
            }
            
        }

        private void ReadData_V1_0_0_0(ref BinaryReader reader, ref Dictionary<Int32, Object> references, Boolean checkReferences = true)
        {
            this.id = reader.ReadString();
            this.label = reader.ReadString();
            this.selected = reader.ReadBoolean();

            Int32 properRef = -1;

            // check to see if it's been read already
            // if so, return it as it was read

            if (checkReferences)
            {
                properRef = reader.ReadInt32();
            }
            if (references.ContainsKey(properRef) && checkReferences)
            {
                this.m_DependentAttributes = (Dictionary<String, IEnumerable<String>>)references[properRef];
                return;
            }
            else
            {
                m_DependentAttributes = new Dictionary<string, IEnumerable<string>>();
                // otherwise add it to the dictionary
                if (checkReferences)
                {
                    references.Add(properRef, m_DependentAttributes);
                }
            }

            // The map is written as a count of keys, then each key with a count of names followed
            // by the names.
            Int32 c = reader.ReadInt32();

            for (Int32 j = 0; j < c; j++)
            {
                String s = reader.ReadString();
                List<String> lst = new List<string>();
                Int32 i = reader.ReadInt32();

                for (Int32 h = 0; h < i; h++)
                {
                    lst.Add(reader.ReadString());
                }
                m_DependentAttributes.Add(s, lst);
            }
        }

        private void ReadData_V1_1_0_0(ref BinaryReader reader, ref Dictionary<Int32, Object> references, Boolean checkReferences = true)
        {
            this.id = reader.ReadString();
            this.label = reader.ReadString();
            this.selected = reader.ReadBoolean();
        }

        private void SetupDependentAttributes()
        {
            // The queue is created here only if missing, so any names still pending are kept.
            if (this.properties == null)
                this.properties = new Queue<String>();
            m_DependentAttributes = new Dictionary<String, IEnumerable<String>>();
            PropertyInfo[] props = GetType().GetProperties();
            for (Int32 k = 0; k < props.Length; k++) //initial iteration is over all properties of the current notifying object
            {
                PropertyInfo pInfo = props[k];
                String pName = pInfo.Name;
                //each property may have n attributes, the attributes of interest here are the custom attributes that indicate
                //which other attributes also need to be notified when the current one changes (e.g., calculated values)
                //these custom attributes are in the form of [DependsOnAttribute("property1", "property2")] declarations
                //above the attribute of interest. These declarations refer to other properties (can be 0-->n) that the current
                //attribute being iterated over is dependent upon. This is determined by the programmer manually.
                DependsOnAttribute[] attr = (DependsOnAttribute[])pInfo.GetCustomAttributes(typeof(DependsOnAttribute), true);
                // The map is inverted from the attribute form. The key is the property that is
                // depended on, and the values are the properties to re-notify.
                // [DependsOn("A","B")] on C gives A to [C] and B to [C].
                for (Int32 i = 0; i < attr.Length; i++) //now a 2nd list is generated for each custom "property dependency" attributes
                {
                    String[] dependentProperties = attr[i].DependsOnPropertyNames;

                    for (Int32 j = 0; j < dependentProperties.Length; j++)
                    {
                        String curDependentProperty = dependentProperties[j];
                        if (!m_DependentAttributes.ContainsKey(curDependentProperty))
                            m_DependentAttributes[curDependentProperty] = new List<String>();
                        (m_DependentAttributes[curDependentProperty] as List<String>).Add(pName);
                    }
                }
            }
        }

        protected Boolean SetField<T>(ref T field, T value, Action<Object, PropertyChangedEventArgs> propEvent, [CallerMemberName] string propertyName = null)
        {
            // Values equal by the default comparer change nothing and raise nothing. The method
            // returns whether the field changed.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                Action<Object, PropertyChangedEventArgs> handler = propEvent;
                if (handler != null)
                {
                    // The handler is moved from the old value to the new one, so only the current
                    // value reports to propEvent.
                    INotifyPropertyChanged prevValT = field as INotifyPropertyChanged;
                    if (prevValT != null)
                    {
                        if (field != null)
                            (field as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(propEvent.Invoke);
                    }
                    if (value is INotifyPropertyChanged)
                    {
                        if (value != null)
                            (value as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(propEvent.Invoke);
                    }
                }
                field = value;
                // The notice is raised after the field is assigned, so handlers read the new
                // value.
                NotifyPropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        protected Boolean SetField<T>(ref T field, T value, Action<Object, NotifyCollectionChangedEventArgs> propEvent, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                Action<Object, NotifyCollectionChangedEventArgs> handler = propEvent;
                if (handler != null)
                {
                    INotifyCollectionChanged prevValT = field as INotifyCollectionChanged;
                    if (prevValT != null)
                    {
                        if (field != null)
                            (field as INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(propEvent.Invoke);
                    }
                    if (value is INotifyCollectionChanged)
                    {
                        if (value != null)
                        {
                            (value as INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(propEvent.Invoke);
                            (value as INotifyCollectionChanged).CollectionChanged += new NotifyCollectionChangedEventHandler(propEvent.Invoke);
                        }
                    }
                }
                field = value;
                NotifyPropertyChanged(propertyName);
                return true;
            }
            return false;
        }
        protected Boolean SetField<T>(ref T field, T value, Expression<Func<T>> property)
        {
            return SetField(ref field, value, ((MemberExpression)property.Body).Member.Name);
        }

        protected Boolean SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                NotifyPropertyChanged(propertyName);
                return true;
            }
            return false;
        }
    }




}
