//VERSION: 5.00.22
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.ScheduleManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.ScheduleManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleService.Wizards;


namespace Ralvatix.ObjectModel.ScheduleService.ViewControllers
{
	///<summary>
	///View controller, associated with Ralvatix.ObjectModel.ScheduleService.Trees.ScheduleTreeNode
    ///that represents a folder of the schedule tree. Provides all functionality
    ///for the folders of the schedule tree, such as creating folders and 
    ///schedules, etc.
	///</summary>
	public class ScheduleTreeNodeViewController : ProjectItemBoundObjectViewController, IChildItemsProvider
	{
        /// <summary>
        /// Defines a Guid for the 'Create Folder' verb.
        /// </summary>
        public static readonly Guid CreateFolderVerbId = new Guid("{3BD72716-FDE1-4d3f-812E-5A24A32B7EBA}");
        /// <summary>
        /// Defines a Guid for the 'Create Schedule' verb.
        /// </summary>
        public static readonly Guid CreateScheduleVerbId = new Guid("{A6661CA2-73FD-4d53-96C5-C91243B91CF0}");

        /// <summary>
        /// Returns the name of the tree node. It also may be used to
        /// set the name of the tree node.
        /// </summary>
        public override string Name
		{
			//get tree node name
			get
			{
				return ModelItemAsScheduleTreeNode.Name;
			}
			//set tree node name
			set
			{
                ModelItemAsScheduleTreeNode.Name = value;
			}
        }

		///<summary>
		///Returns parent object of the object weakly bound
		///to view controller.
		///</summary>
        public override object ModelItemOwner
        {
            //get owner for root node or ordinary node
            get
            {
                // Children of the hidden root report the tree itself as owner, so they appear
                // directly under the tree's entry rather than under a node that is never shown.
                if (ModelItemAsScheduleTreeNode.Owner == ModelItemAsScheduleTreeNode.Tree.RootNode)
                {
                    return ModelItemAsScheduleTreeNode.Tree;
                }
                else
                {
                    return ModelItemAsScheduleTreeNode.Owner;
                }
            }
        }

        /// <summary>
        /// Returns the type-casted weakly bound object.
        /// </summary>
        protected virtual ScheduleTreeNode ModelItemAsScheduleTreeNode
        {
            //get type-casted object
            get
            {
                // This cast throws if the bound model item is not a ScheduleTreeNode;
                // ScheduleTreeViewController overrides this because its model item is the tree.
                return (ScheduleTreeNode)ModelItem;
            }
        }

        /// <summary>
        /// Returns the name of the resource that appears in the icon file.
        /// </summary>
        protected virtual string IconResourceName
        {
            get { return "Folder.ico"; }
        }

		///<summary>
		///This method is called whenever child items collection
		///changes, it's function is to add or remove change
        ///event handler to the collection that changed, filters 
        ///can be used to filter appropriate collections.
		///</summary>
		///<param name="filter">Child item filter that describes child items collection.</param>
		///<param name="action">Describes what happened to the collection (Item added/removed).</param>
		///<param name="eventHandler">Describes change event handler to process.</param>
        public void ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
        {
            switch (action)
            {
                    // in case if child item was added add event hadler
                case CollectionChangeAction.Add:
                    // Only the schedules collection is backed by tree events; other filters add no
                    // handler, and GetChildItems returns null for them.
                    if (filter is SchedulesFilter)
                        ModelItemAsScheduleTreeNode.Tree.NodesChanged += eventHandler;
                    break;
                    // in case if child item was removed remove event hadler
                case CollectionChangeAction.Remove:
                    if (filter is SchedulesFilter)
                        ModelItemAsScheduleTreeNode.Tree.NodesChanged -= eventHandler;
                    break;
            }
        }

		///<summary>
		///This method is called whenever view needs to retrieve
		///all child items specified by the filter and process
		///them as childs.
		///</summary>
		///<param name="filter">Child item filter that specifies required child collection.</param>
		///<returns>IList that represents required child items collection.</returns>
        public IList GetChildItems(Filter filter)
        {
            if (filter is SchedulesFilter)
                return ModelItemAsScheduleTreeNode.Nodes;

            return null;
        }

