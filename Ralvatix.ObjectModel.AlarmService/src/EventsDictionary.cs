using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Словарь событий.
    /// </summary>
    [Serializable]
	internal class EventsDictionary: IEventsDictionary, ICloneable
	{
        /// <summary>
        /// Словарь событий.
        /// </summary>
        private Dictionary<int, DictionaryEvent> m_events;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public EventsDictionary()
        {
            m_events = new Dictionary<int, DictionaryEvent>();
        }

        #region IEventsDictionary Members
        /// <summary>
        /// Количество событий в словаре.
        /// </summary>
		public int Count
		{
			get { return m_events.Count; }
		}

        /// <summary>
        /// Словарь событий.
        /// </summary>
        [Browsable(false)]
        public Dictionary<int, DictionaryEvent> Events
        {
            get { return m_events; }
        }

        /// <summary>
        /// Добавление нового события в словарь.
        /// </summary>
        /// <param name="eventID">Код события.</param>
        /// <param name="message">Шаблон сообщения.</param>
        /// <param name="type">Код типа события.</param>
        /// <param name="severity">Приоритет события.</param>
        /// <param name="group">Группа, к которой принадлежит событие.</param>
		///	<returns>True в случае успешного добавления события, иначе false.</returns>
		public bool Add(int eventID, string message, int type, int severity, int group)
		{
            // Duplicate codes are rejected with false and the existing entry is kept; Remove, in
            // contrast, throws on a missing code.
            if (m_events.ContainsKey(eventID))
                return false;

            m_events.Add(eventID, new DictionaryEvent(message, type, severity, group));
            return true;
        }

        /// <summary>
        /// Добавление нового события в словарь.
        /// </summary>
        /// <param name="eventID">Код события.</param>
        /// <param name="event_">
        ///		Описание события, которое должно быть добавлено в словарь.
        /// </param>
        ///	<returns>
        ///		True в случае успешного добавления события, иначе false.
        /// </returns>
        public bool Add(int eventID, DictionaryEvent event_)
        {
            // A null event_ is stored as given, so GetEvent can return null even when the code is
            // present.
            if (m_events.ContainsKey(eventID))
                return false;

            m_events.Add(eventID, event_);
            return true;
        }

        /// <summary>
        /// Очистить словарь.
        /// </summary>
        public void Clear()
        {
            m_events.Clear();
        }

        /// <summary>
        /// Удаление события из словаря.
        /// </summary>
        /// <param name="eventID">Код события.</param>
        public void Remove(int eventID)
        {
            // A missing code throws rather than being ignored.
            if (!m_events.ContainsKey(eventID))
                throw new ArgumentOutOfRangeException("eventID");
            m_events.Remove(eventID);
        }

        /// <summary>
        /// Метод получения события по его коду.
        /// </summary>
        /// <param name="eventID">Код события.</param>
        public DictionaryEvent GetEvent(int eventID)
        {
            // Returns null for an unknown code.
            return m_events.ContainsKey(eventID) ? m_events[eventID] : null;
        }
        
        #endregion

        /// <summary>
        /// Перегруженный метод ToString().
        /// </summary>
        public override string ToString()
        {
            return Resources.Strings.DictionaryEvents;
        }

        #region ICloneable Members

        /// <summary>
        /// Deep copy of the entries: each DictionaryEvent is cloned, so editing the copy leaves the
        /// original untouched. Without the new dictionary, MemberwiseClone would share m_events.
        /// </summary>
        public object Clone()
        {
            EventsDictionary dict = (EventsDictionary)MemberwiseClone();
            dict.m_events = new Dictionary<int, DictionaryEvent>();
            foreach (int key in m_events.Keys)
            {
                // Throws if any stored event is null.
                dict.m_events.Add(key, (DictionaryEvent)m_events[key].Clone());
            }
            return dict;
        }

        #endregion
    }
}
