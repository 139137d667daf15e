/*
 * Holds the ordered, uniquely named presentations of a PresentationManager and records each add,
 * remove, clear and move as an undoable transaction. Each change first checks read-only state on
 * both the collection and its owner. It then calls the owner's OnPresentationsChanging, which can
 * refuse the change by throwing. Next it changes the inner list inside the transaction, calls
 * OnPresentationsChanged, and commits only after that returns. Lookups by name scan the list under
 * the synchronizer's lock. Replacing an item by index or by name is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.PresentationManaging
{
    public sealed class PresentationCollection : OwnedCollection<IPresentation, SingleThreadSynchronizer, PresentationManager>, INamedItemCollection, IReorderingCollection
    {
        public PresentationCollection(PresentationManager owner, IList<IPresentation> items)
            : base(owner, items)
        {
        }

        protected override void InsertItem(int index, IPresentation item)
        {
            // Every check runs before the owner is notified, so a rejected insert leaves both the
            // owner and the list untouched. Duplicate names and items that already have an owner
            // are refused.
            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

            CollectionConstraints.ValidateInsert(InnerList, index, item);
            Constraints.CheckNameNotExist(item.Name, this, "item");

            if (item.Owner != null)
            {
                throw new ArgumentReusingException("item", Strings.ArgumentReusing);
            }

            // An index of -1 means append. The transaction records the real position, so -1 on a
            // list of 4 items is recorded as 4, while base.InsertItem still receives -1.
            int finalIndex = index;
            if (finalIndex == -1)
            {
                finalIndex = InnerList.Count;
            }

            this.Owner.OnPresentationsChanging(item, CollectionChangeAction.Add);
            using (Transaction tr = CollectionCommand<IPresentation>.CreateTransaction(
                Owner.UndoPolicy,
                String.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.Presentation_added, item.Name),
                this, finalIndex, item, CollectionChangeAction.Add))
            {
                base.InsertItem(index, item);
                Owner.OnPresentationsChanged(item, CollectionChangeAction.Add);

                // A null transaction is allowed. The change is then made but nothing is committed.
                if (tr != null)
                {
                    tr.Commit();
                }
            }
        }

        protected override void SetItem(int index, IPresentation item)
        {
            throw new System.NotSupportedException(Strings.Not_supported);
        }

        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);
            // An out-of-range index returns without throwing, but only after the read-only check
            // has passed.
            if (index < 0 || index >= this.Count)
            {
                return;
            }

            IPresentation removedItem = InnerList[index];

            Owner.OnPresentationsChanging(removedItem, CollectionChangeAction.Remove);
            using (Transaction tr = CollectionCommand<IPresentation>.CreateTransaction(
                Owner.UndoPolicy,
                String.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.Presentation_removed, removedItem.Name),
                this, index, removedItem, CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);

                Owner.OnPresentationsChanged(removedItem, CollectionChangeAction.Remove);
                if (tr != null)
                {
                    tr.Commit();
                }
            }
        }

        protected override void ClearItems()
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

            using (TransactionSequence transactionSequence =
                TransactionSequence.Create(Owner.UndoPolicy, Strings.Presentation_cleared))
            {
                // Count is read again after every removal, so the loop always removes the last
                // item: for 3 items it calls RemoveItem(2), then 1, then 0. Each removal makes its
                // own transaction inside the sequence. A library presentation makes
                // OnPresentationsChanging throw, which ends the loop and leaves the items in front
                // of it in place.
                for (int i = InnerList.Count; i > 0; i = InnerList.Count)
                {
                    RemoveItem(i - 1);
                }

                if (transactionSequence != null)
                {
                    transactionSequence.Commit();
                }
            }
        }

        #region INamedItemCollection Members
        /// <summary>
        /// Uses string.Equals, which compares ordinally and case-sensitively, and returns the first
        /// match, or -1 when no name matches.
        /// </summary>
        public int IndexByName(string name)
        {
            using (new Lock(Synchronizer))
            {
                for (int i = 0; i < InnerList.Count; i++)
                {
                    if (InnerList[i].Name.Equals(name))
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// This uses no lock and no range check of its own. Bounds are left to the inner list.
        /// </summary>
        public string NameByIndex(int index)
        {
            return InnerList[index].Name;
        }

        public IPresentation this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    for (int i = 0; i < InnerList.Count; i++)
                    {
                        if (InnerList[i].Name.Equals(name))
                            return InnerList[i];
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The getter runs the same scan as the typed indexer. Assigning through the interface
        /// always throws.
        /// </summary>
        object INamedItemCollection.this[string name]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    for (int i = 0; i < InnerList.Count; i++)
                    {
                        if (InnerList[i].Name.Equals(name))
                            return InnerList[i];
                    }
                }

                return null;
            }
            set
            {
                throw new System.NotSupportedException(Strings.Not_supported);
            }
        }
        #endregion

        #region IReorderingCollection Members
        /// <summary>
        /// Valid indexes run from 1 to Count-1, and the item swaps with the one before it. For
        /// example, MoveUp(2) on [A,B,C] gives [A,C,B].
        /// </summary>
        public void MoveUp(int index)
        {
            using (Lock lockObject = new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                if (index < 1 || index >= InnerList.Count)
                {
                    throw new System.ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
                }

                IPresentation item = InnerList[index];

                Owner.OnPresentationsChanging(item, CollectionChangeAction.Refresh);
                using (Transaction tr = ReorderingCollectionCommand.CreateTransaction(
                    Owner.UndoPolicy,
                    String.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.Presentation_up, item.Name),
                    this, index - 1, true))
                {
                    IPresentation prevItem = InnerList[index - 1];
                    InnerList[index] = prevItem;
                    InnerList[index - 1] = item;

                    // The lock is released before the owner is notified, so handlers run without
                    // holding the synchronizer. The commit happens only after they return.
                    lockObject.Dispose();
                    Owner.OnPresentationsChanged(item, CollectionChangeAction.Refresh);

                    if (tr != null) tr.Commit();
                }
            }
        }

        public void MoveDown(int index)
        {
            using (Lock lockObject = new Lock(Synchronizer))
            {
                Constraints.CheckNotIsReadOnly(IsReadOnly || Owner.IsReadOnly);

                // Valid indexes run from 0 to Count-2, and the item swaps with the one after it.
                // For example, MoveDown(0) on [A,B,C] gives [B,A,C].
                if (index < 0 || index >= InnerList.Count - 1)
                {
                    throw new System.ArgumentOutOfRangeException("index", Strings.ArgumentOutOfRange);
                }

                IPresentation item = InnerList[index];

                Owner.OnPresentationsChanging(item, CollectionChangeAction.Refresh);
                using (Transaction tr = ReorderingCollectionCommand.CreateTransaction(
                    Owner.UndoPolicy,
                    String.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.Presentation_down, item.Name),
                    this, index + 1, false))
                {
                    IPresentation nextItem = InnerList[index + 1];
                    InnerList[index] = nextItem;
                    InnerList[index + 1] = item;

                    lockObject.Dispose();
                    Owner.OnPresentationsChanged(item, CollectionChangeAction.Refresh);

                    if (tr != null) tr.Commit();
                }
            }
        }
        #endregion
    }
}
