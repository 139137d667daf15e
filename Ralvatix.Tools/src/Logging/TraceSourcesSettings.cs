/*
 * Holds per-source log settings as immutable name and level pairs and keeps them in a collection
 * owned by a LogGlobalConfigurationItem. Each TraceSourceSettings fixes its trace source name and
 * SourceLevels when it is built. The collection adds a string indexer to its OwnedCollection base:
 * reading finds an entry by name, and writing replaces the entry with the same name or appends a
 * new one.
 */
namespace Ralvatix.Tools.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using Ralvatix.Tools.Collections;
    using Ralvatix.Tools.Synchronization;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Represents an object that encapsulates log settings for a trace source.
    /// </summary>
    public class TraceSourceSettings
    {
        #region Constructors
        /// <summary>
        /// The name is validated by Constraints.CheckNotNullOrEmpty before it is stored. There are
        /// no setters, so changing a level means storing a new instance through the collection's
        /// indexer.
        /// </summary>
        public TraceSourceSettings(string name, SourceLevels levels)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            m_name = name;
            m_levels = levels;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets source name.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Gets levels.
        /// </summary>
        public SourceLevels SourceLevels
        {
            get { return m_levels; }
        }
        #endregion

        #region Private Memebrs
        private readonly string m_name;
        private readonly SourceLevels m_levels;
        #endregion
    }

    /// <summary>
    /// Represents a type-safe collection of <see cref="TraceSourceSettings"/> objects.
    /// </summary>
    public class TraceSourceSettingsCollection : OwnedCollection<TraceSourceSettings, MultyThreadSynchronizer, LogGlobalConfigurationItem>
    {
        public TraceSourceSettingsCollection(LogGlobalConfigurationItem owner,
                                             IList<TraceSourceSettings> items, MultyThreadSynchronizer synchronizerType)
            : base(owner, items, synchronizerType)
        { }

        /// <summary>
        /// Gets or sets a <see cref="TraceSourceSettings"/> with the match source <paramref name="name"/>.
        /// </summary>
        /// <value>The <see cref="TraceSourceSettings"/>.</value>
        public TraceSourceSettings this[string name]
        {
            get
            {
                // A linear scan that returns the first match. string.Equals is ordinal and
                // case-sensitive here, so "App" and "app" are different sources. A missing name,
                // null included, returns null.
                foreach(TraceSourceSettings sourceSettings in InnerList)
                {
                    if(sourceSettings.Name.Equals(name))
                    {
                        return sourceSettings;
                    }
                }
                return null;
            }

            set
            {
                Constraints.CheckNotNull(value, "value");
                // The key comes from value.Name; the name written in the brackets is not used. A
                // match is replaced in place and keeps its position, so names stay unique as long
                // as entries only enter through this setter.
                for(int i = 0; i < InnerList.Count; ++i)
                {
                    if(InnerList[i].Name.Equals(value.Name))
                    {
                        InnerList[i] = value;
                        return;
                    }
                }
                InnerList.Add(value);
            }
        }
    }
}
