/*
 * Holds a chart series' data points and records each insert, remove and replace as an undo
 * transaction when the undo policy supplies one. Unlike the category grouping collection, it sets
 * no Owner on items, runs no reuse check and calls no owner callback. Each change is just the base
 * list operation inside the transaction.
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
    public class DataPointsCollection : XmlSerializableOwnedItemsCollection<ChartSeries, DataPoint, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
    {
        public DataPointsCollection()
            : base()
        {
        }

        public DataPointsCollection(ChartSeries owner)
            : base(owner)
        {
        }

        public DataPointsCollection(IList<DataPoint> items)
            : base(items)
        {
        }

        public DataPointsCollection(ChartSeries owner, IList<DataPoint> items)
            : base(owner, items)
        {
        }

        #region Commands

        protected override void InsertItem(int index, DataPoint item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            CollectionConstraints.ValidateInsert(InnerList, index, item);

            Transaction command;

            int insertIndex = index;
            // -1 appends. With five points present, the point goes in at index 5 and the undo
            // record stores 5.
            if (insertIndex == -1)
                insertIndex = InnerList.Count;
            command = CollectionCommand<DataPoint>.CreateTransaction(UndoPolicy, Strings.DataPointAdded, this, insertIndex, item, CollectionChangeAction.Add);
            try
            {
                base.InsertItem(insertIndex, item);
                // Committed only if the base insert returns; an exception leaves the transaction
                // to be disposed uncommitted in the finally block.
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

            // Out-of-range indexes are silently ignored, and no transaction is created.
            if (index<0 || index>=Count)
                return;
            // Read before removal so the undo record still holds the removed point.
            DataPoint removedItem = InnerList[index];
            Transaction command = CollectionCommand<DataPoint>.CreateTransaction(UndoPolicy, Strings.DataPointRemoved, this, index, removedItem, CollectionChangeAction.Remove);
            try
            {
                base.RemoveItem(index);
                if (command != null)
                    command.Commit();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }

        protected override void SetItem(int index, DataPoint item)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            if (index<0 || index>=Count)
                return;
            DataPoint oldValue = InnerList[index];

            // Replacing a point with an equal one returns early and records nothing.
            if (Equals(oldValue, item)) return;
            
            // Both the old and the new point are recorded, together with the slot index.
            Transaction command = CollectionCommand<DataPoint>.CreateTransaction(UndoPolicy, Strings.DataPointChanged, this, index, oldValue, item);
            try
            {
                base.SetItem(index, item);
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
