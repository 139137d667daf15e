using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    /// <summary>
    /// Provides methods necessary to manage history sources associated to some point in the Preview History.
    /// </summary>
    public sealed class TagDecriptorLoadHistoryHelper : ILoadHistoryHelper
    {
        #region Fields (4)

        /// <summary>
        /// Builders are kept rather than sources; a source is created from the matching builder on
        /// each load.
        /// </summary>
        private readonly List<HistorySourceBuilder> m_historySources;
        private readonly HistoricalManager m_manager;
        private const string HelpTopicID = "PreviewTagHistory";

        /// <summary>
        /// Static, so the search key is shared by every instance; it only holds a value between
        /// setting it and the Find call below.
        /// </summary>
        private static string m_loadAttributeName;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="TagDecriptorLoadHistoryHelper"/> class.
        /// </summary>
        /// <param name="historySources">The History sources to load information from.</param>
        /// <param name="manager">The Historical manager that owns the History sources.</param>
        public TagDecriptorLoadHistoryHelper(List<HistorySourceBuilder> historySources, HistoricalManager manager)
        {
            Constraints.CheckNotNull(historySources, "historySources");
            Constraints.CheckNotNull(manager, "manager");

            m_historySources = historySources;
            m_manager = manager;
        }
        #endregion Constructors

        #region Public Methods (5) 

        /// <summary>
        /// Gets the source display name.
        /// </summary>
        /// <returns>Full name of the history source.</returns>
        public string GetSourceFullName()
        {
            // Uses the tag of the first builder, so the list must not be empty; string.Concat
            // turns a null tag into an empty string.
            return string.Concat(m_historySources[0].Tag);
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
            // The incoming name has the form built by GetTagAttributesList, "Attribute | Group",
            // so only the part before the first bar is kept and trimmed. For example "Value |
            // Fast" becomes "Value".
            m_loadAttributeName = loadAttributeName.Split('|')[0].Trim();
            // Find returns the first builder whose attribute matches, so if two groups share an
            // attribute name the first one listed wins. With no match it returns null and the next
            // line throws.
            HistorySourceBuilder historySourceBuilder = m_historySources.Find(FindLoadAttributeName);
            // The key is cleared right after the search so a stale name is not left in the shared
            // static field.
            m_loadAttributeName = string.Empty;
            return m_manager.GetDataFromHistorySources(historySourceBuilder.CreateHistorySource(), startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }

        public TimeSpan LoadReserveHistory(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            return m_manager.GetDataFromHistorySourcesFromReserveStorage(FindHistorySource(loadAttributeName), startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }

        public TimeSpan LoadReserveHistoryFromProject(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName)
        {
            return m_manager.GetDataFromHistorySourcesFromReserveStorage(FindHistorySource(loadAttributeName), startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }

        public TimeSpan LoadReserveHistoryFromAnotherStorage(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string reserveStoragePath, string masterStorageId)
        {
            return m_manager.GetDataHistoryFromAnotherStorage(FindHistorySource(loadAttributeName), startDateTime, endDateTime, pointsCount, includeBounds, out values, reserveStoragePath, masterStorageId);
        }

        public TimeSpan LoadReserveHistoryFromAnotherGroup(DateTime startDateTime, DateTime endDateTime, int pointsCount, bool includeBounds, out AttributeValue[] values, bool isSyncQuery, string loadAttributeName, string storageGroupName)
        {
            string sourceName = m_manager.GetSourceName(FindHistorySource(loadAttributeName));
            Guid settingsGroupGuid = m_manager.GetSettingsGroupIdByName(storageGroupName);
            return m_manager.GetDataFromHistorySource(sourceName, settingsGroupGuid, startDateTime, endDateTime, pointsCount, includeBounds, out values);
        }

        /// <summary>
        /// Gets the type of the source trend storage (of the first attribute's settings group).
        /// </summary>
        public TrendStorageTypes GetSourceTrendStorageType()
        {
            IHistorySettingsGroupStorage settingsGroupStorage = m_manager.HistorySettingsGroups[m_historySources[0].SettingsGroupId].HistorySettingsGroupStorage;
            if (settingsGroupStorage.TypeId == HistorySettingsGroupStorage.HistorySettingsGroupFileStorage.StorageTypeId)
            {
                return TrendStorageTypes.FileStorage;
            }
            return TrendStorageTypes.CompoundStorage;
        }

        public string GetMasterStorageId()
        {
            return m_manager.HistorySettingsGroups[m_historySources[0].SettingsGroupId].HistorySettingsGroupStorage.GetStorageId();
        }

        public bool GetIsTrendReservation()
        {
            return m_manager.HistorySettingsGroups[m_historySources[0].SettingsGroupId].UseReserveStorage;
        }

        /// <summary>
        /// Names of the other settings groups that also hold the first attribute's source.
        /// </summary>
        public List<string> GetHistorySettingsGroupsName()
        {
            List<string> settingsGroupsNames = new List<string>();
            Guid ownGroupId = m_historySources[0].SettingsGroupId;
            string sourceName = m_manager.GetSourceName(m_historySources[0].CreateHistorySource());
            foreach (IHistorySettingsGroup historySettingsGroup in m_manager.HistorySettingsGroups)
            {
                if (!historySettingsGroup.Id.Equals(ownGroupId) && m_manager.FindHistorySource(sourceName, historySettingsGroup.Id) != null)
                    settingsGroupsNames.Add(historySettingsGroup.Name);
            }
            return settingsGroupsNames;
        }

        /// <summary>
        /// The history source of the attribute named in "Attribute | Group" form, as LoadHistory finds it.
        /// </summary>
        private HistorySource FindHistorySource(string loadAttributeName)
        {
            m_loadAttributeName = loadAttributeName.Split('|')[0].Trim();
            HistorySourceBuilder historySourceBuilder = m_historySources.Find(FindLoadAttributeName);
            m_loadAttributeName = string.Empty;
            return (HistorySource)historySourceBuilder.CreateHistorySource();
        }

        /// <summary>
        /// Predicate for List.Find; it compares exactly and case-sensitively against the static
        /// key.
        /// </summary>
        private static bool FindLoadAttributeName(HistorySourceBuilder historySourceBuilder)
        {
            return string.Equals(historySourceBuilder.Attribute, m_loadAttributeName) ? true : false;
        }

        /// <summary>
        /// Gets the tag attributes list.
        /// Gets a list of strings representing the attributes of a Tag.
        /// </summary>
        /// <returns>List of strings of the attributes.</returns>
        public List<string> GetTagAttributesList()
        {
            List<string> attributes = new List<string>();
            foreach (HistorySourceBuilder historySourceBuilder in m_historySources)
            {
                // Each entry is "Attribute | GroupName"; LoadHistory splits on the bar to get the
                // attribute back, so an attribute containing '|' would not round-trip.
                attributes.Add(historySourceBuilder.Attribute + " | " + m_manager.HistorySettingsGroups[historySourceBuilder.SettingsGroupId].Name);
            }
            return attributes;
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
