using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    /// <summary>
    /// The events report as a remote client sees it: a copy of the server's descriptor whose data
    /// come from the client's own (remote) alarm manager, not through the data sources service.
    /// </summary>
    public class EventsReportDataSourceDescriptorProxy : EventsReportDataSourceDescriptor
    {
        public EventsReportDataSourceDescriptorProxy(DataSourceDescriptor descriptor)
            : base(descriptor.Name, descriptor.Owner, descriptor.IsReadOnly)
        {
            var source = (EventsReportDataSourceDescriptor)descriptor;
            Id = source.Id;
            StartDateTime = source.StartDateTime;
            EndDateTime = source.EndDateTime;
            StartTimeParameter = source.StartTimeParameter;
            EndTimeParameter = source.EndTimeParameter;
            Unification = source.Unification;
            foreach (string name in source.NameOfColumns)
                NameOfColumns.Add(name);
            EventsFilters.Clear();
            foreach (Ralvatix.ObjectModel.AlarmServiceInterfaces.FilterInfo filter in source.EventsFilters)
                EventsFilters.Add(filter);
        }

        public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            return new EventsReportDataSourceProxy(this, dataRuntimeProvider);
        }
    }
}
