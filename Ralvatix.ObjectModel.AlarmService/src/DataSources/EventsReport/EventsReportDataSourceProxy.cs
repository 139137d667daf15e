using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    /// <summary>
    /// The events report data on a remote client, read through the client's alarm manager.
    /// </summary>
    public class EventsReportDataSourceProxy : EventsReportDataSource
    {
        public EventsReportDataSourceProxy(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
            : base(dataSourceDescriptor, dataRuntimeProvider)
        {
        }
    }
}
