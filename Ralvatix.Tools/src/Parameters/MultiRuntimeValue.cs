using System;
using System.Data;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// Объект для формированиe и обработки ввода параметра 'множественный вариант'
	/// </summary>
	internal sealed class MultiRuntimeValue : IRuntimeParameterValue
	{
		private string m_name;
		private Guid m_parameterId;
		private Type m_dataType;
		private DataTable m_resultTable;

		/// <summary>
		/// конструктор
		/// </summary>
		/// <param name="availableValue"></param>
		/// <param name="multiDefaultValue"></param>
		/// <param name="name"></param>
		/// <param name="parameterId"></param>
		/// <param name="dataType"></param>
		public MultiRuntimeValue(DataTable availableValue, DataTable multiDefaultValue, string name, Guid parameterId, Type dataType)
		{
			AvailableValue = availableValue;
			MultiDefaultValue = multiDefaultValue;

			m_name = name;
			m_parameterId = parameterId;
			m_dataType = dataType;

			// The result table holds only default entries that are found among the available
			// values.
			m_resultTable = MergeValues();
			if(m_resultTable != null)
			{
				// The binary format applies only to serialization of the result table.
				m_resultTable.RemotingFormat = SerializationFormat.Binary;
			}
		}

		/// <summary>
		/// Есть ли доступные значения
		/// </summary>
		public bool IsAvailableValue
		{
			get
			{
				return ((AvailableValue != null) && 
					(AvailableValue.Rows.Count > 0));
			}
		}

		/// <summary>
		/// Есть ли значения по умолчанию
		/// </summary>
		public bool IsDefaultValue
		{
			get
			{
				if ((MultiDefaultValue != null) &&
					(MultiDefaultValue.Rows.Count > 0)) return true;
				return false;
			}
		}

		/// <summary>
		/// Значения доступные для выбора
		/// </summary>
		public DataTable AvailableValue { get; set; }

		/// <summary>
		/// Значение по умолчаню.
		/// </summary>
		public object DefaultValue
		{
			get
			{
				return MultiDefaultValue;
			}
		}

		/// <summary>
		/// Значения выбранные в списке как значения по умолчанию
		/// </summary>
		public DataTable MultiDefaultValue { get; set; }

		/// <summary>
		/// Значения внесенные пользователем
		/// </summary>
		public ParameterValue ResultValue
		{
			get { return new ParameterValue(m_parameterId, m_name, m_resultTable); }
		}

		/// <summary>
		/// тип данных
		/// </summary>
		public Type DataType
		{
			get { return m_dataType; }
		}

		/// <summary>
		/// Имя параметра
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Идентификатор параметра
		/// </summary>
		public Guid ParameterID
		{
			get { return m_parameterId; }
		}

		/// <summary>
		/// Сформировать таблицу доступных множественных значений
		/// </summary>
		/// <returns></returns>
		private DataTable MergeValues()
		{
			DataTable resultTable = new DataTable("ResultValue");
			resultTable.Columns.Add(new DataColumn("Label", typeof(string))
										{
											Caption = Strings.LabelColumn
										});
			resultTable.Columns.Add(new DataColumn("Value", typeof(object))
										{
											Caption = Strings.ValueColumn
										});

			// Without both columns in the defaults the result stays an empty table with the two
			// columns.
			if ((MultiDefaultValue != null) && 
				(MultiDefaultValue.Columns.Contains("Value")) && 
				(MultiDefaultValue.Columns.Contains("Label")))
			{
				foreach (DataRow row in MultiDefaultValue.Rows)
				{
					object id = row["Value"];
					string idText = row["Value"] as string;
					if (!string.IsNullOrEmpty(idText))
					{
						ParametersHelper.CorrectQuoteInQueryString(idText, out idText);
						id = idText;
					}
					object label = row["Label"];
					string labelText = row["Label"] as string;
					if (!string.IsNullOrEmpty(labelText))
					{
						ParametersHelper.CorrectQuoteInQueryString(labelText, out labelText);
						label = labelText;
					}
					// Values and labels are quoted as text in the expression; quotes inside them
					// are corrected first.
					string searchExpression = String.Format("Value= '{0}' AND Label= '{1}' ", id, label);
					if (AvailableValue != null)
					{
						DataRow[] findRows = AvailableValue.Select(searchExpression);
						// A default must match exactly one available row; duplicates in the
						// available table drop it.
						if (findRows.Length == 1)
						{
							DataRow newRow = resultTable.NewRow();
							// Label and value are copied from the available row, so the result
							// holds the stored values, not the quoted search text.
							newRow["Label"] = findRows[0]["Label"];
							newRow["Value"] = findRows[0]["Value"];
							resultTable.Rows.Add(newRow);
						}
					}
				}
			}
			return resultTable;
		}

		public override string ToString()
		{
			// The text is empty unless there are both available values and defaults.
			if(IsAvailableValue && IsDefaultValue && MultiDefaultValue != null && m_resultTable != null)
			{
				string label;
				ViewParameterUtilities.ResultDataTableToString(out label, m_resultTable, "Label");
				return label;
			}
			return String.Empty;
		}
	}
}
