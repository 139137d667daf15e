namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Tools.Collections;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;
    using Strings = Ralvatix.Reporting.Core.Resources.Strings;

    /// <summary>
    /// Represents the collection of columns of the given table.
    /// </summary>
    internal class TableColumnsCollection : XmlSerializableOwnedItemsCollection<TableReportItem, TableColumn, SingleThreadSynchronizer>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnsCollection"/> class.
        /// </summary>
        public TableColumnsCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnsCollection"/> class.
        /// </summary>
        /// <param name="owner">Owner table of the collection.</param>
        public TableColumnsCollection(TableReportItem owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnsCollection"/> class.
        /// </summary>
        /// <param name="columns">List of columns to initialize collection with.</param>
        public TableColumnsCollection(IList<TableColumn> columns)
            : base(columns)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnsCollection"/> class.
        /// </summary> 
        /// <param name="owner">Owner table of the collection.</param>
        /// <param name="columns">List of columns to initialize collection with.</param>
        public TableColumnsCollection(TableReportItem owner, IList<TableColumn> columns)
            : base(owner, columns)
        {
        }

        /// <summary>
        /// Inserts a new column into the table.
        /// </summary>
        /// <param name="index">Index before which to insert the item. -1 indicates number of columns at insert time.</param>
        /// <param name="column">Column to insert.</param>
        protected override void InsertItem(int index, TableColumn column)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);
            CollectionConstraints.ValidateInsert<TableColumn>(InnerList, index, column);

            // An index of -1 means append; it becomes the current count so undo records a real
            // position.
            int actualIndex = index;
            if (actualIndex == -1)
            {
                actualIndex = InnerList.Count;
            }

            using (Transaction tran = CollectionCommand<TableColumn>.CreateTransaction(UndoPolicy, Strings.TableColumnAdded, this, actualIndex, column, CollectionChangeAction.Add))
            {
                // The column is inserted before the table hears of it, so the table can use the
                // index to insert a cell into every row.
                base.InsertItem(actualIndex, column);
                OnColumnAdded(actualIndex);

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Removes a column from the table and fires appropriate event.
        /// </summary>
        /// <param name="index">Index of the column to remove.</param>
        protected override void RemoveItem(int index)
        {
            Constraints.CheckNotIsReadOnly(IsReadOnly);

            // An index out of range is ignored silently instead of throwing.
            if (index < 0 || index >= Count)
            {
                return;
            }

            // The column is read before removal because the table handler needs both the object
            // and its former index.
            TableColumn removedCol = InnerList[index];

            using (Transaction tran = CollectionCommand<TableColumn>.CreateTransaction(UndoPolicy, Strings.TableRowRemoved, this, index, removedCol, CollectionChangeAction.Remove))
            {
                base.RemoveItem(index);

                OnColumnRemoved(removedCol, index);

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Fires event of removal of the column.
        /// </summary>
        /// <param name="removedColumn">Column being removed.</param>
        /// <param name="index">Index of the removed column.</param>
        private void OnColumnRemoved(TableColumn removedColumn, int index)
        {
            if (Owner != null)
            {
                Owner.OnTableColumnRemoved(removedColumn, index);
            }
        }

        /// <summary>
        /// Fires event of addition of the column.
        /// </summary>
        /// <param name="index">Index of the item added.</param>
        private void OnColumnAdded(int index)
        {
            if (Owner != null)
            {
                Owner.OnTableColumnAdded(index);
            }
        }
    }
}
