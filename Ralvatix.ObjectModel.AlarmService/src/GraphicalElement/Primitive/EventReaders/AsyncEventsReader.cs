using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.Wrappers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using AlarmsStrings = Ralvatix.ObjectModel.AlarmService.Resources.Strings;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive.EventReaders
{
    /// <summary>
    /// Класс для асинхронного получения информации из истории событий для отображения в примитиве Протокол событий.
    /// </summary>
    sealed class AsyncEventsReader : IEventsReader
    {
        #region members

        /// <summary>
        /// Флаг указывает завершилась ли асинхронная операция.
        /// </summary>
        bool m_asyncOperationComplete = true;

        /// <summary>
        /// Асинхронный ридер для получения исторических событий.
        /// </summary>
        IEventAsyncReader m_asyncReader;
        
        /// <summary>
        /// Replaced as a whole by the completion callback. Readers hold the lock while copying it,
        /// and CurrentEvents returns the live list without locking.
        /// </summary>
        List<IEventNotification> m_currentEvents;

        #endregion

        #region IDispose members

        /// <summary>
        /// Освобождает ресурсы занимаемые объектом.
        /// </summary>
        public void Dispose()
        {
            if (m_asyncReader != null)
            {
                m_asyncReader.Dispose();
                m_asyncReader = null;
            }
        } 

        #endregion

        #region IEventReader members

        /// <summary>
        /// Инициализация асинхронного ридера.
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public bool Open(IAlarmManager manager)
        {
            // инициализируем сурс для асинхронного чтения
            m_currentEvents = new List<IEventNotification>();
            try
            {
                // When no asynchronous reader is available, the synchronous reader is wrapped to
                // serve as one. If both are unavailable, the reader stays null and ReadEvents
                // throws.
                m_asyncReader = manager.GetEventAsyncReader();
                // если асинхронный ридер не доступен
                if (m_asyncReader == null)
                {
                    // будем использовать синхронный
                    IEventSyncReader reader = manager.GetEventSyncReader();
                    if (reader != null)
                    {
                        // положим его в обертку
                        m_asyncReader = new AsyncReaderWrapper(reader);
                    }
                }
            }
            catch(Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, new object[] { AlarmsStrings.ErrorGettingEventAsyncReader, ex });
                m_asyncReader = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Метод для чтения событий в заданном диапазоне времени.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="count"></param>
        /// <param name="includeBounds"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        public IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            // если не определен ридер
            if (m_asyncReader == null)
                throw new InvalidOperationException();

            List<IEventNotification> allEvents;
            // Only one asynchronous read runs at a time. While it runs, calls return data from the
            // previous result.
            if (m_asyncOperationComplete)
            {
                bool needRead;
                // если события уже получены - нет смысла перезапрашивать
                lock (m_currentEvents)
                {
                    // A new read is started only when nothing is cached or the cached range does
                    // not cover both bounds. The bounds may be given in either order.
                    needRead = (m_currentEvents.Count == 0) || (m_currentEvents[m_currentEvents.Count - 1].TimeStamp.Ticks < Math.Max(endTime.Ticks, startTime.Ticks)) || (m_currentEvents[0].TimeStamp.Ticks > Math.Min(endTime.Ticks, startTime.Ticks));
                }
                if (needRead)
                {
                    m_asyncOperationComplete = false;
                    // запустим чтение
                    try
                    {
                        m_asyncReader.BeginReadEvents(startTime, endTime, count, includeBounds, filters, EndReadRaw, null);
                    }
                    catch
                    {
                        m_asyncOperationComplete = true;
                        throw;
                    }
                }
            }
            lock (m_currentEvents)
            {
                allEvents = new List<IEventNotification>(m_currentEvents);
            }
            
            // обрежем до нужного количества
            int firstIndex, lastIndex;
            // The cached events are cut down to the requested interval and count. Each one is
            // wrapped as a HistoryEvent for the helper, which finds none in an empty cache.
            if (!HDATimeIntervalHelper.GetInterval<HistoryEvent>(allEvents.ConvertAll<HistoryEvent>(delegate(IEventNotification item)
            {
                return new HistoryEvent(item);
            }), startTime, endTime, includeBounds, count, out firstIndex, out lastIndex))
                return new IEventNotification[0];

            // The second GetRange argument is a count. lastIndex is passed as that count.
            return allEvents.GetRange(firstIndex, lastIndex).ToArray();
        }

        /// <summary>
        /// Вернет метку времени последнего события.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLatestEventTimeStamp()
        {
            if (m_asyncReader != null)
            {
                return m_asyncReader.GetLatestEventTimeStamp();
            }
            return DateTime.MinValue;
        } 

        #endregion

        #region private members

        /// <summary>
        /// Метод для окончания уведомления о прочитанных событий.
        /// </summary>
        /// <param name="ar"></param>
        void EndReadRaw(IAsyncResult ar)
        {
            // A completion that arrives after Dispose is ignored, and the operation flag stays
            // false.
            if (m_asyncReader == null)
            {
                return;
            }

            IList<IEventNotification> events = null;
            try
            {
                events = m_asyncReader.EndReadEvents(ar);
            }
            catch (Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Возникла ошибка асинхронного чтения событий для примитива Протокол событий.", ex);
            }


            if (events != null)
            {
                lock (m_currentEvents)
                {
                    // On error or a null result, the previous events are kept. The completion flag
                    // is reset in every case so a later read can start.
                    m_currentEvents = new List<IEventNotification>(events);
                }
            }

            m_asyncOperationComplete = true;
        } 

        public List<IEventNotification> CurrentEvents
        {
            get { return m_currentEvents; }
        }
        #endregion
    }
}
