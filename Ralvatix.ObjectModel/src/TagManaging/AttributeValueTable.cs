namespace Ralvatix.ObjectModel.TagManaging
{
	using System;
	using System.Collections.Generic;

	using Ralvatix.Tools;
	using Ralvatix.Tools.Collections;
	using Ralvatix.ObjectModel.DataBase;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.ObjectModel.Design;

	/// <summary>
	/// Таблица атрибутов
	/// </summary>
	public class AttributeValueTable
	{
		/// <summary>
		/// класс доступа к таблице
		/// </summary>
		private readonly ITaggedObjectDataAccess m_dataAccess;

		/// <summary>
		/// индекс
		/// </summary>
		private readonly Dictionary<StringPair, int> m_index = new Dictionary<StringPair, int>();

		/// <summary>
		/// значения
		/// </summary>
		private readonly List<AttributeValue> m_values = new List<AttributeValue>();

		/// <summary>
		/// счетчик ссылок
		/// </summary>
		private readonly List<int> m_valueReferenceCounters = new List<int>();

		/// <summary>
		/// флаг изменения значения
		/// </summary>
		private readonly List<bool> m_valueChangedFlag = new List<bool>();

		/// <summary>
		/// список обратных вызовов
		/// </summary>
		private readonly List<IAttributeChangedCallback> m_callbacks = new List<IAttributeChangedCallback>();

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="dataAccess">класс доступа к таблице</param>
		public AttributeValueTable(ITaggedObjectDataAccess dataAccess)
		{
			m_dataAccess = dataAccess;
		}

		/// <summary>
		/// список значений
		/// </summary>
		protected IList<AttributeValue> Values
		{
			get
			{
				return this.m_values;
			}
		}

		/// <summary>
		/// индекс
		/// </summary>
		protected IDictionary<StringPair, int> Index
		{
			get
			{
				return this.m_index;
			}
		}

		/// <summary>
		/// Проверяет существует ли значение атрибута тега в таблице
		/// </summary>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <returns>true - значение существует, false - значение не существует</returns>
		public bool IsAttributeValueExist(string tag, string attribute)
		{
			// All members lock this instance; callbacks are run outside the lock.
			lock (this)
			{
				int itemIndex;
				if (this.m_index.TryGetValue(new StringPair(tag, attribute), out itemIndex))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Устанавливает значение атрибута по имени тега и атрибута
		/// </summary>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <param name="value">его значение</param>
		/// <returns>true - значение установлено, false - не установлено</returns>
		public bool SetAttributeValue(string tag, string attribute, AttributeValue value)
		{
			return SetAttributeValue(true, tag, attribute, value);
		}

		/// <summary>
		/// Устанавливает значение атрибута по имени тега и атрибута
		/// </summary>
		/// <param name="isSetChangedFlag">устанавливать ли признак изменения</param>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <param name="value">его значение</param>
		/// <returns>true - значение установлено, false - не установлено</returns>
		public bool SetAttributeValue(bool isSetChangedFlag, string tag, string attribute, AttributeValue value)
		{
			// Callbacks are copied inside the lock and called after it so a callback may reenter
			// the table without deadlock.
			IAttributeChangedCallback[] callbacksToCall = null;

			bool result = false;
			lock (this)
			{
				int index;
				// Setting an unknown tag and attribute does nothing and returns false; entries are
				// created only by AdviseAttributeValue or AddAttributeValueEntry.
				if (this.m_index.TryGetValue(new StringPair(tag, attribute), out index))
				{
					bool valueChanged = true;
					
					// проверяем тип хранимого значения
					AttributeValue storedValue = m_values[index];

					// если тип хранимого значения изменился - заменяем всё присылаемым
					if (storedValue.ValueType != value.ValueType)
					{
						storedValue = value;
					}
					else
					{
						// For the same type AssignFrom reports whether anything changed, so equal
						// writes raise no callbacks.
						valueChanged = storedValue.AssignFrom(value);
					}

					if (valueChanged)
					{
						m_values[index] = storedValue;
						if (isSetChangedFlag)
						{
							m_valueChangedFlag[index] = true;
						}

						if (IsValueReferenced(index))
						{
							// если на значение существуют ссылки - вызываем обратные вызовы
							callbacksToCall = m_callbacks.ToArray();
						}
					}

					// True whenever the entry exists, even if the value was unchanged.
					result = true;
				}
			}

			if (callbacksToCall != null)
			{
				// вызываем обратные вызовы
				foreach (IAttributeChangedCallback callback in callbacksToCall)
				{
					callback.OnAttributeChanged(m_dataAccess, tag, attribute);
				}
			}

			return result;
		}

		/// <summary>
		/// Получает значение атрибута по имени тега и атрибута
		/// </summary>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <returns>значение атрибута</returns>
		public AttributeValue GetAttributeValue(string tag, string attribute)
		{
			lock (this)
			{
				int index;
				if (this.m_index.TryGetValue(new StringPair(tag, attribute), out index))
				{
					return m_values[index];
				}
			}

			// Unknown entries yield a new untyped value with Bad quality instead of null.
			AttributeValue badValue = new AttributeValue(AttributeValue.TypeCode.Undefined);
			badValue.Quality = (int)QualityDetailed.Bad;

			return badValue;
		}

		/// <summary>
		/// Назначает обратный вызов для указанного значения
		/// </summary>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <param name="callback">обратный вызов</param>
		public void AdviseAttributeValue(string tag, string attribute, IAttributeChangedCallback callback)
		{
			lock (this)
			{
				int index;
				if (!this.m_index.TryGetValue(new StringPair(tag, attribute), out index))
				{
					// Advising before any value is known creates a Double placeholder with Bad
					// quality so the reference count has an entry.
					AttributeValue value = new AttributeValue(AttributeValue.TypeCode.Double);
					value.Quality = (int)QualityDetailed.Bad;
					index = AddAttributeValueEntry(tag, attribute, value);
				}

				AddReferenceToValue(index);
				// The same callback may be added more than once; each unadvise removes one
				// occurrence.
				m_callbacks.Add(callback);
			}
		}
		
		/// <summary>
		/// Удаляет обратный вызов для указанного значения
		/// </summary>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <param name="callback">обратный вызов</param>
		public void UnadviseAttributeValue(string tag, string attribute, IAttributeChangedCallback callback)
		{
			lock (this)
			{
				int index;
				if (this.m_index.TryGetValue(new StringPair(tag, attribute), out index))
				{
					ReleaseValue(index);
				}

				if (m_callbacks.IndexOf(callback) != -1)
				{
					m_callbacks.Remove(callback);
				}
			}
		}

		/// <summary>
		/// Добавляет запись о значении атрибута
		/// </summary>
		/// <param name="tag">имя тега</param>
		/// <param name="attribute">имя атрибута</param>
		/// <param name="defaultValue">начальное значение</param>
		/// <returns>индекс добавленного атрибута</returns>
		protected int AddAttributeValueEntry(string tag, string attribute, AttributeValue defaultValue)
		{
			// Index, values, counters and flags share one position; all four lists must grow
			// together.
			lock (this)
			{
				int index;
				if (this.m_index.TryGetValue(new StringPair(tag, attribute), out index))
				{
					// Re-adding an existing entry replaces only the value and keeps its reference
					// count and changed flag.
					m_values[index] = defaultValue;
				}
				else
				{
					index = m_values.Count;
					m_index[new StringPair(tag, attribute)] = index;
					m_values.Add(defaultValue);
					m_valueReferenceCounters.Add(0);
					m_valueChangedFlag.Add(false);
				}

				return index;
			}
		}

		/// <summary>
		/// Добавляет ссылку на значение
		/// </summary>
		/// <param name="index">индекс значения</param>
		protected void AddReferenceToValue(int index)
		{
			lock (this)
			{
				int refCount = m_valueReferenceCounters[index];
				refCount++;
				m_valueReferenceCounters[index] = refCount;
			}
		}

		/// <summary>
		/// Освобождает ссылку на значение
		/// </summary>
		/// <param name="index">индекс значения</param>
		protected void ReleaseValue(int index)
		{
			lock (this)
			{
				int refCount = m_valueReferenceCounters[index];
				refCount--;

				// Releasing below zero clamps at zero, so extra unadvise calls cannot leave a
				// negative count.
				if (refCount < 0)
				{
					refCount = 0;
				}

				m_valueReferenceCounters[index] = refCount;
			}
		}

		/// <summary>
		/// Проверяет существует ли на значение указанного индекса ссылали
		/// </summary>
		/// <param name="index">индекс проверяемого значения</param>
		/// <returns>true - если ссылки существуют, false - иначе</returns>
		protected bool IsValueReferenced(int index)
		{
			lock (this)
			{
				return m_valueReferenceCounters[index] > 0;
			}
		}

		/// <summary>
		/// Проверяет, изменилось ли значение по указанному индексу, сбрасывая при этом его признак
		/// </summary>
		protected bool QueryValueChangedAndReset(int index)
		{
			lock (this)
			{
				// Reading clears the flag, so two callers see the change only once between them.
				bool result = m_valueChangedFlag[index];
				m_valueChangedFlag[index] = false;
				return result;
			}
		}
	}
}
