using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// Edits the values of runtime parameters before a report, chart or mnemoscheme is shown: one
	/// grid row (prompt, value) for each parameter that is not hidden. Commit writes the edited
	/// values back into the parameters.
	/// </summary>
	public class RuntimeParamsEditControl : UserControl
	{
		private readonly DataGridView m_grid;
		private readonly List<IRuntimeParameter> m_rows = new List<IRuntimeParameter>();
		private IRuntimeParametersCollection m_parameters;

		public RuntimeParamsEditControl()
		{
			m_grid = new DataGridView
			{
				Dock = DockStyle.Fill,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				RowHeadersVisible = false,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
			};
			m_grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Prompt", ReadOnly = true });
			m_grid.Columns.Add(new DataGridViewColumn(new DataGridViewValueCell(GetValueType)) { Name = "Value" });
			Controls.Add(m_grid);
		}

		/// <summary>
		/// The parameters last given to SetParameters with reload.
		/// </summary>
		public IRuntimeParametersCollection Parameters
		{
			get { return m_parameters; }
		}

		/// <summary>
		/// With reload, the rows are rebuilt from the parameters that are not hidden; without it,
		/// the values of the existing rows are refreshed from their parameters. Returns the number
		/// of rows shown.
		/// </summary>
		public int SetParameters(IRuntimeParametersCollection parameters, bool reload)
		{
			if (reload)
			{
				m_parameters = parameters;
				m_rows.Clear();
				m_grid.Rows.Clear();
				if (parameters != null)
				{
					foreach (IRuntimeParameter parameter in parameters)
					{
						if (!parameter.Hidden)
						{
							m_rows.Add(parameter);
							m_grid.Rows.Add(parameter.Prompt, GetValue(parameter));
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < m_rows.Count; i++)
				{
					m_grid.Rows[i].Cells[1].Value = GetValue(m_rows[i]);
				}
			}
			return m_rows.Count;
		}

		/// <summary>
		/// Ends a pending cell edit and writes every row's value into its parameter.
		/// </summary>
		public void Commit()
		{
			m_grid.EndEdit();
			for (int i = 0; i < m_rows.Count; i++)
			{
				m_rows[i].SetValue(m_grid.Rows[i].Cells[1].Value);
			}
		}

		private static object GetValue(IRuntimeParameter parameter)
		{
			if (parameter.Value == null)
			{
				return null;
			}
			return parameter.Value.ResultValue != null ? parameter.Value.ResultValue.Value : parameter.Value.DefaultValue;
		}

		private Type GetValueType()
		{
			DataGridViewCell cell = m_grid.CurrentCell;
			if (cell == null || cell.RowIndex < 0 || cell.RowIndex >= m_rows.Count || m_rows[cell.RowIndex].Value == null)
			{
				return null;
			}
			return m_rows[cell.RowIndex].Value.DataType;
		}
	}
}
