using System;
using System.Collections;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Implements the static object registry and factory for creating and loading registered objects.
    /// </summary>
    public class ClassFactory
    {
        /// <summary>
        /// Registers a type for deserializing objects from a stream.
        /// </summary>
        /// <param name="id">Type's object ID in the stream.</param>
        /// <param name="createCallback">Create object method.</param>
        /// <param name="loadCallback">Load object method.</param>
        public static void RegisterType(string id, CreateObjectCallback createCallback, LoadObjectCallback loadCallback)
        {
            // Registration has no locking, and the Hashtable below is shared by every caller in
            // the process.
            if (id == null) 
            {
                throw new ArgumentNullException("id");
            }

            // Registering an id again replaces the earlier entry without an error. Either callback
            // may be null; the missing one only fails when that operation is requested.
            s_idToClassInfo[id] = new Entry(createCallback, loadCallback);
        }
        
        /// <summary>
        /// Allocates and initializes a new instance of a registered type that has an object ID of id.
        /// </summary>
        /// <param name="id">Type object ID.</param>
        /// <returns></returns>
        public static object CreateObject(string id)
        {
            if (id == null) 
            {
                throw new ArgumentNullException("id");
            }

            // Find the type.
            Entry entry = (Entry)s_idToClassInfo[id];
            // The Hashtable indexer returns null for an unknown id instead of throwing. This check
            // turns a missing registration into ItemNotFoundException.
            if (entry == null) 
            {
                throw new ItemNotFoundException(Resources.Strings.ClassIsNotRegisteredInFactory);
            }
            // A type registered with only a load callback can be loaded but not created; it fails
            // here instead of calling a null delegate.
            if (entry.Create == null)
            {
                throw new NotImplementedException(Resources.Strings.CreateMethodNotImplementedInClass);
            }

            // Call create method.
            return entry.Create();
        }

        /// <summary>
        /// Deserializes and creates a registered type from the deserializer, whose object ID is deserializer id name and number of requested instance is id number.
        /// </summary>
        /// <param name="id">Requested object ID.</param>
        /// <param name="deserializer">Deserializer from that object is deserializing.</param>
        
        public static object LoadObject(string id, ICustomDeserializer deserializer)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            // Find the type
            Entry entry = (Entry)s_idToClassInfo[id];
            if (entry == null) 
            {
                throw new ItemNotFoundException(Resources.Strings.ClassIsNotRegisteredInFactory);
            }
            // A registration without a load callback can still be created through CreateObject,
            // but it cannot be loaded.
            if (entry.Load == null) 
            {
                throw new NotImplementedException(Resources.Strings.LoadMethodNotImplementedInClass);
            }

            // Call load method.
            return entry.Load(deserializer);
        }

        // Entry info class with create and load method references.
        private class Entry
        {
            /// <summary>
            /// Both callbacks are fixed when the entry is built. To change one, call RegisterType
            /// again with the same id.
            /// </summary>
            public readonly CreateObjectCallback Create;
            public readonly LoadObjectCallback   Load;

            public Entry(CreateObjectCallback createCallback, LoadObjectCallback loadCallback)
            {
                this.Create = createCallback;
                this.Load   = loadCallback;
            }
        }

        // List with registered types.
        private static readonly Hashtable s_idToClassInfo = new Hashtable();
    }
}
