/*
 * Shows up to 1000 events of an alarm manager in a details ListView and rereads them each second
 * while a manager is set. Setting AlarmManager starts or stops the timer, and ConfigureFilters
 * stores the filter setup; both reread at once. RefreshEvents reads through a sync reader, passes
 * in the enabled filters merged into one complex condition, and rebuilds the rows. The last read
 * is kept in m_events for GetEvents and GetVisibleItemsInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    /// <summary>
    /// The events protocol view of an alarm manager: the latest events that pass the chosen
    /// filters, newest first, refreshed every second while it is shown. (The first commit's
    /// GraphicalElement/EventsWindow.cs is an older version of this view, written against a
    /// numbered events API that IAlarmManager does not have; it stays out of the build.)
    /// </summary>
    internal class EventsWindow : UserControl, IEventsSource
    {
        /// <summary>
        /// Largest number of events asked for on each read.
        /// </summary>
        private const int EventsCount = 1000;

        /// <summary>
        /// This order sets the column headers and also the order of the cell values built in
        /// RefreshEvents.
        /// </summary>
        private static readonly ColumnType[] Columns =
        {
            ColumnType.Time, ColumnType.Message, ColumnType.Severity, ColumnType.EventType, ColumnType.SourceID
        };

        private readonly ListView m_eventsList;
        private readonly Timer m_timer;
        private IAlarmManager m_manager;
        /// <summary>
        /// Starts empty, so GetEvents and GetVisibleItemsInfo work before the first read.
        /// </summary>
        private IEventNotification[] m_events = new IEventNotification[0];

        public EventsWindow()
        {
            m_eventsList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            foreach (ColumnType column in Columns)
                m_eventsList.Columns.Add(column.GetDisplayName(), 150);
            Controls.Add(m_eventsList);
            Filters = new List<FilterInfo>();
            Unification = true;
            // A Windows Forms timer ticks on the UI thread, so RefreshEvents can change the list
            // directly. It is not started here; the AlarmManager setter enables it.
            m_timer = new Timer { Interval = 1000 };
            m_timer.Tick += (sender, e) => RefreshEvents();
        }

        public EventsWindow(IAlarmManager manager)
            : this()
        {
            AlarmManager = manager;
        }

        public IAlarmManager AlarmManager
        {
            get { return m_manager; }
            set
            {
                m_manager = value;
                // A null manager stops the timer and the refresh that follows clears the list; any
                // other manager starts it.
                m_timer.Enabled = value != null;
                RefreshEvents();
            }
        }

        /// <summary>
        /// The alarm manager's filters by name, with the ones that apply enabled.
        /// </summary>
        public List<FilterInfo> Filters { get; set; }

        public bool Unification { get; set; }

        public List<FilterParametersInfo> Parameters { get; set; }

        public IDataSourcesAndParametersRuntimeProvider Provider { get; set; }

        /// <summary>
        /// Takes the filters, their joining and parameters for the next reads.
        /// </summary>
        public void ConfigureFilters(List<FilterInfo> filterInfos, bool unification, List<FilterParametersInfo> parameters,
            IDataSourcesAndParametersRuntimeProvider provider)
        {
            // A null list becomes empty. GetActiveFilters then finds no enabled filter and returns
            // null.
            Filters = filterInfos ?? new List<FilterInfo>();
            Unification = unification;
            Parameters = parameters;
            Provider = provider;
            RefreshEvents();
        }

        /// <summary>
        /// Reads the latest events again and shows them.
        /// </summary>
        public void RefreshEvents()
        {
            // Read once into a local so the whole refresh uses the same manager.
            IAlarmManager manager = m_manager;
            if (manager == null)
            {
                m_events = new IEventNotification[0];
            }
            else
            {
                // Reads from the current UTC time back to DateTime.MinValue, at most EventsCount
                // events. The reader is disposed after this single read.
                using (IEventSyncReader reader = manager.GetEventSyncReader())
                    m_events = reader.ReadEvents(DateTime.UtcNow, DateTime.MinValue, EventsCount, true, GetActiveFilters(manager));
            }
            // Redrawing is held until EndUpdate, so clearing and refilling the list redraws only
            // once.
            m_eventsList.BeginUpdate();
            m_eventsList.Items.Clear();
            foreach (IEventNotification notification in m_events)
            {
                // The manager is never null here: with no manager m_events is empty and the loop
                // does not run. A null cell text becomes an empty string.
                string[] values = Columns.Select(column => EventColumnTypeHelper.GetStringValue(notification,
                    manager.TypesDictionary, manager.SeverityDictionary, manager.GroupsDictionary, column) ?? string.Empty).ToArray();
                m_eventsList.Items.Add(new ListViewItem(values));
            }
            m_eventsList.EndUpdate();
        }

        /// <summary>
        /// Stops the refresh when the view is closed.
        /// </summary>
        public void SaveState()
        {
            m_timer.Stop();
        }

        public IEventNotification[] GetEvents()
        {
            // The array from the last read is returned as it is. Each refresh assigns a new array
            // and does not change the old one.
            return m_events;
        }

        public void GetVisibleItemsInfo(out DateTime lastTime, out int lastCount)
        {
            lastCount = m_events.Length;
            // The first element is the newest event. With no events the time is the current UTC
            // time and the count is 0.
            lastTime = m_events.Length > 0 ? m_events[0].TimeStamp : DateTime.UtcNow;
        }

        private IEventNotificationFilter[] GetActiveFilters(IAlarmManager manager)
        {
            // With no filter settings or no filter list, no filter array is built.
            if (manager.FilterSettings == null || Filters == null)
                return null;
            // Filters are matched by name. With A enabled and B disabled, and options A, B and C,
            // only the conditions of A are kept.
            List<string> enabled = Filters.Where(filter => filter.Enabled).Select(filter => filter.Name).ToList();
            List<IEventsProtocolFilterOptions> options = manager.FilterSettings.GetAllFilterOptions()
                .Where(option => enabled.Contains(option.Name)).ToList();
            if (options.Count == 0)
                return null;
            // The conditions of all matched filters go into one complex condition, joined by
            // Unification. For example, 2 conditions from A and 3 from B make one condition over
            // 5.
            IFilterCondition[] conditions = options.SelectMany(option => option.Conditions.ToArray()).ToArray();
            return new IEventNotificationFilter[] { new ComplexFilterCondition(conditions, Unification) };
        }

        protected override void Dispose(bool disposing)
        {
            // The timer belongs to this control and is disposed with it.
            if (disposing)
                m_timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
