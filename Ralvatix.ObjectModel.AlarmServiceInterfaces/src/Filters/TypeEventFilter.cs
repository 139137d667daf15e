using System;
using System.Collections.Generic;

using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces.Filters
{
    /// <summary>
    /// Фильтр по типу событий.
    /// </summary>
    [Serializable]
    public class TypeEventFilter : EventFilter
    {
        private List<int> m_types;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="types">Типы событий.</param>
        public TypeEventFilter(IEnumerable<int> types)
        {
            if (types == null)
                throw new ArgumentNullException("types", "Categories cannot be empty");
            // Copies the sequence, so later changes to the caller's collection do not affect the
            // filter. An empty sequence is accepted and then no event passes.
            m_types = new List<int>(types);
        }

        #region EventFilter Overrides
        /// <summary>
        /// Фильтр по событию из пользовательских событий.
        /// </summary>
        /// <param name="userEvent">Пользовательские событие.</param>
        /// <returns>Результат фильтрации.</returns>
        public override bool Filter(UserEvent userEvent)
        {
            // Matches on the dictionary event's Type, while the other overload matches on
            // EventCategory. Both are looked up in the same list of integers.
            return m_types.Contains(userEvent.DictionaryEvent.Type);
        }

        /// <summary>
        /// Фильтр по событию.
        /// </summary>
        /// <param name="eventNotification">Событие.</param>
        /// <returns>Результат фильтрации.</returns>
        public override bool Filter(IEventNotification eventNotification)
        {
            return m_types.Contains(eventNotification.EventCategory);
        } 
        #endregion

        #region Properties
        /// <summary>
        /// Типы событий.
        /// </summary>
        public List<int> Types
        {
            get
            {
                return m_types;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Categories cannot be null");

                // Stores the given list itself rather than a copy, so the caller and the filter
                // share it and later edits to it change what passes.
                m_types = value;
            }
        } 
        #endregion
    }
}
