/*
 * Returns the owner's IAlarmManager service. The result is null, silently, when the owner is not
 * an IServiceProvider, and null after an error trace when the service is missing.
 */
using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    /// <summary>
    /// Finds the alarm manager of a data source's owner.
    /// </summary>
    internal static class EventsReportDataSourceHelper
    {
        public static IAlarmManager GetAlarmManager(object owner)
        {
            var serviceProvider = owner as IServiceProvider;
            if (serviceProvider == null)
                return null;
            var manager = (IAlarmManager)serviceProvider.GetService(typeof(IAlarmManager));
            if (manager == null)
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Strings.ServiceNotFound, "IAlarmManager"));
            return manager;
        }
    }
}
