/*
 * Serves history reads for remote callers: each ReadRaw or ReadInterpolated call gets a cached
 * reader entry keyed by project item, locator, tag, attribute and settings group, reads through it
 * and packs the result into a byte array. Entries are reference-counted. The dictionary holds one
 * reference and each running call holds another, so a reader is disposed only after the cache and
 * every caller have released it. A timer started in the constructor fires every 30 seconds on a
 * timer thread and evicts entries that are idle longer than 30 seconds or no longer active, so the
 * dictionary is guarded by lock(this). The other methods pass settings-group lookups and
 * external-resource loading control to the project item's historical manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Timer = System.Timers.Timer;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Server
{
    internal class HistoricalServer : MarshalByRefObject
    {
        #region Nested types
        /// <summary>
        /// Value-type cache key: two ids are equal only when all five parts match, with strings
        /// compared by ordinal String.Equals and the locator by its own Equals. The constructor
        /// rejects a null locator or group name and an empty tag or attribute, but accepts an empty
        /// group name.
        /// </summary>
        struct HistoryReaderId
        {
            #region Fields
            private Guid m_projectItemId;
            private readonly ObjectTreeNodeLocator m_locator;
            private readonly string m_tag;
            private readonly string m_attribute;
            private readonly string m_historySettingsGroupName;
            #endregion

            #region Constructors
            public HistoryReaderId(Guid projectItemId, ObjectTreeNodeLocator locator, string tag, string attribute, string historySettingsGroupName)
            {
                Constraints.CheckNotNull(locator, "locator");
                Constraints.CheckNotNullOrEmpty(tag, "tag");
                Constraints.CheckNotNullOrEmpty(attribute, "attribute");
                Constraints.CheckNotNull(historySettingsGroupName, "historySettingsGroupName");

                m_projectItemId = projectItemId;
                m_locator = locator;
                m_tag = tag;
                m_attribute = attribute;
                m_historySettingsGroupName = historySettingsGroupName;
            }
            #endregion

            #region Methods
            public override int GetHashCode()
            {
                // XOR of the five part hashes; equal keys always hash alike because == compares
                // exactly these parts, though swapped tag and attribute values give the same hash
                // and are told apart only by ==.
                return m_projectItemId.GetHashCode() ^
                    m_locator.GetHashCode() ^
                    m_tag.GetHashCode() ^
                    m_attribute.GetHashCode() ^
                    m_historySettingsGroupName.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                // A boxed HistoryReaderId is unboxed and compared part by part; any other type, or
                // null, gives false.
                return obj is HistoryReaderId && this == (HistoryReaderId)obj;
            }

            public static bool operator == (HistoryReaderId left, HistoryReaderId right)
            {
                return
                    left.m_projectItemId.Equals(right.m_projectItemId) &&
                    left.m_locator.Equals(right.m_locator) &&
                    left.m_tag.Equals(right.m_tag) &&
                    left.m_attribute.Equals(right.m_attribute) &&
                    left.m_historySettingsGroupName.Equals(right.m_historySettingsGroupName);
            }

            public static bool operator != (HistoryReaderId left, HistoryReaderId right)
            {
                return !(left == right);
            }
            #endregion
        }

        /// <summary>
        /// Wraps one underlying reader with a reference count and a last-access time. The counter
        /// starts at 1, which stands for the server dictionary's own reference; AddReference and
        /// Release are interlocked, and the release that brings the count to zero disposes the
        /// reader.
        /// </summary>
        sealed class HistorySyncReaderEntry : IHistorySyncReaderEx
        {
            #region Fields
            private readonly IHistoricalManager m_manager;
            /// <summary>
            /// Volatile so that request threads and the timer thread see Dispose setting it to
            /// null; each member copies it into a local once, so a concurrent Dispose cannot null
            /// it between the check and the call.
            /// </summary>
            private volatile IHistorySyncReaderEx m_reader;
            private DateTime m_lastAccessTime;           
            private int m_referenceCounter = 1;
            #endregion

            #region Constructors
            public HistorySyncReaderEntry(Guid projectItemId, ObjectTreeNodeLocator locator, string tag, string attribute, string historySettingsGroupName)
            {
                Constraints.CheckNotNull(locator, "locator");
                Constraints.CheckNotNullOrEmpty(tag, "tag");
                Constraints.CheckNotNullOrEmpty(attribute, "attribute");
                Constraints.CheckNotNull(historySettingsGroupName, "historySettingsGroupName");

                // The project item must expose an IHistoricalManager service; without one, or when
                // the manager returns no reader for this combination, construction fails with
                // ObjectModelServerException and nothing is cached.
                IProjectItem projectItem = ProjectStructure.GetProjectItem(projectItemId);              
                m_manager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));

                if (m_manager == null)
                {
                    throw new ObjectModelServerException(Strings.HistoricalManagerNotSupported);
                }

                m_reader = m_manager.QueryHistorySyncReader(locator, null, tag, attribute, historySettingsGroupName);
                if (m_reader == null)
                {
                    throw new ObjectModelServerException(StringUtilities.Format(Strings.HistoricalManagerNoReaderFor, projectItem.Name, locator.SavedHintPath, tag, attribute));
                }
                
                // Starts the idle clock at creation, so a new entry that is never read still
                // expires after the lease interval.
                m_lastAccessTime = DateTime.UtcNow;
            }
            #endregion

            #region Properties
            public DateTime LastAccessTime
            {
                get
                {
                    // Locking here and around the writes in the read methods keeps the timer
                    // thread from seeing a half-written DateTime, whose 8 bytes are not guaranteed
                    // to be written in one step.
                    lock (this)
                    {
                        return m_lastAccessTime;
                    }
                }
            }

            public bool IsActive
            {
                get
                {
                    // Unlike IsDisposed, this also gives false when the wrapped reader was
                    // disposed elsewhere, which makes GetEntry replace the entry and the timer
                    // evict it.
                    IHistorySyncReader reader = m_reader;
                    return reader != null && !reader.IsDisposed;
                }
            }
            #endregion

            #region Methods
            public void AddReference()
            {
                Interlocked.Increment(ref m_referenceCounter);
            }

            public void Release()
            {
                // Example: a new entry is at 1, GetEntry raises it to 2, the request's Release
                // lowers it to 1, and the timer's eviction Release brings it to 0 and disposes the
                // reader; if eviction happens during a read, disposal waits for the request's
                // Release.
                if (Interlocked.Decrement(ref m_referenceCounter) == 0)
                {
                    Dispose();
                }
            }
            #endregion

            #region IHistorySyncReader implementation
            public bool IsDisposed
            {
                get { return m_reader == null; }
            }

            public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
            {
                // Passes count 0, which ReadRaw's parameter documentation treats as no limit on
                // the number of values.
                ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
            }

            public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                
                lock (this)
                {
                    // Every read refreshes the access time that CheckSyncReaders compares against
                    // MaxLeasingIntervalSeconds.
                    m_lastAccessTime = DateTime.UtcNow;
                }

                IHistorySyncReader reader = m_reader;
                if (reader != null)
                {
                    reader.ReadRaw(startTime, endTime, count, isReturnBounds, out attributes);
                }
                else
                {
                    // After Dispose, reads return an empty array instead of failing.
                    attributes = new AttributeValue[0];
                }
            }
            #endregion

            #region IHistorySyncReaderEx implementation
            public IList<AttributeValue> ReadInterpolated(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode)
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                
                lock (this)
                {
                    m_lastAccessTime = DateTime.UtcNow;
                }

                IHistorySyncReader reader = m_reader;
                if (reader != null)
                {
                    // Interpolation runs over the wrapped reader directly, bypassing this entry's
                    // ReadRaw, so the access time is refreshed once per call.
                    return InterpolatedHistoryDataHelper.ReadInterpolated(reader, startTime, endTime, count, isReturnBounds, intervalsCount, splitMode);
                }

                return new List<AttributeValue>(0);
            }
            #endregion

            #region IDisposable implementation
            public void Dispose()
            {
                IHistorySyncReader reader = m_reader;
                if (reader != null)
                {
                    reader.Dispose();
                }

                // Setting the field to null is what makes IsDisposed and IsActive report the entry
                // as finished; a later Dispose finds null and does nothing.
                m_reader = null;
            }
            #endregion
        }
        #endregion

        #region Constructors
        public HistoricalServer()
        {
            // With a 30000 ms interval and a 30-second lease, an idle entry is evicted between 30
            // and about 60 seconds after its last read.
            m_leasingTimer.Interval = 30000;
            m_leasingTimer.Elapsed += OnLeasingTimer;
            m_leasingTimer.Start();
        }
        #endregion

        #region Methods
        /// <summary>
        /// A null lease makes .NET Remoting keep this object alive indefinitely, so the cache and
        /// timer are not torn down when a lease runs out.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public byte[] ReadRaw(Guid projectItemId, ObjectTreeNodeLocator locator, String tag, String attribute, String historySettingsGroupName, DateTime startTime, DateTime endTime, int count, bool isReturnBounds)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            // Starts as null so the finally block releases only a reference that GetEntry actually
            // took; if GetEntry throws, nothing is released.
            HistorySyncReaderEntry entry = null;
            try
            {
                entry = GetEntry(projectItemId, locator, tag, attribute, historySettingsGroupName);
                AttributeValue[] attributes;
                entry.ReadRaw(startTime, endTime, count, isReturnBounds, out attributes);

                return RemoteSyncReaderHelper.Pack(attributes);
            }
            finally
            {
                if (entry != null)
                {
                    // Drops the reference GetEntry added; the dictionary's own reference keeps the
                    // reader open for later calls until the timer evicts it.
                    entry.Release();
                }
            }
        }

        public IHistorySettingsGroup CheckSetingsGroupExists(string settingsGroupName, Guid projectItemId)
        {
            var projectItem = ProjectStructure.GetProjectItem(projectItemId);
            // When the project item lookup returns null, the method returns null rather than
            // throwing.
            if (projectItem != null)
            {
                var manager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));

                // A blank or whitespace-only name selects the manager's default group; any other
                // name must match a group name exactly, by case-sensitive ordinal comparison, or
                // the result is null.
                if (string.IsNullOrEmpty(settingsGroupName.Trim()))
                    settingsGroupName = manager.HistorySettingsGroups.DefaultHistorySettingsGroupName;

                return manager.HistorySettingsGroups.FirstOrDefault(x => x.Name == settingsGroupName);
            }

            return null;
        }

        public byte[] ReadInterpolated(Guid projectItemId, ObjectTreeNodeLocator locator, String tag, String attribute, String historySettingsGroupName, DateTime startTime, DateTime endTime, Int32 count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            
            HistorySyncReaderEntry entry = null;
            try
            {
                entry = GetEntry(projectItemId, locator, tag, attribute, historySettingsGroupName);
                IList<AttributeValue> attributes = entry.ReadInterpolated(startTime, endTime, count, isReturnBounds, intervalsCount, splitMode);

                return RemoteSyncReaderHelper.Pack(attributes);
            }
            finally
            {
                if (entry != null)
                {
                    entry.Release();
                }
            }
        }

        /// <summary>
        /// Each external-resource method here finds the project item, historical manager and
        /// loading controller afresh on every call and keeps no state; the three status queries
        /// read a flag, and the last two start or cancel loading.
        /// </summary>
        public bool IsLoadingDataFromExternalResources(Guid projectItemId, String historySettingsGroupName)
        {
            var projectItem = ProjectStructure.GetProjectItem(projectItemId);
            var historicalManager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            var externalController = historicalManager.QueryExternalResourcesLoadingController(historySettingsGroupName);
            return externalController.IsLoading;
        }

        public bool IsLoadedDataFromExternalResources(Guid projectItemId, String historySettingsGroupName)
        {
            var projectItem = ProjectStructure.GetProjectItem(projectItemId);
            var historicalManager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            var externalController = historicalManager.QueryExternalResourcesLoadingController(historySettingsGroupName);
            return externalController.IsLoaded;
        }

        public bool IsErrorWhenLoadingFromExternalResources(Guid projectItemId, String historySettingsGroupName)
        {
            var projectItem = ProjectStructure.GetProjectItem(projectItemId);
            var historicalManager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            var externalController = historicalManager.QueryExternalResourcesLoadingController(historySettingsGroupName);
            return externalController.IsErrorWhenLoading;
        }

        public void LoadDataFromExternalResources(Guid projectItemId, String historySettingsGroupName)
        {
            // Unlike the status queries, the methods that start or cancel loading apply the host
            // language to the thread first.
            HostConfiguration.Instance.ApplyLanguageToThread();

            var projectItem = ProjectStructure.GetProjectItem(projectItemId);
            var historicalManager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            var externalController = historicalManager.QueryExternalResourcesLoadingController(historySettingsGroupName);
            externalController.LoadData();
        }

        public void CancelLoadDataFromExternalResources(Guid projectItemId, String historySettingsGroupName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var projectItem = ProjectStructure.GetProjectItem(projectItemId);
            var historicalManager = (IHistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            var externalController = historicalManager.QueryExternalResourcesLoadingController(historySettingsGroupName);
            externalController.CancelLoadingData();
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Lookup, replacement and AddReference all run under lock(this), the same lock
        /// CheckSyncReaders holds while removing entries; with the increment outside it, the timer
        /// could release the dictionary's reference first, bring the count to 0 and dispose the
        /// reader just handed out.
        /// </summary>
        private HistorySyncReaderEntry GetEntry(Guid projectItemId,
            ObjectTreeNodeLocator locator, String tag, String attribute, 
            String historySettingsGroupName)
        {
            HistorySyncReaderEntry entry;
            lock (this)
            {
                // Building the key checks the arguments, so invalid input throws before the
                // dictionary is touched.
                HistoryReaderId id = new HistoryReaderId(projectItemId, locator, tag, attribute, historySettingsGroupName);
                if (!m_syncReaders.TryGetValue(id, out entry))
                {
                    // The entry constructor, which opens the reader, runs while the lock is held,
                    // so new entries are created one at a time.
                    entry = new HistorySyncReaderEntry(projectItemId, locator, tag, attribute, historySettingsGroupName);
                    m_syncReaders[id] = entry;
                }
                else
                {
                    // An entry whose reader has been disposed is replaced under the same key
                    // rather than returned.
                    if (!entry.IsActive)
                    {
                        m_syncReaders.Remove(id);
                        entry = new HistorySyncReaderEntry(projectItemId, locator, tag, attribute, historySettingsGroupName);
                        m_syncReaders[id] = entry;
                    }
                }

                entry.AddReference();
            }

            return entry;
        }

        private void CheckSyncReaders()
        {
            // Expired entries are collected first because the dictionary cannot be changed while
            // it is being enumerated.
            List<KeyValuePair<HistoryReaderId, HistorySyncReaderEntry>> expiredEntries = new List<KeyValuePair<HistoryReaderId, HistorySyncReaderEntry>>(m_syncReaders.Count);
            lock (this)
            {
                foreach (KeyValuePair<HistoryReaderId, HistorySyncReaderEntry> entry in m_syncReaders)
                {
                    TimeSpan time = DateTime.UtcNow - entry.Value.LastAccessTime;
                    // An entry expires when it has been idle for more than 30 seconds or is no
                    // longer active; an entry read 29 seconds ago stays until the next tick.
                    if ((time.TotalSeconds > MaxLeasingIntervalSeconds) || (!entry.Value.IsActive))
                    {
                        expiredEntries.Add(entry);
                    }
                }

                foreach (KeyValuePair<HistoryReaderId, HistorySyncReaderEntry> entry in expiredEntries)
                {
                    m_syncReaders.Remove(entry.Key);
                }
            }

            // The dictionary's references are released after the lock is left, so readers are
            // disposed without holding the server lock; entries still used by a request stay open
            // until that request releases them.
            foreach (KeyValuePair<HistoryReaderId, HistorySyncReaderEntry> entry in expiredEntries)
            {
                entry.Value.Release();
            }
        }

        private void OnLeasingTimer(object sender, EventArgs e)
        {
            // This runs on the timer's thread rather than a request thread, so the language is
            // applied here before eviction.
            HostConfiguration.Instance.ApplyLanguageToThread();

            CheckSyncReaders();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Compared with the seconds since an entry's last read; it works together with the 30000
        /// ms timer interval set in the constructor.
        /// </summary>
        private const int MaxLeasingIntervalSeconds = 30;
        /// <summary>
        /// Guarded by lock(this); holds one reference to each entry it contains.
        /// </summary>
        private readonly Dictionary<HistoryReaderId, HistorySyncReaderEntry> m_syncReaders = new Dictionary<HistoryReaderId, HistorySyncReaderEntry>();
        private readonly Timer m_leasingTimer = new Timer();
        #endregion
    }
}
