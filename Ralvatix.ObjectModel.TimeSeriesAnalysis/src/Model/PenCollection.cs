/*
 * Keeps a trend's pens in order. The InsertItem, RemoveItem and ClearItems overrides and the two
 * move methods run inside an undo transaction built from the owner's UndoPolicy and then raise
 * CollectionChanged. The overrides and the moves also hold the synchronizer lock. A pen added
 * through the constructors, InsertItem or InsertItemsAt gets the trend as Owner and has its
 * AsyncPropertyChanged hooked, so its changes are relayed through PenAsyncPropertyChanged. Removal
 * unhooks it. Enumeration, ForEach, Find and FindAll work on an array snapshot, and replacing an
 * item by index is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using StringsNested = Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    public sealed class PenCollection : OwnedCollection<Pen, SingleThreadSynchronizer, Trend>, IReorderingCollection
    {
        #region Constructor
        /// <summary>
        /// The given list backs the collection, and each pen in it is adopted by the trend and
        /// hooked for property relaying.
        /// </summary>
        public PenCollection(Trend owner, List<Pen> items)
            : base(owner, items)
        {
            Constraints.ParameterNotNull(owner, "owner");

            items.ForEach(
                    delegate(Pen pen)
                    {
                        pen.Owner = owner;
                        pen.AsyncPropertyChanged += OnPenAsyncPropertyChanged;
                    }
                );
        }

        public PenCollection(Trend owner, List<Pen> items, SingleThreadSynchronizer synchronizerType)
            : base(owner, items, synchronizerType)
        {
            Constraints.ParameterNotNull(owner, "owner");
            items.ForEach(
                    delegate(Pen pen)
                    {
                        pen.Owner = owner;
                        pen.AsyncPropertyChanged += OnPenAsyncPropertyChanged;
                    }
                );
        }
        #endregion

        /// <summary>
        /// Enumerates the pens typed, so callers need no casts.
        /// </summary>
        public new IEnumerator<Pen> GetEnumerator()
        {
            // Enumerates a ToArray snapshot, so later adds, removes or moves do not affect a
            // running loop.
            return ((IEnumerable<Pen>)ToArray()).GetEnumerator();
        }

        #region Indexer
        public Pen this[string name]
        {
            get
            {
                // Reads InnerList directly and returns the first pen whose Name equals the name
                // exactly, or null when none matches.
                return InnerList.FirstOrDefault(
                        delegate(Pen item)
                        {
                            return item.Name == name;
                        }
                    );
            }
        }
        #endregion

        public void InsertItemsAt(int index, IEnumerable<Pen> items)
        {
            // Inserting the reversed list one by one at the same index keeps the caller's order.
            // For example, index 2 with A,B inserts B at 2, then A at 2, leaving A at 2 and B at
            // 3.
            var itemToAdd = new List<Pen>(items);
            itemToAdd.Reverse();

            foreach (var item in itemToAdd)
            {
                // Calls the base InsertItem, not this class's override, so no transaction is
                // opened and CollectionChanged is not raised here. Owner and the hook are set on
                // the next lines instead.
                base.InsertItem(index, item);
                item.Owner = Owner;
                item.AsyncPropertyChanged += OnPenAsyncPropertyChanged;
            }
        }

        public void DeleteItemsAt(IEnumerable<Pen> items)
        {
            foreach (var item in items)
            {
                item.AsyncPropertyChanged -= OnPenAsyncPropertyChanged;
                // RemoveItem records its own undo step, raises Remove and unhooks the pen as well.
                RemoveItem(IndexOf(item));
            }
        }

        public void ForEach(Action<Pen> action)
        {
            // Iterating a snapshot lets the action add or remove pens without disturbing the loop.
            foreach (var pen in this.ToArray())
            {
                action.Invoke(pen);
            }
        }

        public Pen Find(Predicate<Pen> predicate)
        {
            // Returns the first snapshot pen the predicate accepts, or null.
            return this.ToArray().FirstOrDefault(pen => predicate.Invoke(pen));
        }

        public List<Pen> FindAll(Predicate<Pen> predicate)
        {
            // Returns a new list, which is empty when nothing matches.
            return this.ToArray().Where(pen => predicate.Invoke(pen)).ToList();
        }

        #region Overrides
        protected override void ClearItems()
        {
            // An empty collection returns before the lock and transaction are created, so no empty
            // undo step is recorded.
            if (this.Count == 0)
            {
                return;
            }
            using (new Lock(Synchronizer))
            {
                // One transaction wraps all the removals, so undo restores the whole clear at
                // once.
                using (var transaction = TransactionSequence.Create(Owner.UndoPolicy, StringsNested.Pens_Clear))
                {
                    while (Count > 0)
                    {
                        // Removing at index 0 until Count reaches zero sends each pen through
                        // RemoveItem's unhooking and notification.
                        RemoveAt(0);
                    }

                    // A null transaction means nothing is recorded, and the changes still apply
                    // without a commit.
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        protected override void RemoveItem(int index)
        {
            using (new Lock(Synchronizer))
            {
                ArrayUtilities.CheckBounds(this, index);
                // The pen is read before removal because it is needed for the undo label and for
                // the event afterwards.
                Pen item = base[index];
                using (Transaction transaction = CollectionCommand<Pen>.CreateTransaction(Owner.UndoPolicy, string.Format("{0} {1}", StringsNested.DeletePen, item.Name), this, index, item, CollectionChangeAction.Remove))
                {
                    item.AsyncPropertyChanged -= OnPenAsyncPropertyChanged;
                    base.RemoveItem(index);
                    // Raised after the base removal, so handlers see the collection without the
                    // pen.
                    NotifyCollectionChanged(CollectionChangeAction.Remove, item);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        protected override void SetItem(int index, Pen item)
        {
            // Any write through the int indexer throws. Callers must remove and insert instead.
            throw new NotSupportedException();
        }

        protected override void InsertItem(int index, Pen item)
        {
            Constraints.ParameterNotNull(item, "item");
            // An index of -1 means append: with three pens, it becomes 3.
            if (index == -1)
            {
                index = Count;
            }
            using (new Lock(Synchronizer))
            {
                using (Transaction transaction = CollectionCommand<Pen>.CreateTransaction(Owner.UndoPolicy, string.Format("{0} {1}", StringsNested.AddPen, item.Name), this, index, item, CollectionChangeAction.Add))
                {
                    base.InsertItem(index, item);
                    // Owner and the relay hook are set only after the base insert succeeds.
                    item.Owner = Owner;
                    item.AsyncPropertyChanged += OnPenAsyncPropertyChanged;
                    NotifyCollectionChanged(CollectionChangeAction.Add, item);

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }
        #endregion

        #region Events
        [field: NonSerialized]
        public event PropertyChangedEventHandler PenAsyncPropertyChanged;

        [field: NonSerialized]
        public event CollectionChangeEventHandler CollectionChanged;

        private void NotifyCollectionChanged(CollectionChangeAction action, Pen element)
        {
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler.Invoke(this, new CollectionChangeEventArgs(action, element));
            }
        }

        private void OnPenAsyncPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var handler = PenAsyncPropertyChanged;
            if (handler != null)
            {
                // Forwards the pen as sender; a sender that is not a Pen arrives as null.
                handler.Invoke(sender as Pen, propertyChangedEventArgs);
            }
        }

        #endregion

        #region IReorderingCollection

        public void MoveUp(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // Parameter validation
            if (index < 1 || index >= InnerList.Count)
            {
                throw new ArgumentOutOfRangeException("index", StringsNested.ArgumentOutOfRange);
            }

            Pen currentPen = InnerList[index];

            // The transaction gets the upper slot, index-1, with true marking an upward move.
            using (var transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(StringsNested.PenUp, currentPen.Name), this, index - 1, true))
            {

                Pen aboveEntityThatIsShownEarlier = InnerList[index - 1];
                // Writes InnerList directly, because SetItem throws. For example, MoveUp(2) on
                // A,B,C gives A,C,B.
                InnerList[index] = aboveEntityThatIsShownEarlier;
                InnerList[index - 1] = currentPen;
                // The Refresh event carries the pen that was displaced, here B, not the pen that
                // moved.
                NotifyCollectionChanged(CollectionChangeAction.Refresh, aboveEntityThatIsShownEarlier);

                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }

        public void MoveDown(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // Parameter validation
            if (index < 0 || index >= InnerList.Count - 1)
            {
                throw new ArgumentOutOfRangeException("index", StringsNested.ArgumentOutOfRange);
            }

            Pen currentPen = InnerList[index];
            using (var transaction = ReorderingCollectionCommand.CreateTransaction(Owner.UndoPolicy, StringUtilities.Format(StringsNested.PenDown, currentPen.Name), this, index + 1, false))
            {

                Pen belowEntityThatIsShownLater = InnerList[index + 1];
                // For example, MoveDown(0) on A,B,C gives B,A,C, and the event carries B.
                InnerList[index] = belowEntityThatIsShownLater;
                InnerList[index + 1] = currentPen;
                NotifyCollectionChanged(CollectionChangeAction.Refresh, belowEntityThatIsShownLater);

                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }
        #endregion

        #region Methods

        public IList<string> GetPenNames()
        {
            var result = new List<string>(Count);
            // Goes through the snapshot enumerator and collects FullName rather than Name, in list
            // order.
            foreach (Pen item in this)
            {
                result.Add(item.FullName);
            }

            return result;
        }
        #endregion
    }
}
