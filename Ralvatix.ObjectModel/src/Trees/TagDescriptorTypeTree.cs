/*
 * Builds a design-mode object tree whose valid children are TagDescriptorType objects, identified
 * by one fixed Guid. New instances come from the static Create factory. The root is a
 * TagDescriptorTypeTreeNode, and adding any node of another type throws before the base class sees
 * the change.
 */
namespace Ralvatix.ObjectModel.Trees
{
	using System;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using Ralvatix.ObjectModel.TagManaging;

	[ValidChild(typeof(TagDescriptorType))]
	[Serializable]
	public class TagDescriptorTypeTree : ObjectTree
	{
		#region Static fields

		/// <summary>
		/// Shared by TreeId and TypeId, so the static and instance identifiers always agree.
		/// </summary>
		private static readonly Guid s_treeId = new Guid("{E2227751-E3F6-4d31-A6ED-F03CA67226AC}");

		#endregion

		#region Constructors

		protected TagDescriptorTypeTree()
			: base() { }

		/// <summary>
		/// Used when the tree is deserialized; the base class restores all state.
		/// </summary>
		protected TagDescriptorTypeTree(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
		#endregion

		#region Static methods

		#endregion

		#region Static properties

		[Browsable(false)]
		public static Guid TreeId
		{
			get { return s_treeId; }
		}
		#endregion

		#region IObjectTree methods

		#endregion

		#region IObjectTree properties

		#endregion

		#region IObject methods

		#endregion

		#region IObject properties
		[Browsable(false)]
		public override Guid TypeId
		{
			get { return s_treeId; }
		}
		[Browsable(false)]
		public override bool IsDesignMode
		{
			// Fixed value: this tree never reports anything but design mode.
			get { return true; }
		}
		#endregion

		#region ObjectTree methods

		#endregion

		#region ObjectTree properties

		#endregion

		#region ObjectTreeNode methods

		#endregion

		#region ObjectTreeNode properties

		#endregion

		#region Methods

		public static TagDescriptorTypeTree Create()
		{
			TagDescriptorTypeTree tree = new TagDescriptorTypeTree();

			// Runs once the constructor has returned; with protected constructors, outside callers
			// obtain a tree only through this method.
			tree.AfterCreate();

			return tree;
		}
		#endregion

		#region Properties

		#endregion

		#region Overrides

		protected override ObjectTreeNode CreateRootNode()
		{
			return new TagDescriptorTypeTreeNode("RootNode");
		}

		/// <summary>
		/// Guards insertion only: Remove and other actions reach the base handler unchecked, while
		/// an Add of a non-TagDescriptorTypeTreeNode throws ArgumentException naming "node".
		/// </summary>
		protected internal override void OnNodesChanging(ObjectTreeNode parent, ObjectTreeNode node, CollectionChangeAction action)
		{
			if (action == CollectionChangeAction.Add && !(node is TagDescriptorTypeTreeNode))
			{
				throw new ArgumentException(Ralvatix.ObjectModel.Resources.Strings.Invalid_node_type, "node");
			}

			base.OnNodesChanging(parent, node, action);
		}
		#endregion
	}
}
