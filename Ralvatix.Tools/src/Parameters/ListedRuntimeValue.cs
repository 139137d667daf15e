using System;
using System.Data;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// Объект для формированиe и обработки ввода параметра 'из списка'
	/// </summary>
	internal sealed class ListedRuntimeValue : IRuntimeParameterValue
	{
		private readonly DataTable m_table;
		private object m_value;
		private string m_label;
		private readonly string m_name;
		private readonly Guid m_parameterId;
		private readonly Type m_dataType;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="table"></param>
		/// <param name="value"></param>
		/// <param name="name">Наименование параметра</param>
		/// <param name="parameterId">Идентификатор параметра</param>
		/// <param name="dataType"></param>
		public ListedRuntimeValue(DataTable table, object value, string name, Guid parameterId, Type dataType)
		{
			Constraints.CheckNotNull(table, "table");
			Constraints.CheckNotNullOrEmptyGuid(parameterId, "parameterId");
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(dataType, "dataType");

			m_table = table;
			m_name = name;
			m_parameterId = parameterId;
			m_dataType = dataType;

			m_value = null;
			m_label = String.Empty;

			// Fields are reset before InitValue, so a value that is not found leaves the parameter
			// empty with an empty label.
			InitValue(value);
		}

		/// <summary>
		/// Имя параметра
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// идентификатор параметра
		/// </summary>
		public Guid ParameterID
		{
			get { return m_parameterId; }
		}

		/// <summary>
		/// Таблица значений параметра
		/// </summary>
		public DataTable ListTable
		{
			get { return m_table; }
		}

		/// <summary>
		/// Таблица доступных значений параметра
		/// </summary>
		public DataTable AvailableValue
		{
			get { return m_table; }
		}

		/// <summary>
		/// Выбранное значение 
		/// </summary>
		public object DefaultValue
		{
			get { return m_value; }
		}

		/// <summary>
		/// Результирующее значение параметра
		/// </summary>
		public ParameterValue ResultValue
		{
			get { return new ParameterValue(m_parameterId, m_name, m_value); }
		}

		/// <summary>
		/// Тип значения параметра
		/// </summary>
		public Type DataType
		{
			get { return m_dataType; }
		}

		/// <summary>
		/// Проверка введеного значения 
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool CheckNewValue(ParameterValueElement value)
		{
			if (value != null)
			{
				// The query string is built for DataTable.Select; quotes in strings and labels are
				// corrected first so they do not break the expression.
				string valueCondition = string.Format("Value= '{0}'", value.Value);
				string text = value.Value as string;
				if (!string.IsNullOrEmpty(text))
				{
					ParametersHelper.CorrectQuoteInQueryString(text, out text);
					valueCondition = string.Format("Value= '{0}'", text);
				}
				if (value.Value is DateTime)
				{
					DateTime startDate = (DateTime)value.Value;
					// A date matches anywhere within its second, for example 10:15:30.000 to
					// 10:15:30.999.
					valueCondition = string.Format("Value>= '{0}' AND Value<= '{1}'"
						, startDate.ToString("yyyy-MM-dd HH:mm:ss.000")
						, startDate.ToString("yyyy-MM-dd HH:mm:ss.999"));
				}
				string label = value.Label;
				if (!string.IsNullOrEmpty(label))
				{
					ParametersHelper.CorrectQuoteInQueryString(label, out label);
				}
				string searchExpression = string.Format("{0} AND Label= '{1}'", valueCondition, label);
				DataRow[] findRows = m_table.Select(searchExpression);
				// Exactly one row must match; no row, or duplicate rows, reject the value.
				if (findRows.Length == 1)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Создать связанное значение 
		/// </summary>
		/// <param name="value"></param>
		/// <param name="newValue"></param>
		/// <param name="label"></param>
		/// <returns></returns>
		private bool CreateValue(object value, out object newValue, out string label)
		{
			newValue = null;
			label = String.Empty;
			if (value != null)
			{
				foreach (DataRow row in m_table.Rows)
				{
					// The first row whose Value equals the given value wins; null cells are
					// skipped.
					if (!(row.IsNull("Value")) && row["Value"].Equals(value))
					{
						newValue = row["Value"];
						label = row["Label"].ToString();
						return true;
					}
				}

				return false;
			}

			return false;
		}

		public override string ToString()
		{
			return m_label;
		}

		/// <summary>
		/// Задать значение параметра по умолчанию
		/// </summary>
		/// <param name="value"></param>
		private void InitValue(object value)
		{
			// An element that fails the check is ignored; any other value is looked up by Value
			// alone.
			if(value is ParameterValueElement)
			{
				ParameterValueElement defaultValue = value as ParameterValueElement;
				if (CheckNewValue(defaultValue))
				{
					m_value = defaultValue.Value;
					m_label = defaultValue.Label;
					return;
				}
			}
			else
			{
				object newValue;
				string label;
				if (CreateValue(value, out newValue, out label))
				{
					m_value = newValue;
					m_label = label;
				}
			}
		}
	}
}
