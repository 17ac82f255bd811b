/*
 * Declares an attribute that names the properties a property depends on, and BindableDouble, a
 * single double whose setter goes through the base SetField. BindableDouble writes a reference id
 * when checkReferences is set, then the type's full name, its assembly version, the base fields
 * and the value. The reader consumes these fields in the same order and discards the two strings.
 * A shared references dictionary maps objects to ids on write and ids to objects on read, so an
 * object met twice is written once and read back as one instance.
 */
using Renledex.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Renledex.Core;
using Renledex.Core.Entity;

namespace Renledex.Utilities
{
    /// <summary>
    /// AllowMultiple lets one property carry several of these attributes, each with its own name
    /// list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public sealed class DependsOnAttribute : Attribute
    {
        public readonly string[] dependsOnPropertyNames;

        public DependsOnAttribute(params string[] dependsOnPropertyNames)
        {
            this.dependsOnPropertyNames = dependsOnPropertyNames;
        }

        public string[] DependsOnPropertyNames
        {
            get { return dependsOnPropertyNames; }
        }

        public int NamedInt { get; set; }
    }



    [Serializable]
    public class BindableDouble : StaticEntity, IRenledexRead<BindableDouble>, IRenledexWrite
    {
        private double _value;

        public BindableDouble(double v)
        {
            _value = v;
        }
        public BindableDouble() { }

        public double Value
        {
            get { return _value; }
            set
            {
                SetField(ref _value, value);
            }
        }

        public static new BindableDouble Read(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            bool hasValue = reader.ReadBoolean();
            BindableDouble v = new BindableDouble();

            // If the leading flag is false, the result is a new BindableDouble holding 0, not
            // null.
            if (hasValue)
                v = v.ReadFile(ref reader, ref references, checkReferences);

            return v;
        }


        public new BindableDouble ReadFile(ref System.IO.BinaryReader reader, ref Dictionary<int, object> references, bool checkReferences = true)
        {
            int refe = -1;
            if (checkReferences)
                refe = reader.ReadInt32();

            // A known id returns the earlier object and reads nothing more. This matches the
            // writer, which emits only the id for a repeated object.
            if (references.ContainsKey(refe) & checkReferences)
                return (BindableDouble)references[refe];

            // This object is registered before its fields are read, so any later occurrence of the
            // same id resolves to it.
            if (checkReferences)
                references.Add(refe, this);


            reader.ReadString();//Type name

            reader.ReadString();//Assembly version

            base.ReadFile(ref reader, ref references, false);

            Value = reader.ReadDouble();

            return this;
        }

        public new void WriteFile(ref RenledexWriter writer, ref System.Collections.Generic.Dictionary<Object, int> references, bool checkReferences = true)
        {

            if (references.ContainsKey(this) && checkReferences)
            {
                writer.Write(references[this]);
                return;
            }

            Type type = typeof(BindableDouble);
            // The id is written only when checkReferences is true, so reader and writer must be
            // called with matching flags.
            if (checkReferences)
            {
                // Each id is the dictionary's size before adding, so objects get 0, 1, 2… in the
                // order they are written.
                var referenceNumber = references.Count;
                references.Add(this, referenceNumber);
                writer.Write(referenceNumber);

            }

            writer.Write(type.FullName);

            writer.Write(type.Assembly.GetName().Version.ToString());  //Write Assembly version. Number per release



            base.WriteFile(ref writer, ref references, false);


            //Variable code

            writer.Write(_value);



        }


    }



}
