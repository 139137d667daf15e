using System.Collections.Generic;
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;
namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Ветвь, фильтрующая данные с учетом типа.
    /// </summary>
    [Serializable]
	public class TypeEventFilter : EventFilter
	{
		List<int> m_types;
        /// <summary>
        /// Инициализирует ветвь значением параметра, указывающего коллекцию типов.
        /// </summary>
        /// <param name="types">Коллекцию типов.</param>
			public TypeEventFilter(IEnumerable<int> types)
		{
			if (types == null)
			{
                throw new ArgumentNullException("types", "Categories cannot be empty");
			}

			// Copies the sequence, so later changes to the caller's collection do not affect this
			// filter; an empty sequence gives a filter that matches nothing.
			m_types = new List<int>(types);
		}

		/// <summary>
		/// Возвращает или задает значение, определяющее коллекцию категорий
		/// </summary>
		/// <returns>Значение, определяющее коллекцию категорий</returns>
		public List<int> Types
		{
			get
			{
				return m_types;
			}

			set
			{
				if (value != null)
				{
					// Stores the caller's list itself, not a copy, so later edits to it change
					// what Filter matches.
					m_types = value;
				}
				else
				{
					throw new ArgumentNullException("Types", "Categories cannot be null");
				}
			}
		}

		/// <summary>
		/// Возвращает значение, определяющее соответствует ли переданный объект правилу фильтрации.
		/// </summary>
		/// <param name="userEvent">Объект событий.</param>
		/// <returns>Значение, определяющее соответствует ли переданный объект правилу фильтрации.</returns>
		public override bool Filter(UserEvent userEvent)
		{
            // Duplicate types are harmless here; each call is a linear search of the list.
            return m_types.Contains(userEvent.DictionaryEvent.Type);
		}
	}
}
