/*
 * Edits a list of sort expressions and directions in a grid hosted by an ExpressionsListEditor.
 * The constructor stores a SortingDescriptor and an optional DataTable. Initialize must then run
 * to build the two grid columns, fill the rows from the descriptor and hook the grid events, in
 * that order, because rows and handlers refer to the columns by name. GetSortingDescriptor turns
 * each committed row back into a SortByDescriptor. ApplyChanges does this only when Validate finds
 * every committed row has a non-blank expression starting with "=".
 */
using System;
using System.Windows.Forms;

using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Tools.Synchronization;
using DataGridViewExtension = Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using System.Collections.Generic;
using System.Data;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
    public class SortingListEditorControl : UserControl
    {
        public const string ExpressionColumn = "Expression";
        public const string SortDirectionColumn = "SortDirection";

        private SortingDescriptor m_sortingDescriptor;

        private System.ComponentModel.IContainer components = null;
        private ExpressionsListEditor m_sortingList;
        private DataTable m_table;

        public SortingListEditorControl(SortingDescriptor sorting, DataTable table)
        {
            this.InitializeComponent();
            this.m_sortingDescriptor = sorting;
            this.m_table = table;
            this.m_sortingList.Caption = Strings.SortingList;
        }

        /// <summary>
        /// Uses an empty descriptor and no table, so the expression column offers no suggested
        /// fields until Table is set before Initialize.
        /// </summary>
        public SortingListEditorControl() : this(new SortingDescriptor(), null)
        {
        }

        [System.ComponentModel.Browsable(false)]
        public SortingDescriptor SortingDescriptor
        {
            get { return m_sortingDescriptor; }
            set { m_sortingDescriptor = value; }
        }

        public DataTable Table
        {
            get { return m_table; }
            set { m_table = value; }
        }

        /// <summary>
        /// CreateColumns must come first: InitControls adds rows with one value per column, and the
        /// event handlers index cells by column name.
        /// </summary>
        public void Initialize()
        {
            this.CreateColumns();
            this.InitControls();
            this.AdviseGridEvents();
        }

        private void AdviseGridEvents()
        {
            DataGridView dataGridView = this.m_sortingList.ExpressionsList;
            dataGridView.DefaultValuesNeeded += new DataGridViewRowEventHandler(this.DefaultValuesNeeded);
            dataGridView.RowLeave += new DataGridViewCellEventHandler(this.RowLeave);
        }

        /// <summary>
        /// Leaving the placeholder new row clears its cells, so the defaults from
        /// DefaultValuesNeeded do not remain on a row that was never committed.
        /// </summary>
        private void RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGridView = this.m_sortingList.ExpressionsList;
            if (dataGridView.Rows[e.RowIndex].IsNewRow)
            {
                dataGridView.Rows[e.RowIndex].Cells[ExpressionColumn].Value = null;
                dataGridView.Rows[e.RowIndex].Cells[SortDirectionColumn].Value = null;
            }
        }

        /// <summary>
        /// Skips the new row and returns true only when errors is empty. Row.Index is zero-based in
        /// messages. For example, "Fields!A" at index 1 adds a FilterExpressionValueError, while "
        /// =Fields!A" passes because leading spaces are trimmed.
        /// </summary>
        public bool Validate(out string[] errors)
        {
            List<string> errorsList = new List<string>();
            DataGridView dataGridView = this.m_sortingList.ExpressionsList;
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (!row.IsNewRow)
                {
                    // The cast assumes string cell values; any other type throws
                    // InvalidCastException.
                    string strExpr = (string) row.Cells[ExpressionColumn].Value;
                    // Strings.Blank is the placeholder written by DefaultValuesNeeded and
                    // InitControls, so it counts as empty here.
                    if (strExpr == null || strExpr == Strings.Blank)
                    {
                        errorsList.Add(string.Format(Strings.FilterExpressionValueEmpty, row.Index,
                            dataGridView.Columns[ExpressionColumn].HeaderText));
                    }
                    else if (!strExpr.TrimStart().StartsWith("="))
                    {
                            errorsList.Add(string.Format(Strings.FilterExpressionValueError, row.Index,
                            dataGridView.Columns[ExpressionColumn].HeaderText));
                    }
                }
            }
            errors = errorsList.ToArray();
            return errorsList.Count == 0;
        }

        /// <summary>
        /// When validation fails, the stored descriptor is left unchanged and the messages are
        /// dropped; callers that need them call Validate directly.
        /// </summary>
        public void ApplyChanges()
        {
            string[] errors;
            if (!Validate(out errors))
            {
                return;
            }
            m_sortingDescriptor = GetSortingDescriptor();
        }

        /// <summary>
        /// Builds a new descriptor from the grid rows in display order, skipping the new row. The
        /// localized direction text is mapped back to the enum by Utilites.GetEnumValue. This
        /// method does not validate.
        /// </summary>
        public SortingDescriptor GetSortingDescriptor()
        {
            SortingDescriptor sd = new SortingDescriptor();
            foreach (DataGridViewRow row in this.m_sortingList.ExpressionsList.Rows)
            {
                if (!row.IsNewRow)
                {
                    sd.Add(new SortByDescriptor((string)row.Cells[ExpressionColumn].Value,
                        (SortDirection)Utilites.GetEnumValue<SortDirection>((string)row.Cells[SortDirectionColumn].Value)));
                }
            }
            return sd;
        }

        public void Reload()
        {
            // Rebuilds only the rows from the current SortingDescriptor; the columns created by
            // Initialize stay in place.
            InitControls();
        }

        /// <summary>
        /// Clears the rows, then adds one row per SortByDescriptor. A null or empty expression is
        /// shown as Strings.Blank, and the direction is shown as localized text matching the combo
        /// items from GetLocalizeList.
        /// </summary>
        private void InitControls()
        {
            DataGridView dataGridView = this.m_sortingList.ExpressionsList;
            dataGridView.Rows.Clear();
            foreach (SortByDescriptor sortBy in this.m_sortingDescriptor)
            {
                dataGridView.Rows.Add(new object[]{
                    !string.IsNullOrEmpty(sortBy.SortExpression) ? sortBy.SortExpression : Strings.Blank,
                    Utilites.GetLocalize<SortDirection>(sortBy.Direction)});
            }
        }

        /// <summary>
        /// New rows start with the blank placeholder and the first direction item, so the direction
        /// cell holds a value from its own Items list.
        /// </summary>
        private void DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            e.Row.Cells[ExpressionColumn].Value = Strings.Blank;
            e.Row.Cells[SortDirectionColumn].Value =
                ((DataGridViewComboBoxColumn)m_sortingList.ExpressionsList.Columns[SortDirectionColumn]).Items[0];
        }

        /// <summary>
        /// Returns one field expression per column of m_table, in column order. With no table it
        /// returns an empty array, so the expression combo lists nothing.
        /// </summary>
        private string[] GetFieldExpressionList()
        {
            if (m_table == null)
            {
                return new string[0];
            }
            string[] fieldsList = new string[m_table.Columns.Count];
            int i = 0;
            foreach (DataColumn dc in m_table.Columns)
            {
                fieldsList[i++] = ExpressionUtils.CreateFieldValueExpression(dc.ColumnName);
            }
            return fieldsList;
        }

        /// <summary>
        /// The expression column uses DropDown style, so users can type expressions beyond the
        /// suggested field list. The direction column is a plain combo limited to the localized
        /// SortDirection names.
        /// </summary>
        private void CreateColumns()
        {
            string[] expressions = this.GetFieldExpressionList();

            DataGridView dataGridView = this.m_sortingList.ExpressionsList;

            DataGridViewExtension.DataGridComboBoxColumn column;
            column = new DataGridViewExtension.DataGridComboBoxColumn();
            column.Name = ExpressionColumn;
            column.HeaderText = Strings.ExpressionColumn;
            column.DropDownStyle = ComboBoxStyle.DropDown;
            column.Items.AddRange(expressions);
            column.Width = 150;
            dataGridView.Columns.Add(column);

            DataGridViewComboBoxColumn cbColumn;
            cbColumn = new DataGridViewComboBoxColumn();
            cbColumn.Name = SortDirectionColumn;
            cbColumn.HeaderText = Strings.DirectionColumn;
            cbColumn.Items.AddRange(Utilites.GetLocalizeList<SortDirection>());
            dataGridView.Columns.Add(cbColumn);
        }

        /// <summary>
        /// Disposes the designer components container only on explicit disposal, then lets the base
        /// class release the hosted editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_sortingList = new ExpressionsListEditor();
            this.SuspendLayout();
            // 
            // m_sortingList
            // 
            this.m_sortingList.Caption = "Sorting list:";
            this.m_sortingList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_sortingList.Location = new System.Drawing.Point(0, 0);
            this.m_sortingList.Name = "m_sortingList";
            this.m_sortingList.Size = new System.Drawing.Size(428, 355);
            this.m_sortingList.TabIndex = 2;
            // 
            // SortingListEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_sortingList);
            this.Name = "SortingListEditorControl";
            this.Size = new System.Drawing.Size(428, 355);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
