/*
 * Edits the default value of a parameter descriptor inside a group box. A drop-down list picks the
 * kind of default value (Const, Binded or Nullable), and a panel below it hosts an editor built
 * for that kind and the descriptor's data type. Changing the selection writes the new kind and a
 * reset value to the descriptor inside an undo transaction, then replaces the editor in the panel.
 * Values edited in the hosted editor are written to the descriptor and re-raised through
 * ParameterValueChanged. All methods share the descriptor and context fields, and
 * UpdateChildControl swaps both and rebuilds the editor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    public partial class ParameterDefaultValueControl : UserControl, IParameterDefValueEditor, IParameterValueEditor
    {
        private IParameterDescriptor m_parameterDescriptor = null;
        private object m_context = null;
        /// <summary>
        /// The editor currently hosted in the panel, which UpdateValues forwards to. Only
        /// ChangeDefaultValueEditControl sets it, and it stays null when no editor is built for the
        /// kind.
        /// </summary>
        private UserControl _editor;

        /// <summary>
        /// Setting this only replaces the field. Unlike UpdateChildControl, it neither reselects
        /// the kind nor rebuilds the editor.
        /// </summary>
        public IParameterDescriptor ParameterDescriptor
        {
            get { return m_parameterDescriptor; }
            set { m_parameterDescriptor = value; }
        }

        public ParameterDefaultValueControl(IParameterDescriptor parameterDescriptor, object context)
        {
            InitializeComponent();

            m_parameterDescriptor = parameterDescriptor;
            m_context = context;

            // Holds the display names of every ParameterValueType value. The combo box shows and
            // selects these strings, and the handler maps them back to enum values.
            List<string> typeArray = new List<string>(TypeUtilities.GetEnumDisplayNames(typeof(ParameterValueType)));
            // A descriptor whose default is already ViewModel keeps that entry, so LoadChildControl can
            // select it.
            if (parameterDescriptor.DefaultValueType != ParameterValueType.Nullable)
                typeArray.Remove(TypeUtilities.GetEnumValueDisplayName(ParameterValueType.Nullable, typeof(ParameterValueType)));
            // The list is bound before the handler is attached, so the selection made by binding
            // does not touch the descriptor.
            m_defValueTypeComboBox.DataSource = typeArray;
            m_defValueTypeComboBox.SelectedIndexChanged += new EventHandler(m_defValueTypeComboBox_SelectedIndexChanged);
            LoadChildControl();
        }

        /// <summary>
        /// Rebuilds the kind list with or without Nullable, then reselects the descriptor's kind.
        /// If Nullable is removed while the descriptor's kind is Nullable, Const is selected
        /// instead. The handler then switches the descriptor to Const with a fresh default value
        /// inside an undo transaction. In every other case the kind is unchanged and only the
        /// editor is rebuilt.
        /// </summary>
        public void AllowNullValue(bool isAllow)
        {
            ParameterValueType defaultType;
            // The list is rebound with the handler off, as in the constructor, so the selection
            // that rebinding makes does not change the descriptor. No selection is left, so the
            // selection below always raises the handler.
            m_defValueTypeComboBox.SelectedIndexChanged -= m_defValueTypeComboBox_SelectedIndexChanged;
            if (isAllow)
            {
                var typeArray = TypeUtilities.GetEnumDisplayNames(typeof(ParameterValueType));
                m_defValueTypeComboBox.DataSource = typeArray;
            }
            else
            {
                var typeList = new List<string>(TypeUtilities.GetEnumDisplayNames(typeof(ParameterValueType)));
                typeList.Remove(TypeUtilities.GetEnumValueDisplayName(ParameterValueType.Nullable, typeof(ParameterValueType)));
                m_defValueTypeComboBox.DataSource = typeList;
            }
            m_defValueTypeComboBox.SelectedIndex = -1;
            m_defValueTypeComboBox.SelectedIndexChanged += m_defValueTypeComboBox_SelectedIndexChanged;
            defaultType = m_parameterDescriptor.DefaultValueType;
            if (defaultType == ParameterValueType.Nullable && !isAllow)
            {
                m_defValueTypeComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(ParameterValueType.Const, typeof(ParameterValueType));
            }
            else
            {
                m_defValueTypeComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(defaultType, typeof(ParameterValueType));
            }
        }

        /// <summary>
        /// Swaps in another descriptor and context, then reselects the kind and rebuilds the editor
        /// for them.
        /// </summary>
        public void UpdateChildControl(IParameterDescriptor parameterDescriptor, object context)
        {
            m_parameterDescriptor = parameterDescriptor;
            m_context = context;
            LoadChildControl();
        }

        /// <summary>
        /// The new editor is created before the old controls are disposed. Every control in the
        /// panel is disposed, and the new editor is docked to fill the panel with its value changes
        /// routed to DefaulValueChangedInEditor. A null editor, as for Nullable, leaves the panel
        /// empty.
        /// </summary>
        private void ChangeDefaultValueEditControl()
        {
            UserControl child = CreateDefaultValueEditorControl();
            try
            {
                m_defaultValuePanel.SuspendLayout();
                foreach (Control ctrl in m_defaultValuePanel.Controls)
                    ctrl.Dispose();
                m_defaultValuePanel.Controls.Clear();

                _editor = child;

                if (_editor != null)
                {
                    IParameterValueEditor parameterValueEditor = _editor as IParameterValueEditor;
                    if (parameterValueEditor != null)
                    {
                        parameterValueEditor.ParameterValueChanged += new EventHandler<ParameterValueEventArgs>(DefaulValueChangedInEditor);
                    }
                    _editor.Dock = DockStyle.Fill;
                    m_defaultValuePanel.Controls.Add(_editor);
                }
            }
            finally
            {
                m_defaultValuePanel.ResumeLayout();
            }
        }

        /// <summary>
        /// Relies on the kind list putting Const, Binded and Nullable at indexes 0, 1 and 2. The
        /// editor is built explicitly here rather than left to the selection handler.
        /// </summary>
        private void LoadChildControl()
        {
            if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Const)
            {
                m_defValueTypeComboBox.SelectedIndex = 0;
                ChangeDefaultValueEditControl();
            }
            else if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Binded)
            {
                m_defValueTypeComboBox.SelectedIndex = 1;
                ChangeDefaultValueEditControl();
            }
            else if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Nullable)
            {
                // Index 2 exists only while the list includes ViewModel: after AllowNullValue(true), or
                // after the constructor for a descriptor whose default is ViewModel.
                m_defValueTypeComboBox.SelectedIndex = 2;
                // Nullable has no editor, so the panel is only emptied.
                m_defaultValuePanel.Controls.Clear();
            }
        }

        /// <summary>
        /// Picks the editor by kind. Binded gets a binding control over the current default value
        /// and context. Single-value Const gets a DateTime, bool or general constant control,
        /// chosen by data type. Multi-value Const gets a table editor. Nullable, and any other
        /// kind, yields null.
        /// </summary>
        private UserControl CreateDefaultValueEditorControl()
        {
            UserControl child = null;
            if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Binded)
            {
                child = new ParameterValueBindingControl(m_parameterDescriptor.DefaultValue, m_context, m_parameterDescriptor.DataType);
            }
            else if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Const)
            {
                if (!m_parameterDescriptor.MultiValue)
                {
                    if (m_parameterDescriptor.DataType == typeof(DateTime))
                    {
                        child = new ParameterDateTimeDefValueControl(m_parameterDescriptor);
                        return child;
                    }
                    if (m_parameterDescriptor.DataType == typeof(bool))
                    {
                        child = new ParameterBooleanDefValueControl(m_parameterDescriptor);
                        return child;
                    }
                    child = new ParameterConstDefValueControl(m_parameterDescriptor);
                }
                else
                {
                    // Uses the descriptor's default if it is a DataTable, otherwise a new default
                    // multi-value table for the data type.
                    DataTable table = GetParametersDefaultValueAsTable();
                    ParameterValueEditControl tableEditor = new ParameterValueEditControl(m_parameterDescriptor.DataType, table);
                    // Edits in the table are written straight to the descriptor and re-raised with
                    // the table editor's own arguments.
                    tableEditor.ParameterValueChanged += new EventHandler<ParameterValueEventArgs>((sender, args) =>
                        {
                            m_parameterDescriptor.DefaultValue = args.ParameterValue;
                            if (ParameterValueChanged != null)
                            {
                                ParameterValueChanged(this, args);
                            }
                        });
                    child = tableEditor;
                }
            }
            else if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Nullable)
            {
                return null;
            }
            return child;
        }

        private DataTable GetParametersDefaultValueAsTable()
        {
            // Only a multi-value Const default is held as a table. Every other combination returns
            // null, which UpdateValues then passes on.
            if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Const && m_parameterDescriptor.MultiValue)
            {
                return m_parameterDescriptor.DefaultValue as DataTable ?? ViewParameter.CreateNewDafaultMultiValue(m_parameterDescriptor.DataType);
            }
            return null;
        }

        private void m_defValueTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox valueTypeComboBox = sender as ComboBox;
            if (valueTypeComboBox != null && valueTypeComboBox.SelectedItem != null && m_parameterDescriptor != null)
            {
                // Maps the displayed name back to its enum value, so the list must hold display
                // names from this same enum.
                ParameterValueType selectedValue = (ParameterValueType)TypeUtilities.GetEnumValueByDisplayName(m_defValueTypeComboBox.SelectedItem.ToString(), typeof(ParameterValueType));
                // When the kind is unchanged, for example when the current kind is reselected, the
                // descriptor is left alone and only the editor is rebuilt.
                if (selectedValue != m_parameterDescriptor.DefaultValueType)
                {
                    // Kind and value are changed together as one undo step. Create can return
                    // null, in which case the changes are made without a commit.
                    using (TransactionSequence tc = TransactionSequence.Create(UndoPolicy.Current, Strings.DefaultValueTypeChanged))
                    {
                        m_parameterDescriptor.DefaultValueType = selectedValue;
                        // Switching to Const resets the value to a new default for the data type,
                        // while Binded and Nullable start from null.
                        m_parameterDescriptor.DefaultValue = (m_parameterDescriptor.DefaultValueType == ParameterValueType.Const) ? ViewParameter.CreateNewDefaultValue(m_parameterDescriptor.DataType) : null;
                        if (tc != null)
                            tc.Commit();
                    }
                }

                ChangeDefaultValueEditControl();
            }
        }

        /// <summary>
        /// Stores every edited value in the descriptor but re-raises only when the kind is Binded
        /// or Const. The raised event carries the stored value together with the editor's data
        /// type.
        /// </summary>
        private void DefaulValueChangedInEditor(object sender, ParameterValueEventArgs e)
        {
                m_parameterDescriptor.DefaultValue = e.ParameterValue;
                if (m_parameterDescriptor.DefaultValueType == ParameterValueType.Binded || m_parameterDescriptor.DefaultValueType == ParameterValueType.Const)
                {
                    if (ParameterValueChanged != null)
                    {
                        ParameterValueChanged(this, new ParameterValueEventArgs() { ParameterValue = m_parameterDescriptor.DefaultValue, DataType = e.DataType });
                    }
                }
        }

        public event EventHandler<DataTypeEventArgs> DataTypeChanged;

        /// <summary>
        /// Forwards a new data type to the first control in the panel if it is a value editor. With
        /// an empty panel, as for Nullable, nothing happens.
        /// </summary>
        public void UpdateDataType(Type dataType)
        {
            if (m_defaultValuePanel.Controls.Count > 0)
            {
                var editor = m_defaultValuePanel.Controls[0] as IParameterValueEditor;
                if (editor != null)
                {
                    editor.UpdateDataType(dataType);
                }
            }
        }

        /// <summary>
        /// A null argument is replaced by the descriptor's table when the default is multi-value
        /// Const, and otherwise stays null.
        /// </summary>
        public void UpdateValues(object values)
        {
            var pvEditor = _editor as IParameterValueEditor;
            if (pvEditor != null)
            {
                pvEditor.UpdateValues(values ?? GetParametersDefaultValueAsTable());
            }
        }

        /// <summary>
        /// Selecting by display name raises the handler when the selection changes, which updates
        /// the descriptor and rebuilds the editor.
        /// </summary>
        public void UpdateValueType(ParameterValueType valueType)
        {
            m_defValueTypeComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(valueType, typeof(ParameterValueType));
        }

        public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;
    }
}
