/*
 * Redirects type names found in serialized data to replacement types when deserializing.
 * AddTypeBinding registers each mapping, which BindToType then consults. ReadWithBinaryFormatter
 * in CustomSerializerHelper uses the shared Instance. TypesMapForCustomSerializer exposes the same
 * registrations as the new type's full name and assembly name, keyed by the old type name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralvatix.Tools.CustomSerialize
{
    public class Binder : SerializationBinder
    {
        public static readonly Binder Instance = new Binder();

        public Dictionary<string, StringPair> TypesMapForCustomSerializer
        {
            get { return m_typesMap; }
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            BindingEntry entry;

            // A match needs both the exact type name and an assembly name that starts with the
            // registered prefix. Otherwise null is returned, and the formatter falls back to its
            // default type resolution.
            if (m_bindings.TryGetValue(typeName, out entry) && assemblyName.StartsWith(entry.AssemblyNamePart))
            {
                return entry.NewType;
            }
            return null;
        }

        public void AddTypeBinding(string assemblyName, string typeName, Type type)
        {
            if (assemblyName == null) throw new ArgumentNullException("assemblyName");

            if (typeName == null) throw new ArgumentNullException("typeName");
            // Dictionary.Add throws ArgumentException when the type name is already registered, so
            // each old type name can be bound only once.
            m_bindings.Add(typeName, new BindingEntry(assemblyName, type));
            m_typesMap.Add(typeName, new StringPair(type.FullName, type.Assembly.FullName));
        }

        private struct BindingEntry
        {
            internal readonly string AssemblyNamePart;
            internal readonly Type NewType;

            public BindingEntry(string assemblyNamePart, Type type)
            {
                AssemblyNamePart = assemblyNamePart;
                NewType = type;
            }
        }

        private readonly Dictionary<string, BindingEntry> m_bindings = new Dictionary<string, BindingEntry>();
        private readonly Dictionary<string, StringPair> m_typesMap = new Dictionary<string, StringPair>();
    }
}
