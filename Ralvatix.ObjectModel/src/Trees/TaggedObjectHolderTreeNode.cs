/*
 * Holds a TaggedObject under a tree node and loads it lazily. The object is written to and read
 * from per-node file storage keyed by the node Id. A security collection marks the node protected
 * whenever it has entries. StoredObject and EnsureStoredObjectLoaded load the object on first
 * access under the SyncRoot lock, while PeekObject, the save hooks, the clone and the security
 * reset read the volatile field directly and never trigger a load. Outside construction and
 * cloning, ChangeObject swaps the held object, registering the new one as a child before
 * unregistering the old one. Reloading either replaces only this node's object inside an undo
 * transaction, or walks the subtree and rebuilds library-based nodes from their located library
 * counterpart while keeping names, positions, ids and per-node state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.UndoCommands;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Trees
{
    /// <summary>
    /// Represents the tree node that has <see cref="TaggedObject"/> under itself.
    /// </summary>
    [ValidChild(typeof(TaggedObject))]
    [ValidParent(typeof(TaggedObjectTree))]
    [Serializable]
    public class TaggedObjectHolderTreeNode : ObjectHolderTreeNode, ITaggedObjectTreeNode, IStorageId
    {
        #region Fields

        /// <summary>
        /// Volatile so the unlocked null checks in EnsureStoredObjectLoaded and the save hooks see
        /// the latest assignment. Null means nothing is loaded yet or the node is a folder. Readers
        /// copy it to a local once before testing and using it, so a concurrent swap cannot change
        /// the value between the check and the use.
        /// </summary>
        private volatile TaggedObject m_object;
        /// <summary>
        /// Security entries for this node. IsProtected is true exactly when this collection has at
        /// least one entry.
        /// </summary>
        private SecurityObjectCollection m_securityObjects;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Constructs the object and initializes it with null object.
        /// </summary>
        protected TaggedObjectHolderTreeNode(string name)
            : base(name)
        {
            // A new node starts with nothing loaded. The first StoredObject access loads it from
            // storage once a ProjectItem is assigned.
            m_object = null;
            m_securityObjects = new SecurityObjectCollection();
        }

        /// <summary>
        /// Constructs the object on deserialization.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The serialization context.</param>
        protected TaggedObjectHolderTreeNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // In a project serialization context the stored object is not part of the stream, so
            // m_object stays null and is loaded lazily later. In other contexts the object is
            // carried inside a SerializationWrapper under the StoredObject key written by
            // GetObjectData.
            if (!(context.Context is ProjectSerializationContext))
            {
                SerializationWrapper wrapper = (SerializationWrapper)info.GetValue("StoredObject", typeof(SerializationWrapper));
                m_object = wrapper.GetObject<TaggedObject>();
            }

            // A stream written without a SecurityObjects entry gets an empty collection, which
            // leaves the node unprotected.
            if (!SerializationUtilities.IsValueExists("SecurityObjects", info))
            {
                m_securityObjects = new SecurityObjectCollection();
                return;
            }
            m_securityObjects = (SecurityObjectCollection)info.GetValue("SecurityObjects", typeof(SecurityObjectCollection));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the stored <see cref="TaggedObject"/> under teh node.
        /// </summary>
        [Browsable(false)]
        public virtual ITaggedObject StoredObject
        {
            get
            {
                // Because loading happens here, any read of StoredObject may hit file storage;
                // PeekObject reads the same field without that cost.
                EnsureStoredObjectLoaded();
                return m_object;
            }
        }

        /// <summary>
        /// Gets the interface that allows to read and write attribute values.
        /// </summary>
        [Browsable(false)]
        public virtual ITaggedObjectDataAccess DataAccess
        {
            get
            {
                // The base holder exposes no data access. RecursiveSetAttributeValues skips any
                // target whose DataAccess is null.
                return null;
            }
        }

        /// <summary>
        /// Gets the interface that allows to read and write
        /// alarms conditions and page condtion.
        /// </summary>
        [Browsable(false)]
        public virtual ITaggedObjectConditionsAccess ConditionsAccess
        {
            get
            {
                return null;
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public Guid StorageId
        {
            get
            {
                // The storage key equals the node Id, the same key passed to LoadCustomObject,
                // SaveCustomObjectWithCustomSerialize and RemoveCustomObjectStream.
                return this.Id;
            }
        }

        #endregion // Properties

        #region Public methods

        /// <summary>
        /// Get the underlaying object without a check that it's loaded from the file storage or not.
        /// This methos is usefull for robotic operations when you want to check the object is loaded
        /// (created) or not without loading from the file storage.
        /// </summary>
        /// <returns>The underlaying object instance if it's already created, otherwise it returns NULL.</returns>
        public virtual ITaggedObject PeekObject()
        {
            // Reads the field without locking or loading, so a null result only means nothing is
            // loaded at this moment.
            return m_object;
        }

        /// <summary>
        /// Loads the underlying object from the storage file if it's not already loaded.
        /// This method preserve StoredObject property actualization for other methods like
        /// serialization that works with the property only.
        /// </summary>
        public void EnsureStoredObjectLoaded()
        {
            // Folder nodes hold no object and are never loaded.
            if (IsFolder)
            {
                return;
            }
            // First, unlocked check: once an object is present the common path returns without
            // taking the lock.
            TaggedObject obj = m_object;
            if (obj == null)
            {
                using (Lock readLock = new Lock(this.SyncRoot))
                {
                    // Rechecked under the lock because another thread may have loaded the object
                    // between the first check and acquiring the lock. Without a ProjectItem there
                    // is no storage to read from, so the field stays null. Passing m_object as the
                    // old object unregisters whatever was held, which is null on this path.
                    if (ProjectItem != null && (m_object == null))
                    {
                        // uses explicit cast instead of 'as' because the field is volatile that cannot be readonly
                        // so we have to explicitly assign only to one variable for thread stable behaviour
                        ChangeObject((ProjectItemBoundObject)LoadCustomObject(Id), m_object);
                    }
                }
            }
        }

        /// <summary>
        /// Reload object (discarding changes in the old object).
        /// </summary>
        public void ReloadObject()
        {
            this.ReloadObject(false);
        }

        /// <summary>
        /// When isReloadRecursive is true the whole subtree is saved and reloaded through
        /// ReloadObjectRecurcive. Otherwise only this node's object is replaced by a fresh copy
        /// read from storage under the same Id.
        /// </summary>
        public void ReloadObject(bool isReloadRecursive)
        {
            Project project = Project.Instance;
            // In design mode, dirty objects are written first. The reload then reads back the
            // current content, and ReloadObject(TaggedObject) finds the old object clean instead
            // of throwing MustSaveObjectBeforeReload. Outside design mode no save happens, so a
            // dirty object makes the non-recursive reload throw.
            if (project != null && project.IsDesignMode)
            {
                SaveRecursive(this, isReloadRecursive);
            }

            if (isReloadRecursive)
            {
                ReloadObjectRecurcive(this);
            }
            else
            {
                // Makes sure an old object is loaded to be replaced, since
                // ReloadObject(TaggedObject) reads its IsDirty flag before swapping.
                EnsureStoredObjectLoaded();
                ReloadObject((TaggedObject)LoadCustomObject(Id));
            }
        }

        /// <summary>
        /// Saves the underlaying object if the object is not null and the object's state
        /// is dirty.
        /// </summary>
        /// <param name="saveAlways">
        /// If it's true than does save stored object always, disregarding its state, however if it's false
        /// then stored is object is saved only when IsDirty property returns true.
        /// </param>
        public void SaveStoredObject(bool saveAlways)
        {
            // Reads the field without loading, so an object that was never loaded is not saved
            // even when saveAlways is true. The local copy keeps the check and the save on the
            // same instance.
            TaggedObject storedObject = m_object;
            if (storedObject != null)
            {
                if (saveAlways || storedObject.IsDirty)
                {
                    SaveCustomObjectWithCustomSerialize(Id, storedObject);
                    // The flag is cleared only after a successful write; if the save throws, the
                    // object stays dirty.
                    storedObject.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Does after tagged object create.
        /// </summary>
        /// <param name="storedItem">The stored tagged object instance.</param>
        protected virtual void AfterCreate(ProjectItemBoundObject storedItem)
        {
            // A null storedItem leaves the current object unchanged. Otherwise the new object
            // replaces and unregisters the currently held one.
            if (storedItem != null)
            {
                ChangeObject(storedItem, m_object);
            }
        }

        /// <summary>
        /// <see cref="Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode.ConvertNodeAndAddAsChild"/>.
        /// </summary>
        public override ObjectTreeNode ConvertNodeAndAddAsChild(ObjectTreeNode targetNode, DragDropEffects action, string newName)
        {
            // Always throws for this type; the index-and-id overload further down performs the
            // conversion used by the recursive reload.
            throw new NotSupportedException();
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Recursively sets library part attribute to <paramref name="node"/> nodes.
        /// </summary>
        /// <param name="node">Node to set to.</param>
        /// <param name="libraryNode">Library node to use as library.</param>
        protected static void RecursiveSetLibraryPart(TaggedObjectHolderTreeNode node, ObjectTreeNode libraryNode)
        {
            // Both arguments are required; the recursion below passes library children looked up
            // by name, so each level must find a library counterpart.
            if (node == null)
            {
                throw new ArgumentNullException("node", Strings.ArgumentNull);
            }
            if (libraryNode == null)
            {
                throw new ArgumentNullException("libraryNode", Strings.ArgumentNull);
            }
            // A folder has no object to convert, but its children are still processed below.
            if (!node.IsFolder)
            {
                ((TaggedObject)node.StoredObject).ConvertToObjectWithLibraryPart(libraryNode);
            }
            // Each child is paired with the library child of the same name. For example, a child
            // named Pump is matched with the library entry whose name is Pump, and the pair is
            // processed one level deeper.
            foreach (TaggedObjectHolderTreeNode child in node.Nodes)
            {
                ObjectTreeNode slibNode = libraryNode.Nodes[libraryNode.Nodes.IndexByName(child.Name)];
                RecursiveSetLibraryPart(child, slibNode);
            }
        }

        /// <summary>
        /// Sets default attribute values of <paramref name="taggedObjectLibraryTreeNode"/> (if it's not null) to all
        /// DataAccess of <paramref name="targetNode"/> nodes.
        /// </summary>
        /// <param name="taggedObjectLibraryTreeNode">Source of default attribute values (if it's not null).</param>
        /// <param name="targetNode">Targets of default attribute values (if it's not null).</param>
        protected static void RecursiveSetAttributeValues(TaggedObjectLibraryTreeNode taggedObjectLibraryTreeNode, TaggedObjectHolderTreeNode targetNode)
        {
            // A null on either side ends this branch silently. This also covers children whose
            // counterparts are missing or are of another type after the as casts in the recursion
            // below.
            if (taggedObjectLibraryTreeNode == null || targetNode == null)
            {
                return;
            }
            // Each key holds the tag name first and the attribute name second; the value is the
            // default to apply.
            KeyValuePair<StringPair, AttributeValue>[] values = taggedObjectLibraryTreeNode.GetCustomAttributeDefaultValues();
            ITaggedObjectDataAccess dataAccess = targetNode.DataAccess;
            if (values != null && dataAccess != null)
            {
                foreach (KeyValuePair<StringPair, AttributeValue> pair in values)
                {
                    string tagName = pair.Key.First;
                    string attributeName = pair.Key.Second;
                    // A value the target rejects with ObjectModelException is skipped so that the
                    // remaining defaults are still applied.
                    try
                    {
                        dataAccess.SetValue(tagName, attributeName, pair.Value);
                    }
                    catch (ObjectModelException) { }
                }
            }
            // The recursion follows the library tree and looks up target children by name. The
            // lookup result goes through as casts, so a result that is not a holder node stops
            // that branch at the null check above.
            foreach (ObjectTreeNode child in taggedObjectLibraryTreeNode.Nodes)
            {
                ObjectTreeNode targetChild = targetNode.Nodes[child.Name];
                RecursiveSetAttributeValues(child as TaggedObjectLibraryTreeNode, targetChild as TaggedObjectHolderTreeNode);
            }
        }

        /// <summary>
        /// Performs recursive conversion of target node to this type.
        /// </summary>
        /// <param name="targetNode">The node to convert.</param>
        /// <returns>New node.</returns>
        protected virtual TaggedObjectHolderTreeNode RecursiveConvertNode(TaggedObjectHolderTreeNode targetNode)
        {
            // The base type has no conversion and always throws.
            // ConvertNodeAndAddAsChild(ObjectTreeNode, int, string, Guid, IDictionary) calls this,
            // so the holder type it runs on needs an override.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Changes underlaying object in the node.
        /// </summary>
        /// <param name="newObject">New object.</param>
        /// <param name="oldObject">Old object to unregister.</param>
        protected virtual void ChangeObject(ProjectItemBoundObject newObject, ProjectItemBoundObject oldObject)
        {
            // A newObject that is not a TaggedObject is still registered as a child, but after the
            // cast it leaves m_object null.
            TaggedObject castedObject = newObject as TaggedObject;
            if (newObject != null)
            {
                // When both objects are non-null, the new object is registered and the field
                // assigned before the old one is unregistered. Assigning an object also turns the
                // node into a non-folder.
                RegisterChild(newObject);
                ChangeIsFolder(false);
            }
            m_object = castedObject;
            if (oldObject != null)
            {
                // A null oldObject, as on first load, skips unregistering.
                UnregisterChild(oldObject, false, true);
            }
        }

        #region IContainer Overrides

        /// <summary>
        /// <see cref="TreeNode.OnNodesChanging"/>.
        /// </summary>
        protected internal override void OnNodesChanging(ObjectTreeNode node, CollectionChangeAction action)
        {
            // Loads the objects of the node being added or removed, and of every descendant,
            // before the base handling runs on the collection change.
            EnsureObjectLoadedRecursive(node);
            base.OnNodesChanging(node, action);
        }

        #endregion // IContainer Overrides

        #endregion

        #region Private methods

        /// <summary>
        /// Reloads (restores the stored <paramref name="oldObject"/> instance) the object.
        /// </summary>
        /// <param name="newObject">The new object. May be null.</param>
        internal void ReloadObject(TaggedObject newObject)
        {
            // The old object must already be loaded, because its IsDirty flag is read directly;
            // ReloadObject(bool) ensures this. A dirty object blocks the reload instead of
            // discarding unsaved edits. newObject may be null.
            TaggedObject oldObject = m_object;
            if (oldObject.IsDirty)
            {
                throw new ObjectModelException(Strings.MustSaveObjectBeforeReload);
            }
            // Groups the swap into one undoable step. The transaction may be null, which is why it
            // is checked before Commit; leaving the using block without committing abandons it.
            using (Transaction sequence = ReloadTaggedObject.CreateTransaction(
                UndoPolicy,
                StringUtilities.Format(Strings.TaggedObject_reloaded, Name),
                this,
                oldObject,
                newObject))
            {
                // The tree is notified in a nested order. OnReloading and then
                // OnTaggedObjectReloading fire before the swap, and OnTaggedObjectReloaded and
                // then OnReloaded fire after it. Each call receives the old object.
                if (Tree != null)
                {
                    ((TaggedObjectTree)Tree).OnReloading(this, oldObject);
                    ((TaggedObjectTree)Tree).OnTaggedObjectReloading(this, oldObject);
                }
                // Performs the swap that the events before and after surround.
                ReloadInternal(oldObject, newObject);
                if (Tree != null)
                {
                    ((TaggedObjectTree)Tree).OnTaggedObjectReloaded(this, oldObject);
                    ((TaggedObjectTree)Tree).OnReloaded(this, oldObject);
                }
                if (sequence != null)
                {
                    sequence.Commit();
                }
            }
        }

        /// <summary>
        /// Does actual reloading (restores to <paramref name="newObject"/> instance).
        /// </summary>
        private void ReloadInternal(TaggedObject oldObject, TaggedObject newObject)
        {
            // The old object is told it is being reloaded before it is replaced and unregistered.
            // A null newObject, as ReloadRecursive passes, leaves the node with nothing loaded
            // until the next StoredObject access reads it again from storage.
            oldObject.OnReloading();
            ChangeObject(newObject, oldObject);
        }

        #endregion // Private methods

        #region ISerializable Members

        /// <summary>
        /// Implements <see cref="ISerializable.GetObjectData"/> to exclude stored object when
        /// serialization is done for data copying.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // info must not be null; the check runs before the base writes its own values.
            Constraints.CheckNotNull(info, "info");
            base.GetObjectData(info, context);
            // Outside project serialization, reading StoredObject here loads the object if needed
            // so that the copy contains it. Project saves skip it because OnCompleteSaving writes
            // the object to its own storage stream.
            if (!(context.Context is ProjectSerializationContext))
            {
                // Stored object is serialized with SerializationWrapper as normal serialized subobject.
                // This decreases memory traffic because each time the stored object won't be loaded on
                // the serialization but only when the StoredObject property is used.
                info.AddValue("StoredObject", new SerializationWrapper((ICustomSerializable)StoredObject));
            }
            // Security entries are written in every context, matching the deserialization
            // constructor, which reads them back or falls back to an empty collection.
            info.AddValue("SecurityObjects", m_securityObjects);
        }

        #endregion

        #region ITaggedObjectTreeNode Members

        /// <summary>
        /// <see cref="Ralvatix.Tools.Security.ProtectedTypesMap.GetChildTypes"/>.
        /// </summary>
        public Type[] GetChildTypes()
        {
            // Child types are looked up for this base type, not the runtime type of the node.
            return ProtectedTypesMap.Instance.GetChildTypes(typeof(TaggedObjectHolderTreeNode));
        }

        #endregion

        #region IChild Members

        /// <summary>
        /// <see cref="ICloneable.Clone"/>.
        /// </summary>
        public override object Clone()
        {
            // Only an object that is already loaded is cloned and registered as a child of the
            // copy. If nothing is loaded, the copy holds null and loads lazily like any other
            // node.
            TaggedObjectHolderTreeNode node = (TaggedObjectHolderTreeNode)base.Clone();
            TaggedObject obj = m_object;
            if (obj != null)
            {
                node.m_object = (TaggedObject)obj.Clone();
                node.RegisterChild(node.m_object);
            }
            // The copy gets its own security collection, so later changes to either node do not
            // affect the other.
            node.m_securityObjects = (SecurityObjectCollection)m_securityObjects.Clone();
            // Subscribers of the original are not carried over to the copy.
            node.ProtectionChanged = null;
            return node;
        }

        #endregion

        #region ISecurityObject Members

        /// <summary>
        /// <see cref="Ralvatix.Tools.Security.ISecurityObject.SecurityObjects"/>.
        /// </summary>
        [Browsable(false)]
        public SecurityObjectCollection SecurityObjects
        {
            get
            {
                return m_securityObjects;
            }
            set
            {
                // The previous collection is captured for undo before the new one is assigned. The
                // transaction may be null, so Commit is guarded below.
                using (Transaction transaction = PropertyCommand<SecurityObjectCollection>.CreateTransaction(UndoPolicy.Current,
                    Strings.SecuritySettingsChanged, this, "SecurityObjects", m_securityObjects))
                {
                    // ProtectionChanged fires only when the node switches between having no
                    // entries and having some. For example, replacing two entries with one keeps
                    // IsProtected true and raises nothing, while replacing one entry with an empty
                    // collection raises it.
                    bool wasProtected = IsProtected;
                    m_securityObjects = value;
                    if (wasProtected != IsProtected)
                    {
                        OnProtectionChanged();
                    }
                    // Any assignment marks the node dirty, even when protection did not change.
                    IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="ISecurityObject.ShowUnallowedMessage"/>.
        /// </summary>
        [Browsable(false)]
        public bool ShowUnallowedMessage { get; set; }

        /// <summary>
        /// <see cref="Ralvatix.Tools.Security.ISecurityObject.ResetChildSecurityObjects"/>.
        /// </summary>
        public void ResetChildSecurityObjects()
        {
            // This node keeps its own entries. Only its object's presentations and all of its
            // descendants are reset. Because m_object is read directly, an object that is not
            // loaded keeps its presentations' settings.
            if (!IsFolder)
            {
                ResetChildSecurity(m_object);
            }
            ResetChildSecurityRec(this);
        }

        /// <summary>
        /// Each descendant gets an empty collection through the SecurityObjects setter, so every
        /// reset is recorded for undo and may raise that child's ProtectionChanged.
        /// </summary>
        private static void ResetChildSecurityRec(ObjectTreeNode node)
        {
            foreach (TaggedObjectHolderTreeNode child in node.Nodes)
            {
                child.SecurityObjects = new SecurityObjectCollection();
                if (!child.IsFolder)
                {
                    // Only loaded objects are reset here, since the field is read without loading.
                    ResetChildSecurity(child.m_object);
                }
                ResetChildSecurityRec(child);
            }
        }

        /// <summary>
        /// A null object, whether unloaded or a folder, is skipped.
        /// </summary>
        private static void ResetChildSecurity(ITaggedObject taggedObject)
        {
            if (taggedObject != null)
            {
                foreach (Presentation presentation in taggedObject.Presentations)
                {
                    // Each presentation first resets its own children's security and then receives
                    // an empty collection itself.
                    presentation.ResetChildSecurityObjects();
                    presentation.SecurityObjects = new SecurityObjectCollection();
                }
            }
        }

        private void OnProtectionChanged()
        {
            // The handler is copied to a local so an unsubscribe on another thread between the
            // check and the call cannot cause a null invocation.
            EventHandler h = ProtectionChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// <see cref="Ralvatix.Tools.Security.ISecurityObject.ProtectionChanged"/>.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler ProtectionChanged;

        /// <summary>
        /// <see cref="ISecurityObject.IsProtected"/>.
        /// </summary>
        [Browsable(false)]
        public bool IsProtected
        {
            get
            {
                // For example, a collection with one entry makes the node protected, and an empty
                // one leaves it unprotected.
                return m_securityObjects.Count > 0;
            }
        }

        #endregion

        #region Visitable Members

        /// <summary>Accepts the visitor.</summary>
        /// <param name="visitor"><see cref="Ralvatix.Tools.TreeWalking.Visitor"/>.</param>
        public override void AcceptVisitor(Visitor visitor)
        {
            // When going down, the visitor receives the object, loaded through StoredObject,
            // followed by the child nodes. When going up, it receives only the owner.
            ArrayList linkedObjects = new ArrayList();
            if (visitor.IsGoChild())
            {
                linkedObjects.Add(StoredObject);
                linkedObjects.AddRange(Nodes);
            }
            else
            {
                linkedObjects.Add(Owner);
            }
            visitor.Visit(this, linkedObjects.ToArray());
        }

        #endregion

        #region ProjectItem Methods

        /// <summary>
        /// <see cref="Ralvatix.ObjectModel.ProjectManaging.ProjectItemBoundObject.OnCompleteLoading"/>.
        /// </summary>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Completion is passed on only to a loaded object, and before the base handles the
            // node itself.
            ProjectItemBoundObject storedObject = m_object;
            if (storedObject != null)
            {
                storedObject.CompleteLoading(loadingType);
            }
            base.OnCompleteLoading(loadingType);
        }

        /// <summary>
        /// <see cref="Ralvatix.ObjectModel.ProjectManaging.ProjectItemBoundObject.OnCompleteSaving"/>.
        /// </summary>
        protected override void OnCompleteSaving(SerializationType savingType)
        {
            // Only project saves write the object, and only when it is loaded and dirty. Other
            // save types leave its storage unchanged.
            if (savingType == SerializationType.Project)
            {
                TaggedObject storedObject = m_object;
                if (storedObject != null && storedObject.IsDirty)
                {
                    SaveCustomObjectWithCustomSerialize(Id, storedObject);
                    storedObject.IsDirty = false;
                }
            }
            base.OnCompleteSaving(savingType);
        }

        /// <summary>
        /// <see cref="ObjectModel.ProjectManaging.ProjectItemBoundObject.OnProjectItemChanging"/>.
        /// </summary>
        protected override void OnProjectItemChanging(IProjectItem newProjectItem)
        {
            // When the node loses its ProjectItem, its storage stream is removed and a loaded
            // object is marked dirty. OnProjectItemChanged then writes it again once a new
            // ProjectItem is assigned.
            base.OnProjectItemChanging(newProjectItem);
            if ((ProjectItem != null) && (newProjectItem == null))
            {
                TaggedObject storedObject = m_object;
                if (storedObject != null)
                {
                    storedObject.IsDirty = true;
                }
                RemoveCustomObjectStream(Id);
            }
        }

        /// <summary>
        /// <see cref="ObjectModel.ProjectManaging.ProjectItemBoundObject.OnProjectItemChanged"/>.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();
            // Advances a visible long-running progress display by one step for each node whose
            // project item changes.
            if (LongProcessUI.IsRunAndVisible)
            {
                LongProcessUI.DoStep();
            }
            // A loaded, dirty object is written as soon as a ProjectItem exists to store it.
            if (ProjectItem != null)
            {
                TaggedObject storedObject = m_object;
                if (storedObject != null && storedObject.IsDirty)
                {
                    SaveCustomObjectWithCustomSerialize(Id, storedObject);
                    storedObject.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Recursively saves a tagged object in the node (if the object is dirty) to file
        /// storage.
        /// </summary>
        private void SaveRecursive(ObjectTreeNode node, bool isRecursive)
        {
            // Every node in the walked subtree must be a holder node, because both the cast here
            // and the loop below depend on it.
            TaggedObjectHolderTreeNode taggedObjectNode = (TaggedObjectHolderTreeNode)node;
            TaggedObject storedObject = taggedObjectNode.m_object;
            if (storedObject != null && storedObject.IsDirty)
            {
                SaveCustomObjectWithCustomSerialize(taggedObjectNode.Id, storedObject);
                storedObject.IsDirty = false;
            }

            // Without recursion only the starting node is saved.
            if (isRecursive)
            {
                foreach (TaggedObjectHolderTreeNode child in node.Nodes)
                {
                    SaveRecursive(child, true);
                }
            }
        }

        /// <summary>
        /// Recursivelly reloads the tagged object in the node (without invaldating references,
        /// instead replacing those references with new object).
        /// </summary>
        private static void ReloadObjectRecurcive(ObjectTreeNode node)
        {
            // One undo macro covers the whole subtree. It may be null, in which case nothing is
            // committed.
            using (var macro = TransactionSequence.Create(UndoPolicy.Current, StringUtilities.Format(Strings.TaggedObject_reloaded, node.Name)))
            {
                // Reading StoredObject loads the current object so that OnReloading receives it
                // before anything is dropped.
                TaggedObject revertedObject = (TaggedObject)((TaggedObjectHolderTreeNode)node).StoredObject;
                TaggedObjectTree tree = (TaggedObjectTree)node.Tree;
                if (tree != null)
                {
                    tree.OnReloading(node, revertedObject);
                }
                TaggedObjectHolderTreeNode reloadNode;
                // On failure the tree is told the reload failed and the exception is rethrown, so
                // the macro is disposed without a commit.
                try
                {
                    reloadNode = (TaggedObjectHolderTreeNode)ReloadRecursive(node);
                }
                catch (Exception)
                {
                    if (tree != null)
                    {
                        tree.OnReloadFailed();
                    }
                    throw;
                }
                if (tree != null)
                {
                    // reloadNode is the node returned by ReloadRecursive: the same node, its
                    // rebuilt replacement, or the parent when the node was removed. Its
                    // StoredObject is read again after the reload.
                    var reloadedObject = (TaggedObject)reloadNode.StoredObject;
                    tree.OnReloaded(reloadNode, reloadedObject);
                }
                if (macro != null)
                {
                    macro.Commit();
                }
            }
        }

        /// <summary>
        /// Loads save state recursively loads all TaggedObjectStates.
        /// When applies a state to an object childs objects may not present but states can.
        /// So LoadRecursiveState and SaveRecursiveState methods convenient for this situation.
        /// </summary>
        private static void LoadRecursiveState(TaggedObjectHolderTreeNode node, Dictionary<string, TaggedObjectState> childNodesState)
        {
            // Works depth first: a child's descendants are restored before the child itself. A
            // FullName missing from the dictionary gives a null state to LoadState.
            if (childNodesState != null)
            {
                foreach (TaggedObjectHolderTreeNode childNode in node.Nodes)
                {
                    LoadRecursiveState(childNode, childNodesState);
                    TaggedObjectState taggedObjectState;
                    childNodesState.TryGetValue(childNode.FullName, out taggedObjectState);
                    TaggedObjectHolderTreeNodeHelper.LoadState(childNode, taggedObjectState);
                }
            }
        }

        /// <summary>
        /// Saves a state of the object and all childs objects.
        /// </summary>
        private static TaggedObjectState SaveRecursiveState(TaggedObjectHolderTreeNode node, Dictionary<string, TaggedObjectState> childNodesState)
        {
            // Returns the state of the given node and adds every descendant's state to the
            // dictionary under its FullName. Dictionary.Add throws if two descendants share a
            // FullName. A null dictionary returns null without saving anything.
            if (childNodesState != null)
            {
                TaggedObjectState state = TaggedObjectHolderTreeNodeHelper.SaveState(node);
                foreach (TaggedObjectHolderTreeNode childNode in node.Nodes)
                {
                    TaggedObjectState childState = SaveRecursiveState(childNode, childNodesState);
                    childNodesState.Add(childNode.FullName, childState);
                }
                return state;
            }
            return null;
        }

        /// <summary>
        /// Drops the node's loaded object. If that object has a library-part locator, the node is
        /// rebuilt from the located library node, or removed when the locator finds nothing.
        /// Otherwise each child is reloaded in place. Returns the node that now stands for this
        /// position.
        /// </summary>
        private static ObjectTreeNode ReloadRecursive(ObjectTreeNode node)
        {
            TaggedObjectHolderTreeNode tNode = (TaggedObjectHolderTreeNode)node;
            ObjectTreeNodeLocator locator = null;
            TaggedObject taggedObject = tNode.m_object;
            // The state is captured before the object is dropped, so it can be reapplied to a
            // rebuilt node.
            TaggedObjectState state = TaggedObjectHolderTreeNodeHelper.SaveState(node);

            if (taggedObject != null)
            {
                locator = taggedObject.LibraryPartLocator;
                // Replacing the object with null discards it; the next StoredObject read loads it
                // from storage again.
                tNode.ReloadInternal(taggedObject, null);
            }

            // Only nodes whose loaded object has a locator are rebuilt. Nodes without a loaded
            // object, or without a locator, fall through to the child loop.
            if (locator != null)
            {
                // Snapshot of all descendants' state, keyed by FullName and taken before the node
                // is removed. It is reapplied by name to the rebuilt subtree.
                var childNodesState = new Dictionary<string, TaggedObjectState>();
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    var childNode = (TaggedObjectHolderTreeNode)node.Nodes[i];
                    TaggedObjectState childState = SaveRecursiveState(childNode, childNodesState);
                    childNodesState.Add(childNode.FullName, childState);
                }

                var parentNode = (TaggedObjectHolderTreeNode)node.Parent;
                // Finds the library counterpart to rebuild this node from.
                ObjectTreeNode newNode = (ObjectTreeNode)locator.Find(node);
                if (newNode != null)
                {
                    // With a counterpart but no parent, nothing is rebuilt and execution continues
                    // to the child loop below.
                    if (parentNode != null)
                    {
                        // The name, the position in the parent, the id, and the ids of every node
                        // in the subtree keyed by GetFullName2 are kept so that the rebuilt node
                        // takes the same place and identities.
                        string name = node.Name;
                        int index = parentNode.Nodes.IndexOf(node);
                        Guid id = node.Id;
                        var childNodesIds = GetChildNodes(node).ToDictionary(childNode => childNode.GetFullName2(), childNode => childNode.Id);
                        // Reloading events go out for the whole old subtree before it is removed.
                        // Reloaded events go out for the new subtree only after its state is
                        // restored.
                        OnReloading(GetChildNodes(node));
                        parentNode.Nodes.RemoveAt(index);
                        // The new node is inserted at the old index, so siblings keep their order.
                        ObjectTreeNode reloadedNode = parentNode.ConvertNodeAndAddAsChild(newNode, index, name, id, childNodesIds);

                        TaggedObjectHolderTreeNodeHelper.LoadState(reloadedNode, state);
                        // Direct children receive their own saved state, and LoadRecursiveState
                        // then restores deeper levels. Names that did not exist before get a null
                        // state.
                        foreach (TaggedObjectHolderTreeNode childNode in reloadedNode.Nodes)
                        {
                            TaggedObjectState childState;
                            childNodesState.TryGetValue(childNode.FullName, out childState);
                            TaggedObjectHolderTreeNodeHelper.LoadState(childNode, childState);
                            LoadRecursiveState(childNode, childNodesState);
                        }
                        OnReloaded(GetChildNodes(reloadedNode));
                        return reloadedNode;
                    }
                }
                else
                {
                    // A node whose library counterpart no longer exists is removed from its
                    // parent, and the parent is returned in its place.
                    if (parentNode != null)
                    {
                        parentNode.Nodes.Remove(node);
                    }
                    return parentNode;
                }
            }

            // Nodes that are not rebuilt keep their position. Each child is marked clean and then
            // reloaded recursively.
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                TaggedObjectHolderTreeNode childNode = (TaggedObjectHolderTreeNode)node.Nodes[i];
                childNode.ResetDirtyRecursive();
                ReloadRecursive(childNode);
            }
            return node;
        }

        /// <summary>
        /// Builds a converted copy of targetNode and inserts it at index under newName. It carries
        /// over nodeId and any matching ids from childNodesIds. For a library target, it also
        /// applies library parts and copies every attribute value.
        /// </summary>
        protected ObjectTreeNode ConvertNodeAndAddAsChild(ObjectTreeNode targetNode, int index, string newName, Guid nodeId, IDictionary<string, Guid> childNodesIds)
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode", Strings.ArgumentNull);
            }
            TaggedObjectHolderTreeNode convertNode = (TaggedObjectHolderTreeNode)targetNode;
            // The conversion comes from RecursiveConvertNode, so this works only on a holder type
            // that overrides it.
            TaggedObjectHolderTreeNode newNode = RecursiveConvertNode(convertNode);

            // Before changing anything we have to cache subnodes - otherwise it can be changed
            var childNodes = GetChildNodes(newNode).OfType<TaggedObjectHolderTreeNode>().ToList();
            // The name is set before the node is inserted, so the full names compared below are in
            // place.
            newNode.Name = newName;
            // Id must be changed before Nodes.Insert because ConnectedPendingObjects sets events handlers
            // and treeview cannot correctly create object with wrong ID
            newNode.SetId(nodeId);
            // A key matches when this node's GetFullName2, a dot and the candidate's GetFullName2
            // equal it. For example, a key that is the parent name, a dot and Pump matches a
            // converted node whose own full name is Pump. The list includes newNode itself, and
            // unmatched nodes keep the ids they got from conversion.
            foreach (var cnId in childNodesIds)
            {
                var n = childNodes.FirstOrDefault(cn => GetFullName2() + "." + cn.GetFullName2() == cnId.Key);
                if (n != null)
                {
                    n.SetId(cnId.Value);
                }
            }

            TransactionSequence sequence = null;
            // A sequence is created only when undo is possible. Otherwise it stays null and is
            // passed as null to the rollback and commit calls.
            if (UndoPolicy.CanUndo())
            {
                sequence = TransactionSequence.Create(UndoPolicy, Strings.Add_object_to_library);
            }
            try
            {
                Nodes.Insert(index, newNode);
                // For a library source, the new subtree is pointed at the library nodes, and every
                // tag attribute value is copied from the library node's data access.
                var node = targetNode as TaggedObjectLibraryTreeNode;
                if (node != null)
                {
                    RecursiveSetLibraryPart(newNode, convertNode);
                    foreach (TagDescriptor tagDescr in node.StoredObject.TagDescriptors)
                    {
                        foreach (AttributeDescriptor attrDescr in tagDescr.AttributeDescriptors)
                        {
                            newNode.DataAccess.SetValue(tagDescr.Name, attrDescr.Name, node.DataAccess.GetValue(tagDescr.Name, attrDescr.Name));
                        }
                    }
                }
            }
            catch
            {
                // A failure in the insert or in the value copying rolls back the sequence before
                // the exception is rethrown.
                UndoPolicy.RollbackTransactionSequence(sequence);
                throw;
            }
            UndoPolicy.CommitTransactionSequence(sequence);
            return newNode;
        }

        /// <summary>
        /// Yields the parent first and then all descendants in pre-order, lazily. For example, A
        /// with children B and C, where B has child D, yields A, B, D, C. Each enumeration walks
        /// the live tree again.
        /// </summary>
        private static IEnumerable<ObjectTreeNode> GetChildNodes(ObjectTreeNode parentNode)
        {
            yield return parentNode;
            foreach (ObjectTreeNode child in parentNode.Nodes)
            {
                foreach (ObjectTreeNode n in GetChildNodes(child))
                {
                    yield return n;
                }
            }
        }

        private static void OnReloading(IEnumerable<ObjectTreeNode> nodes)
        {
            // Returns early when the sequence yields nothing or starts with null.
            if (nodes.FirstOrDefault() == null)
            {
                return;
            }
            foreach (var n in nodes)
            {
                // Nodes outside a tree are skipped. Reading StoredObject may load an object so
                // that the event receives it.
                TaggedObjectTree tree = (TaggedObjectTree)n.Tree;
                if (tree != null)
                {
                    tree.OnTaggedObjectReloading(n, (TaggedObject)((TaggedObjectHolderTreeNode)n).StoredObject);
                }
            }
        }

        private static void OnReloaded(IEnumerable<ObjectTreeNode> nodes)
        {
            // Same guard as OnReloading, applied to the rebuilt subtree.
            if (nodes.FirstOrDefault() == null)
            {
                return;
            }
            foreach (var n in nodes)
            {
                // Reading StoredObject may load the object of a rebuilt node for the event.
                TaggedObjectTree tree = (TaggedObjectTree)n.Tree;
                if (tree != null)
                {
                    tree.OnTaggedObjectReloaded(n, (TaggedObject)((TaggedObjectHolderTreeNode)n).StoredObject);
                }
            }
        }

        /// <summary>
        /// Nodes that are not holder nodes are not loaded, but their children are still walked
        /// through NodeList.
        /// </summary>
        private static void EnsureObjectLoadedRecursive(ObjectTreeNode node)
        {
            TaggedObjectHolderTreeNode holderNode = node as TaggedObjectHolderTreeNode;
            if (holderNode != null)
            {
                holderNode.EnsureStoredObjectLoaded();
            }
            foreach (ObjectTreeNode child in node.NodeList)
            {
                EnsureObjectLoadedRecursive(child);
            }
        }

        #endregion // ProjectItem Methods
    }
}
