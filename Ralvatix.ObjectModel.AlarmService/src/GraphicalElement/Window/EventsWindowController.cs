using System;
using System.Threading;
using System.Collections.Generic;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
	/// <summary>
	/// Класс контроллера окна события.
	/// </summary>
	internal class EventsWindowController : IDisposable
	{
		#region Handlers, delegates

		public delegate void UpdateDataEventsHandler(UpdateDataEventArgs e);
		public event UpdateDataEventsHandler EventsCountChanged;

		public delegate void FilterBlockCompleteEventHandler(FilterBlockCompleteEventArgs e);
		public event FilterBlockCompleteEventHandler FilterBlockComplete;

		#endregion

		#region Fields
		/// <summary>
		/// Прослойка для объекта этого класса.
		/// </summary>
		private readonly IAlarmManager m_manager;
		/// <summary>
		/// Количество событий в контроллере (с учетом фильтра).
		/// </summary>
		private int m_eventsCount;
		/// <summary>
		/// Последние события, отфильтрованы и отсортированы по времени.
		/// </summary>
		private List<UserEvent> m_lastEventsBuffer = new List<UserEvent>();
		/// <summary>
		/// Номер последнего события в прослойке.
		/// </summary>
		private int m_lastEventNumber;
		/// <summary>
		/// События в буфере для просмотра (отфильтрованные).
		/// </summary>
		private List<UserEvent> m_currentEventsBuffer;
		/// <summary>
		/// Номера событий после фильтрации.
		/// </summary>
		private List<int> m_filteredEventsNumbers;
		/// <summary>
		/// Словарь фильтров.
		/// </summary>
		private readonly Dictionary<string, Filter> m_filters = new Dictionary<string, Filter>();
		/// <summary>
		/// Ожидаемый таймаут обновления событий при просмотре.
		/// </summary>
		private const int REFRESH_TIMEOUT = 500;
		/// <summary>
		/// Таймер, отвечающий за обновление событий.
		/// </summary>
		private TimerThread m_timer;
		/// <summary>
		/// Остановка потока, фильтрующего события.
		/// </summary>
		private bool m_needThreadCancel;

		private readonly object m_sync = new object();
		private readonly object m_syncThreadCancel = new object();
		/// <summary>
		/// Поток, фильтрующий в фоновом режиме все события по приходу новых.
		/// </summary>
		private Thread m_filterThread;
		/// <summary>
		/// Последний сохраненный номер записи с учетом фильтров.
		/// </summary>
		private int m_lastSavedNumber;
		/// <summary>
		/// Число событий в буфере.
		/// </summary>
		private const int BUFFER_SIZE = 100;

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (m_timer != null)
			{
				m_timer.Dispose();
			}
			StopFiltering();
		}
		#endregion

		#region Private classes

		private class Filter
		{
			public readonly EventFilter EventFilter;
			public bool IsActive;

			public Filter(EventFilter filter, bool isActive)
			{
				EventFilter = filter;
				IsActive = isActive;
			}
		}
		#endregion
		#region Constructor

		public EventsWindowController(IAlarmManager manager)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager", Strings.ArgumentNull);
			}

			m_manager = manager;
			Initialize();
		}

		#endregion

		#region Public

		public int EventsCount
		{
			get
			{
				lock (m_sync)
				{
					return m_eventsCount;
				}
			}
		}

		public bool IsFiltersActive
		{
			get
			{
				lock (m_filters)
				{
					foreach (string key in m_filters.Keys)
					{
						if (m_filters[key].IsActive)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		private bool NeedThreadCancel
		{
			get
			{
				lock (m_syncThreadCancel)
				{
					return m_needThreadCancel;
				}
			}

			set
			{
				lock (m_syncThreadCancel)
				{
					m_needThreadCancel = value;
				}
			}
		}

		/// <summary>
		/// Приостановка просмотра событий.
		/// </summary>
		public void Freeze()
		{
			// Initialize runs again in UnFreeze and creates a new timer, so the disposed one is
			// not reused.
			m_timer.Dispose();
			StopFiltering();
		}

		/// <summary>
		/// Продолжение просмотра событий.
		/// </summary>
		public void UnFreeze()
		{
			Initialize();
			if (IsFiltersActive)
			{
				FilterAllEvents();
			}
		}

		/// <summary>
		/// Зарегистрировать фильтр.
		/// </summary>
		/// <param name="filterName">Имя фильтра.</param>
		/// <param name="filter">Фильтр.</param>
		public void RegisterFilter(string filterName, EventFilter filter)
		{
			lock (m_filters)
			{
				m_filters.Add(filterName, new Filter(filter, false));
			}
		}

		/// <summary>
		/// Включить фильтр.
		/// </summary>
		/// <param name="filterName">Имя фильтра.</param>
		public void SetFilter(string filterName)
		{
			lock (m_filters)
			{
				m_filters[filterName].IsActive = true;
			}

			FilterAllEvents();

		}

		/// <summary>
		/// Выключить фильтр.
		/// </summary>
		/// <param name="filterName">Имя фильтра.</param>
		public void ResetFilter(string filterName)
		{
			lock (m_filters)
			{
				m_filters[filterName].IsActive = false;
			}
			if (IsFiltersActive)
			{
				FilterAllEvents();
			}
			else
			{
				ResetAllFilters();
			}
		}

		/// <summary>
		/// Получить фильтр по имени.
		/// </summary>
		/// <param name="filterName">Имя фильтра.</param>
		/// <returns></returns>
		public EventFilter GetFilter(string filterName)
		{
			EventFilter filter;
			lock (m_filters)
			{
				filter = m_filters[filterName].EventFilter;
			}

			return filter;
		}

		/// <summary>
		/// Получить все активные фильтры.
		/// </summary>
		/// <returns></returns>
		public EventFilter[] GetAllFilters()
		{
			//список всех фильтров
			Filter[] filters = new Filter[m_filters.Values.Count];
			lock (m_filters)
			{
				m_filters.Values.CopyTo(filters, 0);
			}
			//выбор только тех, которые активны
			List<EventFilter> eventFilters = new List<EventFilter>(filters.Length);
			foreach (Filter filter in filters)
			{
				if (filter.IsActive)
				{
					eventFilters.Add(filter.EventFilter);
				}
			}

			//создание массива из выбранных и возвращение его.
			return eventFilters.ToArray();
		}

		/// <summary>
		/// Узнать, активен ли фильтр.
		/// </summary>
		/// <param name="filterName">Имя фильтра.</param>
		/// <returns></returns>
		public bool IsFilterActive(string filterName)
		{
			bool isFilterActive;
			lock (m_filters)
			{
				isFilterActive = m_filters[filterName].IsActive;
			}

			return isFilterActive;

		}
		/// <summary>
		/// Получить событие по номеру в списке.
		/// </summary>
		/// <param name="eventNumberInList">Номер в списке.</param>
		/// <returns></returns>
		public UserEvent GetEvent(int eventNumberInList)
		{
			int eventNumberInBuffer;
			if (IsFiltersActive)
			{
				lock (m_lastEventsBuffer)
				{
					if (m_lastEventsBuffer.Count > 0 && eventNumberInList < m_lastEventsBuffer.Count)
					{
						// Index 0 in the list is the newest event. Unsaved events in
						// m_lastEventsBuffer come first, taken from the end of that list.
						return m_lastEventsBuffer[m_lastEventsBuffer.Count - 1 - eventNumberInList];
					}
				}

				int filteredEventsIndex;

				lock (m_sync)
				{
					lock (m_lastEventsBuffer)
					{
						// Converts a list position into an index in m_filteredEventsNumbers,
						// counted from its end after skipping the unsaved events. Example: 10
						// unsaved events, 500 numbers, list position 15 gives index 484.
						filteredEventsIndex = m_filteredEventsNumbers.Count - 1 - (eventNumberInList - m_lastEventsBuffer.Count);
					}
					if (m_currentEventsBuffer.Count < 1)
					{
						ReadFilteredEventsInBuffer(filteredEventsIndex);
					}
					else if (filteredEventsIndex > m_filteredEventsNumbers.IndexOf(m_currentEventsBuffer[m_currentEventsBuffer.Count - 1].SystemNumber) || filteredEventsIndex < m_filteredEventsNumbers.IndexOf(m_currentEventsBuffer[0].SystemNumber))
					{
						ReadFilteredEventsInBuffer(filteredEventsIndex);
					}
					if (m_currentEventsBuffer.Count < 1)
					{
						return null;
					}

					eventNumberInBuffer = filteredEventsIndex - m_filteredEventsNumbers.IndexOf(m_currentEventsBuffer[0].SystemNumber);
				}
			}
			else
			{
				int eventSystemNumber;
				lock (m_sync)
				{
					// Without filters, system numbers are contiguous, so list position 0 maps to
					// m_lastEventNumber and each step down the list lowers the number by one.
					eventSystemNumber = m_lastEventNumber - eventNumberInList;
				}

				lock (m_lastEventsBuffer)
				{
					// Events at or after the start of the rolling buffer are served from it; a
					// number past its end yields null rather than a page read.
					if (m_lastEventsBuffer.Count > 0 && eventSystemNumber >= m_lastEventsBuffer[0].SystemNumber)
					{
						int numberInBuffer = eventSystemNumber - m_lastEventsBuffer[0].SystemNumber;
						return numberInBuffer >= m_lastEventsBuffer.Count ?
							null : m_lastEventsBuffer[numberInBuffer];
					}
				}

				if (m_currentEventsBuffer.Count < 1)
				{
					ReadEventsInBuffer(eventSystemNumber);
				}
				else if (eventSystemNumber > m_currentEventsBuffer[m_currentEventsBuffer.Count - 1].SystemNumber ||
					eventSystemNumber < m_currentEventsBuffer[0].SystemNumber)
				{
					ReadEventsInBuffer(eventSystemNumber);
				}
				if (m_currentEventsBuffer.Count < 1)
				{
					return null;
				}

				eventNumberInBuffer = eventSystemNumber - m_currentEventsBuffer[0].SystemNumber;
			}

			if (eventNumberInBuffer < 0 || m_currentEventsBuffer.Count <= eventNumberInBuffer)
			{
				return null;
			}

			return m_currentEventsBuffer[eventNumberInBuffer];
		}

		#endregion

		#region Protected

		protected void OnEventsCountChanged(int eventsCount, int totalEventsCount)
		{
			if (EventsCountChanged != null)
			{
				EventsCountChanged(new UpdateDataEventArgs(eventsCount, totalEventsCount));
			}
		}

		protected void OnFilterBlockComplete(int totalEventsCount, int filterEventsCount, int alreadyFilterEventsCount, bool isCompleted)
		{
			if (FilterBlockComplete != null)
			{
				FilterBlockComplete(new FilterBlockCompleteEventArgs(totalEventsCount, filterEventsCount, alreadyFilterEventsCount, isCompleted));
			}
		}
		#endregion

		#region Private

		/// <summary>
		/// Инициализация контроллера.
		/// </summary>
		private void Initialize()
		{
			m_currentEventsBuffer = new List<UserEvent>();
			lock (m_lastEventsBuffer)
			{
				// Replacing the list while its old instance is locked means other threads may lock
				// different objects. Readers therefore lock whichever instance the field holds at
				// that moment.
				m_lastEventsBuffer = new List<UserEvent>();
			}
			lock (m_sync)
			{
				m_filteredEventsNumbers = new List<int>();
			}

			//установка таймера и запуск
			m_timer = new TimerThread(0, REFRESH_TIMEOUT, "Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window.EventsWindowController");
			// UpdateEvents runs on the timer's thread every REFRESH_TIMEOUT milliseconds. The
			// first tick comes at once.
			m_timer.Tick += UpdateEvents;

			m_timer.Start();
		}

		/// <summary>
		/// Обновление событий в буфере.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpdateEvents(object sender, EventArgs e)
		{
			// Проверка состояния сервиса событий и обновления данных
			int eventsCount = 0;
			int lastSystemNumber = 0;
			int currentEventsCount;
			int lastSavedSystemNumber = 0;
			try
			{
				eventsCount = m_manager.EventsCount;
				lastSystemNumber = m_manager.LastSystemNumber;
				lastSavedSystemNumber = m_manager.LastSavedSystemNumber;
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);
			}

			//нет событий в системе
			if (eventsCount < 1)
			{
				return;
			}

			//для фильтра
			List<UserEvent> events = new List<UserEvent>();

			if (IsFiltersActive)
			{
				int lastSeenEventNumber;
				bool needStop = false;
				bool needRefilter = false;

				lock (m_sync)
				{
					if (m_filteredEventsNumbers.Count > 0)
					{
						// A negative saved number from the service makes the collected numbers
						// unusable, so they are discarded and reading restarts from the oldest
						// event the service reports.
						if (lastSavedSystemNumber < 0)
						{
							//сброс фильтра и пересборка всего
							needStop = true;

							//подгружать numberLastAdded до начала.
							lastSeenEventNumber = lastSystemNumber - eventsCount;
						}
						else
						{
							lastSeenEventNumber = m_filteredEventsNumbers[m_filteredEventsNumbers.Count - 1];
						}
					}
					else
					{
						if (lastSavedSystemNumber > 0)
						{
							// FilterAllEvents is called after m_sync is released, because
							// StopFiltering joins a thread that also locks m_sync.
							if (m_lastSavedNumber < 0)
							{
								needRefilter = true;
							}
							lastSeenEventNumber = lastSavedSystemNumber;
						}
						else
						{
							lastSeenEventNumber = lastSystemNumber - eventsCount;
						}
					}
				}
				if (needStop)
				{
					StopFiltering();
					lock (m_sync)
					{
						m_filteredEventsNumbers = new List<int>();
					}
				}
				if (needRefilter)
				{
					FilterAllEvents();
				}
				m_lastSavedNumber = lastSavedSystemNumber;

				// получаем новые события
				try
				{
					events = new List<UserEvent>(m_manager.GetEvents(lastSeenEventNumber + 1,
						lastSystemNumber - lastSeenEventNumber, this.GetActiveFilters()));
				}
				catch (Exception exc)
				{
					//сервис неактивен
					WriteExceptionInLog(exc);
				}
				// проверка, не было ли новых событий
				if (events.Count < 1)
				{
					return;
				}

				//сдвиг, если не все события не сохранены
				int firstSavedNumber = 0;
				try
				{
					firstSavedNumber = m_manager.FirstSystemNumber;
				}
				catch (Exception exc)
				{
					//сервис неактивен
					WriteExceptionInLog(exc);
				}

				lock (m_sync)
				{
					for (int i = 0; i < events.Count; i++)
					{
						// Only events up to the last saved number go into m_filteredEventsNumbers;
						// the rest stay in the list and become m_lastEventsBuffer, so both lists
						// stay ascending and never overlap.
						if (lastSavedSystemNumber < events[i].SystemNumber)
						{
							break;
						}
						// добавление в список новых событий
						m_filteredEventsNumbers.Add(events[i].SystemNumber);
						// удаление фильтрованных событий из нового списка
						events.RemoveAt(i--);
					}

					//сдвиг
					while (m_filteredEventsNumbers.Count > 0 && firstSavedNumber > m_filteredEventsNumbers[0])
					{
						m_filteredEventsNumbers.RemoveAt(0);
					}

					m_lastEventsBuffer = events;
					m_eventsCount = m_filteredEventsNumbers.Count + m_lastEventsBuffer.Count;
					currentEventsCount = m_eventsCount;
				}
			}
			else
			{
				//определение последнего сохраненного номера
				int eventNumber;
				lock (m_lastEventsBuffer)
				{
					if (m_lastEventsBuffer.Count > 0)
					{
						eventNumber = m_lastEventsBuffer[m_lastEventsBuffer.Count - 1].SystemNumber;
						// нет новых событий
						if (lastSystemNumber == eventNumber)
						{
							return;
						}
					}
					else
					{
						// On the first tick with no filter, only the newest BUFFER_SIZE events are
						// requested, and never from below number 0.
						eventNumber = Math.Max(lastSystemNumber - BUFFER_SIZE, 0);
					}
				}

				// не все события сохранены
				if (lastSystemNumber - eventNumber < 0)
				{
					eventNumber = lastSavedSystemNumber;
				}

				try
				{
					events = new List<UserEvent>(m_manager.GetEvents(eventNumber + 1,
						lastSystemNumber - eventNumber));
				}
				catch (Exception exc)
				{
					//сервис неактивен
					WriteExceptionInLog(exc);
				}

				lock (m_sync)
				{
					m_eventsCount = eventsCount;
				}
				currentEventsCount = eventsCount;

				// Only the newest BUFFER_SIZE events are kept, both from the fetched batch and
				// after appending to the rolling buffer.
				if (events.Count > BUFFER_SIZE)
				{
					events.RemoveRange(0, events.Count - BUFFER_SIZE);
				}

				lock (m_lastEventsBuffer)
				{
					m_lastEventsBuffer.AddRange(events);
					if (m_lastEventsBuffer.Count > BUFFER_SIZE)
					{
						m_lastEventsBuffer.RemoveRange(0, m_lastEventsBuffer.Count - BUFFER_SIZE);
					}
				}
			}

			// сохранение номера последнего события
			lock (m_sync)
			{
				m_lastEventNumber = lastSystemNumber;
			}

			// Посылка сообщения
			OnEventsCountChanged(currentEventsCount, eventsCount);
		}

		/// <summary>
		/// Получить все активные фильтры.
		/// </summary>
		/// <returns></returns>
		private EventFilter[] GetActiveFilters()
		{
			//список всех фильтров
			List<EventFilter> list = new List<EventFilter>();
			lock (m_filters)
			{
				foreach (Filter filter in m_filters.Values)
				{
					if (filter.IsActive)
					{
						list.Add(filter.EventFilter);
					}
				}
			}

			//создание массива из выбранных и возвращение его.
			return list.ToArray();
		}

		private void ReadEventsInBuffer(int startNumber)
		{
			int readingStartNumber;

			int eventsCount;
			lock (m_sync)
			{
				eventsCount = m_eventsCount;
			}
			int bufferSize;
			if (eventsCount > BUFFER_SIZE)
			{
				bufferSize = BUFFER_SIZE;
			}
			else
			{
				bufferSize = eventsCount;
			}

			int firstSystemNumber;
			int lastSystemNumber;
			try
			{
				firstSystemNumber = m_manager.FirstSystemNumber;
				lastSystemNumber = m_manager.LastSystemNumber;
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);

				m_currentEventsBuffer = new List<UserEvent>();
				return;
			}

			// сдвиг стартового номера, если должно быть считано больше, чем есть
			if (firstSystemNumber < 0)
			{
				firstSystemNumber = 0;
			}

			// Centers a window of bufferSize events on startNumber and clamps it to the range the
			// service holds. Example: with 100 events, first 0, last 1000 and start 500, reading
			// begins at 450.
			if (startNumber < firstSystemNumber + bufferSize / 2)
			{
				readingStartNumber = firstSystemNumber;
			}
			else if (startNumber > lastSystemNumber - bufferSize / 2)
			{
				readingStartNumber = lastSystemNumber + 1 - bufferSize;
			}
			else
			{
				readingStartNumber = startNumber - bufferSize / 2;
			}

			try
			{
				m_currentEventsBuffer = new List<UserEvent>(m_manager.GetEvents(readingStartNumber, bufferSize));
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);
				m_currentEventsBuffer = new List<UserEvent>();
			}
		}

		private static void WriteExceptionInLog(Exception ex)
		{
			AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
				"Возникла ошибка запроса данных контроллера данных окна события элемента проекта.", ex);
		}

		/// <summary>
		/// Прочитать отфильтрованные события в буфер по индексу в списке отфильтрованных событий.
		/// </summary>
		/// <param name="startIndex">Индекс в списке отфильтрованных событий.</param>
		private void ReadFilteredEventsInBuffer(int startIndex)
		{
			int readingStartIndex;

			int bufferSize;
			if (m_filteredEventsNumbers.Count > BUFFER_SIZE)
			{
				bufferSize = BUFFER_SIZE;
			}
			else
			{
				bufferSize = m_filteredEventsNumbers.Count;
			}

			// The same centering applies to indexes in the filtered list, so the window stays
			// within 0 and Count - bufferSize.
			if (startIndex < bufferSize / 2)
			{
				readingStartIndex = 0;
			}
			else if (startIndex > m_filteredEventsNumbers.Count - 1 - bufferSize / 2)
			{
				readingStartIndex = m_filteredEventsNumbers.Count - bufferSize;
			}
			else
			{
				readingStartIndex = startIndex - bufferSize / 2;
			}
			int[] eventsForRead = new int[bufferSize];
			m_filteredEventsNumbers.CopyTo(readingStartIndex, eventsForRead, 0, bufferSize);
			try
			{
				m_currentEventsBuffer = new List<UserEvent>(m_manager.GetEvents(new List<int>(eventsForRead)));
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);
				m_currentEventsBuffer = new List<UserEvent>();
			}
		}

		/// <summary>
		/// Фильтрация всех событий.
		/// </summary>
		private void FilterAllEvents()
		{
			// остановка предыдущей фильтрации
			StopFiltering();

			lock (m_sync)
			{
				m_filteredEventsNumbers = new List<int>();
			}

			lock (m_lastEventsBuffer)
			{
				m_lastEventsBuffer = new List<UserEvent>();
			}
			m_currentEventsBuffer = new List<UserEvent>();

			int eventsCount = 0;
			int lastSavedNumber = 0;
			try
			{
				eventsCount = m_manager.EventsCount;
				lastSavedNumber = m_manager.LastSavedSystemNumber;
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);
			}

			int bufferSize;

			// число событий не должно превышать размера буфера
			if (eventsCount < BUFFER_SIZE)
			{
				bufferSize = eventsCount;
			}
			else
			{
				bufferSize = BUFFER_SIZE;
			}
			//список событий
			List<UserEvent> events = new List<UserEvent>();
			try
			{
				// выбор событий
				events =
					new List<UserEvent>(m_manager.GetLastEvents(bufferSize, this.GetActiveFilters()));
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);
			}

			int filteredEventsCount;
			lock (m_sync)
			{
				// проверка, все ли события сохранены
				foreach (UserEvent evt in events)
				{
					// Stops at the first unsaved event; the timer's next tick places unsaved
					// events in m_lastEventsBuffer.
					if (lastSavedNumber < evt.SystemNumber)
					{
						break;
					}
					m_filteredEventsNumbers.Add(evt.SystemNumber);
				}

				m_eventsCount = m_filteredEventsNumbers.Count;
				filteredEventsCount = m_eventsCount;
			}

			// IsCompleted is true when this first pass already covered every event, so no thread
			// is started.
			OnFilterBlockComplete(eventsCount, filteredEventsCount, bufferSize, eventsCount - bufferSize < 1);

			eventsCount -= bufferSize;

			if (eventsCount < 1)
			{
				return;
			}

			// запуск потока фильтрации
			m_filterThread = new Thread(FilterEvents);
			m_filterThread.Name = "Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window.EventsWindowController - Filter";
			m_filterThread.IsBackground = true;
			// The flag is cleared before Start, so the new thread does not see a cancel request
			// left over from an earlier stop.
			NeedThreadCancel = false;
			m_filterThread.Start(eventsCount);
		}
		/// <summary>
		/// Останова потока фильтрации.
		/// </summary>
		private void StopFiltering()
		{
			// фильтрация не активна, фильтры выключены
			if (m_filterThread != null && m_filterThread.IsAlive)
			{
				// Join blocks the caller until the filter thread exits. Because of the sleep
				// inside the loop, this can take up to about two seconds.
				NeedThreadCancel = true;
				m_filterThread.Join();
			}
		}
	    
		/// <summary>
		/// Фильтрация всех событий.
		/// Запускать параллельным потоком.
		/// </summary>
		/// <param name="needFilterCount">Количество событий, которое необходимо отфильтровать.</param>
		private void FilterEvents(object needFilterCount)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();

			int blockStep = 5000;

			//собранное кол-во отфильтрованных событий
			int collectedEventsCount;
			lock (m_sync)
			{
				collectedEventsCount = m_filteredEventsNumbers.Count;
			}

			int needFilterEventsCount = (int)needFilterCount;

			// прочитане кол-во событий в сервсе
			int firstSystemNumber = 0;
			int eventsCount = 0;
			int lastSavedSystemNumber = 0;
			try
			{
				firstSystemNumber = m_manager.FirstSystemNumber;
				eventsCount = m_manager.EventsCount;
				lastSavedSystemNumber = m_manager.LastSavedSystemNumber;
			}
			catch (Exception exc)
			{
				//сервис неактивен
				WriteExceptionInLog(exc);
			}

			bool isLastBlock = false;

			//номер события, с которого начинается считывание блока
			int startFilteringFrom;

			// фильтрация последних событий
			if (needFilterEventsCount < blockStep)
			{
				startFilteringFrom = firstSystemNumber;
				blockStep = needFilterEventsCount;
				isLastBlock = true;
			}
			else
			{
				// The first background block is the one just before the part already filtered by
				// FilterAllEvents. Example: 12000 left to filter with firstSystemNumber 100 starts
				// at 7100 and reads 5000 events.
				startFilteringFrom = needFilterEventsCount - blockStep + firstSystemNumber;
			}

			// получение активных фильтров
			EventFilter[] activeFilters = GetActiveFilters();

			// Runs until a block flagged as last has been merged or NeedThreadCancel is seen; the
			// flag is checked here and again after each merge, so StopFiltering's Join waits at
			// most for one GetEvents call plus the two-second sleep.
			while (true)
			{
				//окончить работу потока фильтрации, если был
				//сделан сброс фильтрации, пересоздание потока
				//фильтрации или пришел новый блок фильтрации.
				if (NeedThreadCancel)
				{
					OnFilterBlockComplete(eventsCount, collectedEventsCount,
						eventsCount - startFilteringFrom + firstSystemNumber, true);

					return;
				}
				
				// фильтрация событий блока
				UserEvent[] filteredEvents = new UserEvent[0];
				try
				{
					filteredEvents = m_manager.GetEvents(startFilteringFrom, blockStep, activeFilters);
				}
				catch (Exception exc)
				{
					//сервис неактивен
					WriteExceptionInLog(exc);
				}

				List<int> eventNumbers = new List<int>(filteredEvents.Length);

				//выбор только сохраненных событий.
				for (int i = 0; i < filteredEvents.Length; i++)
				{
					if (lastSavedSystemNumber < filteredEvents[i].SystemNumber)
					{
						break;
					}
					eventNumbers.Add(filteredEvents[i].SystemNumber);
				}
				lock (m_sync)
				{
					//вставка найденных номеров событий вначало списка
					m_filteredEventsNumbers.InsertRange(0, eventNumbers);

					m_eventsCount = m_filteredEventsNumbers.Count;

					collectedEventsCount = m_eventsCount;
				}

				OnFilterBlockComplete(eventsCount, collectedEventsCount,
					eventsCount - startFilteringFrom + firstSystemNumber, false);

				//проверка, нужно ли продолжать фильтрацию
				if (isLastBlock || NeedThreadCancel)
				{
					OnFilterBlockComplete(eventsCount, collectedEventsCount,
						eventsCount - startFilteringFrom + firstSystemNumber, true);

					return;
				}

				// ожидание проверки, все ли события в блоке сохранены
				Thread.Sleep(2000);

				try
				{
					firstSystemNumber = m_manager.FirstSystemNumber;
					lastSavedSystemNumber = m_manager.LastSavedSystemNumber;
				}
				catch (Exception exc)
				{
					//сервис неактивен
					WriteExceptionInLog(exc);
				}

				//корректировка размера блока
				if (startFilteringFrom <= firstSystemNumber + blockStep)
				{
					// Shrinks the final block so it ends where the previous block started.
					// Example: startFilteringFrom 7000, firstSystemNumber 3000, blockStep 5000
					// gives blockStep 4000 starting at 3000.
					blockStep = startFilteringFrom - firstSystemNumber;
					startFilteringFrom = firstSystemNumber;

					isLastBlock = true;
				}
				else
				{
					startFilteringFrom = startFilteringFrom - blockStep;
				}
			}
		}

		/// <summary>
		/// Сброс всех фильтров.
		/// </summary>		
		public void ResetAllFilters()
		{
			// Останов потока фильтрации
			StopFiltering();

			lock (m_filters)
			{
				foreach (Filter filter in m_filters.Values)
				{
					// Сброс фильтра
					filter.IsActive = false;
				}
			}
			//возвращение к состоянию просмотра без фильтра
			try
			{
				lock (m_sync)
				{
					// The service is queried while m_sync is held, so the lock is kept for the
					// whole remote call.
					m_eventsCount = m_manager.EventsCount;
				}
			}
			catch (Exception exc)
			{
				//сервис неактивен
				lock (m_sync)
				{
					m_eventsCount = 0;
				}
				WriteExceptionInLog(exc);
			}

			lock (m_sync)
			{
				m_filteredEventsNumbers = new List<int>();
			}

			lock (m_lastEventsBuffer)
			{
				m_lastEventsBuffer = new List<UserEvent>();
			}

			m_currentEventsBuffer = new List<UserEvent>();
		}


		#endregion
	}

	/// <summary>
	/// Аргументы события изменения данных.
	/// </summary>
	internal class UpdateDataEventArgs : EventArgs
	{
		/// <summary>
		/// Количество событий определенных условиями поиска, т.е. без учета фильтра.
		/// </summary>
		public int EventsCount;
		/// <summary>
		/// Общее количество событий, без учета условий поиска и фильтра.
		/// </summary>
		public int TotalEventsCount;

		/// <summary>
		/// Parameter names match the fields, so "this" separates them.
		/// </summary>
		public UpdateDataEventArgs(int EventsCount, int TotalEventsCount)
		{
			this.EventsCount = EventsCount;
			this.TotalEventsCount = TotalEventsCount;
		}
	}
	/// <summary>
	/// Аргументы события окончания обработки блока событий при фильтрации.
	/// </summary>
	internal class FilterBlockCompleteEventArgs : EventArgs
	{
		/// <summary>
		/// Общее количество событий, без учета условий поиска и фильтра.
		/// </summary>
		public int TotalEventsCount;
		/// <summary>
		/// Количество событий определенных условиями поиска, т.е. без учета фильтра.
		/// </summary>
		public int FilterEventsCount;
		/// <summary>
		/// Количество проанализированных событий до этого, т.е. без учета условий поиска.
		/// </summary>
		public int AlreadyFilterEventsCount;
		/// <summary>
		/// Завершены ли все события.
		/// </summary>
		public bool IsCompleted;

		public FilterBlockCompleteEventArgs(int TotalEventsCount, int FilterEventsCount,
			int AlreadyFilterEventsCount, bool IsCompleted)
		{
			this.TotalEventsCount = TotalEventsCount;
			this.FilterEventsCount = FilterEventsCount;
			this.AlreadyFilterEventsCount = AlreadyFilterEventsCount;
			this.IsCompleted = IsCompleted;
		}
	}
}
