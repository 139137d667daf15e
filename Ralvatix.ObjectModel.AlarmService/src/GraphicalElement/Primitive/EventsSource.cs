using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive.EventReaders;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive
{
    /// <summary>
    /// Класс для отображения в примитиве Протокол событий из источника событий.
    /// </summary>
    sealed class EventsSource : IDisposable
	{

        /// <summary>
        /// Null until Open and again after Dispose. GetEvents treats null as "not connected" and
        /// returns an empty array.
        /// </summary>
        IEventsReader m_eventsReader;

        readonly bool m_isAsync;

        /// <summary>
        /// Bounded cache of events, ordered oldest first. The last element carries the newest time
        /// stamp.
        /// </summary>
        readonly CircleList<IEventNotification> m_events;
        bool m_isStart;
        bool m_loading;
        DateTime m_latestEventTimeStamp;

        /// <summary>
        /// Counts asynchronous reads that have been started but not yet collected. Each later
        /// GetEvents call collects one of them and decrements the count.
        /// </summary>
        int m_eventsReaderAsyncStartCount;

        /// <summary>
        /// Флаг указывает была ли смена окружения, так как последний вызов при чтении асинхронном провайдером
        /// </summary>
        /// <remarks>см.: LT2894</remarks>
        bool m_lastEnvChanged;

        public void Dispose()
        {

            if(m_eventsReader != null)
            {
                m_eventsReader.Dispose();
                m_eventsReader = null;
            }
        }

        /// <summary>
        /// Создает источник событий.
        /// </summary>
        /// <param name="isAsync">Использовать асинхронное чтение.</param>
        /// <param name="count">Размер кэша событий.</param>
        public EventsSource(bool isAsync, int count)
        {
            m_isAsync = isAsync;
            m_events = new CircleList<IEventNotification>(count);
        }

        /// <summary>
        /// Пытается получить выбранный источник событий.
        /// </summary>
        /// <param name="manager"></param>
        public void Open(IAlarmManager manager)
        {
            // The reader kind is fixed by the constructor flag. Calling Open again replaces the
            // reader without disposing the previous one.
            m_eventsReader = (!m_isAsync) ? new SyncEventsReader() as IEventsReader : new AsyncEventsReader();
            m_eventsReader.Open(manager);
        }

        /// <summary>
        /// Возвращает метку времени для последнего события.
        /// </summary>
        public DateTime GetLastEventTimeStamp()
        {
            // Returns default(DateTime), not DateTime.MinValue, when the cache is empty. The two
            // values are equal.
            DateTime latestTimeStamp = new DateTime();
            if (m_events.Count > 0)
                latestTimeStamp = m_events[m_events.Count - 1].TimeStamp;
            return latestTimeStamp;
        }

        /// <summary>
        /// Возвращает последнее измененные события.
        /// </summary>
        /// <returns></returns>
        public IEventNotification[] GetEvents(IEventNotificationFilter[] filters, bool envChanged)
        {
            // если не открыто подключение вернем пустое множество
            if (m_eventsReader == null)
            {
                m_loading = false;
                return new IEventNotification[0];
            }
           
            AsyncEventsReader reader = m_eventsReader as AsyncEventsReader;
            // While a started asynchronous read is outstanding, the call only merges what the
            // reader has collected so far and does not start another read.
            if (reader != null && m_eventsReaderAsyncStartCount > 0)
            {
                List<IEventNotification> resultList = new List<IEventNotification>(reader.CurrentEvents);
                if (resultList.Count > 0)
                {
                    // The reader's events are reversed so the newest arrive last and keep the
                    // cache's oldest-first order. Events already cached are skipped.
                    resultList.Reverse();

                    foreach (IEventNotification ev in resultList)
                    {
                        if (!m_events.Contains(ev))
                        {
                            m_events.Add(ev);
                        }
                    }

                    List<IEventNotification> eventsChached = new List<IEventNotification>(m_events);

                    m_eventsReaderAsyncStartCount--;

                    return eventsChached.ToArray();
                }
                else
                {
                    m_eventsReaderAsyncStartCount--;

                    if (m_lastEnvChanged)
                    {
                        // Null means the last read followed an environment change and found
                        // nothing. It is a separate signal from "no new events".
                        return null;
                    }

                    return new IEventNotification[0];
                }
            }

            // получим метку времени последнего события в кэше
            DateTime latestCachedEventTimeStamp = DateTime.MinValue;
            if (m_events.Count > 0)
                latestCachedEventTimeStamp = m_events[m_events.Count - 1].TimeStamp;
            // получим метку времени последнего события в протоколе
            DateTime latestEventTimeStamp = m_eventsReader.GetLatestEventTimeStamp();
            // если одно совпали, а окружение не изменилось, то нечго перечитывать 
            if (latestCachedEventTimeStamp == latestEventTimeStamp && !envChanged)
            {
                m_loading = false;
                return new IEventNotification[0];
            }
            // если метка последнего события соответствует кэшированной - то вернем пустое множество
            if (latestEventTimeStamp == m_latestEventTimeStamp && !envChanged)
            {
                m_loading = false;
                return new IEventNotification[0];
            }
            // сохраняем временную метку последнего события
            DateTime previousLatestEventTimeStamp = m_latestEventTimeStamp;
            m_latestEventTimeStamp = latestEventTimeStamp;
            // если нет уже ожидания чтения (может идти одновременно опрос окружения и таймер) 
            // то читаем
            if (m_loading == false)
            {
                m_loading = true;
                // если кэш пустой
                DateTime start = new DateTime();
                // After ClearCache the cache is empty and m_isStart is false, so reading resumes
                // from MinValue. A start that has already happened resumes from the last known
                // stamp.
                if (m_events.Count == 0 && m_isStart)
                {
                    // читаем с последнего события
                    start = m_latestEventTimeStamp;
                }
                else if (m_events.Count > 0)
                {
                    start = m_events[m_events.Count - 1].TimeStamp;
                    // начинаем чтение с найденной временной метки
                    // если оно равно последней кэшированной метке, вернем пустое множество
                    if (start == m_latestEventTimeStamp && !envChanged)
                    {
                        m_loading = false;
                        return new IEventNotification[0];
                    }
                }
                else
                {
                    start = DateTime.MinValue;
                }

                // A changed environment ignores the stamp shortcut and re-reads from the newest
                // cached event, or from the beginning when the cache is empty.
                if (envChanged)
                {
                    if (m_events.Count > 0)
                    {
                        start = m_events[m_events.Count - 1].TimeStamp;
                    }
                    else
                    {
                        start = DateTime.MinValue;
                    }
                }

                if (m_eventsReader != null)
                {
                    try
                    {
                        // иначе читаем
                        IEventNotification[] arr = m_eventsReader.ReadEvents(DateTime.UtcNow, start, m_events.Capacity, false, filters);

                        if(m_eventsReader is AsyncEventsReader)
                        {
                            // The asynchronous reader returns whatever it had cached earlier, so
                            // its result is ignored here and collected on a later call.
                            m_eventsReaderAsyncStartCount++;
                        }

                        if (m_eventsReader is SyncEventsReader)
                        {
                            List<IEventNotification> resultList = new List<IEventNotification>(arr);

                            if (resultList.Count > 0)
                            {
                                resultList.Reverse();

                                foreach (IEventNotification ev in resultList)
                                {
                                    if (!m_events.Contains(ev))
                                    {
                                        m_events.Add(ev);
                                    }
                                }
                            }
                            else
                            {
                                m_loading = false;
                                if (envChanged)
                                {
                                    return null;
                                }

                                return new IEventNotification[0];
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        // A failed read is logged and the saved stamp put back, so the next call
                        // reads again. The current cache is still returned below.
                        AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, er);
                        m_latestEventTimeStamp = previousLatestEventTimeStamp;
                    }
                }
                List<IEventNotification> eventCached = new List<IEventNotification>(m_events);

                m_lastEnvChanged = envChanged;

                // если соединение установлено
                if (!m_isStart)
                {
                    // отметим, что есть данные после запуска
                    m_isStart = true;
                }
                //отмечаем, что чтение закончилось
                m_loading = false;
                return eventCached.ToArray();               
            }
            return new IEventNotification[0];
        }
        
        /// <summary>
        /// Очищает кэшированные данные.
        /// </summary>
        public void ClearCache()
        {
            if(m_events.Count > 0)
            {
                // The saved stamp is set one second before the oldest cleared event. For example,
                // 10:00:05 becomes 10:00:04, so the next latest-stamp comparison cannot match and
                // a read happens.
                m_latestEventTimeStamp = m_events[0].TimeStamp.AddSeconds(-1);
            }
            m_events.Clear();
            m_isStart = false;
        }

	}
}
