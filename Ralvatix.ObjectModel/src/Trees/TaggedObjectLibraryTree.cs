using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees
{
    /// <summary>
    /// Describes tree of object types.
    /// </summary>
    [Serializable]
    public class TaggedObjectLibraryTree : TaggedObjectTree
    {
		/// <overloads>
		/// Initializes a new instance of the TaggedObjectLibraryTree class.
		/// </overloads>
		/// <summary>
		/// Initializes a new instance of the TaggedObjectLibraryTree class.
		/// </summary>
		protected TaggedObjectLibraryTree()
		{
		}

		/// <summary>
		/// Initializes a new instance of the TaggedObjectLibraryTree class using
		/// data from the serialized data stream.
		/// </summary>
		/// <param name="info">A SerializationInfo object that contains the information used
		///  to serialize the object.</param>
		/// <param name="context">The source and destination of a given serialized stream and
		/// provides an additional caller-defined context.</param>
		protected TaggedObjectLibraryTree(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        /// <summary>
        /// Tree id.
        /// </summary>
        private static readonly Guid s_treeId = 
            new Guid("{25E12006-46FC-4b90-B74C-544AC7FA8B24}");

		/// <summary>
		/// Gets unique identifier of the type that implements this interface.
		/// </summary>
		/// <value>This property returns the identifier of the tree.</value>
		[Browsable(false)]
		public override Guid TypeId
		{
			// Same Guid as TreeId, so both identify this tree type.
			get { return s_treeId; }
		}

		/// <summary>
		/// Gets identifier of the tree.
		/// </summary>
		/// <remarks>
		/// Tree id is: {25E12006-46FC-4b90-B74C-544AC7FA8B24}.
		/// </remarks>
		[Browsable(false)]
		public static Guid TreeId
		{
			get { return s_treeId; }
		}

		/// <summary>
		/// Gets value indicating if object is in design mode.
		/// </summary>
		/// <value>This property always returns <b>true</b> for this type of object
		/// because tree should be modifiable.</value>
		[Browsable(false)]
		public override bool IsDesignMode
		{
			// Always true, so the tree stays modifiable.
			get { return true; }
		}

		/// <summary>
		/// Creates and initializes new instance of this class.
		/// </summary>
		/// <returns>Instance of this class.</returns>
		public static TaggedObjectLibraryTree Create()
		{
			TaggedObjectLibraryTree tree = new TaggedObjectLibraryTree();
			// The constructor is protected, so Create is the way to get a tree, and it runs
			// AfterCreate on the new instance before handing it out.
			tree.AfterCreate();
			return tree;
		}

		protected override ObjectTreeNode CreateRootNode()
		{
			// The root is a library node with no stored item, so it passes the type checks when
			// used as a parent.
			return TaggedObjectLibraryTreeNode.Create("RootNode", null);
		}

		public override ObjectTreeNode CreateNode(string name, ProjectItemBoundObject storedItem)
		{
			return TaggedObjectLibraryTreeNode.Create(name, storedItem);
		}

		public override void MoveNode(ObjectTreeNode node, ObjectTreeNode newParent, int position)
		{
			// Both the moved node and the new parent must be library nodes; the checks run before
			// base.MoveNode, so a rejected call moves nothing.
			if(!(node is TaggedObjectLibraryTreeNode))
			{
				throw new ArgumentException(Strings.Invalid_node_type, "node");
			}
			if(!(newParent is TaggedObjectLibraryTreeNode))
			{
				throw new ArgumentException(Strings.Invalid_node_type, "newParent");
			}
			base.MoveNode(node, newParent, position);
		}

		protected override void DemandAdd(ObjectTreeNode parent, ObjectTreeNode node)
		{
			// Only the added node's type is checked here; the parent is passed on to
			// base.DemandAdd unchecked.
			if(!(node is TaggedObjectLibraryTreeNode))
			{
				throw new ArgumentException(Strings.Invalid_node_type, "node");
			}
			base.DemandAdd(parent, node);
		}
    }
}