		///<summary>
		///This method is called whenever new command may need
		///to know what type of new command should be added.
		///It will be handled by this tree node view controller.
		///</summary>
		///<param name="filter">Child item filter that specifies child collection.</param>
		///<returns>Guid specifing "New child item" command verb id.</returns>
        public Guid GetNewCommandVerbId(Filter filter)
        {
            // The "new" command for the schedules collection creates a schedule, not a folder,
            // even though both verbs are registered.
            if (filter is SchedulesFilter)
                return CreateScheduleVerbId;

            return Guid.Empty;

        }

        /// <summary>
        /// Returns list of child filters that specify child item collections
        /// supported by this view controller.
        /// </summary>
        /// <returns>List of child filters.</returns>
        public IList<Filter> GetSupportedChildItems()
        {
            return new List<Filter>(new Filter[] { new SchedulesFilter() });
        }
        /// <summary>
        /// Gets a list of the existing names of the folder.
        /// </summary>
        /// <param name="childViewController">View controller of the child item.</param>
        /// <returns>Names of the child nodes.</returns>
        public override StringCollection GetExistingChildNames(ViewController childViewController)
        {
            Constraints.CheckNotNull(childViewController, "childViewController");

			StringCollection nameList = new StringCollection();
            // Sibling names are gathered only when the child is a schedule tree node and a node
            // with its current name exists here; otherwise an empty collection is returned.
            if ((childViewController.ModelItem is ScheduleTreeNode) && (ModelItemAsScheduleTreeNode.Nodes[childViewController.Name] != null) )
            {
                foreach (ObjectTreeNode existingObjectTreeNode in ModelItemAsScheduleTreeNode.Nodes)
                {
                    // The list includes the child's own name, so any caller comparing against it
                    // must exclude the current name itself.
                    nameList.Add(existingObjectTreeNode.Name);
                }
            }
            return nameList;
        }

        /// <summary>
        /// Intializes the view controller.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Renames of the node are forwarded through OnNameChanged; Dispose removes the same
            // handler.
            ModelItemAsScheduleTreeNode.NameChanged += new PropertyChangedEventHandler(ModelItemAsScheduleTreeNode_NameChanged);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // A new delegate over the same target and method compares equal, so this removal
            // detaches the handler added in Initialize.
            ModelItemAsScheduleTreeNode.NameChanged -= new PropertyChangedEventHandler(ModelItemAsScheduleTreeNode_NameChanged);
        }

        /// <summary>
        /// Performs the initialization of the instance of the view controller.
        /// </summary>
        protected override void InitializePrototype()
        {
            //send base call
            base.InitializePrototype();

            //set small icon index
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon(IconResourceName));

            //add create schedule verb
            OriginalNewCommandVerbs.Add(
				new Verb(
							CreateScheduleVerbId,
							Strings.CreateSchedule,
							Strings.CreateScheduleDesc));

