/*
 * Keeps a chart's series groupings and ties each item's Owner to the collection's owner.
 * InsertItem, RemoveItem and SetItem follow one pattern: check read-only, open an undo transaction
 * through CollectionCommand under UndoPolicy, change the base list, update the Owner links, notify
 * the owning chart, then commit. The finally block disposes the transaction whether or not Commit
 * was reached. Clearing the owner link on removal is what lets an item be inserted again later.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Constraints = Ralvatix.Tools.Utilities.Constraints;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// Series groupings owned by a chart; every insert, remove and replace is recorded for undo
    /// and reported to the owning chart.
    /// </summary>
    public class SeriesGroupings : XmlSerializableOwnedItemsCollection<ChartReportItem, SeriesGrouping, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
    {
        /// <summary>
        /// Without an owner, inserts still set item.Owner to null, and no chart is notified.
        /// </summary>
        public SeriesGroupings()
            : base()
        {
        }

        public SeriesGroupings(ChartReportItem owner)
            : base(owner)
        {
        }

        public SeriesGroupings(IList<SeriesGrouping> items)
            : base(items)
        {
        }

        public SeriesGroupings(ChartReportItem owner, IList<SeriesGrouping> items)
            : base(owner, items)
        {
        }

        /// <summary>
        /// Written to RDL only when the chart has series groupings.
        /// </summary>
        public bool IsOverridden
        {
            get { return Count > 0; }
        }

        #region Commands && overridings

        protected override void InsertItem(int index, SeriesGrouping item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            CollectionConstraints.ValidateInsert(InnerList, index, item);
            // Any owned item is rejected, including one already in this collection, so the same
            // grouping cannot be inserted twice.
            if (item.Owner != null)
                throw new ArgumentReusingException("item", Strings.ChartSeriesReusing);

            Transaction command;

            // An index of -1 means append: with 3 items it becomes 3, and that index is what the
            // undo command and OnSeriesGroupingAdded receive.
            int insertIndex = index;
            if (insertIndex == -1)
                insertIndex = InnerList.Count;
            // CreateTransaction may return null, as the checks below allow; the change then runs
            // without an undo record.
            command = CollectionCommand<SeriesGrouping>.CreateTransaction(UndoPolicy, Strings.SeriesGroupingAdded, this, insertIndex, item, CollectionChangeAction.Add);
            try
            {
                base.InsertItem(insertIndex, item);

                // The owner is set after the base insert, and the chart is notified last, so the
                // chart sees the item already listed and owned.
                item.Owner = Owner;
                if (Owner != null)
                    Owner.OnSeriesGroupingAdded(insertIndex, item);

                if (command != null)
                    command.Commit();
            }
            finally
            {
                // If the base insert or the chart handler throws, Commit is skipped but the
                // transaction is still disposed.
                if (command != null)
                    command.Dispose();
            }
        }

        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            if (index < 0 || index >= Count)
                return;
            // The item is read before removal so the undo command and the chart notification can
            // still refer to it.
            SeriesGrouping removedItem = InnerList[index];
            Transaction command = CollectionCommand<SeriesGrouping>.CreateTransaction(UndoPolicy, Strings.SeriesGroupingRemoved, this, index, removedItem, CollectionChangeAction.Remove);
            try
            {
                base.RemoveItem(index);

                // Clearing the owner lets the removed grouping pass the reuse check when it is
                // inserted again.
                removedItem.Owner = null;
                if (Owner != null)
                    Owner.OnSeriesGroupingRemoved(index, removedItem);
                if (command != null)
                    command.Commit();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }

        protected override void SetItem(int index, SeriesGrouping item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            if (index < 0 || index >= Count)
                return;
            SeriesGrouping oldValue = InnerList[index];

            // Replacing an item with itself or an equal one returns here, before the reuse check
            // that would otherwise throw for the already-owned item.
            if (Equals(oldValue, item)) return;
            if (item.Owner != null)
                throw new ArgumentReusingException("item", Strings.ChartSeriesReusing);

            // The undo record stores the old value with a Remove action under the
            // SeriesGroupingChanged label.
            Transaction command = CollectionCommand<SeriesGrouping>.CreateTransaction(UndoPolicy, Strings.SeriesGroupingChanged, this, index, oldValue, CollectionChangeAction.Remove);
            try
            {
                // As with insert and remove, the replaced item's Owner is cleared and the
                // new item's Owner is set here.
                base.SetItem(index, item);
                oldValue.Owner = null;
                item.Owner = Owner;
                if (Owner != null)
                    Owner.OnSeriesGroupingChanged(index, item);
                if (command != null)
                    command.Commit();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }

        #endregion
    }
}
