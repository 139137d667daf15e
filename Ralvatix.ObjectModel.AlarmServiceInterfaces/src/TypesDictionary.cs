/*
 * Keeps event types keyed by integer id, each built from a name and text and background colours,
 * in one dictionary that every member reads or writes. Add always stores and returns true, Remove
 * throws for an unknown id, GetType returns null for one, and Clone gives a copy with its own
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Dictionary of event types with their display colours.
    /// </summary>
    [Serializable]
    public class TypesDictionary : ITypesDictionary, ICloneable
    {
        private Dictionary<int, EventType> m_items;

        public TypesDictionary()
        {
            m_items = new Dictionary<int, EventType>();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// Returns the live dictionary and not a copy, so changes made through it show up in Count,
        /// GetType and Clone.
        /// </summary>
        public Dictionary<int, EventType> Types
        {
            get { return m_items; }
        }

        public bool Add(int id, string name, Color textColor, Color backColor)
        {
            return Add(id, new EventType(name, textColor, backColor));
        }

        /// <summary>
        /// An entry under an existing id is replaced (the import merge relies on it).
        /// </summary>
        public bool Add(int id, EventType item)
        {
            m_items[id] = item;
            return true;
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public void Remove(int id)
        {
            if (!m_items.ContainsKey(id))
                throw new ArgumentOutOfRangeException("id");
            m_items.Remove(id);
        }

        public new EventType GetType(int id)
        {
            EventType item;
            // A missing id gives null instead of throwing, unlike Remove.
            return m_items.TryGetValue(id, out item) ? item : null;
        }

        public override string ToString()
        {
            return Resources.Strings.TypesDictionary;
        }

        public object Clone()
        {
            // MemberwiseClone would share m_items with the original, so it is replaced by a new
            // dictionary holding a clone of each EventType under the same id.
            var dict = (TypesDictionary)MemberwiseClone();
            dict.m_items = new Dictionary<int, EventType>();
            foreach (KeyValuePair<int, EventType> entry in m_items)
                dict.m_items.Add(entry.Key, (EventType)entry.Value.Clone());
            return dict;
        }
    }
}
