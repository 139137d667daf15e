/*
 * Mutable, owner-bound collection of model items in which every insert, replace, remove, clear and
 * reorder goes through UndoRedoHelper with a check callback and an apply callback. Each apply
 * callback updates the base list and releases the lock early. It then raises CollectionChanged,
 * ModelCollectionChanged and the owner's changed hook in that order, and keeps item
 * PropertyChanged subscriptions in step. Structural notifications mark the collection dirty.
 * m_IsMoved lets SetItem skip all of this while a move is in progress.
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
    public class NamelessModelItemCollection<TItem, TUserItem, TSynchronizerType, TOwner> :
        NamelessModelItemReadOnlyCollection<TItem, TUserItem, TSynchronizerType, TOwner>, INamelessModelItemCollection<TUserItem>, IReorderingCollection
        where TItem : class, INamelessModelItem, TUserItem
        where TSynchronizerType : ISynchronizer, new()
        where TOwner : class, INamelessModelItem
    {
        /// <summary>
        /// Collection-level dirty flag, set by NotifyCollectionChanged on each structural change
        /// and combined with the item flags in IsDirty.
        /// </summary>
        protected bool m_IsDirty;

        /// <summary>
        /// Set only from the start of MoveUp or MoveDown until its apply callback or finally block;
        /// while it is set, SetItem writes straight to the base list with no undo record, read-only
        /// check or notifications.
        /// </summary>
        private bool m_IsMoved;

        #region .ctor

        protected NamelessModelItemCollection(TOwner owner, IList<TUserItem> items)
            : base(owner, items) { }

        #endregion .ctor

        #region IDirtyState

        /// <summary>
        /// Reads true when the collection flag or any item's flag is set. Writing true marks only
        /// the collection; writing false clears the collection flag and then every item's flag.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                return m_IsDirty || InnerList.Any(item => ((TItem)item).IsDirty);
            }
            set
            {
                m_IsDirty = value;
                // A true write stops here and leaves the item flags as they are.
                if (m_IsDirty)
                    return;

                foreach (var item in InnerList)
                {
                    ((TItem)item).IsDirty = m_IsDirty;
                }
            }
        }

        #endregion IDirtyState

        #region INamelessModelItemCollection Members

        #region Events

        [Browsable(false)]
        [field: NonSerialized]
        public event CollectionChangeEventHandler CollectionChanged;
        [Browsable(false)]
        [field: NonSerialized]
        public event EventHandler<ModelCollectionChangeEventArgs> ModelCollectionChanged;

        #endregion Events

        /// <summary>
        /// The dirty flag is set before either event is raised, so handlers already see IsDirty as
        /// true.
        /// </summary>
        protected void NotifyCollectionChanged(CollectionChangeAction action, TUserItem element)
        {
            IsDirty = true;
            if (CollectionChanged != null)
                CollectionChanged(this, new CollectionChangeEventArgs(action, element));
            NotifyCollectionAndPropertiesChanged();
        }

        /// <summary>
        /// Reports both positions and elements. Insert and Remove put the same index and element on
        /// both sides; Set carries the replaced item and the new item.
        /// </summary>
        protected void NotifyModelCollectionChanged(ModelCollectionChangeAction action, int oldIndex, TUserItem oldElement, int newIndex, TUserItem newElement)
        {
            if (ModelCollectionChanged != null)
                ModelCollectionChanged(this, new ModelCollectionChangeEventArgs(action, new KeyValuePair<int, object>(oldIndex, oldElement), new KeyValuePair<int, object>(newIndex, newElement)));
        }

        /// <summary>
        /// This method and NotifyOwnerCollectionChanged form a before/after pair, and both reach
        /// the owner only when it implements INotifyOwnerCollectionChanged.
        /// </summary>
        protected void NotifyOwnerCollectionChanging(object item, CollectionChangeAction action)
        {
            var notifyOwner = Owner as INotifyOwnerCollectionChanged;
            if (notifyOwner != null)
                notifyOwner.OnChildItemsCollectionChanging(item, action);
        }

        protected void NotifyOwnerCollectionChanged(object item, CollectionChangeAction action)
        {
            var notifyOwner = Owner as INotifyOwnerCollectionChanged;
            if (notifyOwner != null)
                notifyOwner.OnChildItemsCollectionChanged(item, action);
        }

        #region INamelessModelItemCollection Members

        /// <summary>
        /// Hands the whole range to the helper with InsertItem as the per-item routine; the check
        /// callback tests read-only state without warning the owner, and the completion callback
        /// does nothing.
        /// </summary>
        public virtual void InsertRangeItems(int index, IEnumerable<TUserItem> items)
        {
            using (new Lock(Synchronizer))
            {
                try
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
                catch
                {
                    throw;
                }
            }
        }

        #endregion INamelessModelItemCollection Members

        #region IReorderingCollection Members

        /// <summary>
        /// Swaps the item at index with the one above it. For index 3 the event reports old index 3
        /// and new index 2, with the two items the helper passes back.
        /// </summary>
        public virtual void MoveUp(int index)
        {
            using (var _sync = new Lock(Synchronizer))
                try
                {
                    // Set before the helper runs, so any SetItem calls made during the swap skip
                    // undo and notifications.
                    m_IsMoved = true;

                    UndoRedoHelper.ReorderingUndoCollection(index, this, true, Owner.UndoPolicy, (changedItem, newItem) =>
                        {
                            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                            NotifyOwnerCollectionChanging(changedItem, CollectionChangeAction.Refresh);
                        },
                        (changedItem, newItem) =>
                        {
                            // Cleared, and the lock released, before any event is raised, so
                            // handlers run outside the lock and any SetItem they trigger takes the
                            // normal undo path.
                            m_IsMoved = false;
                            _sync.Dispose();
                            NotifyCollectionChanged(CollectionChangeAction.Refresh, changedItem);
                            NotifyModelCollectionChanged(ModelCollectionChangeAction.MoveUp, index, changedItem, index - 1, newItem);
                            NotifyOwnerCollectionChanged(changedItem, CollectionChangeAction.Refresh);
                        });
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Cleared again here, so an exception from the read-only check or the helper
                    // cannot leave the collection in move mode.
                    m_IsMoved = false;
                }
        }

        /// <summary>
        /// Mirror of MoveUp in the other direction: for index 3 the event reports old index 3 and
        /// new index 4.
        /// </summary>
        public virtual void MoveDown(int index)
        {
            using (var _sync = new Lock(Synchronizer))
                try
                {
                    m_IsMoved = true;

                    UndoRedoHelper.ReorderingUndoCollection(index, this, false, Owner.UndoPolicy, (changedItem, newItem) =>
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
                        });
                }
                catch
                {
                    throw;
                }
                finally
                {
                    m_IsMoved = false;
                }
        }

        #endregion IReorderingCollection Members

        #endregion INamelessModelItemCollection Members

        #region IBaseCollection abstract Methods

        /// <summary>
        /// The check callback rejects a read-only collection and warns the owner with the given
        /// item. The apply callback inserts the item it receives and releases the lock. It raises
        /// the three notifications with the same index on both sides, then subscribes to the item's
        /// PropertyChanged so its edits bubble up through OnChildPropertiesChanged.
        /// </summary>
        protected override void InsertItem(int index, TUserItem item)
        {
            using (var _sync = new Lock(Synchronizer))
                try
                {
                    UndoRedoHelper.InsertUndoCollection(index, item, this, Owner.UndoPolicy,
                        () =>
                        {
                            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                            NotifyOwnerCollectionChanging(item, CollectionChangeAction.Add);
                        },
                        (newItem) =>
                        {
                            base.InsertItem(index, newItem);
                            _sync.Dispose();

                            NotifyCollectionChanged(CollectionChangeAction.Add, newItem);
                            NotifyModelCollectionChanged(ModelCollectionChangeAction.Insert, index, newItem, index, newItem);
                            NotifyOwnerCollectionChanged(newItem, CollectionChangeAction.Add);

                            ((INotifyPropertyChanged)newItem).PropertyChanged += OnChildPropertiesChanged;
                        });
                }
                catch
                {
                    throw;
                }
        }

        /// <summary>
        /// During a move the slot is written directly. Otherwise the replaced item is what the
        /// owner and CollectionChanged receive. The PropertyChanged subscription moves from the old
        /// item to the new one after the events.
        /// </summary>
        protected override void SetItem(int index, TUserItem item)
        {
            using (var _sync = new Lock(Synchronizer))
                if (m_IsMoved)
                    base.SetItem(index, item);
                else
                    try
                    {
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
                            });
                    }
                    catch
                    {
                        throw;
                    }
        }

        /// <summary>
        /// After the removal and the three notifications, the removed item is unsubscribed, so its
        /// later edits no longer reach this collection or its owner.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            using (var _sync = new Lock(Synchronizer))
                try
                {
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
                        });
                }
                catch
                {
                    throw;
                }
        }

        /// <summary>
        /// Passes RemoveItem to the helper as the per-item routine; the check callback does not
        /// warn the owner, and the completion callback does nothing.
        /// </summary>
        protected override void ClearItems()
        {
            using (new Lock(Synchronizer))
                try
                {
                    UndoRedoHelper.ClearUndoCollection(this, Owner.UndoPolicy, () =>
                    {
                        Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
                    },
                    RemoveItem,
                    () =>
                    {
                    });
                }
                catch
                {
                    throw;
                }
        }

        #endregion IBaseCollection abstract Methods

        #region IBaseCollection overrides

        /// <summary>
        /// Unlike the read-only base, the collection is writable unless an owner exists and is
        /// itself read-only; a null owner counts as writable.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return Owner != null && Owner.IsReadOnly;
            }
        }

        /// <summary>
        /// Overrides the base's true so the collection reports itself as resizable.
        /// </summary>
        public override bool IsFixedSize
        {
            get { return false; }
        }

        #endregion IBaseCollection overrides
    }
}
