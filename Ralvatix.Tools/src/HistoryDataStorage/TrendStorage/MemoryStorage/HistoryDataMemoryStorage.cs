using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.MemoryStorage
{
    /// <summary>
    /// Хранилище исторических данных на основе текущей памяти состояния.
    /// </summary>
    /// <remarks>Одна запись занимает <c>(4+T.Size)</c> байт.</remarks>
    public sealed class HistoryDataMemoryStorage<T> : IHistoryDataStorage<T> where T : struct, ITimed
    {
        /// <summary>
        /// Идентификатор хранилища исторических данных сигналов.
        /// </summary>
        public string ID { get; private set; }

        #region constructors

        /// <summary>
        /// Создает экземпляр хранилища в оперативной памяти.
        /// </summary>
        /// <param name="id">Имя хранилища.</param>
        /// <param name="capacity">Максимальное количество точек в хранилище.</param>
        public HistoryDataMemoryStorage(string id, int capacity)
        {
            // Capacity must be at least one, since it sizes the circular list created in Open.
            if (capacity < 1)
                throw new ArgumentOutOfRangeException();

            ID = id;
            m_capacity = capacity;
        }

        #endregion


        #region Implementation of IHistoryDataStorage<T>

        /// <summary>
        /// Возвращает или задает максимальное количество точек в хранилище для данного атрибута.
        /// </summary>
        /// <value><b>Целое число</b> больше нуля.</value>
        public int Capacity
        {
            get { return m_capacity; }
            set
            {
                m_capacity = value;
                // The inner list exists only after Open; before that the value is kept for Open.
                if (m_innerList != null)
                    m_innerList.Capacity = m_capacity;
            }
        }

        /// <summary>
        /// Добавляет значения в хранилище.
        /// </summary>
        /// <param name="points">Значения для добавления.</param>
        public void AppendRange(IList<T> points)
        {
            // Points are added to a fixed-capacity circular list.
            m_innerList.AddRange(points);
        }

        /// <summary>
        /// Вставляет значения в хранилище.
        /// </summary>
        /// <param name="points">Значения для вставки.</param>
        public void InsertRange(IList<T> points)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Заменяет значения в хранилище.
        /// </summary>
        /// <param name="points">Значения для замены.</param>
        public void ReplaceRange(IList<T> points)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Вставляет значения в хранилище, если их там не было, и заменяет в хранилище значения, которые там уже присутствуют
        /// </summary>
        /// <param name="points">Значения для замены и вставки</param>
        public void InsertReplaceRange(IList<T> points)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Удаляет данные из хранилища.
        /// </summary>
        /// <param name="startTime">Временная метка начала удаляемых  данных.</param>
        /// <param name="endTime">Временная метка окончания удаляемых  данных..</param>
        public void RemoveRange(DateTime startTime, DateTime endTime)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Читает значения из хранилища.
        /// </summary>
        /// <param name="startTime">Временная метка начала запрошенных данных.</param>
        /// <param name="endTime">Временная метка окончания запрошенных данных.</param>
        /// <param name="count">Максимальное число возвращаемых значений. </param>
        /// <param name="includeBounds">Если <see langword="true"/>, то будут включены граничные (ключевые) точки, 
        /// если <see langword="false"/> - только точки попадающие в выборку весь интервал времени (без расширения).</param>
        /// <returns>Запрошенные значения.</returns>
        public IList<T> ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            // Reading is delegated to the shared interval helper over the in-memory list.
            return HDATimeIntervalHelper.GetRange(m_innerList, startTime, endTime, count, includeBounds);
        }

        /// <summary>
        /// Очищает хранилище.
        /// </summary>
        public void Clear()
        {
            m_innerList.Clear();
        }

        public List<DateTime> GetNextIntervalStartTimeStamp(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            // Dropping the list is what makes IsClosed true; Open creates a fresh empty list.
            m_innerList = null;
        }

        /// <summary>
        /// Возвращает состояние хранилища.
        /// </summary>
        /// <value>При <b>true</b> - закрыто, при <b>false</b> - открыто.</value>
        public bool IsClosed { get { return m_innerList == null; } }

        public ITrendStorageContainer Container
        {
            get { return null; }
        }

        /// <summary>
        /// Осуществляет открытие/создание хранилища.
        /// </summary>
        public void Open()
        {
            // Each Open starts a new empty list of the current capacity, so earlier points are not
            // kept.
            m_innerList = new CircleList<T>(m_capacity);
        }
        #endregion

        #region fields
        private int m_capacity;
        private CircleList<T> m_innerList;
        public const int MaxCapacity = Int32.MaxValue;
        #endregion
    }
}
