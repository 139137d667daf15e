namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Tools.Collections;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using Strings = Ralvatix.Reporting.Core.Resources.Strings;

    /// <summary>
    /// Represents the collection of rows of the given table.
    /// </summary>
    internal class TableRowsCollection : XmlSerializableOwnedItemsCollection<TableSection, TableRow, SingleThreadSynchronizer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableRowsCollection"/> class.
        /// </summary>
        public TableRowsCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRowsCollection"/> class.
        /// </summary>
        /// <param name="owner">Owner table of the collection.</param>
        public TableRowsCollection(TableSection owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRowsCollection"/> class.
        /// </summary>
        /// <param name="rows">List of rows to initialize collection with.</param>
        public TableRowsCollection(IList<TableRow> rows)
            : base(rows)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRowsCollection"/> class.
        /// </summary>
        /// <param name="owner">Owner table of the collection.</param>
        /// <param name="rows">List of rows to initialize collection with.</param>
        public TableRowsCollection(TableSection owner, IList<TableRow> rows)
            : base(owner, rows)
        {
        }

        /// <summary>
        /// The owner table (if any).
        /// </summary>
        public TableReportItem OwnerTable
        {
            get
            {
                // A section that belongs to no table yields null, and inserted rows then get no
                // table.
                if (Owner == null)
                {
                    return null;
                }
                else
                {
                    return Owner.Owner;
                }
            }
        }

        /// <summary>
        /// Inserts a new row into the table.
        /// </summary>
        /// <param name="index">Index before which to insert the item. -1 indicates number of rows at insert time.</param>
        /// <param name="row">Row to insert.</param>
        protected override void InsertItem(int index, TableRow row)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            CollectionConstraints.ValidateInsert<TableRow>(InnerList, index, row);

            int actualIndex = index;
            if (actualIndex == -1)
            {
                actualIndex = InnerList.Count;
            }

            using (Transaction tran = CollectionCommand<TableRow>.CreateTransaction(UndoPolicy, Strings.TableRowAdded, this, actualIndex, row, CollectionChangeAction.Add))
            {
                base.InsertItem(actualIndex, row);
                // The row must be linked to the table before the section is notified, so handlers
                // see a row that already has its table.
                row.OnAddedToTable(OwnerTable);
                OnTableRowAdded(actualIndex);

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Removes a row from the table and fires appropriate event.
        /// </summary>
        /// <param name="index">Index of the row to remove.</param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            if (index < 0 || index >= Count)
            {
                return;
            }

            TableRow removedRow = InnerList[index];

            using (Transaction tran = CollectionCommand<TableRow>.CreateTransaction(UndoPolicy, Strings.TableRowRemoved, this, index, removedRow, CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);

                OnTableRowRemoved(index, removedRow);

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Notifies the table about the row removed event.
        /// </summary>
        /// <param name="index">Removed row index.</param>
        /// <param name="removedRow">Row being removed.</param>
        private void OnTableRowRemoved(int index, TableRow removedRow)
        {
            // During undo or redo the section is not notified, because the recorded commands
            // restore cells and spans themselves and repeating the work would do it twice.
            if (Owner != null && !UndoManager.Instance.IsInOperation)
            {
                Owner.OnRowRemoved(index, removedRow);
            }
        }

        /// <summary>
        /// Notifies the table about row addition.
        /// </summary>
        /// <param name="index">Index of the row.</param>
        private void OnTableRowAdded(int index)
        {
            if (Owner != null && !UndoManager.Instance.IsInOperation)
            {
                Owner.OnRowAdded(index);
            }
        }
    }
}
