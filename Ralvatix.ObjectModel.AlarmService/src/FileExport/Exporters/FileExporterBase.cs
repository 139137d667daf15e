/*
 * Holds the export settings in one parameters object and drives the export. ExportEvents checks
 * that events were given, opens the output file, hands the writer to the derived class's Write
 * (which builds rows from GetHeader and GetValue), then optionally opens the finished file.
 * ExportEventsAsync runs the same path on a background thread. Events, Columns and OutputFileName
 * all read and write that parameters object, so they must be set before an export starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.FileExport.Exporters.Params;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using EventType = Ralvatix.ObjectModel.AlarmServiceInterfaces.EventType;

namespace Ralvatix.ObjectModel.AlarmService.FileExport.Exporters
{
    /// <summary>
    /// Common part of the file exporters: the events, the columns, the file, and the run on the
    /// calling or on a background thread. An item is an alarm-log entry or an event; each column
    /// gives its text through the column helpers of the alarm log or of the events.
    /// </summary>
    internal abstract class FileExporterBase<TDataType> : IEventsFileExporter<TDataType>
        where TDataType : class, new()
    {
        private readonly bool m_openAfterGenerate;

        /// <summary>
        /// Copies the columns, alarm manager and output path into the parameters object that the
        /// derived class created, so every later property reads from it.
        /// </summary>
        protected FileExporterBase(ExporterParametersBase<TDataType> parameters, string path, List<ColumnPrintSettings> columns,
            bool openAfterGenerate, IAlarmManager manager)
        {
            Parameters = parameters;
            Parameters.Columns = columns;
            Parameters.AlarmManager = manager;
            Parameters.TmpFileName = path;
            m_openAfterGenerate = openAfterGenerate;
            ThreadCount = 1;
        }

        protected ExporterParametersBase<TDataType> Parameters { get; private set; }

        public IEnumerable<TDataType> Events
        {
            get { return Parameters.Data; }
            set { Parameters.Data = value; }
        }

        public int ThreadCount { get; set; }

        public string OutputFileName
        {
            get { return Parameters.TmpFileName; }
            set { Parameters.TmpFileName = value; }
        }

        public List<ColumnPrintSettings> Columns
        {
            // Returns a fresh list on each read, so a writer that takes it once gets a stable
            // column set and callers cannot change the stored list through it.
            get { return new List<ColumnPrintSettings>(Parameters.Columns); }
            set { Parameters.Columns = value; }
        }

        public void ExportEvents()
        {
            // The events are checked before the StreamWriter is opened, because opening it
            // truncates any existing file.
            Constraints.CheckNotNull(Parameters.Data, "Events");
            // Overwrites any existing file (append is false) and writes UTF-8; the using block
            // flushes and closes the file before it is started below.
            using (var writer = new StreamWriter(OutputFileName, false, Encoding.UTF8))
                Write(writer);
            if (m_openAfterGenerate)
                Process.Start(OutputFileName);
        }

        public void ExportEventsAsync()
        {
            // The background thread does not keep the process alive, and an exception is logged
            // instead of reaching the caller; the caller gets no signal when the export ends.
            var thread = new Thread(() =>
            {
                try
                {
                    ExportEvents();
                }
                catch (Exception ex)
                {
                    Log.TraceError(AlarmServiceLog.Trace, ex);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        protected abstract void Write(TextWriter writer);

        protected string GetHeader(ColumnPrintSettings column)
        {
            var alarmColumn = column as AlarmColumnPrintSettings;
            return alarmColumn != null
                ? alarmColumn.ColumnType.GetDisplayName()
                : TypeUtilities.GetEnumValueDisplayName(column.ColumnType, typeof(ColumnType));
        }

        /// <summary>
        /// An alarm-log entry with an alarm column reads its own value. An event is read through
        /// EventColumnTypeHelper with the manager's type, severity and group dictionaries, or with
        /// nulls when there is no manager. Any other pair, and any null result, gives an empty
        /// string.
        /// </summary>
        protected string GetValue(TDataType item, ColumnPrintSettings column)
        {
            IAlarmManager manager = Parameters.AlarmManager;
            var alarm = item as IAlarmLogItem;
            var alarmColumn = column as AlarmColumnPrintSettings;
            if (alarm != null && alarmColumn != null)
                return alarm.GetStringValue(alarmColumn.ColumnType, manager) ?? string.Empty;
            var notification = item as IEventNotification;
            if (notification != null)
                return EventColumnTypeHelper.GetStringValue(notification,
                    manager == null ? null : manager.TypesDictionary,
                    manager == null ? null : manager.SeverityDictionary,
                    manager == null ? null : manager.GroupsDictionary, column.ColumnType) ?? string.Empty;
            return string.Empty;
        }

        /// <summary>
        /// The event type of an event, for the colours of its row; null for alarm-log entries.
        /// </summary>
        protected EventType GetEventType(TDataType item)
        {
            var notification = item as IEventNotification;
            IAlarmManager manager = Parameters.AlarmManager;
            return notification == null || manager == null ? null : manager.TypesDictionary.GetType(notification.EventCategory);
        }
    }
}