            //add create folder verb
            OriginalNewCommandVerbs.Add(
				new Verb(
							CreateFolderVerbId,
							Strings.CreateFolder,
							Strings.CreateFolderDescription));
        }

        /// <summary>
        /// Returns true if the specified operation verb is enabled
        /// for this view controller; false otherwise.
        /// </summary>
        /// <param name="verb">Operation verb.</param>
        /// <returns>True if enabled; false otherwise.</returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // For a folder node the owning tree is used, so create verbs follow the tree's
            // design mode on the root and on nested folders alike.
            ScheduleTree scheduleTree = ModelItem as ScheduleTree;
            if (scheduleTree == null && ModelItem is ScheduleTreeNode)
                scheduleTree = ((ScheduleTreeNode)ModelItem).Tree as ScheduleTree;

            //create schedule verb is enabled for the tree in design mode
            if (verb.Id == CreateScheduleVerbId)
                return scheduleTree != null && scheduleTree.IsDesignMode;

            //create folder verb is enabled for the tree in design mode
            if (verb.Id == CreateFolderVerbId)
                return scheduleTree != null && scheduleTree.IsDesignMode;

            //if delete verb is asked make it enabled
            if (verb.Id == DeleteVerbId)
                return true;

            //if verify verb is asked disable it
            if (verb.Id == VerifyVerbId)
                return false;

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Actually performs the operation specified by the command verb id.
        /// </summary>
        /// <param name="verbId">Command's verb.</param>
        protected override void DoVerbImpl(Guid verbId)
        {
            //do special action performing in case of 
            //Create Folder verb
            if (verbId == CreateFolderVerbId)
            {
                // Creation verbs are handled here; all other verbs go to the base class.
                DoCreateFolderVerb();
            }
            //do special action performing in case of 
            //Create Schedule verb 
            else if(verbId == CreateScheduleVerbId)
            {
                DoCreateScheduleVerb();
            }
            else
            {
                base.DoVerbImpl(verbId);
            }
        }
        /// <summary>
        /// Makes all necessary preparation when create folder verb is asked.
        /// </summary>
        private void DoCreateFolderVerb()
        {
            // New folders are added under the bound node; for the root controller this is the
            // tree's root node.
            ObjectTreeNodeCollection folders = ModelItemAsScheduleTreeNode.Nodes;

            //create enter name dialog
            using (EnterNameDialog dialog = new EnterNameDialog(
				ArrayUtilities.CreateUniqueName(folders, Strings.NewFolder),
				new EnterNameDialog.ValidateNameHandler(OnValidateName)))
            {
            //set name collection
            dialog.Tag = folders;

            //show enter name dialog
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                //add new folder to the folders collection
                folders.Add(new ScheduleTreeNode(dialog.EnteredName));
            }
            }
        }
		/// <summary>
		/// Deletes the associated model item.
		/// </summary>
		protected override void DoDeleteVerb()
		{
			ObjectTreeNode objectTreeNode = ModelItemAsScheduleTreeNode;
			// Check for null while I don't know where this situation is
			// possible. But I've met such situation with bug #851851.
			if (objectTreeNode.Parent == null)
				throw new InvalidOperationException(LR.GetString("Item_cannot_remove"));

			objectTreeNode.Parent.Nodes.Remove(objectTreeNode);
		}

		/// <summary>
		/// Validates the name entered for a new folder.
		/// </summary>
		/// <param name="name">Entered name.</param>
		/// <param name="tag">Collection of the existing items.</param>
		/// <returns>True if the name is valid and unique; false otherwise.</returns>
		protected static bool OnValidateName(string name, object tag)
		{
			// Empty names are rejected by an exception here, before any message box is shown.
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(tag, "tag");

			// Check for incorrect name
			if (!PathUtilities.IsValidNameForOpcPathPart(name))
			{
				MessageBox.Show(Strings.InvalidName, Strings.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			// Check for unique name
			if (((INamedItemCollection) tag).IndexByName(name) != -1)
			{
				MessageBox.Show(Strings.NameNotUnique, Strings.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			return true;
		}

        private void ModelItemAsScheduleTreeNode_NameChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast assumes the node always raises NameChanged with NameChangedEventArgs, and
            // throws otherwise.
            OnNameChanged(((NameChangedEventArgs) e).OldName);
        }
		
		/// <summary>
		/// Makes all necessary preparation when create schedule verb is asked.
		/// </summary>
        private void DoCreateScheduleVerb()
        {
            // Schedule creation is handed off to a helper that receives the bound node as the
            // parent.
            AddNewScheduleHelper.Create(ModelItemAsScheduleTreeNode);
        }

	}

    /// <summary>
    /// Represents the view controller for the root tree node.
    /// </summary>
    public class ScheduleTreeViewController : ScheduleTreeNodeViewController
    {
        /// <summary>
        /// Gets the parent for this view controller view controller.
        /// </summary>
        public override object ModelItemOwner
        {
            // The root's owner is the project item, which places the schedules tree directly under
            // the project.
            get { return ((ScheduleTree)ModelItem).ProjectItem; }
        }

        /// <summary>
        /// Specifies the name of the view controller.
        /// </summary>
        public override string Name
        {
            // The root shows a fixed localized caption, and has no setter, so it cannot be
            // renamed.
            get { return Strings.Schedules; }
        }

        /// <summary>
        /// Returns the type-casted weakly bound object.
        /// </summary>
        protected override ScheduleTreeNode ModelItemAsScheduleTreeNode
        {
            //get the root node as schedule tree node
            get { return ((ScheduleTree) ModelItem).RootNodeAsScheduleTreeNode; }
        }

        /// <summary>
        /// Returns the name of the resource that appears in the icon file.
        /// </summary>
        protected override string IconResourceName
        {
            get { return "ScheduleFolder.ico"; }
        }

        /// <summary>
        /// Returns true if the specified operation verb is enabled
        /// for this view controller; false otherwise.
        /// </summary>
        /// <param name="verb">Operation verb.</param>
        /// <returns>True if enabled; false otherwise.</returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // The root cannot be copied or deleted, since deleting it would remove the whole tree.
            if (verb.Id == CopyToBufferVerbId)
                return false;
            if (verb.Id == DeleteVerbId)
                return false;

            return base.IsVerbEnabledImpl(verb);
        }
    }
    /// <summary>
    /// The view controller which is associated with the instance of
    /// the ScheduleTypeTreeNode that represents the folder of the tree.
    /// </summary>
    public class ScheduleTypeTreeNodeViewController : ProjectItemBoundObjectViewController
    {
        /// <summary>
        /// Returns true if the specified operation verb is enabled
        /// for this view controller; false otherwise.
        /// </summary>
        /// <param name="verb">Operation verb.</param>
        /// <returns>True if enabled; false otherwise.</returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            //if verify verb is asked disable it
            if (verb.Id == VerifyVerbId)
                return false;

            return base.IsVerbEnabledImpl(verb);
        }
    }
    /// <summary>
    /// The view controller which represents the root node of the tree.
    /// </summary>
    public class ScheduleTypeTreeViewController : ScheduleTypeTreeNodeViewController
    {
        /// <summary>
        /// Defines a Guid for the 'Create Schedule' verb.
        /// </summary>
        public static readonly Guid CreateScheduleVerbId = new Guid("{D994BF96-E9E8-4645-BC06-A4E149F500A3}");


        /// <summary>
        /// Name of this view controller.
        /// </summary>
        public override string Name
        {
            get{return Strings.Schedules;}
        }

        /// <summary>
        /// Performs the initialization of the instance of the view controller.
        /// </summary>
        protected override void InitializePrototype()
        {
            //send base call
            base.InitializePrototype();

            //set small icon index
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Folder.ico"));
        }
    }
    /// <summary>
    /// The view controller which is associated with the instance of the
    /// model item that represents schedule.
    /// </summary>
    public class ScheduleTypeViewController : ScheduleTypeTreeNodeViewController
    {}

    /// <summary>
    /// View controller, associated with Ralvatix.ObjectModel.ScheduleService.Trees.ScheduleTreeNode
    /// that represents schedule. Provides all functionality
    /// for the model item, that represents schedule.
    /// </summary>
    public class ScheduleViewController : ScheduleTreeNodeViewController
        , Ralvatix.Tools.ViewControllers.Trees.IChildItemsProvider
    {
        /// <summary>
        /// Defines a Guid for the 'Edit Schedule' verb.
        /// </summary>
        public static readonly Guid EditScheduleVerbId = new Guid("{8C58885D-8B92-4dcc-9C2F-7EBBD3E83E73}");

        /// <summary>
        /// Returns the name of the tree node. It also may be used to
        /// set the name of the tree node.
        /// </summary>
        public override string Name
        {
            //get tree node name
            get
            {
                // The name is the descriptor's name, not the node's; for a remote descriptor the
                // setter throws NotImplementedException.
                if (ModelItemAsScheduleTreeNode == null)
                    return null;
                // This assumes a schedule node always holds a descriptor; a folder bound here
                // would throw.
                return ModelItemAsScheduleTreeNode.StoredScheduleDescriptor.Name;
            } 
            //set tree node name
            set
            {
                if (ModelItemAsScheduleTreeNode == null)
                    return;
                ModelItemAsScheduleTreeNode.StoredScheduleDescriptor.Name = value;
            }
        }

        /// <summary>
        /// Gets the verb to be invoked on double-clicking associated item
        /// in treeview.
        /// </summary>
        public override Guid DefaultVerb
        {
            //get edit schedule verb. it must be invoked when double-clicking item
            //was happened.

            get{return EditScheduleVerbId;}
        }

		/// <summary>
		/// Returns true if the specified operation verb is enabled
		/// for this view controller; false otherwise.
		/// </summary>
		/// <param name="verb">Operation verb.</param>
		/// <returns>True if enabled; false otherwise.</returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // A schedule is a leaf, so creation verbs are always off even though they are
            // inherited from the folder controller.
            if (verb.Id == CreateFolderVerbId)
                return false;
            if (verb.Id == CreateScheduleVerbId)
                return false;
            return base.IsVerbEnabledImpl(verb);
        }

		/// <summary>
		/// Performs the initializationProcess of the instance of the view controller.
		/// </summary>
		protected override void InitializePrototype()
		{
			// base.InitializePrototype is not called, so the folder icon and create verbs are not
			// registered for schedules.
			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("ScheduleIcon.ico"));
            OriginalTasksCommandVerbs.Add(new Verb(EditScheduleVerbId,
							  Strings.EditSchedule, Strings.EditScheduleDescr));
		}

		/// <summary>
		/// Actually performs the operation specified by the command verb id.
		/// </summary>
		/// <param name="verbId">Command's verb.</param>
		protected override void DoVerbImpl(Guid verbId)
		{
			//do special action performing in case of 
			//Edit Verb
			if(verbId == EditScheduleVerbId)
			{
				DoEditSchedule();
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}

		/// <summary>
		/// Performs all necessary initialization and
		/// brings dialog to edit schedule.
		/// </summary>
		private void DoEditSchedule()
		{
			//bind to current object
			if(ModelItemAsScheduleTreeNode == null) return;

			// The editor works on a builder around the current schedule; the stored schedule is
			// replaced only when the dialog returns OK.
			ScheduleBuilder scheduleBuilder = new ScheduleBuilder(ModelItemAsScheduleTreeNode.StoredScheduleDescriptor.Schedule);
			// Read-only nodes open the editor in read-only mode, so they can be viewed but not
			// changed.
			ScheduleParamsEditor scheduleParamsEditor = new ScheduleParamsEditor(scheduleBuilder, this.ModelItemAsScheduleTreeNode.IsReadOnly);
			//call transformation dialog if it requried
			if(scheduleParamsEditor.ShowDialog() == DialogResult.OK)
			{
				// For a remote descriptor the Schedule setter throws, so only read-only remote
				// nodes can be edited safely.
				ModelItemAsScheduleTreeNode.StoredScheduleDescriptor.Schedule = scheduleBuilder.GetSchedule();
			}
			scheduleParamsEditor.Dispose();
		}

        #region IChildItemsProvider members

        /// <summary>
        /// Explicit implementations hide the folder behaviour, so a schedule has no child items and
        /// no new command.
        /// </summary>
        void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
        {
        }

        System.Collections.IList IChildItemsProvider.GetChildItems(Filter filter)
        {
            return null;
        }

        System.Guid IChildItemsProvider.GetNewCommandVerbId(Filter filter)
        {
            return Guid.Empty;
        }

        IList<Filter> IChildItemsProvider.GetSupportedChildItems()
        {
            // An empty list rather than null, so callers can iterate without a null check.
            return new List<Filter>(0);
        }
        #endregion
    }
}
