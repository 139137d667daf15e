/*
 * Turns a table delivered through a data source binding into a two-column Label/Value table named
 * after the given table name. The base class connects to the binding and keeps the value current,
 * and this class only reshapes each incoming table in SetValueInternal.
 */
using System;
using System.Data;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Parameters
{
	internal sealed class BindedToDataSourceValue : BindedValue<DataTable>
	{
		private readonly ParameterBinderValue m_dataSourceBinder;
		private readonly string m_tableName;

		public BindedToDataSourceValue(ParameterBinderValue dataSourceBinder, string tableName, object context)
			: base(dataSourceBinder.Binder, context)
		{
			m_dataSourceBinder = dataSourceBinder;
			m_tableName = tableName;

			// The base constructor stores the raw table before the fields above are set. This call
			// passes it again through SetValueInternal so the stored value is the reshaped table.
			SetValue(GetValueFromAttribute(BoundValue.GetValue()));
		}

		protected override DataTable SetValueInternal(DataTable valuesTable)
		{
			var table = new DataTable(m_tableName);
			table.Columns.Add(new DataColumn("Label", typeof(string))
			                  	{
			                  		Caption = Strings.LabelColumn
			                  	});
			table.Columns.Add(new DataColumn("Value", typeof(object))
			                  	{
			                  		Caption = Strings.ValueColumn
			                  	});

			// A null source, or one missing either configured field, gives an empty table that
			// still has both columns. For example, with label field Name and value field Id, a
			// source row ("A", 1) becomes Label "A", Value 1.
			if(valuesTable != null &&
				valuesTable.Columns.Contains(m_dataSourceBinder.LabelField) &&
				valuesTable.Columns.Contains(m_dataSourceBinder.ValueField))
			{
				foreach (DataRow row in valuesTable.Rows)
				{
					var newRow = table.NewRow();
					newRow["Label"] = row[m_dataSourceBinder.LabelField];
					newRow["Value"] = row[m_dataSourceBinder.ValueField];
					table.Rows.Add(newRow);
				}
			}

			return table;
		}
	}
}
