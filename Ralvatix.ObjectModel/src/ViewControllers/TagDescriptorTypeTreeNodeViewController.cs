/*
 * Controls how tag-type tree nodes behave in the project tree view: icons, renaming, verbs, drag
 * and drop, deletion and child listings. A node is either a folder or holds a stored tag type.
 * Folders accept the create-tag and create-folder verbs and dropped non-folder nodes; leaves
 * refuse them. InitializePrototype registers two icons and two new-item verbs, Initialize and
 * Dispose attach and detach the node's NameChanged handler, and the Advise/Unadvise pair watches
 * for the stored object being unregistered. The IChildItemsProvider members expose the node's
 * children under the tag-type filter and forward the tree's change notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.VerificationServices;
using Verb = Ralvatix.Tools.Verb;
using Ralvatix.Tools.Collections;
using System.ComponentModel;
using System.Collections;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class TagDescriptorTypeTreeNodeViewController : ProjectItemBoundObjectViewController
        , IChildItemsProvider
    {
        /// <summary>
        /// Verb ids for creating a tag type and a folder. They are matched in IsVerbEnabledImpl and
        /// DoVerbImpl, and the first is returned as the new-command verb for the tag-type filter.
        /// </summary>
        public static readonly Guid CreateTagVerbId = new Guid("{794B1E8B-83E7-4543-8997-8F1EEC2372E6}");
        public static readonly Guid CreateFolderVerbId = new Guid("{D22DA95F-B725-4308-8611-43BB5F398EEA}");

        /// <summary>
        /// Icon list indexes returned by RegisterSmallIcon in InitializePrototype; SmallIconIndex
        /// picks one for each node.
        /// </summary>
        private int m_folderIconIndex;
        private int m_tagIconIndex;
       
        /// <summary>
        /// A direct child of the root reports the tree itself as owner, and a deeper node reports
        /// its parent node. So a folder directly under the root is owned by the tree, and a tag
        /// type inside that folder is owned by the folder.
        /// </summary>
        public override object ModelItemOwner
        {
            get
            {
                return (ModelItemAsTagDescriptorTypeTreeNode.Owner == ModelItemAsTagDescriptorTypeTreeNode.Tree.RootNode)
                    ? (object)ModelItemAsTagDescriptorTypeTreeNode.Tree
                    : ModelItemAsTagDescriptorTypeTreeNode.Owner;
            }
        }

        /// <summary>
        /// With no model item yet the default icon is used. Otherwise folders and tag types get the
        /// indexes registered in InitializePrototype.
        /// </summary>
        public override int SmallIconIndex
        {
            get
            {
                if (ModelItem == null)
                    return DefaultSmallIconIndex;
                return ModelItemAsTagDescriptorTypeTreeNode.IsFolder ? m_folderIconIndex : m_tagIconIndex;
            }
        }

        /// <summary>
        /// The root node cannot be renamed; every other node can.
        /// </summary>
        public override bool IsNameEditable
        {
            get { return (ModelItemAsTagDescriptorTypeTreeNode != ModelItemAsTagDescriptorTypeTreeNode.Tree.RootNode); }
        }

        public override string Name
        {
            get
            {
                return ModelItemAsTagDescriptorTypeTreeNode.Name;
            }
            // The new name is first checked as a path part. An unchanged name returns early, so
            // OnNameChanged runs, with the old name, only on a real change.
            set
            {
                Constraints.CheckOPCPathPart(value, "Name");
                if (ModelItemAsTagDescriptorTypeTreeNode.Name.Equals(value))
                {
                    return;
                }

                string oldName = ModelItemAsTagDescriptorTypeTreeNode.Name;
                ModelItemAsTagDescriptorTypeTreeNode.Name = value;
                OnNameChanged(oldName);
            }

        }

        /// <summary>
        /// Casts ModelItem to the node type. Subclasses override it when ModelItem is a whole tree,
        /// and every member here reaches the node through this property.
        /// </summary>
        protected virtual TagDescriptorTypeTreeNode ModelItemAsTagDescriptorTypeTreeNode
        {
            get
            {
                return (TagDescriptorTypeTreeNode)ModelItem;
            }
        }

        /// <summary>
        /// Leaf nodes never allow the create verbs. For folders, and for delete on any node, the
        /// verb is enabled only when the model item is not read-only; all other verbs use the base
        /// rules. Example: a read-only folder disables New tag, and a writable folder enables it. A
        /// null verb throws.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Ralvatix.Tools.Verb verb)
        {
            if (verb == null)
            {
                throw new ArgumentNullException("verb", Strings.ArgumentNull);
            }

            if (!ModelItemAsTagDescriptorTypeTreeNode.IsFolder)
            {
                if (verb.Id == CreateTagVerbId || verb.Id == CreateFolderVerbId)
                {
                    return false;
                }
            }

            if (verb.Id == DeleteVerbId ||
                verb.Id == CreateTagVerbId ||
                verb.Id == CreateFolderVerbId)
            {
                return !IsModelItemReadOnly;
            }


            return base.IsVerbEnabledImpl(verb);
        }


        /// <summary>
        /// Only the two create verbs are handled here. Every other id, including delete, goes to
        /// the base class.
        /// </summary>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == CreateTagVerbId)
            {
                DoCreateTagVerb();
                return;
            }

            if (verbId == CreateFolderVerbId)
            {
                DoCreateFolderVerb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        /// <summary>
        /// Subscribes to the node's NameChanged so that renames reach OnNameChanged with the old
        /// name. Dispose removes the same handler.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            ObjectTreeNode node = ModelItem as ObjectTreeNode;
            if (node != null)
            {
                node.NameChanged += new PropertyChangedEventHandler(OnNameChanged);
            }
        }

        /// <summary>
        /// Registers the folder and tag icons and adds New tag and New folder to the new-command
        /// verbs, all before the base prototype setup runs.
        /// </summary>
        protected override void InitializePrototype()
        {
            m_folderIconIndex = RegisterSmallIcon(LR.GetIcon("Folder.ico"));
            m_tagIconIndex = RegisterSmallIcon(LR.GetIcon("Tag.ico"));

            OriginalNewCommandVerbs.Add(new Verb(CreateTagVerbId, Strings.New_tag, Strings.New_tag_desc, null));
            OriginalNewCommandVerbs.Add(new Verb(CreateFolderVerbId, Strings.New_folder, Strings.New_folder_desc, null));

            base.InitializePrototype();
        }

        public override void Dispose()
        {
            ObjectTreeNode node = ModelItem as ObjectTreeNode;
            if (node != null)
            {
                node.NameChanged -= new PropertyChangedEventHandler(OnNameChanged);
            }
            base.Dispose();
        }

        /// <summary>
        /// A dragged non-folder node may be copied or moved onto a folder, on top of whatever
        /// effects the base allows. Dropping onto a leaf, or dragging a folder, keeps only the base
        /// effects. A null item throws.
        /// </summary>
        protected override DragDropEffects GetAllowedDragDropEffects(object modelItem)
        {
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
            }

            DragDropEffects effects = base.GetAllowedDragDropEffects(modelItem);
            TagDescriptorTypeTreeNode node = modelItem as TagDescriptorTypeTreeNode;
            if (node != null && !node.IsFolder && ModelItemAsTagDescriptorTypeTreeNode.IsFolder)
            {
                effects |= (DragDropEffects.Copy | DragDropEffects.Move);
            }
            return effects;
        }

        /// <summary>
        /// Returns the names of all of this node's children only when the child is a tag-type node
        /// and a child with its name already exists here. Otherwise the collection comes back
        /// empty.
        /// </summary>
        public override StringCollection GetExistingChildNames(ViewController childViewController)
        {
            if (childViewController == null)
            {
                throw new ArgumentNullException("childViewController", Strings.ArgumentNull);
            }

            StringCollection existingNamesCollection = new StringCollection();
            if (childViewController.ModelItem is TagDescriptorTypeTreeNode &&
                ModelItemAsTagDescriptorTypeTreeNode.Nodes[childViewController.Name] != null)
            {
                foreach (ObjectTreeNode iterator in ModelItemAsTagDescriptorTypeTreeNode.Nodes)
                {
                    existingNamesCollection.Add(iterator.Name);
                }
            }
            return existingNamesCollection;
        }

        /// <summary>
        /// The root has no parent, so it cannot be deleted. Any other node is removed from its
        /// parent's collection.
        /// </summary>
        protected override void DoDeleteVerb()
        {
            ObjectTreeNode node = ModelItemAsTagDescriptorTypeTreeNode;
            if (node.Parent == null)
            {
                throw new InvalidOperationException(Strings.Item_cannot_remove);
            }

            node.Parent.Nodes.Remove(node);
        }

        /// <summary>
        /// Both strategies act only when the node and its stored object exist. This removes the
        /// same handler that AdviseToUnregisteredStrategy adds.
        /// </summary>
        protected override void UnadviseFromUnregisteredStrategy()
        {
            TagDescriptorTypeTreeNode node = ModelItemAsTagDescriptorTypeTreeNode;
            if (node != null && node.StoredObject != null)
            {
                node.StoredObject.Unregistered -= new EventHandler(OnProjectItemBoundObjectUnregistered);
            }
        }

        protected override void AdviseToUnregisteredStrategy()
        {
            TagDescriptorTypeTreeNode node = ModelItemAsTagDescriptorTypeTreeNode;
            if (node != null && node.StoredObject != null)
            {
                node.StoredObject.Unregistered += new EventHandler(OnProjectItemBoundObjectUnregistered);
            }
        }

        #region IChildItemsProvider Members

        /// <summary>
        /// Only the tag-type filter is offered, and only it yields children, the new-item verb and
        /// change subscriptions. Any other filter gets null, Guid.Empty or no subscription.
        /// </summary>
        IList<Filter> IChildItemsProvider.GetSupportedChildItems()
        {
            IList<Filter> filters = new List<Filter>();
            filters.Add(new TagDescriptorTypeFilter());

            return filters;
        }

        IList IChildItemsProvider.GetChildItems(Filter filter)
        {
            if (filter is TagDescriptorTypeFilter)
            {
                return ModelItemAsTagDescriptorTypeTreeNode.Nodes;
            }
            return null;
        }

        Guid IChildItemsProvider.GetNewCommandVerbId(Filter filter)
        {
            if (filter is TagDescriptorTypeFilter)
            {
                return CreateTagVerbId;
            }
            
            return Guid.Empty;
        }

        /// <summary>
        /// Add subscribes the caller's handler to the whole tree's NodesChanged event and Remove
        /// unsubscribes it, so changes anywhere in the tree reach the handler. Other actions are
        /// ignored.
        /// </summary>
        void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, System.ComponentModel.CollectionChangeAction action, System.ComponentModel.CollectionChangeEventHandler eventHandler)
        {
            if (action == System.ComponentModel.CollectionChangeAction.Add)
            {
                if (filter is TagDescriptorTypeFilter)
                {
                    ModelItemAsTagDescriptorTypeTreeNode.Tree.NodesChanged += eventHandler;
                }
            }
            else if (action == System.ComponentModel.CollectionChangeAction.Remove)
            {
                if (filter is TagDescriptorTypeFilter)
                {
                    ModelItemAsTagDescriptorTypeTreeNode.Tree.NodesChanged -= eventHandler;
                }
            }        
        
        }

        #endregion


        /// <summary>
        /// Forwards the node's NameChanged event to the base OnNameChanged with the old name. The
        /// event arguments are cast to NameChangedEventArgs.
        /// </summary>
        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            OnNameChanged(((NameChangedEventArgs)e).OldName);
        }

        /// <summary>
        /// Validation callback for EnterNameDialog, where tag is the dialog's Tag: the sibling
        /// collection set in DoCreateFolderVerb. A name that is not a valid path part, or that
        /// IndexByName already finds, shows a warning and returns false.
        /// </summary>
        protected static bool OnValidateName(string name, object tag)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");
            Constraints.CheckNotNull(tag, "tag");

            if (!PathUtilities.IsValidNameForOpcPathPart(name))
            {
                MessageBox.Show(Strings.Invalid_name,
                                Strings.Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1,
                                UIUtilities.CreateMessageBoxOptions(null));

                return false;
            }

            INamedItemCollection objects = (INamedItemCollection)tag;
            if (objects.IndexByName(name) != -1)
            {
                MessageBox.Show(Strings.Name_not_unique,
                                Strings.Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1,
                                UIUtilities.CreateMessageBoxOptions(null));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Hands creation of the new tag type to AddNewTagDescriptorTypeHelper, giving it this
        /// node.
        /// </summary>
        private void DoCreateTagVerb()
        {
            AddNewTagDescriptorTypeHelper.Create(ModelItemAsTagDescriptorTypeTreeNode);
        }

        /// <summary>
        /// Proposes a default folder name that is unique among the current children and checks each
        /// entry with OnValidateName. On OK it appends a node built from the entered name and null.
        /// </summary>
        private void DoCreateFolderVerb()
        {
            ObjectTreeNodeCollection nodes = ModelItemAsTagDescriptorTypeTreeNode.Nodes;

            using (EnterNameDialog dialog = new EnterNameDialog(
                ArrayUtilities.CreateUniqueName(
                nodes,
                Strings.NewFolder),
                OnValidateName))
            {
                // OnValidateName reads the collection from Tag, so Tag must be set before
                // ShowDialog.
                dialog.Tag = nodes;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    nodes.Add(new TagDescriptorTypeTreeNode(dialog.EnteredName, null));
                }
            }
        }

        /// <summary>
        /// Open editors are saved before the model item is verified.
        /// </summary>
        protected override void DoVerifyVerb()
        {
            Shell.Instance.EditorManager.SaveEditors();
            VerificationManager.Instance.Verify(base.ModelItem);
        }
    }
}
