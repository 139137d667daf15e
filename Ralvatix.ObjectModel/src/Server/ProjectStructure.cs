/*
 * Exposes a loaded project's structure to remote clients. It lists project items, the object trees
 * of an item, the nodes of a tree, the presentations of a node's object and its sound
 * notifications. Each lookup goes through a chain of static resolvers: project, project item by
 * id, tree by id, node by id, then the node's stored object. Each step throws
 * ObjectModelServerException with its own message when something is missing. The listing methods
 * first apply the host's language to the calling thread before building info objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.NotificationManaging;

namespace Ralvatix.ObjectModel.Server
{
    /// <summary>
    /// Returning null from InitializeLifetimeService gives the remoting object no lease, so it is
    /// not disconnected by lease expiry.
    /// </summary>
    public class ProjectStructure : MarshalByRefObject
    {
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ObjectModel.Server.ProjectItemInfo[] ListProjectItems()
        {           
            // Applied first, so info objects and any exception text built on this remoting thread
            // use the host's configured language.
            HostConfiguration.Instance.ApplyLanguageToThread();
            Project project = Project;
            // The items are copied to an array first, so the result array can be sized and filled
            // by index.
            IProjectItem[] projectItems = project.ProjectItems.ToArray();
            ObjectModel.Server.ProjectItemInfo[] result = new ObjectModel.Server.ProjectItemInfo[projectItems.Length];
            for (int i = 0; i < projectItems.Length; i++)
            {
                result[i] = new ObjectModel.Server.ProjectItemInfo(projectItems[i]);
            }
            return result;
        }

        public ObjectModel.Server.ObjectTreeInfo[] ListProjectItemTrees(Guid projectItemId)
        {           
            HostConfiguration.Instance.ApplyLanguageToThread();
            IProjectItem projectItem = GetProjectItem(projectItemId);
            // Produces one info object per tree, in the order ListObjectTrees yields them.
            return projectItem.ListObjectTrees.Select(tree => new ObjectModel.Server.ObjectTreeInfo(tree)).ToArray();
        }

        public ObjectModel.Server.ObjectTreeNodeInfo[] ListProjectItemTreeNodes(Guid projectItemId, Guid treeId)
        {           
            HostConfiguration.Instance.ApplyLanguageToThread();
            ObjectTree tree = GetTree(projectItemId, treeId);
            // The capacity comes from the node map's count as a size hint for the recursive walk.
            List<ObjectModel.Server.ObjectTreeNodeInfo> nodeList = new List<ObjectModel.Server.ObjectTreeNodeInfo>(tree.NodeMap.Count);
            // Walks depth-first from the root, parents before children. For a root R with children
            // A (child A1) and B, the list is R, A, A1, B.
            ListProjectItemTreeNodesRecursive(tree.RootNode, nodeList);
            return nodeList.ToArray();
        }

        public ObjectModel.Server.PresentationInfo[] ListPresentations(Guid projectItemId, Guid treeId, Guid nodeId)
        {           
            HostConfiguration.Instance.ApplyLanguageToThread();
            ITaggedObject taggedObject = GetTaggedObject(projectItemId, treeId, nodeId);
            PresentationCollection presentations = taggedObject.Presentations;
            // The array is sized from Count and filled in enumeration order.
            ObjectModel.Server.PresentationInfo[] result = new ObjectModel.Server.PresentationInfo[presentations.Count];
            int index = 0;
            foreach (IPresentation collectionItem in presentations)
            {
                result[index++] = new ObjectModel.Server.PresentationInfo(collectionItem);
            }
            return result;
        }

        /// <summary>
        /// The notifications of the server's object (a collection passed by reference), so that a
        /// client can read the state of each one by name.
        /// </summary>
        public NotificationCollection GetNotificationCollection(Guid projectItemId, Guid treeId, Guid nodeId)
        {
            // Lookup failures surface here as ObjectModelServerException from GetTaggedObject.
            return GetTaggedObject(projectItemId, treeId, nodeId).Notifications;
        }

        public NotificationSoundInfo[] GetNotifications(Guid projectItemId, Guid treeId, Guid nodeId)
        {
            ITaggedObject taggedObject = GetTaggedObject(projectItemId, treeId, nodeId);
            if (taggedObject == null)
            {
                return null;
            }

            NotificationSoundInfo[] list = taggedObject.Notifications.OfType<ObjectModel.NotificationManaging.NotificationSound.NotificationSound>().Select(item => new NotificationSoundInfo(item)).ToArray();
            // An object with no sound notifications gives null rather than an empty array.
            if (list.Length == 0)
            {
                return null;
            }

            return list;
        }

        public Dictionary<Guid, NotificationSoundInfo[]> GetNotifications(Guid projectItemId, Guid treeId)
        {
            ObjectTree tree = GetTree(projectItemId, treeId);
            Dictionary<Guid, NotificationSoundInfo[]> result = new Dictionary<Guid, NotificationSoundInfo[]>();
            // Each key of the node map is taken as a node id and resolved through
            // GetObjectTreeNode.
            foreach (System.Collections.DictionaryEntry entry in tree.NodeMap)
            {
                Guid nodeId = (Guid)entry.Key;
                ObjectTreeNode node = GetObjectTreeNode(projectItemId, treeId, nodeId);
                ITaggedObjectTreeNode taggedNode = node as ITaggedObjectTreeNode;
                if (taggedNode != null)
                {
                    // StoredObject is read directly rather than through GetTaggedObject, so a node
                    // whose object is null is skipped instead of raising an exception.
                    ITaggedObject taggedObject = taggedNode.StoredObject;
                    if (taggedObject != null)
                    {
                        NotificationSoundInfo[] list = taggedObject.Notifications.OfType<ObjectModel.NotificationManaging.NotificationSound.NotificationSound>().Select(item => new NotificationSoundInfo(item)).ToArray();
                        // Nodes without sound notifications are left out, so the dictionary is
                        // empty, not null, when none have any.
                        if (list.Length > 0)
                        {
                            result.Add(nodeId, list);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Static, so all the resolvers below share it. It turns a missing project instance into
        /// ObjectModelServerException.
        /// </summary>
        public static Project Project
        {
            get
            {
                Project project = Project.Instance;
                if (project == null)
                {
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }
                return project;
            }
        }

        public static IProjectItem GetProjectItem(Guid projectItemId)
        {
            // The project's item collection is indexed by id, and a null result becomes a
            // not-found exception instead of being returned.
            IProjectItem result = Project.ProjectItems[projectItemId];
            if (result == null)
            {
                throw new ObjectModelServerException(Strings.ServerProjectItemNotFound);
            }
            return result;
        }

        public static ObjectTree GetTree(Guid projectItemId, Guid treeId)
        {
            IProjectItem projectItem = GetProjectItem(projectItemId);
            ObjectTree result = projectItem.GetTreeByTreeId(treeId);
            if (result == null)
            {
                throw new ObjectModelServerException(Strings.ServerTreeNotFound);
            }
            return result;
        }

        public static ObjectTreeNode GetObjectTreeNode(Guid projectItemId, Guid treeId, Guid nodeId)
        {
            ObjectTree tree = GetTree(projectItemId, treeId);
            // The node map is indexed by the node id and the entry is cast. A null entry for the
            // id leads to the not-found exception.
            ObjectTreeNode result = (ObjectTreeNode)tree.NodeMap[nodeId];
            if (result == null)
            {
                throw new ObjectModelServerException(Strings.ServerTreeNodeNotFound);
            }
            return result;
        }

        public static ITaggedObject GetTaggedObject(Guid projectItemId, Guid treeId, Guid nodeId)
        {
            ObjectTreeNode objectTreeNode = GetObjectTreeNode(projectItemId, treeId, nodeId);
            ITaggedObjectTreeNode taggedObjectTreeNode = objectTreeNode as ITaggedObjectTreeNode;
            if (taggedObjectTreeNode == null)
            {
                throw new ObjectModelServerException(Strings.ServerTreeNodeInvalidType);
            }
            ITaggedObject result;
            // Both a null stored object and an exception while reading it become
            // ServerStoredObjectNotLoaded. The exception thrown inside the try is itself caught
            // and rethrown with itself as the inner exception.
            try
            {
                result = taggedObjectTreeNode.StoredObject;
                if (result == null)
                {
                    throw new ObjectModelServerException(Strings.ServerStoredObjectNotLoaded);
                }
            }
            catch (System.Exception ex)
            {
                throw new ObjectModelServerException(Strings.ServerStoredObjectNotLoaded, ex);
            }
            return result;
        }

        /// <summary>
        /// Adds the node before recursing into its children in order, so recursion depth equals the
        /// tree's depth.
        /// </summary>
        private static void ListProjectItemTreeNodesRecursive(ObjectTreeNode node, IList<ObjectModel.Server.ObjectTreeNodeInfo> nodeList)
        {
            nodeList.Add(new ObjectModel.Server.ObjectTreeNodeInfo(node));
            foreach (ObjectTreeNode child in node.Nodes)
            {
                ListProjectItemTreeNodesRecursive(child, nodeList);
            }
        }
    }
}
