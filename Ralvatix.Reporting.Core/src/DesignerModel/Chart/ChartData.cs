/*
 * Keeps the ordered list of series that belong to a chart and turns each insert, remove and
 * replace into an undoable transaction. Each override checks the read-only flag, opens a
 * transaction through CollectionCommand, applies the base change, moves Owner links between the
 * series and the chart, calls back into the chart, and commits. The finally blocks dispose the
 * transaction whether or not it was committed. Owner links matter because insert rejects a series
 * whose Owner is already set, so remove and replace clear it on the series they release. While
 * loading, insert skips per-series callbacks, and OnFinishedLoading sends one notification
 * instead.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Constraints = Ralvatix.Tools.Utilities.Constraints;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    /// <summary>
    /// The chart's series collection, with undo for every insert, remove and replace, and
    /// notifications to the owning chart.
    /// </summary>
    public class ChartData : XmlSerializableOwnedItemsCollection<ChartReportItem, ChartSeries, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
    {
        public ChartData()
            : base()
        {
        }

        public ChartData(ChartReportItem owner)
            : base(owner)
        {
        }

        public ChartData(IList<ChartSeries> items)
            : base(items)
        {
        }

        public ChartData(ChartReportItem owner, IList<ChartSeries> items)
            : base(owner, items)
        {
        }

        #region Commands && overridings

        /// <summary>
        /// Validation runs before the transaction is created, so input that is rejected throws
        /// without leaving any undo entry.
        /// </summary>
        protected override void InsertItem(int index, ChartSeries item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            CollectionConstraints.ValidateInsert(InnerList, index, item);
            // A series already owned by a chart cannot be inserted again.
            if (item.Owner != null)
                throw new ArgumentReusingException("item", Strings.ChartSeriesReusing);

            Transaction command;

            int insertIndex = index;
            // -1 appends at the current end.
            if (insertIndex == -1)
                insertIndex = InnerList.Count;
            // The transaction gets the resolved index, not the raw argument: with 4 series, an
            // index of -1 is recorded as 4.
            command = CollectionCommand<ChartSeries>.CreateTransaction(UndoPolicy, Strings.ChartSeriesAdded, this, insertIndex, item, CollectionChangeAction.Add);
            try
            {
                base.InsertItem(insertIndex, item);

                // Owner is set only after the base insert succeeds; if that insert throws, the
                // series stays unowned and the transaction is disposed without a commit.
                item.Owner = Owner;
                // While loading, the chart is not told about each added series; it gets a single
                // OnChartDataFinishedLoading call instead.
                if ((Owner != null) && !IsLoading)
                    Owner.OnChartSeriesAdded(insertIndex, item);

                if (command != null)
                    command.Commit();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }

        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // An out-of-range index returns quietly, with no exception and no undo entry.
            if (index<0 || index>=Count)
                return;
            // The series is read before the base removal, because afterwards the index no longer
            // refers to it.
            ChartSeries removedItem = InnerList[index];
            Transaction command = CollectionCommand<ChartSeries>.CreateTransaction(UndoPolicy, Strings.ChartSeriesRemoved, this, index, removedItem, CollectionChangeAction.Remove);
            try
            {
                base.RemoveItem(index);

                // Clearing Owner lets this series be inserted again later, since InsertItem
                // rejects any series that still has an owner.
                removedItem.Owner = null;
                // Removal notifies the owner even during loading, unlike insert.
                if (Owner != null)
                    Owner.OnChartSeriesRemoved(index, removedItem);
                if (command != null)
                    command.Commit();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }

        protected override void SetItem(int index, ChartSeries item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            if (index<0 || index>=Count)
                return;
            ChartSeries oldValue = InnerList[index];

            // Equal replacement is skipped, so no undo entry is created.
            if (Equals(oldValue, item)) return;

            // Unlike insert and remove, this transaction receives both the old and the new series.
            Transaction command = CollectionCommand<ChartSeries>.CreateTransaction(UndoPolicy, Strings.ChartSeriesChanged, this, index, oldValue, item);
            try
            {
                base.SetItem(index, item);
                // The replaced series is released and the new one adopted before the chart is told
                // which series now sits at the index.
                oldValue.Owner = null;
                item.Owner = Owner;
                if (Owner != null)
                    Owner.OnChartSeriesChanged(index, item);
                if (command != null)
                    command.Commit();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }

        protected override void OnFinishedLoading()
        {
            // Lets the chart handle all loaded series at once after deserialization.
            if (Owner != null)
                Owner.OnChartDataFinishedLoading();
        }

        #endregion
    }
}
