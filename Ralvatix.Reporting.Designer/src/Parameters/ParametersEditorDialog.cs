/*
 * Shows a modal grid editor for a report's visible parameters and writes the edits back only when
 * OK is pressed. The constructor copies each non-hidden parameter into a ParameterBuilder in a
 * separate list, and a binding source binds that list to the grid. The type column lists the
 * helper's data types, and the value cell asks GetValueType for the current row's type. Row
 * validation keeps the user in a row until its names pass every check. OK rebuilds the report's
 * parameter collection from the list inside an undo transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Parameters
{

    public class ParametersEditorDialog : Form
    {
        /// <summary>
        /// Only the OK handler uses this, to rebuild its parameter collection.
        /// </summary>
        readonly Report m_report;
        /// <summary>
        /// A working copy, so grid edits leave the report untouched until OK.
        /// </summary>
        readonly BindingList<ParameterBuilder> m_parameters; 

        #region DataType

        /// <summary>
        /// Pairs a Type with its localized name, so the combo column stores Value while showing
        /// Name.
        /// </summary>
        private class DataType
        {
            public DataType(Type type)
            {
                Value = type;
                Name = ReportParametersHelper.DataTypeAsTypeToLocalString(type);
            }

            public Type Value { get; private set; }

            public string Name { get; private set; }
        }

        #endregion

        #region ctors

        public ParametersEditorDialog(Report report)
        {
            Constraints.CheckNotNull(report, "report");
            // This must run first, because the column fields it creates are used just below.
            InitializeComponent();
            
            // create editor cell
            m_valueColumn.CellTemplate = new DataGridViewValueCell(GetValueType);
        
            // fill list
            m_parameters = new BindingList<ParameterBuilder>();
            foreach (ReportParameter parameter in report.Parameters)
            {
                // Hidden parameters are never loaded, so the grid cannot show or edit them.
                if (!parameter.Hidden)
                {
                    m_parameters.Add(new ParameterBuilder(parameter.Name, parameter.DataType)
                    {
                        DisplayName = parameter.Prompt,
                        Value = ReportParametersHelper.ConvertValueToUI(parameter.Value)
                    });
                }
            }
            
            // fill DataTypes
            List<DataType> list = new List<DataType>();
            foreach (Type type in ReportParametersHelper.DataTypes)
            {
                list.Add(new DataType(type));
            }
            m_dataTypeColumn.DataSource = list;
            m_dataTypeColumn.ValueMember = "Value";
            m_dataTypeColumn.DisplayMember = "Name";
            
            // bind grid
            m_parameterBuilderBindingSource.DataSource = m_parameters;
            
            m_report = report;
        }

        #endregion

        #region UI handlers

        /// <summary>
        /// Shows the cell's conversion or formatting exception in the application's own message
        /// dialog instead of the grid's default error dialog.
        /// </summary>
        private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            using (MessageDialog errore = new MessageDialog(e.Exception))
            {
                errore.ShowDialog();
            }
        }

        private void OnParameterBuilderBindingSourceAddingNew(object sender, AddingNewEventArgs e)
        {
            // New rows start as strings with a generated name, so the name column is never blank
            // at first.
            e.NewObject = new ParameterBuilder(GetUniqueName(), typeof(string));
        }
        
        private void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Skips rows with no builder behind them, such as the grid's empty new row.
            if (e.RowIndex < 0 || e.RowIndex >= m_parameters.Count)
            {
                return;
            }

            ParameterBuilder parameter = m_parameters[e.RowIndex];

            // The checks run in order and only the first failing rule is reported.
            string error = String.Empty;

            if (String.IsNullOrEmpty(parameter.Name))
            {
                error = Strings.ParameterNameIsEmpty;
            }
            else if (!IsNameUnique(parameter.Name, e.RowIndex))
            {
                error = Strings.ParameterNameIsNotUnique;
            }
            else if (!StringUtilities.IsValidCLSName(parameter.Name))
            {
                error = Strings.ParameterNameIsNotValid;
            }
            else if (String.IsNullOrEmpty(parameter.DisplayName))
            {
                error = Strings.ParameterDisplayNameIsEmpty;
            }

            if (!String.IsNullOrEmpty(error))
            {
                using (MessageDialog md = new MessageDialog(error))
                {
                    md.ShowDialog(this);
                }
                // Cancelling keeps focus in the row until the user corrects it.
                e.Cancel = true;
            }
        }

        private void OnOKButton(object sender, EventArgs e)
        {
            // Guards against changing a read-only report before the collection is touched.
            Constraints.CheckNotIsReadOnly(m_report.IsReadOnly);

            using (TransactionSequence transaction = TransactionSequence.Create(m_report.UndoPolicy, Strings.ReportParametersChanged))
            {
                m_report.Parameters.Clear();
                foreach (ParameterBuilder parameter in m_parameters)
                {
                    // The cell value is converted to the row's data type using the current UI
                    // culture, then to the stored form. This mirrors ConvertValueToUI in the
                    // constructor.
                    m_report.Parameters.Add(
                        new ReportParameter(
                            parameter.Name,
                            parameter.DisplayName,
                            parameter.DataType,
                            ReportParametersHelper.ConvertValueFromUI(ReportParametersHelper.ConvertToType(parameter.Value, parameter.DataType, CultureInfo.CurrentUICulture))));
                }
                // When Create returns null, the changes stay applied without an undo transaction.
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Reserved hidden names always count as taken. skipIndex excludes the row being checked,
        /// so it cannot clash with itself. For example, with names [A, B], checking row 1 renamed
        /// to A matches row 0 and returns false.
        /// </summary>
        bool IsNameUnique(string name, int skipIndex)
        {
            if (ReportParameterCollection.IsHiddenParameter(name))
            {
                return false;
            }

            int index = 0;
            foreach (ParameterBuilder parameter in m_parameters)
            {
                if (index == skipIndex)
                {
                    ++index;
                    continue;
                }
                if (string.Equals(name, parameter.Name))
                {
                    return false;
                }
                ++index;
            }
            return true;
        }

        /// <summary>
        /// Starts from the default name and appends 1, 2 and so on, rescanning the whole list after
        /// each clash. If the default name and default+1 already exist, pass one yields default+1,
        /// pass two yields default+2, and pass three finds no match. The flag is true while a clash
        /// was found.
        /// </summary>
        string GetUniqueName()
        {
            int index = 1;
            string name = Strings.DefaultParameterName;
            bool unique;
            do
            {
                unique = false;
                foreach (ParameterBuilder parameter in m_parameters)
                {
                    if (parameter.Name.Equals(name))
                    {
                        name = Strings.DefaultParameterName + index++;
                        unique = true;
                        break;
                    }
                }
            }
            while (unique);
            return name;
        }

        /// <summary>
        /// Looks up the data type column by its name and returns the current row's type, or null
        /// when there is no current row.
        /// </summary>
        Type GetValueType()
        {
            if (m_parametersGrid.CurrentCell == null || m_parametersGrid.CurrentCell.RowIndex < 0 || m_parametersGrid.CurrentCell.RowIndex >= m_parametersGrid.Rows.Count)
            {
                return null;
            }
            foreach (DataGridViewColumn column in m_parametersGrid.Columns)
            {
                if (string.Equals(column.Name, "m_dataTypeColumn"))
                {
                    return (Type)m_parametersGrid.Rows[m_parametersGrid.CurrentCell.RowIndex].Cells[column.Index].Value;
                }
            }
            return null;
        }

        #endregion

        #region IComponent implementation

        /// <summary>
        /// Disposes the designer's component container, which owns the binding source.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// OK and Cancel set DialogResult, so clicking either closes the dialog, and Enter and
        /// Escape trigger them through AcceptButton and CancelButton. AutoGenerateColumns is off,
        /// so only the four bound columns appear.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersEditorDialog));
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_parametersGrid = new System.Windows.Forms.DataGridView();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_displayNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_dataTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_parameterBuilderBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_parametersGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_parameterBuilderBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_parametersGrid
            // 
            resources.ApplyResources(this.m_parametersGrid, "m_parametersGrid");
            this.m_parametersGrid.AutoGenerateColumns = false;
            this.m_parametersGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_parametersGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_parametersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_parametersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_nameColumn,
            this.m_displayNameColumn,
            this.m_dataTypeColumn,
            this.m_valueColumn});
            this.m_parametersGrid.DataSource = this.m_parameterBuilderBindingSource;
            this.m_parametersGrid.Name = "m_parametersGrid";
            this.m_parametersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_parametersGrid.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnRowValidating);
            this.m_parametersGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
            // 
            // m_nameColumn
            // 
            this.m_nameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            // 
            // m_displayNameColumn
            // 
            this.m_displayNameColumn.DataPropertyName = "DisplayName";
            resources.ApplyResources(this.m_displayNameColumn, "m_displayNameColumn");
            this.m_displayNameColumn.Name = "m_displayNameColumn";
            // 
            // m_dataTypeColumn
            // 
            this.m_dataTypeColumn.DataPropertyName = "DataType";
            resources.ApplyResources(this.m_dataTypeColumn, "m_dataTypeColumn");
            this.m_dataTypeColumn.Name = "m_dataTypeColumn";
            this.m_dataTypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dataTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // m_valueColumn
            // 
            this.m_valueColumn.DataPropertyName = "Value";
            resources.ApplyResources(this.m_valueColumn, "m_valueColumn");
            this.m_valueColumn.Name = "m_valueColumn";
            // 
            // m_parameterBuilderBindingSource
            // 
            this.m_parameterBuilderBindingSource.AllowNew = true;
            this.m_parameterBuilderBindingSource.DataSource = typeof(ParameterBuilder);
            this.m_parameterBuilderBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnParameterBuilderBindingSourceAddingNew);
            // 
            // ParametersEditorDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_parametersGrid);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.MinimizeBox = false;
            this.Name = "ParametersEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.m_parametersGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_parameterBuilderBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Owns components created with it, such as the binding source, so Dispose can release
        /// them.
        /// </summary>
        private IContainer components;
        private Button m_cancelButton;
        private Button m_OKButton;
        private DataGridView m_parametersGrid;
        private BindingSource m_parameterBuilderBindingSource;
        private DataGridViewTextBoxColumn m_nameColumn;
        private DataGridViewTextBoxColumn m_displayNameColumn;
        private DataGridViewComboBoxColumn m_dataTypeColumn;
        private DataGridViewTextBoxColumn m_valueColumn;

        #endregion
    }
}
