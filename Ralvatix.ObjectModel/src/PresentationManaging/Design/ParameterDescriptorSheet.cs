/*
 * Backs the property sheet for one parameter descriptor. IsDirty is read from and written to the
 * descriptor itself. Each call to CreateEditor builds a new ParameterEditControl and tracks it
 * until that control is disposed, so help requests and read-only changes reach only the live
 * editor. Validation checks the available value first and then the default value, and it reports
 * the first message that fails. ParameterDescriptor, and ParameterDescriptors for name checks,
 * must be set before these members are used.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    internal sealed class ParameterDescriptorSheet : IParameterDescriptorSheet
    {
        #region IPropertySheet Members

        public bool IsDirty
        {
            get { return ParameterDescriptor.IsDirty; }
            set { ParameterDescriptor.IsDirty = value; }
        }

        public bool IsHelpAvailable
        {
            get { return true; }
        }

        public void ShowHelp()
        {
            if (Editor != null) Editor.ShowHelp();
        }

        public bool Validate(out String message)
        {
            if (!ValidateAvailableValue(out message))
                return false;

            if (!ValidateDefaultValue(out message))
                return false;

            return true;
        }

        public void ApplyChanges()
        {
            // Nothing to do here
        }
        #endregion

        #region IVirtualPropertySheet Members

        /// <summary>
        /// Any earlier editor is detached first, so only the newest control's disposal can clear
        /// Editor. Each call returns a new control.
        /// </summary>
        public Control CreateEditor()
        {
            ResetEditor();
            Editor = new ParameterEditControl(this);
            Editor.Disposed += OnEditorDisposed;

            return Editor;
        }
        #endregion

        #region IParameterDescriptorSheet Members

        public IParameterDescriptor ParameterDescriptor { get; set; }
        public IParameterDescriptorsCollection ParameterDescriptors { get; set; }
        public IDataSourceDescriptorsCollection DataSourceDescriptors { get; set; }

        public Object Context { get; set; }

        private bool m_isReadOnly;
        /// <summary>
        /// The setter does nothing when the value is unchanged. Otherwise it stores the value and
        /// pushes the new state to the editor if one exists.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                if (m_isReadOnly == value) return;
                m_isReadOnly = value;
                if (Editor != null) Editor.UpdateReadOnlyState(value);
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// A null or empty name fails. Otherwise the name must not match, with case-sensitive ==,
        /// the name of any other descriptor in the collection. The sheet's own descriptor is
        /// skipped, so for descriptors A (this one) and B, the name "A" passes and "B" fails.
        /// </summary>
        internal bool ValidateName(String newName, out String error)
        {
            error = String.Empty;
            if (String.IsNullOrEmpty(newName))
            {
                error = Strings.NameEmpty;
                return false;
            }

            bool exists = ParameterDescriptors.Any(item =>
                                                   (item != ParameterDescriptor && item.Name == newName));
            if (exists)
            {
                error = Strings.NameExistInCollection;
            }

            return !exists;
        }

        /// <summary>
        /// A null default fails. A DataTable fails only when MultiValue is set and some row has an
        /// empty Label or Value, so an empty table passes. A ParameterBinderValue needs a binder,
        /// and a DataSourceBinder also needs both fields to be set. Any other non-null value
        /// passes.
        /// </summary>
        private bool ValidateDefaultValue(out String message)
        {
            if (ParameterDescriptor.DefaultValue == null)
            {
                message = Strings.NotSetDefaultValueWithMultiValue;
                return false;
            }

            if (ParameterDescriptor.DefaultValue is DataTable)
            {
                DataTable table = ParameterDescriptor.DefaultValue as DataTable;
                if (table.Rows.Count > 0 && ParameterDescriptor.MultiValue)
                {
                    // DBNull cells turn into empty strings through ToString, so they count as
                    // unset here.
                    if (table.Rows.Cast<DataRow>().
                        Any(row => String.IsNullOrEmpty(row["Label"].ToString()) || String.IsNullOrEmpty(row["Value"].ToString())))
                    {
                        message = Strings.NotSetDefaultValueWithMultiValue;
                        return false;
                    }
                }
            }

            if (ParameterDescriptor.DefaultValue is ParameterBinderValue)
            {
                ParameterBinderValue pbvDefaultValue = ParameterDescriptor.DefaultValue as ParameterBinderValue;

                if (pbvDefaultValue.Binder == null)
                {
                    message = Strings.BindingNotSet;
                    return false;
                }

                bool isFieldEmpty = String.IsNullOrEmpty(pbvDefaultValue.LabelField) ||
                    String.IsNullOrEmpty(pbvDefaultValue.ValueField);

                if (pbvDefaultValue.Binder is Binding.DataSourceBinder && isFieldEmpty)
                {
                    message = Strings.NotSetDefaultValueWithMultiValue;
                    return false;
                }
            }

            message = String.Empty;
            return true;
        }

        private bool ValidateAvailableValue(out String message)
        {
            // A Binded type with no available value fails right away, before the MultiValue checks
            // run.
            if (ParameterDescriptor.AvailableValueType == ParameterValueType.Binded && 
                ParameterDescriptor.AvailableValue == null)
            {
                message = Strings.Trouble_AvailableValueNotValidBinder;
                return false;
            }

            // An empty table fails only for multi-value parameters. A null non-table value fails
            // only under MultiValue. A non-null value that is not a table goes on to the binder
            // check.
            DataTable table = ParameterDescriptor.AvailableValue as DataTable;
            if (table != null)
            {
                if (table.Rows.Count == 0 && ParameterDescriptor.MultiValue)
                {
                    message = Strings.NotSetAvailableValueWithMultiValue;
                    return false;
                }
            }
            else if (ParameterDescriptor.MultiValue && ParameterDescriptor.AvailableValue == null)
            {
                message = Strings.NotSetAvailableValueWithMultiValue;
                return false;
            }

            if (ParameterDescriptor.AvailableValue is ParameterBinderValue)
            {
                ParameterBinderValue pbvAvlValue = ParameterDescriptor.AvailableValue as ParameterBinderValue;
                // Both the label field and the value field must be set. Leaving either one empty
                // fails with the binder message.
                if (String.IsNullOrEmpty(pbvAvlValue.LabelField) || String.IsNullOrEmpty(pbvAvlValue.ValueField))
                {
                    message = Strings.Trouble_AvailableValueNotValidBinder;
                    return false;
                }
            }

            message = String.Empty;
            return true;
        }

        #endregion
        #region Private stuff
        private void OnEditorDisposed(object sender, EventArgs e)
        {
            ResetEditor();
        }

        /// <summary>
        /// The handler is removed before the reference is dropped, so a control that was already
        /// replaced cannot clear a newer editor when it is disposed.
        /// </summary>
        private void ResetEditor()
        {
            if (Editor != null) Editor.Disposed -= OnEditorDisposed;
            Editor = null;
        }

        #region Data members

        /// <summary>
        /// This is null before CreateEditor is first called and again after the current control is
        /// disposed.
        /// </summary>
        private ParameterEditControl Editor { get; set; }

        #endregion
        #endregion
    }
}
