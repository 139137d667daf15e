/*
 * Provides an editable, undo-aware collection of named model items on top of the read-only named
 * collection. Each insert, replace, remove, clear and reorder takes a lock on the Synchronizer and
 * hands the work to UndoRedoHelper with two callbacks. The first callback validates the change and
 * warns the owner; the second applies it and then publishes it. Publishing releases the lock, then
 * raises CollectionChanged (which marks the collection dirty), ModelCollectionChanged and the
 * owner's changed notification, in that order. Item PropertyChanged subscriptions are added and
 * removed along with membership, so edits to child items reach OnChildPropertiesChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Base
{
    /// <summary>
    /// Items are handled as TUserItem but cast to TItem for dirty tracking, so every stored element
    /// must actually be a TItem.
    /// </summary>
    public class ModelItemCollection<TItem, TUserItem, TSynchronizerType, TOwner> :
        ModelItemReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner>, IModelItemCollection<TUserItem>, IReorderingCollection
        where TUserItem : INamed
        where TItem : class, IModelItem, TUserItem
        where TSynchronizerType : ISynchronizer, new()
        where TOwner : class, IModelItem
    {
        /// <summary>
        /// Collection-level dirty flag, kept apart from the items' own flags;
        /// NotifyCollectionChanged sets it on every published change.
        /// </summary>
        protected bool m_IsDirty;
        /// <summary>
        /// True only while MoveUp or MoveDown is running. During that time SetItem writes straight
        /// to the list and skips undo recording, checks and events, so the reorder is published
        /// once as a move rather than as separate replacements.
        /// </summary>
        private bool m_IsMoved;

        ///<summary>
        /// Initializes a new instance of the ModelItemCollection.
        ///</summary>
        protected ModelItemCollection(TOwner owner, IList<TUserItem> items)
            : base(owner, items)
        {
        }

        public override bool IsDirty
        {
            get
            {
                if (m_IsDirty)
                {
                    return true;
                }
                // The collection counts as dirty when its own flag is set or any item is dirty;
                // the cast throws InvalidCastException for an element that is not a TItem.
                return InnerList.Any(item => ((TItem)item).IsDirty);
            }
            // Setting true marks only the collection. Setting false also clears each item's flag,
            // so the getter then reads false.
            set
            {
                m_IsDirty = value;
                if (m_IsDirty)
                {
                    return;
                }
                foreach (var item in InnerList)
                {
                    ((TItem)item).IsDirty = false;
                }
            }
        }

        #region ICollection Notification

        /// <summary>
        /// field: NonSerialized keeps the delegate backing field, and with it every subscriber, out
        /// of binary serialization of the collection.
        /// </summary>
        [field: NonSerialized]
        [Browsable(false)]
        public event CollectionChangeEventHandler CollectionChanged;

        [field: NonSerialized]
        [Browsable(false)]
        public event EventHandler<ModelCollectionChangeEventArgs> ModelCollectionChanged;
        
        /// <summary>
        /// Marks the collection dirty before notifying, so handlers already see IsDirty as true.
        /// The handler is copied to a local so that an unsubscribe between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected void NotifyCollectionChanged(CollectionChangeAction action, TUserItem element)
        {
            IsDirty = true;
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new CollectionChangeEventArgs(action, element));
            }
            NotifyCollectionAndPropertiesChanged();
        }

        /// <summary>
        /// Packs the old and new sides as index/element pairs. For MoveUp at index 3 the pairs are
        /// (3, changedItem) and (2, newItem); inserts and removes repeat the same index and element
        /// on both sides.
        /// </summary>
        protected void NotifyModelCollectionChanged(ModelCollectionChangeAction action, int oldIndex, TUserItem oldElement, int newIndex, TUserItem newElement)
        {
            var handler = ModelCollectionChanged;
            if (handler != null)
            {
                handler(this, new ModelCollectionChangeEventArgs(action, new KeyValuePair<int, object>(oldIndex, oldElement), new KeyValuePair<int, object>(newIndex, newElement)));
            }
        }

        /// <summary>
        /// Both owner notifications do nothing unless the owner implements
        /// INotifyOwnerCollectionChanged. The changing call comes from the validation callbacks,
        /// before the list is touched.
        /// </summary>
        protected void NotifyOwnerCollectionChanging(object item, CollectionChangeAction action)
        {
            var owner = Owner as INotifyOwnerCollectionChanged;
            if (owner != null)
            {
                owner.OnChildItemsCollectionChanging(item, action);
            }
        }

        protected void NotifyOwnerCollectionChanged(object item, CollectionChangeAction action)
        {
            var owner = Owner as INotifyOwnerCollectionChanged;
            if (owner != null)
            {
                owner.OnChildItemsCollectionChanged(item, action);
            }
        }
        #endregion ICollection Notification

        #region Undoable Collection Events Handlers

        /// <summary>
        /// Insert many values in the collection.
        /// </summary>
        /// <param name="index">The index to insert in the collection.</param>
        /// <param name="items">Values to insert in the collection.</param>
        public virtual void InsertRangeItems(int index, IEnumerable<TUserItem> items)
        {
            // The lock is held across the whole range, and each item goes through InsertItem, so
            // every element gets the read-only and duplicate-name checks and its own
            // notifications.
            using (new Lock(Synchronizer))
            {
                UndoRedoHelper.InsertRangeUndoCollection(index, items, this, Owner.UndoPolicy,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    },
                    InsertItem,
                    () =>
                    {
                    });
            }
        }

        /// <summary>
        /// The boolean passed to ReorderingUndoCollection gives the direction: true here, and false
        /// in MoveDown, whose reported destination is index + 1.
        /// </summary>
        public virtual void MoveUp(int index)
        {
            var _sync = new Lock(Synchronizer);
            try
            {
                m_IsMoved = true;
                UndoRedoHelper.ReorderingUndoCollection(index, this, true, Owner.UndoPolicy,
                    (changedItem, newItem) =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                        // The owner is warned with Refresh because CollectionChangeAction has only
                        // Add, Remove and Refresh.
                        NotifyOwnerCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                    },
                    (changedItem, newItem) =>
                    {
                        // The flag is cleared before publishing, so handlers that change the
                        // collection go through the normal undoable SetItem path.
                        m_IsMoved = false;
                        // The lock is released before any event is raised, so subscribers run
                        // outside it. The finally block disposes it again for paths where this
                        // callback never runs, so Dispose can be called twice.
                        _sync.Dispose();
                        NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                        NotifyModelCollectionChanged(ModelCollectionChangeAction.MoveUp, index, changedItem, index - 1, newItem);
                        NotifyOwnerCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                    }
                );
            }
            finally
            {
                // Reset here as well, so a failing reorder does not leave SetItem in bypass mode.
                m_IsMoved = false;
                _sync.Dispose();
            }
        }

        public virtual void MoveDown(int index)
        {
            var _sync = new Lock(Synchronizer);
            try
            {
                m_IsMoved = true;
                UndoRedoHelper.ReorderingUndoCollection(index, this, false, Owner.UndoPolicy,
                    (changedItem, newItem) =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                        NotifyOwnerCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                    },
                    (changedItem, newItem) =>
                    {
                        m_IsMoved = false;
                        _sync.Dispose();
                        NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                        NotifyModelCollectionChanged(ModelCollectionChangeAction.MoveDown, index, changedItem, index + 1, newItem);
                        NotifyOwnerCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                    }
                );
            }
            finally
            {
                m_IsMoved = false;
                _sync.Dispose();
            }
        }

        // insert a new element into the internal list
        // then raise the collection changed
        protected override void InsertItem(int index, TUserItem item)
        {
            // Not a using block, because the apply callback has to release the lock before
            // publishing.
            var _sync = new Lock(Synchronizer);
            try
            {
                UndoRedoHelper.InsertUndoCollection(index, item, this, Owner.UndoPolicy,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                        // Insertion also rejects an item whose Name already exists in this
                        // collection; SetItem does not check this.
                        Constraints.CheckNameNotExist(item.Name, this, "item");
                        NotifyOwnerCollectionChanging(item, CollectionChangeAction.Add);
                    },
                    (newItem) =>
                    {
                        // The list is changed first, so event handlers find the new element at
                        // index.
                        base.InsertItem(index, newItem);
                        _sync.Dispose();
                        NotifyCollectionChanged(CollectionChangeAction.Add, newItem);
                        NotifyModelCollectionChanged(ModelCollectionChangeAction.Insert, index, newItem, index, newItem);
                        // The PropertyChanged subscription that follows requires each inserted
                        // item to implement INotifyPropertyChanged; otherwise the cast throws
                        // after the insert has already been published.
                        NotifyOwnerCollectionChanged(newItem, CollectionChangeAction.Add);
                        ((INotifyPropertyChanged)newItem).PropertyChanged += OnChildPropertiesChanged;
                    }
                );
            }
            finally
            {
                _sync.Dispose();
            }
        }

        // sets the value at the specified index to the specified value and
        // raises an event
        protected override void SetItem(int index, TUserItem item)
        {
            var _sync = new Lock(Synchronizer);
            try
            {
                // During a move only the raw list write happens: no read-only check, no undo
                // entry, no events and no PropertyChanged rewiring, because the same items stay in
                // the collection.
                if (m_IsMoved)
                {
                    base.SetItem(index, item);
                    return;
                }
                // The notifications carry the old item with Refresh, while ModelCollectionChanged
                // carries both items. Subscriptions are swapped only after publishing.
                UndoRedoHelper.SetUndoCollection(index, item, true, this, Owner.UndoPolicy,
                    (oldItem, newItem) =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                        NotifyOwnerCollectionChanging(oldItem, CollectionChangeAction.Refresh);
                    },
                    (oldItem, newItem) =>
                    {
                        base.SetItem(index, newItem);
                        _sync.Dispose();
                        NotifyCollectionChanged(CollectionChangeAction.Refresh, oldItem);
                        NotifyModelCollectionChanged(ModelCollectionChangeAction.Set, index, oldItem, index, newItem);
                        NotifyOwnerCollectionChanged(oldItem, CollectionChangeAction.Refresh);
                        ((INotifyPropertyChanged)oldItem).PropertyChanged -= OnChildPropertiesChanged;
                        ((INotifyPropertyChanged)newItem).PropertyChanged += OnChildPropertiesChanged;
                    }
                );
            }
            finally
            {
                _sync.Dispose();
            }
        }

        // removes the element at the specified index from the internal
        // list and raises the collection changed event
        protected override void RemoveItem(int index)
        {
            var _sync = new Lock(Synchronizer);
            try
            {
                // Both callbacks receive oldItem, which lets the removed element be reported and
                // unsubscribed after base.RemoveItem has dropped it from the list.
                UndoRedoHelper.RemoveUndoCollection(index, this, Owner.UndoPolicy,
                    (oldItem) =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                        NotifyOwnerCollectionChanging(oldItem, CollectionChangeAction.Remove);
                    },
                    (oldItem) =>
                    {
                        base.RemoveItem(index);
                        _sync.Dispose();
                        NotifyCollectionChanged(CollectionChangeAction.Remove, oldItem);
                        NotifyModelCollectionChanged(ModelCollectionChangeAction.Remove, index, oldItem, index, oldItem);
                        NotifyOwnerCollectionChanged(oldItem, CollectionChangeAction.Remove);
                        ((INotifyPropertyChanged)oldItem).PropertyChanged -= OnChildPropertiesChanged;
                    }
                );
            }
            finally
            {
                _sync.Dispose();
            }
        }

        // removes all elements from the collection.
        protected override void ClearItems()
        {
            // Clearing is done as repeated RemoveItem calls, so each removal goes through
            // RemoveItem's undo handling and raises its own notifications rather than one reset
            // event.
            using (new Lock(Synchronizer))
            {
                UndoRedoHelper.ClearUndoCollection(this, Owner.UndoPolicy,
                    () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    },
                    RemoveItem,
                    () =>
                    {
                    });
            }
        }
        #endregion Undoable Collection Events Handlers

        #region ICollection Members

        public override bool IsReadOnly
        {
            // A collection without an owner is editable; otherwise it follows the owner's
            // read-only state. The mutation checks also test Owner.IsReadOnly directly.
            get { return Owner != null && Owner.IsReadOnly;  }
        }

        public override bool IsFixedSize
        {
            get { return false; }
        }

        #endregion ICollection Members
    }
}
