using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System.Globalization;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ScriptManaging
{
    /// <summary>
    /// Represents a collection of <see cref="ScriptDescriptor"/> that is owned by a <see cref="ScriptManager"/>.
    /// </summary>
    public sealed class ScriptDescriptorCollection : OwnedCollection<ScriptDescriptor, SingleThreadSynchronizer, ScriptManager>, INamedItemCollection, IReorderingCollection
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ScriptDescriptorCollection"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="items">The collection of items.</param>
        public ScriptDescriptorCollection(ScriptManager owner, IList<ScriptDescriptor> items)
            : base(owner, items)
        {
        }

        /// <summary>
        /// Inserts the item to the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which
        /// <paramref name="item"/> should be inserted.</param>
        /// <param name="item">The item to insert into the list.</param>
        protected override void InsertItem(int index, ScriptDescriptor item)
        {
            // Both the collection's own read-only flag and the owning manager's are checked, so a
            // descriptor cannot be added to a writable list whose manager is locked.
            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
            CollectionConstraints.ValidateInsert(InnerList, index, item);

            // Names must stay unique within the collection because lookups by name return the
            // first match only.
            Constraints.CheckNameNotExist(item.Name, this, "item");

            // A descriptor that already has an owner belongs to another collection and cannot be
            // shared between two.
            if (item.Owner != null)
                throw new ArgumentReusingException("item", Strings.ArgumentReusing);

            // An index of -1 is accepted as "append". The undo command needs the real position, so
            // it is resolved to the current count before the transaction is created.
            int _index = index;
            if (_index == -1)
                _index = InnerList.Count;

            // The changing notification is raised before the transaction opens. Listeners
            // therefore see the collection before the insert.
            Owner.OnScriptDescriptorsChanging(item, System.ComponentModel.CollectionChangeAction.Add);
            using (Transaction _transaction = CollectionCommand<ScriptDescriptor>.CreateTransaction(
                Owner.UndoPolicy, String.Format(CultureInfo.InvariantCulture, Strings.ScriptDescriptor_added, item.Name),
                this, _index, item, System.ComponentModel.CollectionChangeAction.Add))
            {
                // The unresolved index is passed to the base, which handles -1 itself. Only the
                // undo record uses the resolved position.
                base.InsertItem(index, item);
                Owner.OnScriptDescriptorsChanged(item, System.ComponentModel.CollectionChangeAction.Add);

                // The transaction may be null when the undo policy does not record. Without a
                // commit, the recorded add is not kept.
                if (_transaction != null)
                    _transaction.Commit();
            }
        }

        /// <summary>
        /// Replacing an item is not supported.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void SetItem(int index, ScriptDescriptor item)
        {
            // Replacing in place would bypass the name check, the owner check and the undo record,
            // so only insert and remove are allowed.
            throw new System.NotSupportedException(Strings.Not_supported);
        }

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element.</param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

            // An out-of-range index is ignored rather than rejected, so removing an absent
            // position is a no-op.
            if (index < 0 || index >= Count)
                return;

            // The item is captured before removal so that the notifications and the undo command
            // can still refer to it.
            ScriptDescriptor _removedItem = InnerList[index];

            Owner.OnScriptDescriptorsChanging(_removedItem, System.ComponentModel.CollectionChangeAction.Remove);
            using (Transaction _transaction = CollectionCommand<ScriptDescriptor>.CreateTransaction(
                Owner.UndoPolicy, String.Format(CultureInfo.InvariantCulture, Strings.ScriptDescriptor_removed, _removedItem.Name),
                this, index, _removedItem, System.ComponentModel.CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);
                Owner.OnScriptDescriptorsChanged(_removedItem, System.ComponentModel.CollectionChangeAction.Remove);

                if (_transaction != null)
                    _transaction.Commit();
            }
        }

        /// <summary>
        /// Clears items of the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Each read-only case is checked up front, before the transaction sequence starts, so
            // a locked collection records nothing.
            if (IsReadOnly)
                throw new System.InvalidOperationException(Strings.NotSupported_ReadOnly);
            if (Owner.IsReadOnly)
                throw new System.InvalidOperationException(Strings.NotSupported_ReadOnly);

            using (TransactionSequence _transaction = TransactionSequence.Create(
                Owner.UndoPolicy, Strings.ScriptDescriptor_cleared))
            {
                // Items are removed from the end, and the count is reread after each step. Every
                // removal goes through RemoveItem, so each one gets its own undo entry inside the
                // sequence, and undo restores them in their original order.
                for (int i = InnerList.Count; i > 0; i = InnerList.Count)
                    RemoveItem(i - 1);

                if (_transaction != null)
                    _transaction.Commit();
            }
        }

        #region INamedItemCollection Members

        /// <summary>
        /// Gets the index of the object having such a <paramref name="name"/> in this collection. 
        /// -1 if there is no such element.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The index of the object.</returns>
        public int IndexByName(string name)
        {
            // The name comparison is ordinal and case-sensitive, and it throws if any stored name
            // is null.
            using (Lock _lock = new Lock(Synchronizer))
            {
                for (int i = 0; i < InnerList.Count; i++)
                    if (InnerList[i].Name.Equals(name))
                        return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets the name of the instance with the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The name.</returns>
        public string NameByIndex(int index)
        {
            // This read takes no lock, unlike the lookups by name. An index outside the range
            // throws from the inner list.
            return InnerList[index].Name;
        }

        /// <summary>
        /// Gets the instance with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public ScriptDescriptor this[string name]
        {
            get
            {
                using (Lock _lock = new Lock(Synchronizer))
                {
                    for (int i = 0; i < InnerList.Count; i++)
                        if (InnerList[i].Name.Equals(name))
                            return InnerList[i];
                }

                return null;
            }
        }

        /// <summary>
        /// The untyped indexer gives the same result as the typed one. Setting by name is not
        /// supported.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using (Lock _lock = new Lock(Synchronizer))
                {
                    for (int i = 0; i < InnerList.Count; i++)
                        if (InnerList[i].Name.Equals(name))
                            return InnerList[i];
                }

                return null;
            }
            set
            {
                throw new NotSupportedException(Strings.Not_supported);
            }
        }

        #endregion

        #region IReorderingCollection Members

        /// <summary>
        /// Moves an item one position up.
        /// </summary>
        /// <param name="index">The item's position.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If index is less than one or greater than or equal to inner list count.
        /// </exception>
        public void MoveUp(int index)
        {
            using (Lock _lock = new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                // Index 0 cannot move up. For a list of 3 items, valid indexes are 1 and 2.
                if (index < 1 || index >= InnerList.Count)
                    throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);

                ScriptDescriptor _move = InnerList[index];

                Owner.OnScriptDescriptorsChanging(_move, System.ComponentModel.CollectionChangeAction.Refresh);
                // The undo command is given the item's destination, index - 1, together with the
                // direction flag.
                using (Transaction _transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
                    String.Format(CultureInfo.InvariantCulture, Strings.ScriptDescriptor_up, _move.Name), this, index - 1, true))
                {
                    // The swap writes directly to the inner list, so no insert or remove hooks run
                    // and no add or remove undo entries are made.
                    ScriptDescriptor _prev = InnerList[index - 1];
                    InnerList[index] = _prev;
                    InnerList[index - 1] = _move;

                    // The lock is released before the changed notification, so handlers can read
                    // the collection. The later dispose from the using block comes after this one.
                    _lock.Dispose();

                    Owner.OnScriptDescriptorsChanged(_move, System.ComponentModel.CollectionChangeAction.Refresh);

                    if (_transaction != null)
                        _transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Moves an item one position down.
        /// </summary>
        /// <param name="index">The item's position.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If index is less than zero or greater than or equal to inner list count minus one.
        /// </exception>
        public void MoveDown(int index)
        {
            using (Lock _lock = new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                // The last item cannot move down. For a list of 3 items, valid indexes are 0 and
                // 1.
                if (index < 0 || index >= InnerList.Count - 1)
                    throw new ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);

                ScriptDescriptor _move = InnerList[index];

                Owner.OnScriptDescriptorsChanging(_move, System.ComponentModel.CollectionChangeAction.Refresh);
                // The destination, index + 1, is recorded with the flag false to mark a downward
                // move.
                using (Transaction _transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy,
                    String.Format(CultureInfo.InvariantCulture, Strings.ScriptDescriptor_down, _move.Name), this, index + 1, false))
                {
                    ScriptDescriptor _next = InnerList[index + 1];
                    InnerList[index] = _next;
                    InnerList[index + 1] = _move;

                    // As in MoveUp, the lock is dropped before listeners are notified.
                    _lock.Dispose();

                    Owner.OnScriptDescriptorsChanged(_move, System.ComponentModel.CollectionChangeAction.Refresh);

                    if (_transaction != null)
                        _transaction.Commit();
                }
            }
        }

        #endregion
    }
}
