/*
 * Keeps at most capacity items in a fixed array used as a ring, where m_start is the slot of the
 * oldest item and m_count the number held. Logical index i maps to slot (m_start + i) % length, so
 * index 0 is always the oldest. Adding to a full ring overwrites the oldest slot and advances
 * m_start, and resizing copies the newest items into a new array from slot 0. Contents change only
 * by Add, by setting an index, by Clear or by resizing; Insert and both Remove methods throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage
{
    /// <summary>
    /// List of at most <see cref="Capacity"/> items kept in a ring: adding to a full list drops the
    /// oldest item. Index 0 is the oldest item.
    /// </summary>
    public class CircleList<T> : IList<T>
    {
        /// <summary>
        /// The array length is the capacity; slots past m_count may hold stale values until
        /// overwritten.
        /// </summary>
        private T[] m_items;
        private int m_start;
        private int m_count;

        public CircleList(int capacity)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException("capacity");
            m_items = new T[capacity];
        }

        public CircleList(IEnumerable<T> items, int capacity)
            : this(capacity)
        {
            AddRange(items);
        }

        /// <summary>
        /// Maximum number of items; a smaller capacity keeps the newest items.
        /// </summary>
        public int Capacity
        {
            get { return m_items.Length; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                var items = new T[value];
                // Items are read through the indexer from the old array before m_items is
                // replaced. For example, count 5 and new capacity 3 give skip 2, so logical items
                // 2 to 4 go to slots 0 to 2 and the count becomes 3.
                int skip = Math.Max(0, m_count - value);
                for (int i = skip; i < m_count; i++)
                    items[i - skip] = this[i];
                m_items = items;
                m_start = 0;
                m_count -= skip;
            }
        }

        public int Count
        {
            get { return m_count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                // With capacity 0 the count stays 0, so CheckIndex throws before the modulo could
                // divide by zero.
                return m_items[(m_start + index) % m_items.Length];
            }
            set
            {
                CheckIndex(index);
                m_items[(m_start + index) % m_items.Length] = value;
            }
        }

        public void Add(T item)
        {
            // A zero-capacity list silently drops every item, which also avoids the modulo by zero
            // below.
            if (m_items.Length == 0)
                return;
            if (m_count < m_items.Length)
            {
                m_items[(m_start + m_count) % m_items.Length] = item;
                m_count++;
            }
            else
            {
                // The ring is full, so m_start holds the oldest item. For example, capacity 3
                // holding A B C from slot 0: adding D writes slot 0 and moves m_start to 1, giving
                // B C D.
                m_items[m_start] = item;
                m_start = (m_start + 1) % m_items.Length;
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        public List<T> GetRange(int index, int count)
        {
            if (index < 0 || count < 0 || index + count > m_count)
                throw new ArgumentOutOfRangeException("index");
            var result = new List<T>(count);
            for (int i = index; i < index + count; i++)
                result.Add(this[i]);
            return result;
        }

        public void Clear()
        {
            // Clearing the slots also drops the references they held, not just the count.
            Array.Clear(m_items, 0, m_items.Length);
            m_start = 0;
            m_count = 0;
        }

        public int IndexOf(T item)
        {
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < m_count; i++)
            {
                if (comparer.Equals(this[i], item))
                    return i;
            }
            return -1;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < m_count; i++)
                array[arrayIndex + i] = this[i];
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < m_count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= m_count)
                throw new ArgumentOutOfRangeException("index");
        }
    }
}
