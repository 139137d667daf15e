using System;
using System.Collections.Generic;

using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// A named sort/filter profile: one configuration per filter type, kept in project or global
    /// scope.
    /// </summary>
    [Serializable]
    public class SortFilterSettings : ICloneable
    {
        private readonly List<SortFilterConfigure> m_configures = new List<SortFilterConfigure>();

        public SortFilterSettings(string name)
        {
            Id = Guid.NewGuid();
            Name = name;
        }

        public Guid Id { get; private set; }

        public string Name { get; set; }

        public SortFilterConfigureType VisibilityType { get; set; }

        public SortFilterConfigure GetConfigure(Filter filter)
        {
            Utilities.Constraints.CheckNotNull(filter, "filter");
            return GetConfigure(filter.GetType());
        }

        /// <summary>
        /// The configuration of the filter type; a new one is made from the registered actions.
        /// </summary>
        public SortFilterConfigure GetConfigure(Type filterType)
        {
            Utilities.Constraints.CheckNotNull(filterType, "filterType");
            SortFilterConfigure configure = m_configures.Find(item => item.FilterType == filterType);
            if (configure == null)
            {
                configure = SortFilterRegistrator.CreateConfigure(filterType);
                m_configures.Add(configure);
            }
            return configure;
        }

        /// <summary>
        /// A copy saved as a new profile (own id).
        /// </summary>
        public object Clone()
        {
            SortFilterSettings result = DeepClone();
            result.Id = Guid.NewGuid();
            return result;
        }

        /// <summary>
        /// A working copy of this profile (same id) whose actions can change on their own.
        /// </summary>
        public SortFilterSettings DeepClone()
        {
            SortFilterSettings result = new SortFilterSettings(Name);
            result.Id = Id;
            result.VisibilityType = VisibilityType;
            foreach (SortFilterConfigure configure in m_configures)
            {
                result.m_configures.Add((SortFilterConfigure)configure.Clone());
            }
            return result;
        }
    }
}
