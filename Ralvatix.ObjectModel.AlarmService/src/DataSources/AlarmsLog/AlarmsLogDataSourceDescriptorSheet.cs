/*
 * Property sheet for the alarm-log descriptor: it names the help topic, creates an
 * AlarmsLogDataSourceEditor as its special editor, passes read-only changes on to that editor, and
 * fails validation when no column has been chosen.
 */
using Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.Tools.DataSources.Design;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog
{
    internal sealed class AlarmsLogDataSourceDescriptorSheet : DataSourceDescriptorSheet
    {
        protected override string HelpTopicId
        {
            get { return "AlarmsLogDataSource"; }
        }

        protected override void ReadOnlyStateChanged()
        {
            base.ReadOnlyStateChanged();

            if (SpecialEditor != null)
            {
                // The cast relies on SpecialEditor being the control that CreateSpecialEditor
                // returned.
                var eventsDataSourceEditor = (AlarmsLogDataSourceEditor)SpecialEditor;
                eventsDataSourceEditor.UpdateReadOnlyState(IsReadOnly);
            }
        }

        public override bool Validate(out string message)
        {
            // Base checks run first, and their message is returned unchanged on failure.
            if (!base.Validate(out message))
                return false;

            // An empty column selection would give QuerySchema a table with no columns, so at
            // least one name is required.
            if (((AlarmsLogDataSourceDescriptor)DataSourceDescriptor).NameOfColumns.Count < 1)
            {
                message = Strings.AlarmsLogColumnsNotSelected;
                return false;
            }

            message = string.Empty;
            return true;
        }

        protected override UserControl CreateSpecialEditor()
        {
            return new AlarmsLogDataSourceEditor(this);
        }
    }
}
