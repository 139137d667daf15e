/*
 * Keeps process-wide maps from string ids to factory delegates and from types to ids, and builds
 * objects from an id for a custom deserializer. Register fills both maps. Create first runs the id
 * through Binder.Instance.TypesMapForCustomSerializer, so an entry there redirects to the id in
 * its First field, and then calls the registered delegate. An id has to be registered before
 * Create is called with it.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.CustomSerialize
{
    public class ObjectFactory
    {
        public static T Create<T>(string id, ICustomDeserializer deserializer)
        {
            // The cast throws InvalidCastException when the built object is not a T.
            return (T) Create(id, deserializer);
        }

        public static object Create(string id, ICustomDeserializer deserializer)
        {
            StringPair temp;
            if (Binder.Instance.TypesMapForCustomSerializer.TryGetValue(id, out temp))
            {
                id = temp.First;
            }

            try
            {
                // A missing id makes the indexer throw KeyNotFoundException; that, and any
                // exception from the delegate itself, is rethrown with the ComponentNotFound
                // message. A delegate registered as null yields null.
                CreateDelegate createDelegate = IdToDelegate[id];
                return createDelegate != null ? createDelegate(deserializer) : null;
            }
            catch (Exception ex)
            {
                throw new Exception(Strings.ComponentNotFound, new Exception(string.Format("ObjectFactory.Create: id \"{0}\" not found", id), ex));
            }
        }

        public static void Register(Type type, CreateDelegate createDelegate)
        {
            Register(type.FullName, type, createDelegate);
        }

        public static void Register(string id, Type type, CreateDelegate createDelegate)
        {
            // Both Adds throw ArgumentException on a duplicate key, and the type map is written
            // first.
            TypeToId.Add(type, id);
            IdToDelegate.Add(id, createDelegate);
        }

        public static string GetIdFromType(Type type)
        {
            string id;
            if (!TypeToId.TryGetValue(type, out id))
            {
                return null;
            }

            return id;
        }

        private static readonly Dictionary<Type, string> TypeToId = new Dictionary<Type, string>();
        private static readonly Dictionary<string, CreateDelegate> IdToDelegate = new Dictionary<string, CreateDelegate>();

        public delegate object CreateDelegate(ICustomDeserializer deserializer);
    }
}
