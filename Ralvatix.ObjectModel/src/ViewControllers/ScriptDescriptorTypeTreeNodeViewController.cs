/*
 * Presents one node of a script-type tree in the project view, where a node is either a folder or
 * a script type. Children are exposed through IChildItemsProvider with a single
 * ScriptDescriptorTypeFilter, and change listeners are attached to the whole tree's NodesChanged
 * event rather than to this node. InitializePrototype registers the folder and script icons and
 * the New script and New folder verbs. Initialize subscribes to the model node's NameChanged and
 * Dispose removes that subscription, so the two must be paired. Verb enablement depends on
 * IsFolder and read-only state, and folder creation goes through a name dialog checked by
 * OnValidateName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.ViewControllers
{
	#region ScriptDescriptorTypeTreeNodeViewController
	public class ScriptDescriptorTypeTreeNodeViewController : ProjectItemBoundObjectViewController, IChildItemsProvider
	#region Vars Declarations
	{
		/// <summary>
		/// Verb ids for creating a child script and a child folder; DoVerbImpl dispatches on them,
		/// and IsVerbEnabledImpl enables them only on folder nodes that are not read-only.
		/// </summary>
		public static readonly Guid CreateScriptVerbId = new Guid("{1BD623EA-6136-4EF1-AB20-19D89BFB3FBC}");
		public static readonly Guid CreateFolderVerbId = new Guid("{2E50E9A8-429F-4203-8053-AC8F25484069}");

		/// <summary>
		/// Icon slots returned by RegisterSmallIcon in InitializePrototype; SmallIconIndex picks
		/// one of them according to IsFolder.
		/// </summary>
		private int m_folderIconIndex;
		private int m_scriptIconIndex;

		#region Properties
		public override object ModelItemOwner
		{
			get
			{
				// A node directly under the root reports the tree itself as its owner, so the root
				// node never appears as a parent.
				if (ModelItemAsScriptDescriptorTypeTreeNode.Owner == ModelItemAsScriptDescriptorTypeTreeNode.Tree.RootNode)
				{
					return ModelItemAsScriptDescriptorTypeTreeNode.Tree;
				}

				return ModelItemAsScriptDescriptorTypeTreeNode.Owner;
			}
		}

		public override int SmallIconIndex
		{
			get
			{
				// Without a bound model item the default icon is used, because the cast property
				// below would yield null and reading IsFolder on it would throw.
				if (ModelItem == null)
				{
					return DefaultSmallIconIndex;
				}

				if (ModelItemAsScriptDescriptorTypeTreeNode.IsFolder)
				{
					return m_folderIconIndex;
				}

				return m_scriptIconIndex;
			}
		}

		public override bool IsNameEditable
		{
			get
			{
				// The root node keeps its name; every other node can be renamed.
				return ModelItemAsScriptDescriptorTypeTreeNode != ModelItemAsScriptDescriptorTypeTreeNode.Tree.RootNode;
			}
		}

		public override string Name
		{
			set
			{
				// The value is checked as an OPC path part before anything is compared or
				// assigned, so a bad name leaves the node untouched.
				Constraints.CheckOPCPathPart(value, "Name");

				// Setting the current name again is a no-op and raises no change notification; the
				// comparison is case-sensitive, so "Abc" to "abc" counts as a rename.
				if (ModelItemAsScriptDescriptorTypeTreeNode.Name.Equals(value))
				{
					return;
				}

				// The old name is captured before assignment so OnNameChanged can report it.
				string oldName = ModelItemAsScriptDescriptorTypeTreeNode.Name;
				ModelItemAsScriptDescriptorTypeTreeNode.Name = value;

				OnNameChanged(oldName);
			}

			get
			{
				return ModelItemAsScriptDescriptorTypeTreeNode.Name;
			}
		}

		/// <summary>
		/// Virtual so a subclass bound to the tree object can map ModelItem to the root node
		/// instead; the cast throws if ModelItem is some other type.
		/// </summary>
		protected virtual ScriptDescriptorTypeTreeNode ModelItemAsScriptDescriptorTypeTreeNode
		{
			get
			{
				return (ScriptDescriptorTypeTreeNode)ModelItem;
			}
		}
		#endregion //Properties

		#endregion //Vars Declarations

		#region IChildItemsProvider Members

		/// <summary>
		/// Only one kind of child is offered: script-type nodes.
		/// </summary>
		IList<Filter> IChildItemsProvider.GetSupportedChildItems()
		{
			IList<Filter> result = new List<Filter>();
			result.Add(new ScriptDescriptorTypeFilter());
			return result;
		}

		/// <summary>
		/// Returns the live Nodes collection for the script-type filter and null for any other
		/// filter.
		/// </summary>
		IList IChildItemsProvider.GetChildItems(Filter filter)
		{
			if (filter is ScriptDescriptorTypeFilter)
			{
				return ModelItemAsScriptDescriptorTypeTreeNode.Nodes;
			}

			return null;
		}

		/// <summary>
		/// Guid.Empty tells the caller that an unknown filter has no creation verb.
		/// </summary>
		Guid IChildItemsProvider.GetNewCommandVerbId(Filter filter)
		{
			if (filter is ScriptDescriptorTypeFilter)
			{
				return CreateScriptVerbId;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Add subscribes and Remove unsubscribes the handler on the tree-wide NodesChanged event,
		/// so it hears changes anywhere in the tree; other actions and other filters are ignored.
		/// </summary>
		void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action,
			CollectionChangeEventHandler eventHandler)
		{
			if (action == CollectionChangeAction.Add)
			{
				if (filter is ScriptDescriptorTypeFilter)
				{
					ModelItemAsScriptDescriptorTypeTreeNode.Tree.NodesChanged += eventHandler;
				}
			}
			else if (action == CollectionChangeAction.Remove)
			{
				if (filter is ScriptDescriptorTypeFilter)
				{
					ModelItemAsScriptDescriptorTypeTreeNode.Tree.NodesChanged -= eventHandler;
				}
			}
		}

		#endregion IChildItemsProvider Members

		#region ViewController
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb == null)
			{
				throw new ArgumentNullException("verb", Strings.ArgumentNull);
			}

			// Creation verbs are refused on a script node before read-only state is considered;
			// for example a non-folder asked about CreateFolderVerbId returns false here.
			if (!ModelItemAsScriptDescriptorTypeTreeNode.IsFolder)
			{
				if (verb.Id == CreateScriptVerbId || verb.Id == CreateFolderVerbId)
				{
					return false;
				}
			}

			// Delete and, on folders, the creation verbs are enabled only while the model item is
			// writable; other verbs go to the base.
			if (verb.Id == ViewController.DeleteVerbId
				|| verb.Id == CreateScriptVerbId || verb.Id == CreateFolderVerbId)
			{
				return !IsModelItemReadOnly;
			}

			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == CreateScriptVerbId)
			{
				DoCreateScriptVerb();
			}
			else if (verbId == CreateFolderVerbId)
			{
				DoCreateFolderVerb();
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}

		protected override void Initialize()
		{
			base.Initialize();

			// "as" leaves a model item that is not an ObjectTreeNode unsubscribed instead of
			// failing.
			ObjectTreeNode objectTreeNode = ModelItem as ObjectTreeNode;
			if (objectTreeNode != null)
			{
				// Keeps the displayed name in step when the node is renamed elsewhere; Dispose
				// removes this handler.
				objectTreeNode.NameChanged += OnNameChanged;
			}
		}

		protected override void InitializePrototype()
		{
			// Icons and verb lists are set up before base.InitializePrototype runs.
			m_folderIconIndex = ViewController.RegisterSmallIcon(
				Ralvatix.ObjectModel.Resources.LR.GetIcon("Folder.ico"));
			m_scriptIconIndex = ViewController.RegisterSmallIcon(
				Ralvatix.ObjectModel.Resources.LR.GetIcon("ScriptType.ico"));

			OriginalNewCommandVerbs.Add(new Verb(CreateScriptVerbId, Strings.New_script,
				Strings.New_script_desc, null));
			OriginalNewCommandVerbs.Add(new Verb(CreateFolderVerbId, Strings.New_folder,
				Strings.New_folder_desc, null));

			base.InitializePrototype();
		}

		public override void Dispose()
		{
			ObjectTreeNode node = ModelItem as ObjectTreeNode;
			if (node != null)
			{
				node.NameChanged -= OnNameChanged;
			}

			base.Dispose();
		}
		#endregion

		#region ProjectItemBoundObjectViewController
		protected override DragDropEffects GetAllowedDragDropEffects(object modelItem)
		{
			if (modelItem == null)
			{
				throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
			}

			// Starts from the base effects and only widens them.
			DragDropEffects result = base.GetAllowedDragDropEffects(modelItem);

			ScriptDescriptorTypeTreeNode sdttn = modelItem as ScriptDescriptorTypeTreeNode;
			// A dragged script node (not a folder) may be copied or moved onto this node only when
			// this node is a folder; a dragged folder gets just what the base allows.
			if (sdttn != null && !sdttn.IsFolder)
			{
				if (ModelItemAsScriptDescriptorTypeTreeNode.IsFolder)
				{
					result |= DragDropEffects.Copy | DragDropEffects.Move;
				}
			}

			return result;
		}

		public override StringCollection GetExistingChildNames(ViewController childViewController)
		{
			if (childViewController == null)
			{
				throw new ArgumentNullException("childViewController", Strings.ArgumentNull);
			}

			// Stays empty unless the child is a script-type node whose current name is found in
			// this node's Nodes; then every sibling name, the child's own included, is listed.
			StringCollection result = new StringCollection();
			if (childViewController.ModelItem is ScriptDescriptorTypeTreeNode)
			{
				if (ModelItemAsScriptDescriptorTypeTreeNode.Nodes[childViewController.Name] != null)
				{
					foreach (ObjectTreeNode node in ModelItemAsScriptDescriptorTypeTreeNode.Nodes)
					{
						result.Add(node.Name);
					}
				}
			}

			return result;
		}

		protected override void UnadviseFromUnregisteredStrategy()
		{
			// The Unregistered subscription lives on the stored object, not the node; nodes
			// without a stored object are skipped here and in AdviseToUnregisteredStrategy.
			ScriptDescriptorTypeTreeNode modelItemAsScriptDescriptorTypeTreeNode =
				ModelItemAsScriptDescriptorTypeTreeNode;
			if (modelItemAsScriptDescriptorTypeTreeNode != null)
			{
				if (modelItemAsScriptDescriptorTypeTreeNode.StoredObject != null)
				{
					modelItemAsScriptDescriptorTypeTreeNode.StoredObject.Unregistered
						-= OnProjectItemBoundObjectUnregistered;
				}
			}
		}

		protected override void AdviseToUnregisteredStrategy()
		{
			// Counterpart of UnadviseFromUnregisteredStrategy, attaching the same handler to the
			// same stored object.
			ScriptDescriptorTypeTreeNode modelItemAsScriptDescriptorTypeTreeNode =
				ModelItemAsScriptDescriptorTypeTreeNode;
			if (modelItemAsScriptDescriptorTypeTreeNode != null)
			{
				if (modelItemAsScriptDescriptorTypeTreeNode.StoredObject != null)
				{
					modelItemAsScriptDescriptorTypeTreeNode.StoredObject.Unregistered
						+= OnProjectItemBoundObjectUnregistered;
				}
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Adapts the model's NameChanged event to the base OnNameChanged(string); the cast expects
		/// NameChangedEventArgs.
		/// </summary>
		private void OnNameChanged(object sender, PropertyChangedEventArgs e)
		{
			OnNameChanged(((NameChangedEventArgs)e).OldName);
		}
		#endregion Event handlers

		#region Public Methods
		/// <summary>
		/// Validation callback for EnterNameDialog, where tag is the sibling collection set by
		/// DoCreateFolderVerb. It fails on a null or empty name or null tag, and shows a warning
		/// and returns false when the name is not a valid OPC path part or already exists among the
		/// siblings.
		/// </summary>
		protected static bool OnValidateName(string name, object tag)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(tag, "tag");

			if (!PathUtilities.IsValidNameForOpcPathPart(name))
			{
				MessageBox.Show(Strings.Invalid_name, Strings.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
					UIUtilities.CreateMessageBoxOptions(null));

				return false;
			}

			INamedItemCollection nodes = (INamedItemCollection)tag;
			if (nodes.IndexByName(name) != -1)
			{
				MessageBox.Show(Strings.Name_not_unique, Strings.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
					UIUtilities.CreateMessageBoxOptions(null));

				return false;
			}

			return true;
		}
		#endregion //Public Methods

		#region Private Methods
		private void DoCreateScriptVerb()
		{
			// Script creation is delegated to the helper with this node as the target.
			AddNewScriptDescriptorTypeHelper.Create(ModelItemAsScriptDescriptorTypeTreeNode);
		}

		private void DoCreateFolderVerb()
		{
			ObjectTreeNodeCollection nodes = ModelItemAsScriptDescriptorTypeTreeNode.Nodes;

			// The dialog opens with a name built from Strings.NewFolder that is unique among the
			// existing nodes.
			using (EnterNameDialog dialog = new EnterNameDialog(
						ArrayUtilities.CreateUniqueName(nodes, Strings.NewFolder),
						OnValidateName))
			{
				// OnValidateName reads this Tag as the collection to check uniqueness against.
				dialog.Tag = nodes;

				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// A node with the entered name and a null second argument is added only when
					// the user confirms with OK.
					nodes.Add(
						new ScriptDescriptorTypeTreeNode(dialog.EnteredName,
							null));
				}
			}
		}
		#endregion //Private Methods

		#region ProjectItemBoundObjectPropertyProvider
		protected override void DoDeleteVerb()
		{
			ObjectTreeNode objectTreeNode = ModelItemAsScriptDescriptorTypeTreeNode;
			// The root has no parent to remove it from, so deleting it throws.
			if (objectTreeNode.Parent == null)
			{
				throw new System.InvalidOperationException(Strings.Item_cannot_remove);
			}

			objectTreeNode.Parent.Nodes.Remove(objectTreeNode);
		}
		protected override void DoVerifyVerb()
		{
			// Open editors are saved first so verification runs against their current content.
			Ralvatix.InterfaceProvider.Shell.Instance.EditorManager.SaveEditors();
			VerificationManager.Instance.Verify(ModelItem);
		}
		#endregion
	}
	#endregion ScriptDescriptorTypeTreeNodeViewController
}
