using System;
using System.Collections.Generic;
using System.Threading;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.MemoryStorage;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
    /// <summary>
    /// Хранилище в памяти
    /// </summary>
    /// <typeparam name="T">Тип значения в тренде</typeparam>
    internal sealed class AttributeValueMemoryStorage<T> : IHistoryDataStorage<TrendValue<T>>, IDisposable
    {
        #region Поля

        /// <summary>
        /// Хранилище
        /// </summary>
        private HistoryDataMemoryStorage<TrendValue<T>> m_storage;

        /// <summary>
        /// Объект синхронизации
        /// </summary>
        private readonly object m_sync;

        /// <summary>
        /// Временной штамп последней точки
        /// </summary>
        private DateTime m_lastPointTimeStamp;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создание хранилища
        /// </summary>
        /// <param name="id">ID тренда</param>
        /// <param name="capacity">Емкость хранилища</param>
        public AttributeValueMemoryStorage(string id, int capacity)
        {
            //Превроки
            Constraints.CheckNotNullOrEmpty(id, "id");
            //Инициализация
            ID = id;
            // The inner storage gets a fresh name generated from a new Guid, not the trend id. So
            // two memory storages with the same id never share a name.
            m_storage = new HistoryDataMemoryStorage<TrendValue<T>>(StringUtilities.GuidToName(Guid.NewGuid()), capacity);
            m_sync = new object();
            // MinValue lets the first appended batch pass the order check whatever its time stamp
            // is.
            m_lastPointTimeStamp = DateTime.MinValue;
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Освободить ресурсы
        /// </summary>
        public void Dispose()
        {
            //Атомарное получение хранилища
            HistoryDataMemoryStorage<TrendValue<T>> storage = Interlocked.Exchange(ref m_storage, null);
            // Interlocked.Exchange hands the storage to exactly one caller, so repeated or
            // concurrent Dispose calls dispose it only once. After this, m_storage is null, so
            // calls that use it will fail, and only IsClosed checks for null.
            if (storage != null)
            {
                //Освобождение ресурсов хранилища
                storage.Dispose();
            }
        }

        #endregion

        #region Реализация IHistoryDataStorage<TrendValue<T>>

        /// <summary>
        /// Добавлить коллекцию точек
        /// </summary>
        /// <param name="points">Коллекция точек</param>
        public void AppendRange(IList<TrendValue<T>> points)
        {
            // An empty batch returns before taking the lock and leaves the last time stamp as it
            // was. The count is read before the null check that follows, so a null list throws
            // here.
            if (points.Count < 1)
            {
                return;
            }
            lock (m_sync)
            {
                // Only the batch's first point is checked against the last stored time stamp.
                // Points later in the batch are not checked, so the batch is expected to be in
                // ascending order.
                if (points[0].TimeStamp < m_lastPointTimeStamp)
                {
                    throw new HistoryDataTrendException(Strings.TryWriteWrongData);
                }
                // Points are stored first and the last time stamp is updated only afterwards. If
                // the inner AppendRange throws, the time stamp stays where it was.
                m_storage.AppendRange(points);
                m_lastPointTimeStamp = points[points.Count - 1].TimeStamp;
            }
        }

        /// <summary>
        /// Вставить коллекцию точек
        /// </summary>
        /// <param name="points">Коллекция точек</param>
        public void InsertRange(IList<TrendValue<T>> points)
        {
            // Insert, replace and remove do not change m_lastPointTimeStamp. Later appends are
            // still checked only against the last appended point.
            lock (m_sync)
            {
                m_storage.InsertRange(points);
            }
        }

        /// <summary>
        /// Заменить коллекцию точек
        /// </summary>
        /// <param name="points">Коллекция точек</param>
        public void ReplaceRange(IList<TrendValue<T>> points)
        {
            lock (m_sync)
            {
                m_storage.ReplaceRange(points);
            }
        }

        /// <summary>
        /// Добавить или заменить коллекцию точек
        /// </summary>
        /// <param name="points">Коллекция точек</param>
        public void InsertReplaceRange(IList<TrendValue<T>> points)
        {
            lock (m_sync)
            {
                m_storage.InsertReplaceRange(points);
            }
        }

        /// <summary>
        /// Удалить точки
        /// </summary>
        /// <param name="startTime">Левая граница удаляемого диапазона</param>
        /// <param name="endTime">Правая граница удаляемого диапазона</param>
        public void RemoveRange(DateTime startTime, DateTime endTime)
        {
            lock (m_sync)
            {
                m_storage.RemoveRange(startTime, endTime);
            }
        }

        /// <summary>
        /// Получить точки
        /// </summary>
        public IList<TrendValue<T>> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            lock (m_sync)
            {
                return m_storage.ReadRaw(startTime, endTime, count, includeBounds);
            }
        }

        public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            lock (m_sync)
            {
                return m_storage.GetNextIntervalStartTimeStamp(startTime, endTime, count, includeBounds);
            }
        }

        /// <summary>
        /// Информация закрыт ли исторический тренд
        /// </summary>
        public bool IsClosed
        {
            get
            {
                lock (m_sync)
                {
                    // A disposed storage reports itself as closed instead of throwing.
                    return m_storage == null || m_storage.IsClosed;
                }
            }
        }

        /// <summary>
        /// Идентификатор тренда
        /// </summary>
        public string ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Контейнер хранилищ
        /// </summary>
        public ITrendStorageContainer Container
        {
            get
            {
                // A memory storage never belongs to a storage container.
                return null;
            }
        }

        /// <summary>
        /// Открыть хранилище
        /// </summary>
        public void Open()
        {
            lock (m_sync)
            {
                m_storage.Open();
            }
        }

        /// <summary>
        /// Очистить хранилище
        /// </summary>
        public void Clear()
        {
            lock (m_sync)
            {
                m_storage.Clear();
            }
        }

        #endregion

    }
}
