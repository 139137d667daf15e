using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.TagManaging.Design
{
    /// <summary>
    /// Zaporn  kop <see cref="TagDescriptor"/> p v.
    /// <see cref="TagDescriptor"/> e  parent,  child ens - typ sooteent <see cref="TagDescriptorTypeTree"/>.
    /// </summary>
    /// <seealso cref="AddTagTypeToObjectHelper"/>
    public class TagTypeActionHelperBase : CustomActionBase
    {
        /// <summary>
        /// See <see cref="CustomActionBase.CustomActionBase"/>
        /// </summary>
        public TagTypeActionHelperBase()
        {
            // Restricts these actions to children that are tag type tree nodes.
            ChildType = typeof (TagDescriptorTypeTreeNode);
        }
    }


    /// <summary>
    /// aporn   kop  <see cref="TagDescriptor"/>, on fign in agava <see cref="TagDescriptorType"/>
    /// nod  <see cref="TagDescriptorTree"/>.
    /// </summary>
    public class CopyTagTypeToLibraryFolderHelper : TagTypeActionHelperBase
    {
        /// <summary>
        /// See <see cref="TagTypeActionHelperBase.CheckAction"/>
        /// </summary>
        /// <param name="parent"><see cref="TagDescriptorTypeTreeNode"/>, on r <see cref="TagDescriptorTypeTree"/>.</param>
        /// <param name="child"><see cref="TagDescriptorTypeTreeNode"/>.</param>
        public override bool CheckAction(object parent, object child)
        {
            // Base rejection is returned as false; only a parent of the wrong kind is reported as
            // an exception.
            if (!base.CheckAction(parent, child)) return false;

            var n = parent as TagDescriptorTypeTreeNode;
            var t = parent as TagDescriptorTypeTree;

            if (n == null && t == null) throw new ArgumentException(StringUtilities.Format(Resources.Strings.Argument_must_be_type, typeof (TagDescriptorTypeTreeNode).Name + ", " + typeof(TagDescriptorTypeTree).Name ), "parent");

            var node = (TagDescriptorTypeTreeNode) child;

            // Folders cannot be copied into a library; only concrete tag types can.
            return !node.IsFolder;
        }

        /// <summary>
        /// See <see cref="TagTypeActionHelperBase.DoAction"/>
        /// </summary>
        /// <param name="parent"><see cref="TagDescriptorTypeTreeNode"/>, on r <see cref="TagDescriptorTypeTree"/>.</param>
        /// <param name="child"><see cref="TagDescriptorTypeTreeNode"/>.</param>
        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);

            var type = (TagDescriptorTypeTreeNode) child;
            // Adds a clone, so the library entry is independent of the source node; the rename
            // happens only when the name differs.
            var newNode = (TagDescriptorTypeTreeNode) type.Clone();
            if (newNode.Name != newName) newNode.Name = newName;

            var t = parent as TagDescriptorTypeTree;
            // A whole tree as the target means its root node receives the copy.
            TagDescriptorTypeTreeNode n = t != null ? (TagDescriptorTypeTreeNode)((TagDescriptorTypeTree)parent).RootNode : (TagDescriptorTypeTreeNode)parent;
            n.Nodes.Add(newNode);
        }

        /// <summary>
        /// See <see cref="TagTypeActionHelperBase.OperationName"/>
        /// </summary>
        protected override string OperationName
        {
            get { return Resources.Strings.TagTypeAdded; }
        }
    }


    /// <summary>
    /// Zaporn  kop <see cref="TagDescriptor"/> c on fign <see cref="TagDescriptorType"/> ce o
    /// <see cref="ITagDescriptorOwner"/>.
    /// </summary>
    /// <seealso cref="TagTypeActionHelperBase"/>
    public class AddTagTypeToObjectHelper : TagTypeActionHelperBase
    {
        /// <summary>
        /// See <see cref="TagTypeActionHelperBase.DoAction"/>
        /// </summary>
        /// <param name="parent">ne  <see cref="TagDescriptorTypeTreeNode"/>  <see cref="ObjectTreeNode"/>.</param>
        /// <param name="child">ob  <see cref="TagDescriptorTypeTreeNode"/>.</param>
        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);

            Constraints.CheckNotNull(parent, "parent");
            Constraints.CheckNotNull(child, "child");
            Constraints.CheckNotNullOrEmpty(newName, "newName");

            var type = (TagDescriptorTypeTreeNode)child;
            // The new descriptor refers to the type's stored object instead of a copy, so every
            // tag made from one type shares that object.
            var newDescriptor = new TagDescriptor(newName, type.StoredObject);
            ((ITaggedObjectTreeNode)parent).StoredObject.TagDescriptors.Add(newDescriptor);
        }

        /// <summary>
        /// See <see cref="TagTypeActionHelperBase.CheckAction"/>
        /// </summary>
        /// <param name="parent">ne  <see cref="TagDescriptorTypeTreeNode"/>  <see cref="ObjectTreeNode"/>.</param>
        /// <param name="child">ob  <see cref="TagDescriptorTypeTreeNode"/>.</param>
        public override bool CheckAction(object parent, object child)
        {
            // Child is checked before the base call so a null child gives an argument error rather
            // than failing inside the base class.
            Constraints.CheckNotNull(child, "child");
            if (!base.CheckAction(parent, child)) return false;
            var obj = parent as ObjectTreeNode;
            if (obj == null) throw new ArgumentException( Resources.Strings.Argument_must_be_ObjectTreeNode, "parent");
            var node = (TagDescriptorTypeTreeNode) child;
            // Neither a folder type nor a folder object can take part; tags are added only to
            // concrete objects.
            return !node.IsFolder && !obj.IsFolder;
        }

        /// <summary>
        /// See <see cref="TagTypeActionHelperBase.OperationName"/>
        /// </summary>
        protected override string OperationName
        {
            get { return Resources.Strings.TagAdded; }
        }
    }
}
