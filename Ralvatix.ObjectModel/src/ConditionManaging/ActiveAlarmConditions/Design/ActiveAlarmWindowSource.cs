using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
	#region CountChangedEventArgs

	/// <summary>
	/// Аргументы, передаваемые вместе с событием <see cref="ActiveAlarmsWindowSource.CountChanged"/>
	/// </summary>
	public sealed class CountChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Количество
		/// </summary>
		public int Count;

		/// <summary>
		/// Создание нового экземпляра класса
		/// </summary>
		/// <param name="count">Количество</param>
		public CountChangedEventArgs(int count)
		{
			Count = count;
		}
	}

	#endregion

	/// <summary>
	/// Сервис для передачи активных сигнальных состояний дизайнеру
	/// </summary>
	public sealed class ActiveAlarmsWindowSource : IDisposable
	{
		#region Fields

		/// <summary>
		/// Интервал проверки состояний (в миллисекундах)
		/// </summary>
		private const Int32 RefreshTimeout = 5000; // 5 sec

		/// <summary>
		/// Запись об обновлении состояния сигнализации
		/// </summary>
		public EventHandler AlarmsUpdated;

		/// <summary>
		/// Объект, используемый для синхронизации
		/// </summary>
		private readonly Object m_sync;

		/// <summary>
		/// Количество сигнальных состояний
		/// </summary>
		private Int32 m_count;

        /// <summary>
        /// Таймер обновления сигнального состояния
        /// </summary>
        private TimerThread m_refreshTimer;

        /// <summary>
        /// Словарь сигнальных состояний для пользователя
        /// </summary>
        private Dictionary<IProjectItem, List<ActiveAlarm>> m_projectItemToActiveAlarms;
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            // Dispose only stops the refresh timer; the alarm map and event subscribers are left
            // as they are, and calling Dispose twice does nothing the second time.
            if (m_refreshTimer != null)
            {
                m_refreshTimer.Dispose();
                m_refreshTimer = null;
            }
        }
        #endregion

        /// <summary>
        /// Создание нового экземпляра класса
        /// </summary>
        public ActiveAlarmsWindowSource()
		{
			m_sync = new Object();
			// Count starts at zero, so the first assignment in Open raises CountChanged only when
			// at least one alarm is found.
			m_count = 0;
		}

        #region Properties (2)

        /// <summary>
        /// Количество сигнальных состояний
        /// </summary>
        public Int32 Count
        {
            get
            {
                lock(m_sync)
                {
                    return (m_count);
                }
            }
            private set
            {
                Int32 count;

                lock (m_sync)
                {
                    // Заменяем значение
                    if (m_count == value)
                    {
                        return;
                    }
                    // The new value is copied to a local under the lock so the event is raised
                    // outside the lock with the value that was actually stored.
                    count = m_count = value;
                }

                // CountChanged is raised outside m_sync so a handler that reads Count cannot
                // deadlock, and it fires only when the value really changed.
                OnActiveAlarmsCountChanged(count);
            }
        }
        #endregion
        #region Events (1)

        /// <summary>
        /// Событие об изменении числа сигнальных состояний
        /// </summary>
        public event EventHandler<CountChangedEventArgs> CountChanged;
        #endregion

        #region Methods (7)

        /// <summary>
        /// Открытие окна
        /// </summary>
        public void Open()
        {
            // Создаем массив
            m_projectItemToActiveAlarms = new Dictionary<IProjectItem, List<ActiveAlarm>>();
            // Считаем количество сигнальных состояний
            Count = UpdateActiveAlarmsMap();
            // Создаем таймер
            m_refreshTimer = new TimerThread(0/*dueTime*/, RefreshTimeout/*period*/, 
                "ActiveAlarmsWindowSource.RefreshTimer");
            // Объявляем обработчик действия таймера
            m_refreshTimer.Tick += UpdateAlarms;
            // Запускаем таймер
            m_refreshTimer.Start();
        }
                
		/// <summary>
		/// Получение списка сигнальных состояний
		/// </summary>
		/// <returns>Список сигнальных состояний</returns>
        public IList<ActiveAlarm> GetActiveAlarms()
        {
            // Формируем новую коллекцию
            List<ActiveAlarm> list = new List<ActiveAlarm>();

            // The map itself is the lock object here, not m_sync; Open must have run first or this
            // lock throws on a null map.
            lock (m_projectItemToActiveAlarms)
            {
                // Добавляем сигнальные состояния
                foreach (List<ActiveAlarm> activesAlarms in m_projectItemToActiveAlarms.Values)
                    list.AddRange(activesAlarms);
            }
 
			// Возвращаем результат
			return(list);
        }

        /// <summary>
        /// Получения списка сигнальных состояний по указанному объекту
        /// </summary>
        /// <param name="projectItem">запрашиваемый объект</param>
        /// <returns>Список сигнальных состояний</returns>
        public IList<ActiveAlarm> GetActiveAlarms(IProjectItem projectItem)
        {
            lock (m_projectItemToActiveAlarms)
            {
                // The dictionary indexer throws KeyNotFoundException for an item that has no
                // entry; the returned list is the live one from the map, not a copy.
                return m_projectItemToActiveAlarms[projectItem];
            }
        }

        /// <summary>
        /// Получения сигнального состояния по имени элемента проекта и индексу сигнального состояния
        /// </summary>
        /// <param name="projectItemName">имя элемента проекта с которого производится чтение сигнального состояния</param>
        /// <param name="index">индекс сигнального состояния</param>
        /// <returns>Активное сигнальное состояние</returns>
        public ActiveAlarm GetActiveAlarm(String projectItemName, Int32 index)
        {
            IProjectItem projectItem = ActiveAlarmHelper.GetProjectItem(projectItemName);

            if (projectItem == null)
            {
                return null;
            }

            IList<ActiveAlarm> activeAlarms = GetActiveAlarms(projectItem);

            // Only the upper bound is checked, so a negative index reaches the list indexer and
            // throws.
            if (index < activeAlarms.Count)
            {
                return (activeAlarms[index]);
            }
 
			// Возвращаем результат
			return(null);
        }

        /// <summary>
        /// Обновление сигнальных состояний
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы</param>
        private void UpdateAlarms(Object sender, EventArgs e)
        {
            // Runs on the timer thread every 5000 ms, starting immediately (due time 0), so
            // handlers of both events are called off the UI thread.
            Int32 count = UpdateActiveAlarmsMap();

            // Устанавливаем количество сигнализаций
            Count = count;
            // AlarmsUpdated is raised on every tick, even when the count did not change.
            OnActiveAlarmsUpdated();
        }

        /// <summary>
        /// Обновление коллекции сигнальных состояний
        /// </summary>
        /// <returns>Количество активных сигнальных состояний</returns>
        private int UpdateActiveAlarmsMap()
        {
            Project project = Project.Instance;

            if (project == null)
            {
                // Without a current project the map is left untouched and the count reported is
                // zero.
                return 0;
            }

            int alarmCount = 0;

            lock(m_projectItemToActiveAlarms)
            {
                // Получаем активные сигнальные состояния из всех объектов проекта
                ActiveAlarmHelper.GetActiveAlarms(m_projectItemToActiveAlarms, ref alarmCount);
            }

            return alarmCount;
        }

        /// <summary>
        /// Включение события об обновлении сигнального состояния
        /// </summary>
        private void OnActiveAlarmsUpdated()
        {
            // The delegate field is read once into a local, so a subscriber removed on another
            // thread cannot make this call a null delegate.
            EventHandler handler = AlarmsUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Включение события об изменении числа сигнальных состояний
        /// </summary>
        /// <param name="count">Новое количество сигнальных состояний</param>
        private void OnActiveAlarmsCountChanged(Int32 count)
        {
            if (CountChanged != null)
			{
                CountChanged(this, new CountChangedEventArgs(count));
            }
        }

        #endregion Methods
    }
}
