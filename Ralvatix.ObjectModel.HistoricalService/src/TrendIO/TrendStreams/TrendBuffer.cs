using System;
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO.TrendStreams
{
    /// <summary>
    /// Представляет коллецию трендов, реализованную в виде циклического буфера.
    /// </summary>
    /// <typeparam name="T">Тип тренда.</typeparam>
    internal class TrendBuffer<T> : IList<T>
    {
        private List<T> m_innerList;
        private Int32 m_cursor;
        private Int32 m_capacity;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="capacity">Число позиций в буфере</param>
        public TrendBuffer(Int32 capacity)
        {
            // Capacity is fixed here; after that many items each Add overwrites the oldest slot.
            m_capacity = capacity;
            m_innerList = new List<T>();
            m_cursor = -1;
        }

        private int GetCircleIndex(int plainIndex)
        {
            int result = -1;

            // m_cursor is the newest slot, so logical index 0 is the slot just after it; the index
            // wraps at most once.
            result = m_cursor + 1 + plainIndex;
            if (result >= m_innerList.Count)
                result -= m_innerList.Count;

            return result;
        }

        /// <summary>
        /// Добавляет массив трендов <paramref name="collection"/> в конец буфера
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T v in collection)
            {
                Add(v);
            }
        }

        /// <summary>
        /// Копирует не более <paramref name="count"/> последних трендов, отсчитывая от позиции <paramref name="index"/> из циклического буфера в коллецию результата
        /// </summary>
        /// <param name="index">Отрицательное смещение от конца циклического буфера</param>
        /// <param name="count">Число трендов</param>
        /// <returns>Массив трендов</returns>
        public List<T> GetRange(int index, int count)
        {
            // The index is a logical offset from the oldest item, and the result is a new list, so
            // later Adds do not change it.
            List<T> result = new List<T>();

            for (Int32 offset = 0; offset < count; offset++)
            {
                result.Add(m_innerList[GetCircleIndex(index + offset)]);
            }

            return result;
        }

        #region IList<T> Members

        public int IndexOf(T item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            get
            {
                return m_innerList[GetCircleIndex(index)];
            }
            set
            {
                m_innerList[GetCircleIndex(index)] = value;
            }
        }

        public void Add(T item)
        {
            // Before the list is full the cursor always equals Count - 1, so GetCircleIndex maps
            // index 0 to slot 0.
            m_cursor++;
            if (m_innerList.Count < m_capacity)
            {
                m_innerList.Add(item);
            }
            else
            {
                // Once full, the cursor wraps to 0 and overwrites the oldest item, which keeps the
                // ring order.
                if (m_cursor >= m_capacity)
                    m_cursor = 0;

                m_innerList[m_cursor] = item;
            }
        }

        public void Clear()
        {
            m_innerList.Clear();
            m_cursor = -1;
        }

        public bool Contains(T item)
        {
            return m_innerList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            CopyTo(arrayIndex, array, 0, Count);
        } 

        public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            // The logical start comes from arrayIndex and the position in the array from index,
            // the reverse of List.CopyTo; the loop fills at most count items of the array from index.
            List<T> source = GetRange(arrayIndex, count);
            for (int i = index; i < index + count && i < array.Length; i++)
            {
                array[i] = source[i - index];
            }
            
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return m_innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        #endregion
    }
}
