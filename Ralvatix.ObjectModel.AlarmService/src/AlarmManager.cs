/*
 * Keeps the project item's alarm dictionaries and named settings, saved by custom serialization
 * under fixed keys, and at run time owns the events store. Leaving design mode opens a runtime
 * over one storage, or two when reservation is on, and starts a timer that flushes it every
 * second. The readers and the registrator handed out all wrap that one runtime, and asking for
 * them throws while no store is open. Entering design mode or disposing stops the timer, flushes
 * the runtime and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.FileExport;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.Wrappers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Alarm service of one project item: the events, types, severities and groups dictionaries,
    /// the named print, export and filter settings, and, at run time, the events store that the
    /// readers and the registrator work on.
    /// </summary>
    [Serializable]
    public sealed class AlarmManager : ProjectItemBoundObject, IAlarmManager
    {
        public static readonly Guid Id = new Guid("{5C3B9F64-2B7A-4E0C-9D8E-3A51C0E7A1F2}");

        /// <summary>
        /// Passed as the buffer size to every EventHistorySourceRuntime this manager creates.
        /// </summary>
        private const int BufferSize = 100;
        /// <summary>
        /// Used as both the first delay and the period of the flush timer. System.Threading.Timer
        /// counts in milliseconds, so buffered events are written about once a second while the
        /// store is open.
        /// </summary>
        private const int FlushPeriod = 1000;

        /// <summary>
        /// These initializers give a new manager empty dictionaries and settings; the
        /// deserialization constructor then replaces each of them with the saved value.
        /// </summary>
        private EventsDictionary m_eventsDictionary = new EventsDictionary();
        private TypesDictionary m_typesDictionary = new TypesDictionary();
        private SeverityDictionary m_severityDictionary = new SeverityDictionary();
        private GroupsDictionary m_groupsDictionary = new GroupsDictionary();
        private EventsPrintSettingsDictionary m_printSettings = new EventsPrintSettingsDictionary();
        private EventsFileExportSettingsDictionary m_fileExportSettings = new EventsFileExportSettingsDictionary();
        private FilterSettingsDictionary m_filterSettings = new FilterSettingsDictionary();
        private EventsHistorySettings m_historySettings = new EventsHistorySettings();

        /// <summary>
        /// Not saved, so it is null after deserialization. Null means no store is open: it is set
        /// only in OpenEventsStore and cleared in CloseEventsStore.
        /// </summary>
        [NonSerialized]
        private EventHistorySourceRuntime m_runtime;
        /// <summary>
        /// Exists only while a runtime is open; it is created and cleared together with m_runtime.
        /// </summary>
        [NonSerialized]
        private Timer m_flushTimer;


        public AlarmManager()
        {
        }

        /// <summary>
        /// The keys must match those written in GetObjectData; a key missing from the saved data
        /// makes GetValue throw SerializationException and the object is not restored.
        /// </summary>
        private AlarmManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_eventsDictionary = (EventsDictionary)info.GetValue("EventsDictionary", typeof(EventsDictionary));
            m_typesDictionary = (TypesDictionary)info.GetValue("TypesDictionary", typeof(TypesDictionary));
            m_severityDictionary = (SeverityDictionary)info.GetValue("SeverityDictionary", typeof(SeverityDictionary));
            m_groupsDictionary = (GroupsDictionary)info.GetValue("GroupsDictionary", typeof(GroupsDictionary));
            m_printSettings = (EventsPrintSettingsDictionary)info.GetValue("EventsPrintSettings", typeof(EventsPrintSettingsDictionary));
            m_fileExportSettings = (EventsFileExportSettingsDictionary)info.GetValue("EventsFileExportSettings", typeof(EventsFileExportSettingsDictionary));
            m_filterSettings = (FilterSettingsDictionary)info.GetValue("FilterSettings", typeof(FilterSettingsDictionary));
            m_historySettings = (EventsHistorySettings)info.GetValue("EventsHistorySettings", typeof(EventsHistorySettings));
        }

        /// <summary>
        /// Renaming any key here without changing the constructor above breaks the reading of data
        /// saved before.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EventsDictionary", m_eventsDictionary);
            info.AddValue("TypesDictionary", m_typesDictionary);
            info.AddValue("SeverityDictionary", m_severityDictionary);
            info.AddValue("GroupsDictionary", m_groupsDictionary);
            info.AddValue("EventsPrintSettings", m_printSettings);
            info.AddValue("EventsFileExportSettings", m_fileExportSettings);
            info.AddValue("FilterSettings", m_filterSettings);
            info.AddValue("EventsHistorySettings", m_historySettings);
        }

        #region IAlarmManager

        public IEventsDictionary EventsDictionary
        {
            get { return m_eventsDictionary; }
            set
            {
                // The transaction records the old dictionary for undo. It may be null, and then
                // the change is applied without an undo step. Commit comes only after the new
                // value and IsDirty are set; a value that is not an EventsDictionary makes the
                // cast throw before the commit.
                using (Transaction transaction = PropertyCommand<IEventsDictionary>.CreateTransaction(UndoPolicy, Strings.EventsDictionary, this, "EventsDictionary", m_eventsDictionary))
                {
                    m_eventsDictionary = (EventsDictionary)value;
                    IsDirty = true;
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        public ITypesDictionary TypesDictionary
        {
            get { return m_typesDictionary; }
            // Unlike EventsDictionary and GroupsDictionary, this setter and the plain setters
            // below create no undo transaction.
            set { m_typesDictionary = (TypesDictionary)value; IsDirty = true; }
        }

        public ISeverityDictionary SeverityDictionary
        {
            get { return m_severityDictionary; }
            set { m_severityDictionary = (SeverityDictionary)value; IsDirty = true; }
        }

        public IGroupsDictionary GroupsDictionary
        {
            get { return m_groupsDictionary; }
            set
            {
                using (Transaction transaction = PropertyCommand<IGroupsDictionary>.CreateTransaction(UndoPolicy, Strings.GroupsDictionary, this, "GroupsDictionary", m_groupsDictionary))
                {
                    m_groupsDictionary = (GroupsDictionary)value;
                    IsDirty = true;
                    if (transaction != null)
                        transaction.Commit();
                }
            }
        }

        public IEventsPrintSettingsDictionary EventsPrintSettings
        {
            get { return m_printSettings; }
            set { m_printSettings = (EventsPrintSettingsDictionary)value; IsDirty = true; }
        }

        public IEventsFileExportSettingsDictionary EventsFileExportSettings
        {
            get { return m_fileExportSettings; }
            set { m_fileExportSettings = (EventsFileExportSettingsDictionary)value; IsDirty = true; }
        }

        public IFilterSettingsDictionary FilterSettings
        {
            get { return m_filterSettings; }
            set { m_filterSettings = (FilterSettingsDictionary)value; IsDirty = true; }
        }

        public EventsHistorySettings EventsHistorySettings
        {
            get { return m_historySettings; }
            set { m_historySettings = value; IsDirty = true; }
        }

        public List<IEventsProtocolFilterOptions> SetParametersToFilterOptions(IList<FilterParametersInfo> filterParameters, ParameterValue[] paramValues, out bool result)
        {
            // All the filters, each with its parameters (one per filter, in the filters' order, as the viewer saved them).
            List<IEventsProtocolFilterOptions> filters = m_filterSettings.GetAllFilterOptions().ConvertAll(filter => (IEventsProtocolFilterOptions)filter.Clone());
            // Null filterParameters or paramValues give false without calling the helper. The
            // cloned filters are returned in either case, so the stored filter settings are never
            // changed.
            result = filterParameters != null && paramValues != null &&
                FilterParametrizationHelper.SetParameters(filters, new List<FilterParametersInfo>(filterParameters), paramValues);
            return filters;
        }

        /// <summary>
        /// Each call makes a new wrapper around the same open runtime; when the store is closed,
        /// GetRuntime throws InvalidOperationException.
        /// </summary>
        public IEventSyncReader GetEventSyncReader()
        {
            return new SyncReaderSuppressDisposeWrapper(GetRuntime());
        }

        public IEventAsyncReader GetEventAsyncReader()
        {
            return new AsyncReaderSuppressDisposeWrapper(GetRuntime());
        }

        public IEventRegistrator GetEventRegistrator()
        {
            return new EventRegistratorSuppressDisposeWrapper(GetRuntime());
        }

        public event EventHandler<DataAccessErrorEventArgs> IOError;

        public string GetOwnerFullFileName()
        {
            // Path macros in the project item's file name are expanded first, and the result is
            // then made absolute for this manager.
            return FreeSpaceForEventSourceHelper.GetAbsolutePath(PathMacroses.ProcessPathMacroses(ProjectItem.FileName), this);
        }

        #endregion

        /// <summary>
        /// Reports a failed access to the events store to the IOError subscribers.
        /// </summary>
        public void RaiseEventsIOError(Exception exception, DataAccessAction action)
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot leave a null delegate to invoke.
            EventHandler<DataAccessErrorEventArgs> handler = IOError;
            if (handler != null)
                handler(this, new DataAccessErrorEventArgs(exception, action));
        }

        public override object GetService(Type serviceType)
        {
            // Returns this manager for any type it implements or derives from, for example
            // IAlarmManager, and null for any other type.
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        private EventHistorySourceRuntime GetRuntime()
        {
            // The field is read once because CloseEventsStore can clear it from another thread
            // between a check and the return.
            EventHistorySourceRuntime runtime = m_runtime;
            if (runtime == null)
                throw new InvalidOperationException(Resources.Strings.EventsStoreIsNotOpened);
            return runtime;
        }

        /// <summary>
        /// The events store lives while the project runs: it is opened when the design mode is
        /// left (Creating, before the scripts and conditions start on Starting) and flushed and
        /// closed when it is entered again.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);
            if (state == ProjectItemState.Creating)
                OpenEventsStore();
        }

        protected override void OnDesignModeChanged()
        {
            base.OnDesignModeChanged();
            // The base call updates the state first, so IsDesignMode is already the new mode here;
            // only a switch into design mode closes the store.
            if (IsDesignMode)
                CloseEventsStore();
        }

        public override void Dispose()
        {
            // Closing before the base dispose stops the timer and writes the buffered events while
            // the rest of the manager is still usable.
            CloseEventsStore();
            base.Dispose();
        }

        private void OpenEventsStore()
        {
            // A second open while a runtime exists does nothing, so no second runtime or timer is
            // created.
            if (m_runtime != null)
                return;
            // With reservation the runtime gets a second storage in the reserved folder; both
            // storages use the same file name.
            m_runtime = m_historySettings.UseReservationForEventsHistory
                ? new EventHistorySourceRuntime(this, OpenStorage(m_historySettings.FilePath),
                    OpenStorage(m_historySettings.ReservedEventsHistoryFolder), BufferSize)
                : new EventHistorySourceRuntime(this, OpenStorage(m_historySettings.FilePath), BufferSize);
            // The callback runs on a thread-pool thread. Flush catches its own exceptions, which
            // keeps a failed write from escaping there.
            m_flushTimer = new Timer(state => Flush(), null, FlushPeriod, FlushPeriod);
        }

        private IHistoryDataStorage<HistoryEvent> OpenStorage(string folder)
        {
            string path = FreeSpaceForEventSourceHelper.GetAbsolutePath(folder, this);
            // CreateDirectory does nothing when the folder already exists, so opening twice in the
            // same folder works.
            Directory.CreateDirectory(path);
            // The file is named after the project item, e.g. "Alarms.events" for an item named
            // "Alarms".
            var file = new EventsCompoundStorage(Path.Combine(path, ProjectItem.Name + ".events"));
            // The store's tasks open the file for each batch and close it after, and the first task
            // opens the store itself.
            return new EventsHistoryDataStorage("Events", file, m_historySettings.MaxEventsCount);
        }

        /// <summary>
        /// Writes the buffered events to the store.
        /// </summary>
        public bool Flush()
        {
            // The timer and CloseEventsStore can run at the same time, so the field is read once;
            // the result is false when no store is open or when the write throws.
            EventHistorySourceRuntime runtime = m_runtime;
            try
            {
                return runtime != null && runtime.Flush();
            }
            catch (Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                return false;
            }
        }

        private void CloseEventsStore()
        {
            // Exchange takes and clears the field in one step, so when closes overlap only one
            // caller disposes the timer. The timer is stopped before the runtime is taken, so no
            // new timer flush gets scheduled.
            Timer timer = Interlocked.Exchange(ref m_flushTimer, null);
            if (timer != null)
                timer.Dispose();
            EventHistorySourceRuntime runtime = Interlocked.Exchange(ref m_runtime, null);
            if (runtime != null)
            {
                // A last flush before disposal writes the events that are still buffered.
                runtime.Flush();
                runtime.Dispose();
            }

        }
    }
}
