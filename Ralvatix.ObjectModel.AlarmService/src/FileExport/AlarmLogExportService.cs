/*
 * Exports alarm log entries to a CSV, XLS or XML file, either on the calling thread or on a new
 * thread. Both entry points validate the path and build a format-specific exporter from the
 * options given at construction. Export then calls the exporter's synchronous ExportEvents without
 * assigning any events. ExportAsync instead hands the exporter to a worker thread, which reads
 * alarms from the log source according to the selection settings, assigns them to the exporter and
 * starts its asynchronous export. Failures in the entry points are raised as a project event and
 * logged, while failures on the worker thread are only written to the alarm service trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.FileExport.Exporters;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using System.Net.Sockets;

namespace Ralvatix.ObjectModel.AlarmService.FileExport
{
    /// <summary>
    /// The constructor sets the configuration fields, all of which are readonly, and each export
    /// call builds a fresh exporter from them. The only shared state is the static list of
    /// supported formats.
    /// </summary>
    internal class AlarmLogExportService : IEventsExportService
    {
        #region Члены，реализованные интерфейсом IEventsExportService
        /// <summary>
        /// Выполняет экспорт событий в файл
        /// </summary>
        /// <param name="outputFilePath">Путь в файлу, с которым будет проводиться работа</param>
        public void Export(string outputFilePath)
        {
            try
            {
                // The path is checked for null or empty first and then for validity. Any failure
                // from here to the export lands in the catch below and is not rethrown to the
                // caller.
                Constraints.CheckNotNullOrEmpty(outputFilePath, "outputFilePath");
                Constraints.CheckFilePath(outputFilePath, "outputFilePath");
                var serializer = GetSerializer(outputFilePath);
                // Unlike the worker-thread path, this call is made without Events being assigned
                // by this class.
                serializer.ExportEvents();

            }
            catch (Exception ex)
            {
                // The failure is reported as a project event on the manager's project item, with
                // the exception message inserted into the export error text, and is then logged to
                // the system log.
                AlarmServiceHelper.SendSimpleEvent((m_manager as AlarmManager).ProjectItem, (m_manager as AlarmManager).ProjectItem.Name, 2, 500, 4, String.Format(Strings.EventsExportError, ex.Message));
                Log.TraceError(Log.System, ex);
            }
        }


        /// <summary>
        /// Выполняет асинхронно экспорт событий в файл
        /// </summary>
        /// <param name="outputFilePath">Путь в файлу, с которым будет проводиться работа</param>        
        public void ExportAsync(string outputFilePath)
        {
            try
            {
                Constraints.CheckNotNullOrEmpty(outputFilePath, "outputFilePath");
                Constraints.CheckFilePath(outputFilePath, "outputFilePath");

                // Only validation and exporter creation run on the caller's thread. Reading alarms
                // and exporting happen on the new thread, so errors from those steps never reach
                // this catch.
                var serializer = GetSerializer(outputFilePath);
                var thread = new Thread(new ParameterizedThreadStart(GetEventsAndExportFile));
                // The exporter is the thread's start argument. The thread is not joined, so this
                // method returns as soon as the thread starts.
                thread.Start(serializer);
            }
            catch (Exception ex)
            {
                AlarmServiceHelper.SendSimpleEvent((m_manager as AlarmManager).ProjectItem, (m_manager as AlarmManager).ProjectItem.Name, 2, 500, 4, String.Format(Strings.EventsExportError, ex.Message));
                Log.TraceError(Log.System, ex, null, false);
            }
        }
        #endregion

        #region Методы
        /// <summary>
        /// Метод возвращает поддерживаемые форматы выходного файла
        /// </summary>
        /// <returns>Список поддерживаемых форматов</returns>
        public static List<ExportFileFormats> GetSupportedFormats()
        {
            // The list is built on the first call and cached in a static field, so every later
            // caller gets the same list instance.
            return m_fileFormats ??
                (m_fileFormats = new List<ExportFileFormats>
                {
                    ExportFileFormats.Csv,
                    ExportFileFormats.Xls,
                    ExportFileFormats.Xml
                });
        }
        #endregion

        #region Приватные методы         

        /// <summary>
        /// Получить экземпляр сериализатора в соответствии выбранному формату
        /// </summary>
        /// <param name="path">Полный пусть для сохранения выходного файла</param>
        /// <returns>Сериализатор журнала событий</returns>
        private IEventsFileExporter<AlarmLogItem> GetSerializer(string path)
        {
            IEventsFileExporter<AlarmLogItem> serializer = null;


            // For an OutputFormat outside these three cases, nothing matches and null is returned.
            switch (m_options.OutputFormat)
            {
                case ExportFileFormats.Csv:
                    // ColumnsSettings is copied into a new list for each exporter.
                    // PrintHeaderOnPages and m_openAfterGenerate are passed through unchanged.
                    serializer = new CsvFileExporter<AlarmLogItem>(path, m_options.ColumnsSettings.ToList(), m_options.PrintHeaderOnPages, m_openAfterGenerate, m_manager);
                    break;

                case ExportFileFormats.Xls:
                    serializer = new XlsFileExporter<AlarmLogItem>(path, m_options.ColumnsSettings.ToList(), m_options.PrintHeaderOnPages, m_options.IsColoringEvents, m_openAfterGenerate, m_manager);
                    break;

                case ExportFileFormats.Xml:
                    // The XML exporter gets a fixed false in the argument slot where the XLS
                    // exporter receives IsColoringEvents.
                    serializer = new XmlFileExporter<AlarmLogItem>(path, m_options.ColumnsSettings.ToList(), m_options.PrintHeaderOnPages, false, m_openAfterGenerate, m_manager);
                    break;
            }

            return serializer;
        }
        
        private void GetEventsAndExportFile(object data)
        {
            // The thread argument is cast with as, so anything other than an exporter becomes null
            // and fails the check. Because this check sits outside the try, that failure is not
            // handled by the catches below.
            var exporter = data as IEventsFileExporter<AlarmLogItem>;
            Constraints.CheckNotNull(exporter, "exporter");

            try
            {
                AlarmLogItem[] items = null;
                // Each fetching type maps to a time window and a count. All reads from MinValue to
                // the current UTC time with count 0. OnTimeInterval uses the configured StartTime
                // and EndTime with count 0. Last ends at the current local time and LastByDate at
                // the configured EndTime, both with LastCount. VisibleInWindow spans MinValue to
                // MaxValue with LastCount.
                switch (m_eventSelectionSettings.FetchingType)
                {
                    case EventFetchingType.All:

                        items = ReadAlarms(DateTime.MinValue, DateTime.UtcNow, 0, true, true);
                        break;
                    case EventFetchingType.OnTimeInterval:

                        items = ReadAlarms(m_eventSelectionSettings.StartTime, m_eventSelectionSettings.EndTime, 0, true, true);
                        break;
                    case EventFetchingType.Last:

                        items = ReadAlarms(DateTime.MinValue, DateTime.Now, m_eventSelectionSettings.LastCount, true, true);
                        break;
                    case EventFetchingType.LastByDate:

                        items = ReadAlarms(DateTime.MinValue, m_eventSelectionSettings.EndTime, m_eventSelectionSettings.LastCount, true, true);
                        break;
                    case EventFetchingType.VisibleInWindow:

                        items = ReadAlarms(DateTime.MinValue, DateTime.MaxValue, m_eventSelectionSettings.LastCount, true, true);
                        break;
                    default:
                        // An unrecognised fetching type throws here, and the general catch below
                        // logs it.
                        throw new ArgumentOutOfRangeException();
                }

                // When nothing is read, the exporter is never asked to export, and nothing is
                // reported.
                if (items != null && items.Length > 0 && exporter != null)
                {
                    exporter.Events = items;
                    // The asynchronous export is started without its result being used here.
                    exporter.ExportEventsAsync();
                }
            }
            catch (SocketException sex)
            {
                // The socket error becomes the inner exception of a connection-error exception, so
                // the trace shows the connection message first.
                Log.TraceError(AlarmServiceLog.Trace, new Exception(Strings.ConnectionError, sex));
            }
            catch(Exception ex)
            {
                Log.TraceError(AlarmServiceLog.Trace, ex);
            }
        }

        private AlarmLogItem[] ReadAlarms(DateTime startTime, DateTime endTime, int count, bool includeBounds, bool cutOffBounds)
        {
            Constraints.CheckNotNull(startTime, "startTime");
            Constraints.CheckNotNull(endTime, "endTime");
            Constraints.CheckNotNull(m_manager, "manager");
            // Reading is delegated to the shared helper, together with the log source and manager
            // captured at construction.
            return GetAlarmsHelper.ReadAlarms(m_AlarmsLogSource, m_manager, startTime, endTime, count, includeBounds, cutOffBounds);
        }
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="options">Опции для печати и экспорта(в файл)</param>
        /// <param name="eventSelectionSettings">Настройки фильтрации(разграничение событий) перед печатью или экспортом(в файл)</param>
        /// <param name="alarmManager">Менеджер, ассоциированный с текущим окном</param>
        /// <param name="alarmsLogSource">Источник данных</param>
        /// <param name="filters">Фильтры для печати и экспорта(в файл)</param>
        public AlarmLogExportService(IEventsProtocolFileExportOptions options, EventSelectionSettings eventSelectionSettings, IAlarmManager alarmManager, IAlarmsLogSource alarmsLogSource, IEventsProtocolFilterOptions[] filters, bool openAfterGenerate)
        {
            // The options, selection settings and open-after-generate flag are stored as given.
            // They are read again on every export call, so each call reflects the state of these
            // objects at that moment.
            m_options = options;
            m_manager = alarmManager;
            m_openAfterGenerate = openAfterGenerate;
            m_eventSelectionSettings = eventSelectionSettings;
            m_AlarmsLogSource = alarmsLogSource;
            m_filters = filters;
        }
        #endregion

        #region Поля
        /// <summary>
        /// Опции для печати и экспорта(в файл)
        /// </summary>        
        private readonly IEventsProtocolFileExportOptions m_options;
        /// <summary>
        /// Менеджер, ассоциированный с текущим окном
        /// </summary>
        private readonly IAlarmManager m_manager;
        /// <summary>
        /// Источник данных
        /// </summary>
        private readonly IAlarmsLogSource m_AlarmsLogSource;
        /// <summary>
        /// Фильтры для печати и экспорта(в файл)
        /// </summary>        
        private readonly IEventsProtocolFilterOptions[] m_filters;
        /// <summary>
        /// Настройки фильтрации(разграничение событий) перед печатью или экспортом(в файл)
        /// </summary>        
        private readonly EventSelectionSettings m_eventSelectionSettings;
        /// <summary>
        /// Свойство, определяющее, необходимо ли открывать выходной файл после экспорта или нет.
        /// </summary>        
        private readonly bool m_openAfterGenerate;
        #endregion

        #region Private fields
        /// <summary>
        /// Поддерживаемые форматы вывода для файлового экспорта
        /// </summary>
        private static List<ExportFileFormats> m_fileFormats;

        /// <summary>
        /// Видимое значение индекса
        /// </summary>
        private int m_firstVisibleIndex;

        /// <summary>
        /// Количество видимых записей
        /// </summary>
        private int m_visibleCount;
        #endregion
    }
}
