/*
 * Runtime side of the connector: when its project item is starting or stopping and the connector
 * is enabled, it starts or stops itself and then every WebServiceWideTrackDAGroupRuntime found
 * beneath the connector's owner node. The constructor accepts only a node whose stored object is a
 * WebServiceWideTrackDAConnectorObject, and keeps it to read Enabled and Owner.
 */
using System.Collections.Generic;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector
{
    internal sealed class WebServiceWideTrackDAConnectorRuntime : WebServiceWideTrackDAGroupRuntime
    {
        private readonly WebServiceWideTrackDAConnectorObject _connector;

        public WebServiceWideTrackDAConnectorRuntime(TaggedObjectPrimaryTreeNode node)
            : base(node)
        {
            Constraints.ParameterNotNull(node, "node");

            // Any other stored type, or a null one, ends construction with a
            // WebServiceWideTrackException.
            _connector = node.StoredObject as WebServiceWideTrackDAConnectorObject;

            if (_connector == null)
            {
                throw new WebServiceWideTrackException(Strings.FailedToGetWebServiceWideTrackDAConnector);
            }
        }

        /// <summary>
        /// Enabled is read at each transition; for any state other than Starting or Stopping only
        /// the base handling runs.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);

            switch (state)
            {
                case ProjectItemState.Starting:

                    if (_connector.Enabled)
                    {
                        // The connector itself starts before the groups found beneath it; on
                        // Stopping it also stops itself first.
                        Start();

                        foreach (var connectorRuntimeObject in GetWebServiceRuntimeGroupsRecursive())
                        {
                            connectorRuntimeObject.Start();
                        }
                    }

                    break;

                case ProjectItemState.Stopping:

                    if (_connector.Enabled)
                    {
                        Stop();

                        foreach (var connectorRuntimeObject in GetWebServiceRuntimeGroupsRecursive())
                        {
                            connectorRuntimeObject.Stop();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Iterative depth-first walk with an explicit stack over the owner's child nodes; a folder
        /// node pushes its children and is still tested itself, while non-folder nodes are not
        /// descended into. Results are produced lazily during the caller's foreach.
        /// </summary>
        private IEnumerable<WebServiceWideTrackDAGroupRuntime> GetWebServiceRuntimeGroupsRecursive()
        {
            var nodes = new Stack<ObjectTreeNode>(((ObjectTreeNode)_connector.Owner).Nodes);

            while (nodes.Count > 0)
            {
                var node = nodes.Pop();

                if (node.IsFolder)
                {
                    foreach (ObjectTreeNode folderNode in node.Nodes)
                    {
                        nodes.Push(folderNode);
                    }
                }

                // A node is yielded when it is an ITaggedObjectTreeNode whose DataAccess is a
                // WebServiceWideTrackDAGroupRuntime; other nodes are skipped.
                var taggedObjectTreeNode = node as ITaggedObjectTreeNode;
                if (taggedObjectTreeNode != null)
                {
                    var wideTrackDAConnectorRuntimeObject = taggedObjectTreeNode.DataAccess as WebServiceWideTrackDAGroupRuntime;

                    if (wideTrackDAConnectorRuntimeObject != null)
                    {
                        yield return wideTrackDAConnectorRuntimeObject;
                    }
                }
            }
        }
    }
}
