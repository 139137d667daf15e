/*
 * Holds named sets of event protocol print options, keyed by name, and exposes their count, their
 * names and lookup by name. The default constructor starts empty. The other constructor keeps the
 * caller's dictionary itself, so any later changes the caller makes show up here.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.Printing;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Класс, описывающий набор опций для печати протокола событий.
    /// </summary>
    [Serializable]
    internal class EventsPrintSettingsDictionary : IEventsPrintSettingsDictionary
    {
        /// <summary>
        /// Таблица вариантов форматирования.
        /// </summary>
        private readonly Dictionary<string, EventsProtocolPrintOptions> m_optionsDictionary;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public EventsPrintSettingsDictionary()
        {
            m_optionsDictionary = new Dictionary<string, EventsProtocolPrintOptions>();
        }

        public EventsPrintSettingsDictionary(Dictionary<string, EventsProtocolPrintOptions> options)
        {
            m_optionsDictionary = options;
        }

        #region IEventsPrintSettingsDictionary Members

        /// <summary>
        /// Количество вариантов настроек.
        /// </summary>
        public int Count
        {
            get
            {
                return m_optionsDictionary.Count;
            }
        }

        /// <summary>
        /// Имена доступных вариантов настроек.
        /// </summary>
        public string[] Names()
        {
            // The array is sized to the current count and filled with the keys in the dictionary's
            // enumeration order; an empty dictionary gives an empty array.
            string[] array = new string[m_optionsDictionary.Count];
            m_optionsDictionary.Keys.CopyTo(array, 0);
            return array;
        }

        public IEventsProtocolPrintOptions GetSettings(string name)
        {
            // Returns null for a null, empty or unknown name instead of throwing; the
            // IsNullOrEmpty check runs first, so ContainsKey never receives null.
            if (string.IsNullOrEmpty(name) || !m_optionsDictionary.ContainsKey(name))
                return null;

            return m_optionsDictionary[name];
        }

        #endregion
    }
}
