using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Tools.ViewControllers.Trees
{
	/// <summary>
	/// Represents a set of TreeNode-specific actions that a TreeNode should perform.
	/// </summary>
	public class TreeNodeActions : ICloneable, IDisposable
	{
		/// <summary>
		/// Provides the type-to-action mapping.
		/// </summary>
		private static readonly IDictionary s_actions = new Hashtable();

		/// <summary>
		/// Set only by GetActions after construction or cloning, so both are null until Initialize
		/// runs on a returned instance.
		/// </summary>
		private TreeBuilderBase m_owner;
		private object m_item;

		#region Constructors
		/// <summary>
		/// Constructs a new instance of the <see cref="TreeNodeActions"/> class.
		/// </summary>
		protected TreeNodeActions()
		{
		}
		#endregion

		#region Public interface
		/// <summary>
		/// The owner object.
		/// </summary>
		public TreeBuilderBase Owner
		{
			get
			{
				return m_owner;
			}
		}

		/// <summary>
		/// Gets the value for the item being controlled.
		/// </summary>
		public object Item
		{
			get
			{
				return m_item;
			}
		}
		#endregion

		#region Public static methods

		/// <summary>
		/// Gets the more derived actions for an object being controlled.
		/// </summary>
		/// <param name="owner">The owner of the actions.</param>
		/// <param name="controlledItem">The controlled item.</param>
		/// <returns>TreeNodeActions instance.</returns>
		internal static TreeNodeActions GetActions(TreeBuilderBase owner, object controlledItem) {

			Constraints.CheckNotNull(owner,"owner");
			Constraints.CheckNotNull(controlledItem,"controlledItem");

			// The lookup key is the type reported by TypeProvider, not necessarily the runtime
			// type of the item.
			Type controlledType = TypeProvider.GetType(controlledItem);
			DictionaryEntry e = TypeUtilities.FindAppropriateTypeInMap(controlledType, s_actions);

			if (e.Value == null){
				// There were no registered actions.
				// We have to construct the default actions.

				TreeNodeActions defaultActions = new TreeNodeActions();

				defaultActions.m_owner = owner;
				defaultActions.m_item = controlledItem;

				defaultActions.Initialize();

				return defaultActions;
			}

			// Otherwise we have to construct actions from a prototype
			
			if (e.Key != (object)controlledType){
				// The actions prototype was registered for one of the base types.
				// We have to create an action from the registered prototype for controlledType
				// and register it so that all the subsequesnt calls in behave uniformly.

				RegisterActions(controlledType, (TreeNodeActions)e.Value);
			}
			
			// Every caller gets its own clone; the registered prototype is never handed out, so
			// per-node state set below never leaks into it.
			TreeNodeActions actions =(TreeNodeActions) ((ICloneable)e.Value).Clone();
			
			actions.m_owner = owner;
			actions.m_item = controlledItem;
			
			// Initialize runs after owner and item are set, so overrides may rely on both.
			actions.Initialize();
	
			return actions;
		}

		/// <summary>
		/// Registeres the default actions for the specified type.
		/// </summary>
		/// <param name="controlledType">Controlled type.</param>
		/// <param name="actionsPrototype">TreeNodeActions object.</param>
		public static void RegisterActions(Type controlledType, TreeNodeActions actionsPrototype) {
			
			Constraints.CheckNotNull(controlledType,"controlledType");
			Constraints.CheckNotNull(actionsPrototype,"actionsPrototype");
			
			s_actions[controlledType] = actionsPrototype;
		}
		#endregion TreeNodeActions

		internal void AddSubItemsTemplateMethod()
		{
			AddSubItems();
		}
 
		/// <summary>
		/// Expanded children are recorded before AddToTree and re-expanded afterwards, because
		/// adding a node to a collection can collapse its children.
		/// </summary>
		internal TreeNode AddToTreeTemplateMethod(TreeNode node, TreeNodeCollection parentNodes)
		{
			Constraints.CheckNotNull(parentNodes,"parentNodes");
			Constraints.CheckNotNull(node,"node");

			// remember expand state of childs to reduce TreeView multy rendering

			List<TreeNode> expandedChilds = new List<TreeNode>();
			foreach (TreeNode child in node.Nodes)
			{
				if (child.IsExpanded)
					expandedChilds.Add(child);
			}
			
			// A filtered item is not added, but the node is still returned unattached, so callers
			// must not assume it is in a tree.
			if(! Filter.CheckIfObjectFiltered(this.Item, this.Owner.Filters))
				AddToTree(node, parentNodes);

			// restore expand state of nodes

			foreach (TreeNode child in node.Nodes)
			{
				if (expandedChilds.Contains(child) && (! child.IsExpanded))
					child.Expand();
			}
						
			return node;
		}

		#region	Virtual methods

		/// <summary>
		/// Is called on Object construction.
		/// </summary>
		protected virtual void Initialize(){}
 
		/// <summary>
		/// Prepares the sub items for the controlled element.
		/// </summary>
		protected virtual void AddSubItems()
		{}
 
		/// <summary>
		/// Adds the TreeNode to parentNodes TreeNodeCollection.
		/// </summary>
		/// <param name="node">TreeNode</param>
		/// <param name="parentNodes">parentNodes</param>
		/// <returns>TreeNode</returns>
		protected virtual TreeNode AddToTree(TreeNode node, TreeNodeCollection parentNodes)
		{
			Constraints.CheckNotNull(parentNodes,"parentNodes");
			Constraints.CheckNotNull(node,"node");

			parentNodes.Add(node);
			return node;
		}

		/// <summary>
		/// Occcurs when the associated treeviewviewcotroller's name changes.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event args.</param>
		protected virtual void NameChanged(Object sender, PropertyChangedEventArgs e) {

			// Objects with no tag in the owner's map are ignored, so events from items already
			// removed do nothing.
			TreeNodeViewControllerTag tag = m_owner.TreeViewHelper.GetTagByObject(sender);
			
			if(tag == null){
				return;
			}
			
			tag.Owner.Text = tag.Controller.Name;
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new TreeNodeInfo object as a shallow copy of the current instance of TreeNodeInfo object.
		/// </summary>
		/// <returns>A new TreeNodeInfo object as a shallow copy of the current instance of TreeNodeInfo object.</returns>
		/// <remarks> The default implementation just clones the current instance. Overrider
		/// is responsible for providing additional functionality to supply a deep copy if
		/// it's required by the actual class. </remarks>
		public virtual object Clone(){
			// Shallow copy: reference fields added by subclasses are shared with the prototype
			// unless Clone is overridden.
			return this.MemberwiseClone();
		}

		#endregion


		#region IDisposable Memebrs
		
		/// <summary>
		/// Releases all resources used by this <see cref="TreeNodeActions"/>.
		/// </summary>
		public virtual void Dispose() 
		{
		}

		#endregion IDisposable

	}
}
