/*
 * Keeps a process-wide registry of storage factories keyed by storage type Guid: RegisterStorage
 * adds or replaces an entry, FindFactory looks one up and GetRegisteredFactories lists them all.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
    public static class StorageManager
    {
        #region public Methods

        public static void RegisterStorage(Guid typeId, IStorageFactory factory)
        {
            Constraints.CheckNotNullOrEmptyGuid(typeId, "typeId");
            Constraints.CheckNotNull(factory, "factory");

            // Indexer assignment replaces an existing factory for the same Guid instead of
            // throwing.
            m_storageFactories[typeId] = factory;
        }

        public static IStorageFactory FindFactory(Guid typeId)
        {
            IStorageFactory factory;
            if (m_storageFactories.TryGetValue(typeId, out factory))
            {
                return factory;
            }
            // An unregistered Guid raises ArgumentException rather than returning null.
            throw new ArgumentException("UnknownStorageTypeId", "typeId");
        }


        public static IEnumerable<IStorageFactory> GetRegisteredFactories()
        {
            // Returns the dictionary's live value view, not a copy, so later registrations appear
            // in it; order is not guaranteed.
            return m_storageFactories.Values;
        }

        #endregion

        #region private Fields

        private static readonly Dictionary<Guid, IStorageFactory> m_storageFactories = new Dictionary<Guid, IStorageFactory>();

        #endregion
    }
}
