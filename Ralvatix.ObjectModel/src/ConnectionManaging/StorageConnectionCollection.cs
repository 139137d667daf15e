/*
 * Keeps the owned, single-thread-synchronized list of storage connections for a connection manager
 * and reports whether the list or any connection in it has unsaved changes.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
    [Serializable]
    public sealed class StorageConnectionCollection :
        Ralvatix.Tools.Collections.OwnedCollection<StorageConnection, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer, IConnectionManager>,
        IStorageConnectionCollection
    {
        private bool _isDirty = false;

        public StorageConnectionCollection(IConnectionManager owner, IList<StorageConnection> items) : base(owner, items) { }

        public StorageConnectionCollection(IConnectionManager owner, IList<StorageConnection> items, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer synchronizerType)
            : base(owner, items, synchronizerType) { }


        public bool IsDirty 
        {
            get
            {
                // Dirty when the collection's own flag is set or any item is dirty, e.g. flag
                // false with one of three items edited gives true; setting false clears only the
                // flag, not the items.
                if (!_isDirty)
                    return Array.Exists(ToArray(), delegate(StorageConnection item) { return item.IsDirty; });
                else
                    return true;
            }
            set
            {
                _isDirty = value;
            }
        }
    }
}
