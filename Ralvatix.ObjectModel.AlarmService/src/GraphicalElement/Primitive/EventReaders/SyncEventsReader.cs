using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive.EventReaders
{
    /// <summary>
    /// Класс для синхронного получения информации из истории событий для отображения в примитиве Протокол событий.
    /// </summary>
    sealed class SyncEventsReader : IEventsReader
	{
        #region member

        IEventSyncReader m_syncReader;

        #endregion

        #region IDispose members

        /// <summary>
        /// Освобождает ресурсы занимаемые объектом.
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called more than once, because the reader field is cleared after the
            // first call.
            if(m_syncReader != null)
            {
                m_syncReader.Dispose();
                m_syncReader = null;
            }
        } 

        #endregion

        #region IEventsReader members

        /// <summary>
        /// Инициализация синхронного ридера.
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public bool Open(IAlarmManager manager)
        {
            try
            {
                // инициализируем сурс для синхронного чтения
                m_syncReader = manager.GetEventSyncReader();
            }
            catch (Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, new object[] { Strings.ErrorGettingEventSyncReader, ex });
                m_syncReader = null;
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
            if (m_syncReader == null)
                throw new InvalidOperationException();
            try
            {
                // Read errors are logged and turned into an empty array, so callers cannot tell a
                // failure from "no events".
                return m_syncReader.ReadEvents(startTime, endTime, count, includeBounds, filters);
            }
            catch(Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Возникла ошибка синхронного чтения событий для примитива Протокол событий.", ex);
            }
            return new IEventNotification[0];
        }

        /// <summary>
        /// Вернет метку времени последнего события.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLatestEventTimeStamp()
        {
            try
            {
                // Returns DateTime.MinValue when the reader is not open or when the call fails.
                // The exception details are not logged.
                if (m_syncReader != null)
                {
                    return m_syncReader.GetLatestEventTimeStamp();
                }
            }
            catch (Exception)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, Strings.GetLatestEventTimeStampError);
            }
            return DateTime.MinValue;
        } 
        #endregion
	}
}
