/*
 * Answers questions about how a tag's attributes are recorded in history, using the
 * IHistoricalManager that a tree node exposes as a service. Every instance method first resolves
 * the manager; when there is none, each returns an empty collection or false instead of throwing,
 * while a null tree node throws. Settings-group lookups tie history sources to a tag either by tag
 * name, attribute name and saved hint path, or through FindPensHelper pens. Each source's
 * SettingsGroupId is then turned into a group name. GetHistoryValues reads raw values either from
 * a source chosen by HistoryOwnerId or from a node found by its full name.
 */
namespace Ralvatix.ObjectModel.HistoricalService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ralvatix.ObjectModel.AttributeManaging;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.HistoricalService.Resources;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces.HistoryReaders;
    using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;
    using Ralvatix.ObjectModel.SortingFiltering;
    using Ralvatix.ObjectModel.TagManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;

    /// <summary>
    /// Provides helper methods for using historical service.
    /// </summary>
    public class HistoricalServiceHelperEx : IHistoricalServiceHelperEx
    {
        /// <summary>
        /// Gets the settings group.
        /// </summary>
        /// <param name="tagDescriptor">The tag descriptor.</param>
        /// <param name="treeNodeLocator">The tree node locator.</param>
        /// <param name="treeNode">The tree node.</param>
        /// <returns>The settings group.</returns>
        public Dictionary<string, List<string>> GetSettingsGroup(TagDescriptor tagDescriptor, ObjectTreeNodeLocator treeNodeLocator, ObjectTreeNode treeNode)
        {
            IHistoricalManager historicalManager = GetService(treeNode);

            if (historicalManager == null)
            {
                return new Dictionary<string, List<string>>();
            }

            // Keys are group names and values are the tag's attribute names recorded in that
            // group; for attributes A and B where A is in groups G1 and G2 and B only in G1, the
            // result is {G1: [A, B], G2: [A]}. A tag with no matching sources yields an empty
            // dictionary.
            var settingsGroup = new Dictionary<string, List<string>>();

            foreach (AttributeDescriptor attributeDescriptor in tagDescriptor.AttributeDescriptors)
            {
                foreach (string groupName in GetGroupNamesForAttributeDescriptor(treeNodeLocator, historicalManager, tagDescriptor, attributeDescriptor))
                {
                    if (!settingsGroup.ContainsKey(groupName))
                    {
                        settingsGroup.Add(groupName, new List<string>());
                    }

                    settingsGroup[groupName].Add(attributeDescriptor.Name);
                }
            }

            return settingsGroup;
        }

        /// <inheritdoc />
        public bool TagIsHasPens(TagDescriptor tagDescriptor, ObjectTreeNode treeNode)
        {
            IHistoricalManager historicalManager = GetService(treeNode);

            if (historicalManager == null)
            {
                return false;
            }

            // Pens are the history sources FindPensHelper matches to this tag, so the answer is
            // true as soon as there is at least one.
            var pens = FindPensHelper.FindTagPens(tagDescriptor, historicalManager.HistorySources, historicalManager.HistorySettingsGroups);
            if (pens.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public IList<string> GetTagHistorySettingsGroup(TagDescriptor tagDescriptor, ObjectTreeNode treeNode)
        {
            IHistoricalManager historicalManager = GetService(treeNode);

            if (historicalManager == null)
            {
                return new List<string>();
            }

            var settingsGroup = new List<string>();

            var pens = FindPensHelper.FindTagPens(tagDescriptor, historicalManager.HistorySources, historicalManager.HistorySettingsGroups);
            foreach (HistorySourceBuilder pen in pens)
            {
                // Each pen adds its group's name, so two pens in the same group give that name
                // twice. Pens whose group id matches no group, or a group with an empty name, add
                // nothing.
                var settingsGroupName = GetSettingsGroupNameById(historicalManager, pen);
                if (!string.IsNullOrEmpty(settingsGroupName))
                {
                    settingsGroup.Add(settingsGroupName);
                }
            }

            return settingsGroup;
        }

        /// <inheritdoc />
        public IList<string> GetSettingsGroupNames(IServiceProvider serviceProvider)
        {
            // Unlike the other members, this one takes any service provider rather than a tree
            // node and returns an empty list when no historical manager is offered; names keep the
            // order of the HistorySettingsGroups collection.
            var historicalManager = (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
            var names = new List<string>();
            if (historicalManager == null)
            {
                return names;
            }

            foreach (IHistorySettingsGroup historySettingsGroup in historicalManager.HistorySettingsGroups)
            {
                names.Add(historySettingsGroup.Name);
            }

            return names;
        }

        /// <inheritdoc />
        public List<AttributeValue> GetHistoryValues(ObjectTreeNode rootNode, HistoryTagInfo historyTagInfo, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds)
        {
            // The manager is used as the concrete HistoricalManager for the node, runtime and
            // reader queries below. Any path that finds no source, group, node or reader falls
            // through to the empty list at the end.
            var manager = (HistoricalManager)GetService(rootNode);
            if (manager != null)
            {
                // A non-empty HistoryOwnerId selects a configured history source by id; an empty
                // Guid means the tag is located by object name, tag name and attribute name
                // instead.
                if (!historyTagInfo.HistoryOwnerId.Equals(Guid.Empty))
                {
                    IHistorySource source = null;
                    // The loop does not stop at a match, so if several sources share the id the
                    // last one is kept.
                    foreach (IHistorySource historySource in manager.HistorySources)
                    {
                        if (historySource.Id.Equals(historyTagInfo.HistoryOwnerId))
                        {
                            source = historySource;
                        }
                    }

                    if (source != null)
                    {
                        IHistorySettingsGroupCollection groups = manager.HistorySettingsGroups;
                        string name = null;
                        // The same holds for groups: the last group whose Id equals the source's
                        // SettingsGroupId supplies the name, and a missing or empty name ends the
                        // lookup with no values.
                        foreach (IHistorySettingsGroup historySettingsGroup in groups)
                        {
                            if (historySettingsGroup.Id.Equals(source.SettingsGroupId))
                            {
                                name = historySettingsGroup.Name;
                            }
                        }

                        if (!string.IsNullOrEmpty(name))
                        {
                            // The source's node, tag and attribute are resolved against rootNode,
                            // and the runtime found for that group name is wrapped in a
                            // synchronous reader.
                            ITaggedObjectTreeNode node = manager.GetObjectTreeNode(source.Node, source.Tag, source.Attribute, rootNode);
                            HistorySourceRuntime runtime = manager.QueryHistorySourceRuntime(node, source.Tag, source.Attribute, name);

                            if (runtime != null)
                            {
                                var syncReader = new HistorySyncReaderWrapper(runtime);
                                AttributeValue[] attributeValues;
                                // numberOfValues is passed as the count in both branches.
                                syncReader.ReadRaw(startTime, endTime, numberOfValues, bounds, out attributeValues);
                                return new List<AttributeValue>(attributeValues);
                            }
                        }
                    }
                }
                else
                {
                    var browser = new ObjectModelBrowser(rootNode);
                    var path = historyTagInfo.ObjectName;
                    browser.GoToNodeWithFullName(path);
                    // The cast is direct: a null node passes on to the check below, while a node
                    // that is not an ITaggedObjectTreeNode raises InvalidCastException.
                    var nodW = (ITaggedObjectTreeNode)browser.Node;
                    if (nodW != null)
                    {
                        IHistorySyncReaderEx historySyncReader = manager.QueryTaggedObjectSyncReader(nodW, historyTagInfo.TagName, historyTagInfo.AttributeName);
                        if (historySyncReader != null)
                        {
                            AttributeValue[] attributeValues;
                            historySyncReader.ReadRaw(startTime, endTime, numberOfValues, bounds, out attributeValues);
                            return new List<AttributeValue>(attributeValues);
                        }
                    }
                }
            }

            return new List<AttributeValue>();
        }

        /// <summary>
        /// Throws when the node is null but returns null when the node offers no
        /// IHistoricalManager; the public methods rely on that null to return empty results. The
        /// node must implement IServiceProvider for the cast to succeed.
        /// </summary>
        private static IHistoricalManager GetService(ObjectTreeNode treeNode)
        {
            ObjectTreeNode clientTreeNode = treeNode;

            if (treeNode == null)
            {
                throw new Exception(Strings.HistoricalServiceNotFound);
            }

            return ((IServiceProvider)clientTreeNode).GetService(typeof(IHistoricalManager)) as IHistoricalManager;
        }

        /// <summary>
        /// Collects the SettingsGroupId of every source whose attribute, tag and node hint path all
        /// match, then returns the names of groups with those ids. The names come from one pass
        /// over the group collection, so a group reached through several matching sources is named
        /// once.
        /// </summary>
        private static List<string> GetGroupNamesForAttributeDescriptor(ObjectTreeNodeLocator treeNodeLocator, IHistoricalManager historicalManager, TagDescriptor tagDescriptor, AttributeDescriptor attributeDescriptor)
        {
            var settingsGroupsIds = new List<Guid>();
            foreach (IHistorySource historySource in historicalManager.HistorySources)
            {
                if (historySource.Attribute == attributeDescriptor.Name && historySource.Tag == tagDescriptor.Name && historySource.Node.SavedHintPath == treeNodeLocator.SavedHintPath)
                {
                    settingsGroupsIds.Add(historySource.SettingsGroupId);
                }
            }

            var groupNames = new List<string>();
            foreach (IHistorySettingsGroup settingsGroup in historicalManager.HistorySettingsGroups)
            {
                if (settingsGroupsIds.Contains(settingsGroup.Id))
                {
                    groupNames.Add(settingsGroup.Name);
                }
            }

            return groupNames;
        }

        /// <summary>
        /// Gets settings groups name.
        /// </summary>
        /// <param name="historicalManager">The historical manager.</param>
        /// <param name="historySourceBuilder">The historical source.</param>
        /// <returns>The settings group name.</returns>
        public static string GetSettingsGroupNameById(IHistoricalManager historicalManager, HistorySourceBuilder historySourceBuilder)
        {
            // Returns the name of the first group whose Id equals the builder's SettingsGroupId,
            // or null when none does. The foreach casts each item to the concrete
            // HistorySettingsGroup.
            foreach (HistorySettingsGroup historySettingsGroup in historicalManager.HistorySettingsGroups)
            {
                if (historySettingsGroup.Id == historySourceBuilder.SettingsGroupId)
                {
                    return historySettingsGroup.Name;
                }
            }

            return null;
        }
    }
}
