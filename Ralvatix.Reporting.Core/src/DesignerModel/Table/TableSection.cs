namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
    using System;
    using System.Collections.Generic;

    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
    using Ralvatix.Reporting.Core.Resources;
    using Ralvatix.Tools.UndoServices;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Represents a section of the table. Table may have header, body and footer.
    /// </summary>
    internal abstract class TableSection : ModelItem
    {
        /// <summary>
        /// Reference to the owner if any.
        /// </summary>
        private TableReportItem _owner;

        /// <summary>
        /// Collection of the table rows.
        /// </summary>
        private TableRowsCollection _tableRows;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableSection"/> class. 
        /// Constructor is protected since the table section is supposed to be used as base class only.
        /// </summary>
        protected TableSection()
        {
            // The row collection is owned by this section from the start, so rows added later can
            // reach the table.
            _tableRows = new TableRowsCollection(this);

            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableSection"/> class. 
        /// Constructor is protected since the table section is supposed to be used as base class only.
        /// </summary>
        /// <param name="owner">Owner report.</param>
        protected TableSection(TableReportItem owner)
            : this()
        {
            // Assigning the field directly skips RenewOwnerTableReferences; there are no rows yet
            // to update.
            _owner = owner;
        }

        /// <summary>
        /// Owner report of the item (or null).
        /// </summary>
        public TableReportItem Owner
        {
            get
            {
                return _owner;
            }

            set
            {
                _owner = value;
                // Every row and cell is repointed at the new table, or at null when the section is
                // detached.
                RenewOwnerTableReferences();
            }
        }

        /// <summary>
        /// List of rows within the section.
        /// </summary>
        public IList<TableRow> TableRows { get { return _tableRows; } }

        /// <summary>
        /// External services provided.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                if (Owner == null)
                {
                    return null;
                }

                return Owner.ExternalServices;
            }
        }

        /// <summary>
        /// Returns the row via indexing operator
        /// </summary>
        public TableRow this[int row]
        {
            get
            {
                return _tableRows[row];
            }
        }

        /// <summary>
        /// Returns the cell via indexing operator
        /// </summary>
        public TableCell this[int row, int col]
        {
            get
            {
                return _tableRows[row].Cells[col];
            }
        }

        /// <summary>
        /// Determines whether the item has unsaved changes. 
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }

                if (_tableRows.IsDirty)
                {
                    return true;
                }

                return false;
            }

            set
            {
                base.IsDirty = value;
            }
        }

        #region Events

        /// <summary>
        /// Event raised when the table row is resized. Event is registered by the UI.
        /// </summary>
        public event EventHandler<TableRowColDimensionEventArgs> RowHeightChanged;

        /// <summary>
        /// Event raised whenever the row is added into the table. The event is not raised when 
        /// new table is being loaded from Xml.
        /// </summary>
        public event EventHandler<TableRowColEventArgs> RowAdded;

        /// <summary>
        /// Event raised before the row is being removed from the table. This event is not raised when 
        /// the whole table is about to be removed.
        /// </summary>
        public event EventHandler<TableRowColEventArgs> RowRemoved;

        /// <summary>
        /// Event raised whenever the column span is changed. The event is not raised when 
        /// new table is being loaded from Xml.
        /// </summary>
        public event EventHandler<TableCellColSpanEventArgs> CellColSpanChanged;

        /// <summary>
        /// Event raised whenever the nested report item of a cell is changed. The event is not raised when 
        /// new table is being loaded from Xml nor when the whole row is being added.
        /// </summary>
        public event EventHandler<TableCellReportItemEventArgs> CellNestedReportItemChanged;

        #endregion Events

        /// <summary>
        /// Marks the item as not dirty.
        /// </summary>
        public override void ResetDirty()
        {
            base.ResetDirty();
            _tableRows.ResetDirty();
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        public override object Clone()
        {
            TableSection clone = (TableSection)base.Clone();

            #region initialization of unintialized collections and values amd events

            // Rows are deep-cloned and owned by the clone, so both sections never share a row.
            clone._tableRows = new TableRowsCollection(ArrayUtilities.DeepClone<TableRow>(_tableRows)) { Owner = clone };

            // Handlers attached to the original must not fire for the copy.
            clone.RowHeightChanged = null;
            clone.RowAdded = null;
            clone.RowRemoved = null;
            clone.CellColSpanChanged = null;
            clone.CellNestedReportItemChanged = null;

            #endregion Initialization of unintialized collections and values

            // The serializer delegates copied by the base clone still point at the original's row
            // collection.
            clone.RegisterXmlSerializableMembers();

            return clone;
        }

        /// <summary>
        /// Adds the nested report items to the given collection.
        /// </summary>
        /// <remarks>
        /// Nested report items are added to the given collection. If there is 
        /// no nested report item, no item is added. This method is useful
        /// when dealing with things like renaming and reporting all report items
        /// in given container.
        /// </remarks>
        /// <param name="embeddedItems">Collection to add embedded items in.</param>
        public void AcquireNestedReportItemsFromSection(ICollection<ReportItem> embeddedItems)
        {
            foreach (TableRow row in TableRows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    if (cell.NestedReportItem != null)
                    {
                        embeddedItems.Add(cell.NestedReportItem);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all rows from the table, without events. Requires write-lock
        /// of the item.
        /// </summary>
        internal void RemoveAllRows()
        {
            // Removing from the end keeps the remaining indices valid during the loop; each
            // removal still goes through the collection's undo and notification path.
            for (int i = _tableRows.Count - 1; i >= 0; i--)
            {
                _tableRows.RemoveAt(i);
            }
        }

        /// <summary>
        /// Forwards the internal notification to all rows (cells).
        /// </summary>
        /// <param name="index">Index of the added column in the table.</param>
        internal void OnColumnAdded(int index)
        {
            // During undo or redo the rows are not adjusted, because the recorded commands restore
            // their cells directly.
            if (UndoManager.Instance.IsInOperation)
            {
                return;
            }

            foreach (TableRow row in _tableRows)
            {
                row.OnColumnAdded(index);
            }
        }

        /// <summary>
        /// Forwards the internal notification to all rows (cells).
        /// </summary>
        /// <param name="index">Index of the removed column in the table.</param>
        internal void OnColumnRemoved(int index)
        {
            if (UndoManager.Instance.IsInOperation)
            {
                return;
            }

            foreach (TableRow row in _tableRows)
            {
                row.OnColumnRemoved(index);
            }
        }

        /// <summary>
        /// Notifies the table about the row height change.
        /// </summary>
        /// <param name="row">Changed row.</param>
        internal void OnRowHeightChanged(TableRow row)
        {
            if (RowHeightChanged != null)
            {
                // The index is looked up only when the UI is listening; a row missing from this
                // section is treated as an inconsistent model and throws.
                int index = TableRows.IndexOf(row);
                if (index == -1)
                {
                    throw new ReportingException(Strings.RowNotFoundInCollection);
                }

                RowHeightChanged(this, new TableRowColDimensionEventArgs(index, row.Height));
            }

            if (Owner != null)
            {
                // The table is notified even when no UI handler is attached, so its overall size
                // stays current.
                Owner.OnRowHeightChanged();
            }
        }

        /// <summary>
        /// Notifies the table that the new row has been added.
        /// </summary>
        /// <param name="index">Index of the row.</param>
        internal void OnRowAdded(int index)
        {
            if (Owner != null)
            {
                // The table is updated before the UI event, so UI handlers see table-level state
                // that already includes the row.
                Owner.OnTableRowAdded(TableRows[index]);
            }

            if (RowAdded != null)
            {
                RowAdded(this, new TableRowColEventArgs(index));
            }
        }

        /// <summary>
        /// Notifies the table about row removal.
        /// </summary>
        /// <param name="index">Index of the row being removed.</param>
        /// <param name="removedRow">Removed row.</param>
        internal void OnRowRemoved(int index, TableRow removedRow)
        {
            if (Owner != null)
            {
                // The row is already out of the collection here, so the object is passed instead
                // of looking it up by index.
                Owner.OnTableRowRemoved(removedRow);
            }

            if (RowRemoved != null)
            {
                RowRemoved(this, new TableRowColEventArgs(index));
            }
        }

        /// <summary>
        /// Notifies the table about the change in colspan of the merged cell.
        /// </summary>
        /// <param name="row">Affected row.</param>
        /// <param name="col">Affected column.</param>
        /// <param name="colSpan">New column span value.</param>
        internal void OnRowCellColSpanChanged(TableRow row, int col, int colSpan)
        {
            if (CellColSpanChanged != null)
            {
                int index = TableRows.IndexOf(row);
                if (index == -1)
                {
                    throw new ReportingException(Strings.RowNotFoundInCollection);
                }

                CellColSpanChanged(this, new TableCellColSpanEventArgs(index, col, colSpan));
            }
        }

        /// <summary>
        /// Notifies the table about the change of nested report item in table cell.
        /// </summary>
        /// <param name="row">Affected row.</param>
        /// <param name="col">Affected column.</param>
        /// <param name="reportItem">Reference to the new nested report item.</param>
        internal void OnRowCellNestedReportItemChanged(TableRow row, int col, ReportItem reportItem)
        {
            if (CellNestedReportItemChanged != null)
            {
                int index = TableRows.IndexOf(row);
                if (index == -1)
                {
                    throw new ReportingException(Strings.RowNotFoundInCollection);
                }

                CellNestedReportItemChanged(this, new TableCellReportItemEventArgs(index, col, reportItem));
            }
        }

        /// <summary>
        /// Attempts to query the height of given inner report item.
        /// </summary>
        /// <param name="reportItem">Report item to get the size from.</param>
        /// <param name="height">If method is successfull, then the out parameter contains report item 
        /// height.</param>
        /// <returns><see langword="true"/> if report item is found and report size is returned.</returns>
        internal bool TryGetReportItemHeight(ReportItem reportItem, out Dimension height)
        {
            foreach (TableRow row in _tableRows)
            {
                // The first row that holds the item answers; later rows are not searched.
                if (row.TryGetReportItemHeight(reportItem, out height))
                {
                    return true;
                }
            }

            height = default(Dimension);
            return false;
        }

        /// <summary>
        /// Attempts to set the height of given inner report item.
        /// </summary>
        /// <param name="reportItem">Report itme to set the height</param>
        /// <param name="height">New report item's height.</param>
        /// <returns><see langword="true"/> if report item is found and report size is changed.</returns>
        internal bool TrySetReportItemHeight(ReportItem reportItem, Dimension height)
        {
            foreach (TableRow row in _tableRows)
            {
                if (row.TrySetReportItemHeight(reportItem, height))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Attempts to fill the out parameters indicating if the supplied report item is located in the any cell of any row
        /// and returns the index indicating the cell which contains it
        /// </summary>
        /// <param name="reportItem">Report item</param>
        /// <param name="columnIndex">Index of the cell containing the report item</param>
        /// <returns><see langword="true"/> if the particular report item is found</returns>
        internal bool TryGetReportItemColumnIndex(ReportItem reportItem, out int columnIndex)
        {
            foreach (TableRow row in _tableRows)
            {
                if (row.TryGetReportItemColumnIndex(reportItem, out columnIndex))
                {
                    return true;
                }
            }

            // When no row holds the item, -1 is returned together with false.
            columnIndex = -1;
            return false;
        }

        /// <summary>
        /// Refreshes record of the owner of the table in all rows.
        /// </summary>
        private void RenewOwnerTableReferences()
        {
            foreach (TableRow row in _tableRows)
            {
                row.RenewOwnerTableReferences();
            }
        }

        #region Xml serialization

        /// <summary>
        /// Registers members to serialize in the xml.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor("TableRows",
               delegate
               {
                   return _tableRows;
               },
               delegate(System.Xml.XmlReader reader)
               {
                   XmlDeserializationUtils.ReadXmlSerializableMember(reader, _tableRows);
               }
               ));
        }

        #endregion
    }
}
