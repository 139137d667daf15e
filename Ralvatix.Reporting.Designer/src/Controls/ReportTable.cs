/*
 * Shows a report table on the design surface as a WinForms TableLayoutPanel whose rows are stacked
 * in three sections: header rows first, then details, then footer. Each section's size is kept in
 * a counter, and every method converts between absolute panel rows or columns and section-relative
 * model rows or cell-counted model columns. Layout edits (insert or delete rows and columns, merge
 * or split spans, resize) move child controls cell by cell. The model is then told through events
 * that pass a single gate, m_modelNotificationNeeded. Row and column sizes are held as percentages
 * of Height and Width, so the pixel setters convert and rescale them. Designer services supply
 * component creation (IDesignerHost), undo transactions (UndoPolicy) and notice of style edits
 * (IComponentChangeService).
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Table;
using Ralvatix.Reporting.Designer.ControlDesigners.TableDesigner;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Controls
{
    /// <summary>
    /// GetRowType classifies an absolute row by comparing it with running sums of the counters.
    /// Example: with 2 header, 3 details and 1 footer rows, row 4 is details row 2 and row 5 is
    /// footer row 0.
    /// </summary>
    [Designer(typeof(TableDesigner))]
    [System.Drawing.ToolboxBitmap(typeof(ReportTable))]
    internal class ReportTable : System.Windows.Forms.TableLayoutPanel, IReportItemControl, ITableReportItemView
    {
        #region Data

        /// <summary>
        /// Built in the constructor with this control and GetService. Width, Height, Left, Top and
        /// DataSetName changes are reported through it, and DeleteRow, AddColumn and RemoveColumn
        /// call NotifyDesigner on it.
        /// </summary>
        private readonly ReportControlNotifyHelper m_notifyHelper;
        /// <summary>
        /// Set when the handle is created and unsubscribed when it is destroyed. It stays null if
        /// the designer offers no such service, and then style edits made in the designer are not
        /// republished.
        /// </summary>
        private System.ComponentModel.Design.IComponentChangeService m_changeService;

        /// <summary>
        /// The type that CreateDefaultControl instantiates. It starts as TextReportItem, and
        /// SetDefaultReportItemType replaces it only after checking that the type derives from
        /// Control and implements IReportItemView.
        /// </summary>
        private Type _defaultReportItemType;
        /// <summary>
        /// While false, OnControlAdded and OnControlRemoved skip the base call, so ControlAdded and
        /// ControlRemoved are not raised. AddControlInternal and RemoveControlInternal clear it
        /// only around their own work and restore it in finally. BeginInitializing clears it until
        /// EndInitializing.
        /// </summary>
        private bool m_sendEvent = true;
        private bool m_initializationInDesignerCompleted = true;
        /// <summary>
        /// Master switch for outgoing model notifications: SendEvent, SendPropertyChangedEvent and
        /// the DataSetName setter raise nothing while it is false. OnSizeChanged clears it briefly
        /// while clamping styles and restores the saved value.
        /// </summary>
        private bool m_modelNotificationNeeded = true;
        /// <summary>
        /// The three section counters split RowCount by position. They change only through
        /// AddRowForType and RemoveRowForType, that is, inside InsertRow and DeleteRow; the count
        /// setters never assign them directly.
        /// </summary>
        private int m_detailsRowsCount;
        private int m_footerRowsCount;
        private int m_headerRowsCount;
        private string m_dataSetName;
        /// <summary>
        /// True between BeginInitializing and EndInitializing. Meanwhile SetRowHeightInternal and
        /// SetColumnWidthInternal only write the target percentage and leave the table size and the
        /// other styles alone.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Cleared while code changes Height or Width on its own (DeleteRow and the internal size
        /// setters). OnSizeChanged then still clamps sizes but returns before publishing them in an
        /// undo transaction.
        /// </summary>
        private bool m_needResizeNotify = true;

        #endregion Data

        #region Ctor

        /// <summary>
        /// The default cell type is set before the helper is created, so CreateDefaultControl is
        /// usable as soon as a site supplies an IDesignerHost.
        /// </summary>
        public ReportTable()
        {
            _defaultReportItemType = typeof(TextReportItem);
            m_notifyHelper = new ReportControlNotifyHelper(this, GetService);
        }

        #endregion Ctor

        #region Public Properties

        /// <summary>
        /// Width comes from the base default, and height comes from DefaultTableHeight instead of
        /// the panel's own default.
        /// </summary>
        protected override System.Drawing.Size DefaultSize
        {
            get
            {
                int width = base.DefaultSize.Width;
                int height = ReportLayoutConstants.DefaultTableHeight.Pixels;
                return new System.Drawing.Size(width, height);
            }
        }

        public int HeaderRowsCount
        {
            get { return m_headerRowsCount; }
            // The setter passes the current count as the baseline. The counter itself changes only
            // as ChangeRowsCount inserts or deletes rows one at a time, so a getter called partway
            // through sees the partial count.
            set { ChangeRowsCount(value, m_headerRowsCount, TableSectionType.Header); }
        }

        public int DetailsRowsCount
        {
            get { return m_detailsRowsCount; }
            set { ChangeRowsCount(value, m_detailsRowsCount, TableSectionType.Details); }
        }

        public int FooterRowsCount
        {
            get { return m_footerRowsCount; }
            set { ChangeRowsCount(value, m_footerRowsCount, TableSectionType.Footer); }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The change service is looked up again on every handle creation, matching the
        /// unsubscription in OnHandleDestroyed, so recreating the handle does not leave a duplicate
        /// subscription.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            m_changeService = (System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
            if (m_changeService != null)
                m_changeService.ComponentChanged += OnComponentChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Unsubscribes before the base call, so no RowStyles or ColumnStyles notification
            // reaches a table whose handle is gone.
            if (m_changeService != null)
                m_changeService.ComponentChanged -= OnComponentChanged;
            base.OnHandleDestroyed(e);
        }

        protected override ControlCollection CreateControlsInstance()
        {
            // Children live in a TableControlCollection built with this table, and every
            // Controls.Add and Controls.Remove below goes through it.
            return new TableControlCollection(this);
        }

        /// <summary>
        /// Adds or removes rows one at a time at the end of the given section. Example: details
        /// going from 3 to 1 calls RemoveRow(Details, 2) and then RemoveRow(Details, 1); with 2
        /// header rows these delete absolute rows 4 and 3. Inserting raises no model events here.
        /// </summary>
        private void ChangeRowsCount(int value, int currentValue, TableSectionType sectionType)
        {
            int dif = value - currentValue;
            // Each insertion converts the index within the section to the absolute row index
            // that InsertRow expects.
            if (dif > 0) // Увеличиваем количество строк
            {
                // Example: header count 2 to 4 inserts at absolute rows 2 and 3. For details,
                // GetTableRowIndex adds HeaderRowsCount, which the loop does not change, so each
                // new row lands right after the previous one.
                for (int i = 0; i < dif; i++)
                    InsertRow(sectionType, GetTableRowIndex(currentValue + i, sectionType));
            }
            else if (dif < 0) // Уменьшаем количество строк
            {
                // Deletes from the section's last row backwards, so each later index still refers
                // to a row that is unaffected by the earlier deletion.
                for (int i = 0; i < -dif; i++)
                    RemoveRow(sectionType, currentValue - 1 - i);
            }
        }

        #region ITableReportItemView members

        /// <summary>
        /// The control is created through the designer host with model notification left on. It is
        /// only returned and is not placed in any cell.
        /// </summary>
        public System.Windows.Forms.Control CreateDefaultControl()
        {
            return CreateNewControl(_defaultReportItemType);
        }

        /// <summary>
        /// Cell position and spans are read from the old control before it is removed, so the new
        /// control takes exactly the same cell and spans. A null addedControl just empties the
        /// cell.
        /// </summary>
        public void ReplaceControl(System.Windows.Forms.Control removedControl, System.Windows.Forms.Control addedControl)
        {
            int col = GetColumn(removedControl);
            int row = GetRow(removedControl);

            // A refused replacement returns before anything is removed, so the old control keeps
            // its cell.
            if (addedControl != null && !CanAddedControlInRow(addedControl, row))
                return;

            int rowSpan = GetRowSpan(removedControl);
            int colSpan = GetColumnSpan(removedControl);

            // Removal calls ChildViewRemoved on the report root, and adding raises the section's
            // CellReportItemViewChanged event with model coordinates.
            RemoveControlInternal(removedControl);

            if (addedControl != null)
            {
                AddControlInternal(addedControl, col, row);
                SetRowSpan(addedControl, rowSpan);
                SetColumnSpan(addedControl, colSpan);
            }
        }
        /// <summary>
        /// Only rows inside the details section are checked; there, a nested ReportTable or
        /// ReportChart is refused and a message box is shown. Header and footer rows accept any
        /// control. Example: with 1 header and 2 details rows, only rows 1 and 2 are checked.
        /// </summary>
        private bool CanAddedControlInRow(System.Windows.Forms.Control control, int rowIndex)
        {
            if (rowIndex >= HeaderRowsCount && rowIndex < DetailsRowsCount + HeaderRowsCount)
            {
                // An empty message means the control type is allowed, so the method falls through
                // to true.
                string message = string.Empty;
                if (control is ReportTable)
                    message = "Нельзя добавить таблицу в секцию Детали таблицы";
                else if (control is ReportChart)
                    message = "Нельзя добавить диаграмму в секцию Детали таблицы";

                if (message.Length > 0)
                {
                    System.Windows.Forms.MessageBox.Show(message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Swaps two cells. controlToAdd must already be in the table; it moves into
        /// controlToRemove's cell and takes that cell's spans. A new default control fills the cell
        /// it left, with its old spans. Both changes go to the model inside one undo transaction,
        /// which is committed after both events are sent.
        /// </summary>
        public void ReplaceControlInTable(System.Windows.Forms.Control controlToRemove, System.Windows.Forms.Control controlToAdd)
        {
            Constraints.CheckNotNull(controlToRemove, "controlToRemove");
            Constraints.CheckNotNull(controlToAdd, "controlToAdd");
            int col = GetColumn(controlToRemove);
            int row = GetRow(controlToRemove);
            if (!CanAddedControlInRow(controlToAdd, row))
                return;

            int rowSpan = GetRowSpan(controlToRemove);
            int colSpan = GetColumnSpan(controlToRemove);

            // These values are read before controlToAdd is moved, because the cell it is leaving
            // has to be refilled afterwards.
            int newRow = GetRow(controlToAdd);
            int newCol = GetColumn(controlToAdd);
            int newRowSpan = GetRowSpan(controlToAdd);
            int newColSpan = GetColumnSpan(controlToAdd);

            // Clearing the old control's cell position before removal frees that cell for
            // controlToAdd.
            SetCellPosition(controlToRemove, new System.Windows.Forms.TableLayoutPanelCellPosition(-1, -1));
            RemoveControlInternal(controlToRemove);

            SetCellPosition(controlToAdd, new System.Windows.Forms.TableLayoutPanelCellPosition(col, row));
            SetRowSpan(controlToAdd, rowSpan);
            SetColumnSpan(controlToAdd, colSpan);

            System.Windows.Forms.Control defControl = CreateDefaultControl();
            // This uses Controls.Add directly rather than AddControlInternal, so m_sendEvent stays
            // true and ControlAdded is raised for the new default cell.
            Controls.Add(defControl, newCol, newRow);
            SetRowSpan(defControl, newRowSpan);
            SetColumnSpan(defControl, newColSpan);

            // The code allows Create to return null and commits only a non-null transaction.
            using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy, Resources.Strings.NestedReportItemReplaced))
            {
                SendItemChangedEvent(defControl, newCol, newRow);
                SendItemChangedEvent(controlToAdd, col, row);

                if (transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Converts the absolute row to a section-relative row and the panel column to a model
        /// column, then raises the matching section event. The control must implement
        /// IReportItemView or the cast throws. Example: with cells of span 2 and 1 at columns 0 and
        /// 2, panel column 3 is model column 2.
        /// </summary>
        private void SendItemChangedEvent(System.Windows.Forms.Control control, int colTable, int rowTable)
        {
            switch (GetRowType(rowTable))
            {
                case TableSectionType.Header:
                    SendEvent(HeaderCellReportItemViewChanged,
                        new TableCellReportItemViewEventArgs(GetModelRowIndex(rowTable), GetModelColumnIndex(colTable, rowTable), (IReportItemView)control));
                    break;
                case TableSectionType.Details:
                    SendEvent(DetailsCellReportItemViewChanged,
                        new TableCellReportItemViewEventArgs(GetModelRowIndex(rowTable), GetModelColumnIndex(colTable, rowTable), (IReportItemView)control));
                    break;
                case TableSectionType.Footer:
                    SendEvent(FooterCellReportItemViewChanged,
                        new TableCellReportItemViewEventArgs(GetModelRowIndex(rowTable), GetModelColumnIndex(colTable, rowTable), (IReportItemView)control));
                    break;
            }
        }

        /// <summary>
        /// The control at the start column is kept, controls found in the next colCount - 1 columns
        /// are removed, and the start control's span becomes colCount. Example: startColIndex 1 and
        /// colCount 3 removes the controls at columns 2 and 3 and sets a span of 3.
        /// </summary>
        public System.Windows.Forms.Control MergeCells(int rowIndex, int startColIndex, int colCount)
        {
            System.Windows.Forms.Control result = GetControlFromPosition(startColIndex, rowIndex);

            // Remove the other controls in the span
            for (int i = 1; i < colCount; i++)
            {
                System.Windows.Forms.Control control = GetControlFromPosition(startColIndex + i, rowIndex);
                if (control != null)
                    RemoveControlInternal(control);
            }

            SetColumnSpan(result, colCount);

            // The model column counts only the cells left of startColIndex, and the merge does not
            // change those cells.
            int modelRowIndex = GetModelRowIndex(rowIndex);

            SendEvent(GetHandlerForCells(rowIndex),
                new TableCellColSpanEventArgs(modelRowIndex, GetModelColumnIndex(startColIndex, rowIndex), colCount));
            return result;
        }

        /// <summary>
        /// The model is told newColSpanValue and adds the cells for the freed columns itself.
        /// </summary>
        public void DecrementCellColSpan(int columnIndex, int rowIndex, int newColSpanValue)
        {
            System.Windows.Forms.Control control = GetControlFromPosition(columnIndex, rowIndex);
            int oldColSpanValue = GetColumnSpan(control);

            // The panel columns released by the smaller span get no new controls here.
            SetColumnSpan(control, newColSpanValue);

            int modelRowIndex = GetModelRowIndex(rowIndex);
            SendEvent(GetHandlerForCells(rowIndex),
                new TableCellColSpanEventArgs(modelRowIndex, GetModelColumnIndex(columnIndex, rowIndex), newColSpanValue));
        }

        /// <summary>
        /// Returns the section's event field as it stands, which may be null; SendEvent checks for
        /// null before invoking it.
        /// </summary>
        private EventHandler<TableCellColSpanEventArgs> GetHandlerForCells(int rowIndex)
        {
            switch (GetRowType(rowIndex))
            {
                case TableSectionType.Header:
                    return HeaderCellColSpanChanged;
                case TableSectionType.Details:
                    return DetailsCellColSpanChanged;
                case TableSectionType.Footer:
                    return FooterCellColSpanChanged;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Получает индекс строки таблицы отчета для отображения
        /// </summary>
        /// <param name="tabelRowIndex">Индекс строки таблицы в контроле</param>
        /// <returns>Индекс для отображения в дереве объектов отчета</returns>
        private int GetModelRowIndex(int tabelRowIndex)
        {
            // Example: with 2 header and 3 details rows, absolute row 6 is footer row 6 - 2 - 3 =
            // 1.
            switch (GetRowType(tabelRowIndex))
            {
                case TableSectionType.Header:
                    return tabelRowIndex;
                case TableSectionType.Details:
                    return tabelRowIndex - HeaderRowsCount;
                case TableSectionType.Footer:
                    return tabelRowIndex - HeaderRowsCount - DetailsRowsCount;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Получает индекс строки таблички в контроле по индексу в таблице отчета
        /// </summary>
        /// <param name="modelRowIndex">Индекс в таблице отчета</param>
        /// <param name="sectionType">Секция таблицы</param>
        /// <returns>Индекс строки таблицы в контроле</returns>
        private int GetTableRowIndex(int modelRowIndex, TableSectionType sectionType)
        {
            // The inverse of GetModelRowIndex, using the current counters. Example: with 2 header
            // rows, details row 1 is absolute row 3.
            switch (sectionType)
            {
                case TableSectionType.Header:
                    return modelRowIndex;
                case TableSectionType.Details:
                    return modelRowIndex + HeaderRowsCount;
                case TableSectionType.Footer:
                    return modelRowIndex + HeaderRowsCount + DetailsRowsCount;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Получает индекс столбца в контроле по индексу в модели
        /// </summary>
        /// <param name="modelColIndex">Индекс столбца в модели</param>
        /// <param name="tableRowIndex">Индекс в контроле</param>
        /// <returns>Индекс столбца в контроле</returns>
        private int GetTableColumnIndex(int modelColIndex, int tableRowIndex)
        {
            // Steps across the row once per model cell, advancing by each cell's column span; a
            // position with no control adds nothing. Example: with cell spans 2, 1, 3, model
            // column 2 maps to 0 + 2 + 1 = 3.
            int result = 0;
            for (int i = 0; i < modelColIndex; i++)
            {
                System.Windows.Forms.Control control = GetControlFromPosition(result, tableRowIndex);
                if (control != null)
                    result += GetColumnSpan(control);
            }

            return result;
        }

        /// <summary>
        /// Получает индекс столбца в модели по индексу в контроле
        /// </summary>
        /// <param name="tabelColIndex">Индекс в контроле</param>
        /// <param name="tableRowIndex">Индекс строки в контроле</param>
        /// <returns>Индекс для отображения в модели</returns>
        private int GetModelColumnIndex(int tabelColIndex, int tableRowIndex)
        {
            // Counts the cells whose start lies left of the given panel column, stepping by column
            // spans. Example: with spans 2, 1, 3, panel column 3 gives 2, and panel column 1 gives
            // 1. Returns -1 if a gap has no control even after the fallback search.
            int result = 0;
            int i = 0;

            while (i < tabelColIndex)
            {
                System.Windows.Forms.Control control = GetControlFromPosition(i, tableRowIndex);

                if (control == null)
                {
                    // Контрол ячейки может быть null, если ячейка пуста и имеет colSpan
                    foreach (System.Windows.Forms.Control ctrl in Controls)
                    {
                        System.Windows.Forms.TableLayoutPanelCellPosition pos = GetCellPosition(ctrl);
                        if (pos.Column == i && pos.Row == tableRowIndex)
                        {
                            control = ctrl;
                            break;
                        }
                    }
                }

                if (control == null)
                    return -1;

                int colSpan = GetColumnSpan(control);
                i += colSpan;

                result++;
            }

            return result;
        }
        /// <summary>
        /// The index is absolute and must be non-negative. RowCount grows first so that
        /// MoveRowsDown has a free last row to shift into; the section counter is updated last.
        /// Neither the table Height nor any model event changes here; OnInsertRow reports the
        /// insertion separately.
        /// </summary>
        public void InsertRow(TableSectionType sectionType, int index)
        {
            Constraints.CheckBounds(index, 0, Int32.MaxValue, "index");

            SuspendLayout();

            try
            {
                RowCount++;

                // The new row's share is DefaultTableRowHeight as a percentage of the current
                // Height. Example: 20 px in a 200 px table gives 10.
                RowStyles.Insert(index, new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f * ReportLayoutConstants.DefaultTableRowHeight.Pixels / Height));
                // Every control from row index downward moves one row down, which leaves row index
                // with no controls.
                MoveRowsDown(index);

                AddRowForType(sectionType);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// The index is absolute. The section is taken from the argument, and its start is
        /// subtracted using the current counters. Adding to details or footer leaves the counts of
        /// earlier sections unchanged, so the subtraction holds after InsertRow.
        /// </summary>
        internal void OnInsertRow(TableSectionType sectionType, int index)
        {
            switch (sectionType)
            {
                case TableSectionType.Header:
                    SendEvent(HeaderRowAdded, new TableRowColEventArgs(index));
                    break;
                case TableSectionType.Details:
                    SendEvent(DetailsRowAdded, new TableRowColEventArgs(index - HeaderRowsCount));
                    break;
                case TableSectionType.Footer:
                    SendEvent(FooterRowAdded, new TableRowColEventArgs(index - HeaderRowsCount - DetailsRowsCount));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("sectionType");
            }
        }

        /// <summary>
        /// The section is derived from the index and the current counters, so the result depends on
        /// whether the row is still counted when this is called.
        /// </summary>
        internal void OnDeleteRow(int index)
        {
            switch (GetRowType(index))
            {
                case TableSectionType.Header:
                    SendEvent(HeaderRowRemoved, new TableRowColEventArgs(index));
                    break;
                case TableSectionType.Details:
                    SendEvent(DetailsRowRemoved, new TableRowColEventArgs(index - HeaderRowsCount));
                    break;
                case TableSectionType.Footer:
                    SendEvent(FooterRowRemoved, new TableRowColEventArgs(index - HeaderRowsCount - DetailsRowsCount));
                    break;
            }
        }

        /// <summary>
        /// Walks from the bottom row upward so that each control moves into a slot already vacated.
        /// Example: with RowCount now 5 and a start of 2, row 3 moves to 4 and then row 2 moves to
        /// 3.
        /// </summary>
        private void MoveRowsDown(int startingRowIndex)
        {
            for (int row = RowCount - 1; row > startingRowIndex; row--)
            {
                for (int col = 0; col < ColumnCount; col++)
                {
                    System.Windows.Forms.Control control = GetControlFromPosition(col, row - 1);
                    if (control != null)
                    {
                        int colSpan = GetColumnSpan(control);
                        // The span is read before the move and written back afterwards, so it
                        // stays with the control in its new cell.
                        SetCellPosition(control, new System.Windows.Forms.TableLayoutPanelCellPosition(col, row));
                        SetColumnSpan(control, colSpan);
                        // Skips the columns covered by the span so that the same control is not
                        // handled twice in this row.
                        if (colSpan > 1)
                            col += (colSpan - 1);
                    }
                }
            }
        }

        /// <summary>
        /// A negative index is treated as 0. The new column's share is 50 / ColumnCount percent;
        /// example: going to 4 columns gives 12.5. Each row is then shifted right from the
        /// insertion point, and no control is created for the new column.
        /// </summary>
        public void InsertColumn(int index)
        {
            SuspendLayout();

            try
            {
                if (index < 0)
                    index = 0;

                ColumnCount++;
                ColumnStyles.Insert(index, new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.0f / ColumnCount));

                for (int row = 0; row < RowCount; row++)
                {
                    System.Windows.Forms.Control control = GetControlFromPosition(index, row);
                    // Shifting starts at lastColIndex. A control that starts exactly at index is
                    // shifted itself. A control reported at index but starting further left keeps
                    // its place, and shifting begins after the end of its span. With no control
                    // there, shifting starts at index + 1.
                    int lastColIndex = index + 1;
                    if (control != null)
                    {
                        var cellPos = GetPositionFromControl(control);
                        int colSpan = GetColumnSpan(control);
                        if (cellPos.Column != index)
                            lastColIndex = cellPos.Column + colSpan;
                        else
                            lastColIndex = cellPos.Column;
                    }

                    // Goes from the last old column leftward. Setting col to the moved control's
                    // start column makes the next step look just left of that control.
                    for (int col = ColumnCount - 2; col >= lastColIndex; col--)
                    {
                        control = GetControlFromPosition(col, row);
                        if (control != null)
                        {
                            var cellPos = GetPositionFromControl(control);
                            int colSpan = GetColumnSpan(control);
                            SetCellPosition(control, new System.Windows.Forms.TableLayoutPanelCellPosition(cellPos.Column + 1, row));
                            SetColumnSpan(control, colSpan);
                            col = cellPos.Column;
                        }
                    }
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        public void OnInsertColumn(int index)
        {
            SendEvent(TableColumnAdded, new TableRowColEventArgs(index));
        }

        public event EventHandler<TableRowColEventArgs> TableColumnAdded;

        /// <summary>
        /// Does nothing when fewer than two columns exist, so this path always leaves at least one
        /// column. Example: for cells A(0, span 1), B(1, span 2), C(3), deleting column 1 shrinks B
        /// to span 1 and moves C to column 2.
        /// </summary>
        public void DeleteColumn(int colIndex)
        {
            if (ColumnCount < 2)
                return;

            SuspendLayout();

            try
            {
                for (int row = 0; row < RowCount; row++)
                {
                    // ProcessDeleteColumnForCell returns the first column to shift left, and each
                    // control from there rightward moves one column left, keeping its span.
                    for (int col = ProcessDeleteColumnForCell(row, colIndex); col < ColumnCount; col++)
                    {
                        System.Windows.Forms.Control control = GetControlFromPosition(col, row);
                        if (control != null)
                        {
                            int colSpan = GetColumnSpan(control);
                            SetCellPosition(control, new System.Windows.Forms.TableLayoutPanelCellPosition(col - 1, row));
                            SetColumnSpan(control, colSpan);
                            if (colSpan > 1)
                                col += (colSpan - 1);
                        }
                    }
                }

                // The column count and style shrink only after the moves, because the moves use
                // positions in the old column range.
                ColumnCount--;
                ColumnStyles.RemoveAt(colIndex);
            }
            finally
            {
                ResumeLayout();
            }
        }

        public void OnDeleteColumn(int index)
        {
            SendEvent(TableColumnRemoved, new TableRowColEventArgs(index));
        }

        public event EventHandler<TableRowColEventArgs> TableColumnRemoved;

        public event EventHandler<TableRowColDimensionEventArgs> TableColumnWidthChanged;

        /// <summary>
        /// A cell with no control counts as span 1. A spanning cell loses one column of span and
        /// survives, and shifting starts after its old span. A single-column cell is removed and
        /// shifting starts at colIndex + 1.
        /// </summary>
        private int ProcessDeleteColumnForCell(int row, int colIndex)
        {
            System.Windows.Forms.Control control = GetControlFromPosition(colIndex, row);
            int colSpan = control != null ? GetColumnSpan(control) : 1;

            int result;
            if (colSpan > 1)
            {
                result = GetPositionFromControl(control).Column + colSpan;
                SetColumnSpan(control, colSpan - 1);
            }
            else
            {
                result = colIndex + 1;
                if (control != null)
                    RemoveControlInternal(control);
            }

            return result;
        }


        /// <summary>
        /// Does nothing when fewer than two rows exist. The row's controls are removed, the rows
        /// below move up, and the row's pixel height is read before RowCount and RowStyles shrink.
        /// The remaining styles are then rescaled, and the table shrinks by that height unless the
        /// result would not exceed ItemHeightMin.
        /// </summary>
        public void DeleteRow(int rowIndex)
        {
            if (RowCount < 2 )
                return;

            SuspendLayout();

            try
            {
                RemoveControlsFromRow(rowIndex);
                MoveRowsUp(rowIndex);

                int oldHeight = GetRowHeights()[rowIndex];

                RowCount--;
                RowStyles.RemoveAt(rowIndex);

                // Rescaling keeps the surviving rows at their pixel heights within the smaller
                // table. Example: with Height 200 and a 50 px row deleted, a 25% row becomes 25 ×
                // 200 / 150 ≈ 33.3% of 150, which is still 50 px.
                foreach (System.Windows.Forms.RowStyle rowStyle in RowStyles)
                    rowStyle.Height *= (float)Height/(float)(Height - oldHeight);

                // With resize notification off, the Height change below runs OnSizeChanged's
                // clamping without publishing sizes.
                m_needResizeNotify = false;

                int newHeight = Height - oldHeight;
                if (newHeight > ReportLayoutConstants.ItemHeightMin.Pixels)
                    Height -= oldHeight;

                m_needResizeNotify = true;

                // RemoveRowForType classifies rowIndex with the counters that still include the
                // deleted row, so the right section loses one row.
                RemoveRowForType(rowIndex);
            }
            finally
            {
                ResumeLayout();
            }

            // Reported after layout resumes, with the same value passed as old and new.
            m_notifyHelper.NotifyDesigner("Height", Height, Height);
        }

        /// <summary>
        /// Walks top-down so that each control moves into the row just emptied above it. The last
        /// row ends up with no controls and is then removed by DeleteRow.
        /// </summary>
        private void MoveRowsUp(int rowIndex)
        {
            for (int row = rowIndex + 1; row < RowCount; row++)
            {
                for (int col = 0; col < ColumnCount; col++)
                {
                    System.Windows.Forms.Control control = GetControlFromPosition(col, row);
                    if (control != null)
                    {
                        int colSpan = GetColumnSpan(control);
                        SetCellPosition(control, new System.Windows.Forms.TableLayoutPanelCellPosition(col, row - 1));
                        SetColumnSpan(control, colSpan);
                        if (colSpan > 1)
                            col += (colSpan - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Each control's cell position is cleared before removal, and RemoveControlInternal then
        /// reports it to the report root as a removed child view.
        /// </summary>
        private void RemoveControlsFromRow(int rowIndex)
        {
            for (int col = 0; col < ColumnCount; col++)
            {
                System.Windows.Forms.Control control = GetControlFromPosition(col, rowIndex);
                if (control != null)
                {
                    SetCellPosition(control, new System.Windows.Forms.TableLayoutPanelCellPosition(-1, -1));
                    RemoveControlInternal(control);
                }
            }
        }

        private void RemoveRowForType(int index)
        {
            switch (GetRowType(index))
            {
                case TableSectionType.Header:
                    m_headerRowsCount--;
                    break;
                case TableSectionType.Details:
                    m_detailsRowsCount--;
                    break;
                case TableSectionType.Footer:
                    m_footerRowsCount--;
                    break;
            }
        }

        private void AddRowForType(TableSectionType type)
        {
            switch (type)
            {
                case TableSectionType.Header:
                    m_headerRowsCount++;
                    break;
                case TableSectionType.Details:
                    m_detailsRowsCount++;
                    break;
                case TableSectionType.Footer:
                    m_footerRowsCount++;
                    break;
            }
        }

        /// <summary>
        /// Any index at or past the header plus details total counts as footer, even one beyond
        /// RowCount, and a negative index counts as header.
        /// </summary>
        public TableSectionType GetRowType(int index)
        {
            if (index < HeaderRowsCount)
                return TableSectionType.Header;
            else if (index < DetailsRowsCount + HeaderRowsCount)
                return TableSectionType.Details;
            else
                return TableSectionType.Footer;
        }

        /// <summary>
        /// The ControlAdded event is suppressed, but the model event in SendItemChangedEvent still
        /// fires because it depends only on m_modelNotificationNeeded. Anchoring on all four sides
        /// makes the control fill its cell.
        /// </summary>
        internal void AddControlInternal(System.Windows.Forms.Control control, int col, int row)
        {
            m_sendEvent = false;

            try
            {
                Controls.Add(control, col, row);
                control.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                SendItemChangedEvent(control, col, row);
            }
            finally
            {
                m_sendEvent = true;
            }
        }

        /// <summary>
        /// The control leaves Controls before the designer host is looked up. Without a host, a
        /// ReportingException is thrown after removal, and m_sendEvent is still restored in
        /// finally. The root component must be a ReportControl and the control must implement
        /// IReportItemView.
        /// </summary>
        internal void RemoveControlInternal(System.Windows.Forms.Control control)
        {
            m_sendEvent = false;

            try
            {
                Controls.Remove(control);

                System.ComponentModel.Design.IDesignerHost designerHost = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                if (designerHost == null)
                    throw new ReportingException(String.Format(Resources.Strings.ServiceNotFound, "IDesignerHost"));

                ReportControl reportControl = (ReportControl)designerHost.RootComponent;
                reportControl.ChildViewRemoved((IReportItemView)control);
            }
            finally
            {
                m_sendEvent = true;
            }
        }

        /// <summary>
        /// The index is the panel column, sent without any model-column conversion, and the width
        /// is in pixels.
        /// </summary>
        private void OnColumnWidthChanged(int columnIndex, int width)
        {
            SendEvent(TableColumnWidthChanged, new TableRowColDimensionEventArgs(columnIndex, new Dimension(width)));
        }

        /// <summary>
        /// The width argument carries the row's pixel height from PublishRowHeights, and the
        /// absolute row is converted to its index within the section.
        /// </summary>
        private void OnRowHeightChanged(int rowIndex, int width)
        {
            switch (GetRowType(rowIndex))
            {
                case TableSectionType.Header:
                    SendEvent(HeaderRowHeightChanged, new TableRowColDimensionEventArgs(rowIndex, new Dimension(width)));
                    break;
                case TableSectionType.Details:
                    SendEvent(DetailsRowHeightChanged, new TableRowColDimensionEventArgs(rowIndex - HeaderRowsCount, new Dimension(width)));
                    break;
                case TableSectionType.Footer:
                    SendEvent(FooterRowHeightChanged, new TableRowColDimensionEventArgs(rowIndex - HeaderRowsCount - DetailsRowsCount, new Dimension(width)));
                    break;
            }
        }

        #endregion ITableReportItemView members

        /// <summary>
        /// First clamps every column and row below the minimum, with model notification off. Then
        /// the whole table grows if it is smaller than the minimum times the number of columns or
        /// rows. If resize notification is on, it publishes Width, Height and every column width
        /// and row height in one undo transaction. Exceptions are traced as warnings and not
        /// rethrown.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The saved value is restored in finally, so a nested call or an exception cannot
            // leave notifications switched off.
            bool tmpChangeNeeded = m_modelNotificationNeeded;
            m_modelNotificationNeeded = false;

            try
            {
                // Если ширина колонки получилась меньше минимальной, то принудительно изменяем ее
                int[] columnWidths = GetColumnWidths();
                for (int i = 0; i < columnWidths.Length; i++)
                {
                    // Example with a 30 px minimum: a 20 px column in a 300 px table gets the
                    // style width 100 × 30 / 300 = 10 percent.
                    int width = columnWidths[i];
                    if (width < ReportLayoutConstants.ItemWidthMin.Pixels)
                        ColumnStyles[i].Width = 100 * ReportLayoutConstants.ItemWidthMin.Pixels / (float)Width;
                }

                int[] rowHeights = GetRowHeights();
                for (int i = 0; i < rowHeights.Length; i++)
                {
                    int height = rowHeights[i];
                    if (height < ReportLayoutConstants.ItemHeightMin.Pixels)
                        RowStyles[i].Height = 100 * ReportLayoutConstants.ItemHeightMin.Pixels / (float)Height;
                }
            }
            finally
            {
                m_modelNotificationNeeded = tmpChangeNeeded;
            }

            // Обновляем размеры таблицы если нужно
            if (Width < ReportLayoutConstants.ItemWidthMin.Pixels * ColumnsCount)
                Width = ReportLayoutConstants.ItemWidthMin.Pixels * ColumnsCount;
            if (Height < ReportLayoutConstants.ItemHeightMin.Pixels * RowCount)
                Height = ReportLayoutConstants.ItemHeightMin.Pixels * RowCount;

            // Returns when the resize is caused by DeleteRow or the internal size setters, which
            // report the size change themselves.
            if (!m_needResizeNotify)
                return;

            try
            {
                using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy, Resources.Strings.TableSizeChanged))
                {
                    SendPropertyChangedEvent(WidthChanged, "Width");
                    SendPropertyChangedEvent(HeightChanged, "Height");

                    PublishColumnWidths();
                    PublishRowHeights();

                    // The transaction is committed only when model notification is on; when it is
                    // off, SendEvent and SendPropertyChangedEvent have raised nothing either.
                    if (transaction != null && this.ModelNotificationNeeded)
                        transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // Any failure while publishing is logged and swallowed, so a resize never throws
                // out of the layout event.
                ReportingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            // Both Left and Top are published on every move, even when only one of them changed.
            SendPropertyChangedEvent(LeftChanged, "Left");
            SendPropertyChangedEvent(TopChanged, "Top");
        }

        protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
        {
            // Mirrors OnControlRemoved: both are silenced during internal add or remove and during
            // initialization.
            if (m_sendEvent)
                base.OnControlAdded(e);
        }

        protected override void OnControlRemoved(System.Windows.Forms.ControlEventArgs e)
        {
            if (m_sendEvent)
                base.OnControlRemoved(e);
        }

        /// <summary>
        /// Reacts only to changes of this table whose member name is exactly RowStyles or
        /// ColumnStyles. Any other member is ignored.
        /// </summary>
        private void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
        {
            if (this == e.Component && e.Member != null)
            {
                // Что-то поменялось в стиля строк таблицы - публикуем изменения высот строк
                if (e.Member.Name == "RowStyles")
                {
                    PublishRowHeights();
                }
                // Что-то поменялось в стиле колонок - публикуем изменения ширины колонок
                else if (e.Member.Name == "ColumnStyles")
                {
                    PublishColumnWidths();
                }
            }
        }

        /// <summary>
        /// Raises one height event per row, from row 0 in order. OnRowHeightChanged maps each
        /// absolute index into its section.
        /// </summary>
        private void PublishRowHeights()
        {
            int rowIndex = 0;
            int[] rowHeights = GetRowHeights();
            foreach (int height in rowHeights)
                OnRowHeightChanged(rowIndex++, height);
        }

        /// <summary>
        /// Raises one width event per panel column, in order.
        /// </summary>
        private void PublishColumnWidths()
        {
            int columnIndex = 0;
            int[] columnWidths = GetColumnWidths();
            foreach (int width in columnWidths)
                OnColumnWidthChanged(columnIndex++, width);
        }


        private void SendPropertyChangedEvent(PropertyChangedEventHandler handler, string propertyName)
        {
            if (m_modelNotificationNeeded)
                m_notifyHelper.SendEvent(handler, propertyName);
        }

        /// <summary>
        /// Nothing is raised unless notification is on and the event has subscribers.
        /// </summary>
        private void SendEvent<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (m_modelNotificationNeeded && handler != null)
                handler(this, args);
        }

        /// <summary>
        /// The col argument is a panel column. An equal span does nothing. A larger span removes
        /// the controls it now covers, and a smaller one only shrinks the span and tells the model.
        /// </summary>
        private void SetCellColSpan(int col, int row, int colSpan)
        {
            int oldColSpanValue = GetColumnSpan(GetControlFromPosition(col, row));
            if (colSpan > oldColSpanValue)
            {
                // При увеличении colSpan убираем все столбцы, которые попадают в этот colSpan
                IncrementCellColSpan(col, row, oldColSpanValue, colSpan);
            }
            else if (colSpan < oldColSpanValue)
            {
                // При уменьшении colSpan вставляем пустые ячейки в таблицу
                DecrementCellColSpan(col, row, colSpan);
            }
        }
        /// <summary>
        /// Example: old span 1 and new span 3 at column 2 checks columns 3 and 4, removes any
        /// controls found there, and then sets a span of 3.
        /// </summary>
        private void IncrementCellColSpan(int col, int row, int oldColSpanValue, int newColSpanValue)
        {
            System.Windows.Forms.Control control = GetControlFromPosition(col, row);

            // Iterations run from oldColSpanValue to newColSpanValue - 1.
            for (int i = oldColSpanValue; i < newColSpanValue; i++)
            {
                // Get the other controls in the span
                System.Windows.Forms.Control spannedControl = GetControlFromPosition(col + i, row);
                if (spannedControl != null)
                    RemoveControlInternal(spannedControl);
            }

            SetColumnSpan(control, newColSpanValue);
        }

        #region ITableReportItemView Members

        /// <summary>
        /// Controls.Add is called without a position, and the cell and spans are set afterwards.
        /// ControlAdded is not suppressed here, and the model is told of the new cell view.
        /// </summary>
        public void SetDefaultControl(int col, int row, int colSpan, int rowSpan)
        {
            System.Windows.Forms.Control control = CreateDefaultControl();
            Controls.Add(control);
            SetCellPosition(control, new System.Windows.Forms.TableLayoutPanelCellPosition(col, row));
            SetColumnSpan(control, colSpan);
            SetRowSpan(control, rowSpan);

            SendItemChangedEvent(control, col, row);
        }

        /// <summary>
        /// Falls back to UndoPolicy.Disabled when the site offers no UndoPolicy service, so
        /// TransactionSequence.Create always receives a policy.
        /// </summary>
        private UndoPolicy UndoPolicy
        {
            get { return (GetService(typeof(UndoPolicy)) as UndoPolicy) ?? UndoPolicy.Disabled; }
        }

        /// <summary>
        /// Looked up on each access and thrown on when there is no IDesignerHost. CreateNewControl
        /// uses it to switch the root's notification flag.
        /// </summary>
        private ReportControl ReportControl
        {
            get
            {
                System.ComponentModel.Design.IDesignerHost designerHost = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                if (designerHost == null)
                    throw new ReportingException(String.Format(Resources.Strings.ServiceNotFound, "IDesignerHost"));

                return (ReportControl)designerHost.RootComponent;
            }
        }

        public Ralvatix.Reporting.Core.DesignerModel.Styles.StyleDescriptor ReportStyle { get; set; }

        public bool InitializationInDesignerCompleted
        {
            get { return m_initializationInDesignerCompleted; }
            set { m_initializationInDesignerCompleted = value; }
        }

        #endregion ITableReportItemView Members

        #region ITableReportItemView

        /// <summary>
        /// The three Present flags are separate from the row counters. Each setter raises its
        /// change event only when the value actually changes and notification is on.
        /// </summary>
        public bool HeaderPresent
        {
            get { return m_headerPresent; }
            set
            {
                if (value == HeaderPresent)
                    return;

                m_headerPresent = value;
                SendPropertyChangedEvent(HeaderPresentChanged, "HeaderPresent");
            }
        }

        public bool DetailsPresent
        {
            get { return m_detailsPresent; }
            set
            {
                if (value == DetailsPresent)
                    return;

                m_detailsPresent = value;
                SendPropertyChangedEvent(DetailsPresentChanged, "DetailsPresent");
            }
        }

        public bool FooterPresent
        {
            get { return m_footerPresent; }
            set
            {
                if (value == FooterPresent)
                    return;

                m_footerPresent = value;
                SendPropertyChangedEvent(FooterPresentChanged, "FooterPresent");
            }
        }

        public event PropertyChangedEventHandler HeaderPresentChanged;

        public event PropertyChangedEventHandler DetailsPresentChanged;


        public event PropertyChangedEventHandler FooterPresentChanged;

        /// <summary>
        /// Must be positive. Growth appends columns at the end through InsertColumn, which raises
        /// no model event. Shrinking removes the last column through RemoveColumn, which notifies
        /// the designer each time. Example: 2 to 4 inserts at columns 2 and 3.
        /// </summary>
        public int ColumnsCount
        {
            get { return ColumnCount; }
            set
            {
                Constraints.CheckParamPositive(value);
                int dif = value - ColumnCount;
                if (dif > 0) // Увеличиваем количество колонок
                {
                    for (int i = 0; i < dif; i++)
                        InsertColumn(ColumnCount);
                }
                else if (dif < 0) // Уменьшаем количество колонок
                {
                    for (int i = 0; i < -dif; i++)
                        RemoveColumn(ColumnCount - 1);
                }
            }
        }

        /// <summary>
        /// Backing fields for the Present properties, which default to false.
        /// </summary>
        private bool m_detailsPresent;
        private bool m_footerPresent;
        private bool m_headerPresent;

        #endregion ITableReportItemView

        #region ReportTable

        /// <summary>
        /// Must be paired with EndInitializing. Layout is suspended, ControlAdded and
        /// ControlRemoved are silenced, and the size setters write percentages directly.
        /// </summary>
        public void BeginInitializing()
        {
            SuspendLayout();
            _isInitializing = true;
            m_sendEvent = false;
        }

        public void EndInitializing()
        {
            // m_sendEvent is set to true unconditionally, not restored to a saved value.
            ResumeLayout();
            _isInitializing = false;
            m_sendEvent = true;
        }

        public Dimension GetColumnWidth(int colOrdNum)
        {
            // Returns the panel column's last laid-out width in pixels. An index outside the
            // columns throws from the array access.
            return new Dimension(GetColumnWidths()[colOrdNum]);
        }

        /// <summary>
        /// InsertColumn's default share is overwritten with the requested pixel width as a
        /// percentage of the current Width; example: 80 px in a 400 px table gives 20. The table's
        /// own Width does not change.
        /// </summary>
        public void AddColumn(int ordNum, Dimension width)
        {
            InsertColumn(ordNum);
            ColumnStyles[ordNum].Width = (float)(100d * width.Pixels / Width);
            m_notifyHelper.NotifyDesigner("ColumnCount", ColumnCount, ColumnCount);
        }

        /// <summary>
        /// Deletes the panel column and reports ColumnCount to the designer, passing the same value
        /// as old and new.
        /// </summary>
        public void RemoveColumn(int ordNum)
        {
            DeleteColumn(ordNum);
            m_notifyHelper.NotifyDesigner("ColumnCount", ColumnCount, ColumnCount);
        }

        public void SetColumnWidth(int ordNum, Dimension width)
        {
            SetColumnWidthInternal(ordNum, width);
        }

        public event EventHandler<TableRowColEventArgs> HeaderRowAdded;

        public event EventHandler<TableRowColEventArgs> FooterRowAdded;

        public event EventHandler<TableRowColEventArgs> DetailsRowAdded;

        public event EventHandler<TableRowColEventArgs> HeaderRowRemoved;

        public event EventHandler<TableRowColEventArgs> FooterRowRemoved;

        public event EventHandler<TableRowColEventArgs> DetailsRowRemoved;

        public void SetDefaultReportItemType(Type defaultReportItemType)
        {
            // The type is accepted only if it derives from Control and implements IReportItemView,
            // which CreateDefaultControl and the casts in the cell events rely on.
            Constraints.CheckInheritance(defaultReportItemType, "defaultReportItemType",
                typeof(System.Windows.Forms.Control),
                typeof(IReportItemView));
            _defaultReportItemType = defaultReportItemType;
        }

        /// <summary>
        /// An out-of-range row falls back to the height of the table's last row, not of the
        /// header's last row, and to DefaultTableRowHeight when there are no rows.
        /// </summary>
        public Dimension GetHeaderRowHeight(int rowOrdNum)
        {
            int[] heights = GetRowHeights();

            if (rowOrdNum < m_headerRowsCount && rowOrdNum < heights.Length)
                return new Dimension(heights[rowOrdNum]);

            if (heights.Length != 0)
                return new Dimension(heights[heights.Length - 1]);

            return new Dimension(ReportLayoutConstants.DefaultTableRowHeight.Pixels);
        }

        /// <summary>
        /// Offsets by the header count. Example: with 1 header row, details row 1 reads heights[2],
        /// and the fallbacks match GetHeaderRowHeight.
        /// </summary>
        public Dimension GetDetailsRowHeight(int rowOrdNum)
        {
            int[] heights = GetRowHeights();

            if (rowOrdNum < m_detailsRowsCount && m_headerRowsCount + rowOrdNum < heights.Length)
                return new Dimension(heights[m_headerRowsCount + rowOrdNum]);

            if (heights.Length != 0)
                return new Dimension(heights[heights.Length - 1]);

            return new Dimension(ReportLayoutConstants.DefaultTableRowHeight.Pixels);
        }

        /// <summary>
        /// Offsets by the header and details counts before indexing, and falls back in the same way
        /// as the other section getters.
        /// </summary>
        public Dimension GetFooterRowHeight(int rowOrdNum)
        {
            int[] heights = GetRowHeights();

            if (rowOrdNum < m_footerRowsCount && m_headerRowsCount + m_detailsRowsCount + rowOrdNum < heights.Length )
                return new Dimension(heights[m_headerRowsCount + m_detailsRowsCount + rowOrdNum]);

            if (heights.Length != 0)
                return new Dimension(heights[heights.Length - 1]);

            return new Dimension(ReportLayoutConstants.DefaultTableRowHeight.Pixels);
        }

        public void RemoveFooterRow(int rowOrdNum)
        {
            // Converts the footer-relative index to an absolute row; DeleteRow ignores the request
            // when it is the table's only row.
            DeleteRow(rowOrdNum + HeaderRowsCount + DetailsRowsCount);
        }

        public void AddFooterRow(int rowOrdNum, Dimension dimension)
        {
            // Inserts with the default share and then overwrites it with the requested height. The
            // table Height itself is not changed.
            InsertRow(TableSectionType.Footer, rowOrdNum + HeaderRowsCount + DetailsRowsCount);
            // The percentage here is taken against Height.
            RowStyles[ rowOrdNum + HeaderRowsCount + DetailsRowsCount].Height = (100f * dimension.Pixels / Height);
        }

        public void RemoveDetailsRow(int rowOrdNum)
        {
            DeleteRow(rowOrdNum + HeaderRowsCount);
        }

        public void AddDetailsRow(int rowOrdNum, Dimension dimension)
        {
            // InsertRow raises no model event; only the row style is replaced afterwards.
            InsertRow(TableSectionType.Details, rowOrdNum + HeaderRowsCount);
            // The pixel value is stored as a percentage of the table height at the absolute row
            // index.
            RowStyles[rowOrdNum + HeaderRowsCount].Height = (100f * dimension.Pixels / Height);
        }

        public void RemoveHeaderRow(int rowOrdNum)
        {
            DeleteRow(rowOrdNum);
        }

        public void AddHeaderRow(int rowOrdNum, Dimension height)
        {
            // Header rows start at 0, so no offset is needed. Example: 30 px in a 150 px table
            // gives a 20 percent style.
            InsertRow(TableSectionType.Header, rowOrdNum);
            RowStyles[rowOrdNum].Height = (100f * height.Pixels / Height);
        }

        public event EventHandler<TableRowColDimensionEventArgs> HeaderRowHeightChanged;

        public event EventHandler<TableRowColDimensionEventArgs> DetailsRowHeightChanged;

        public event EventHandler<TableRowColDimensionEventArgs> FooterRowHeightChanged;

        public void SetFooterRowHeight(int rowOrdNum, Dimension height)
        {
            // Converts to an absolute row; SetRowHeightInternal then resizes the whole table by
            // the difference in height.
            SetRowHeightInternal(rowOrdNum + m_headerRowsCount + m_detailsRowsCount, height);
        }

        public void SetDetailsRowHeight(int rowOrdNum, Dimension height)
        {
            SetRowHeightInternal(rowOrdNum + m_headerRowsCount, height);
        }

        public void SetHeaderRowHeight(int rowOrdNum, Dimension height)
        {
            SetRowHeightInternal(rowOrdNum, height);
        }

        public event EventHandler<TableCellReportItemViewEventArgs> HeaderCellReportItemViewChanged;

        public event EventHandler<TableCellReportItemViewEventArgs> DetailsCellReportItemViewChanged;


        public event EventHandler<TableCellReportItemViewEventArgs> FooterCellReportItemViewChanged;

        public event EventHandler<TableCellColSpanEventArgs> HeaderCellColSpanChanged;

        public event EventHandler<TableCellColSpanEventArgs> DetailsCellColSpanChanged;

        public event EventHandler<TableCellColSpanEventArgs> FooterCellColSpanChanged;

        public void SetHeaderCellColSpan(int row, int col, int colSpan)
        {
            // Header rows start at panel row 0, so the row is used as is. The model column is
            // converted against that row before the span change.
            SetCellColSpan(GetTableColumnIndex(col, row), row, colSpan);
        }

        public void SetDetailsCellColSpan(int row, int col, int colSpan)

        {
            // The section row becomes absolute first, because the column conversion has to read
            // the cells of the actual panel row.
            int tableRow = GetTableRowIndex(row, TableSectionType.Details);
            SetCellColSpan(GetTableColumnIndex(col, tableRow), tableRow, colSpan);
        }

        public void SetFooterCellColSpan(int row, int col, int colSpan)
        {
            int tableRow = GetTableRowIndex(row, TableSectionType.Footer);
            SetCellColSpan(GetTableColumnIndex(col, tableRow), tableRow, colSpan);
        }

        /// <summary>
        /// If a control already sits in the cell, it is replaced by a new control of viewType, or
        /// only removed when viewType is null, which returns null. Otherwise InitHeaderCell creates
        /// the cell with span 1.
        /// </summary>
        public IReportItemView SetHeaderCellReportItemView(int row, int col, Type viewType)
        {
            int tableRow = GetTableRowIndex(row, TableSectionType.Header);
            System.Windows.Forms.Control control = GetControlFromPosition(GetTableColumnIndex(col, tableRow), tableRow);
            IReportItemView itemView = null;

            if (control != null)
            {
                if (viewType != null)
                    itemView = (IReportItemView)CreateNewControl(viewType);
                ReplaceControl(control, (System.Windows.Forms.Control)itemView);
            }
            else
                itemView = InitHeaderCell(row, col, 1, viewType);

            return itemView;
        }

        /// <summary>
        /// Same flow as for header cells, but in details rows CanAddedControlInRow can refuse a
        /// nested table or chart.
        /// </summary>
        public IReportItemView SetDetailsCellReportItemView(int row, int col, Type viewType)
        {
            int tableRow = GetTableRowIndex(row, TableSectionType.Details);
            System.Windows.Forms.Control control = GetControlFromPosition(GetTableColumnIndex(col, tableRow), tableRow);
            IReportItemView itemView = null;

            if (control != null)
            {
                if (viewType != null)
                    itemView = (IReportItemView)CreateNewControl(viewType);
                ReplaceControl(control, (System.Windows.Forms.Control)itemView);
            }
            else
                itemView = InitDetailsCell(row, col, 1, viewType);

            return itemView;
        }

        /// <summary>
        /// Same flow as for header cells, with the row offset by the header and details counts.
        /// </summary>
        public IReportItemView SetFooterCellReportItemView(int row, int col, Type viewType)
        {
            int tableRow = GetTableRowIndex(row, TableSectionType.Footer);
            System.Windows.Forms.Control control = GetControlFromPosition(GetTableColumnIndex(col, tableRow), tableRow);
            IReportItemView itemView = null;

            if (control != null)
            {
                if (viewType != null)
                    itemView = (IReportItemView)CreateNewControl(viewType);
                ReplaceControl(control, (System.Windows.Forms.Control)itemView);
            }
            else
                itemView = InitFooterCell(row, col, 1, viewType);

            return itemView;
        }

        /// <summary>
        /// Header rows start at 0, so the model row is passed to InitCell as the absolute row.
        /// </summary>
        public IReportItemView InitHeaderCell(int row, int col, int colSpan, Type viewType)
        {
            return InitCell(row, col, colSpan, viewType);
        }

        public IReportItemView InitDetailsCell(int row, int col, int colSpan, Type viewType)
        {
            // Example: with 2 header rows, details row 1 becomes absolute row 3.
            return InitCell(HeaderRowsCount + row, col, colSpan, viewType);
        }

        public IReportItemView InitFooterCell(int row, int col, int colSpan, Type viewType)
        {
            return InitCell(HeaderRowsCount + DetailsRowsCount + row, col, colSpan, viewType);
        }

        /// <summary>
        /// LockUpdate and UnlockUpdate wrap SuspendLayout and ResumeLayout and must be called in
        /// pairs.
        /// </summary>
        public void LockUpdate()
        {
            SuspendLayout();
        }

        public void UnlockUpdate()
        {
            ResumeLayout();
        }

        #endregion ReportTable

        #region IReportItemView Members

        public event PropertyChangedEventHandler WidthChanged;

        public event PropertyChangedEventHandler LeftChanged;

        public event PropertyChangedEventHandler TopChanged;

        public event PropertyChangedEventHandler NameChanged;

        /// <summary>
        /// These explicit dimensions go through the notify helper and are separate from
        /// Control.Width, Left and Top.
        /// </summary>
        Dimension IReportItemView.Width
        {
            get { return m_notifyHelper.Width; }
            set { m_notifyHelper.Width = value; }
        }

        Dimension IReportItemView.Left
        {
            get { return m_notifyHelper.Left; }
            set { m_notifyHelper.Left = value; }
        }

        Dimension IReportItemView.Top
        {
            get { return m_notifyHelper.Top; }
            set { m_notifyHelper.Top = value; }
        }

        #endregion IReportItemView Members


        #region IReportWidgetView Members

        Dimension IReportWidgetView.Height
        {
            get { return m_notifyHelper.Height; }
            set { m_notifyHelper.Height = value; }
        }

        public event PropertyChangedEventHandler HeightChanged;

        #endregion IReportWidgetView Members

        #region IModelItemView Members

        /// <summary>
        /// Public access to the same flag that gates every outgoing event in this class.
        /// </summary>
        public bool ModelNotificationNeeded
        {
            get { return m_modelNotificationNeeded; }
            set { m_modelNotificationNeeded = value; }
        }

        private Ralvatix.Reporting.Core.DesignerModel.ReportItem m_item;
        /// <summary>
        /// May be set only while no item is held. Any later assignment, null included, throws
        /// InvalidOperationException.
        /// </summary>
        public Ralvatix.Reporting.Core.DesignerModel.ReportItem Item
        {
            get { return m_item; }
            set
            {
                if (m_item != null)
                    throw new InvalidOperationException(Ralvatix.Reporting.Designer.Resources.Strings.ModelItemAlreadyAssigned);

                m_item = value;
            }
        }

        #endregion IModelItemView Members

        public event PropertyChangedEventHandler ReportStyleChanged;

        /// <summary>
        /// The row index is relative to the section. Each branch adds the earlier sections' counts
        /// and calls DeleteRow.
        /// </summary>
        public void RemoveRow(TableSectionType sectionType, int rowOrdNum)
        {
            switch (sectionType)
            {
                case TableSectionType.Header:
                    RemoveHeaderRow(rowOrdNum);
                    break;
                case TableSectionType.Details:
                    RemoveDetailsRow(rowOrdNum);
                    break;
                case TableSectionType.Footer:
                    RemoveFooterRow(rowOrdNum);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("sectionType");
            }
        }

        /// <summary>
        /// During initialization, only the target percentage of the current height is written.
        /// Otherwise the table grows or shrinks by the difference, and every style is scaled by
        /// oldHeight / newHeight. Example: Height 200 with rows at 50/50 and row 0 set to 150 gives
        /// 75, then Height 250, then 60 and 40, that is 150 and 100 px.
        /// </summary>
        private void SetRowHeightInternal(int rowOrdNum, Dimension rowHeight)
        {
            if (_isInitializing)
            {
                RowStyles[rowOrdNum].Height = 100 * rowHeight.Pixels / (float)this.Height;
                return;
            }

            m_needResizeNotify = false;
            SuspendLayout();

            try
            {
                int oldRowHeight = GetRowHeights()[rowOrdNum];
                RowStyles[rowOrdNum].Height = 100 * rowHeight.Pixels / (float)Height;

                int oldTableHeight = Height;
                // The Height change runs OnSizeChanged with resize notification off, so that call
                // only clamps sizes.
                Height += rowHeight.Pixels - oldRowHeight;

                foreach (System.Windows.Forms.RowStyle rowStyle in RowStyles)
                    rowStyle.Height *= (float)oldTableHeight/(float)Height;
            }
            finally
            {
                ResumeLayout();
                m_needResizeNotify = true;
                // HeightChanged is sent in finally, so it goes out even if the resize throws.
                SendPropertyChangedEvent(HeightChanged, "Height");
            }
        }

        /// <summary>
        /// Width counterpart of SetRowHeightInternal. Example: Width 300 with three 100 px columns
        /// and column 1 set to 40 gives 13.33, then Width 240, and scaling by 1.25 gives 41.67,
        /// 16.67 and 41.67, that is 100, 40 and 100 px.
        /// </summary>
        private void SetColumnWidthInternal(int columnOrdNum, Dimension columnWidth)
        {
            if (_isInitializing)
            {
                ColumnStyles[columnOrdNum].Width = 100 * columnWidth.Pixels / (float)this.Width;
                return;
            }

            m_needResizeNotify = false;
            SuspendLayout();

            try
            {
                int oldColumnWidth = GetColumnWidths()[columnOrdNum];
                ColumnStyles[columnOrdNum].Width = 100 * columnWidth.Pixels / (float)Width;

                int oldTableWidth = Width;
                Width += columnWidth.Pixels - oldColumnWidth;

                foreach (System.Windows.Forms.ColumnStyle colStyle in ColumnStyles)
                    colStyle.Width *= (float)oldTableWidth/(float)Width;
            }
            finally
            {
                ResumeLayout();
                m_needResizeNotify = true;
                SendPropertyChangedEvent(WidthChanged, "Width");
            }
        }

        private System.Windows.Forms.Control CreateNewControl(Type type)
        {
            return CreateNewControl(type, false);
        }

        /// <summary>
        /// Creates the component through the designer host, so it belongs to the design surface,
        /// and throws if there is no host. With suppressNotification, the root ReportControl's
        /// notification flag is switched off during creation and restored in finally. The control
        /// is anchored on all sides with a 1 px margin.
        /// </summary>
        private System.Windows.Forms.Control CreateNewControl(Type type, bool suppressNotification)
        {
            System.ComponentModel.Design.IDesignerHost designerHost = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
            if (designerHost == null)
                throw new ReportingException(String.Format(Resources.Strings.ServiceNotFound, "IDesignerHost"));

            System.Windows.Forms.Control control;
            bool originalNotificationValue = true;
            if (suppressNotification)
            {
                originalNotificationValue = ReportControl.ModelNotificationNeeded;
                ReportControl.ModelNotificationNeeded = false;
            }

            try
            {
                control = (System.Windows.Forms.Control)designerHost.CreateComponent(type);
                control.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                control.Margin = new System.Windows.Forms.Padding(1);
            }
            finally
            {
                if (suppressNotification)
                    ReportControl.ModelNotificationNeeded = originalNotificationValue;
            }

            return control;
        }

        /// <summary>
        /// The row is absolute and the column is a model column, converted against the cells
        /// already placed in that row. When viewType is null, it returns null and adds nothing.
        /// Notification is suppressed during creation, and Controls.Add raises no
        /// CellReportItemViewChanged event.
        /// </summary>
        private IReportItemView InitCell(int row, int col, int colSpan, Type viewType)
        {
            IReportItemView result;
            if (viewType != null)
            {
                System.Windows.Forms.Control ctrl = CreateNewControl(viewType, true);
                ctrl.Margin = new System.Windows.Forms.Padding(1);
                SuspendLayout();
                try
                {
                    Controls.Add(ctrl, GetTableColumnIndex(col, row), row);
                    SetColumnSpan(ctrl, colSpan);
                    SetRowSpan(ctrl, 1);
                    result = (IReportItemView)ctrl;
                }
                finally
                {
                    ResumeLayout();
                }
            }
            else
                return null;

            return result;
        }

        public event PropertyChangedEventHandler DataSetNameChanged;

        public string DataSetName
        {
            get { return m_dataSetName; }
            set
            {
                // Every assignment raises DataSetNameChanged while notification is on, even when
                // the value is the same.
                m_dataSetName = value;
                if (m_modelNotificationNeeded)
                    m_notifyHelper.SendEvent(DataSetNameChanged, "DataSetName");
            }
        }

        string IReportItemView.Name
        {
            // Maps the view's name straight onto Control.Name.
            get { return Name; }
            set { Name = value; }
        }
    }

    #endregion
}
