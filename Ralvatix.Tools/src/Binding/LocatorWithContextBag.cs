/*
 * Keeps locators and their contexts in two parallel lists, so a locator and the context added with
 * it share one index and are read back by that position.
 */
using System.Collections.Generic;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Содержит локаторы с контекстами в коллекциях с одинаковыми индексами
    /// </summary>
    public sealed class LocatorWithContextBag
    {
        /// <summary>
        /// Add and Clear change both lists together, which keeps them equally long; Count reads
        /// only this list and relies on that.
        /// </summary>
        readonly IList<Locator> m_collection = new List<Locator>();
        readonly IList<object> m_contextCollection = new List<object>();

        /// <summary>
        /// Null locators or contexts are stored as given, and duplicates become separate entries.
        /// </summary>
        public void Add(Locator item, object context)
        {
            m_collection.Add(item);
            m_contextCollection.Add(context);
        }

        public void Clear()
        {
            m_collection.Clear();
            m_contextCollection.Clear();
        }

        public int Count
        {
            get { return m_collection.Count; }
        }

        /// <summary>
        /// Получить объект-локатор по позиции
        /// </summary>
        /// <param name="index">Позиция</param>
        /// <returns>Объект-локатор</returns>
        public Locator GetLocatorByPosition(int index)
        {
            // An index outside 0 to Count-1 makes the list throw ArgumentOutOfRangeException.
            return m_collection[index];
        }

        public object GetContextByPosition(int index)
        {
            return m_contextCollection[index];
        }
    }
}
