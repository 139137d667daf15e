using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Represents a strongly typed collection of Trend objects.
    /// </summary>
    public sealed class TrendCollection : OwnedCollection<Trend, SingleThreadSynchronizer, SettingsGroup>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrendCollection" /> class with the given items.
        /// </summary>
        /// <param name="owner">Owner object</param>
        /// <param name="items">List of trends.</param>
        public TrendCollection(SettingsGroup owner, IList<Trend> items) : base(owner, items)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendCollection" /> class with the given items.
        /// </summary>
        /// <param name="owner">Owner object</param>
        /// <param name="items">List of trends.</param>
        /// <param name="synchronizerType">Synchronizer</param>
        public TrendCollection(SettingsGroup owner, IList<Trend> items, SingleThreadSynchronizer synchronizerType)
            : base(owner, items, synchronizerType)
        {
        }

        /// <summary>
        /// Index -1 is taken as "append" and mapped to Count before insertion. The trend's Owner is
        /// set to the collection's owner before the base insert, so handlers of the change event
        /// already see the new owner.
        /// </summary>
        protected override void InsertItem(int index, Trend item)
        {
            Constraints.ParameterNotNull(item, "item");
            if (index == -1) // case add in end
                index = Count;
            // Null items are rejected first, so the owner assignment below never runs on a null
            // item.
            item.Owner = this.Owner;
            base.InsertItem(index, item);
            Owner.IsDirty = true;
            NotifyCollectionChanged(CollectionChangeAction.Add, item);
        }

        /// <summary>
        /// Bounds are checked before reading this[index], so the trend reported in the Remove event
        /// is the one actually taken out. Removal leaves the trend's Owner unchanged.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            ArrayUtilities.CheckBounds(this, index);
            Trend trend = this[index];
            base.RemoveItem(index);
            Owner.IsDirty = true;
            NotifyCollectionChanged(CollectionChangeAction.Remove, trend);
        }

        /// <summary>
        /// Performs the specified action on each element of the current collection.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="action" /> is <c>null</c> reference (Nothing in Visual Basic).</exception>
        public void ForEach(System.Action<Trend> action)
        {
            // Iterates over a snapshot array, so the action may add or remove trends without
            // breaking enumeration.
            Array.ForEach(ToArray(), action);
        }

        /// <summary>
        /// Searches for an element that matches the conditions defined by the specified
        /// predicate, and returns the first occurrence within the current collection.
        /// </summary>
        /// <param name="predicate">The predicate that defines the conditions of the element to search for.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="predicate" /> is <c>null</c> reference (Nothing in Visual Basic).</exception>
        public Trend Find(Predicate<Trend> predicate)
        {
            // Searches a snapshot array. Returns null when no trend matches or when the collection
            // is empty.
            return Array.Find(ToArray(), predicate);
        }

        /// <summary>
        /// Occurs when the list changes or an item in the list changes.
        /// </summary>
        [field: NonSerialized]
        public event CollectionChangeEventHandler CollectionChanged;

        private void NotifyCollectionChanged(CollectionChangeAction action, Trend element)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot produce a null invoke.
            CollectionChangeEventHandler handler = CollectionChanged;
            if (handler != null)
                handler(this, new CollectionChangeEventArgs(action, element));
        }
    }
}
