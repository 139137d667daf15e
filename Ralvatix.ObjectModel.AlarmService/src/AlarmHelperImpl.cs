/*
 * Every public method first resolves its client object to an IAlarmManager through GetManager and
 * then passes the work to a few private helpers. Register sends a notification built here, and
 * RegisterDictionaryEvent sends a message looked up by id in the manager's events dictionary.
 * ReadEvents does a synchronous read, and PrintEvents prints the events. Most overloads only fill
 * in defaults, such as null filters, a zero count, the current UTC time or DateTime.MinValue, and
 * then forward to a fuller overload. Each registrator and reader is taken from the manager for a
 * single call and disposed in a using block. Exports go through EventsExportService for events and
 * AlarmLogExportService for alarms, with paths built by FileExportUtilities from the export
 * options and the project item's name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.FileExport;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Scripting;
using EventType = Ralvatix.Tools.Alarms.EventType;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// The script API of the alarm service behind AlarmServiceHelper: sends, inserts, reads,
    /// prints and exports events and alarms through the alarm manager of the client (a project
    /// item, an object that serves IAlarmManager, or a script module client whose owner does).
    /// </summary>
    internal sealed class AlarmHelperImpl : IAlarmServiceHelper1
    {
        #region Sending

        public void SendEvent(object sender, string tagName, string attributeName, int messageIdInDictionary, params object[] data)
        {
            IAlarmManager manager = GetManager(sender);
            // The source is the tag, or "tag.attribute" when an attribute is given. Category,
            // severity, group and text come from the dictionary entry, and no actor is set.
            RegisterDictionaryEvent(manager, GetSource(tagName, attributeName), EventType.Simple, messageIdInDictionary, null, data);
        }

        public void SendUserEvent(object sender, string tagName, string attributeName, int typeId, int severity, string message, params object[] data)
        {
            // No timestamp or group is assigned here, so the notification keeps whatever
            // EventNotification holds for them by default. Only the type, category and severity
            // passed in are used.
            Register(GetManager(sender), new EventNotification
            {
                EventType = EventType.Simple,
                SourceID = GetSource(tagName, attributeName),
                EventCategory = typeId,
                Severity = severity,
                Message = Format(message, data)
            });
        }

        /// <summary>
        /// The registrator stamps the event with the current UTC time. No group can be given
        /// through this overload.
        /// </summary>
        public void SendSimpleEvent(object client, string source, int eventCategory, int severity, string message)
        {
            using (IEventRegistrator registrator = GetManager(client).GetEventRegistrator())
                registrator.RegisterSimpleEvent(source, DateTime.UtcNow, eventCategory, severity, message);
        }

        public void SendSimpleEvent(object client, string source, int eventCategory, int severity, int groupId, string message)
        {
            // The grouped variant has no registrator call of its own. It forwards to
            // SendSimpleEventEx with the current UTC time as the timestamp.
            SendSimpleEventEx(client, source, eventCategory, severity, groupId, DateTime.UtcNow, message);
        }

        public void SendSimpleEvent(object client, string source, int messageIdInDictionary, params object[] data)
        {
            RegisterDictionaryEvent(GetManager(client), source, EventType.Simple, messageIdInDictionary, null, data);
        }

        public void SendSimpleEventEx(object client, string source, int eventCategory, int severity, DateTime timestamp, string message)
        {
            using (IEventRegistrator registrator = GetManager(client).GetEventRegistrator())
                registrator.RegisterSimpleEvent(source, timestamp, eventCategory, severity, message);
        }

        public void SendSimpleEventEx(object client, string source, int eventCategory, int severity, int groupId, DateTime timestamp, string message)
        {
            // This path builds a full EventNotification so that the group can be carried, which
            // the registrator's RegisterSimpleEvent call does not take.
            Register(GetManager(client), new EventNotification
            {
                EventType = EventType.Simple,
                SourceID = source,
                TimeStamp = timestamp,
                EventCategory = eventCategory,
                Severity = severity,
                EventGroup = groupId,
                Message = message
            });
        }

        public void SendTrackingEvent(object client, string source, int eventCategory, int severity, string message, string actorID)
        {
            // The same path as the groupless simple event, but the actor is recorded with the
            // event.
            using (IEventRegistrator registrator = GetManager(client).GetEventRegistrator())
                registrator.RegisterTrackingEvent(source, DateTime.UtcNow, eventCategory, severity, message, actorID);
        }

        public void SendTrackingEvent(object client, string source, int eventCategory, int severity, int groupId, string message, string actorID)
        {
            // Like the grouped simple event, no timestamp is set, so EventNotification's own value
            // is used.
            Register(GetManager(client), new EventNotification
            {
                EventType = EventType.Tracking,
                SourceID = source,
                EventCategory = eventCategory,
                Severity = severity,
                EventGroup = groupId,
                Message = message,
                ActorID = actorID
            });
        }

        public void SendTrackingEvent(object sender, string source, int messageIdInDictionary, string actorID, params object[] data)
        {
            // The dictionary supplies category, severity, group and text. The caller supplies only
            // the source, the actor and the format arguments.
            RegisterDictionaryEvent(GetManager(sender), source, EventType.Tracking, messageIdInDictionary, actorID, data);
        }

        public void SendTrackingEvent(object client, string tagName, string attributeName, int messageId, params object[] data)
        {
            // The source is built from tag and attribute, and the actor is null.
            RegisterDictionaryEvent(GetManager(client), GetSource(tagName, attributeName), EventType.Tracking, messageId, null, data);
        }

        public void InsertEvents(object client, IEventNotification[] eventNotifications)
        {
            // The notifications go to the registrator as given, and all of them are inserted
            // within one registrator's lifetime.
            using (IEventRegistrator registrator = GetManager(client).GetEventRegistrator())
                registrator.InsertEvents(eventNotifications);
        }

        #endregion

        #region Reading

        public IEventNotification[] ReadEvents(object client, DateTime startTime, DateTime endTime, int count, IEventNotificationFilter[] filters)
        {
            return ReadEvents(GetManager(client), startTime, endTime, count, filters);
        }

        public IEventNotification[] ReadEvents(object client, DateTime startTime, DateTime endTime)
        {
            // This passes a count of 0 and no filters, the same values PrintAllEvents uses.
            return ReadEvents(client, startTime, endTime, 0, null);
        }

        #endregion

        #region Printing

        public void PrintLastEvents(object client, int count, string printSettingsName)
        {
            PrintLastEvents(client, count, null, printSettingsName);
        }

        public void PrintLastEvents(object client, int count, IEventNotificationFilter[] filters, string printSettingsName)
        {
            IAlarmManager manager = GetManager(client);
            // The start is the current UTC time and the end is DateTime.MinValue, the opposite
            // order to PrintAlarms' MinValue-to-now range. Count and filters reach the reader
            // unchanged.
            PrintEvents(manager, ReadEvents(manager, DateTime.UtcNow, DateTime.MinValue, count, filters), printSettingsName);
        }

        public void PrintAllEvents(object client, string printSettingsName)
        {
            PrintAllEvents(client, null, printSettingsName);
        }

        public void PrintAllEvents(object client, IEventNotificationFilter[] filters, string printSettingsName)
        {
            // A count of 0 is what separates "all" from "last N" here, and the time range is the
            // same as for PrintLastEvents.
            PrintLastEvents(client, 0, filters, printSettingsName);
        }

        public void PrintEvents(object client, DateTime startTime, DateTime endTime, int maxCountLimit, string printSettingsName)
        {
            PrintEvents(client, startTime, endTime, null, maxCountLimit, printSettingsName);
        }

        public void PrintEvents(object client, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filters, int maxCountLimit, string printSettingsName)
        {
            IAlarmManager manager = GetManager(client);
            // The events are read first and printed afterwards. The reader is disposed before
            // printing starts.
            PrintEvents(manager, ReadEvents(manager, startTime, endTime, maxCountLimit, filters), printSettingsName);
        }

        public void PrintEvents(object client, IEventNotification[] events, string printSettingsName)
        {
            PrintEvents(GetManager(client), events, printSettingsName);
        }

        public void PrintAlarms(object client, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filterOptions)
        {
            PrintAlarms(client, startTime, endTime, null, filterOptions);
        }

        public void PrintAlarms(object client, DateTime startTime, DateTime endTime, IEventsProtocolPrintOptions printOptions, IEventNotificationFilter[] filterOptions)
        {
            IAlarmManager manager = GetManager(client);
            // Without print options, a default set limited to the alarm columns is used.
            IEventsProtocolPrintOptions options = printOptions ??
                new EventsProtocolPrintOptions { ColumnsSettings = EventsProtocolColumnsHelper.GetAlarmColumns() };
            // Alarms are read from an alarm log source opened on the manager, not through the
            // event reader used for events. The filter list is not passed to this read.
            AlarmLogItem[] alarms = GetAlarmsHelper.ReadAlarms(AlarmLogSourceImpl.Open(manager), manager, startTime, endTime, 0, true, true);
            // The print document is disposed once Print returns, including when Print throws.
            using (var document = new AlarmsPrintDocument(GetProjectItemName(manager), options, alarms, manager))
                document.Print();
        }

        public void PrintAlarms(object client, DateTime startTime, DateTime endTime)
        {
            PrintAlarms(client, startTime, endTime, null, null);
        }

        public void PrintAlarms(object client)
        {
            // The range runs from DateTime.MinValue up to the current UTC time, which is the whole
            // stored alarm history.
            PrintAlarms(client, DateTime.MinValue, DateTime.UtcNow, null, null);
        }

        #endregion

        #region Export

        public void ExportEvents(object client, string printSettingsName, DateTime startTime, DateTime endTime, IEventNotificationFilter[] filterOptions)
        {
            // The print settings name is used as the name of the export settings to look up. A
            // missing one falls back to default options.
            ExportEvents(client, printSettingsName, new EventSelectionSettings { FetchingType = EventFetchingType.OnTimeInterval, StartTime = startTime, EndTime = endTime }, filterOptions);
        }

        public void ExportEvents(object client, string printSettingsName, DateTime endTime, int eventsCount, IEventNotificationFilter[] filterOptions)
        {
            // The LastByDate selection carries only an end time and a count, with no start time.
            ExportEvents(client, printSettingsName, new EventSelectionSettings { FetchingType = EventFetchingType.LastByDate, EndTime = endTime, LastCount = eventsCount }, filterOptions);
        }

        public void ExportEvents(object client, string printSettingsName, IEventNotificationFilter[] filterOptions)
        {
            ExportEvents(client, printSettingsName, new EventSelectionSettings { FetchingType = EventFetchingType.All }, filterOptions);
        }

        public void ExportEvents(object client, string exportPath, ExportFileFormats format, IEventNotificationFilter[] filterOptions)
        {
            IAlarmManager manager = GetManager(client);
            // No named settings are looked up here. The format alone sets the options, and the
            // caller supplies the file path.
            new EventsExportService(new EventsProtocolFileExportOptions { OutputFormat = format },
                new EventSelectionSettings { FetchingType = EventFetchingType.All }, manager, null, filterOptions, false).Export(exportPath);
        }

        public void ExportEvents(object client, DateTime startTime, DateTime endTime, string exportPath, ExportFileFormats format, IEventNotificationFilter[] filterOptions)
        {
            IAlarmManager manager = GetManager(client);
            new EventsExportService(new EventsProtocolFileExportOptions { OutputFormat = format },
                new EventSelectionSettings { FetchingType = EventFetchingType.OnTimeInterval, StartTime = startTime, EndTime = endTime },
                manager, null, filterOptions, false).Export(exportPath);
        }

        public void ExportAlarms(object client, DateTime startTime, DateTime endTime, string exportPath, ExportFileFormats format)
        {
            IAlarmManager manager = GetManager(client);
            var options = new EventsProtocolFileExportOptions { OutputFormat = format, ColumnsSettings = EventsProtocolColumnsHelper.GetAlarmColumns() };
            // This is the only export here that goes through AlarmLogExportService and an alarm
            // log source. The event exports use EventsExportService.
            new AlarmLogExportService(options,
                new EventSelectionSettings { FetchingType = EventFetchingType.OnTimeInterval, StartTime = startTime, EndTime = endTime },
                manager, AlarmLogSourceImpl.Open(manager), null, false).ExportAsync(exportPath);
        }

        public void ExportAlarms(object client, string exportPath, ExportFileFormats format)
        {
            // Exports the full history up to now, the same range as PrintAlarms(client).
            ExportAlarms(client, DateTime.MinValue, DateTime.UtcNow, exportPath, format);
        }

        public void ExportAlarms(object client)
        {
            IAlarmManager manager = GetManager(client);
            var options = new EventsProtocolFileExportOptions { ColumnsSettings = EventsProtocolColumnsHelper.GetAlarmColumns() };
            // The path is made from the default options' folder, template, name and format plus
            // the project item name. The same default format is then passed as the export format.
            ExportAlarms(client, FileExportUtilities.GetOutputFilePath(options.ExportFolder, options.FileNameTemplate, options.Name,
                options.OutputFormat, GetProjectItemName(manager)), options.OutputFormat);
        }

        private static void ExportEvents(object client, string exportSettingsName, EventSelectionSettings selection, IEventNotificationFilter[] filters)
        {
            IAlarmManager manager = GetManager(client);
            // Unknown settings names fall back to a default options object rather than failing.
            IEventsProtocolFileExportOptions options = manager.EventsFileExportSettings.GetSettings(exportSettingsName) ?? new EventsProtocolFileExportOptions();
            string path = FileExportUtilities.GetOutputFilePath(options.ExportFolder, options.FileNameTemplate, options.Name,
                options.OutputFormat, GetProjectItemName(manager));
            // The folder as the export dialogs make it: the template's folder part names a subfolder ("Export\").
            Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', Path.DirectorySeparatorChar)));
            // The directory is created before exporting so that a subfolder named in the template
            // exists.
            new EventsExportService(options, selection, manager, null, filters, false).Export(path);
        }

        #endregion

        #region Helpers used by the dialogs

        /// <summary>
        /// The events as they are printed: each with the colours of its event type.
        /// </summary>
        public static IList<UserEventForPrint> GetEventsForPrint(IEventNotification[] events, IAlarmManager manager)
        {
            var result = new List<UserEventForPrint>();
            foreach (IEventNotification notification in events)
            {
                // The event's category is looked up in the manager's types dictionary to find its
                // colours.
                AlarmServiceInterfaces.EventType type = manager.TypesDictionary.GetType(notification.EventCategory);
                // A category with no type in the dictionary prints black text on white.
                result.Add(type == null
                    ? new UserEventForPrint(notification, Color.Black, Color.White)
                    : new UserEventForPrint(notification, type.TextColor, type.BackColor));
            }
            return result;
        }

        /// <summary>
        /// A copy of any event notification as the service's own notification class.
        /// </summary>
        public static EventNotification ToEventNotification(IEventNotification notification)
        {
            // An EventNotification is returned as the same instance. Any other implementation is
            // converted through HistoryEvent.
            return notification as EventNotification ?? (EventNotification)new HistoryEvent(notification).ToEventNotification();
        }

        #endregion

        #region Private members

        private static IAlarmManager GetManager(object client)
        {
            // The client is tried in this order: as the manager itself, then as a service
            // provider, then through a script module client's owner object.
            IAlarmManager manager = client as IAlarmManager;
            if (manager == null)
            {
                var moduleClient = client as IScriptModuleClient;
                IServiceProvider provider = client as IServiceProvider ??
                    (moduleClient == null ? null : moduleClient.OwnerObject as IServiceProvider);
                if (provider != null)
                    manager = provider.GetService(typeof(IAlarmManager)) as IAlarmManager;
            }
            // Any client from which no manager can be obtained, including null, ends in
            // ArgumentException naming "client".
            if (manager == null)
                throw new ArgumentException(Strings.AlarmManagerNotFound, "client");
            return manager;
        }

        private static string GetProjectItemName(IAlarmManager manager)
        {
            var boundObject = manager as ProjectItemBoundObject;
            // The name is an empty string when the manager is not bound to a project item or the
            // item is null.
            return boundObject == null || boundObject.ProjectItem == null ? string.Empty : boundObject.ProjectItem.Name;
        }

        private static string GetSource(string tagName, string attributeName)
        {
            // For example, ("Tank1", "Level") gives "Tank1.Level", while ("Tank1", null) or
            // ("Tank1", "") gives "Tank1".
            return string.IsNullOrEmpty(attributeName) ? tagName : tagName + "." + attributeName;
        }

        private static string Format(string message, object[] data)
        {
            // With null or empty data the message is returned as is, so braces in it are not
            // treated as placeholders. With data, {0} in "Level {0}" and data {42} gives "Level
            // 42".
            return data == null || data.Length == 0 ? message : string.Format(message, data);
        }

        private static void Register(IAlarmManager manager, EventNotification notification)
        {
            // A new registrator is taken for each notification and disposed after one
            // RegisterEvent call.
            using (IEventRegistrator registrator = manager.GetEventRegistrator())
                registrator.RegisterEvent(notification);
        }

        private static void RegisterDictionaryEvent(IAlarmManager manager, string source, EventType eventType, int messageId, string actorID, object[] data)
        {
            DictionaryEvent dictionaryEvent = manager.EventsDictionary.GetEvent(messageId);
            if (dictionaryEvent == null)
                throw new ArgumentOutOfRangeException("messageIdInDictionary", messageId, Strings.EventNotFoundInDictionary);
            Register(manager, new EventNotification
            {
                EventType = eventType,
                SourceID = source,
                EventCategory = dictionaryEvent.Type,
                Severity = dictionaryEvent.Severity,
                EventGroup = dictionaryEvent.Group,
                Message = Format(dictionaryEvent.Message, data),
                ActorID = actorID
            });
        }

        private static IEventNotification[] ReadEvents(IAlarmManager manager, DateTime startTime, DateTime endTime, int count, IEventNotificationFilter[] filters)
        {
            // The reader is disposed as soon as the array has been returned.
            using (IEventSyncReader reader = manager.GetEventSyncReader())
                return reader.ReadEvents(startTime, endTime, count, true, filters);
        }

        private static void PrintEvents(IAlarmManager manager, IEventNotification[] events, string printSettingsName)
        {
            // Print settings missing under the given name fall back to default options.
            IEventsProtocolPrintOptions options = manager.EventsPrintSettings.GetSettings(printSettingsName) ?? new EventsProtocolPrintOptions();
            using (var document = new EventsProtocolPrintDocument(GetProjectItemName(manager), options, GetEventsForPrint(events, manager), manager))
                document.Print();
        }

        #endregion
    }
}
