/*
 * Maps integer event ids to IEventSeverity entries, one per id. Add writes through the indexer, so
 * a repeated id replaces the earlier entry. Remove throws for an unknown id, while GetSeverity
 * returns null for one. Severites hands out the live inner dictionary, so callers that change it
 * change this object.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Dictionary of severities: each event type has one of these severity levels.
    /// </summary>
    [Serializable]
    internal class SeverityDictionary : ISeverityDictionary, ICloneable
    {
        private Dictionary<int, IEventSeverity> m_items;

        public SeverityDictionary()
        {
            m_items = new Dictionary<int, IEventSeverity>();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public Dictionary<int, IEventSeverity> Severites
        {
            get { return m_items; }
        }

        public bool Add(int id, string name, int severityLevel)
        {
            return Add(id, new EventSeverity(name, severityLevel));
        }

        /// <summary>
        /// An entry under an existing id is replaced (the import merge relies on it).
        /// </summary>
        public bool Add(int id, IEventSeverity item)
        {
            m_items[id] = item;
            // Always true, since the indexer never fails on a duplicate: Add(5, a) then Add(5, b)
            // leaves b under 5 and Count unchanged.
            return true;
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public void Remove(int id)
        {
            // Unlike GetSeverity, a missing id is treated as a caller error here.
            if (!m_items.ContainsKey(id))
                throw new ArgumentOutOfRangeException("id");
            m_items.Remove(id);
        }

        public IEventSeverity GetSeverity(int id)
        {
            IEventSeverity item;
            return m_items.TryGetValue(id, out item) ? item : null;
        }

        public override string ToString()
        {
            return Resources.Strings.SeverityDictionary;
        }

        public object Clone()
        {
            // MemberwiseClone alone would share m_items with the original, so the copy is given
            // its own dictionary filled with each entry's Clone() result, keeping later edits to
            // either out of the other.
            var dict = (SeverityDictionary)MemberwiseClone();
            dict.m_items = new Dictionary<int, IEventSeverity>();
            foreach (KeyValuePair<int, IEventSeverity> entry in m_items)
                dict.m_items.Add(entry.Key, (IEventSeverity)entry.Value.Clone());
            return dict;
        }
    }
}
