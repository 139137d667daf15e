/*
 * Acts as the view controller for an object-tree node that holds tagged objects, such as a folder,
 * an object or a library node. It picks the node's icon from its protection state and decides
 * which verbs are enabled, in a fixed order of checks. It works out drag-and-drop effects by
 * comparing tree type ids and gathers existing child names so new names can be checked for
 * uniqueness. Verbs are routed to dialogs that create folders or objects, make a library copy,
 * edit access settings or find child objects. Initialize subscribes to model events and Dispose
 * removes the same subscriptions. Child-item requests are answered with the node's Nodes
 * collection, and change subscriptions are forwarded to the tree's NodesChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.ViewControllers
{
	/// <summary>
	/// Every member here reaches the model through ModelItemAsObjectTreeNode, a direct cast, so the
	/// bound model item must be an ObjectTreeNode or an invalid-cast exception follows.
	/// </summary>
	public class TaggedObjectHolderTreeNodeViewController : ProjectItemBoundObjectViewController,
    IChildItemsProvider
	{
    #region Constants

    /// <summary>
    /// These verb ids are registered in InitializePrototype, gated in IsVerbEnabledImpl and routed
    /// in DoVerbImpl, so a new verb needs an entry in all three places.
    /// </summary>
    public static readonly Guid CreateTaggedObjectVerbId = new Guid("{0D641CB7-E3F9-4832-A91D-65C1A979471A}");

    public static readonly Guid CreateFolderVerbId = new Guid("{D22DA95F-B725-4308-8611-43BB5F398EEA}");

    public static readonly Guid MakeLibraryVerbId = new Guid("{313C293F-A3C8-4652-A16F-19F608795202}");

    public static readonly Guid EditAccessSettingsVerbId = new Guid("{B3133919-C514-4242-9EA6-C9BCEC7C50A6}");

    public static readonly Guid FindChildObjectsId = new Guid("{5DB9F234-DED1-40d8-ABF4-4EBDE67A20F2}");

    #endregion Constants

    #region Variables
    /// <summary>
    /// Filled once by InitializePrototype through RegisterSmallIcon; SmallIconIndex chooses between
    /// this and the protected variant.
    /// </summary>
    private int m_folderIconIndex;
    private int m_protectedFolderIconIndex;
    #endregion Variables

    #region Properties
    /// <summary>
    /// Gets the model item owner.
    /// </summary>
    /// <value>The model item owner.</value>
    public override object ModelItemOwner
    {
      get
      {
        // Direct children of the root report the tree itself as their owner, so the hidden root
        // node is never exposed as an owner.
        if (ModelItemAsObjectTreeNode.Owner == ModelItemAsObjectTreeNode.Tree.RootNode)
        {
          return ModelItemAsObjectTreeNode.Tree;
        }

        return ModelItemAsObjectTreeNode.Owner;
      }
    }

    /// <summary>
    /// Gets the small icon index.
    /// </summary>
    /// <value>The small icon index.</value>
    public override int SmallIconIndex
    {
      get
      {
        if (ModelItem == null)
        {
          return this.DefaultSmallIconIndex;
        }

				// The cast assumes the model item implements ITaggedObjectTreeNode.
				// OnProtectionChanged raises the icon-changed notification so this choice is read
				// again when protection toggles.
				if (((ITaggedObjectTreeNode) ModelItem).IsProtected)
				{
					return m_protectedFolderIconIndex;
				}

        return m_folderIconIndex;
      }
    }

    /// <summary>
    /// Gets a value indicating whether name of this item is editable.
    /// </summary>
    /// <returns>True if name of object is editable.</returns>
    public override bool IsNameEditable
    {
      get
      {
        // The tree's root node cannot be renamed; every other node can.
        return ModelItemAsObjectTreeNode != ModelItemAsObjectTreeNode.Tree.RootNode;
      }
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public override string Name
    {
      get
      {
        return ModelItemAsObjectTreeNode.Name;
      }
      set
      {
        // Validation runs before the equality check, so an invalid name is rejected even when it
        // matches the current one.
        Constraints.CheckOPCPathPart(value, "Name");

        // String.Equals is ordinal and case-sensitive, so "Pump" to "pump" counts as a change,
        // while setting an identical name returns without any notification.
        if (ModelItemAsObjectTreeNode.Name.Equals(value))
        {
          return;
        }

        // The old name is captured before assignment so OnNameChanged receives the previous value
        // rather than the new one.
        string oldName = ModelItemAsObjectTreeNode.Name;

        ModelItemAsObjectTreeNode.Name = value;

        OnNameChanged(oldName);
      }
    }

    /// <summary>
    /// Gets the model item as tagged object holder.
    /// </summary>
    /// <value>The model item.</value>
    protected virtual ObjectTreeNode ModelItemAsObjectTreeNode
    {
      get
      {
        return (ObjectTreeNode)base.ModelItem;
      }
    }
    #endregion Properties

    #region ViewController Overrides
    /// <summary>
    /// Determines whether specified verb is enabled.
    /// </summary>
    /// <param name="verb">Verb.</param>
    /// <returns>True if specified verb is enabled.</returns>
    /// <exception cref="System.ArgumentNullException">When verb is a null reference.</exception>
    protected override bool IsVerbEnabledImpl(Verb verb)
    {
      // The checks run in order and the first match decides. A folder asked for MakeLibrary
      // returns false at the folder check before the read-only rule is reached, even when it is
      // writable.
      if (verb == null)
      {
        throw new ArgumentNullException("verb", Strings.ArgumentNull);
      }

      // Outside design mode, Verify is always disabled.
      if (!ModelItemAsObjectTreeNode.IsDesignMode && (verb.Id == ViewController.VerifyVerbId))
      {
        return false;
      }

      if (ModelItemAsObjectTreeNode.IsFolder && (verb.Id == MakeLibraryVerbId))
      {
        return false;
      }

      // Delete, the two create verbs and MakeLibrary follow only the read-only state of the model
      // item once the earlier rules have passed.
      if (verb.Id == ViewController.DeleteVerbId ||
        verb.Id == CreateTaggedObjectVerbId ||
        verb.Id == CreateFolderVerbId ||
        verb.Id == MakeLibraryVerbId)
      {
        return !IsModelItemReadOnly;
      }

      // Allow refresh in designer mode
      if (verb.Id == ViewController.RefreshVerbId && ModelItemAsObjectTreeNode.IsDesignMode)
      {
        return true;
      }

      if (verb.Id == FindChildObjectsId)
      {
        if (ModelItemAsObjectTreeNode.IsDesignMode) 
        {
          // GetType equality matches only the exact TaggedObjectLibraryTreeNode type, so derived
          // types and ordinary nodes never enable Find Child Objects. DoFindChildObjectsVerb
          // depends on this cast.
          if (ModelItemAsObjectTreeNode.GetType() == typeof(TaggedObjectLibraryTreeNode))
          {
            return true;
          }

          return false;
        }

        return false;
      }
      

      return base.IsVerbEnabledImpl(verb);
    }

    /// <summary>
    /// Does the verb.
    /// </summary>
    /// <param name="verbId">The verb id.</param>
    protected override void DoVerbImpl(Guid verbId)
    {
      // The four verbs handled in this chain still reach base.DoVerbImpl afterwards with the same
      // id; only FindChildObjects returns before the base call.
      if (verbId == CreateTaggedObjectVerbId)
      {
        DoCreateTaggedObjectVerb();
      }
      else if (verbId == CreateFolderVerbId)
      {
        DoCreateFolderVerb();
      }
      else if (verbId == MakeLibraryVerbId)
      {
        DoMakeLibraryVerb();
      }
      else if (verbId == EditAccessSettingsVerbId)
      {
        DoEditAccessSettingsVerb();
      }

      if (verbId == FindChildObjectsId)
      {
        DoFindChildObjectsVerb();
        return;
      }
      
      
      base.DoVerbImpl(verbId);
    }

    /// <summary>
    /// Gets the allowed drag drop effects.
    /// </summary>
    /// <param name="modelItem">The model item.</param>
    /// <returns></returns>
    protected override DragDropEffects GetAllowedDragDropEffects(object modelItem)
    {
      // Base effects are kept, and extra effects are added only when a non-folder holder node is
      // dragged onto this controller's item.
      DragDropEffects effect = base.GetAllowedDragDropEffects(modelItem);

      TaggedObjectHolderTreeNode other = modelItem as TaggedObjectHolderTreeNode;

      // No folders
      if (other != null && !other.IsFolder)
      {
        // Copy is always offered. Across trees with different TypeId values, Link is added. Within
        // the same tree type, Move is added, plus Link when this item is a library node. For
        // example, dragging an object onto a library node in a tree of the same type gives
        // Copy|Move|Link.
        DragDropEffects me = DragDropEffects.Copy;

        // Determine type/reference
        ObjectTree otherRoot = ModelItem as ObjectTree;
        // The item that receives the drop may be an ObjectTree, in which case its RootNode stands
        // in for it.
        ObjectTreeNode otherNode = otherRoot != null ? otherRoot.RootNode : (ObjectTreeNode)ModelItem;

        ObjectTree root = modelItem as ObjectTree;
        ObjectTreeNode node = root != null ? root.RootNode : other;

        // If either side has no tree, the Link and Move rules are skipped and only Copy is added.
        if (node.Tree != null && otherNode.Tree != null)
        {
          if (node.Tree.TypeId != otherNode.Tree.TypeId)
          {
            me |= DragDropEffects.Link;
          }
          else
          {
            me |= DragDropEffects.Move;

            if (ModelItemAsObjectTreeNode is TaggedObjectLibraryTreeNode)
            {
              me |= DragDropEffects.Link;
            }
          }
        }

        effect |= me;
      }

      return effect;
    }


    /// <summary>
    /// Gets the existing child names.
    /// </summary>
    /// <param name="childViewController">The child view controller.</param>
    /// <returns>The list of existing child names. <see cref="StringCollection"/></returns>    
    public override StringCollection GetExistingChildNames(ViewController childViewController)
    {
			// Returns the names that a new child of the given kind must not reuse. The type checks
			// are not exclusive, so a model item that matches several of them contributes names
			// from each list, and duplicates are possible. A child of no listed kind gets an empty
			// collection.
			if (childViewController == null)
			{
				throw new ArgumentNullException("childViewController", Strings.ArgumentNull);
			}
			StringCollection result = new StringCollection();

			if (childViewController.ModelItem is TagDescriptorTypeTreeNode)
			{
				// The cast assumes the model item implements ITaggedObjectTreeNode with a non-null
				// StoredObject; the Count guards only skip empty lists.
				if (((ITaggedObjectTreeNode) ModelItem).StoredObject.TagDescriptors.Count > 0)
				{
					foreach (TagDescriptor tagDescriptor in ((ITaggedObjectTreeNode) ModelItem).StoredObject.TagDescriptors)
					{
						result.Add(tagDescriptor.Name);
					}
				}
			}

			if (childViewController.ModelItem is ScriptDescriptorTypeTreeNode)
			{
				if (((ITaggedObjectTreeNode) ModelItem).StoredObject.ScriptDescriptors.Count > 0)
				{
					foreach (ScriptDescriptor scriptDescriptor in ((ITaggedObjectTreeNode) ModelItem).StoredObject.ScriptDescriptors)
					{
						result.Add(scriptDescriptor.Name);
					}
				}
			}

			// Presentations and notifications are matched by interface, so any implementing type
			// collects names from the stored object's lists.
			if (childViewController.ModelItem is IPresentation)
			{
				if (((ITaggedObjectTreeNode) ModelItem).StoredObject.Presentations.Count > 0)
				{
					foreach (IPresentation presentation in ((ITaggedObjectTreeNode) ModelItem).StoredObject.Presentations)
					{
						result.Add(presentation.Name);
					}
				}
			}

			if (childViewController.ModelItem is INotification)
			{
				if (((ITaggedObjectTreeNode) ModelItem).StoredObject.Notifications.Count > 0)
				{
					foreach (INotification notification in ((ITaggedObjectTreeNode) ModelItem).StoredObject.Notifications)
					{
						result.Add(notification.Name);
					}
				}
			}

			if (childViewController.ModelItem is ScriptDescriptor)
			{
				if (((ITaggedObjectTreeNode)ModelItem).StoredObject.ScriptDescriptors.Count > 0)
				{
          foreach (ScriptDescriptor scriptDescriptor in ((ITaggedObjectTreeNode)ModelItem).StoredObject.ScriptDescriptors)
					{
						result.Add(scriptDescriptor.Name);
					}
				}
			}

			if (childViewController.ModelItem is TagDescriptor)
			{
				if (((ITaggedObjectTreeNode)ModelItem).StoredObject.TagDescriptors.Count > 0)
				{
          foreach (TagDescriptor tagDescriptor in ((ITaggedObjectTreeNode)ModelItem).StoredObject.TagDescriptors)
					{
						result.Add(tagDescriptor.Name);
					}
				}
			}

			// Sibling holder nodes such as folders and objects are compared against this node's
			// direct child nodes, not against the stored object's lists.
			if (childViewController.ModelItem is TaggedObjectHolderTreeNode)
			{
				if (ModelItemAsObjectTreeNode.Nodes.Count > 0)
				{
					foreach (ObjectTreeNode item in ModelItemAsObjectTreeNode.Nodes)
					{
						result.Add(item.Name);
					}
				}
			}

			return result;
    }
    #endregion ViewController Overrides

    #region Init/Dispose    
    /// <summary>
    /// Initializes the prototype.
    /// </summary>
    protected override void InitializePrototype()
    {
      // The icons are registered once per prototype and their indices are stored for
      // SmallIconIndex.
      m_folderIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("Folder.ico"));
      m_protectedFolderIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("FolderProtected.ico"));

      // New-menu and Tasks-menu verbs are added to the prototype's verb lists before
      // base.InitializePrototype runs.
      OriginalNewCommandVerbs.Add(new Verb(CreateTaggedObjectVerbId, Strings.New_object, Strings.New_object_desc));
      OriginalNewCommandVerbs.Add(new Verb(CreateFolderVerbId, Strings.New_folder, Strings.New_folder_desc));

      OriginalTasksCommandVerbs.Add(new Verb(MakeLibraryVerbId, Strings.Make_library, Strings.Make_library_desc));
      OriginalTasksCommandVerbs.Add(new Verb(EditAccessSettingsVerbId, Strings.EditAccessSettingsVerb, Strings.EditAccessSettingsVerbDescription, LR.GetIcon("locked.ico")));
      OriginalTasksCommandVerbs.Add(new Verb(FindChildObjectsId, Strings.FindChildObjects, Strings.FindChildObjectsDesc));

      base.InitializePrototype();
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    protected override void Initialize()
    {
      // Base initialization runs first, then the controller subscribes to model events. Dispose
      // removes these same three subscriptions.
      base.Initialize();

      // LibraryPartLocatorChanged is reached through a cast of StoredObject to TaggedObject, so
      // the stored object must be that type whenever it is non-null.
      ITaggedObjectTreeNode treeNode = ModelItem as ITaggedObjectTreeNode;
      if (treeNode != null && treeNode.StoredObject != null)
      {
        ((TaggedObject)treeNode.StoredObject).LibraryPartLocatorChanged += OnLibraryPartLocatorChanged;
      }

      if (treeNode != null)
      {
        treeNode.ProtectionChanged += OnProtectionChanged;
      }

      ObjectTreeNode modelItemAsTreeNode = ModelItem as ObjectTreeNode;
      if (modelItemAsTreeNode != null)
      {
        modelItemAsTreeNode.NameChanged += OnNameChanged;
      }
    }

    /// <summary>
    /// Handles the ProtectionChanged event of the TreeNode control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnProtectionChanged(object sender, EventArgs e)
    {
      // A change in protection only changes which folder icon applies, so this handler just raises
      // the icon-changed notification.
      OnSmallIconIndexChanged();
    }

    /// <summary>
    /// Does the delete verb.
    /// </summary>
    protected override void DoDeleteVerb()
    {
      ObjectTreeNode node = ModelItemAsObjectTreeNode;
      // A node without a parent, such as the root, cannot be deleted and throws instead.
      if (node.Parent == null)
      {
        throw new System.InvalidOperationException(Strings.Item_cannot_remove);
      }
      node.Parent.Nodes.Remove(node);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    public override void Dispose()
    {
      // Unsubscribes by reading ModelItem and StoredObject again, mirroring Initialize, before
      // base disposal runs.
      ITaggedObjectTreeNode treeNode = ModelItem as ITaggedObjectTreeNode;
      if (treeNode != null && treeNode.StoredObject != null)
      {
        ((TaggedObject)treeNode.StoredObject).LibraryPartLocatorChanged -= OnLibraryPartLocatorChanged;
      }

			if (treeNode != null)
			{
				treeNode.ProtectionChanged -= OnProtectionChanged;
			}

      ObjectTreeNode modelItemAsTreeNode = ModelItem as ObjectTreeNode;
      if (modelItemAsTreeNode != null)
      {
        modelItemAsTreeNode.NameChanged -= OnNameChanged;
      }

      base.Dispose();
    }

    /// <summary>
    /// Unadvises to unregistered strategy.
    /// </summary>
    protected override void UnadviseFromUnregisteredStrategy()
    {
      // Watches the stored object's Unregistered event rather than the node's own. A node without
      // a stored object is not watched.
      ITaggedObjectTreeNode treeNode = ModelItem as ITaggedObjectTreeNode;
      if (treeNode != null && treeNode.StoredObject != null)
      {
        treeNode.StoredObject.Unregistered -= OnProjectItemBoundObjectUnregistered;
      }
    }

    /// <summary>
    /// Advises to unregistered strategy.
    /// </summary>
    protected override void AdviseToUnregisteredStrategy()
    {
      ITaggedObjectTreeNode treeNode = ModelItem as ITaggedObjectTreeNode;
      if (treeNode != null && treeNode.StoredObject != null)
      {
        treeNode.StoredObject.Unregistered += OnProjectItemBoundObjectUnregistered;
      }
    }
    #endregion Init/Dispose

    #region IChildItemsProvider Members
    /// <summary>
    /// Only one child filter is offered, for tagged objects.
    /// </summary>
    IList<Filter> IChildItemsProvider.GetSupportedChildItems()
    {
      IList<Filter> filters = new List<Filter>();
      filters.Add(new TaggedObjectFilter());
      return filters;
    }

    /// <summary>
    /// Returns the live Nodes collection rather than a copy, and null for any other filter.
    /// </summary>
    IList IChildItemsProvider.GetChildItems(Filter filter)
    {
      if (filter is TaggedObjectFilter)
      {
        return ModelItemAsObjectTreeNode.Nodes;
      }
      return null;
    }

    /// <summary>
    /// Gets the default new component verb id.
    /// </summary>
    /// <param name="filter">The filter.</param>
    /// <returns></returns>
    public Guid GetNewCommandVerbId(Filter filter)
    {
      // Pairs the tagged-object filter with the create-object verb; other filters get Guid.Empty.
      if (filter is TaggedObjectFilter)
      {
        return CreateTaggedObjectVerbId;
      }

      return Guid.Empty;
    }
    /// <summary>
    /// Subscriptions go to the tree-wide NodesChanged event, so handlers see node changes anywhere
    /// in the tree. Without a tree, both add and remove do nothing.
    /// </summary>
    void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
    {
      if (ModelItemAsObjectTreeNode.Tree == null)
      {
        return;
      }

      if (action == CollectionChangeAction.Add)
      {
        if (filter is TaggedObjectFilter)
        {
          ModelItemAsObjectTreeNode.Tree.NodesChanged += eventHandler;
        }
      }
      else if (action == CollectionChangeAction.Remove)
      {
        if (filter is TaggedObjectFilter)
        {
          ModelItemAsObjectTreeNode.Tree.NodesChanged -= eventHandler;
        }
      }
    }
    #endregion




    /// <summary>
    /// Called when [name changed].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // The cast assumes the node always raises NameChanged with NameChangedEventArgs; the old
      // name is passed on to the controller's own notification.
      this.OnNameChanged(((NameChangedEventArgs) e).OldName);
    }

    /// <summary>
    /// Called when [validate name].
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="tag">The tag.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="name"/> is a null reference.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// 	<paramref name="tag"/> is a null reference.
    /// </exception>
    protected static bool OnValidateName(string name, object tag)
    {
      // Callback for EnterNameDialog, whose Tag carries the sibling collection. Invalid names and
      // duplicates each show a warning and return false. For example, entering an existing sibling
      // name makes IndexByName return an index other than -1, and the dialog is refused.
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNull(tag, "tag");

      if (!PathUtilities.IsValidNameForOpcPathPart(name))
      {
        MessageBox.Show(Strings.Invalid_name, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));

        return false;
      }

      // Check unique name
      INamedItemCollection items = (INamedItemCollection)tag;
      if (items.IndexByName(name) != -1)
      {
        MessageBox.Show(Strings.Name_not_unique, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));

        return false;
      }

      return true;
    }

    /// <summary>
    /// Does the refresh verb.
    /// </summary>
    protected override void DoRefreshVerb()
    {
      // Open editors are saved first so their edits reach the model before the node reloads.
      Shell.Instance.EditorManager.SaveEditors();

      TaggedObjectHolderTreeNode treeNode = ModelItemAsObjectTreeNode as TaggedObjectHolderTreeNode;
      // A model item that is not a holder node gets only the editor save.
      if (treeNode == null)
      {
        return;
      }

      // A dirty node is saved with project serialization before reloading, so reloading keeps its
      // pending changes; a clean node is simply reloaded.
      if (treeNode.IsDirty)
      {
        // Save without diagnostic
        treeNode.CompleteSaving(SerializationType.Project);
        treeNode.ReloadObject(true);
      }
      else
      {
        // Allow refreshing in designer mode
        treeNode.ReloadObject(true);
      }
    }

    /// <summary>
    /// Does the create tagged object verb.
    /// </summary>
    private void DoCreateTaggedObjectVerb()
    {
      AddNewTaggedObjectHelper.Create(ModelItemAsObjectTreeNode);
    }

    /// <summary>
    /// Does the edit access settings verb.
    /// </summary>
    private void DoEditAccessSettingsVerb()
    {
      // The cast assumes the model item is a TaggedObjectHolderTreeNode. The editor opens
      // read-only when the node is read-only or not in design mode.
      TaggedObjectHolderTreeNode node = (TaggedObjectHolderTreeNode) ModelItemAsObjectTreeNode;

      SecurityObjectsForTypeEditor editor = new SecurityObjectsForTypeEditor(
        Project.Instance.SecuritySettings,
        node);

      editor.UndoMessage = Strings.AccessSettings;

      editor.Show(node.IsReadOnly || !node.IsDesignMode, "objectaccesssettingswindow");
    }


    /// <summary>
    /// Does the create folder verb.
    /// </summary>
    private void DoCreateFolderVerb()
    {
      // The proposed default is a name built from Strings.NewFolder that is unique among the
      // current child nodes.
      ObjectTreeNodeCollection nodes = this.ModelItemAsObjectTreeNode.Nodes;
      using (EnterNameDialog dlg = new EnterNameDialog(
        ArrayUtilities.CreateUniqueName(nodes, Strings.NewFolder),
        OnValidateName))
      {
        // The collection is placed in Tag so OnValidateName can check uniqueness against it.
        dlg.Tag = nodes;

        if (dlg.ShowDialog() == DialogResult.OK)
        {
          // The new node is created through the tree, which must be a TaggedObjectTree, and is
          // added only when the dialog is confirmed.
          nodes.Add(((TaggedObjectTree)this.ModelItemAsObjectTreeNode.Tree).CreateNode(dlg.EnteredName, null));
        }
      }
    }

    /// <summary>
    /// Does the make library verb.
    /// </summary>
    private void DoMakeLibraryVerb()
    {
      // Shows a single-select picker limited to library items. OnSelectedItemChanged enables the
      // OK button only for selections that pass the consistency check.
      using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
      {
        peekForm.IsMultySelect = false;
        peekForm.Text = Strings.SelectLibraryTaggedObjectOrFolder;
        peekForm.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
        peekForm.SetTypesToSelect(new Type[]
        { 
          typeof(TaggedObjectLibraryTreeNode),
          typeof(TaggedObjectLibraryTree),
          typeof(TaggedObject)
        });

        peekForm.SelectedItemChanged += OnSelectedItemChanged;

        if (peekForm.ShowDialog() == DialogResult.OK)
        {
          // A TaggedObject may be selected, but only a library tree node or a library tree,
          // through its root, leads to an action; any other selection does nothing.
          TaggedObjectLibraryTreeNode libraryTreeNode = null;

          if (peekForm.SelectedItem is TaggedObjectLibraryTreeNode)
          {
            libraryTreeNode = (TaggedObjectLibraryTreeNode) peekForm.SelectedItem;
          }

          if (peekForm.SelectedItem is TaggedObjectLibraryTree)
          {
            libraryTreeNode = (TaggedObjectLibraryTreeNode)((TaggedObjectLibraryTree)peekForm.SelectedItem).RootNode;
          }

          if (libraryTreeNode != null)
          {
            // Create new library
            using (ViewController newLibraryController = ViewController.GetViewController(libraryTreeNode))
            {
              // Looks up the drag-drop Copy action registered from the library node's type to this
              // item's type and runs it with this item as the only source. The effect is the same
              // as copying this node onto the library by drag and drop. If no action is
              // registered, nothing happens.
              CustomActionBase action = DragDropActions.GetRegisteredDragDropAction(
                TypeProvider.GetType(newLibraryController.ModelItem),
                TypeProvider.GetType(this.ModelItem),
                DragDropEffects.Copy);

              if (action != null)
              {
                IList sourceItems = new ArrayList(1);
                sourceItems.Add(this.ModelItem);

                action.DoAction(newLibraryController.ModelItem, sourceItems, UndoPolicy.Current);
              }
            }
          }

        }

        // The handler is detached before the form is disposed.
        peekForm.SelectedItemChanged -= OnSelectedItemChanged;
      }
    }

    /// <summary>
    /// Does the verify verb.
    /// </summary>
    protected override void DoVerifyVerb()
    {
      // Editors are saved first so verification checks current content.
      Shell.Instance.EditorManager.SaveEditors();

      VerificationManager.Instance.Verify(ModelItem);
    }


    /// <summary>
    /// Called when [selected item changed].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnSelectedItemChanged(object sender, EventArgs e)
    {
      PeekProjectElementForm peekForm = (PeekProjectElementForm) sender;
      // The OK button is enabled only while the selected item is consistent with this controller's
      // model item.
      peekForm.IsEnabledItem = ObjectModelConsistency.Check(peekForm.SelectedItem, this.ModelItem);
    }

    /// <summary>
    /// Called when [library part locator changed].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnLibraryPartLocatorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // A library locator change raises the icon-changed notification so the icon is read again.
      OnSmallIconIndexChanged();
    }

    #region Find Child Objects
    
    private void DoFindChildObjectsVerb()
    {
      // Define the types of the objects to find
      System.Collections.Generic.List<FindTypeInfo> objectTypes = new System.Collections.Generic.List<FindTypeInfo>();
      // Only TaggedObject instances are searched for.
      objectTypes.Add(new FindTypeInfo(typeof(TaggedObject), typeof(TaggedObject).Name));
 
      // Create finder
      TaggedObject processedTaggedObject = ((TaggedObjectLibraryTreeNode)ModelItem).StoredObject as TaggedObject;
      TaggedObjectLibraryFindHelper finder = new TaggedObjectLibraryFindHelper(null, objectTypes, processedTaggedObject);

      // Create find form
      using (FindObjectsForm findForm = new FindObjectsForm(Strings.FindChildObjects, null, false, finder))
      {
        // The selection handler is attached only while the modal dialog is open.
        findForm.SelectFindObject += SelectFindObject;
        findForm.ShowDialog();
        findForm.SelectFindObject -= SelectFindObject;
      }
    }

    private static void SelectFindObject(object sender, SelectFindEventArgs e)
    {
      // A null selection is ignored; any other object is selected in its editor.
      if (e.Object != null)
      {
        SelectObjectInEditorHelper.SelectObject(e.Object);
      }
    }
    #endregion
  }
}
