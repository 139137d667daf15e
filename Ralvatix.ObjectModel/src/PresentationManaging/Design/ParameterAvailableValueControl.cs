/*
 * Lets the user choose how a parameter descriptor's list of available values is supplied, constant
 * or bound, and shows the matching editor below the type combo box. The constructor fills the
 * combo box with the value-type display names (Nullable is removed), subscribes to its selection
 * change, then loads an editor for the descriptor's current type. Changing the type inside an undo
 * transaction resets the stored value and replaces the editor. Changes made in the hosted editor
 * are written back to the descriptor and raised again as this control's own ParameterValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    public partial class ParameterAvailableValueControl : UserControl, IParameterValueEditor
    {
        private readonly IParameterDescriptor m_parameterDescriptor;
        private readonly object m_context;

        private System.Windows.Forms.UserControl _editor;

        public ParameterAvailableValueControl(IParameterDescriptor parameterDescriptor, object context)
        {
            InitializeComponent();
            m_parameterDescriptor = parameterDescriptor;
            m_context = context;

            // The list is used as DataSource before the handler is attached, so the first
            // selection made by data binding does not run the handler.
            var displayTypes = new List<string>(
                TypeUtilities.GetEnumDisplayNames(typeof(ParameterValueType)));
            displayTypes.Remove(
                TypeUtilities.GetEnumValueDisplayName(ParameterValueType.Nullable, typeof(ParameterValueType)));
            m_availableValueTypeComboBox.DataSource = displayTypes;
            m_availableValueTypeComboBox.SelectedIndexChanged +=m_availableValueTypeComboBox_SelectedIndexChanged;
            LoadChildControl();
        }

        private void m_availableValueTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                if (comboBox.SelectedItem != null && m_parameterDescriptor != null)
                {
                    // The combo box holds display names, so the selected text is mapped back to
                    // the enum value here.
                    var valueType =
                        (ParameterValueType)
                        TypeUtilities.GetEnumValueByDisplayName(
                            m_availableValueTypeComboBox.SelectedItem.ToString(),
                            typeof(ParameterValueType));

                    if (valueType != m_parameterDescriptor.AvailableValueType)
                    {
                        using (
                            TransactionSequence seq = TransactionSequence.Create(UndoPolicy.Current,
                                                                                 Strings.AvailableValuesTypeChanged))
                        {
                            // The old value belongs to the previous value type, so it is cleared
                            // in the same transaction. The new editor then starts empty: a new
                            // default table for Const, or a fresh binder value for Binded.
                            m_parameterDescriptor.AvailableValueType = valueType;
                            m_parameterDescriptor.AvailableValue = null;

                            // Create can return null, so the sequence is committed only when one
                            // was created.
                            if (seq != null)
                                seq.Commit();
                        }
                    }
                    // Runs even when the type did not change, so re-selecting the current type
                    // still rebuilds the editor.
                    ChangeAvailableValueEditControl();
                }


            }
        }

        /// <summary>
        /// Receives changes from the hosted editor, stores them as the descriptor's available
        /// value, and passes the same event arguments on to this control's subscribers.
        /// </summary>
        private void AvailableDefaulValueChangedInEditor(object sender, ParameterValueEventArgs e)
        {
            m_parameterDescriptor.AvailableValue = e.ParameterValue;
            if (ParameterValueChanged != null)
                ParameterValueChanged(this, e);
        }

        private void LoadChildControl()
        {
            // Nullable is not offered in the combo box, so a Nullable descriptor is switched to
            // Const. The dirty flag is restored afterwards if it was clean, so this automatic
            // switch does not mark the descriptor as modified.
            if (m_parameterDescriptor.AvailableValueType == ParameterValueType.Nullable)
            {
                bool isDirtyValue = ((IDirtyState) m_parameterDescriptor).IsDirty;
                m_parameterDescriptor.AvailableValueType = ParameterValueType.Const;
                if (!isDirtyValue)
                    ((IDirtyState)m_parameterDescriptor).IsDirty = false;
                m_availableValueTypeComboBox.SelectedIndex = 0;
                ChangeAvailableValueEditControl();
            }
            if (m_parameterDescriptor.AvailableValueType == ParameterValueType.Const)
            {
                // Index 0 is taken as the Const entry and index 1 as the Binded entry of the
                // filtered display-name list.
                m_availableValueTypeComboBox.SelectedIndex = 0;
                ChangeAvailableValueEditControl();
            }
            else if (m_parameterDescriptor.AvailableValueType == ParameterValueType.Binded)
            {
                m_availableValueTypeComboBox.SelectedIndex = 1;
                ChangeAvailableValueEditControl();
            }
        }

        /// <summary>
        /// The old editor is unsubscribed and removed from the panel before it is disposed, so a
        /// disposed control never raises changes into the descriptor. A new editor is subscribed
        /// only if it implements IParameterValueEditor. A null editor leaves the panel empty.
        /// </summary>
        private void ChangeAvailableValueEditControl()
        {
            var oldEditor = _editor as IParameterValueEditor;
            if (oldEditor != null)
                oldEditor.ParameterValueChanged -= AvailableDefaulValueChangedInEditor;
            m_availableValuePanel.Controls.Clear();
            if (_editor != null)
                _editor.Dispose();
            _editor = CreateAvailableValueEditorControl();
            if (_editor != null)
            {
                var editor = _editor as IParameterValueEditor;
                if (editor != null)
                {
                    editor.ParameterValueChanged += AvailableDefaulValueChangedInEditor;    
                }
                _editor.Dock = DockStyle.Fill;
                m_availableValuePanel.Controls.Add(_editor);
            }
        }

        private UserControl CreateAvailableValueEditorControl()
        {
            if (m_parameterDescriptor.AvailableValueType == ParameterValueType.Binded)
            {
                var control = new ParameterValueBindingControl(m_parameterDescriptor.AvailableValue, m_context, m_parameterDescriptor.DataType);
                return control;
            }
            else if (m_parameterDescriptor.AvailableValueType == ParameterValueType.Const)
            {
                // For Const, the editor is seeded with the stored table, or with a new default
                // table when no value is stored yet.
                DataTable dataValueTable = GetParametersAvailableValueAsTable();
                var childControl = new ParameterValueEditControl(m_parameterDescriptor.DataType, dataValueTable);
                return childControl;
            }
            return null;
        }


        /// <summary>
        /// Returns null for any type other than Const. It also returns null when the stored value
        /// is not a DataTable, because of the `as` cast.
        /// </summary>
        private DataTable GetParametersAvailableValueAsTable()
        {
            DataTable DataValueTable = null;
            if (m_parameterDescriptor.AvailableValueType == ParameterValueType.Const)
            {
                if (m_parameterDescriptor.AvailableValue != null)
                    DataValueTable = m_parameterDescriptor.AvailableValue as DataTable;
                else
                    DataValueTable = ViewParameter.CreateNewDafaultMultiValue(m_parameterDescriptor.DataType);
            }
            return DataValueTable;
        }

        #region Parambinding
        public void UpdateDataType(Type dataType)
        {
        }

        public void UpdateValueType(ParameterValueType valueType)
        {
            // Setting the display name raises SelectedIndexChanged when the selection actually
            // changes. That handler then performs the same undoable type change as a user
            // selection.
            m_availableValueTypeComboBox.SelectedItem = TypeUtilities.GetEnumValueDisplayName(valueType,
                                                                                              typeof(
                                                                                                  ParameterValueType));
        }

        public void UpdateValues(object values)
        {
            var editor = _editor as IParameterValueEditor;
            if (editor != null)
            {
                // A null argument is replaced with the descriptor's own table. When the type is
                // not Const, that table is also null.
                editor.UpdateValues(values ?? GetParametersAvailableValueAsTable());
            }
        }
        #endregion

        #region Parambinding

        public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;

        #endregion
    }
}
