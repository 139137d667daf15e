/*
 * Keeps a cursor into the project's object model, placed either on a tree node or, with no node,
 * on a project item. The Node setter derives the project item from the node and the ProjectItem
 * setter clears the node, so the two fields always describe one position. GoTo methods move the
 * cursor and return false, leaving it where it was, when the target isn't found. The enumerators
 * move the cursor onto each element they yield and put the saved position back in a finally block.
 * The typed properties and GetService read from wherever the cursor currently points.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel
{
    public class ObjectModelBrowser
    {
        /// <summary>
        /// Current node. It is only written through the Node setter, which keeps m_projectItem in
        /// step with it.
        /// </summary>
        private ObjectTreeNode m_node;
        private IProjectItem m_projectItem;

        public ObjectModelBrowser()
        {
        }

        public ObjectModelBrowser(IProjectItem item)
        {
            this.ProjectItem = item;
        }

        public ObjectModelBrowser(ObjectTreeNode node)
        {
            this.Node = node;
        }

        public ObjectTreeNode Node
        {
            get
            {
                return this.m_node;
            }
            private set
            {
                this.m_node = value;
                // The item follows the node, so assigning a null node also leaves the cursor with
                // no project item.
                this.m_projectItem = this.m_node != null ? this.m_node.ProjectItem : null;
            }
        }

        public IProjectItem ProjectItem
        {
            get
            {
                return this.m_projectItem;
            }
            private set
            {
                this.m_projectItem = value;
                // Moving to an item drops the node, so the cursor sits at item level until a
                // GoTo…Tree or GoToNodeWithFullName call picks a node inside it.
                this.m_node = null;
            }
        }

        public ITaggedObject TaggedObject
        {
            get
            {
                // Null unless the current node implements ITaggedObjectTreeNode, for example when
                // the cursor is on a descriptor-type node or on an item with no node.
                var taggedObjectNode = this.Node as ITaggedObjectTreeNode;
                if (taggedObjectNode == null)
                    return null;
                return taggedObjectNode.StoredObject;
            }
        }

        public TagDescriptorType TagDescriptorType
        {
            get
            {
                var node = this.Node as TagDescriptorTypeTreeNode;
                if (node == null)
                    return null;
                return node.StoredObject;
            }
        }

        public ScriptDescriptorType ScriptDescriptorType
        {
            get
            {
                var node = this.Node as ScriptDescriptorTypeTreeNode;
                if (node == null)
                    return null;
                return node.StoredObject;
            }
        }

        public static ObjectModelBrowser CreateOnClient(object client)
        {
            // The client is adjusted to the node locator's context type. Any result that isn't an
            // ObjectTreeNode yields no browser rather than an empty one.
            var node = Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, client)
                         as ObjectTreeNode;
            if (node == null)
                return null;
            return new ObjectModelBrowser(node);
        }

        /// <summary>
        /// Only the most specific non-null owner is asked. With a node present, its answer is
        /// returned even if it is null, and neither the item nor the project is consulted.
        /// </summary>
        public T GetService<T>()
        {
            if (this.Node != null)
                return (T)this.Node.GetService(typeof (T));
            if (this.ProjectItem != null)
                return (T) this.ProjectItem.GetService(typeof (T));
            if (Project.Instance != null)
                return (T) Project.Instance.GetService(typeof (T));
            return default(T);
        }

        public bool GoToTree(Guid treeId)
        {
            if (this.ProjectItem == null)
                return false;

            // The lookup is limited to the current project item. The cursor lands on the tree's
            // root, and ProjectItem is then re-derived from that root.
            var tree = this.ProjectItem.GetTreeByTreeId(treeId);
            if (tree != null)
            {
                this.Node = tree.RootNode;
                return true;
            }
            return false;
        }

        public bool GoToPrimaryObjectTree()
        {
            if (this.ProjectItem == null)
                return false;

            // This method and the three after it are GoToTree with a fixed tree id.
            var tree = this.ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            if (tree != null)
            {
                this.Node = tree.RootNode;
                return true;
            }
            return false;
        }

        public bool GoToLibraryObjectTree()
        {
            if (this.ProjectItem == null)
                return false;

            var tree = this.ProjectItem.GetTreeByTreeId(TaggedObjectLibraryTree.TreeId);
            if (tree != null)
            {
                this.Node = tree.RootNode;
                return true;
            }
            return false;
        }

        public bool GoToTagDescriptorTypeTree()
        {
            if (this.ProjectItem == null)
                return false;

            var tree = this.ProjectItem.GetTreeByTreeId(TagDescriptorTypeTree.TreeId);
            if (tree != null)
            {
                this.Node = tree.RootNode;
                return true;
            }
            return false;
        }

        public bool GoToScriptDescriptorTypeTree()
        {
            if (this.ProjectItem == null)
                return false;

            var tree = this.ProjectItem.GetTreeByTreeId(ScriptDescriptorTypeTree.TreeId);
            if (tree != null)
            {
                this.Node = tree.RootNode;
                return true;
            }
            return false;
        }

        public bool GoToParentNode()
        {
            // At a root node, Parent is null, so the cursor stays put and false is returned.
            if (this.Node == null || this.Node.Parent == null)
                return false;

            this.Node = this.Node.Parent;
            return true;
        }

        public IEnumerable<ObjectTreeNode> EnumerateChildNodes()
        {
            // The iterator is lazy, so this snapshot is taken at the first MoveNext, not when the
            // method is called. The finally block runs when the loop ends or when a caller's
            // foreach breaks and disposes the enumerator.
            var savedNode = this.Node;

            try
            {
                // Nodes is read once when the loop starts, so moving the cursor inside the
                // caller's loop body doesn't change which children are visited. The next child is
                // still taken from the original parent.
                if (this.Node != null)
                    foreach (ObjectTreeNode node in this.Node.Nodes)
                    {
                        // Each yielded child also becomes the cursor, so the caller can use
                        // TaggedObject, GoToNode and similar members relative to that child during
                        // the loop body.
                        this.Node = node;
                        yield return node;
                    }
            }
            finally
            {
                if (savedNode != null)
                    this.Node = savedNode;
            }
        }

        /// <summary>
        /// Moves the cursor to each project item in turn, which clears Node; it yields nothing when
        /// no project is open.
        /// </summary>
        public IEnumerable<IProjectItem> EnumerateProjectItems()
        {
            // Snapshot of both fields, taken at the first MoveNext, so that either kind of
            // position can be restored.
            var savedNode = this.Node;
            var savedProjectItem = this.ProjectItem;

            try
            {
                if (Project.Instance != null)
                    foreach (IProjectItem projectItem in Project.Instance.ProjectItems)
                    {
                        this.ProjectItem = projectItem;
                        yield return projectItem;
                    }
            }
            finally
            {
                // Order matters. Setting ProjectItem clears the node, so it is restored first;
                // restoring Node afterwards then re-derives the item from it. If only an item was
                // saved, the cursor returns to item level.
                if (savedProjectItem != null)
                    this.ProjectItem = savedProjectItem;
                if (savedNode != null)
                    this.Node = savedNode;
            }
        }

        public bool GoToNode(string name)
        {
            if (this.Node == null)
                return false;

            // Only direct children of the current node are searched by name. Deeper paths need
            // GoToNodeWithFullName.
            var node = this.Node.Nodes[name];

            if (node != null)
            {
                this.Node = node;
                return true;
            }
            return false;
        }

        public bool GoToNodeWithFullName(string fullName)
        {
            if (this.Node == null)
                return false;

            // The tree is chosen from the current node's type, and remote tagged-object nodes
            // count as the primary tree. The path is then resolved from that tree's root, not
            // relative to the current node. Any other node type returns false.
            if (this.Node is TaggedObjectPrimaryTreeNode
                ||
                (this.Node is RemoteProjectItem.RemoteTaggedObjectTreeNode))
            {
                return GoToNodeWithFullName(TaggedObjectPrimaryTree.TreeId, fullName);
            }
            if (this.Node is TaggedObjectLibraryTreeNode)
            {
                return GoToNodeWithFullName(TaggedObjectLibraryTree.TreeId, fullName);
            }
            if (this.Node is TagDescriptorTypeTreeNode)
            {
                return GoToNodeWithFullName(TagDescriptorTypeTree.TreeId, fullName);
            }
            if (this.Node is ScriptDescriptorTypeTreeNode)
            {
                return GoToNodeWithFullName(ScriptDescriptorTypeTree.TreeId, fullName);
            }
            return false;
        }

        public bool GoToNodeWithFullName(Guid treeId, string fullName)
        {
            if (this.ProjectItem == null)
                return false;

            var tree = this.ProjectItem.GetTreeByTreeId(treeId);
            if (tree == null)
                return false;
            // The path is resolved against the whole tree, so the result can be anywhere in it,
            // not only under the current node.
            var node = tree.GetNodeByFullPath(fullName);

            if (node != null)
            {
                this.Node = node;
                return true;
            }
            return false;
        }

        public bool GoToProjectItem(string name)
        {
            if (Project.Instance == null)
                return false;

            // The first item whose Name matches by ordinal, case-sensitive comparison wins. The
            // cursor moves to item level with no node.
            foreach (IProjectItem projectItem in Project.Instance.ProjectItems)
            {
                if (projectItem.Name == name)
                {
                    this.ProjectItem = projectItem;
                    return true;
                }
            }
            return false;
        }

        public bool GoToLibraryPart()
        {
            if (this.Node == null)
                return false;

            // Jumps from a tagged-object node to the library node it was made from. Only a stored
            // TaggedObject with a LibraryPartLocator can be followed, and the locator's result is
            // cast straight to ObjectTreeNode.
            var objNode = this.Node as ITaggedObjectTreeNode;
            if (objNode != null && objNode.StoredObject != null)
            {
                var taggedObject = objNode.StoredObject as TaggedObject;
                if (taggedObject != null && taggedObject.LibraryPartLocator != null)
                {
                    var libNode = (ObjectTreeNode)taggedObject.LibraryPartLocator.Find(taggedObject);
                    if (libNode != null)
                    {
                        this.Node = libNode;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
