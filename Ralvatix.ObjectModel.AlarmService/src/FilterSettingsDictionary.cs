/*
 * Looks up stored events-protocol filter options by name in a dictionary the object wraps; names
 * and option lists are handed out as copies.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Named, reusable filter settings of the events protocol.
    /// </summary>
    [Serializable]
    internal class FilterSettingsDictionary : IFilterSettingsDictionary
    {
        private readonly Dictionary<string, IEventsProtocolFilterOptions> m_options;

        public FilterSettingsDictionary()
            : this(new Dictionary<string, IEventsProtocolFilterOptions>())
        {
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, not a copy, so later changes to it show in Count
        /// and in the lookups.
        /// </summary>
        public FilterSettingsDictionary(Dictionary<string, IEventsProtocolFilterOptions> options)
        {
            m_options = options;
        }

        public int Count
        {
            get { return m_options.Count; }
        }

        public string[] GetNames()
        {
            return new List<string>(m_options.Keys).ToArray();
        }

        public IEventsProtocolFilterOptions GetSettings(string name)
        {
            IEventsProtocolFilterOptions options;
            // An unknown name gives null rather than an exception.
            return m_options.TryGetValue(name, out options) ? options : null;
        }

        public List<IEventsProtocolFilterOptions> GetAllFilterOptions()
        {
            // Returns a new list of the stored options, so adding to it leaves the dictionary as
            // it is.
            return new List<IEventsProtocolFilterOptions>(m_options.Values);
        }
    }
}
