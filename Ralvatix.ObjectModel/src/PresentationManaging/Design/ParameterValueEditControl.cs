/*
 * Edits a parameter's list of available values in a grid, as label and value rows bound to a
 * private DataTable copy. DateTime values are shown in local time and handed out in UTC: incoming
 * tables pass through ToLocalTime and outgoing copies through ToUtcDataTime. Each add, delete or
 * cell edit raises ParameterValueChanged with a fresh, separate table. UpdateValues replaces the
 * working table only when the incoming values differ, then rebinds the grid and restores the
 * current cell. Labels are checked on row validation to be non-empty, unique and valid CLS names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using TD.SandBar;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    /// <summary>
    /// A control that can edit a presentation parameter's value under specific conditions.
    /// </summary>
    public class ParameterValueEditControl : UserControl, IParameterValueEditor
    {
        /// <summary>
        /// Bound to _valuesTable; the label is column 0 and the value is column 1.
        /// </summary>
        private DataGridView m_parameterValuesGrid;
        /// <summary>
        /// Set once in the constructor; it decides DateTime conversion and the default value of new
        /// rows, and UpdateDataType leaves it unchanged.
        /// </summary>
        private Type _dataType;
        /// <summary>
        /// Private working copy bound to the grid, never the caller's table; null after
        /// UpdateValues receives no table.
        /// </summary>
        private DataTable _valuesTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValueEditControl"/> class.
        /// </summary>
        /// <param name="dataType">
        /// The <see cref="Type"/> object of parameter's data type.
        /// </param>
        /// <param name="valuesTable">
        /// The
        /// <see cref="DataTable"/>
        /// that holds possibly applicable values for the given parameter.
        /// </param>
        public ParameterValueEditControl(Type dataType, DataTable valuesTable)
        {
            // The values table is required; dataType may be any type, and only DateTime triggers
            // time zone conversion.
            Constraints.ParameterNotNull(valuesTable, "valuesTable");

            this.InitializeComponent();

            _dataType = dataType;

            // A DateTime table with rows is converted to local time; every other table is copied
            // unchanged.
            if (_dataType == typeof(DateTime) && valuesTable.Rows.Count > 0)
            {
                _valuesTable = ToLocalTime(valuesTable);
            }
            else
            {
                _valuesTable = valuesTable.Copy();
            }

            // SetColumnsSettings below indexes columns 0 and 1, so the bound table must have at
            // least two columns.
            m_parameterValuesGrid.DataSource = _valuesTable;

            this.Subscribe();
            this.SetColumnsSettings();
            this.SetParameterValuesGridCellTemplates();
        }

#region Conversion methods

        private DataTable ToLocalTime(DataTable table)
        {
            // Always works on a copy, so the caller's table is never modified; the Value column
            // must exist.
            if (table == null) return null;

            if (table.Rows.Count > 0 && _dataType == typeof(DateTime))
            {
                DataTable localTable = table.Copy();

                // commit all changes
                localTable.AcceptChanges();

                var converter = System.ComponentModel.TypeDescriptor.GetConverter(_dataType);
                foreach (DataRow row in localTable.Rows)
                {
                    // Empty values and values the DateTime converter cannot read become the
                    // current time; stored DateTime values are treated as UTC and converted.
                    if (row.IsNull("Value"))
                    {
                        row["Value"] = DateTime.Now;
                    }
                    else if (row["Value"] is DateTime)
                    {
                        row["Value"] = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)row["Value"]);
                    }
                    else if (!converter.CanConvertFrom(row["Value"].GetType()))
                    {
                        row["Value"] = DateTime.Now;
                    }
                    else
                    {
                        // Values the converter can read, such as a date string, are parsed first
                        // and then converted from UTC to local time.
                        DateTime utc = (DateTime)converter.ConvertFrom(row["Value"]);
                        DateTime local = TimeZone.CurrentTimeZone.ToLocalTime(utc);
                        row["Value"] = local;
                    }
                }
                return localTable;
            }
            else
            {
                return table.Copy();
            }
        }

        private DataTable ToUtcDataTime(DataTable table)
        {
            if (table == null) return null;

            if (table.Rows.Count > 0 && _dataType == typeof(DateTime))
            {
                DataTable localTable = table.Copy();

                // Every Value must already be a DateTime, since each one is cast directly before
                // conversion to UTC.
                foreach (DataRow row in localTable.Rows)
                {
                    DateTime utc = TimeZone.CurrentTimeZone.ToUniversalTime((DateTime)row["Value"]);
                    row["Value"] = utc;
                }

                return localTable;
            }
            else
            {
                return table.Copy();
            }
        }

#endregion

#region Event handlers

        private void OnParameterValuesGridRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            int rowIndex = e.RowIndex;

            // Clears the old selection so only the first added row ends up selected.
            foreach (DataGridViewRow row in m_parameterValuesGrid.SelectedRows)
            {
                row.Selected = false;
            }
            m_parameterValuesGrid.Rows[rowIndex].Selected = true;
        }

        private void m_addButton_Activate(object sender, EventArgs e)
        {
            if (_valuesTable == null) return;

            object typedEmptyValue;
            string label = GetUniqueName();
            // A new row gets a unique label and a typed default: false for bool, the current time
            // for DateTime, and an empty string for other types.
            if (_dataType == typeof(bool))
            {
                typedEmptyValue = false;
            }
            else if (_dataType == typeof(DateTime))
            {
                typedEmptyValue = DateTime.Now;
            }
            else
            {
                typedEmptyValue = string.Empty;
            }

            // The row goes into the bound table, so the grid shows it through data binding.
            _valuesTable.Rows.Add(new object[] { label, typedEmptyValue });
            this.OnParameterValueChanged();
        }

        private void m_deleteButton_Activate(object sender, EventArgs e)
        {
            // Deletes only when exactly one row is selected; the grid is set to select whole rows,
            // one at a time.
            if (m_parameterValuesGrid.SelectedRows.Count == 1)
            {
                m_parameterValuesGrid.Rows.Remove(m_parameterValuesGrid.SelectedRows[0]);
                this.OnParameterValueChanged();
            }
        }

        private void OnParameterValuesDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Any conversion or binding error from the grid is shown to the user in a message
            // dialog.
            using (MessageDialog dialog = new MessageDialog(e.Exception))
            {
                dialog.ShowDialog();
            }
        }

        private void OnParametersGridRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Row indexes outside the grid are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= m_parameterValuesGrid.Rows.Count) return;
            DataGridViewRow row = m_parameterValuesGrid.Rows[e.RowIndex];
            string errorMessage = string.Empty;
            // A null label skips every check.
            if (row.Cells[0].Value != null)
            {
                if (string.IsNullOrEmpty(row.Cells[0].Value.ToString()))
                {
                    errorMessage = Strings.ParameterValueLabelIsEmpty;
                }
                else if (!this.IsNameUnique(row.Cells[0].Value.ToString(), e.RowIndex))
                {
                    errorMessage = Strings.ParameterValueLabelIsNotUnique;
                }
                else if (!StringUtilities.IsValidCLSName(row.Cells[0].Value.ToString()))
                {
                    errorMessage = Strings.ParameterValueLabelIsNotValid;
                }
                else if (string.IsNullOrEmpty(row.Cells[0].Value.ToString()))
                {
                    errorMessage = Strings.ParameterValueLabelIsEmpty;
                }

                // The first failed check is shown and the row change is cancelled, so the user
                // stays on the invalid row.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    using (MessageDialog dialog = new MessageDialog(errorMessage))
                    {
                        dialog.ShowDialog(this);
                    }
                    e.Cancel = true;
                }
            }
        }

#endregion

        private bool IsNameUnique(string name, int skipIndex)
        {
            // Compares labels with ordinal, case-sensitive equality against every other row;
            // labels that are not strings are ignored.
            for (int i = 0; i < m_parameterValuesGrid.Rows.Count; i++)
            {
                if (i != skipIndex)
                {
                    string rowName = m_parameterValuesGrid.Rows[i].Cells[0].Value as string;
                    if (rowName != null && string.Equals(name, rowName))
                        return false;
                }
            }
            return true;
        }

        private string GetUniqueName()
        {
            // Tries the base label, then the base with 1, then with 2, and so on, rescanning all
            // rows after each clash; rows labelled L and L1 with base L give L2.
            int zeroBasedTokenSuffix = 1;
            string defaultParameterValueLabel = Strings.DefaultParameterValueLabel;

            bool isNameTaken;
            do
            {
                isNameTaken = false;

                if (m_parameterValuesGrid.Rows.Count >= 1)
                {
                    for (int i = 0; i < m_parameterValuesGrid.Rows.Count; i++)
                    {
                        if (m_parameterValuesGrid.Rows[i].Cells[0].Value != null
                            && m_parameterValuesGrid.Rows[i].Cells[0].Value.Equals(defaultParameterValueLabel))
                        {
                            defaultParameterValueLabel = Strings.DefaultParameterValueLabel + (zeroBasedTokenSuffix ++);
                            isNameTaken = true;

                            break;
                        }
                    }
                }
            }
            while (isNameTaken);

            return defaultParameterValueLabel;
        }

        private Type GetValueType()
        {
            // Passed as a delegate to the value cells, so they read the current data type whenever
            // they call it.
            return _dataType;
        }

        private void Subscribe()
        {
            // Subscribe and Unsubscribe must stay paired; UpdateValues detaches these handlers
            // while it rebinds the grid.
            m_parameterValuesGrid.RowsAdded += OnParameterValuesGridRowsAdded;
            m_parameterValuesGrid.DataError += OnParameterValuesDataError;
            m_parameterValuesGrid.RowValidating += OnParametersGridRowValidating;
        }

        private void Unsubscribe()
        {
            m_parameterValuesGrid.RowsAdded -= OnParameterValuesGridRowsAdded;
            m_parameterValuesGrid.DataError -= OnParameterValuesDataError;
            m_parameterValuesGrid.RowValidating -= OnParametersGridRowValidating;
        }

        private void SetColumnsSettings()
        {
            m_parameterValuesGrid.Columns[0].HeaderText = Strings.LabelColumn;
            // Both columns get fixed headers and widths of 150 after every binding.
            m_parameterValuesGrid.Columns[0].Width = 150;

            m_parameterValuesGrid.Columns[1].HeaderText = Strings.ValueColumn;
            m_parameterValuesGrid.Columns[1].Width = 150;
        }

        private void SetParameterValuesGridCellTemplates()
        {
            // The value cell template is replaced only when a column named Value exists among at
            // least two columns.
            if ((m_parameterValuesGrid != null) &&
                (m_parameterValuesGrid.Columns.Count >= 2) &&
                m_parameterValuesGrid.Columns.Contains("Value") &&
                m_parameterValuesGrid.Columns["Value"] != null)
            {
                m_parameterValuesGrid.Columns["Value"].CellTemplate = new DataGridViewValueCell(GetValueType);
            }
        }

#region IParameterValueEditor

        /// <summary>
        /// Notifies the sub editors of the data type change.
        /// </summary>
        /// <param name="dataType">New data type.</param>
        /// <remarks>The method does nothing. It is here only to support the interface.</remarks>
        public void UpdateDataType(Type dataType)
        {
        }

        /// <summary>
        /// Updates values in the lists.
        /// </summary>
        /// <param name="values">Object containing new values.</param>
        public void UpdateValues(object values)
        {
            // Anything other than a DataTable is treated as null.
            DataTable valuesTable = values as DataTable;
            // A DateTime table arrives in UTC while _valuesTable holds local times, so it is
            // converted to local time before the values are compared.
            if (CompareValues(_dataType == typeof(DateTime) ? ToLocalTime(valuesTable) : valuesTable))
            {
                // Equal values leave the grid and its current edit untouched.
                return;
            }

            if (_valuesTable != null)
            {
                this.Unsubscribe();
            }

            // A null table clears the binding and leaves handlers detached until a later call
            // binds a table.
            if (valuesTable == null)
            {
                m_parameterValuesGrid.DataSource = null;
                _valuesTable = null;
                return;
            }

            // UpdateDataType does nothing, so _dataType keeps its constructor value even if the
            // column type differs.
            this.UpdateDataType(valuesTable.Columns["Value"].DataType);

            if (_dataType == typeof(DateTime) && valuesTable.Rows.Count > 0)
            {
                _valuesTable = ToLocalTime(valuesTable);
            }
            else
            {
                _valuesTable = valuesTable.Copy();
            }

            // The current cell is read before rebinding, because setting DataSource rebuilds the
            // rows.
            DataGridViewCell cell = m_parameterValuesGrid.CurrentCell;
            int rowIndex = cell == null ? -1 : cell.RowIndex;
            int columnIndex = cell == null ? -1 : cell.ColumnIndex;

            m_parameterValuesGrid.DataSource = _valuesTable;

            // The old row and cell are reselected only if they still exist in the new table.
            if (rowIndex > -1 && rowIndex < m_parameterValuesGrid.Rows.Count)
            {
                m_parameterValuesGrid.Rows[rowIndex].Selected = true;
                if (columnIndex > -1 && columnIndex < m_parameterValuesGrid.Columns.Count)
                {
                    m_parameterValuesGrid.Rows[rowIndex].Cells[columnIndex].Selected = true;
                }
            }

            this.Subscribe();
            this.SetColumnsSettings();
            this.SetParameterValuesGridCellTemplates();
        }

        /// <summary>
        /// Raised on available value added, changed or removed.
        /// </summary>
        public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;

        /// <summary>
        /// Raises the <see cref="ParameterValueChanged"/> event.
        /// </summary>
        protected virtual void OnParameterValueChanged()
        {
            // Nothing is done when no one listens, so the table's changes stay uncommitted in that
            // case.
            if (ParameterValueChanged != null)
            {
                DataGridViewCell cell = m_parameterValuesGrid.CurrentCell;
                int rowIndex = cell == null ? -1 : cell.RowIndex;
                int columnIndex = cell == null ? -1 : cell.ColumnIndex;

                // Row states are committed before copying, so listeners get an unchanged table
                // with no pending edits.
                _valuesTable.AcceptChanges();
                // Listeners receive their own table: a UTC-converted copy for DateTime, a plain
                // copy otherwise.
                DataTable values = _dataType == typeof(DateTime) ?
                    ToUtcDataTime(_valuesTable) : _valuesTable.Copy();

                ParameterValueChanged(
                    this,
                    new ParameterValueEventArgs()
                    {
                        ParameterValue = values,
                        DataType = _dataType
                    });

                // Handlers may cause the grid to rebind, so the earlier current row and cell are
                // reselected if they still exist.
                if (rowIndex > -1 && rowIndex < m_parameterValuesGrid.Rows.Count)
                {
                    m_parameterValuesGrid.Rows[rowIndex].Selected = true;
                    if (columnIndex > -1 && columnIndex < m_parameterValuesGrid.Columns.Count)
                    {
                        m_parameterValuesGrid.Rows[rowIndex].Cells[columnIndex].Selected = true;
                    }
                }
            }
        }

        private void OnParameterValuesGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes outside the table's rows, such as header cells, raise no event.
            if (_valuesTable == null ||
                e.RowIndex < 0 || e.RowIndex >= _valuesTable.Rows.Count) return;

            this.OnParameterValueChanged();
        }
        
        private bool CompareValues(DataTable valuesTable)
        {
            // Two null tables are equal, one null table is not, and tables with different row or
            // column counts are not.
            if (valuesTable == null && _valuesTable == null)
            {
                return true;
            }
            if (valuesTable == null || _valuesTable == null)
            {
                return false;
            }
            if (valuesTable.Rows.Count != _valuesTable.Rows.Count ||
                valuesTable.Columns.Count != _valuesTable.Columns.Count)
            {
                return false;
            }
            for (int rowIndex = 0, rowCount = valuesTable.Rows.Count; rowIndex < rowCount; rowIndex++)
            {
                for (int columnIndex = 0, columnCount = valuesTable.Columns.Count; columnIndex < columnCount; columnIndex++)
                {
                    // Each cell is compared with object.Equals, so values of different boxed types
                    // count as different.
                    if (!object.Equals(_valuesTable.Rows[rowIndex][columnIndex], valuesTable.Rows[rowIndex][columnIndex]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
#endregion

#region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Detaches the grid handlers before the designer components are disposed.
                this.Unsubscribe();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterValueEditControl));
            ImageList imageList;
            this.m_parameterValuesGrid = new DataGridView();
            this.m_deleteButton = new ButtonItem();
            this.m_addButton = new ButtonItem();
            this.m_toolBar = new TD.SandBar.ToolBar();
            imageList = new ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_parameterValuesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            imageList.Images.SetKeyName(0, "NewItem.ico");
            imageList.Images.SetKeyName(1, "DeleteItem.ico");
            imageList.Images.SetKeyName(2, "UpArrow.ico");
            imageList.Images.SetKeyName(3, "DownArrow.ico");
            // 
            // m_parameterValuesGrid
            // 
            this.m_parameterValuesGrid.AllowUserToAddRows = false;
            resources.ApplyResources(this.m_parameterValuesGrid, "m_parameterValuesGrid");
            this.m_parameterValuesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_parameterValuesGrid.BorderStyle = BorderStyle.Fixed3D;
            this.m_parameterValuesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_parameterValuesGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            this.m_parameterValuesGrid.MultiSelect = false;
            this.m_parameterValuesGrid.Name = "m_parameterValuesGrid";
            this.m_parameterValuesGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_parameterValuesGrid.CellValueChanged += OnParameterValuesGrid_CellValueChanged;
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.ImageIndex = 1;
            this.m_deleteButton.Activate += m_deleteButton_Activate;
            // 
            // m_addButton
            // 
            this.m_addButton.ImageIndex = 0;
            this.m_addButton.Activate += m_addButton_Activate;
            // 
            // m_toolBar
            // 
            this.m_toolBar.Guid = new Guid("93428ef2-14c2-439b-8bbc-9527bbf88e5d");
            this.m_toolBar.ImageList = imageList;
            this.m_toolBar.Items.AddRange(new ToolbarItemBase[] { this.m_addButton, this.m_deleteButton });
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new WhidbeyRenderer();
            this.m_toolBar.TextAlign = TD.SandBar.ToolBarTextAlign.Right;

            // 
            // ParameterValueEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_parameterValuesGrid);
            this.Controls.Add(this.m_toolBar);
            this.Name = "ParameterValueEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_parameterValuesGrid)).EndInit();
            this.ResumeLayout(false);
        }

#endregion

        private ButtonItem m_deleteButton;
        private ButtonItem m_addButton;
        private TD.SandBar.ToolBar m_toolBar;
    }
}
