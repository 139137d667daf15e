/*
 * Grid cell for a limit bound to a constant. It uses the same wrapper value type and the same
 * converter-based display text as the attribute cell, but performs no checks. Editing is done by
 * LimitBindingToConstantEdit through AssignValue.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DataGridView
{
	class LimitBindingToConstantCell : DataGridViewTextBoxCell
	{
		public override Type EditType
		{
			get { return typeof(LimitBindingToConstantEdit); }
		}
		public override Type ValueType
		{
			get { return typeof(LimitBindingPropertiesWrapper); }
		}
		public override Type FormattedValueType
		{
			get { return typeof(LimitBindingPropertiesWrapper); }
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			// The base call creates the editing control that is cast on the next line.
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			LimitBindingToConstantEdit control = (LimitBindingToConstantEdit)DataGridView.EditingControl;

			// Any value that is not a wrapper reaches the editor as null.
			LimitBindingPropertiesWrapper columnSelection = Value as LimitBindingPropertiesWrapper;

			control.AssignValue(columnSelection);
		}

		protected override object GetFormattedValue(object value, int rowIndex, 
			ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, 
			TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			return value == null ? string.Empty : TypeDescriptor.GetConverter(value).ConvertToString(value);
		}
	}
}
