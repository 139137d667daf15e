/*
 * Edits a list of FilterDescriptor objects as rows of an ExpressionsListEditor grid, with
 * expression, operator and value columns. Callers set Filters and Table and then call Initialize
 * once: CreateColumns builds the columns, InitControls loads one row per descriptor, and
 * AdviseGridEvents hooks the new-row handlers. ApplyChanges commits the current edit and runs
 * Validate, and only if that passes does it rebuild Filters from the rows through GetFilters.
 * Strings.Blank stands in for an empty expression or value in the grid, and the code converts it
 * both ways.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design
{
	public class FiltersListEditorControl : UserControl
	{
		#region constants

		/// <summary>
		/// These names are the column Name values, used to find cells in every row.
		/// </summary>
		public const string ExpressionColumn = "Expression";
		public const string OperatorColumn = "Operator";
		public const string ValueColumn = "Value";
		
		#endregion constants

		#region fields

		private DataTable m_table;
		/// <summary>
		/// Read by InitControls and replaced by ApplyChanges; the grid is not linked to it
		/// directly.
		/// </summary>
		private IList<FilterDescriptor> m_filters;
		private IContainer components;
		private ExpressionsListEditor m_filtersList;

		#endregion fields

		/// <summary>
		/// Starts with an empty filter list and no table, so the expression and value columns get
		/// no suggested fields.
		/// </summary>
		public FiltersListEditorControl() : this(new List<FilterDescriptor>(), null)
		{
		}

		public FiltersListEditorControl(IList<FilterDescriptor> filters, DataTable table)
		{
			InitializeComponent();

			m_filters = filters;
			m_table = table;

			m_filtersList.Caption = Strings.FiltersList;
		}

		#region public properties

		[System.ComponentModel.Browsable(false)]
		public IList<FilterDescriptor> Filters
		{
			get { return m_filters; }
			// Setting this does not refresh the grid; call Reload or Initialize afterwards.
			set { m_filters = value; }
		}

		public DataTable Table
		{
			get { return m_table; }
			// Read only by CreateColumns, so a table set after Initialize does not change the
			// suggestions.
			set { m_table = value; }
		}

		#endregion public properties

		#region public methodss

		/// <summary>
		/// Columns must exist before InitControls adds rows with three values.
		/// </summary>
		public void Initialize()
		{
			CreateColumns();
			InitControls();
			AdviseGridEvents();
		}

		private void AdviseGridEvents()
		{
			DataGridView dgv = m_filtersList.ExpressionsList;

			dgv.DefaultValuesNeeded += DefaultValuesNeeded;
			dgv.RowLeave += RowLeave;
		}

		/// <summary>
		/// Clears the defaults put in by DefaultValuesNeeded when the user leaves the new row
		/// without committing it.
		/// </summary>
		private void RowLeave(object sender, DataGridViewCellEventArgs e)
		{
			DataGridView dgv = m_filtersList.ExpressionsList;
			
			if (dgv.Rows[e.RowIndex].IsNewRow)
			{
				dgv.Rows[e.RowIndex].Cells[ExpressionColumn].Value = null;
				dgv.Rows[e.RowIndex].Cells[OperatorColumn].Value = null;
				dgv.Rows[e.RowIndex].Cells[ValueColumn].Value = null;
			}
		}

		/// <summary>
		/// Checks each committed row and returns true only when no error message was collected.
		/// </summary>
		public bool Validate(out string[] errors)
		{
			List<string> errs = new List<string>();

			DataGridView dgv = m_filtersList.ExpressionsList;
			
			foreach (DataGridViewRow row in dgv.Rows)
			{
				if (row.IsNewRow)
				{
					continue;
				}

				string exp = (string)row.Cells[ExpressionColumn].Value;
				
				// An empty or Blank expression gets the empty-expression message; any other text
				// must start with '=' after leading spaces, so " =x" passes and "x" gets the error
				// message.
				if (exp == null || exp == Strings.Blank)
				{
					// The message gets the zero-based row index and the Expression column header.
					errs.Add(string.Format(Strings.FilterExpressionValueEmpty, row.Index, dgv.Columns[ExpressionColumn].HeaderText));
				}
				else if (exp.TrimStart().Length == 0 || exp.TrimStart()[0] != '=')
				{
					errs.Add(string.Format(Strings.FilterExpressionValueError, row.Index, dgv.Columns[ExpressionColumn].HeaderText));
				}
			}

			errors = errs.ToArray();
			return errs.Count == 0;
		}

		/// <summary>
		/// If validation fails, Filters keeps its previous list and the errors are dropped. Callers
		/// that need the messages call Validate themselves. CommitEdit pushes an in-progress cell
		/// edit into the cell before Validate and GetFilters read it.
		/// </summary>
		public void ApplyChanges()
		{
			m_filtersList.ExpressionsList.CommitEdit(DataGridViewDataErrorContexts.Commit);
			string[] errs;
			if (!Validate(out errs)) 
			{
				return;
			}

			// GetFilters returns a new list, so the one passed in by the caller is left as it was.
			m_filters = GetFilters();
		}

		/// <summary>
		/// Turns each committed row into one FilterDescriptor with exactly one FilterValue, reading
		/// cells as strings.
		/// </summary>
		public IList<FilterDescriptor> GetFilters()
		{
			List<FilterDescriptor> filters = new List<FilterDescriptor>();

			DataGridView dgv = m_filtersList.ExpressionsList;
			
			foreach (DataGridViewRow row in dgv.Rows)
			{
				if (row.IsNewRow)
				{
					continue;
				}

				FilterDescriptor descriptor = new FilterDescriptor();
				descriptor.FilterExpression = new Expression((string)row.Cells[ExpressionColumn].Value);
				// The operator cell holds the localized text from GetLocalizeList, which
				// GetEnumValue turns back into the enum.
				descriptor.Operator = (Operator)Utilites.GetEnumValue<Operator>((string)row.Cells[OperatorColumn].Value);
				// Blank in the value cell becomes an empty string, undoing the replacement made by
				// InitControls.
				descriptor.FilterValues.Add(new FilterValue((string)row.Cells[ValueColumn].Value == Strings.Blank ? string.Empty : (string)row.Cells[ValueColumn].Value));
				filters.Add(descriptor);
			}

			return filters;
		}

		/// <summary>
		/// Reloads only the rows; columns and event handlers stay as Initialize set them.
		/// </summary>
		public void Reload()
		{
			InitControls();
		}

		#endregion public methodss

		#region private methods

		/// <summary>
		/// Clears the rows first, so calling it again does not add duplicate rows.
		/// </summary>
		private void InitControls()
		{
			DataGridView dgv = m_filtersList.ExpressionsList;
			dgv.Rows.Clear();
			
			foreach (FilterDescriptor descr in m_filters)
			{
				string expr = descr.FilterExpression.ToString();

				if (string.IsNullOrEmpty(expr))
				{
					expr = Strings.Blank;
				}

				// Each descriptor must hold at least one filter value, because index 0 is read
				// with no check.
				string value = descr.FilterValues[0].AsString;

				if (string.IsNullOrEmpty(value))
				{
					value = Strings.Blank;
				}
				
				// Cell values are added in the order the columns are created: expression,
				// operator, value.
				dgv.Rows.Add(new object[] { expr, Utilites.GetLocalize<Operator>(descr.Operator), value });
			}
		}

		private void DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
			e.Row.Cells[ExpressionColumn].Value = Strings.Blank;
			// The new row defaults to the first operator in the localized list.
			e.Row.Cells[OperatorColumn].Value = (m_filtersList.ExpressionsList.Columns[OperatorColumn] as DataGridViewComboBoxColumn).Items[0];
			e.Row.Cells[ValueColumn].Value = Strings.Blank;
		}

		/// <summary>
		/// Builds one field expression for each column of the table, in column order, for use as
		/// suggestions.
		/// </summary>
		private string[] GetFieldExpressionList()
		{
			if (m_table == null)
			{
				return new string[0];
			}

			string[] res = new string[m_table.Columns.Count];
			int i = 0;

			foreach (DataColumn col in m_table.Columns)
			{
				res[i++] = ExpressionUtils.CreateFieldValueExpression(col.ColumnName);
			}
			
			return res;
		}
		
		private void CreateColumns()
		{
			string[] fields = GetFieldExpressionList();

			DataGridView dgv = m_filtersList.ExpressionsList;

			DataGridComboBoxColumn expColumn = new DataGridComboBoxColumn();
			expColumn.Name = ExpressionColumn;
			expColumn.HeaderText = Strings.ExpressionColumn;
			// DropDown style lets the user type any expression, not only the suggested field
			// expressions.
			expColumn.DropDownStyle = ComboBoxStyle.DropDown;
			expColumn.Width = 150;

			expColumn.Items.AddRange(fields);
			dgv.Columns.Add(expColumn);

			DataGridViewComboBoxColumn opColumn = new DataGridViewComboBoxColumn();
			opColumn.Name = OperatorColumn;
			opColumn.HeaderText = Strings.OperatorColumn;
			
			// The operator column keeps the standard combo box style, so its value comes only from
			// the localized operator list.
			opColumn.Items.AddRange(Utilites.GetLocalizeList<Operator>());
			dgv.Columns.Add(opColumn);

			DataGridComboBoxColumn valueColumn = new DataGridComboBoxColumn();
			valueColumn.Name = ValueColumn;
			valueColumn.HeaderText = Strings.ValueColumn;
			valueColumn.DropDownStyle = ComboBoxStyle.DropDown;
			valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			// The value column gets the same field suggestions as the expression column.
			valueColumn.Items.AddRange(fields);
			dgv.Columns.Add(valueColumn);
		}

		#endregion private methods

		#region component designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_filtersList = new ExpressionsListEditor();
			this.SuspendLayout();
			// 
			// m_filtersList
			// 
			this.m_filtersList.Caption = "Filters list:";
			this.m_filtersList.Dock = DockStyle.Fill;
			this.m_filtersList.Location = new Point(0, 0);
			this.m_filtersList.Name = "m_filtersList";
			this.m_filtersList.Size = new System.Drawing.Size(456, 413);
			this.m_filtersList.TabIndex = 1;
			// 
			// FiltersListEditorControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_filtersList);
			this.Name = "FiltersListEditorControl";
			this.Size = new System.Drawing.Size(456, 413);
			this.ResumeLayout(false);
		}

		#endregion component designer generated code
	}
}
