/*
 * Feeds the columns editor every ColumnType display name as a choice, plus the events-report
 * descriptor's NameOfColumns as the set it edits. Any other descriptor type fails the cast.
 */
using System.Linq;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport.Design
{
    /// <summary>
    /// The columns page of the data source's sheet.
    /// </summary>
    internal sealed class EventsReportDataSourceEditor : ColumnsDataSourceEditor
    {
        public EventsReportDataSourceEditor(EventsReportDataSourceDescriptorSheet sheet)
            : base(System.Enum.GetValues(typeof(ColumnType)).Cast<ColumnType>().Select(type => type.GetDisplayName()),
                ((EventsReportDataSourceDescriptor)sheet.DataSourceDescriptor).NameOfColumns, sheet.IsReadOnly)
        {
        }
    }
}
