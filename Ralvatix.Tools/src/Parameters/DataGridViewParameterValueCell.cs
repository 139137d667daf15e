/*
 * Displays and edits one runtime parameter value in a grid cell, where the value is a listed,
 * single or multiple parameter value. EditType picks the editing control from the two type
 * handlers, and InitializeEditingControl fills that control from the cell's value.
 * GetFormattedValue turns the value into display text, and ParseFormattedValue wraps the edited
 * result into a new value object of the same kind. Exceptions in these three steps are shown in a
 * message dialog instead of being thrown to the grid.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// Ячейка для отображения параметров
	/// </summary>
	public class DataGridViewParameterValueCell : DataGridViewValueCell
	{
		/// <summary>
		/// Делегат для получения типа элемента управления
		/// </summary>
		/// <returns></returns>
		public delegate ShowParameterType GetParameterValueTypeHandler();
		/// <summary>
		/// Tells which kind of parameter the cell shows; EditType reads it together with the value
		/// type handler from the base class.
		/// </summary>
		protected GetParameterValueTypeHandler m_getParameterValueTypeHandler;

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public DataGridViewParameterValueCell()
			: base()
		{
			m_getValueTypeHandler = null;
			m_getParameterValueTypeHandler = null;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="getValueTypeHandler"></param>
		/// <param name="getParameterValueTypeHandler"></param>
		public DataGridViewParameterValueCell(GetValueTypeHandler getValueTypeHandler, GetParameterValueTypeHandler getParameterValueTypeHandler)
			: base(getValueTypeHandler)
		{		
			m_getParameterValueTypeHandler = getParameterValueTypeHandler;
		}

		/// <summary>
		/// Инициализировать редактор 
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="initialFormattedValue"></param>
		/// <param name="dataGridViewCellStyle"></param>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			try
			{
				// The base call initializes the control first, and the branches below then
				// overwrite its value according to the kind of control in use.
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

				var dataGridViewEditingControl = DataGridView.EditingControl as IDataGridViewEditingControl;
				if(dataGridViewEditingControl != null)
				{
					if(dataGridViewEditingControl is DataGridViewTextBoxEditingControl)
					{
						if(Value != null)
						{
							dataGridViewEditingControl.EditingControlFormattedValue = Value.ToString();
						}
					}
					if (dataGridViewEditingControl is DataGridComboBoxControl)
					{
                        if (Value != null)
                        {
							// The item list is rebuilt from the value's table each time editing
							// starts, so entries from an earlier cell do not remain in the reused
							// control.
							DataGridComboBoxControl dataGridComboBoxControl = (DataGridComboBoxControl)dataGridViewEditingControl;
                            // загрузка списка доступных стандартных значений
							dataGridComboBoxControl.Items.Clear();
							var listedRuntimeValue = Value as ListedRuntimeValue;
							if (listedRuntimeValue != null)
							{
								DataTable table = listedRuntimeValue.ListTable;
								// Rows with a database null Value are skipped, and a null Label
								// gives an entry without a label.
								if(table.Rows.Count > 0)
								{
									foreach (DataRow row in table.Rows)
									{
										if(row["Value"] != DBNull.Value)
										{
											object value = row["Value"];
											ParameterValueElement item = new ParameterValueElement(value, row["Label"] as string);
											dataGridComboBoxControl.Items.Add(item);
										}
									}
									// устанавливаем выбранное значение
									SetSelectItem(listedRuntimeValue.ResultValue, dataGridComboBoxControl);
								}
							}
							// The whole value object is handed over, not only the selected item.
							// This happens even when the value is not a listed value or its table
							// is empty.
							dataGridViewEditingControl.EditingControlFormattedValue = Value;
						}
					}
					if(dataGridViewEditingControl is DataGridViewMultiValueEditingControl)
					{
						if(Value != null)
						{
							// The as-cast gives null when the cell holds another kind of value,
							// and that null is passed to the control.
							var multiRuntimeValue = Value as MultiRuntimeValue;
							dataGridViewEditingControl.EditingControlFormattedValue = multiRuntimeValue;
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure while filling the control is shown to the user and not rethrown.
				using (MessageDialog dialog = new MessageDialog(ex))
				{
					dialog.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Получить форматированное значение 
		/// </summary>
		/// <param name="value"></param>
		/// <param name="rowIndex"></param>
		/// <param name="cellStyle"></param>
		/// <param name="valueTypeConverter"></param>
		/// <param name="formattedValueTypeConverter"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			try
			{
				if (value == null)
					return String.Empty;

				var listedName = (value as ListedRuntimeValue);
				if (listedName != null)
				{
					return value.ToString();
				}

				var singleRName = (value as SingleRuntimeValue);
				if (singleRName != null)
				{
					// Only single values get type-specific text; listed and multiple values use
					// their own ToString.
					object returnedValue = singleRName.ResultValue.Value;

					if (returnedValue is bool)
						return new LBooleanConverter().ConvertToString(returnedValue);
					if (returnedValue is DateTime)
					{
						var date = (DateTime)returnedValue;
						// For example, 10:00 UTC on a machine at UTC+3 shows as 13:00. A value of
						// local kind is left unchanged by ToLocalTime, and a value of unspecified
						// kind is treated as UTC.
						date = date.ToLocalTime();
						return date.ToString(CultureInfo.CurrentCulture);
					}
					// A single value whose result is null falls through the remaining checks, and
					// the method returns null.
					if (returnedValue != null)
						return returnedValue.ToString();
				}

				var multiRName = (value as MultiRuntimeValue);
				if (multiRName != null)
				{
					return value.ToString();
				}
			}
			catch (Exception ex)
			{
				using (MessageDialog dialog = new MessageDialog(ex))
				{
					dialog.ShowDialog();
				}
			}
			// Reached for an unrecognized value kind, a null single result, or after a shown
			// exception.
			return null;
		}

		/// <summary>
		/// Правильное форматированное значение 
		/// </summary>
		/// <param name="formattedValue"></param>
		/// <param name="cellStyle"></param>
		/// <param name="formattedValueTypeConverter"></param>
		/// <param name="valueTypeConverter"></param>
		/// <returns></returns>
		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			// A null edit result parses to an empty string, not to a parameter value.
			if (formattedValue == null)
				return string.Empty;
			try
			{
				if (Value is ListedRuntimeValue)
				{
					var value = (Value as ListedRuntimeValue);
					// The new listed value keeps the table, name, id and type, and takes the
					// edited result as its selection. Its constructor keeps the selection only
					// when it matches a table row, so a result that matches no row gives a null
					// value and an empty label.
					Value = new ListedRuntimeValue(value.ListTable, formattedValue, value.Name, value.ParameterID, value.DataType);
					return Value;
				}

				if (Value is SingleRuntimeValue)
				{
					// The base parser converts the edited text to the value type first; the result
					// is then wrapped with the old name, id and type.
					var value = base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);

					var singleValue = (Value as SingleRuntimeValue);
					Value = new SingleRuntimeValue(value, singleValue.Name, singleValue.ParameterID, singleValue.DataType);
					return Value;
				}

				if (Value is MultiRuntimeValue)
				{
					MultiRuntimeValue newValue = formattedValue as MultiRuntimeValue;
					// Only a MultiRuntimeValue coming from the editing control replaces the value;
					// anything else returns the current value unchanged.
					if (newValue != null)
					{
						Value = new MultiRuntimeValue(newValue.AvailableValue, newValue.MultiDefaultValue, newValue.Name, newValue.ParameterID, newValue.DataType);
					}
					return Value;
				}
			}
			catch (Exception ex)
			{
				using (MessageDialog dialog = new MessageDialog(ex))
				{
					dialog.ShowDialog();
				}
				// After a parse error the cell keeps its current value.
				return Value;
			}
			return null;
		}

		/// <summary>
		/// Клонирование значения ячейки
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			object clone = base.Clone();
			var parameterValueCell = clone as DataGridViewParameterValueCell;
			if(parameterValueCell != null)
			{
				// The handler is copied onto the clone so that its EditType can still tell the
				// parameter kind.
				parameterValueCell.m_getParameterValueTypeHandler = m_getParameterValueTypeHandler;
			}
			return clone;
		}

		/// <summary>
		/// Установка выбранного значения в контрол со значениями
		/// </summary>
		/// <param name="parameterValue"></param>
		/// <param name="control"></param>
		private void SetSelectItem(ParameterValue parameterValue, DataGridComboBoxControl control)
		{
			Constraints.CheckNotNull(parameterValue, "parameterValue");
			Constraints.CheckNotNull(control, "control");
			if (control.Items.Count > 0)
			{
				foreach (ParameterValueElement item in control.Items)
				{
					// The values are compared with object.Equals, so equal boxed values match;
					// the last match wins.
					if (item.Label == parameterValue.Name && object.Equals(item.Value, parameterValue.Value))
					{
						control.SelectedItem = item;
					}
				}
			}
		}

		/// <summary>
		/// Тип элемента управления для редактирования ячейки
		/// </summary>
		public override Type EditType
		{
			get
			{
				Type type = m_getValueTypeHandler();
				ShowParameterType showParameterType = m_getParameterValueTypeHandler();

				// For SingleValue the control depends on the value type: bool gets the boolean
				// control, DateTime gets the date control, and any other type gets a text box.
				// ListedValue gives a combo box and MultiValue the multiple value editor. Any
				// other kind returns null.
				if (showParameterType == ShowParameterType.SingleValue)
				{
					if (type == typeof(Boolean))
						return typeof(DataGridViewBooleanEditingControl);
					if (type == typeof(DateTime))
						return typeof(DateTimeParameterEditControl);
					return typeof(DataGridViewTextBoxEditingControl);
				}
				if (showParameterType == ShowParameterType.ListedValue)
				{
					return typeof(DataGridComboBoxControl);
				}
				if (showParameterType == ShowParameterType.MultiValue)
				{
					return typeof(DataGridViewMultiValueEditingControl);
				}
				return null;
			}
		}
	}
}
