/*
 * Feeds the columns editor every AlarmLogItemColumnType display name as a choice, plus the
 * active-alarm descriptor's NameOfColumns as the set it edits. Any other descriptor type fails the
 * cast.
 */
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.ActiveAlarms.Design
{
    /// <summary>
    /// The columns page of the data source's sheet.
    /// </summary>
    internal sealed class ActiveAlarmDataSourceEditor : ColumnsDataSourceEditor
    {
        public ActiveAlarmDataSourceEditor(ActiveAlarmDataSourceDescriptorSheet sheet)
            : base(System.Enum.GetValues(typeof(AlarmLogItemColumnType)).Cast<AlarmLogItemColumnType>().Select(type => type.GetDisplayName()),
                ((ActiveAlarmDataSourceDescriptor)sheet.DataSourceDescriptor).NameOfColumns, sheet.IsReadOnly)
        {
        }
    }
}
