/*
 * Extends BinaryWriter with list, array and object overloads for a reference-aware binary file
 * format. Lists and arrays are written as an int count followed by their elements, and only
 * double, int and float element types are accepted. Objects are written as a presence flag
 * followed by the object's own WriteFile, which receives this writer and the shared reference
 * dictionary. Null byte arrays, char arrays and strings are written as empty values, so a reader
 * sees empty data rather than null.
 */
using System.Collections.Generic;
using System.IO;
using Renledex.Core;
using Renledex.Core.Interfaces;

namespace Renledex.Utilities
{
    public class RenledexWriter: BinaryWriter
    {
        public RenledexWriter(Stream fs) : base(fs)
        { }

        /// <summary>
        /// The reference dictionary is only read here, never added to. Callers must register lists
        /// themselves.
        /// </summary>
        public void Write<T>(ref List<T> data, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            // A list already in the dictionary is written as its stored int id, in place of its
            // count and elements.
            if (references.ContainsKey(data))
            {
                Write(references[data]);
                return;
            }

            var count = data.Count;
            Write(count);

            // Elements are unboxed through object to reach the matching BinaryWriter overload. Any
            // other element type throws after the count has been written.
            if (typeof(T) == typeof(double))
            {
                for (int i = 0; i < count; i++) Write((double)(object)data[i]);
                return;
            }

            if (typeof(T) == typeof(int))
            {
                for (int i = 0; i < count; i++) Write((int)(object)data[i]);
                return;
            }

            if (typeof(T) == typeof(float))
            {
                for (int i = 0; i < count; i++) Write((float)(object)data[i]);
                return;
            }

            throw new System.Exception("Invalid type");
        }

        /// <summary>
        /// Unlike the list overload, this never consults the reference dictionary, so an array is
        /// written in full every time.
        /// </summary>
        public void Write<T>(ref T[] data, ref Dictionary<object, int> references, bool checkReferences = true)
        {
            var count = data.Length;
            Write(count);

            if(typeof(T) == typeof(double))
            {
                for (int i = 0; i < count; i++) Write((double)(object)data[i]);
                return;
            }

            if (typeof(T) == typeof(int))
            {
                for (int i = 0; i < count; i++) Write((int)(object)data[i]);
                return;
            }

            if (typeof(T) == typeof(float))
            {
                for (int i = 0; i < count; i++) Write((float)(object)data[i]);
                return;
            }

            throw new System.Exception("Invalid type");
        }

        public void Write<T>(ref T data, ref Dictionary<object, int> references, bool checkReferences = true) where T : IRenledexWrite
        {
            var writer = this;
            // The bool flag tells a reader whether object data follows. Nothing else is written
            // for a null object.
            var write = data != null;
            Write(write);

            if (!write) return;

            data.WriteFile(ref writer, ref references, checkReferences);
        }

        public override void Write(bool value)
        {
            base.Write(value);
        }

        public override void Write(double value)
        {
            base.Write(value);
        }

        public override void Write(int value)
        {
            base.Write(value);
        }

        public override void Write(byte[] buffer)
        {
            if (buffer == null) { base.Write(new byte[] { }); return; }
            base.Write(buffer);
        }

        public override void Write(char[] chars)
        {
            if (chars == null) { base.Write(new char[] { }); return; }
            base.Write(chars);
        }

        public override void Write(string value)
        {
            // BinaryWriter encodes the empty string as a single zero length prefix.
            if (value == null) { base.Write(string.Empty); return; }
            base.Write(value);
        }
}
}
