/*
 * Edits one parameter descriptor taken from a sheet: its name, prompt, data type and hidden and
 * multi-value flags, plus the default and available values, which are edited by child editors
 * placed in two panels. Changes flow both ways: control handlers write to the descriptor, mostly
 * inside undo transactions, and the descriptor's PropertyChanged pushes values back into the
 * controls. The constructor needs its order: fields are loaded and child editors built first, and
 * only then are their events and the descriptor's events hooked. A data-type change may rebuild
 * both child editors, so their events are unhooked and hooked again around it, and Dispose unhooks
 * everything.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	internal sealed partial class ParameterEditControl : UserControl
	{
		#region internal delegates

		public delegate bool NameExistInCollection(IParameterDescriptor dataSource, string name);

		#endregion

		#region Private Fields

		/// <summary>
		/// Null until LoadFields builds it, which happens only when the sheet has a descriptor;
		/// each call to SetDefaultValueType replaces it with a new instance.
		/// </summary>
		private ParameterDefaultValueControl m_defaultValueControl;
		/// <summary>
		/// Same lifetime as the default value editor, replaced by each call to
		/// SetAvailableValueType.
		/// </summary>
		private ParameterAvailableValueControl m_availableValueControl;
		/// <summary>
		/// Shared by the help provider set up in the constructor and by ShowHelp, so F1 and
		/// explicit help open the same topic.
		/// </summary>
		private const string HelpTopicId = "ViewParametersDesign";

		#endregion

		#region Constructors

		/// <summary>
		/// Construct from a parameter descriptor sheet
		/// </summary>
		/// <param name="sheet">The parameter descriptor sheet</param>
		public ParameterEditControl( ParameterDescriptorSheet sheet )
		{
			InitializeComponent();

			Dock	 = DockStyle.Fill;

			Sheet = sheet;

			// The list holds every TypeCode value, and the DropDownList style lets the user pick
			// only from it; the handler is hooked after DataSource is set, so the binding's own
			// initial selection does not reach it.
			m_dataTypeComboBox.DataSource	= Enum.GetValues(typeof (AttributeValue.TypeCode));
			m_dataTypeComboBox.SelectedValueChanged += DataTypeComboBoxSelectedValueChanged;

			HelpUtilities.InitHelpProvider( ref m_helpProvider, this, HelpTopicId );

			// Must run before AdviseEvents, because AdviseEvents hooks only the child editors that
			// already exist; it also runs before the checkbox handlers are hooked, so loading the
			// flags does not open undo transactions.
			LoadFields();

			AdviseEvents();
			AdviseProperties();

			// Disabling the whole user control disables every child control with it, including the
			// child value editors.
			UpdateReadOnlyState(Sheet.IsReadOnly);
		}

		#endregion

		#region Public Methods

		public void UpdateReadOnlyState(bool isReadOnly)
		{
			Enabled  = !isReadOnly;
		}

		public void ShowHelp()
		{
			HelpUtilities.ShowTopic( this, HelpTopicId );
		}
		#endregion // Public methods

		#region Private Methods

		private ParameterDescriptorSheet Sheet
		{
			get;
			set;
		}

		/// <summary>
		/// Paired with UnadviseProperties in Dispose; calling it twice would make each descriptor
		/// change update the controls twice.
		/// </summary>
		private void AdviseProperties()
		{
			Sheet.ParameterDescriptor.PropertyChanged	+= ParameterDescriptorPropertyChanged;
		}

		private void UnadviseProperties()
		{
			Sheet.ParameterDescriptor.PropertyChanged	-= ParameterDescriptorPropertyChanged;
		}

		/// <summary>
		/// With a null descriptor nothing is loaded and no child editors are created, leaving both
		/// editor fields null.
		/// </summary>
		private void LoadFields()
		{
			IParameterDescriptor	descriptor = Sheet.ParameterDescriptor;

			if (descriptor != null)
			{
				m_nameTextBox.Text					= descriptor.Name;
				m_promptTextBox.Text				= descriptor.Prompt;

				// Maps the descriptor's CLR type to the TypeCode enum value the combo box lists.
				AttributeValue.TypeCode typeCode	= AttributeValue.GetValueTypeAsTypeCode(Sheet.ParameterDescriptor.DataType);

				m_dataTypeComboBox.SelectedItem		= typeCode;

				m_hiddenCheckBox.Checked			= descriptor.Hidden;
				m_multiValueCheckBox.Checked		= descriptor.MultiValue;

				SetDefaultValueType();
				SetAvailableValueType();
			}
		}

		/// <summary>
		/// Hooks only the checkboxes and the current child editors; the combo box handler is
		/// managed separately in the constructor and during a restore of the type.
		/// </summary>
		private void AdviseEvents()
		{
			m_multiValueCheckBox.CheckedChanged	+= m_multiValueCheckBox_CheckedChanged;
			m_hiddenCheckBox.CheckedChanged		+= m_hiddenCheckBox_CheckedChanged;

			if (m_availableValueControl != null)
			{
				m_availableValueControl.ParameterValueChanged += AvailableValueChangedInEditor;
			}

			if (m_defaultValueControl != null)
			{
				m_defaultValueControl.ParameterValueChanged += DefaulValueChangedInEditor;
				m_defaultValueControl.DataTypeChanged += DataTypeChangedInEditor;
			}
		}

		private void UnadviseEvents()
		{
			m_multiValueCheckBox.CheckedChanged	-= m_multiValueCheckBox_CheckedChanged;
			m_hiddenCheckBox.CheckedChanged		-= m_hiddenCheckBox_CheckedChanged;

			if (m_availableValueControl != null)
			{
				m_availableValueControl.ParameterValueChanged -= AvailableValueChangedInEditor;
			}

			if (m_defaultValueControl != null)
			{
				m_defaultValueControl.ParameterValueChanged -= DefaulValueChangedInEditor;
				m_defaultValueControl.DataTypeChanged -= DataTypeChangedInEditor;
			}
		}

		private void SetAvailableValueType()
		{
			// Callers must unhook the old editor's events first, because the field is overwritten
			// here and the old instance could no longer be unhooked.
			m_availableValuePanel.Controls.Clear();

			m_availableValueControl = new ParameterAvailableValueControl(Sheet.ParameterDescriptor, Sheet.Context)
										{ 
											Dock = DockStyle.Fill,
										};

			m_availableValuePanel.Controls.Add(m_availableValueControl);
		}

		private void SetDefaultValueType()
		{
			m_defaultValuePanel.Controls.Clear();

			m_defaultValueControl = new ParameterDefaultValueControl(Sheet.ParameterDescriptor, Sheet.Context)
				{
					Dock = DockStyle.Fill,
				};

			m_defaultValuePanel.Controls.Add(m_defaultValueControl);
		}

		/// <summary>
		/// Returns null unless the available value type is Const; then it returns the current value
		/// if it is a DataTable (null for any other type), or a new default multi-value table for
		/// the current data type when the value is null.
		/// </summary>
		private DataTable GetParametersAvailableValueAsTable()
		{
			DataTable result = null;

			if (Sheet.ParameterDescriptor.AvailableValueType == ParameterValueType.Const)
			{
				if (Sheet.ParameterDescriptor.AvailableValue != null)
				{
					result = Sheet.ParameterDescriptor.AvailableValue as DataTable;
				}
				else
				{
					result = ViewParameter.CreateNewDafaultMultiValue(Sheet.ParameterDescriptor.DataType);
				}
			}

			return result;
		}

		private void UpdateDefaultValueControl()
		{
			if (m_defaultValueControl != null)
			{
				m_defaultValueControl.UpdateDataType(Sheet.ParameterDescriptor.DataType);
			}
		}

		/// <summary>
		/// Reports whether a bound default value still fits the descriptor's data type. For a data
		/// source binder the schema needs at least one string column, used as label, and one column
		/// of the parameter's type: columns (string Name, int Id) with an int parameter give 1 and
		/// 1, so true; with a DateTime parameter the count is 0, so false. A string parameter is
		/// satisfied by a single string column. Other binders compare the binder's resolved type
		/// directly.
		/// </summary>
		private bool CheckDataTypeInDefaultValue()
		{
			if (Sheet.ParameterDescriptor.DefaultValue is ParameterBinderValue)
			{
				ParameterBinderValue valueWithBind = Sheet.ParameterDescriptor.DefaultValue as ParameterBinderValue;

				if (valueWithBind.Binder != null)
				{
					if (valueWithBind.Binder is DataSourceBinder)
					{
						DataSourceBinder dsBinder = valueWithBind.Binder as DataSourceBinder;
						DataSourceDescriptorLocator locator = (DataSourceDescriptorLocator)dsBinder.Locator;

						if (locator != null && locator.CheckValid(Sheet.Context))
						{
							DataSourceDescriptor dataSourceDescriptor = (DataSourceDescriptor)locator.Find(Sheet.Context);

							if (dataSourceDescriptor != null)
							{
								// Check DataType and LabelField

								int columnTypeCount = 0;
								int numberOfLabels = 0;

								try
								{
									DataTable table = dataSourceDescriptor.QuerySchema();

									foreach (DataColumn colum in table.Columns)
									{
										if (colum.DataType == typeof (string))
										{
											numberOfLabels++;
										}
										if (colum.DataType == Sheet.ParameterDescriptor.DataType)
										{
											columnTypeCount++;
										}
									}

									if (numberOfLabels > 0 && columnTypeCount > 0)
									{
										return true;
									}
								}
								catch (Exception e)
								{
									// Schema query failures are rethrown wrapped with a localized
									// message, so the caller sees one error type for this step.
									throw new Exception(Strings.DataSourceDescriptorQuerySchemaError, e);
								}
							}
						}
					}
					else
					{
						AttributeValue.TypeCode typeCodeOfBind = BindersHelper.GetTypeCodeByObjectBinder(valueWithBind.Binder, Sheet.Context);
						Type typeOfBind = AttributeValue.GetValueTypeAsType(typeCodeOfBind);

						return typeOfBind == Sheet.ParameterDescriptor.DataType;
					}
				}
			}

			return false;
		}

		#endregion // Private methods

		#region Event processing

		/// <summary>
		/// Parameter descriptor Property changed event handler.
		/// </summary>
		/// <param name="sender">The source of this event</param>
		/// <param name="e">event arguments associated with this event</param>
		private void ParameterDescriptorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Keeps the controls in line with the descriptor; names are matched as literal strings
			// and any other property is ignored. Setting a checkbox or the combo here raises their
			// change handlers, which return early when the descriptor already holds the value.
			IParameterDescriptor descriptor = Sheet.ParameterDescriptor;

			switch (e.PropertyName)
			{
				case "Name":
					m_nameTextBox.Text = descriptor.Name;
					break;

				case "Prompt":
					m_promptTextBox.Text = descriptor.Prompt;
					break;

				case "MultiValue":
					m_multiValueCheckBox.Checked = descriptor.MultiValue;
					m_defaultValueControl.UpdateChildControl(descriptor, Sheet.Context);
					break;

				case "Hidden":
					m_hiddenCheckBox.Checked = descriptor.Hidden;
					break;

				case "DataType":
					m_dataTypeComboBox.SelectedItem = AttributeValue.GetValueTypeAsTypeCode(descriptor.DataType);

					m_defaultValueControl.UpdateChildControl(descriptor, Sheet.Context);

					break;

				case "DefaultValueType":
					m_defaultValueControl.UpdateValueType(descriptor.DefaultValueType);
					break;

				case "AvailableValueType":
					m_availableValueControl.UpdateValueType(descriptor.AvailableValueType);
					break;

				case "DefaultValue":
					m_defaultValueControl.UpdateValues(descriptor.DefaultValue);
					break;

				case "AvailableValue":
					m_availableValueControl.UpdateValues(descriptor.AvailableValue);
					break;
			}
		}

		/// <summary>
		/// Acts only for a binder value with neither label nor value field whose type differs from
		/// the parameter's; the user is told first, then combo box and descriptor take the editor's
		/// type.
		/// </summary>
		private void DefaulValueChangedInEditor(object sender, ParameterValueEventArgs e)
		{
			if (e.ParameterValue is ParameterBinderValue)
			{
				ParameterBinderValue paramBindValue = (ParameterBinderValue) e.ParameterValue;

				if (string.IsNullOrEmpty(paramBindValue.LabelField) && string.IsNullOrEmpty(paramBindValue.ValueField)
					&& (e.DataType != Sheet.ParameterDescriptor.DataType))
				{
					MessageBox.Show(Strings.DataTypeOfParameterWillChange);

					AttributeValue.TypeCode colTypeCode = AttributeValue.GetValueTypeAsTypeCode(e.DataType);
					
					m_dataTypeComboBox.SelectedItem = colTypeCode;

					Sheet.ParameterDescriptor.DataType = e.DataType;
				}
			}
		}

		/// <summary>
		/// Handles the CheckedChanged event of the checkBox controls.
		/// That controls the changed hidden property of parameter.
		/// </summary>
		private void m_hiddenCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// TransactionSequence.Create can return null; the change is then applied without a
			// commit.
			CheckBox checkBox = sender as CheckBox;

			if (checkBox != null)
			{
				using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current,
																					Strings.ParameterHiddenOptionChanged))
				{
					Sheet.ParameterDescriptor.Hidden = checkBox.Checked;

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		private void m_multiValueCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			IParameterDescriptor descriptor = Sheet.ParameterDescriptor;

			// Returning when the descriptor already matches stops the loop that starts when
			// ParameterDescriptorPropertyChanged sets the box.
			if (!(sender is CheckBox checkbox) || (descriptor.MultiValue == checkbox.Checked))
				return;

			using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current,
																				Strings.ParameterMultiValueOptionChanged))
			{
				descriptor.MultiValue = checkbox.Checked;

				// Resetting the default value inside the same transaction makes the flag and the
				// new default one undo step, e.g. turning multi-value on replaces a single value
				// with a new multi-value table for the type.
				descriptor.DefaultValue = descriptor.MultiValue ? ViewParameter.CreateNewDafaultMultiValue(descriptor.DataType)
																	 : (object) ViewParameter.CreateNewDefaultValue(descriptor.DataType);

				if (transaction != null)
					transaction.Commit();
			}
		}

		private void AvailableValueChangedInEditor(object sender, ParameterValueEventArgs e)
		{
			// Copied straight to the descriptor, without an undo transaction.
			Sheet.ParameterDescriptor.AvailableValue	= e.ParameterValue;
		}

		private void DataTypeChangedInEditor(object sender, DataTypeEventArgs e)
		{
			// Setting the combo box selection raises DataTypeComboBoxSelectedValueChanged, which
			// carries the new type into the descriptor.
			AttributeValue.TypeCode selectedType = AttributeValue.GetValueTypeAsTypeCode(e.DataType);

			m_dataTypeComboBox.SelectedItem = selectedType;
		}

		/// <summary>
		/// Handles the SelectedValueChanged event of the data type combo box.
		/// That controls the changed data type of the parameter.
		/// </summary>
		private void DataTypeComboBoxSelectedValueChanged(object sender, EventArgs eventArgs)
		{
			IParameterDescriptor descriptor = Sheet.ParameterDescriptor;

			if (descriptor == null)
				return;

			// The selected item is cast straight to TypeCode, which holds while the list is bound
			// to the enum values.
			Type selectedDataType = AttributeValue.GetValueTypeAsType((AttributeValue.TypeCode)m_dataTypeComboBox.SelectedItem);

			if (selectedDataType != descriptor.DataType)
			{
				// The value editors may be rebuilt below, so they are unhooked here and the ones in
				// place afterwards are hooked again.
				UnadviseEvents();
				// Every descriptor change below, including resets of default and available values,
				// is grouped into one undo step.
				using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current,
																					Strings.ParameterTypeChanged))
				{
					// Kept so the user can choose to restore the old type when an existing binding
					// no longer fits.
					Type savedType = descriptor.DataType;

					descriptor.DataType = selectedDataType;
					// A constant default value is replaced by a new default for the new type and
					// its editor rebuilt, e.g. int to string gives a new single string value or a
					// new multi-value table.
					if (descriptor.DefaultValueType == ParameterValueType.Const)
					{
						descriptor.DefaultValue = descriptor.MultiValue ? ViewParameter.CreateNewDafaultMultiValue(selectedDataType)
																		 : (object)ViewParameter.CreateNewDefaultValue(selectedDataType);

						SetDefaultValueType();
					}
					else
					{
						if (descriptor.DefaultValueType == ParameterValueType.Binded)
						{
							if (descriptor.DefaultValue is ParameterBinderValue)
							{
								ParameterBinderValue paramterBinderValue = descriptor.DefaultValue as ParameterBinderValue;

								if (paramterBinderValue.Binder != null)
								{
									if (!CheckDataTypeInDefaultValue())
									{
										// Yes keeps the binding and restores the old type; No
										// keeps the new type and drops the bound default value.
										DialogResult result = MessageBox.Show(Strings.ChangeBindingOrDataType,
																			  HostConfiguration.Instance.Name,
																			  MessageBoxButtons.YesNo,
																			  MessageBoxIcon.Question);

										if (result == System.Windows.Forms.DialogResult.Yes)
										{
											// restore Type
											AttributeValue.TypeCode columnTypeCode = AttributeValue.GetValueTypeAsTypeCode(savedType);

											// Without unhooking, the restoring selection would
											// re-enter this handler, see a type differing from the
											// descriptor's and run the whole change again.
											m_dataTypeComboBox.SelectedValueChanged -= DataTypeComboBoxSelectedValueChanged;

											m_dataTypeComboBox.SelectedItem = columnTypeCode;
											descriptor.DataType = savedType;

											m_dataTypeComboBox.SelectedValueChanged += DataTypeComboBoxSelectedValueChanged;
										}
										else
										{
											descriptor.DefaultValue = null;
											SetDefaultValueType();
										}
									}
									else
									{
										// The binding still fits, so the existing editor is kept
										// and only told the new type.
										UpdateDefaultValueControl();
									}
								}
								else
								{
									Sheet.ParameterDescriptor.DefaultValue = null;
									SetDefaultValueType();
								}
							}
							else
							{
								Sheet.ParameterDescriptor.DefaultValue = null;
								SetDefaultValueType();
							}
						}
						else if (Sheet.ParameterDescriptor.DefaultValueType == ParameterValueType.Nullable)
						{
							// For a Nullable default value only the panel is emptied; no new
							// editor is built here.
							m_defaultValuePanel.Controls.Clear();
						}
					}

					if (Sheet.ParameterDescriptor.AvailableValueType == ParameterValueType.Const)
					{
						Sheet.ParameterDescriptor.AvailableValue = null;
						// Since AvailableValue was just set to null,
						// GetParametersAvailableValueAsTable builds a new default table for the
						// new type instead of reusing the old one.
						Sheet.ParameterDescriptor.AvailableValue = GetParametersAvailableValueAsTable();

						SetAvailableValueType();
					}
					else
					{
						Sheet.ParameterDescriptor.AvailableValue = null;
						SetAvailableValueType();
					}

					if (transaction != null)
						transaction.Commit();
				}
				// Hooks the editors now in place, which may be new instances built above.
				AdviseEvents();
			}
		}

		/// <summary>
		/// Called when m_nameTextBox lose focus (leaves).
		/// </summary>
		private void m_nameTextBox_Leave(object sender, EventArgs e)
		{
			// Read-only descriptors skip all checks, leaving the text box as typed.
			if (Sheet.ParameterDescriptor.IsReadOnly)
				return;

			// A rejected name, by validation or by an ArgumentException from the setter, shows the
			// message and puts the descriptor's current name back into the box; the rename is not
			// wrapped in a transaction.
			if (Sheet.ValidateName(m_nameTextBox.Text, out var errorMessage))
			{
				try
				{
					Sheet.ParameterDescriptor.Name = m_nameTextBox.Text;
				}
				catch (ArgumentException eArg)
				{
					MessageBox.Show(string.Format(Strings.DataError, eArg.Message), HostConfiguration.Instance.Name);
					m_nameTextBox.Text = Sheet.ParameterDescriptor.Name;
				}
			}
			else
			{
				MessageBox.Show(string.Format(Strings.DataError, errorMessage), HostConfiguration.Instance.Name);
				m_nameTextBox.Text = Sheet.ParameterDescriptor.Name;
			}
		}

		/// <summary>
		/// Called when m_promptTextBox lose focus (leaves).
		/// </summary>
		private void m_promptTextBox_Leave(object sender, EventArgs e)
		{
			if (Sheet.ParameterDescriptor.IsReadOnly)
				return;

			try
			{
				// An ArgumentException from the setter shows the message and restores the
				// descriptor's prompt in the box.
				Sheet.ParameterDescriptor.Prompt = m_promptTextBox.Text;
			}
			catch (ArgumentException ae)
			{
				MessageBox.Show(string.Format(Strings.DataError, ae.Message), HostConfiguration.Instance.Name);
				m_promptTextBox.Text = Sheet.ParameterDescriptor.Prompt;
			}
		}

		#endregion // Event processing

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// Unhooking the descriptor stops it from calling into disposed controls; removing a
			// handler that is not attached has no effect, so repeated Dispose calls stay harmless.
			UnadviseEvents();
			UnadviseProperties();

			base.Dispose(disposing);
		}

		#endregion
	}
}
