/*
 * Builds a design-mode object tree whose valid children are ScriptDescriptorType objects,
 * identified by one fixed Guid. The static Create factory makes each instance. The tree supplies a
 * ScriptDescriptorTypeTreeNode as its root and rejects any added node of another node type.
 */
namespace Ralvatix.ObjectModel.Trees
{
	using System;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using Ralvatix.ObjectModel.ScriptManaging;

	[ValidChild(typeof(ScriptDescriptorType))]
	[Serializable]
	public class ScriptDescriptorTypeTree : ObjectTree
	{
		#region Static fields

		/// <summary>
		/// One identifier serves both the static TreeId and the instance TypeId, so the tree type
		/// can be recognised with or without an instance.
		/// </summary>
		private static readonly Guid s_treeId = new Guid("{BCE6EBD5-919D-473E-BE0C-7BC32AEFC701}");

		#endregion

		#region Constructors

		protected ScriptDescriptorTypeTree()
			: base() { }

		/// <summary>
		/// Deserialization constructor; restoring state is left entirely to the base class.
		/// </summary>
		protected ScriptDescriptorTypeTree(SerializationInfo info, StreamingContext context)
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
			// Constant: every instance of this tree reports design mode.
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

		public static ScriptDescriptorTypeTree Create()
		{
			ScriptDescriptorTypeTree tree = new ScriptDescriptorTypeTree();

			// Called only after construction completes; because both constructors are protected,
			// this factory is the public way to get a new tree.
			tree.AfterCreate();

			return tree;
		}
		#endregion

		#region Properties

		#endregion

		#region Overrides

		protected override ObjectTreeNode CreateRootNode()
		{
			return new ScriptDescriptorTypeTreeNode("RootNode");
		}

		protected internal override void OnNodesChanging(ObjectTreeNode parent, ObjectTreeNode node, CollectionChangeAction action)
		{
			// Only additions are checked: a node that is not a ScriptDescriptorTypeTreeNode fails
			// before the base handler runs, while removals and other actions pass straight
			// through.
			if (action == CollectionChangeAction.Add && !(node is ScriptDescriptorTypeTreeNode))
			{
				throw new ArgumentException(Ralvatix.ObjectModel.Resources.Strings.Invalid_node_type, "node");
			}

			base.OnNodesChanging(parent, node, action);
		}
		#endregion
	}
}
