/*
 * Keeps a list of history sources and a list of settings groups, and answers grouping and lookup
 * queries over them. Sources are grouped by a location key built from their Node, Tag and, for
 * attributes, Attribute, plus a caller-supplied context. They are matched to settings groups by
 * comparing SettingsGroupId with the group Id. Each query rescans the lists and returns new
 * collections, so results reflect the lists' contents at call time.
 */
namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
    using System.Collections.Generic;

    internal sealed class HistorySourceGrouping
    {
        /// <summary>
        /// The caller's lists are kept by reference, so later additions or removals by the caller
        /// show up in every query.
        /// </summary>
        private readonly IList<IHistorySource> m_historySources;
        private readonly IList<IHistorySettingsGroup> m_historySettingsGroups;

        public HistorySourceGrouping(IList<IHistorySource> historySources, IList<IHistorySettingsGroup> historySettingsGroups)
        {
            m_historySources = historySources;
            m_historySettingsGroups = historySettingsGroups;
        }

        public IList<IHistorySource> HistorySources
        {
            get { return m_historySources; }
        }

        public IList<IHistorySettingsGroup> HistorySettingsGroups
        {
            get { return m_historySettingsGroups; }
        }

        /// <summary>
        /// Sources whose keys are equal under AttributeLocationInfo equality share one list, in the
        /// order they appear in m_historySources.
        /// </summary>
        public IDictionary<AttributeLocationInfo, IList<IHistorySource>> GroupHistorySourcesByAttribute(object context)
        {
            var result = new Dictionary<AttributeLocationInfo, IList<IHistorySource>>();

            foreach (var historySource in m_historySources)
            {
                var attributeLocationInfo = new AttributeLocationInfo(historySource.Node, historySource.Tag, historySource.Attribute,
                    context);

                // A list is created only the first time a key is seen; later sources with an equal
                // key are appended to it.
                if (!result.ContainsKey(attributeLocationInfo)) result.Add(attributeLocationInfo, new List<IHistorySource>());

                result[attributeLocationInfo].Add(historySource);
            }

            return result;
        }

        /// <summary>
        /// For each group, scans every source, so cost is groups times sources. Sources whose
        /// SettingsGroupId matches no group appear nowhere in the result.
        /// </summary>
        public IDictionary<IHistorySettingsGroup, IList<IHistorySource>> GroupHistorySourcesBySettingsGroup()
        {
            var result = new Dictionary<IHistorySettingsGroup, IList<IHistorySource>>();

            foreach (var historySettingsGroup in m_historySettingsGroups)
            {
                var historySources = new List<IHistorySource>();
                foreach (var historySource in m_historySources)
                {
                    if (historySource.SettingsGroupId == historySettingsGroup.Id)
                    {
                        historySources.Add(historySource);
                    }
                }

                // A group with no matching sources is left out, so a consumer must not expect
                // every group as a key. A group listed twice makes Add throw on the duplicate key.
                if (historySources.Count > 0)
                {
                    result.Add(historySettingsGroup, historySources);
                }
            }

            return result;
        }

        public IDictionary<TagLocationInfo, IList<IHistorySource>> GroupHistorySourcesByTag(object context)
        {
            var result = new Dictionary<TagLocationInfo, IList<IHistorySource>>();

            foreach (var historySource in m_historySources)
            {
                var tagLocationInfo = new TagLocationInfo(historySource.Node, historySource.Tag, context);

                if (!result.ContainsKey(tagLocationInfo)) result.Add(tagLocationInfo, new List<IHistorySource>());

                result[tagLocationInfo].Add(historySource);
            }

            return result;
        }

        /// <summary>
        /// Returns the first group whose Id matches, or null when no group matches.
        /// </summary>
        public IHistorySettingsGroup GetSettingsGroupOfHistorySource(IHistorySource historySource)
        {
            foreach (var historySettingsGroup in m_historySettingsGroups)
            {
                if (historySource.SettingsGroupId == historySettingsGroup.Id)
                {
                    return historySettingsGroup;
                }
            }

            return null;
        }

        public IList<IHistorySource> GetHistorySourcesOfAttribute(AttributeLocationInfo attributeInfo)
        {
            var result = new List<IHistorySource>();

            foreach (var historySource in m_historySources)
            {
                // The candidate key takes the query's own Context, so context never makes it
                // differ from attributeInfo.
                var currentInfo = new AttributeLocationInfo(historySource.Node, historySource.Tag,
                    historySource.Attribute,
                    attributeInfo.Context);

                if (currentInfo.Equals(attributeInfo))
                    result.Add(historySource);
            }

            return result;
        }

        public IList<IHistorySource> GetHistorySourcesOfTag(TagLocationInfo tagInfo)
        {
            var result = new List<IHistorySource>();

            foreach (var historySource in m_historySources)
            {
                // As in GetHistorySourcesOfAttribute, the query's Context is reused so only Node
                // and Tag can differ.
                var currentInfo = new TagLocationInfo(historySource.Node, historySource.Tag, tagInfo.Context);

                if (currentInfo.Equals(tagInfo))
                    result.Add(historySource);
            }

            return result;
        }
    }
}
