/*
 * Pairs an object name with a dictionary of string keys to integer hash codes, as a serializable
 * value. The constructor checks both arguments before storing them, and the read-only properties
 * then return exactly what was stored.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    [Serializable]
    public class ObjectItemsHashCodes
    {
        private readonly String m_name;

        private readonly Dictionary<String, Int32> m_itemsHashCodesDictionary;

        /// <summary>
        /// Конструктор класса ObjectItemsHashCodes.
        /// </summary>
        public ObjectItemsHashCodes(String name, Dictionary<String, Int32> itemsHashCodesDictionary)
        {
            // Rejects an empty name as well as a null one, so Name is never null or empty.
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(itemsHashCodesDictionary, "itemsHashCodesDictionary");

            m_name = name;

            // The caller's dictionary is kept as is, not copied, so later changes made by the
            // caller or through ItemsHashCodesDictionary alter this object's contents.
            m_itemsHashCodesDictionary = itemsHashCodesDictionary;
        }

        /// <summary>
        /// Возвращает имя объекта.
        /// </summary>
        public String Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// Возвращает словарь с хэш-кодами вложенных компонентов в объекте.
        /// </summary>
        public Dictionary<String, Int32> ItemsHashCodesDictionary
        {
            get
            {
                return m_itemsHashCodesDictionary;
            }
        }
    }
}
