/*
 * Edits a parameter's boolean default value through a two-item drop-down list and writes each
 * choice straight into the descriptor's DefaultValue. The constructor fills the list, hooks the
 * selection handler, then selects the item matching the current default, turning a null default
 * into false. Each later selection change updates the descriptor and raises ParameterValueChanged.
 */
#region using
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Parameters;
#endregion using

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	/// <summary>
	/// Контрол для редактирования логического типа параметра.
	/// </summary>
	public partial class ParameterBooleanDefValueControl : UserControl, IParameterDefValueEditor
	{
		/// <summary>
		/// Инициализирует контрол для редактирования логического типа параметра.
		/// </summary>
		/// <param name="parameterDescriptor">Параметр.</param>
		public ParameterBooleanDefValueControl(IParameterDescriptor parameterDescriptor)
		{
			InitializeComponent();

			ParameterDescriptor = parameterDescriptor;

			// DropDownList keeps the user from typing text, so only the two items added below can
			// be picked.
			BoolValueComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			// The item order matters: SelectValue maps true to index 0 and false to index 1.
			BoolValueComboBox.Items.Add(Strings.BooleanTrue);
			BoolValueComboBox.Items.Add(Strings.BooleanFalse);

			// The handler is attached before the initial selection, so setting SelectedIndex below
			// already runs it and writes DefaultValue.
			BoolValueComboBox.SelectedIndexChanged += BoolValueComboBoxSelectedIndexChanged;

			if (parameterDescriptor.DefaultValue != null)
			{
				// A non-null default of another type selects nothing and leaves DefaultValue as it
				// is.
				if (parameterDescriptor.DefaultValue.GetType() == typeof(bool))
				{
					ParameterDescriptor = parameterDescriptor;
					SelectValue(parameterDescriptor.DefaultValue);
				}
			}
			else
			{
				BoolValueComboBox.SelectedIndex = 1;
				ParameterDescriptor = parameterDescriptor;
				ParameterDescriptor.DefaultValue = false;
			}
		}
 
		private void BoolValueComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			var comboBox = sender as ComboBox;
			if (comboBox != null)
			{
				// The as bool? checks skip the write when the descriptor already holds the chosen
				// value; ParameterValueChanged below is raised either way.
				if ((string)comboBox.SelectedItem == Strings.BooleanTrue && (ParameterDescriptor.DefaultValue as bool?) != true)
				{
					ParameterDescriptor.DefaultValue = true;
				}
				else if ((string)comboBox.SelectedItem == Strings.BooleanFalse && (ParameterDescriptor.DefaultValue as bool?) != false)
				{
					ParameterDescriptor.DefaultValue = false;
				}
				else if ((string)comboBox.SelectedItem == string.Empty)
				{
					ParameterDescriptor.DefaultValue = null;
				}

				if (ParameterValueChanged != null)
				{
					ParameterValueChanged(this, new ParameterValueEventArgs { ParameterValue = ParameterDescriptor.DefaultValue, DataType = typeof(bool) });
				}
			}
		}

		#region Implementation of IParameterDefValueEditor

		/// <summary>
		/// Изменение типа данных.
		/// </summary>
		/// <param name="dataType"></param>
		public void UpdateDataType(Type dataType)
		{
		}

		/// <summary>
		/// Обновлять значения.
		/// </summary>
		/// <param name="values"></param>
		public void UpdateValues(object values)
		{
		}

		private void SelectValue(object value)
		{
			// The unboxing cast throws for anything but a boxed bool; the constructor calls this
			// only after checking the type.
			bool test = (bool)value;
			if (test)
				BoolValueComboBox.SelectedIndex = 0;
			else
				BoolValueComboBox.SelectedIndex = 1;
		}

		/// <summary>
		/// Параметр.
		/// </summary>
		public IParameterDescriptor ParameterDescriptor { get; set; }

		public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;

		public event EventHandler<DataTypeEventArgs> DataTypeChanged;

		#endregion
	}
}
