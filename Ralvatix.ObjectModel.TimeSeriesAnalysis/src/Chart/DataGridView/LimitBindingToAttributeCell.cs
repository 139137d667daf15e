/*
 * Grid cell holding a LimitBindingPropertiesWrapper, checked each time editing starts and each
 * time a value is stored. A failed check puts its message into ErrorText. Editing is done by
 * LimitBindingToAttributeEdit, which receives the cell and the wrapper.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DataGridView
{
	class LimitBindingToAttributeCell : DataGridViewTextBoxCell
	{
		#region Utilities

		/// <summary>
		/// Fails when no attribute is bound, or when the bound attribute resolves to Binary,
		/// StringTable or String. For example, a String attribute gives the localized message
		/// formatted with "String". An attribute that cannot be found resolves to Undefined and
		/// passes.
		/// </summary>
		public static bool CheckLimitBinding(LimitBindingPropertiesWrapper value, out string message)
		{
			message = string.Empty;

			if (!value.Properties.BindingToAttribute.IsBinding)
			{
				message = Strings.LimitBindingNotSet;
				return false;
			}

			// Parent is the context against which the attribute locator resolves its node.
			Tools.AttributeValue.TypeCode columnDataType = AttributeBindingHelper.DetermineAttributeType(value.Properties.BindingToAttribute.AttributeLocator, value.Properties.Parent);

			// Certain attribute types disallowed

			if (
				columnDataType == Tools.AttributeValue.TypeCode.Binary ||
				columnDataType == Tools.AttributeValue.TypeCode.StringTable ||
				columnDataType == Tools.AttributeValue.TypeCode.String
				)
			{
				message = string.Format(CultureInfo.CurrentCulture, Strings.InvalidSelectedAttributeType, columnDataType);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Clears the error first, so a null value leaves the cell with no error shown.
		/// </summary>
		public void Update(LimitBindingPropertiesWrapper value)
		{
			ErrorText = string.Empty;

			if (value == null) 
				return;

			string message;

			if (CheckLimitBinding(value, out message))
			{
				ErrorText = string.Empty;
				return;
			}

			ErrorText = message;
		}

		#endregion


		public override Type EditType
		{
			get { return typeof(LimitBindingToAttributeEdit); }
		}
		public override Type ValueType
		{
			get { return typeof(LimitBindingPropertiesWrapper); }
		}
		public override Type FormattedValueType
		{
			get { return typeof(LimitBindingPropertiesWrapper); }
		}

		/// <summary>
		/// The base call comes first because it creates DataGridView.EditingControl. The value is
		/// checked again before it is handed to the editor.
		/// </summary>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			LimitBindingToAttributeEdit control = (LimitBindingToAttributeEdit)DataGridView.EditingControl;

			LimitBindingPropertiesWrapper columnSelection = Value as LimitBindingPropertiesWrapper;
			Update(columnSelection);

			control.Initialize(this, columnSelection);
		}

		protected override object GetFormattedValue(object value, int rowIndex, 
			ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, 
			TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			// Text comes from the value's TypeDescriptor converter, which for a wrapper is
			// LimitBindingPropertiesWrapperConverter.
			return value == null ? string.Empty : TypeDescriptor.GetConverter(value).ConvertToString(value);
		}

		protected override bool SetValue(int rowIndex, object value)
		{
			// Stores the value first, then refreshes the error; a non-null value that is not a
			// wrapper makes the cast throw.
			bool result = base.SetValue(rowIndex, value);
			Update((LimitBindingPropertiesWrapper)value);
			return result;
		}
	}
}
