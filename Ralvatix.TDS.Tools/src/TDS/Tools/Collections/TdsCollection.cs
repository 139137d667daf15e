using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Threading;

namespace Ralvatix.TDS.Tools.Collections
{
    /// <summary>
    /// Collection that can be changed while enumerated: while any enumerator is open, inserts, appends
    /// and removals are queued and applied after the last one is disposed.
    /// </summary>
    public class TdsCollection<T> : Collection<T>
    {
        #region TdsEnumerator
        /// <summary>
        /// The enumerator type for the TdsCollection.
        /// </summary>
        /// <typeparam name="ItemType">The type enumerated.</typeparam>
        public struct TdsEnumerator<ItemType> : IEnumerator<ItemType>
        {
            /// <summary>
            /// Reads the live list by index, so items queued during enumeration are not seen until
            /// they are applied.
            /// </summary>
            private int index;
            private ItemType current;
            private TdsCollection<ItemType> collection;

            /// <summary>
            /// Used internally to keep track of when to delay 
            /// processing of changes.
            /// </summary>
            /// <param name="collection">The collection on which we are iterating.</param>
            internal TdsEnumerator(TdsCollection<ItemType> collection)
            {
                this.collection = collection;
                index = 0;
                current = default(ItemType);
            }

            #region IEnumerator<ItemType> Members

            /// <summary>
            /// Gets the item at the current location of the iterator.
            /// </summary>
            public ItemType Current
            {
                get { return current; }
            }

            #endregion

            #region IDisposable Members
            /// <summary>
            /// Used to tell the collection when we are finished iterating.
            /// </summary>
            public void Dispose()
            {
                // Must be called exactly once per enumerator; foreach does so, but a manual
                // MoveNext loop without Dispose leaves changes queued forever.
                collection.enumerator_Disposed();
            }

            #endregion

            #region IEnumerator Members
            /// <summary>
            /// Move to the next item.
            /// </summary>
            /// <returns>True if the next item can be reached, false 
            /// otherwise.</returns>
            public bool MoveNext()
            {
                if (index < collection.Count)
                {
                    current = collection.Items[index];
                    index++;
                    return true;
                }
                else
                {
                    // Past the end; further MoveNext calls keep returning false until Reset.
                    index = collection.Count + 1;
                    current = default(ItemType);
                    return false;
                }
            }

            /// <summary>
            /// Resets the enumerator to its default state.
            /// </summary>
            public void Reset()
            {
                index = 0;
                current = default(ItemType);
            }

            //object get used by the Current() method.
            object IEnumerator.Current
            {
                get { return current; }
            }
            #endregion
        }
        #endregion //TdsEnumerator

        #region Fields
        private Collection<T> _pendingAddItems = new Collection<T>();
        private Dictionary<int, T> _pendingInsertItems = new Dictionary<int, T>();
        private Collection<T> _pendingRemoveItems = new Collection<T>();
        /// <summary>
        /// Keyed by the old item.
        /// </summary>
        private Dictionary<T, T> _pendingSetItems = new Dictionary<T, T>();

        private int _enumerator_counter;
        private bool _isDoingPendingChanges;
        private readonly object _pendingChangesLock = new object();
        #endregion //Fields
        #region Modifiers
        /// <summary>
        /// Changes the given item at the given index.
        /// </summary>
        /// <param name="index">The index (in the non-iterating list) of the item.</param>
        /// <param name="item">The new value of the item.</param>
        protected override void SetItem(int index, T item)
        {
            // Spin-wait on a plain bool flag; the check and the set are made under one lock,
            // so only one thread passes at a time.
            lock (_pendingChangesLock)
            {
                while (_isDoingPendingChanges)
                {
                    Thread.Sleep(1);
                }
                _isDoingPendingChanges = true;
            }
            try
            {
                // Cannot do a SetItem on a non-existing item.
                if (index >= Count)
                {
                    return;
                }

                // A SetItem moves no item and the enumerator reads by index, so it is done now.
                base.SetItem(index, item);
            }
            finally
            {
                _isDoingPendingChanges = false;
            }


        }

        /// <summary>
        /// Insert an item into the collection at the given index.
        /// </summary>
        /// <param name="index">The index at which to add.</param>
        /// <param name="item">The item to add.</param>
        protected override void InsertItem(int index, T item)
        {
            lock (_pendingChangesLock)
            {
                while (_isDoingPendingChanges)
                {
                    Thread.Sleep(1);
                }
                _isDoingPendingChanges = true;
            }
            try
            {
                // If the index is at the end of the list it is really an add.
                if (index == Count)
                {
                    _pendingAddItems.Add(item);

                    if (_enumerator_counter == 0)
                    {
                        AddPendingItems();

                    }
                }
                else if (index < Count)
                {
                    // Keyed by final index: pending inserts at or after this index move up by one;
                    // an index past Count is silently ignored.
                    ShiftPendingInserts(index);
                    _pendingInsertItems.Add(index, item);
                    if (_enumerator_counter == 0)
                    {
                        InsertPendingItems();
                    }
                }
            }
            finally
            {
                _isDoingPendingChanges = false;
            }


        }

