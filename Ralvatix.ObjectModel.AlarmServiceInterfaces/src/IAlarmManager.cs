using System;
using System.Collections.Generic;

using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Entry point to one project's alarm service: the dictionaries, the readers and writers, and
    /// error notification.
    /// </summary>
    public interface IAlarmManager
    {
        // To define a dictionary type
        IEventsDictionary EventsDictionary { get; }

        // Each event must belong to a certain type
        ITypesDictionary TypesDictionary { get; }

        // Each type have one of the severity levels
        ISeverityDictionary SeverityDictionary { get; }

        // Each alarm or event can be included in to a group
        IGroupsDictionary GroupsDictionary { get; }

        // These are reusable settings for event logger print options
        IEventsPrintSettingsDictionary EventsPrintSettings { get; }

        // These are reusable settings for event logger file export options
        IEventsFileExportSettingsDictionary EventsFileExportSettings { get; }

        // These are reusable settings for event logger filters
        IFilterSettingsDictionary FilterSettings { get; }

        /// <summary>
        /// Method for get actual filter parameters.
        /// </summary>
        /// <param name="filterParameters">List of filter parameters.</param>
        /// <param name="paramValues">Array of values for filter parameters.</param>
        /// <param name="result">Successful is true, otherwise false.</param>
        List<IEventsProtocolFilterOptions> SetParametersToFilterOptions(IList<FilterParametersInfo> filterParameters, ParameterValue[] paramValues, out bool result);

        // Synchronous event reader
        IEventSyncReader GetEventSyncReader();

        // Asynchronous event reader
        IEventAsyncReader GetEventAsyncReader();

        // Thread-safe event registering object
        IEventRegistrator GetEventRegistrator();

        // Event handling to help diagnose a problem with the alarm service
        event EventHandler<DataAccessErrorEventArgs> IOError;

        // Full file name of the project owning the service
        string GetOwnerFullFileName();
    }
}
