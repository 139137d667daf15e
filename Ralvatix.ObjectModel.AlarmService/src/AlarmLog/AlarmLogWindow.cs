using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    /// <summary>
    /// A tab of the alarm log: the alarms of the alarm manager's project item over a period
    /// (the last day up to now, or a saved period), one row per alarm with the alarm-log columns.
    /// Its columns and period are kept in the user's configuration.
    /// </summary>
    internal class AlarmLogWindow : UserControl
    {
        private readonly DataGridView m_grid;
        private IAlarmManager m_manager;
        private AlarmLogItemFilterAction m_filter;
        private DateTime m_startDateTime = DateTime.UtcNow.AddDays(-1);
        private DateTime m_endDateTime = DateTime.UtcNow;
        private bool m_useDateTimeNow = true;

        public AlarmLogWindow()
        {
            m_grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false
            };
            foreach (AlarmLogItemColumnType columnType in Enum.GetValues(typeof(AlarmLogItemColumnType)))
            {
                m_grid.Columns.Add(columnType.ToString(), columnType.GetDisplayName());
                // The column header's filter button: what its filter lets through is read again.
                var wrapper = new DataGridViewSortFilterColumnWrapper(m_grid.Columns[columnType.ToString()]);
                wrapper.FilterChanged += delegate { RefreshAlarms(); };
            }
            Controls.Add(m_grid);
        }

        public AlarmLogWindow(IAlarmManager manager)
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
                m_filter = value == null ? null : new AlarmLogItemFilterAction(value);
                if (m_filter != null)
                {
                    foreach (DataGridViewColumn column in m_grid.Columns)
                        ((DataGridViewSortFilterColumnWrapper)column.Tag).SetFilterAction(m_filter.GetActionByPropertyName(column.Name), null);
                }
                var boundObject = value as ProjectItemBoundObject;
                Text = boundObject == null || boundObject.ProjectItem == null
                    ? Strings.AlarmLogName : boundObject.ProjectItem.Name + "." + Strings.AlarmLogName;
                RefreshAlarms();
            }
        }

        /// <summary>
        /// The alarms the window shows.
        /// </summary>
        public AlarmLogItem[] Alarms { get; private set; }

        /// <summary>
        /// Reads the alarms of the period again and shows them.
        /// </summary>
        public void RefreshAlarms()
        {
            m_grid.Rows.Clear();
            Alarms = new AlarmLogItem[0];
            if (m_manager == null || !(m_manager is IProjectItemBoundObject) || ((IProjectItemBoundObject)m_manager).ProjectItem == null)
                return;
            DateTime endTime = m_useDateTimeNow ? DateTime.UtcNow : m_endDateTime;
            Alarms = GetAlarmsHelper.ReadAlarms(AlarmLogSourceImpl.Open(m_manager, m_filter), m_manager, m_startDateTime, endTime, 0, true, false);
            foreach (AlarmLogItem alarm in Alarms)
            {
                m_grid.Rows.Add(Enum.GetValues(typeof(AlarmLogItemColumnType)).Cast<AlarmLogItemColumnType>()
                    .Select(columnType => (object)alarm.GetStringValue(columnType, m_manager)).ToArray());
            }
        }

        #region Configuration

        public static Configuration GetConfiguration()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
        }

        public static string GetDefaultSectionName()
        {
            return AlarmLogColumnsCollectionConfigurationSection.SectionName;
        }

        /// <summary>
        /// The named section of the configuration; a missing one is added when create is set,
        /// otherwise null.
        /// </summary>
        public static AlarmLogColumnsCollectionConfigurationSection GetConfigurationSection(Configuration configuration, bool create, string sectionName)
        {
            var section = configuration.Sections[sectionName] as AlarmLogColumnsCollectionConfigurationSection;
            if (section == null && create)
            {
                section = new AlarmLogColumnsCollectionConfigurationSection();
                configuration.Sections.Add(sectionName, section);
            }
            return section;
        }

        public static void SaveConfiguration(Configuration configuration, Form form)
        {
            configuration.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// Takes the columns and the period of the section; true when the tab was the active one.
        /// </summary>
        public bool LoadState(AlarmLogColumnsCollectionConfigurationSection section)
        {
            if (section == null)
                return false;
            foreach (DataGridViewColumn column in m_grid.Columns)
            {
                AlarmLogColumnConfigurationElement element = section.Columns[column.Name];
                if (element != null)
                {
                    column.Width = element.Width;
                    column.DisplayIndex = Math.Min(element.DisplayIndex, m_grid.Columns.Count - 1);
                }
            }
            m_useDateTimeNow = section.UseDateTimeNow;
            if (section.StartDateTime != DateTime.MinValue)
                m_startDateTime = section.StartDateTime;
            if (section.EndDateTime != DateTime.MinValue)
                m_endDateTime = section.EndDateTime;
            RefreshAlarms();
            return section.Active;
        }

        public void SaveState(AlarmLogColumnsCollectionConfigurationSection section, bool active)
        {
            section.Columns.Clear();
            foreach (DataGridViewColumn column in m_grid.Columns)
                section.Columns.Add(new AlarmLogColumnConfigurationElement { Name = column.Name, Width = column.Width, DisplayIndex = column.DisplayIndex });
            section.Active = active;
            section.UseDateTimeNow = m_useDateTimeNow;
            section.StartDateTime = m_startDateTime;
            section.EndDateTime = m_endDateTime;
        }

        /// <summary>
        /// Keeps the state of a tab opened in the shell (the first saved section).
        /// </summary>
        public void SaveState()
        {
            Configuration configuration = GetConfiguration();
            SaveState(GetConfigurationSection(configuration, true, GetDefaultSectionName() + 0), true);
            SaveConfiguration(configuration, null);
        }

        #endregion
    }
}