        /// <summary>
        /// Remove an item from the collection.
        /// </summary>
        /// <param name="index">The index at which to remove.</param>
        protected override void RemoveItem(int index)
        {
            lock (_pendingChangesLock)
            {
                while (_isDoingPendingChanges)
                {
                    Thread.Sleep(1);
                }
                _isDoingPendingChanges = true;
            }
            try
            {
                // Can't remove what ain't there.
                if (index >= Count)
                {
                    return;
                }

                // Do these changes now if possible.
                if (_enumerator_counter == 0)
                {
                    base.RemoveItem(index);
                }
                else
                {
                    // Save the changes to the collection for later.
                    _pendingRemoveItems.Add(this[index]);
                }
            }
            finally
            {
                _isDoingPendingChanges = false;
            }


        }
        #endregion

        #region Iterator Interfaces
        /// <summary>
        /// Gets an enumerator for the collection.
        /// </summary>
        /// <returns>An enumerator for the collection.</returns>
        public new IEnumerator<T> GetEnumerator()
        {
            while (_isDoingPendingChanges)
            {
                Thread.Sleep(1);
            }
            TdsEnumerator<T> enumerator = new TdsEnumerator<T>(this);
            // Counted here, not on the first MoveNext, so an enumerator obtained but never
            // disposed blocks all queued changes.
            System.Threading.Interlocked.Increment(ref _enumerator_counter);
            return enumerator;
        }
        #endregion
        #region Private Helpers
        /// <summary>
        /// Used by the enumerator to alert that it is finished iterating.
        /// </summary>
        private void enumerator_Disposed()
        {
            if (System.Threading.Interlocked.Decrement(ref _enumerator_counter) == 0)
            {
                DoPendingChanges();
            }

        }

        /// <summary>
        /// Inserts run in ascending index order; the indexes already account for earlier pending
        /// inserts, so the final order follows the order of the calls.
        /// </summary>
        private void InsertPendingItems()
        {
            List<int> indexes = new List<int>(_pendingInsertItems.Keys);
            indexes.Sort();
            foreach (int index in indexes)
            {
                base.InsertItem(index, _pendingInsertItems[index]);
            }
            _pendingInsertItems.Clear();


        }

        private void ShiftPendingInserts(int index)
        {
            Dictionary<int, T> shifted = new Dictionary<int, T>();
            foreach (KeyValuePair<int, T> pending in _pendingInsertItems)
            {
                shifted.Add(pending.Key >= index ? pending.Key + 1 : pending.Key, pending.Value);
            }
            _pendingInsertItems = shifted;
        }

        private void AddPendingItems()
        {
            foreach (T item in _pendingAddItems)
            {
                base.InsertItem(Count, item);
            }
            _pendingAddItems.Clear();


        }

        private void SetPendingItems()
        {
            foreach (KeyValuePair<T, T> item in _pendingSetItems)
            {
                if (base.Contains(item.Key))
                {
                    base.SetItem(base.IndexOf(item.Key), item.Value);
                }
            }
            _pendingSetItems.Clear();

        }

        private void RemovePendingItems()
        {
            foreach (T item in _pendingRemoveItems)
            {
                if (base.Contains(item))
                {
                    base.RemoveItem(base.IndexOf(item));
                }
            }
            _pendingRemoveItems.Clear();

        }

        /// <summary>
        /// Order: inserts, appends, sets, then removes; removes act by value and therefore see
        /// items added in the same batch.
        /// </summary>
        private void DoPendingChanges()
        {
            if (_enumerator_counter > 0)
            {
                return;
            }
            lock (_pendingChangesLock)
            {
                while (_isDoingPendingChanges)
                {
                    Thread.Sleep(1);
                }
                _isDoingPendingChanges = true;
            }
            try
            {
                if (_pendingInsertItems.Count > 0)
                {
                    InsertPendingItems();
                }

                if (_pendingAddItems.Count > 0)
                {
                    AddPendingItems();
                }

                if (_pendingSetItems.Count > 0)
                {
                    SetPendingItems();
                }

                if (_pendingRemoveItems.Count > 0)
                {
                    RemovePendingItems();
                }
            }
            finally
            {
                _isDoingPendingChanges = false;
            }
        }
        #endregion //Private Helpers
    }
}
