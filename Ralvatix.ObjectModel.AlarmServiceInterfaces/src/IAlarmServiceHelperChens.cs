/*
 * Declares the alarm service's contracts: enums for export formats, event columns and data access
 * direction, plus interfaces for sending, printing and exporting events, opening viewer windows
 * and tabs, describing severities and the events dictionary, reading events synchronously or
 * asynchronously, registering events, and exporting to files. IAlarmManager hands out the reader
 * and registrator interfaces, and IAlgorithmHelper takes an IAlarmManager to build its controls.
 * Arrays of IEventNotificationFilter run through the reading, printing and exporting members
 * alike, so one filter type serves all of them.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    #region Enum definitions

    /// <summary>
    /// Members get implicit values by declaration order (Csv 0, Xml 1, Xls 2), so inserting a
    /// member before another renumbers every member after it.
    /// </summary>
    public enum ExportFileFormats {

        /// <summary>
        /// Both attribute arguments are resource keys: on first read, LDisplayNameAttribute and
        /// LDescriptionAttribute swap in LR.GetString's result and keep the key text when no
        /// resource matches.
        /// </summary>
        [Resources.LDisplayName("CsvFileFormat")]
        [Resources.LDescription("CsvFileFormatDescription")]
        Csv,

        [Resources.LDisplayName("XmlFileFormat")]
        [Resources.LDescription("XmlFileFormatDescription")]
        Xml,

        [Resources.LDisplayName("XlsFileFormat")]
        [Resources.LDescription("XlsFileFormatDescription")]
        Xls
    }

    #endregion //Enum defintions

    // Helper interface for sending, printing and exporting events
    internal interface IAlarmServiceHelper
    {
        /// <summary>
        /// The message comes from the events dictionary by id; the params array lets callers pass
        /// extra data or nothing, in which case data is an empty array.
        /// </summary>
        void SendEvent(object sender, string tagName, string attributeName,
            int messageIdInDictionary, params object[] data);

        /// <summary>
        /// Unlike SendEvent, type, severity and text are passed directly instead of being taken
        /// from a dictionary entry.
        /// </summary>
        void SendUserEvent(object sender, string tagName, string attributeName,
            int typeId, int severity, string message, params object[] data);

        /// <summary>
        /// Print settings are passed by name rather than as an options object; the overloads below
        /// vary only by how events are selected: last count, all, or a time range capped by
        /// maxCountLimit.
        /// </summary>
        void PrintLastEvents(object client, int count, string printSettingsName);
        void PrintLastEvents(object client, int count, IEventNotificationFilter[] filters, string printSettingsName);
        void PrintAllEvents(object client, string printSettingsName);
        void PrintAllEvents(object client, IEventNotificationFilter[] filters, string printSettingsName);
        void PrintEvents(object client, DateTime startTime, DateTime endTime, int maxCountLimit, string printSettingsName);
        void PrintEvents(object client, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filters, int maxCountLimit, string printSettingsName);
    }

    /// <summary>
    /// Extends the internal helper, so an implementation must provide both member sets.
    /// </summary>
    internal interface IAlarmServiceHelper1 : IAlarmServiceHelper
    {
        /// <summary>
        /// SendSimpleEvent(c, "s", 1, 2, "m") matches this overload and the params overload below;
        /// C# prefers this one because it applies without expanding the params array.
        /// </summary>
        void SendSimpleEvent(object client, string source, int eventCategory, int severity, string message);
        void SendSimpleEvent(object client, string source, int eventCategory, int severity, int groupId, string message);

        void SendSimpleEvent(object client, string source, int messageIdInDictionary, params object[] data);

        /// <summary>
        /// The Ex variants take an explicit timestamp instead of leaving the time to the
        /// implementation.
        /// </summary>
        void SendSimpleEventEx(object client, string source, int eventCategory, int severity, DateTime timestamp, string message);
        void SendSimpleEventEx(object client, string source, int eventCategory, int severity, int groupId, DateTime timestamp, string message);

        void SendTrackingEvent(object client, string source, int eventCategory, int severity, string message, string actorID);
        void SendTrackingEvent(object client, string source, int eventCategory, int severity, int groupId, string message, string actorID);

        /// <summary>
        /// Overload choice depends on argument order: (client, source, int, string, ...) binds
        /// here, while (client, string, string, int, ...) binds to the tagName/attributeName
        /// overload further down.
        /// </summary>
        void SendTrackingEvent(object sender, string source, int messageIdInDictionary,
            string actorID, params object[] data);

        void InsertEvents(object client, IEventNotification[] eventNotifications);

        void SendTrackingEvent(object client, string tagName, string attributeName, int messageId, params object[] data);

        /// <summary>
        /// The longer overload adds a count and filters; the shorter one takes only the time range.
        /// </summary>
        IEventNotification[] ReadEvents(object client, DateTime startTime, DateTime endTime, int count, IEventNotificationFilter[] filters);

        IEventNotification[] ReadEvents(object client, DateTime startTime, DateTime endTime);

        void PrintEvents(object client, IEventNotification[] events, string printSettingsName);

        /// <summary>
        /// These three pick events by time range, by end time plus count, or with no range, and
        /// take their options from a named settings entry.
        /// </summary>
        void ExportEvents(object client, string printSettingsName, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filterOptions);
        void ExportEvents(object client, string printSettingsName, DateTime endTime, int eventsCount, IEventNotificationFilter[] filterOptions);
        void ExportEvents(object client, string printSettingsName, IEventNotificationFilter[] filterOptions);

        /// <summary>
        /// Path and format are given explicitly here instead of coming from a named settings entry.
        /// </summary>
        void ExportEvents(object client, string exportPath, ExportFileFormats format,
            IEventNotificationFilter[] filterOptions);
        void ExportEvents(object client, DateTime startTime, DateTime endTime, string exportPath, ExportFileFormats format,
            IEventNotificationFilter[] filterOptions);

        /// <summary>
        /// Overloads go from a full range, path and format down to the client alone.
        /// </summary>
        void ExportAlarms(object client, DateTime startTime, DateTime endTime, string exportPath, ExportFileFormats format);
        void ExportAlarms(object client, string exportPath, ExportFileFormats format);
        void ExportAlarms(object client);

        void PrintAlarms(object client, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filterOptions);
        /// <summary>
        /// The only overload that takes an options object instead of relying on settings chosen
        /// elsewhere.
        /// </summary>
        void PrintAlarms(object client, DateTime startTime, DateTime endTime, IEventsProtocolPrintOptions printOptions, IEventNotificationFilter[] filterOptions);
        void PrintAlarms(object client, DateTime startTime, DateTime endTime);
        void PrintAlarms(object client);
    }

    /// <summary>
    /// Public, unlike the helper interfaces above; every member returns a Windows Forms control
    /// built around the given IAlarmManager.
    /// </summary>
    public interface IAlgorithmHelper
    {
        // Windows helpers
        System.Windows.Forms.Control OpenWindow(IAlarmManager manager);
        /// <summary>
        /// The filter list, unification flag, parameter list and runtime provider come in together;
        /// the next overload also takes a script module client.
        /// </summary>
        System.Windows.Forms.Control OpenWindow(IAlarmManager manager, List<FilterInfo> filterInfos, bool unification, List<FilterParametersInfo> parameters, Ralvatix.Tools.DataSources.IDataSourcesAndParametersRuntimeProvider provider);
        System.Windows.Forms.Control OpenWindow(IAlarmManager manager, Ralvatix.Tools.Scripting.IScriptModuleClient client, List<FilterInfo> filterInfos, bool unification, List<FilterParametersInfo> parameters, Ralvatix.Tools.DataSources.IDataSourcesAndParametersRuntimeProvider provider);

        System.Windows.Forms.Control OpenTab(IAlarmManager manager);
        System.Windows.Forms.Control OpenTab(IAlarmManager manager, List<FilterInfo> filterInfos, bool unification, List<FilterParametersInfo> parameters, Ralvatix.Tools.DataSources.IDataSourcesAndParametersRuntimeProvider provider);

        System.Windows.Forms.Control OpenAlarmLogWindow(IAlarmManager manager);
        System.Windows.Forms.Control OpenAlarmLogWindow(IAlarmManager manager, Ralvatix.Tools.Scripting.IScriptModuleClient client);

        System.Windows.Forms.Control OpenAlarmLogTab(IAlarmManager manager);

    }

    // Event severity level
    public interface IEventSeverity : ICloneable
    {
        // Severity name
        string Name { get; set; }

        // Severity number
        int SeverityLevel { get; set; }

        // Sound played back in SoundWave server when the event belonging to this
        // Severity is raised
        string Sound { get; set; }
    }

    // Dictionary of events
    public interface IEventsDictionary : ICloneable
    {
        // Number of events in a dictionary
        int Count { get; }

        // Events dictionary collection
        Dictionary<int, DictionaryEvent> Events { get; }

        // Add an event to the dictionary
        bool Add(int eventID, string message, int type, int severity, int group);

        // Add an event to the dictionary
        bool Add(int eventID, DictionaryEvent event_);

        // Clears all items in the dictionary
        void Clear();

        // Remove an event from the dictionary
        void Remove(int eventID);

        // Get an event from the dictionary
        DictionaryEvent GetEvent(int eventID);

        // Return a string that represents the current object.
        string ToString();
    }
    // Event column types
    public enum ColumnType
    {
        /// <summary>
        /// Values run 0 to 15 in declaration order; each attribute argument is a resource key, not
        /// display text.
        /// </summary>
        [Resources.LDisplayName("TimeColumnType")]
        Time,
        [Resources.LDisplayName("MessageColumnType")]
        Message,
        [Resources.LDisplayName("SeverityColumnType")]
        Severity,
        [Resources.LDisplayName("EventTypeColumnType")]
        EventType,
        [Resources.LDisplayName("EventCategoryColumnType")]
        EventCategory,
        [Resources.LDisplayName("SourceIDColumnType")]
        SourceID,
        [Resources.LDisplayName("QualityColumnType")]
        Quality,
        [Resources.LDisplayName("ActorIDColumnType")]
        ActorID,
        [Resources.LDisplayName("ConditionNameColumnType")]
        ConditionName,
        [Resources.LDisplayName("SubConditionNameColumnType")]
        SubConditionName,
        [Resources.LDisplayName("AckRequiredColumnType")]
        AckRequired,
        [Resources.LDisplayName("ActiveTimeColumnType")]
        ActiveTime,
        [Resources.LDisplayName("ChangeMaskColumnType")]
        ChangeMask,
        [Resources.LDisplayName("NewStateColumnType")]
        NewState,
        [Resources.LDisplayName("SeverityNameColumnType")]
        SeverityName,
        /// <summary>
        /// The resource key here is EventGroupsColumnType, not the member name.
        /// </summary>
        [Resources.LDisplayName("EventGroupsColumnType")]
        EventGroup
    };

    public enum DataAccessAction
    {
        Read,
        Write
    }

    /// <summary>
    /// Filters, Unification and Parameters have the same types as the matching arguments of the
    /// longer OpenWindow and OpenTab overloads.
    /// </summary>
    public interface IAlgorithmEventsProtocol
    {
        bool IsWindow { get; }
        System.Collections.Generic.List<FilterInfo> Filters { get; }
        bool Unification { get; }
        System.Collections.Generic.List<FilterParametersInfo> Parameters { get; }
    }

    /// <summary>
    /// Using for constructor alarm log protocols.
    /// </summary>
    public interface IAlgorithmAlarmLog
    {
        bool IsWindow { get; }
        bool UsePrimitivePos { get; }
    }

    /// <summary>
    /// Implements IDisposable, so a reader from IAlarmManager.GetEventSyncReader should be disposed
    /// when done.
    /// </summary>
    public interface IEventSyncReader : IDisposable
    {
        IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IEventNotificationFilter[] filters);

        /// <summary>
        /// Takes the same selection arguments as ReadEvents but returns only timestamps.
        /// </summary>
        DateTime[] ReadEventTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IEventNotificationFilter[] filters);

        DateTime GetLatestEventTimeStamp();
    }

    public interface IEventNotificationFilter
    {
        /// <summary>
        /// Returns a bool for each notification; arrays of these filters are passed to the reads,
        /// prints and exports in this file.
        /// </summary>
        bool Filter(IEventNotification eventNotification);
    }

    public interface IEventAsyncReader : IDisposable
    {
        /// <summary>
        /// Follows the Begin/End asynchronous pattern: pass the IAsyncResult from BeginReadEvents
        /// to EndReadEvents to get the list.
        /// </summary>
        IAsyncResult BeginReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IEventNotificationFilter[] filters, AsyncCallback callback, object state);

        IList<IEventNotification> EndReadEvents(IAsyncResult result);

        IAsyncResult BeginReadEventTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IEventNotificationFilter[] filters, AsyncCallback callback, object state);

        /// <summary>
        /// Takes the IAsyncResult returned by BeginReadEventTimeStamps; the results are lists, not
        /// the arrays the sync reader returns.
        /// </summary>
        IList<DateTime> EndReadEventTimeStamps(IAsyncResult result);

        DateTime GetLatestEventTimeStamp();
    }

    public interface IEventRegistrator : IDisposable
    {
        /// <summary>
        /// The three Register methods add fields step by step: tracking adds actorID, and the
        /// condition form adds group, condition names, state, quality, acknowledgement and cookie.
        /// </summary>
        void RegisterSimpleEvent(
            string source,
            DateTime time,
            int eventCategory,
            int severity,
            string message
        );

        void RegisterTrackingEvent(
            string source,
            DateTime time,
            int eventCategory,
            int severity,
            string message,
            string actorID
        );

        void RegisterConditionEvent(
            string source,
            DateTime time,
            int eventCategory,
            int severity,
            int groupId,
            string message,
            string conditionName,
            string subConditionName,
            ChangeMask mask,
            NewState newState,
            int quality,
            bool ackRequired,
            DateTime activeTime,
            int cookie,
            string actorID
        );

        /// <summary>
        /// Takes a prebuilt notification instead of separate fields; InsertEvents does the same for
        /// an array.
        /// </summary>
        void RegisterEvent(
            IEventNotification eventNotification
        );

        void InsertEvents(
            IEventNotification[] eventNotifications
        );

    }

    public interface IEventsFileExportSettingsDictionary
    {
        int Count { get; }
        /// <summary>
        /// A method, not a property, returning the names that GetSettings accepts.
        /// </summary>
        string[] Names();
        IEventsProtocolFileExportOptions GetSettings(string name);
    }

    /// <summary>
    /// The export methods take no arguments, so Events, OutputFileName, Columns and ThreadCount
    /// must be set before ExportEvents or ExportEventsAsync is called.
    /// </summary>
    public interface IEventsFileExporter<TDataType>
        where TDataType : class
    {
        // enumerable events for export
        IEnumerable<TDataType> Events { get; set; }

        // thread count for export
        int ThreadCount { get; set; }

        // the output file path
        string OutputFileName { get; set; }

        // the columns settings
        List<ColumnPrintSettings> Columns { get; set; }

        // export file
        void ExportEvents();
        /// <summary>
        /// Returns void, so the caller gets no result object to wait on.
        /// </summary>
        void ExportEventsAsync();
    }

    public interface IEventsExportService
    {
        // export file
        void Export(string outputFilePath);
        /// <summary>
        /// Also returns void; only the output path is passed in.
        /// </summary>
        void ExportAsync(string outputFilePath);
    }
}
