/*
 * Edits a parameter value that takes its data from a binder. The user picks a binder in a dialog.
 * For data-source binders, the source's schema fills two combo boxes: label candidates are the
 * string columns, and value candidates are the columns whose type equals DataType. Every change is
 * written into EditableValue and announced through ParameterValueChanged, inside an undo
 * transaction when it comes from the dialog. m_loadMode silences the combo handlers while the
 * constructor restores saved field choices. InitLocatorControls shows the binding's hint path and
 * an icon that reports whether the bound target can be found.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    public partial class ParameterValueBindingControl : UserControl, IParameterValueEditor
    {
        /// <summary>
        /// Passed to every locator lookup, to the binder dialog and to the type-code lookup for
        /// non-data-source binders.
        /// </summary>
        private readonly object m_context;
        /// <summary>
        /// True only while the constructor runs. Combo selections made then by UpdateValues neither
        /// overwrite EditableValue nor raise events.
        /// </summary>
        private readonly bool m_loadMode;

        /// <summary>
        /// DataType and m_context are assigned before UpdateValues, which uses both. The combo
        /// boxes start disabled; only a successful LoadDataSourceColumns enables them.
        /// </summary>
        public ParameterValueBindingControl(object parameterValue, object context, Type dataType)
        {
            m_loadMode = true;
            DataType = dataType;
            m_context = context;
            InitializeComponent();
            m_valueFieldAvailComboBox.Enabled = false;
            m_labelFieldAvailComboBox.Enabled = false;
            UpdateValues(parameterValue);
            Constraints.CheckNotNull(context, "context");
            Constraints.CheckNotNull(dataType, "dataType");
            DataType = dataType;
            m_context = context;
            m_loadMode = false;
        }

        /// <summary>
        /// A selection reset to -1 by LoadDataSourceColumns also arrives here after construction.
        /// SelectedItem is then null, so ValueField becomes null and the change is announced.
        /// </summary>
        private void m_valueFieldAvailComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_loadMode) return;

            var valueField = (string)m_valueFieldAvailComboBox.SelectedItem;
            EditableValue.ValueField = valueField;
            if (ParameterValueChanged != null)
                ParameterValueChanged(this, new ParameterValueEventArgs()
                                                {ParameterValue = EditableValue, DataType = DataType});

        }

        /// <summary>
        /// Mirrors the value-field handler for LabelField, with the same null result when the
        /// selection is reset.
        /// </summary>
        private void m_labelFieldAvailComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_loadMode) return;

            var labelField = (string)m_labelFieldAvailComboBox.SelectedItem;
            EditableValue.LabelField = labelField;
            if (ParameterValueChanged != null)
                ParameterValueChanged(this, new ParameterValueEventArgs()
                                                {ParameterValue = EditableValue, DataType = DataType});
        }

        /// <summary>
        /// Does nothing when EditableValue is null or the dialog is cancelled. Otherwise one undo
        /// transaction covers all of these outcomes: a null binder clears the binding and both
        /// fields; a data-source binder with a new locator is kept only if usable columns are
        /// found; a parameter binder is rejected with a message; any other binder is kept and sets
        /// DataType from its type code.
        /// </summary>
        private void m_bindingBtn_Click(object sender, EventArgs e)
        {

            using (var dlg = new ObjectBinderEditorForm())
            {
                if (EditableValue != null)
                {
                    var oldBider = EditableValue.Binder;
                    if (dlg.ShowDialog(oldBider, m_context, false) == DialogResult.OK)
                    {
                        using (TransactionSequence seq =
                            TransactionSequence.Create(UndoPolicy.Current, Strings.ParameterBindingChanged))
                        {
                            ObjectBinder newBinder = dlg.Binder;
                            if (newBinder != null)
                                if (newBinder is DataSourceBinder)
                                {
                                    // When the same data-source locator is chosen again, nothing
                                    // changes and the current field choices are kept.
                                    if (oldBider == null || !oldBider.Locator.Equals(newBinder.Locator))
                                    {
                                        // A source whose schema lacks a string column, or lacks a
                                        // column of DataType, is treated like no binding: the
                                        // binder is cleared and the cleared value is still
                                        // announced.
                                        if (LoadDataSourceColumns(newBinder))
                                        {
                                            EditableValue.Binder = newBinder;
                                            if (ParameterValueChanged != null)
                                                ParameterValueChanged(this,
                                                                      new ParameterValueEventArgs()
                                                                          {
                                                                              ParameterValue = EditableValue,
                                                                              DataType = DataType
                                                                          });
                                            InitLocatorControls(newBinder.Locator);

                                        }
                                        else
                                        {
                                            EditableValue.Binder = null;
                                            InitLocatorControls(null);
                                            if (ParameterValueChanged != null)
                                                ParameterValueChanged(this,
                                                                      new ParameterValueEventArgs()
                                                                          {
                                                                              ParameterValue = EditableValue,
                                                                              DataType = DataType
                                                                          });
                                            InitLocatorControls(null);
                                        }
                                    }
                                }
                                else
                                {
                                    if (newBinder is ViewParameterBinder)
                                    {
                                        using (
                                            var dialog = new SimpleMessageDialog(Strings.EditingOfParameterBinding,
                                                                                 Strings.ParameterToParameterBinding,
                                                                                 " ",
                                                                                 MessageBoxButtons.OK))
                                        {
                                            dialog.ShowDialog();
                                            EditableValue.Binder = null;
                                            InitLocatorControls(null);
                                            if (ParameterValueChanged != null)
                                                ParameterValueChanged(this,
                                                                      new ParameterValueEventArgs()
                                                                          {
                                                                              ParameterValue = EditableValue,
                                                                              DataType = DataType
                                                                          });
                                            InitLocatorControls(null);
                                        }
                                    }
                                    else
                                    {
                                        // Binders without columns define the value type
                                        // themselves. The type code they report becomes DataType,
                                        // and later column loads filter by that type.
                                        AttributeValue.TypeCode typeCode = BindersHelper.GetTypeCodeByObjectBinder(newBinder, m_context);
                                        DataType = AttributeValue.GetValueTypeAsType(typeCode);
                                        EditableValue.Binder = newBinder;
                                        // Passing null clears and disables both combo boxes,
                                        // because this binder has no columns to choose from.
                                        LoadDataSourceColumns(null);
                                        if (ParameterValueChanged != null)
                                            ParameterValueChanged(this,
                                                                  new ParameterValueEventArgs()
                                                                      {
                                                                          ParameterValue = EditableValue,
                                                                          DataType = DataType
                                                                      });
                                        InitLocatorControls(newBinder.Locator);
                                    }
                                }
                            else
                            {
                                // Clearing the dialog's selection removes the binder and both
                                // field names, so the value is left fully unbound.
                                InitLocatorControls(null);
                                LoadDataSourceColumns(null);
                                EditableValue.Binder = null;
                                EditableValue.LabelField = string.Empty;
                                EditableValue.ValueField = string.Empty;
                                if (ParameterValueChanged != null)
                                    ParameterValueChanged(this,
                                                          new ParameterValueEventArgs()
                                                              {ParameterValue = EditableValue, DataType = DataType});
                            }

                            if (seq != null)
                                seq.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// UpdateValues assigns a non-null value on every path, so after construction the handlers
        /// can use it unless a caller sets null.
        /// </summary>
        public ParameterBinderValue EditableValue { get; set; }

        /// <summary>
        /// Value-column candidates must have exactly this type. It changes through UpdateDataType
        /// or when a non-data-source binder is chosen.
        /// </summary>
        public Type DataType { get; set; }

        public bool IsListValue { get; set; }

        public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;

        /// <summary>
        /// First empties and disables both combo boxes. It returns true, and enables them, only
        /// when a valid data-source locator yields a schema with at least one string column and at
        /// least one column of DataType. Example: columns Name (string), Id (int), Title (string)
        /// with DataType int give labels {Name, Title} and values {Id}, so the result is true. With
        /// DataType string, Name and Title appear in both lists. When both lists are empty, only
        /// the value-column message is shown, because it is checked first.
        /// </summary>
        private bool LoadDataSourceColumns(ObjectBinder binder)
        {
            m_valueFieldAvailComboBox.SelectedIndex = -1;
            m_labelFieldAvailComboBox.SelectedIndex = -1;
            m_valueFieldAvailComboBox.Items.Clear();
            m_labelFieldAvailComboBox.Items.Clear();
            m_valueFieldAvailComboBox.Enabled = false;
            m_labelFieldAvailComboBox.Enabled = false;

            if (binder is DataSourceBinder)
            {
                // The cast assumes a DataSourceBinder's locator is a DataSourceDescriptorLocator.
                var loc = (DataSourceDescriptorLocator)binder.Locator;
                if (loc != null && loc.CheckValid(m_context))
                {
                    var ds = (DataSourceDescriptor)loc.Find(m_context);
                    if (ds != null)
                    {
                        DataTable dsSchema = ds.QuerySchema();
                        // A missing schema fails silently, with no message, and leaves both combo
                        // boxes empty and disabled.
                        if (dsSchema == null)
                        {
                            return false;
                        }
                        foreach (DataColumn dc in dsSchema.Columns)
                        {
                            if (dc.DataType == typeof(string))
                                m_labelFieldAvailComboBox.Items.Add(dc.ColumnName);
                            if (dc.DataType == DataType)
                                m_valueFieldAvailComboBox.Items.Add(dc.ColumnName);
                        }
                        if (m_valueFieldAvailComboBox.Items.Count != 0 && m_labelFieldAvailComboBox.Items.Count != 0)
                        {
                            m_valueFieldAvailComboBox.Enabled = true;
                            m_labelFieldAvailComboBox.Enabled = true;
                            return true;
                        }
                        if (m_valueFieldAvailComboBox.Items.Count == 0)
                        {
                            MessageBox.Show(Strings.NotFoundColumnsWithThisDataType,
                                            HostConfiguration.Instance.Name,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Asterisk,
                                            MessageBoxDefaultButton.Button1,
                                            UIUtilities.CreateMessageBoxOptions(this));

                            return false;
                        }
                        if (m_labelFieldAvailComboBox.Items.Count == 0)
                        {
                            MessageBox.Show(Strings.NotFoundColumnsForLabel,
                                            HostConfiguration.Instance.Name,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Asterisk,
                                            MessageBoxDefaultButton.Button1,
                                            UIUtilities.CreateMessageBoxOptions(this));

                            return false;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Field names chosen for the old type may not match columns of the new one, so both are
        /// cleared before the columns are reloaded.
        /// </summary>
        public void UpdateDataType(Type dataType)
        {
            EditableValue.LabelField = string.Empty;
            EditableValue.ValueField = string.Empty;
            DataType = dataType;
            LoadDataSourceColumns(EditableValue.Binder);
        }

        /// <summary>
        /// Accepts a ParameterBinderValue only if its binder's locator is still valid for the
        /// context. Otherwise a fresh empty value replaces it, and that reset is announced so the
        /// owner stores it. Values of any other kind are replaced silently.
        /// </summary>
        public void UpdateValues(object values)
        {


            if (values is ParameterBinderValue)
            {
                EditableValue = values as ParameterBinderValue;
                if (EditableValue.Binder != null && EditableValue.Binder.Locator.CheckValid(m_context))
                {
                    InitLocatorControls(EditableValue.Binder.Locator);
                }
                else
                {
                    EditableValue = new ParameterBinderValue();
                    if (ParameterValueChanged != null)
                        ParameterValueChanged(this,
                                              new ParameterValueEventArgs()
                                                  {ParameterValue = EditableValue, DataType = DataType});
                    InitLocatorControls(null);
                }
                // Reloading the columns resets the combo selections, and outside load mode the
                // handlers would overwrite both fields. They are saved here and put back
                // afterwards.
                var savedLabelField = EditableValue.LabelField;
                var savedValueField = EditableValue.ValueField;
                LoadDataSourceColumns(EditableValue.Binder);
                EditableValue.LabelField = savedLabelField;
                EditableValue.ValueField = savedValueField;

                // A saved name is selected only when that list has entries. Outside load mode,
                // this selection runs the handler, which writes the name back and raises
                // ParameterValueChanged.
                if (!string.IsNullOrEmpty(EditableValue.LabelField) && m_labelFieldAvailComboBox.Items.Count > 0)
                    m_labelFieldAvailComboBox.SelectedItem = EditableValue.LabelField;
                if (!string.IsNullOrEmpty(EditableValue.ValueField) && m_valueFieldAvailComboBox.Items.Count > 0)
                    m_valueFieldAvailComboBox.SelectedItem = EditableValue.ValueField;
            }
            else
            {
                EditableValue = new ParameterBinderValue();
                InitLocatorControls(null);
            }
        }

        /// <summary>
        /// Each call creates a new bitmap from an icon. The previous image is disposed only after
        /// the new one is assigned, so the picture box never shows a disposed image. A null locator
        /// clears the text. An exclamation icon is shown unless the locator finds its target.
        /// </summary>
        private void InitLocatorControls(Locator locator)
        {
            var oldImage = m_pbBindingState.Image;
            if (locator == null)
            {
                m_bindingTextBox.Text = string.Empty;
                m_pbBindingState.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
            }
            else
            {
                m_bindingTextBox.Text = locator.GetHintPath(m_context);
                m_pbBindingState.Image = locator.Find(m_context) != null
                                             ? LR.GetIcon("Ok_small.ico").ToBitmap()
                                             : LR.GetIcon("exclamation_small.ico").ToBitmap();
            }
            if (oldImage != null)
                oldImage.Dispose();
        }
    }
}
