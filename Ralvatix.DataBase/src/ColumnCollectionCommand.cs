/*
 * An undoable change to a list of items, usually columns, at one index: an add, a remove, or a
 * replacement (Refresh). CreateTransaction wraps a new command in a Transaction only when the undo
 * policy allows undo. DoUndo reverses the change in the target list, and CreateReversed builds the
 * opposite command for redo. Dispose releases the item that the command holds after a remove or a
 * replacement.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.DataBase {

    public class ColumnCollectionCommand<ItemType> : UndoCommand  {
        #region Properties
        public CollectionChangeAction Action {
            get { return m_action; }
        }
        #endregion Properties

        #region Private fields
        private readonly int m_index;
        /// <summary>
        /// This field is not readonly because Dispose clears it. For Refresh it holds the old item,
        /// and m_newItem holds the replacement.
        /// </summary>
        private ItemType m_item;
        private readonly ItemType m_newItem;
        private readonly CollectionChangeAction m_action;
        #endregion Private fields

        #region Constructors
        protected ColumnCollectionCommand(string name, IList<ItemType> target, int index, ItemType item, CollectionChangeAction action)
            : base(name, target) {

            m_index = index;
            m_item = item;
            m_newItem = item;
            m_action = action;

        }

        /// <summary>
        /// Records a replacement at index; undo puts oldItem back.
        /// </summary>
        protected ColumnCollectionCommand(string name, IList<ItemType> target, int index, ItemType oldItem, ItemType newItem)
            : base(name, target) {

            m_index = index;
            m_item = oldItem;
            m_newItem = newItem;
            m_action = CollectionChangeAction.Refresh;

        }
        #endregion Constructors

        #region Public methods
        public static Transaction CreateTransaction(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType item, CollectionChangeAction action) {
            // The cast to object makes this a reference null check that bypasses any == operator
            // defined on UndoPolicy. Without a policy, or when it cannot undo, the caller gets
            // null and no undo is recorded.
            if ((object)strategy != null && strategy.CanUndo()) {
                return new Transaction(
                    strategy.BeginTransaction(new ColumnCollectionCommand<ItemType>(name, target, index, item, action)),
                    strategy
                    );
            }

            return null;
        }

        public static Transaction CreateTransaction(UndoPolicy strategy, string name, IList<ItemType> target, int index, ItemType oldItem, ItemType newItem) {
            if ((object)strategy != null && strategy.CanUndo()) {
                return new Transaction(
                    strategy.BeginTransaction(new ColumnCollectionCommand<ItemType>(name, target, index, oldItem, newItem)),
                    strategy
                    );
            }

            return null;
        }
        #endregion Public methods
				
        #region Overrides
        protected override void DoUndo() {
            IList<ItemType> target = (IList<ItemType>)Target;

            if (m_action == CollectionChangeAction.Add) {
                RemoveItemFromCollection(target, m_index);
            } else if (m_action == CollectionChangeAction.Remove) {
                InsertItemToCollection(target, m_item, m_index);
            } else if (m_action == CollectionChangeAction.Refresh) {
                target[m_index] = m_item;
            }
        }

        /// <summary>
        /// Acts on the slot after m_index. Example: with m_index 2 and Count 4, the item at 3 is
        /// removed; with m_index 3 and Count 4, idx is 4 and the list is left unchanged.
        /// </summary>
        private void RemoveItemFromCollection(IList<ItemType> target, int m_index) {
            int idx = m_index + 1;
            if (idx >= target.Count) {
                //index refer to last item - nothing to do...
                return;
            }

            target.RemoveAt(idx);
        }

        /// <summary>
        /// Targets the slot after m_index. Example: with m_index 1 and Count 2, idx is 2, so the
        /// item is appended at the end.
        /// </summary>
        private void InsertItemToCollection(IList<ItemType> target, ItemType m_item, int m_index) {
            int idx = m_index + 1;
            if (idx >= target.Count) {
                //index refer to last item - insert current value to the end...
                target.Insert(idx, m_item);
                return;
            }

            ItemType item = target[idx];
            Guid id = GetOwnerId(item);
            Guid newId = GetOwnerId(m_item);
            // A Column already at that slot with the same Id is overwritten rather than
            // duplicated. Non-Column items both yield Guid.Empty, so they are always replaced.
            if (id == newId) {
                //index refer to item with same id  - replace them ...
                target[idx] = m_item;
            } else {
                //index refer to item with different id  - insert current value ...
                target.Insert(idx, m_item);
            }
        }

        private Guid GetOwnerId(ItemType item) {
            Column column = item as Column;
            if (column != null) {
                return column.Id;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Add and Remove swap with each other, and Refresh swaps its old and new items, so undoing
        /// the reversed command repeats the original change.
        /// </summary>
        protected override UndoCommand CreateReversed() {
            IList<ItemType> target = (IList<ItemType>)Target;

            if (m_action == CollectionChangeAction.Add) {
                return new ColumnCollectionCommand<ItemType>(Name, target, m_index, m_item, CollectionChangeAction.Remove);

            } else  if (m_action == CollectionChangeAction.Remove) {
                return new ColumnCollectionCommand<ItemType>(Name, target, m_index, m_item, CollectionChangeAction.Add);

            } else if (m_action == CollectionChangeAction.Refresh) {
                return new ColumnCollectionCommand<ItemType>(Name, target, m_index, m_newItem, m_item);
            } else {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// For Remove and Refresh, m_item is the item taken out of the list, so the command
        /// disposes it and drops the reference. For Add, the item was added to the list and is not
        /// disposed here.
        /// </summary>
        public override void Dispose() {
            if (m_action == CollectionChangeAction.Remove || m_action == CollectionChangeAction.Refresh) {
                IDisposable disposable = m_item as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
                m_item = default(ItemType);
            }
            base.Dispose();
        }
        #endregion Overrides
    }
}
