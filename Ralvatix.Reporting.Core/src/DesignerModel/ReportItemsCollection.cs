/*
 * Keeps the ordered list of report items that belong to one container, along with each item's
 * owner link and z-index stacking order. Insertions and removals tell the owner before and after
 * the change and run inside undo transactions. An inserted item with z-index 0 gets the next free
 * value, and a removal closes the gap it leaves. BringReportItemToFront and SendReportItemToBack
 * move one item and shift the items between its old and new positions by one. A nested undo
 * command reverses those moves. XML reading and writing go through a serialization helper, and
 * ownership is restored on the loaded items afterwards.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    internal class ReportItemsCollection : OwnedItemsCollection<IInternalReportItemsContainer, ReportItem, SingleThreadSynchronizer>, IXmlSerializable
    {
        /// <summary>
        /// Creates an empty collection with no owner, so added items get a null Owner and no owner
        /// notifications are raised.
        /// </summary>
        public ReportItemsCollection():
            base(null, new List<ReportItem>())
        {
        }

        public ReportItemsCollection(IInternalReportItemsContainer owner):
            base(owner, new List<ReportItem>())
        {}

        /// <summary>
        /// Uses the given list as inner storage and, when an owner is given, points every item in
        /// it at that owner; with a null owner the items' Owner values are left as they are.
        /// </summary>
        public ReportItemsCollection(IInternalReportItemsContainer owner, IList<ReportItem> items):
            base(owner, items)
        {
            if (owner != null)
            {
                foreach(ReportItem reportItem in items)
                {
                    reportItem.Owner = owner;
                }
            }
        }

        #region IXmlSerializable implementation
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The helper fills InnerList directly and bypasses InsertItem, so there is no reuse
            // check, undo step, z-index assignment or owner notification; the loop below restores
            // the owner links.
            ReportItemsCollectionSerializationHelper.Read(InnerList, reader);

            foreach (ReportItem item in InnerList)
            {
                item.Owner = Owner;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            ReportItemsCollectionSerializationHelper.Write(InnerList, writer);
        }
        #endregion

        /// <summary>
        /// Takes the current highest z-index for the item, and every item above its old position
        /// drops by one; with A=1, B=2, C=3, bringing A to the front gives B=1, C=2, A=3.
        /// </summary>
        public void BringReportItemToFront(ReportItem itemInAction)
        {
            Constraints.CheckNotNull(itemInAction, "itemInAction");

            IncreaseReportItemZindex(itemInAction, itemInAction.ZIndex, GetMaxZIndex());
        }

        /// <summary>
        /// Moves the item to z-index 1 and raises by one every item that was below it; with A=1,
        /// B=2, C=3, sending C to the back gives C=1, A=2, B=3.
        /// </summary>
        public void SendReportItemToBack(ReportItem itemInAction)
        {
            Constraints.CheckNotNull(itemInAction, "itemInAction");

            DecreaseReportItemZindex(itemInAction, 1, itemInAction.ZIndex);
        }

        /// <summary>
        /// The items are deep-cloned, and the constructor used here points each clone at newOwner
        /// when newOwner is not null.
        /// </summary>
        public ReportItemsCollection Clone(IInternalReportItemsContainer newOwner)
        {
            IList<ReportItem> clonedInnerList = ArrayUtilities.DeepClone(this.InnerList);

            return new ReportItemsCollection(newOwner, clonedInnerList);
        }

        protected override void InsertItem(int index, ReportItem item)
        {
           // The whole insertion runs under the synchronizer lock: validation, owner
           // pre-notification, the undoable insert, z-index assignment and post-notification.
           using (new Lock(Synchronizer))
           {
               Constraints.CheckNotIsReadOnly(IsReadOnly);
               CollectionConstraints.ValidateInsert(InnerList, index, item);

               // An item that still has an Owner is rejected, so one item cannot sit in two
               // containers at once; it has to be removed from its old container first.
               if (item.Owner != null)
                   throw new ArgumentReusingException("item", Strings.ReportItemReusing);

               // An index of -1 is treated as an append at the end of the list.
               int effIndex = index;
               if (effIndex == -1)
               {
                   effIndex = InnerList.Count;
               }

               if (Owner != null)
               {
                   // The owner is told before the list changes, and again after the item is stored
                   // and linked.
                   Owner.OnReportItemChanging(item, CollectionChangeAction.Add);
               }

               // The transaction records the index and the item for the add. Commit is reached
               // only when a transaction object was returned and every step inside has succeeded.
               using (Ralvatix.Tools.UndoServices.Transaction transaction = Ralvatix.Tools.UndoServices.CollectionCommand<ReportItem>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.ReportItemAdded, item.Name), this, effIndex, item, CollectionChangeAction.Add))
               {
                    base.InsertItem(effIndex, item);
                    item.Owner = Owner;

                    // While the undo manager reports an operation in progress, the item keeps the
                    // ZIndex it already carries and is not renumbered.
                    if (!Ralvatix.Tools.UndoServices.UndoManager.Instance.IsInOperation)
                    {
                        AssignNextZIndexIfNeeded(item);    
                    }
                    

                   if (Owner != null)
                   {
                       Owner.OnReportItemChanged(item, CollectionChangeAction.Add);
                   }

                   if (transaction != null)
                       transaction.Commit();
               }
           }
        }

        /// <summary>
        /// Unlike InsertItem, an out-of-range index is ignored silently instead of throwing.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            if (index < 0 || index >= Count)
                return;

            ReportItem itemToRemove = InnerList[index];

            if (Owner != null)
            {
                Owner.OnReportItemChanging(itemToRemove, CollectionChangeAction.Remove);
            }
            using (Ralvatix.Tools.UndoServices.Transaction transaction = CollectionCommand<ReportItem>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.ReportItemRemoved, itemToRemove.Name), this, index, itemToRemove, CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);
                itemToRemove.Owner = null;
                
                // Closes the gap left by the removed item: every item stacked above it moves down
                // one, so removing B=2 from A=1, B=2, C=3 leaves A=1, C=2.
                foreach (ReportItem item in this)
                {
                    if (item.ZIndex > itemToRemove.ZIndex)
                    {
                        item.ZIndex--;
                    }
                }

                if (Owner != null)
                {
                    Owner.OnReportItemChanged(itemToRemove, CollectionChangeAction.Remove);
                }

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Replacing an item in place is not supported, so every change goes through InsertItem and
        /// RemoveItem with their owner, undo and z-index handling.
        /// </summary>
        protected override void SetItem(int index, ReportItem item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Raises itemInAction from initialZindex to newZindex and lowers by one every other item
        /// in the range (initialZindex, newZindex], so the set of values in use stays the same.
        /// Called by BringReportItemToFront and by the undo of a lowering move.
        /// </summary>
        private void IncreaseReportItemZindex(ReportItem itemInAction, int initialZindex, int newZindex)
        {
            if (!Contains(itemInAction))
            {
                throw new ReportingException(Strings.ReportItemNotFoundInContainer);
            }

            if (initialZindex > newZindex)
            {
                throw new InvalidOperationException(Strings.CannotIncreaseZindex);
            }

            // An equal value is a no-op with no undo record; it must return here because the undo
            // command rejects equal values.
            if (initialZindex == newZindex)
            {
                return;
            }

            using (Ralvatix.Tools.UndoServices.Transaction transaction = ReportItemsZindexReorderingUndoCommand.CreateTransaction(UndoPolicy, Strings.ReportItemsReordered, this, itemInAction, itemInAction.ZIndex, newZindex))
            {
                foreach (ReportItem item in this)
                {
                    if (item == itemInAction)
                    {
                        item.ZIndex = newZindex;
                    }
                    else if (item.ZIndex > initialZindex && item.ZIndex <= newZindex)
                    {
                        item.ZIndex--;
                    }
                }
                
                OnReportItemZindexChanged(itemInAction);

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// The mirror of IncreaseReportItemZindex, with the new value passed before the initial
        /// one. It lowers itemInAction to newZindex and raises by one every other item in the range
        /// [newZindex, initialZindex).
        /// </summary>
        private void DecreaseReportItemZindex(ReportItem itemInAction, int newZindex, int initialZindex)
        {
            if (!Contains(itemInAction))
            {
                throw new ReportingException(Strings.ReportItemNotFoundInContainer);
            }

            if (initialZindex < newZindex)
            {
                throw new InvalidOperationException(Strings.CannotDecreaseZindex);
            }

            if (initialZindex == newZindex)
            {
                return;
            }

            using (Ralvatix.Tools.UndoServices.Transaction transaction = ReportItemsZindexReorderingUndoCommand.CreateTransaction(UndoPolicy, Strings.ReportItemsReordered, this, itemInAction, itemInAction.ZIndex, newZindex))
            {
                foreach (ReportItem item in this)
                {
                    if (item == itemInAction)
                    {
                        item.ZIndex = newZindex;
                    }
                    else if (item.ZIndex >= newZindex && item.ZIndex < initialZindex)
                    {
                        item.ZIndex++;
                    }
                }

                OnReportItemZindexChanged(itemInAction);

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Forwards the change to the owner and does nothing when the collection is detached.
        /// </summary>
        private void OnReportItemZindexChanged(ReportItem itemInAction)
        {
            if (Owner != null)
            {
                Owner.OnReportItemZindexChanged(itemInAction);
            }
        }

        /// <summary>
        /// Returns Int32.MinValue for an empty collection. The raise only goes ahead after Contains
        /// has succeeded, so the collection is never empty at that point.
        /// </summary>
        private int GetMaxZIndex()
        {
            int result = Int32.MinValue;

            foreach (ReportItem item in this)
            {
                if (item.ZIndex > result)
                {
                    result = item.ZIndex;
                }
            }

            return result;
        }

        /// <summary>
        /// Only an item with ZIndex 0 gets a value: one above the highest z-index among
        /// Owner.ReportItems, or 1 when there is no owner or no positive z-index. The new item
        /// itself is still 0 here, so it does not affect the maximum. For example, existing values
        /// 1 and 4 give the new item 5.
        /// </summary>
        private void AssignNextZIndexIfNeeded(ReportItem item)
        {
            if (item.ZIndex == 0)
            {
                int maxZIndex = 0;
                if (Owner != null)
                {
                    foreach (ReportItem reportItem in Owner.ReportItems)
                    {
                        if (reportItem.ZIndex > maxZIndex)
                        {
                            maxZIndex = reportItem.ZIndex;
                        }
                    }
                }
                item.ZIndex = maxZIndex + 1;
            }
        }

        /// <summary>
        /// Undo record for a single z-index move. It stores the item and its values before and
        /// after the move, and it undoes by running the opposite move, which also shifts the
        /// neighbouring items back.
        /// </summary>
        private class ReportItemsZindexReorderingUndoCommand : UndoCommand
        {
            private ReportItemsZindexReorderingUndoCommand(string name, ReportItemsCollection targetCollection, ReportItem targetReportItem, int initialZindexValue, int newZindexValue)
                : base(name, targetCollection)
            {
                Constraints.CheckNotNullOrEmpty(name, "name");
                Constraints.CheckNotNull(targetCollection, "targetCollection");
                Constraints.CheckNotNull(targetReportItem, "targetReportItem");

                // Equal values would describe no move and make DoUndo do nothing. The z-index
                // methods return before creating a transaction in that case.
                if (initialZindexValue == newZindexValue)
                {
                    throw new ArgumentException(Strings.InitialAndNewZindexValuesMustBeDifferent);
                }

                this.TargetReportItem = targetReportItem;
                this.InitialZindexValue = initialZindexValue;
                this.NewZIndexValue = newZindexValue;
            }

            public ReportItemsCollection TargetCollection
            {
                get { return (ReportItemsCollection)Target; }
            }

            public ReportItem TargetReportItem
            {
                get;
                private set;
            }

            public int InitialZindexValue
            {
                get;
                private set;
            }


            public int NewZIndexValue
            {
                get;
                private set;
            }

            /// <summary>
            /// Returns null when there is no policy or it cannot undo; callers then skip Commit,
            /// and the move still runs without being recorded.
            /// </summary>
            public static Transaction CreateTransaction(UndoPolicy policy, string name, ReportItemsCollection reportItemsCollection, ReportItem reportItem, int initialZindex, int newZindex)
            {
                if (policy != null && policy.CanUndo())
                {
                    var command = new ReportItemsZindexReorderingUndoCommand(name, reportItemsCollection, reportItem, initialZindex, newZindex);
                    var cookie = policy.BeginTransaction(command);
                    return new Transaction(cookie, policy);
                }

                return null;
            }

            /// <summary>
            /// A raise is undone by lowering the item back and a lowering by raising it; for
            /// example, a move from 1 to 3 is undone by DecreaseReportItemZindex(item, 1, 3).
            /// </summary>
            protected override void DoUndo()
            {
                if (NewZIndexValue > InitialZindexValue)
                {
                    TargetCollection.DecreaseReportItemZindex(TargetReportItem, InitialZindexValue, NewZIndexValue);
                }
                else if (NewZIndexValue < InitialZindexValue)
                {
                    TargetCollection.IncreaseReportItemZindex(TargetReportItem, NewZIndexValue, InitialZindexValue);
                }
            }

            /// <summary>
            /// Swaps the initial and new values, so running DoUndo on the result repeats the
            /// original move.
            /// </summary>
            protected override UndoCommand CreateReversed()
            {
                return new ReportItemsZindexReorderingUndoCommand(Name, TargetCollection, TargetReportItem, NewZIndexValue, InitialZindexValue);
            }
        }
    }
}
