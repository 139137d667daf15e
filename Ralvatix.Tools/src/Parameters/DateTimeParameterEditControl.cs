using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.Parameters
{
	/// <summary>
	/// This editing control is a date and time selector. It inherits from <see cref="UserControl"/>
	/// and implements the <see cref="IDataGridViewEditingControl"/> interface, which allows it to be 
	/// hosted in a <see cref="DataGridView"/> control. Several methods of this interface are implemented
	/// to provide custom behavior when editing.
	/// <para/>
	/// This class also provides a custom property to get and set a <see cref="DateTime"/> value. The value 
	/// passed is propagated to the date and time pickers.
	/// </summary>
	public partial class DateTimeParameterEditControl : UserControl, IDataGridViewEditingControl
	{
		private bool _settingValue;

		public DateTimeParameterEditControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the value of the date and time pickers as a <see cref="DateTime"/>.
		/// </summary>
		public DateTime Value
		{
			get
			{
				// The date comes from _Date and the time from _Time, and milliseconds are dropped,
				// so a time of 14:05:09.750 reads back as 14:05:09.
				return new DateTime(_Date.Value.Year, _Date.Value.Month, _Date.Value.Day, _Time.Value.Hour, _Time.Value.Minute, _Time.Value.Second);
			}

			set
			{
				// Each assignment raises ValueChanged when the value differs; while _settingValue
				// is set, that does not mark the grid cell dirty.
				// DateTimePicker rejects values outside its MinDate and MaxDate.
				_settingValue = true;
				try
				{
					_Time.Value = value;
					_Date.Value = value.Date;
				}
				finally
				{
					_settingValue = false;
				}
			}
		}

		#region Custom control logic

#pragma warning disable 1591, 67 // suppress undocumented member warnings

		/// <summary>
		/// The following methods and properties are implementations of 
		/// <see cref="IDataGridViewEditingControl"/>. This is how we allow the control
		/// to be hosted in the <see cref="DataGridView"/> control.
		/// </summary>
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}

		/// <summary>
		/// Hanldes key input.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Arrow keys, Escape and Return stay with this control. Any other key stays here only
			// when the grid does not claim it.
			return (keyData & Keys.KeyCode) == Keys.Down
					|| (keyData & Keys.KeyCode) == Keys.Up
					|| (keyData & Keys.KeyCode) == Keys.Escape
					|| (keyData & Keys.KeyCode) == Keys.Return
					|| !dataGridViewWantsInputKey;
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return this.EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(Boolean selectAll)
		{
		}

		public DataGridView EditingControlDataGridView
		{
			get;
			set;
		}

		public object EditingControlFormattedValue
		{
			get
			{
				return this.Value;
			}

			set
			{
				// A value that is not a string, such as a boxed DateTime, counts as empty and
				// gives the current moment.
				var strValue = value as String;

				// If this is a NULL value, we just provide a current date.
				if (String.IsNullOrEmpty(strValue))
				{
					this.Value = DateTime.Now;
					return;
				}

				// Get a type converter for our string. This will tell us the data type to which we need to convert.
				var converter = TypeDescriptor.GetConverter(typeof(DateTime));

				if (converter.CanConvertFrom(typeof(String)) == false)
					return;

				var edv = converter.ConvertFrom(value);

				if (edv != null)
				{
					this.Value = (DateTime)edv;
				}
				else // conversion of the string to DateTime failed
				{
					this.Value = DateTime.Now;
				}
			}
		}

		public int EditingControlRowIndex
		{
			get;
			set;
		}

		public Boolean EditingControlValueChanged
		{
			get;
			set;
		}

		public Cursor EditingPanelCursor
		{
			get
			{
				return this.Cursor;
			}
		}

		public Boolean RepositionEditingControlOnValueChange
		{
			get
			{
				return false;
			}
		}

#pragma warning restore 1591, 67 // enable warnings

		// Notify the DataGridView that the contents of the cell have changed
		private void OnDate_ValueChanged(object sender, EventArgs e)
		{
			if (_settingValue)
				return;
			this.EditingControlValueChanged = true;
			// Runs for both pickers; changes made by setting Value from code are ignored above.
			this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
		}

		#endregion

	}
}
