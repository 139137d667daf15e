/*
 * Writes events to a file in one of three formats, choosing the exporter from the export options
 * and the events from the selection settings. Export runs on the caller's thread and lets every
 * error reach the caller. ExportAsync checks the path and builds the exporter on the caller's
 * thread, then reads and writes on a background thread that only logs its errors. ReadEvents takes
 * the events either from the given events source or from the alarm manager's synchronous reader,
 * and converts them to EventNotification before they reach the exporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel.AlarmService.FileExport.Exporters;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.FileExport
{
    /// <summary>
    /// Exports events of the events protocol to a CSV, XLS (HTML table) or XML file, on the
    /// calling thread or on a background thread; the events are chosen by the selection settings.
    /// </summary>
    internal class EventsExportService : IEventsExportService
    {
        /// <summary>
        /// Filled on the first call of GetSupportedFormats and then returned as the same list to
        /// every caller, so a caller that changes it changes it for all.
        /// </summary>
        private static List<ExportFileFormats> m_fileFormats;

        private readonly IEventsProtocolFileExportOptions m_options;
        private readonly EventSelectionSettings m_selectionSettings;
        private readonly IAlarmManager m_manager;
        private readonly IEventsSource m_eventsSource;
        private readonly IEventNotificationFilter[] m_filters;
        private readonly bool m_openAfterGenerate;

        public EventsExportService(IEventsProtocolFileExportOptions options, EventSelectionSettings selectionSettings,
            IAlarmManager manager, IEventsSource eventsSource, IEventNotificationFilter[] filters, bool openAfterGenerate)
        {
            m_options = options;
            m_selectionSettings = selectionSettings;
            m_manager = manager;
            m_eventsSource = eventsSource;
            m_filters = filters;
            m_openAfterGenerate = openAfterGenerate;
        }

        public static List<ExportFileFormats> GetSupportedFormats()
        {
            return m_fileFormats ??
                (m_fileFormats = new List<ExportFileFormats> { ExportFileFormats.Csv, ExportFileFormats.Xls, ExportFileFormats.Xml });
        }

        public void Export(string outputFilePath)
        {
            Constraints.CheckNotNullOrEmpty(outputFilePath, "outputFilePath");
            // The exporter is built before any events are read, so an unsupported format fails
            // before the read.
            IEventsFileExporter<EventNotification> exporter = GetExporter(outputFilePath);
            exporter.Events = ReadEvents();
            exporter.ExportEvents();
        }

        public void ExportAsync(string outputFilePath)
        {
            Constraints.CheckNotNullOrEmpty(outputFilePath, "outputFilePath");
            IEventsFileExporter<EventNotification> exporter = GetExporter(outputFilePath);
            // Errors on this thread cannot reach the caller, so they are only written to the trace
            // log. It is a background thread, so it does not keep the process running, and an
            // export still in progress ends with the process.
            var thread = new Thread(() =>
            {
                try
                {
                    exporter.Events = ReadEvents();
                    exporter.ExportEvents();
                }
                catch (Exception ex)
                {
                    Log.TraceError(AlarmServiceLog.Trace, ex);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        private IEventsFileExporter<EventNotification> GetExporter(string path)
        {
            // The columns are copied into a list once and passed to whichever exporter is made.
            List<ColumnPrintSettings> columns = m_options.ColumnsSettings.ToList();
            switch (m_options.OutputFormat)
            {
                case ExportFileFormats.Csv:
                    return new CsvFileExporter<EventNotification>(path, columns, m_options.PrintHeaderOnPages, m_openAfterGenerate, m_manager);
                case ExportFileFormats.Xls:
                    // Only the XLS exporter receives the colouring option; the XML exporter gets
                    // false in that place.
                    return new XlsFileExporter<EventNotification>(path, columns, m_options.PrintHeaderOnPages, m_options.IsColoringEvents, m_openAfterGenerate, m_manager);
                case ExportFileFormats.Xml:
                    return new XmlFileExporter<EventNotification>(path, columns, m_options.PrintHeaderOnPages, false, m_openAfterGenerate, m_manager);
                default:
                    throw new ArgumentOutOfRangeException("OutputFormat", m_options.OutputFormat, Strings.FileFormatError);
            }
        }

        private List<EventNotification> ReadEvents()
        {
            IEventNotification[] events;
            // The events source is used only for VisibleInWindow. Without a source, that mode
            // reads from the manager like Last, taking LastCount events.
            if (m_selectionSettings.FetchingType == EventFetchingType.VisibleInWindow && m_eventsSource != null)
            {
                events = m_eventsSource.GetEvents();
            }
            else
            {
                // The defaults give a range from now to the earliest time with a count of 0, which
                // is what All and any unlisted type use. For example, Last with LastCount 50 reads
                // that same range with a count of 50. LastByDate with EndTime T reads from T with
                // LastCount. OnTimeInterval passes StartTime and EndTime as given.
                DateTime start = DateTime.UtcNow, end = DateTime.MinValue;
                int count = 0;
                switch (m_selectionSettings.FetchingType)
                {
                    case EventFetchingType.OnTimeInterval:
                        start = m_selectionSettings.StartTime;
                        end = m_selectionSettings.EndTime;
                        break;
                    case EventFetchingType.Last:
                    case EventFetchingType.VisibleInWindow:
                        count = m_selectionSettings.LastCount;
                        break;
                    case EventFetchingType.LastByDate:
                        start = m_selectionSettings.EndTime;
                        count = m_selectionSettings.LastCount;
                        break;
                }
                // The reader is disposed as soon as this one read returns.
                using (IEventSyncReader reader = m_manager.GetEventSyncReader())
                    events = reader.ReadEvents(start, end, count, true, m_filters);
            }
            // Each event is converted by AlarmHelperImpl.ToEventNotification, so the exporter
            // receives EventNotification objects whatever the source returned.
            return events.Select(AlarmHelperImpl.ToEventNotification).ToList();
        }
    }
}
