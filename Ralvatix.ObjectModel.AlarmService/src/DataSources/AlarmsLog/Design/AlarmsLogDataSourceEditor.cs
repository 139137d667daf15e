/*
 * Feeds the columns editor every AlarmLogItemColumnType display name as a choice, plus the
 * alarm-log descriptor's NameOfColumns as the set it edits. Any other descriptor type fails the
 * cast.
 */
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.AlarmsLog.Design
{
    /// <summary>
    /// The columns page of the data source's sheet.
    /// </summary>
    internal sealed class AlarmsLogDataSourceEditor : ColumnsDataSourceEditor
    {
        public AlarmsLogDataSourceEditor(AlarmsLogDataSourceDescriptorSheet sheet)
            : base(System.Enum.GetValues(typeof(AlarmLogItemColumnType)).Cast<AlarmLogItemColumnType>().Select(type => type.GetDisplayName()),
                ((AlarmsLogDataSourceDescriptor)sheet.DataSourceDescriptor).NameOfColumns, sheet.IsReadOnly)
        {
        }
    }
}
