/*
 * Maps an int id to a DictionaryEventGroup that holds a name and an event type. Add writes over an
 * existing id, Remove throws for an unknown id, and GetEventGroup returns null for one. Clone
 * copies the map and every group in it.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Dictionary of event groups: each event can belong to a group of one event type.
    /// </summary>
    [Serializable]
    internal class GroupsDictionary : IGroupsDictionary, ICloneable
    {
        private Dictionary<int, DictionaryEventGroup> m_items;

        public GroupsDictionary()
        {
            m_items = new Dictionary<int, DictionaryEventGroup>();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it change this object.
        /// </summary>
        public Dictionary<int, DictionaryEventGroup> EventGroups
        {
            get { return m_items; }
        }

        public bool Add(int id, string name, int eventType)
        {
            return Add(id, new DictionaryEventGroup(name, eventType));
        }

        /// <summary>
        /// An entry under an existing id is replaced (the import merge relies on it).
        /// </summary>
        public bool Add(int id, DictionaryEventGroup item)
        {
            m_items[id] = item;
            // Returns true in every case, also when an entry is replaced.
            return true;
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public void Remove(int id)
        {
            // An unknown id throws ArgumentOutOfRangeException here, while GetEventGroup just
            // returns null for it.
            if (!m_items.ContainsKey(id))
                throw new ArgumentOutOfRangeException("id");
            m_items.Remove(id);
        }

        public DictionaryEventGroup GetEventGroup(int id)
        {
            DictionaryEventGroup item;
            return m_items.TryGetValue(id, out item) ? item : null;
        }

        public override string ToString()
        {
            return Resources.Strings.GroupsDictionary;
        }

        public object Clone()
        {
            // MemberwiseClone would leave both objects sharing m_items. The new dictionary holds
            // cloned groups, so editing the copy leaves the original unchanged.
            var dict = (GroupsDictionary)MemberwiseClone();
            dict.m_items = new Dictionary<int, DictionaryEventGroup>();
            foreach (KeyValuePair<int, DictionaryEventGroup> entry in m_items)
                dict.m_items.Add(entry.Key, (DictionaryEventGroup)entry.Value.Clone());
            return dict;
        }
    }
}
