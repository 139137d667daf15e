using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    /// <summary>
    /// Provides methods necessary to manage history sources associated to some point in the Preview History.
    /// </summary>
    public sealed class HistorySourceLoadHistoryHelper : ILoadHistoryHelper
    {
        #region Fields (3)

        private readonly HistorySource m_historySource;
        private readonly HistoricalManager m_manager;
        /// <summary>
        /// The help topic differs from the tag-based helper, so each preview dialog opens its own
        /// help page.
        /// </summary>
        private const string HelpTopicID = "historhda_tag_previewhistory_2";

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="HistorySourceLoadHistoryHelper"/> class.
        /// </summary>
        /// <param name="historySource">The History source to load data from.</param>
        /// <param name="manager">The Historical manager that owns the History source.</param>
        public HistorySourceLoadHistoryHelper(
            HistorySource historySource,
            HistoricalManager manager)
        {
            Constraints.CheckNotNull(historySource, "historySource");
            Constraints.CheckNotNull(manager, "manager");

            m_historySource = historySource;
            m_manager = manager;
        }
        #endregion Constructors

        #region Public Methods (12)

        /// <summary>
        /// Gets the source display name.
        /// </summary>
        /// <returns>Full name of the history source.</returns>
        public string GetSourceFullName()
        {
            // The display name has the form "Tag.Attribute"; for example tag "Pump1" and attribute
            // "Flow" give "Pump1.Flow".
            return m_historySource.Tag + "." + m_historySource.Attribute;
        }

        /// <summary>
        /// Queries historical data for a specific time period.
        /// </summary>
        /// <param name="startDateTime">Beginning of time period.</param>
        /// <param name="endDateTime">End of time period.</param>
        /// <param name="pointsCount">Number of points to query.</param>
        /// <param name="includeBounds">if set to <c>true</c> include Bounding Values.</param>
        /// <param name="values">An array of points that represents the availeble historical data</param>
        /// <param name="loadAttributeName">The attribute name used to load data from HistoryService</param>
        /// <returns>Time elapsed to load data.</returns>
        public TimeSpan LoadHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            // The start, end, count and bounds values are passed through unchanged; isSyncQuery
            // and loadAttributeName are not used.
            return m_manager.GetDataFromHistorySources(m_historySource, startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }
        /// <summary>
        /// Queries reserve historical data for a specific time period.
        /// </summary>
        /// <param name="startDateTime">Beginning of time period.</param>
        /// <param name="endDateTime">End of time period.</param>
        /// <param name="pointsCount">Number of points to query.</param>
        /// <param name="includeBounds">if set to <c>true</c> include Bounding Values.</param>
        /// <param name="values">An array of points that represents the availeble historical data</param>
        /// <param name="loadAttributeName">The attribute name used to load data from HistoryService</param>
        /// <returns>Time elapsed to load data.</returns>
        public TimeSpan LoadReserveHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            // This reads the reserve storage of the source's settings group.
            return m_manager.GetDataFromHistorySourcesFromReserveStorage(m_historySource, startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }
        /// <summary>
        /// Queries reserve historical data from in project storage for a specific time period.
        /// </summary>
        /// <param name="startDateTime">Beginning of time period.</param>
        /// <param name="endDateTime">End of time period.</param>
        /// <param name="pointsCount">Number of points to query.</param>
        /// <param name="includeBounds">if set to <c>true</c> include Bounding Values.</param>
        /// <param name="values">An array of points that represents the availeble historical data</param>
        /// <param name="loadAttributeName">The attribute name used to load data from HistoryService</param>
        /// <returns>Time elapsed to load data.</returns>
        public TimeSpan LoadReserveHistoryFromProject(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            // This reads the reserve storage configured in the project, as LoadReserveHistory does.
            return m_manager.GetDataFromHistorySourcesFromReserveStorage(m_historySource, startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }

        /// <summary>
        /// The caller chooses the reserve path and master storage id, rather than taking them from
        /// this source's settings group.
        /// </summary>
        public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName,string reserveStoragePath, string masterStorageId)
        {
            return m_manager.GetDataHistoryFromAnotherStorage(this.m_historySource, startDateTime, endDateTime, pointsCount, includeBounds, out values, reserveStoragePath, masterStorageId);
        }

        public TimeSpan LoadReserveHistoryFromAnotherGroup(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string storageGroupName)
        {
            // The source is looked up again by name under the named group, so it reads the same
            // signal as stored under other settings.
            string sourceName = m_manager.GetSourceName(m_historySource);
            // The group is resolved only by its display name, so group names need to be unique.
            Guid settingsGroupGuid = m_manager.GetSettingsGroupIdByName(storageGroupName);
            return m_manager.GetDataFromHistorySource(sourceName, settingsGroupGuid, startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }

        /// <summary>
        /// Gets the tag attributes list.
        /// </summary>
        /// <returns>List of the attributes of the Tag Descriptor related to the History source.</returns>
        public List<string> GetTagAttributesList()
        {
            // This always returns an empty list, since a single source has no attribute choices.
            return (new List<string>());
        }
        /// <summary>
        /// Gets the type of the source trend storage.
        /// </summary>
        /// <returns></returns>
        public TrendStorageTypes GetSourceTrendStorageType()
        {
            IHistorySettingsGroupStorage settingsGroupStorage = m_manager.HistorySettingsGroups[m_historySource.SettingsGroupId].HistorySettingsGroupStorage;
            // Compound storage is also the answer for any unrecognised storage type, as the
            // fallback below shows.
            if (settingsGroupStorage.TypeId == HistorySettingsGroupStorage.HistorySettingsGroupCompoundStorage.StorageTypeId)
            {
                return TrendStorageTypes.CompoundStorage;
            }
            else if (settingsGroupStorage.TypeId == HistorySettingsGroupStorage.HistorySettingsGroupFileStorage.StorageTypeId)
            {
                return TrendStorageTypes.FileStorage;
            }
            
            return TrendStorageTypes.CompoundStorage;
        }

        /// <summary>
        /// Gets the master storage path where pens are stored.
        /// </summary>
        /// <returns>The directory path.</returns>
        public string GetMasterStorageId()
        {
            // The settings group id must exist in the manager's collection, otherwise the indexer
            // fails.
            return m_manager.HistorySettingsGroups[m_historySource.SettingsGroupId].HistorySettingsGroupStorage.GetStorageId();
        }
        /// <summary>
        /// Gets the type of if the pen has reservation activated.
        /// </summary>
        /// <returns></returns>
        public bool GetIsTrendReservation()
        {
            IHistorySettingsGroup settingsGroup = m_manager.HistorySettingsGroups[m_historySource.SettingsGroupId];
            return settingsGroup.UseReserveStorage;

        }
        /// <summary>
        /// Gets the types fo the Master storage. ( FileStorage or CompoundStorage(VirtualMemory))
        /// </summary>
        /// <returns></returns>
        public List<string> GetHistorySettingsGroupsName()
        {
            List<string> settingsGroupsNames = new List<string>();
            string SourceName = m_manager.GetSourceName(this.m_historySource);
            foreach (IHistorySettingsGroup historySettingsGroup in m_manager.HistorySettingsGroups)
            {
                // The source's own group is skipped, so the list holds only alternative groups.
                if (!historySettingsGroup.Id.Equals(this.m_historySource.SettingsGroupId))
                {
                    // A group is listed only when this source name also exists in that group; the
                    // result feeds LoadReserveHistoryFromAnotherGroup.
                    if (m_manager.FindHistorySource(SourceName, historySettingsGroup.Id) != null)
                        settingsGroupsNames.Add(historySettingsGroup.Name);

                }
            }

            return settingsGroupsNames;
        }

        /// <summary>
        /// Gets an identifier which identifies the help topic to associate the Preview History dialog.
        /// </summary>
        public string LoadHistoryHelpTopicId
        {
            get { return HelpTopicID; }
        }
        #endregion Public Methods
    }
}
