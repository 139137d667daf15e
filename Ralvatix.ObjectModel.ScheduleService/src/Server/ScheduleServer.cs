/*
 * Serves schedule data for a project item to callers in other processes, reading it from the
 * item's local ScheduleManager. The item is found by id in Project.Instance. Callers can ask for
 * the tree's info, for every node flattened into an array, or for one schedule. Each public method
 * first applies the host language to the current thread. Lookup failures throw
 * ObjectModelServerException with a message taken from Strings.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.Tools.ScheduleManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScheduleService.Server {

    internal class ScheduleServer : MarshalByRefObject {

        public override object InitializeLifetimeService() {
            // A null lease gives this remoted object unlimited lifetime, so it is not dropped
            // while callers hold it.
            return null;
        }

        public ObjectTreeInfo GetScheduleTreeInfo(Guid projectItemId) {
            // This is done on each call, because a remoting call can run on any thread.
            HostConfiguration.Instance.ApplyLanguageToThread();
            return new ObjectTreeInfo(GetScheduleTree(projectItemId));
        }

        public ObjectTreeNodeInfo[] GetScheduleTreeNodesInfo(Guid projectItemId) {
            HostConfiguration.Instance.ApplyLanguageToThread();
            ScheduleTree tree = GetScheduleTree(projectItemId);
            var nodesList = new List<ObjectTreeNodeInfo>(tree.NodeMap.Count);
            // The walk is depth-first, each node before its children, with the root first. That is
            // the order RemoteScheduleTree needs. For example: root, A, A.x, B.
            GetScheduleTreeNodesRecursive(tree.RootNodeAsScheduleTreeNode, nodesList);
            return nodesList.ToArray();
        }

        public Schedule GetSchedule(Guid projectItemId, Guid scheduleId) {
            HostConfiguration.Instance.ApplyLanguageToThread();
            // A missing id and a folder id throw different errors.
            var node = (ScheduleTreeNode)GetScheduleTree(projectItemId).NodeMap[scheduleId];
            if (node == null) {
                throw new ObjectModelServerException(Strings.ScheduleTreeNodeNotFound);
            }
            if (node.IsFolder) {
                throw new ObjectModelServerException(Strings.ScheduleNotFound);
            }
            return node.StoredScheduleDescriptor.Schedule;
        }

        /// <summary>
        /// The rootNode parameter can be any node, since the method calls itself for every child.
        /// </summary>
        private static void GetScheduleTreeNodesRecursive(ObjectTreeNode rootNode, ICollection<ObjectTreeNodeInfo> nodesList) {
            nodesList.Add(new ObjectTreeNodeInfo(rootNode));
            foreach (ObjectTreeNode node in rootNode.Nodes) {
                GetScheduleTreeNodesRecursive(node, nodesList);
            }
        }

        private static ScheduleTree GetScheduleTree(Guid projectItemId) {
            // Project items are looked up by id and used as service providers. A missing item
            // means it is not loaded on the server.
            var projectItemBoundObject = (IServiceProvider) Project.Instance.ProjectItems[projectItemId];
            if (projectItemBoundObject == null) {
                throw new ObjectModelServerException(Strings.ServerProjectItemNotLoaded);
            }
            // The IScheduleManager service is cast to the concrete ScheduleManager to reach its
            // ProjectTree.
            var scheduleManager = (ScheduleManager) projectItemBoundObject.GetService(typeof (IScheduleManager));
            if (scheduleManager == null) {
                throw new ObjectModelServerException(StringUtilities.Format(
                    Ralvatix.ObjectModel.ScheduleService.Resources.Strings.ErrorWhenLoadRemoteDataServiceNotSupported,
                    typeof (IScheduleManager)));                
            }
            return scheduleManager.ProjectTree;
        }
    }
}
