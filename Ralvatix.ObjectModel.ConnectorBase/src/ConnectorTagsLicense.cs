/*
 * Counts connector tags for the host's tag-source licensing. It walks every project item, every
 * object tree in it and every node, adding up the ConnectorTagDescriptor entries of each
 * ConnectorObject it finds. Without a current project the count is 0. AssemblyInitializer
 * registers it as the source for ConnectorObject.
 */
using System;
using Ralvatix.ObjectModel.ConnectorBase.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.ConnectorBase
{
    internal sealed class ConnectorTagsLicense : ITagSourceLicense
    {
        public Int32 GetOwnTagsCount()
        {
            Int32 result = 0;

            Project project = Project.Instance;

            if (project != null)
            {
                project.ProjectItems.ForEach(delegate(IProjectItem item)
                {
                    foreach (ObjectTree tree in item.ListObjectTrees)
                    {
                        foreach (ObjectTreeNode treeNode in tree.NodeMap.Values)
                        {
                            // Nodes that are not tagged nodes, or that hold other object types,
                            // add nothing.
                            ITaggedObjectTreeNode node = treeNode as ITaggedObjectTreeNode;

                            if (node != null)
                            {
                                ConnectorObject connectorObject = node.StoredObject as ConnectorObject;

                                if (connectorObject != null)
                                {
                                    foreach (Object tagDescriptor in connectorObject.TagDescriptors)
                                    {
                                        ConnectorTagDescriptor descriptor = tagDescriptor as ConnectorTagDescriptor;

                                        if (descriptor != null)
                                        {
                                            result++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Both flags are constant true; only GetOwnTagsCount varies.
        /// </summary>
        public bool IsAdditionalModule
        {
            get { return true; }
        }
        public bool IsLicenced
        {
            get { return true; }
        }
    }
}
