/*
 * Finds the history sources that belong to a tag, or to every tag under an object tree node. Each
 * source is identified by four values: tree node id, tag name, attribute name and settings group
 * id. The public finders that take settings groups first index the given sources by these four
 * values through GetHistorySourcesMap. They then build the same key for each attribute of a tag
 * and each group, look it up, and wrap each hit in a HistorySourceBuilder. FindTaggetObjectPens
 * does this for every tagged node of a subtree, while FindTagPens2 filters the raw sources by node
 * and tag only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Static-only helper. A tag's node is reached as tagDescriptor.Owner.Owner and cast to
    /// ObjectTreeNode, and that node's Id is the node part of every key built here.
    /// </summary>
    internal class FindPensHelper
    {
        /// <summary>
        /// Results are ordered by attribute, then by group within each attribute. A pair with no
        /// matching source adds nothing. A null descriptor or a null or empty source list yields an
        /// empty list, and the map is rebuilt on every call.
        /// </summary>
        public static List<HistorySourceBuilder> FindTagPens(TagDescriptor tagDescriptor, IList<IHistorySource> histSources, IList<IHistorySettingsGroup> settingsGroups)
        {
            List<HistorySourceBuilder> result = new List<HistorySourceBuilder>();

            if (tagDescriptor != null && histSources != null && histSources.Count > 0)
            {
                ObjectTreeNode node = (ObjectTreeNode) tagDescriptor.Owner.Owner;
                // Indexing once turns each attribute-group pair into a single dictionary lookup
                // instead of a scan of histSources.
                Dictionary<HistorySourceInfo, IHistorySource> map = GetHistorySourcesMap(histSources);

                foreach (AttributeDescriptor attribute in tagDescriptor.AttributeDescriptors)
                    foreach (IHistorySettingsGroup group in settingsGroups)
                    {
                        HistorySourceInfo info = new HistorySourceInfo(node.Id, tagDescriptor.Name, attribute.Name, group.Id);
                        IHistorySource source;

                        if (map.TryGetValue(info, out source))
                            result.Add(new HistorySourceBuilder(source));
                    }
            }

            return result;
        }

        /// <summary>
        /// Unlike FindTagPens, this matches only the node id and tag name. It therefore returns the
        /// sources for every attribute and every settings group of the tag, in histSources order,
        /// as the sources themselves rather than builders.
        /// </summary>
        public static IList<IHistorySource> FindTagPens2(TagDescriptor tagDescriptor, IList<IHistorySource> histSources)
        {
            if (tagDescriptor != null && histSources != null && histSources.Count > 0)
            {
                var node = (ObjectTreeNode)tagDescriptor.Owner.Owner;

                return histSources
                    .Where(source => node.Id.Equals(source.Node.TreeNodeId)
                                     && source.Tag.Equals(tagDescriptor.Name))
                    .ToList();
            }

            return new List<IHistorySource>();
        }

        /// <summary>
        /// Collects builders for every tag of every tagged node reached from node, once per group
        /// in settingsGroup. A null node or a null source list gives an empty list.
        /// </summary>
        public static List<HistorySourceBuilder> FindTaggetObjectPens(ObjectTreeNode node, IList<IHistorySource> histSources, IList<IHistorySettingsGroup> settingsGroup)
        {
            List<HistorySourceBuilder> list = new List<HistorySourceBuilder>();
            if (histSources != null && node != null)
            {
                // The map is built once here and shared by the whole recursion.
                Dictionary<HistorySourceInfo, IHistorySource> hsMap = GetHistorySourcesMap(histSources);
                RecursiveFindPensChildTags(node, hsMap, list, settingsGroup);
            }
            return list;
        }

        /// <summary>
        /// Single-group form used by the recursion; it takes the prebuilt map instead of a source
        /// list. For a tag with attributes X and Y, it makes two lookups and returns zero, one or
        /// two builders.
        /// </summary>
        private static List<HistorySourceBuilder> FindTagPens(TagDescriptor tagDescriptor, IDictionary<HistorySourceInfo, IHistorySource> histInfos, IHistorySettingsGroup group)
        {
            List<HistorySourceBuilder> result = new List<HistorySourceBuilder>();
            if (tagDescriptor != null && histInfos != null)
            {
                ObjectTreeNode owner = (ObjectTreeNode)tagDescriptor.Owner.Owner;
                foreach (AttributeDescriptor attribute in tagDescriptor.AttributeDescriptors)
                {
                    HistorySourceInfo info = new HistorySourceInfo(owner.Id, tagDescriptor.Name, attribute.Name, group.Id);
                    IHistorySource target;
                    if (histInfos.TryGetValue(info, out target))
                    {
                        result.Add(new HistorySourceBuilder(target));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Find all history sources (HSS)
        /// for tag's attributes (AD) in current object node (ObjectTreeNode).
        /// Search is based on comparison with HistorySources (HS).
        /// </summary>
        private static void RecursiveFindPensChildTags(ObjectTreeNode node,
            IDictionary<HistorySourceInfo, IHistorySource> histInfos,
            ICollection<HistorySourceBuilder> buildersSelected,
            IEnumerable<IHistorySettingsGroup> settingsGroup)
        {
            // Only tagged nodes are processed. When this cast fails, the method returns without
            // visiting that node's children, so nothing below an untagged node is searched.
            ITaggedObjectTreeNode taggedObjectNode = node as ITaggedObjectTreeNode;
            if (taggedObjectNode != null)
            {
                // A tagged node without a stored object contributes no tags, but its children are
                // still visited below.
                if (taggedObjectNode.StoredObject != null)
                {
                    foreach (TagDescriptor tag in taggedObjectNode.StoredObject.TagDescriptors)
                        foreach (var group in settingsGroup)
                        {
                            // Find pens (HSS) of the object tag (TD).
                            var list = FindTagPens(tag, histInfos, group);
                            if (list.Count != 0)
                                foreach (var pen in list)
                                    buildersSelected.Add(pen);
                        }
                }

                // Run throw collection of object child nodes.
                if (node.Nodes.Count != 0)
                    foreach (ObjectTreeNode childNode in node.Nodes)
                        RecursiveFindPensChildTags(childNode, histInfos, buildersSelected, settingsGroup);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when two sources give the same node id, tag,
        /// attribute and group, so each such combination may appear only once in histSources.
        /// </summary>
        private static Dictionary<HistorySourceInfo, IHistorySource> GetHistorySourcesMap(IEnumerable<IHistorySource> histSources)
        {
            Dictionary<HistorySourceInfo, IHistorySource> result = new Dictionary<HistorySourceInfo, IHistorySource>();

            foreach (IHistorySource source in histSources)
                result.Add(new HistorySourceInfo(source.Node.TreeNodeId, source.Tag, source.Attribute, source.SettingsGroupId), source);

            return result;
        }

        /// <summary>
        /// Value key for the source map. Equality compares all four parts, with the strings
        /// compared by ordinal, case-sensitive string.Equals. The hash XORs the four part hashes,
        /// so equal keys always hash alike.
        /// </summary>
        private struct HistorySourceInfo : IEquatable<HistorySourceInfo>
        {
            private readonly string m_AttributeName;
            private readonly Guid m_groupId;
            private readonly Guid m_nodeId;
            private readonly string m_TagName;

            public HistorySourceInfo(Guid nodeId, string TagName, string AttributeName, Guid groupId)
            {
                m_nodeId = nodeId;
                m_TagName = TagName;
                m_AttributeName = AttributeName;
                m_groupId = groupId;
            }

            public Guid NodeID
            {
                get
                {
                    return m_nodeId;
                }
            }

            public string TagName
            {
                get
                {
                    return m_TagName;
                }
            }

            public string AttributeName
            {
                get
                {
                    return m_AttributeName;
                }
            }

            public Guid GroupID
            {
                get
                {
                    return m_groupId;
                }
            }

            public bool Equals(HistorySourceInfo other)
            {
                return NodeID.Equals(other.NodeID)
                    && TagName.Equals(other.TagName)
                    && AttributeName.Equals(other.AttributeName)
                    && GroupID.Equals(other.GroupID);
            }

            public override bool Equals(object obj)
            {
                if (!(obj is HistorySourceInfo))
                    return false;

                return Equals((HistorySourceInfo)obj);
            }

            public override int GetHashCode()
            {
                return NodeID.GetHashCode()
                       ^ TagName.GetHashCode()
                       ^ AttributeName.GetHashCode()
                       ^ GroupID.GetHashCode();
            }
        }
    }
}
