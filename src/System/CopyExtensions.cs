/*
 * Deep-copies an object by serializing its whole graph with BinaryFormatter into a memory stream
 * and reading it back. Every type in the graph must be serializable.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace System
{
    public static class CopyExtensions
    {
        public static T DeepClone<T>(this T a)
        {
            Type type = typeof(T);
            
            MethodInfo info = type.GetMethod("Read");
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, a);
                // Rewinds so that deserializing starts at the first written byte.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
