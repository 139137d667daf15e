/*
 * Editor sheet for the mnemoscheme data source descriptor. It forwards read-only state to its
 * MnemoschemeDataSourceEditor and validates that a mnemoscheme is chosen.
 */
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.DataSources
{
    internal sealed class MnemoschemeDataSourceDescriptorSheet : Ralvatix.Tools.DataSources.Design.DataSourceDescriptorSheet
    {
        protected override string HelpTopicId
        {
            get { return "ReportDSMnemoscheme"; }
        }

        protected override void ReadOnlyStateChanged()
        {
            base.ReadOnlyStateChanged();

            // The special editor may not be created yet, so read-only state is pushed to it only
            // when it exists.
            if (SpecialEditor != null)
                ((MnemoschemeDataSourceEditor)SpecialEditor).IsReadOnly = IsReadOnly;
        }

        public override bool Validate(out string message)
        {
            // Base validation runs first, and its failure message is returned unchanged.
            var baseResult = base.Validate(out message);
            if (! baseResult)
                return false;

            // A descriptor without a mnemoscheme locator is rejected with a localized message.
            if (((MnemoschemeDataSource2Descriptor)DataSourceDescriptor).MnemoschemeLocator == null)
            {
                message = Strings.MnemoschemeNotSet;
                return false;
            }

            // The message is cleared, so success never carries the base's text.
            message = string.Empty;
            return true;
        }

        protected override System.Windows.Forms.UserControl CreateSpecialEditor()
        {
            // The editor gets this sheet, through which it can reach the descriptor being edited.
            return new MnemoschemeDataSourceEditor(this);
        }
    }
}
