using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees
{
	/// <summary>
	/// Represents a root of a tree structure for tagged objects and their types.
	/// </summary>
	[Serializable]
	public class TaggedObjectPrimaryTree : TaggedObjectTree, IInitializable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TaggedObjectPrimaryTree"/> class.
		/// </summary>
		protected TaggedObjectPrimaryTree()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TaggedObjectPrimaryTree"/> class.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context.</param>
		protected TaggedObjectPrimaryTree(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a type identificator of the object.
		/// </summary>
		[Browsable(false)]
		public override Guid TypeId
		{
			get
			{
				// Same value as TreeId, so instance and static lookups agree.
				return s_treeId;
			}
		}

		/// <summary>
		/// Gets a type identificator of the object.
		/// </summary>
		[Browsable(false)]
		public static Guid TreeId
		{
			get
			{
				return s_treeId;
			}
		}
		
		/// <summary>
		/// Gets if this instance of the root node is read-only. Outside design mode it is always <see langword="true"/>.
		/// </summary>
		[Browsable(false)]
		public override bool IsReadOnly
		{
			get
			{
				// Outside design mode the base value is ignored, so nothing can make the tree
				// writable there.
				if (IsDesignMode)
					return base.IsReadOnly;
				else
					return true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates a instance of the <see cref="TaggedObjectPrimaryTree"/> class.
		/// </summary>
		/// <returns>Return a instance of the <see cref="TaggedObjectPrimaryTree"/> class.</returns>
		public static TaggedObjectPrimaryTree Create()
		{
			TaggedObjectPrimaryTree newObject = new TaggedObjectPrimaryTree();
			// Creation goes through this method so AfterCreate always runs on a new tree; the
			// protected constructor alone skips that step.
			newObject.AfterCreate();
			return newObject;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="TaggedObjectPrimaryTreeNode"/> class.
		/// </summary>
		/// <param name="name">Name of the new node.</param>
		/// <param name="storedItem">The item which is stored in the new node.</param>
		/// <returns>Return a new instance of the <see cref="TaggedObjectPrimaryTreeNode"/> class.</returns>
		public override ObjectTreeNode CreateNode(string name, ProjectItemBoundObject storedItem)
		{
			return TaggedObjectPrimaryTreeNode.Create(name, storedItem);
		}

		/// <summary>
		/// Moves the node to another part of the tree. This method raises exceptions if the node can not be moved.
		/// </summary>
		/// <param name="node">A node to move.</param>
		/// <param name="newParent">The node into which <paramref name="node"/> should be moved.</param>
		/// <param name="position">The position of the node <paramref name="node"/> in <paramref name="newParent"/>.</param>
		public override void MoveNode(ObjectTreeNode node, ObjectTreeNode newParent, int position)
		{
			// A null node also fails this check, since "is" is false for null, so callers get
			// ArgumentException rather than ArgumentNullException.
			if (!(node is TaggedObjectPrimaryTreeNode))
				throw new ArgumentException(Strings.Invalid_node_type, "node");
			if (!(newParent is TaggedObjectPrimaryTreeNode))
				throw new ArgumentException(Strings.Invalid_node_type, "newParent");

			base.MoveNode(node, newParent, position);
		}
		
		/// <summary>
		/// Creates a root node.
		/// </summary>
		/// <returns>Return a instance of the <see cref="TaggedObjectPrimaryTreeNode"/>.</returns>
		protected override ObjectTreeNode CreateRootNode()
		{
			// The root holds no stored item.
			return TaggedObjectPrimaryTreeNode.Create("RootNode", null);
		}

		/// <summary>
		/// Determines whether the target node can be added to the parent node.
		/// </summary>
		/// <param name="parent">Parent node.</param>
		/// <param name="node">Target node.</param>
		protected override void DemandAdd(ObjectTreeNode parent, ObjectTreeNode node)
		{
			// Only the node's kind is checked here; the parent is left to the base checks. A null
			// node is rejected here as well.
			if (!(node is TaggedObjectPrimaryTreeNode))
				throw new ArgumentException(Strings.Invalid_node_type, "node");

			base.DemandAdd(parent, node);
		}

		/// <summary>
		/// Initializes the tree structure and objects stored in the tree.
		/// </summary>
		public void Initialize()
		{
			foreach (System.Collections.DictionaryEntry entry in NodeMap)
			{
				// Entries of other node kinds, or with null values, become null here and are
				// skipped, so only holder nodes load objects.
				TaggedObjectHolderTreeNode holderTreeNode = entry.Value as TaggedObjectHolderTreeNode;
				if (holderTreeNode != null)
				{
					holderTreeNode.EnsureStoredObjectLoaded();
				}
			}
		}

		#endregion

		/// <summary>
		/// Both TypeId and TreeId report this id, so changing it changes both.
		/// </summary>
		private static readonly Guid s_treeId = new Guid("{264A6B59-515B-4431-9D9E-0CB1096549CD}");
	}
}
