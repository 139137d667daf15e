/*
 * Deletes one point from the trend storage of the history source, among a tag's history source
 * builders, whose Attribute equals the given name. The name reaches the List.Find predicate
 * through a static field that is set just before the search and reset to empty after it. The
 * builder that is found creates the history source, which is passed to the manager together with
 * the point.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
    public sealed class TagDecriptorPointDeleteHistoryHelper : IPointDeleteFromHistoryHelper
    {
        #region Fields (3)

        private readonly List<HistorySourceBuilder> m_historySources;
        private readonly HistoricalManager m_manager;

        /// <summary>
        /// Shared by all instances. It holds the name only while Find runs, because the static
        /// predicate takes no extra argument.
        /// </summary>
        private static string m_loadAttributeName;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="TagDecriptorPointDeleteHistoryHelper"/> class.
        /// </summary>
        /// <param name="historySources">The History sources.</param>
        /// <param name="manager">The manager.</param>
        public TagDecriptorPointDeleteHistoryHelper(List<HistorySourceBuilder> historySources, HistoricalManager manager)
        {
            Constraints.CheckNotNull(historySources, "historySources");
            Constraints.CheckNotNull(manager, "manager");

            m_historySources = historySources;
            m_manager = manager;
        }
        #endregion Constructors

        #region Public Methods (1) 

        /// <summary>
        /// Removes the point form trend storage.
        /// </summary>
        /// <param name="pointValue">The point value.</param>
        public void DeletePointFormTrendStorage(AttributeValue pointValue, string loadAttributeName)
        {
            // The name is matched as given, with no split at '|'.
            m_loadAttributeName = loadAttributeName;
            HistorySourceBuilder historySourceBuilder = m_historySources.Find(FindLoadAttributeName);
            m_loadAttributeName = string.Empty;
            IHistorySource historySource = historySourceBuilder.CreateHistorySource();
            m_manager.DeletePointFormTrendStorage((HistorySource)historySource, pointValue);
        }

        private static bool FindLoadAttributeName(HistorySourceBuilder historySourceBuilder)
        {
            // string.Equals compares ordinally and case-sensitively, and two nulls count as equal.
            return string.Equals(historySourceBuilder.Attribute, m_loadAttributeName) ? true : false;
        }
        #endregion Public Methods
    }
}
