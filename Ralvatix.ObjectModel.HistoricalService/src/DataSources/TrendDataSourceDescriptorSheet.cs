/*
 * Property sheet for a trend data source. It names a help topic, hosts a TrendDataSource2Editor as
 * its special editor and keeps that editor's read-only flag in step with the sheet. Validation
 * fails until the descriptor has a tag locator.
 */
using System.Windows.Forms;

using Ralvatix.Tools.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
    internal sealed class TrendDataSourceDescriptorSheet : DataSourceDescriptorSheet
    {
        protected override string HelpTopicId
        {
            get
            {
                return "ReportDSTrend";
            }
        }

        /// <summary>
        /// The editor may not exist yet, so it is updated only when present. The cast assumes the
        /// special editor came from CreateSpecialEditor.
        /// </summary>
        protected override void ReadOnlyStateChanged()
        {
            base.ReadOnlyStateChanged();

            if (SpecialEditor != null)
            {
                ((TrendDataSource2Editor)SpecialEditor).IsReadOnly = IsReadOnly;
            }
        }

        /// <summary>
        /// The base check runs first, and its message is returned unchanged on failure. On success
        /// the message is set to an empty string.
        /// </summary>
        public override bool Validate(out string message)
        {
            if (!base.Validate(out message))
            {
                return false;
            }
            if (((TrendDataSource2Descriptor)DataSourceDescriptor).TagLocator == null)
            {
                message = Resources.Strings.TrendSourceNotSet;
                return false;
            }

            message = "";
            return true;
        }

        protected override UserControl CreateSpecialEditor()
        {
            return new TrendDataSource2Editor(this);
        }
    }
}
