/*
 * Shows a report's non-hidden parameters as editable rows of ParameterBuilder objects, with the
 * prompt in a read-only column and the value in an editable one. SetParameters with reload must be
 * called first: it fills the row list and binds the grid to it. Later calls without reload copy
 * new values onto rows with matching names. Parameters turns the rows back into new
 * ReportParameter objects. Call Commit before reading it so an open edit is included.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Reporting.Designer.Parameters
{
    /// <summary>
    /// Grid for entering parameter values before a run. Names are read-only, and rows cannot be
    /// added, deleted or sorted.
    /// </summary>
    public class ReportParamsControl : UserControl
    {
        /// <summary>
        /// Null until SetParameters runs with reload, and every other member that reads it expects
        /// it to be set.
        /// </summary>
        BindingList<ParameterBuilder> m_parameters;
        
        public ReportParamsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With reload, rows are rebuilt from the visible parameters and parameters must not be
        /// null. Without reload, values are copied by name onto existing rows, which needs an
        /// earlier reload. Unmatched names are skipped, and null does nothing.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters, bool reload)
        {
            if (reload)
            {
                Constraints.CheckNotNull(parameters, "parameters");
                // Reset on each reload so the value cells ask GetValueType which editor fits the
                // current row's data type.
                m_colValue.CellTemplate = new DataGridViewValueCell(GetValueType);
                m_parameters = new BindingList<ParameterBuilder>();
                foreach (ReportParameter parameter in parameters)
                {
                    if (!parameter.Hidden)
                    {
                        // Values are held in UI form here, and GetParameters converts them back to
                        // the parameter's type.
                        m_parameters.Add(new ParameterBuilder(parameter.Name, parameter.DataType)
                        {
                            DisplayName = parameter.Prompt,
                            Value = ReportParametersHelper.ConvertValueToUI(parameter.Value)
                        });
                    }
                }
                // Binding straight to the list replaces the binding source set in
                // InitializeComponent as the grid's data source.
                m_dgvParams.DataSource = m_parameters;
            }
            else if (parameters != null)
            {
                foreach (ReportParameter parameter in parameters)
                {
                    // Names are compared ordinally and case-sensitively, and the break means only
                    // the first row with a given name gets the value.
                    foreach (ParameterBuilder p in m_parameters)
                    {
                        if (String.Equals(parameter.Name, p.Name))
                        {
                            p.Value = ReportParametersHelper.ConvertValueToUI(parameter.Value);
                            break;
                        }
                    }
                }
            }
        }

        public ReportParameter[] Parameters
        {
            get
            {
                return GetParameters();
            }
        }

        /// <summary>
        /// Pushes a value still being edited into its row. Parameters does not do this itself, so
        /// call Commit before reading it.
        /// </summary>
        public void Commit()
        {
            m_dgvParams.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        #region helpers

        Type GetValueType()
        {
            // Null means no editor type is known, for example when no cell is current.
            if (m_dgvParams.CurrentCell == null || m_dgvParams.CurrentCell.RowIndex < 0 || m_dgvParams.CurrentCell.RowIndex >= m_dgvParams.Rows.Count)
            {
                return null;
            }
            // Row index maps straight to list index because rows are never sorted, added or
            // deleted.
            return m_parameters[m_dgvParams.CurrentCell.RowIndex].DataType;
        }

        /// <summary>
        /// Builds new ReportParameter objects on each call, converting values in the current UI
        /// culture.
        /// </summary>
        ReportParameter[] GetParameters()
        {
            // Capacity is set to the row count, and the parameters come out in row order.
            List<ReportParameter> parameters = new List<ReportParameter>(m_parameters.Count);
            foreach (ParameterBuilder parameter in m_parameters)
            {
                // ConvertToType parses the shown value as the row's data type in the current UI
                // culture. If it throws, the exception leaves this method and no array is
                // returned.
                parameters.Add(new ReportParameter(
                    parameter.Name, 
                    parameter.DisplayName, 
                    parameter.DataType, 
                    ReportParametersHelper.ConvertValueFromUI(ReportParametersHelper.ConvertToType(parameter.Value, parameter.DataType, CultureInfo.CurrentUICulture)))
                    );
            }
            return parameters.ToArray();
        }

        #endregion

        #region IComponent implementation

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Control generated code

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportParamsControl));
            this.m_dgvParams = new System.Windows.Forms.DataGridView();
            this.m_colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parameterBuilderBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterBuilderBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_dgvParams
            // 
            this.m_dgvParams.AllowUserToAddRows = false;
            this.m_dgvParams.AllowUserToDeleteRows = false;
            this.m_dgvParams.AutoGenerateColumns = false;
            this.m_dgvParams.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_dgvParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colName,
            this.m_colValue});
            this.m_dgvParams.DataSource = this.parameterBuilderBindingSource;
            resources.ApplyResources(this.m_dgvParams, "m_dgvParams");
            this.m_dgvParams.MultiSelect = false;
            this.m_dgvParams.Name = "m_dgvParams";
            // 
            // m_colName
            // 
            this.m_colName.DataPropertyName = "DisplayName";
            resources.ApplyResources(this.m_colName, "m_colName");
            this.m_colName.Name = "m_colName";
            this.m_colName.ReadOnly = true;
            this.m_colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_colValue
            // 
            this.m_colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_colValue.DataPropertyName = "Value";
            resources.ApplyResources(this.m_colValue, "m_colValue");
            this.m_colValue.Name = "m_colValue";
            this.m_colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // parameterBuilderBindingSource
            // 
            this.parameterBuilderBindingSource.DataSource = typeof(ParameterBuilder);
            // 
            // ReportParamsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_dgvParams);
            this.Name = "ReportParamsControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterBuilderBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
        private DataGridView m_dgvParams;
        private BindingSource parameterBuilderBindingSource;
        private DataGridViewTextBoxColumn m_colName;
        private DataGridViewTextBoxColumn m_colValue;
        #endregion
    }
}
