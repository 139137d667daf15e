/*
 * A dictionary that defers changes made while it is being enumerated through its own
 * TdsEnumerator. GetEnumerator raises a count of live enumerators. Add, Remove and Clear are
 * serialised by a monitor on _sync; they apply at once when that count is zero and otherwise queue
 * into the pending fields. When the last enumerator is disposed, the count returns to zero and
 * DoPendingChanges applies the queue. Only calls made through a TdsDictionary-typed reference
 * reach these members, because they hide the base methods rather than override them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.ObjectModel;
using System.Collections;

namespace Ralvatix.TDS.Tools.Collections {
    public class TdsDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        Dictionary<TKey, TValue> _pendingAddItems = new Dictionary<TKey, TValue>();
        Collection<TKey> _pendingRemoveItems = new Collection<TKey>();
        int _enumerator_counter = 0;
        bool _isDoingPendingChanges = false;
        bool _pendingClear = false;
        readonly object _sync = new object();

        /// <summary>
        /// Changes are serialised by a monitor on _sync; the busy flag is set while it is held.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            Monitor.Enter(_sync);
            _isDoingPendingChanges = true;
            try
            {
                // A key already waiting in the queue makes this Add throw before anything is
                // applied.
                _pendingAddItems.Add(key, value);
                if (_enumerator_counter == 0)
                    AddPendingItems();
            }
            finally
            {
                _isDoingPendingChanges = false;
                Monitor.Exit(_sync);
            }
        }

        private void AddPendingItems()
        {
            try
            {
                // base.Add throws for a key the dictionary already holds. The finally block still
                // empties the queue, so any adds after that key are dropped.
                foreach (KeyValuePair<TKey, TValue> item in _pendingAddItems)
                    base.Add(item.Key, item.Value);
            }
            finally
            {
                _pendingAddItems.Clear();
            }
        }

        public bool Remove(TKey key)
        {
            Monitor.Enter(_sync);

            _isDoingPendingChanges = true;
            try
            {
                // Dropping the queued add first means that an Add followed by a Remove of the same
                // key during enumeration leaves nothing behind.
                _pendingAddItems.Remove(key);
                _pendingRemoveItems.Add(key);
                if (_enumerator_counter == 0)
                    RemovePendingItems();
                // The result is true on every path, whether or not the key was present.
                return true;
            }
            finally
            {
                _isDoingPendingChanges = false;
                Monitor.Exit(_sync);
            }
        }

        private void RemovePendingItems()
        {
            // base.Remove on an absent key just returns false, so queued keys that were never
            // stored do no harm.
            foreach (TKey item in _pendingRemoveItems)
                base.Remove(item);

            _pendingRemoveItems.Clear();
        }

        public void Clear()
        {
            Monitor.Enter(_sync);
            _isDoingPendingChanges = true;
            try
            {
                _pendingAddItems.Clear();
                _pendingClear = true;
                if (_enumerator_counter == 0)
                    PendingClear();
            }
            finally
            {
                _isDoingPendingChanges = false;
                Monitor.Exit(_sync);
            }
        }

        private void PendingClear()
        {
            // The flag is reset even when no clear ran, so later calls do nothing until Clear sets
            // it again.
            if (_pendingClear)
                base.Clear();

            _pendingClear = false;
        }

        /// <summary>
        /// Queued changes are applied in the order clear, removes, adds; a queued Clear or Remove
        /// drops the adds queued before it.
        /// </summary>
        private void DoPendingChanges()
        {
            // Applying nothing while any enumerator is live keeps the underlying dictionary
            // unchanged underneath it.
            if (_enumerator_counter > 0)
                return;

            Monitor.Enter(_sync);

            _isDoingPendingChanges = true;
            try
            {
                PendingClear();
                if (_pendingRemoveItems.Count > 0)
                    RemovePendingItems();
                if (_pendingAddItems.Count > 0)
                    AddPendingItems();
            }
            finally
            {
                _isDoingPendingChanges = false;
                Monitor.Exit(_sync);
            }
        }

        /// <summary>
        /// Each call must be paired with one Dispose of the returned enumerator, or the count never
        /// returns to zero and queued changes are never applied; foreach does this pairing
        /// automatically.
        /// </summary>
        public new TdsEnumerator GetEnumerator()
        {
            TdsEnumerator enumerator = new TdsEnumerator(this);
            Interlocked.Increment(ref _enumerator_counter);
            return enumerator;
        }

        /// <summary>
        /// Worked case: with one enumerator open, Add(a,1) and Remove(b) are both queued. Disposing
        /// the enumerator drops the count to 0, so b is removed and then a is added.
        /// </summary>
        private void EnumeratorDisposed()
        {
            if (Interlocked.Decrement(ref _enumerator_counter) == 0)
                DoPendingChanges();
        }

        public struct TdsEnumerator
            : IEnumerator<KeyValuePair<TKey, TValue>>, IDictionaryEnumerator
        {
            TdsDictionary<TKey, TValue> _dictionary;
            Dictionary<TKey, TValue>.Enumerator _enumerator;

            internal TdsEnumerator(TdsDictionary<TKey, TValue> dictionary)
            {
                _dictionary = dictionary;
                // The cast reaches the base GetEnumerator; calling the hiding one would raise the
                // live-enumerator count a second time.
                _enumerator = ((Dictionary<TKey, TValue>)_dictionary).GetEnumerator();
            }

            #region IEnumerator<KeyValuePair<TKey, TValue>> Members

            KeyValuePair<TKey, TValue> IEnumerator<KeyValuePair<TKey, TValue>>.Current
            {
                get { return _enumerator.Current; }
            }

            #endregion
            #region IDisposable Members

            public void Dispose()
            {
                _enumerator.Dispose();
                // Releases the inner enumerator and also lowers the count, which may trigger the
                // deferred changes.
                _dictionary.EnumeratorDisposed();
            }

            #endregion
            #region IEnumerator Members

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                // Reset takes a fresh base enumerator without touching the count, so one Dispose
                // still balances the original GetEnumerator.
                _enumerator = ((Dictionary<TKey, TValue>)_dictionary).GetEnumerator();
            }

            #endregion
            #region IEnumerator<KeyValuePair<TKey,TValue>> Members

            public KeyValuePair<TKey, TValue> Current
            {
                get { return _enumerator.Current; }
            }

            #endregion
            #region IDictionaryEnumerator Members

            public object Key
            {
                get { return ((IDictionaryEnumerator)_enumerator).Key; }
            }

            public object Value
            {
                get { return ((IDictionaryEnumerator)_enumerator).Value; }
            }

            public DictionaryEntry Entry
            {
                get { return ((IDictionaryEnumerator)_enumerator).Entry; }
            }

            #endregion
            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return ((IEnumerator)_enumerator).Current; }
            }

            #endregion
        }
    }
}
