/*
 * Reads the alarm log of the project item that an alarm manager is bound to, through an
 * AlarmsUnitedSource sorted by last changing time. Open builds and initializes a source and may
 * attach a filter, while GetAlarms queries the source for one project item over a time range. Init
 * has to run before GetAlarms or a filter can be set, because the underlying source is created
 * there.
 */
namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    using System;
    
    using Ralvatix.Tools.Security;
    using Ralvatix.Tools.SortFilterSelect;
    using Ralvatix.ObjectModel.DataBase;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.ConditionManaging;
    using Ralvatix.ObjectModel.AlarmService.Resources;
    using Ralvatix.ObjectModel.AlarmServiceInterfaces;
    using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;

    internal class AlarmLogSourceImpl : IAlarmsLogSource
    {
        private IAlarmManager m_manager;
        /// <summary>
        /// Created by OpenSource; it is null until Init runs.
        /// </summary>
        private AlarmsUnitedSource m_alarmsSource;

        public AlarmLogSourceImpl(IAlarmManager manager)
        {
            m_manager = manager;
        }

        /// <summary>A source of the manager's alarm log, opened (Init) and ready to read.</summary>
        internal static AlarmLogSourceImpl Open(IAlarmManager manager)
        {
            return Open(manager, null);
        }

        /// <summary>The same, reading only the alarms that <paramref name="filter"/> lets through.</summary>
        internal static AlarmLogSourceImpl Open(IAlarmManager manager, FilterAction filter)
        {
            var source = new AlarmLogSourceImpl(manager);
            // Init must come first, because it creates m_alarmsSource, which the filter is then
            // set on.
            source.Init();
            if (filter != null)
                source.m_alarmsSource.SetFilteringAction(filter);
            return source;
        }

        #region IAlarmsLogSource members

        public AlarmLogItem[] GetAlarms()
        {
            // Only the overload that takes a project item and a time range is supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Results come from the opened source, already filtered and sorted as configured in
        /// OpenSource and Open.
        /// </summary>
        public AlarmLogItem[] GetAlarms(ProjectManaging.IProjectItem projectItem, DateTime startTime, DateTime endTime)
        {
            // Запрашиваем аварии из БД
            return m_alarmsSource.GetAlarms(projectItem, startTime, endTime).ToArray();
        }

        public void GetVisibleItemsInfo(out DateTime firstVisibleItemTimeStamp, out int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Просто обёртка для OpenSource из-за того, что непонятно, когда вообще вызывается этот метод.
        /// </summary>
        public void Init()
        {
            // Each call replaces the source with a new one, so a filter set on the earlier source
            // is not carried over.
            OpenSource();
        }

        private void OpenSource()
        {
            // Открываем источник аварий журнала.
            m_alarmsSource = new AlarmsUnitedSource();

            var sortingAction = new AlarmLogItemSortingAction(m_manager);
            // Sorting is chosen by the enum member name, so the log comes ordered by last changing
            // time.
            var item = AlarmLogItemColumnType.LastChangingTime.ToString();
            ActionBase action = sortingAction.GetActionByPropertyName(item);
            m_alarmsSource.SetSortAction(action);

            // The manager must also implement IProjectItemBoundObject, or this cast throws
            // InvalidCastException.
            var projectItemId = ((IProjectItemBoundObject)m_manager).ProjectItem.Id;
            var openResult = m_alarmsSource.Open(projectItemId);
            // A source that fails to open raises InvalidOperationException with a localized
            // message, so the caller never receives an unopened source.
            if (!openResult)
            {
                throw new InvalidOperationException(Strings.FailedToOpenAlarmSource);
            }
        }

        #endregion
    }
}
