/*
 * Builds the events report table. It takes the alarm manager from the descriptor's owner and
 * resolves the start and end times from fixed values or parameters. It merges the descriptor's
 * enabled filters into one condition and reads the matching events through a sync reader. For each
 * event it fills every column whose caption maps to a ColumnType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    /// <summary>
    /// The events of the report's time range that pass its enabled filters, one row per event
    /// with the chosen columns.
    /// </summary>
    public class EventsReportDataSource : DataSource
    {
        public EventsReportDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
            : base(dataSourceDescriptor, dataRuntimeProvider)
        {
        }

        private EventsReportDataSourceDescriptor Descriptor
        {
            get { return (EventsReportDataSourceDescriptor)DataSourceDescriptor; }
        }

        protected override DataTable QueryData(ParameterValuesCollection parameters)
        {
            // Date kinds are arranged before the start and end times are read from these
            // parameters.
            ParametersHelper.ArrangeParametersDateTimeKind(parameters);
            DataTable dataTable = Descriptor.QuerySchema().Clone();

            // Without an alarm manager the result is null rather than an empty table.
            IAlarmManager manager = EventsReportDataSourceHelper.GetAlarmManager(Descriptor.Owner);
            if (manager == null)
                return null;

            string error;
            // A non-empty error is only traced with the source's name, and the read still goes
            // ahead with the time returned.
            DateTime startTime = ParametersHelper.GetParameterValue(parameters, Descriptor.StartDateTime, Descriptor.StartTimeParameter, out error);
            if (error.Length > 0)
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ParameterError, Descriptor.Name, error));
            DateTime endTime = ParametersHelper.GetParameterValue(parameters, Descriptor.EndDateTime, Descriptor.EndTimeParameter, out error);
            if (error.Length > 0)
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ParameterError, Descriptor.Name, error));

            IEventNotificationFilter[] filters = GetFilters(manager, parameters);
            IEventNotification[] events;
            // The reader is disposed as soon as the events are read.
            using (IEventSyncReader reader = manager.GetEventSyncReader())
                events = reader.ReadEvents(startTime, endTime, 0, true, filters);

            foreach (IEventNotification notification in events)
            {
                DataRow row = dataTable.NewRow();
                foreach (DataColumn column in dataTable.Columns)
                {
                    ColumnType columnType;
                    // A caption that maps to no ColumnType leaves that cell at DBNull, and a null
                    // value is stored as DBNull.
                    if (EventColumnTypeHelper.TryGetColumnType(column.Caption, out columnType))
                        row[column] = EventColumnTypeHelper.GetObjectValue(notification, manager.TypesDictionary,
                            manager.SeverityDictionary, manager.GroupsDictionary, columnType) ?? DBNull.Value;
                }
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        /// <summary>
        /// The enabled filters of the report as one condition, with their parameters set.
        /// </summary>
        private IEventNotificationFilter[] GetFilters(IAlarmManager manager, ParameterValuesCollection parameters)
        {
            // Without filter settings the result is null, and that null is what ReadEvents
            // receives as its filters.
            if (manager.FilterSettings == null)
                return null;
            // The descriptor's filters are matched to the manager's options by Name. Options are
            // cloned so that setting parameters leaves the manager's own options unchanged. For
            // example, filters A (enabled) and B (disabled) against options A, B and C keep only a
            // copy of A.
            var enabled = Descriptor.EventsFilters.Where(filter => filter.Enabled).Select(filter => filter.Name).ToList();
            List<IEventsProtocolFilterOptions> options = manager.FilterSettings.GetAllFilterOptions()
                .Where(option => enabled.Contains(option.Name)).Select(option => (IEventsProtocolFilterOptions)option.Clone()).ToList();
            // No enabled filter matched an option.
            if (options.Count == 0)
                return null;
            // Null parameters become an empty list.
            options = Descriptor.SetParameters(options, parameters == null ? new List<ParameterValue>() : parameters.ToList(), false);
            // All conditions of all kept options go into a single ComplexFilterCondition, combined
            // according to Unification.
            var conditions = options.SelectMany(option => option.Conditions.ToArray()).ToArray();
            return new IEventNotificationFilter[] { new ComplexFilterCondition(conditions, Descriptor.Unification) };
        }
    }
}
