using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ExceptionSender.ExceptionCatcher;

namespace Renledex.Utilities
{
    /// <summary>
    /// Binds the types of a project, crash or error report file that the user opens: the program's
    /// own types, and of the framework only those that these files hold. Any other type is refused
    /// with a SerializationException before it is made.
    /// </summary>
    public class ProjectFileBinder : SerializationBinder
    {
        private static readonly Assembly Program = typeof(ProjectFileBinder).Assembly;

        /// <summary>
        /// Assemblies by simple name, whatever version the file names. ObservableCollection is
        /// written under WindowsBase, which forwards it to System.
        /// </summary>
        private static readonly Dictionary<string, Assembly> Assemblies = new Dictionary<string, Assembly>
        {
            { Program.GetName().Name, Program },
            { "ExceptionSender", typeof(ExceptionData).Assembly },
            { "mscorlib", typeof(object).Assembly },
            { "System", typeof(Uri).Assembly },
            { "WindowsBase", typeof(System.Windows.Point).Assembly },
        };

        /// <summary>
        /// The framework types in the files besides primitives and strings: the collections and
        /// the comparers a Dictionary keeps, the holders of RelayCommand's delegates, and the
        /// holder of LoadCombinationCollection.enumType. A field's declared type is bound too, so
        /// interfaces, delegate types, Type and Nullable, which make no object of their own, pass.
        /// </summary>
        private static readonly HashSet<Type> Framework = new HashSet<Type>
        {
            typeof(Enum),
            typeof(Type),
            typeof(Nullable<>),
            typeof(List<>),
            typeof(Queue<>),
            typeof(Dictionary<,>),
            typeof(KeyValuePair<,>),
            typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1"),
            typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.ObjectEqualityComparer`1"),
            typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.EnumEqualityComparer`1"),
            typeof(ObservableCollection<>),
            typeof(ObservableCollection<>).GetNestedType("SimpleMonitor", BindingFlags.NonPublic),
            typeof(object).Assembly.GetType("System.DelegateSerializationHolder"),
            typeof(object).Assembly.GetType("System.DelegateSerializationHolder+DelegateEntry"),
            typeof(object).Assembly.GetType("System.Reflection.MemberInfoSerializationHolder"),
            typeof(object).Assembly.GetType("System.UnitySerializationHolder"),
            typeof(ExceptionData),
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, LoadAssembly, null, false);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("The file holds a type that does not belong in it: " + typeName);
            return type;
        }

        private static Assembly LoadAssembly(AssemblyName name)
        {
            Assembly assembly;
            Assemblies.TryGetValue(name.Name, out assembly);
            return assembly;
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            return type.Assembly == Program || type.IsPrimitive || type == typeof(string) || type.IsInterface
                || typeof(Delegate).IsAssignableFrom(type) || Framework.Contains(type);
        }
    }
}
