/*
 * Property sheet for a history group data source descriptor: it gives its help topic id, creates a
 * HistoryGroupDataSource2Editor as its special editor, keeps that editor's read-only flag in step
 * with the sheet, and checks the descriptor before it is accepted.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Binding;
using System.Linq;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
    /// <summary>
    /// Property sheet of the history group data source descriptor.
    /// </summary>
    internal sealed class HistoryGroupDataSourceDescriptorSheet : DataSourceDescriptorSheet
    {
        protected override string HelpTopicId
        {
            get
            {
                return "ReportDSGroupTrendTags";
            }
        }

        protected override void ReadOnlyStateChanged()
        {
            base.ReadOnlyStateChanged();
            // The special editor may not exist yet, so the flag is pushed only when it does; the
            // cast expects the editor built by CreateSpecialEditor.
            if (SpecialEditor != null)
                ( (HistoryGroupDataSource2Editor) SpecialEditor).IsReadOnly = IsReadOnly;
        }

        public override bool Validate(out string message)
        {
            if (!base.Validate(out message) )
                return false;

            // Base checks run first, then the first failing rule wins: an empty HistoryGroup is
            // reported before a missing Interval, and success leaves an empty message.
            var hds = (HistoryGroupDataSource2Descriptor) DataSourceDescriptor;
            
            if (hds.HistoryGroup.Count < 1)
            {
                message = Strings.HistoryItemSettingsNotSet;
                return false;
            }
            if ( hds.Interval == null )
            {
                message = Strings.IntervalNotSet;
                return false;
            }

            message = string.Empty;
            return true;
        }

        protected override UserControl CreateSpecialEditor()
        {
            return new HistoryGroupDataSource2Editor(this );
        }
    }
}
