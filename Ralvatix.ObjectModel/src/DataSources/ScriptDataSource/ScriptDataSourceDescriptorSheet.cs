/*
 * Provides the property sheet for editing a script data source descriptor, hosting a
 * ScriptDataSourceEditor as its special editor. Before reporting dirty state and during
 * validation, the sheet calls EndEdit on that editor so its pending edits reach the descriptor.
 * Validation requires the base checks to pass, at least one column, and a script that compiles.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.DataSources.ScriptDataSource.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
    internal sealed class ScriptDataSourceDescriptorSheet : DataSourceDescriptorSheet
    {
        protected override string HelpTopicId => "DataSourceScript";

        /// <summary>
        /// The special editor may not exist yet, so the read-only flag is passed on only once it
        /// has been created.
        /// </summary>
        protected override void ReadOnlyStateChanged()
        {
            base.ReadOnlyStateChanged();
            if (SpecialEditor != null)
                ((ScriptDataSourceEditor)SpecialEditor).UpdateReadOnlyState(IsReadOnly);
        }

        public override bool IsDirty
        {
            // EndEdit runs first so that edits still pending in the editor count toward the dirty
            // state.
            get
            {
                if (SpecialEditor != null)
                    ((ScriptDataSourceEditor)SpecialEditor).EndEdit();

                return base.IsDirty;
            }
        }

        public override bool Validate(out string message)
        {
            var validate = base.Validate(out message);
            if (!validate)
                return false;

            if (SpecialEditor != null)
                ((ScriptDataSourceEditor)SpecialEditor).EndEdit();
            var descriptor = (ScriptDataSourceDescriptor)DataSourceDescriptor;
            // A descriptor with zero columns is rejected before any script check runs.
            if (descriptor.Columns.Length < 1)
            {
                message = Strings.DataSourceColumnsNotSet;
                return false;
            }
            var checker = descriptor.ScriptModule.CreateScriptChecker();
            // Error dialogs are turned off so the script error is returned in message instead of
            // being shown to the user.
            checker.ShowErrorMessageBoxes = false;
            if (!checker.Validate())
            {
                message = Strings.DataSourceScriptError + Environment.NewLine + checker.ScriptError.GenerateErrorMessage();
                return false;
            }
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// The casts elsewhere in this sheet assume that the special editor is always the control
        /// created here.
        /// </summary>
        protected override UserControl CreateSpecialEditor()
        {
            return new ScriptDataSourceEditor(this);
        }
    }
}
