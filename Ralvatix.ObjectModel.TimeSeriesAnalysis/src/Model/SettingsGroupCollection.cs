/*
 * Keeps the ordered settings groups of an AnalyticChart and makes sure each group's Owner points
 * at that chart, both for the initial items and for every insertion. Inserting or removing a group
 * marks the collection dirty and raises CollectionChanged with the affected group. IsDirty
 * combines the collection's own flag with the flags of its groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// The named sets of trends of an analytical chart.
    /// </summary>
    [Serializable]
    public sealed class SettingsGroupCollection : OwnedCollection<SettingsGroup, SingleThreadSynchronizer, AnalyticChart>, IDirtyState
    {
        private bool _isDirty;

        public SettingsGroupCollection(AnalyticChart owner, IList<SettingsGroup> items) : base(owner, items)
        {
            // Assigning Owner goes through SettingsGroup.Owner, so each initial group also
            // subscribes to the chart's read-only changes.
            foreach (SettingsGroup item in items)
                item.Owner = owner;
        }

        [field: NonSerialized]
        public event CollectionChangeEventHandler CollectionChanged;

        public bool IsDirty
        {
            // The collection is dirty after an insert or remove, or when any group reports dirty.
            get { return _isDirty || Array.Exists(ToArray(), group => group.IsDirty); }
            set { _isDirty = value; }
        }

        /// <summary>
        /// Enumerates the groups typed, so callers need no casts.
        /// </summary>
        public new IEnumerator<SettingsGroup> GetEnumerator()
        {
            // Enumerates a snapshot from ToArray, so inserting or removing groups during a loop
            // does not disturb it.
            return ((IEnumerable<SettingsGroup>)ToArray()).GetEnumerator();
        }

        protected override void InsertItem(int index, SettingsGroup item)
        {
            Constraints.ParameterNotNull(item, "item");
            // An index of -1 appends to the end.
            if (index == -1)
                index = Count;
            // The owner is set before the base insert, so the group is already linked to the chart
            // when it appears in the list.
            item.Owner = Owner;
            base.InsertItem(index, item);
            _isDirty = true;
            NotifyCollectionChanged(CollectionChangeAction.Add, item);
        }

        protected override void RemoveItem(int index)
        {
            ArrayUtilities.CheckBounds(this, index);
            // The group is read before removal so that the Remove event can carry it.
            SettingsGroup item = this[index];
            base.RemoveItem(index);
            _isDirty = true;
            NotifyCollectionChanged(CollectionChangeAction.Remove, item);
        }

        private void NotifyCollectionChanged(CollectionChangeAction action, SettingsGroup element)
        {
            CollectionChangeEventHandler handler = CollectionChanged;
            // Handlers receive this collection as the sender, together with the action and the
            // affected group.
            if (handler != null)
                handler(this, new CollectionChangeEventArgs(action, element));
        }
    }
}
