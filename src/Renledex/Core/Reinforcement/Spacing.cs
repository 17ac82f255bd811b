/*
 * Holds one spacing value, notifies subscribers and calls BarSize.lib.CollectionUpdated when it is
 * set, and reads and writes itself in the same binary format as the collections. Subscriptions go
 * through a lock-free accessor, and the setter funnels through OnPropertyChanged. ReadFile fills
 * the field directly instead.
 */
using Renledex.Core.Interfaces;
using Renledex.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Renledex.Core.Reinforcement
{
    [Serializable]
    public class Spacing : INotifyPropertyChanged, IRenledexRead<Spacing>, IRenledexWrite
    {
        #region Member variables and Properties

        /// <summary>
        /// Marked NonSerialized so that subscribers are left out when the object goes through .NET
        /// serialization.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Reads the current delegate, builds a combined one, and swaps it in only if the field
            // still holds what was read. If another thread changed it meanwhile, CompareExchange
            // returns that newer delegate and the loop retries with it, so no subscription is lost
            // without taking a lock.
            add { PropertyChangedEventHandler handler, compareHandler = this.PropertyChangedHandler;

                do
                {
                    handler = compareHandler;

                    compareHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedHandler, (PropertyChangedEventHandler)System.Delegate.Combine(handler, value), handler);
                }

                while ((object)compareHandler != (object)handler);
            }
            // Same retry loop as add, using Delegate.Remove.
            remove { PropertyChangedEventHandler handler, compareHandler = this.PropertyChangedHandler;

                do
                {
                    handler = compareHandler;

                    compareHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedHandler, (PropertyChangedEventHandler)System.Delegate.Remove(handler, value), handler);
                }

                while ((object)compareHandler != (object)handler);
            }
        }

        /// <summary>
        /// This default of 18 applies to the parameterless constructor, and to Read when the
        /// presence flag is false.
        /// </summary>
        double _spacing = 18;

        /// <summary>
        /// Spacing
        /// </summary>
        public double Space
        {
            get { return _spacing; }
            set
            {
                // An equal value is not stored again, yet the notification below still fires on
                // every set.
                if (value != _spacing)
                    _spacing = value.Max(1);

                OnPropertyChanged("Space");
            }
        }

        protected void OnPropertyChanged(string name)
        {
            // Copied to a local so that an unsubscribe on another thread, between the null test
            // and the call, can't leave a null handler.
            PropertyChangedEventHandler handler = PropertyChangedHandler;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }

            BarSize.lib.CollectionUpdated("");
        }

        #endregion Member variables and Properties

        #region Construction and Destruction

        public Spacing(double space)
        {
            // Goes through the setter, so constructing with a value already raises a Space
            // notification and calls CollectionUpdated.
            Space = space;
        }

        public Spacing()
        {

        }

        #endregion Construction and Destruction

        #region IRenledexRead and IRenledexWrite

        public static Spacing Read(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool exists = reader.ReadBoolean();

            Spacing spacing = new Spacing();

            if (exists)
            {
                spacing = spacing.ReadFile(ref reader, ref references, checkReferences);
            }

            return spacing;
        }

        public Spacing ReadFile(ref BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int byteIndex = -1;

            if (checkReferences)
            {
                byteIndex = reader.ReadInt32();
            }

            if (references.ContainsKey(byteIndex) && checkReferences)
            {
                return (Spacing)references[byteIndex];
            }
            else
            {
                if (checkReferences)
                {
                    references.Add(byteIndex, this);
                }

                string type = reader.ReadString();

                string className = reader.ReadString();

                // Written straight to the field, bypassing the setter's Max(1) and its
                // notifications, so a loaded value is kept exactly as stored.
                this._spacing = reader.ReadDouble();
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

                Type type = typeof(Spacing);

                writer.Write(type.FullName);

                writer.Write(type.Assembly.GetName().Version.ToString());

                writer.Write(this._spacing);
            }
        }

        #endregion IRenledexRead and IRenledexWrite
    }
}
