/*
 * Wraps another dictionary and tracks whether it has changed. Add, Remove, Clear and the indexer
 * setter pass the call to the wrapped dictionary and then set the dirty flag, while reads pass
 * straight through. The flag is cleared only by the constructor argument or the IsDirty setter.
 */
using System.Collections;
using System.Collections.Generic;

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Словарь, отслеживающий признак изменения: любое добавление, замена или удаление
	/// помечает его грязным.
	/// </summary>
	public class DirtyStateDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDirtyState
	{
		/// <summary>
		/// The caller's dictionary is stored by reference, so changes made to it directly do not
		/// set the flag.
		/// </summary>
		private readonly IDictionary<TKey, TValue> m_items;
		private bool m_isDirty;

		public DirtyStateDictionary(IDictionary<TKey, TValue> items, bool isDirty)
		{
			m_items = items;
			m_isDirty = isDirty;
		}

		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}

		public TValue this[TKey key]
		{
			get { return m_items[key]; }
			set
			{
				m_items[key] = value;
				// The flag is set even when the new value equals the old one.
				m_isDirty = true;
			}
		}

		public ICollection<TKey> Keys
		{
			get { return m_items.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return m_items.Values; }
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public bool IsReadOnly
		{
			get { return m_items.IsReadOnly; }
		}

		public void Add(TKey key, TValue value)
		{
			// If Add throws, for example on a duplicate key, the flag stays unchanged because the
			// assignment is skipped.
			m_items.Add(key, value);
			m_isDirty = true;
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			m_items.Add(item);
			m_isDirty = true;
		}

		public bool Remove(TKey key)
		{
			bool removed = m_items.Remove(key);
			// The |= means a failed removal leaves an existing flag as it was.
			m_isDirty |= removed;
			return removed;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			bool removed = m_items.Remove(item);
			m_isDirty |= removed;
			return removed;
		}

		public void Clear()
		{
			// The count is checked before Clear, since it is always zero afterwards, so clearing
			// an empty dictionary does not mark it dirty.
			if (m_items.Count > 0)
				m_isDirty = true;
			m_items.Clear();
		}

		public bool ContainsKey(TKey key)
		{
			return m_items.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return m_items.Contains(item);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return m_items.TryGetValue(key, out value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			m_items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}
