/*
 * Library tree node that stores a template TaggedObject, together with per-node default attribute
 * values and alarm conditions held in a TaggedObjectLibraryTreeNodeDataAccess. Folder nodes get no
 * data-access object. Non-folder nodes create one lazily on first access, or receive a copy of the
 * source node's tables while a subtree is being converted into the library. Dragging nodes onto
 * this node clones the subtree recursively into library nodes and adds it as children inside an
 * undo transaction. CreateFromLibrary goes the other way and clones the stored object as a new
 * object linked back to this node. The data-access object is serialized under "LibraryDataAccess"
 * and reattached to its node after loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Trees
{
	[Serializable]
	public class TaggedObjectLibraryTreeNode : TaggedObjectHolderTreeNode, ILibraryObject
	{
        /// <summary>
        /// Null for folders, and for non-folders until EnsureDataAccessShouldBeCreated runs or a
        /// deserialized stream supplies one.
        /// </summary>
        private TaggedObjectLibraryTreeNodeDataAccess _dataAccess;
		#region Construction

		/// <summary>
		/// Creates no data access; Create reaches it through AfterCreate, which does.
		/// </summary>
		protected TaggedObjectLibraryTreeNode(string name)
			: base(name)
		{
		}

        TaggedObjectLibraryTreeNode(string name, TaggedObjectLibraryTreeNodeDataAccess dataAccess)
            : this(name)
		{
            // A null source leaves the field null, and AfterCreate then creates empty tables for a
            // non-folder; a non-null source is copied into new dictionaries, so later edits on
            // either node do not affect the other.
            if(dataAccess != null)
            {
                _dataAccess = new TaggedObjectLibraryTreeNodeDataAccess(this, dataAccess);
            }
		}

        protected TaggedObjectLibraryTreeNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            // Streams without this key leave _dataAccess null, and it is then created empty on
            // first access.
            if (SerializationUtilities.IsValueExists("LibraryDataAccess", info))
            {
                _dataAccess = (TaggedObjectLibraryTreeNodeDataAccess)info.GetValue("LibraryDataAccess", typeof(TaggedObjectLibraryTreeNodeDataAccess));
                if (_dataAccess != null)
                {
                    // The parent reference is not serialized, so it must be restored before
                    // GetValue or GetCondition fall back to the stored object; ChangeParentNode
                    // also clears the tables' dirty flag, so a freshly loaded node is not reported
                    // as changed.
                    _dataAccess.ChangeParentNode(this);
                }
            }
        }

		#endregion

        #region Properties

        [Browsable(false)]
        public override bool IsDesignMode
        {
            get
            {
                // Always true, because library nodes are edited only at design time.
                return true;
            }
        }

        public override ITaggedObjectDataAccess DataAccess
        {
            get
            {
                EnsureDataAccessShouldBeCreated();
                return _dataAccess;
            }
        }

        public override ITaggedObjectConditionsAccess ConditionsAccess
        {
            get
            {
                EnsureDataAccessShouldBeCreated();
                // The same object serves both interfaces; for a folder both properties return
                // null.
                return _dataAccess;
            }
        }

        #endregion

		#region Base class overrides

        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }
                // Unsaved edits to the default values or conditions make the node dirty even when
                // base state is clean; the setter below does not clear this part, which is cleared
                // when the data access is serialized.
                return (_dataAccess != null && _dataAccess.IsDirty);
            }
            set{base.IsDirty = value;}
        }

		#endregion

        #region Static members

        /// <summary>
        /// Creates a new LibraryTreeNode holder object.
        /// </summary>
        /// <param name="name">Node name</param>
        /// <returns>TaggedObjectLibraryTreeNode object</returns>
        /// <exception cref="ArgumentNullException"><i>name</i> is a null reference.</exception>
		public static TaggedObjectLibraryTreeNode Create(string name)
		{
			return Create(name, null);
		}

		/// <summary>
		/// Creates a new TaggedObject library holder object.
		/// </summary>
		/// <param name="name">Node name</param>
		/// <param name="storedItem">Object stored in node</param>
		/// <returns>TaggedObjectLibraryTreeNode object</returns>
		/// <exception cref="ArgumentNullException"><i>name</i> is a null reference.</exception>
		public static TaggedObjectLibraryTreeNode Create(string name, ProjectItemBoundObject storedItem)
		{
			if(name == null)
			{
				throw new ArgumentNullException("name", Strings.ArgumentNull);
			}

			// Unlike the primary node's Create, an empty name is accepted here.
			TaggedObjectLibraryTreeNode node = new TaggedObjectLibraryTreeNode(name);
			node.AfterCreate(storedItem);
			return node;
		}

		#endregion

		#region Serialization

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		    // Written even when null, so the deserialization constructor reads it back as null and
		    // falls back to lazy creation.
		    info.AddValue("LibraryDataAccess", _dataAccess);
		}

		#endregion

		#region ILibraryObject Members

		public TaggedObject CreateFromLibrary()
		{
            // StoredObject must be non-null and ICloneable, or this cast or call throws.
            TaggedObject newObject = (TaggedObject)((ICloneable)StoredObject).Clone();
            newObject.ConvertToObjectWithLibraryPart(this);
			
            return newObject;
		}

		/// <summary>
		/// Converts a node and all of its child nodes to TaggedObjectLibraryTreeNode type, and adds them as child nodes to other library node.
		/// </summary>
		/// <param name="targetNode">Target node to convert and add as child</param>
		/// <param name="action">If action is Link create references to objects, else create 
		/// all the objects from library</param>
		/// <param name="newName">New name to assign for converted node</param>
		/// <returns>The converted node</returns>
		/// <exception cref="ArgumentNullException"><i>targetNode</i> is a null reference.</exception>
		public override ObjectTreeNode ConvertNodeAndAddAsChild(ObjectTreeNode targetNode, DragDropEffects action, string newName)
		{
			if (targetNode == null)
			{
				throw new ArgumentNullException("targetNode", Strings.ArgumentNull);
			}
            TaggedObjectHolderTreeNode node = (TaggedObjectHolderTreeNode)targetNode;

            // Progress total is the recursive count of holder nodes under the dragged node plus
            // five; for example, a node with three descendants gives 3 + 5 = 8 steps.
            using(new LongProcessUI(node.ChildItemsAsArrayRecursive<TaggedObjectHolderTreeNode>().Length + 5, string.Format(Strings.CreatingObjectOnLibraryObject, newName), true))
            {
                LongProcessUI.DoStep();

                // The converted copy is built before the transaction starts; only adding it and
                // linking it fall inside the undo sequence.
                TaggedObjectHolderTreeNode convertedNode = RecursiveConvertNode(node);
                convertedNode.Name = newName;
                object transaction=null;
                // When undo is unavailable, transaction stays null, and that null is what gets
                // committed or rolled back below.
                if (UndoPolicy.CanUndo())
                {
                    transaction = UndoPolicy.BeginTransactionSequence(Strings.Add_object_to_library);
                }
                try
                {
                    LongProcessUI.DoStep();
                    this.Nodes.Add(convertedNode);

                    LongProcessUI.DoStep();
                    if (targetNode is TaggedObjectLibraryTreeNode)
                    {
                        // In this branch the new copy is passed first and the source library node
                        // second; the else branch uses the reverse order.
                        if (action == DragDropEffects.Link)
                        {
                            RecursiveSetLibraryPart(convertedNode, node);
                        }
                        LongProcessUI.DoStep();
                        // This applies only when the source is itself a library node, with the
                        // source node passed first and the converted copy second.
                        RecursiveSetAttributeValues((TaggedObjectLibraryTreeNode)targetNode, convertedNode);
                    }
                    else
                    {
                        if (action == DragDropEffects.Link)
                        {
                            RecursiveSetLibraryPart(node, convertedNode);
                        }
                    }
                }
                catch
                {
                    // The exception is rethrown after rollback, so callers see the original
                    // failure and no node is returned.
                    UndoPolicy.RollbackTransactionSequence(transaction);
                    throw;
                }

                UndoPolicy.CommitTransactionSequence(transaction);
                return convertedNode;
            }
		}

        public override PathType GetPreferredPathType(ObjectTreeNode targetNode)
        {
            // Moving into a project tree prefers absolute paths; every other target prefers
            // relative ones.
            if (targetNode is TaggedObjectPrimaryTreeNode)
            {
                return PathType.Absolute;
            }
            return PathType.Relative;
        }

        public override bool IsPathTypeSupported(ObjectTreeNode targetNode, PathType pathType)
        {
            // The checks run in order. Absolute is accepted outright for primary nodes and refused
            // for library nodes. Any other combination must pass the base check and then the group
            // check against this node.
            if ((pathType == PathType.Absolute) && (targetNode is TaggedObjectPrimaryTreeNode))
                return true;

            if ((pathType == PathType.Absolute) && (targetNode is TaggedObjectLibraryTreeNode))
                return false;

            if (!base.IsPathTypeSupported(targetNode, pathType))
                return false;
            
            return ObjectTree.CheckIfObjectInGroup(targetNode, this);
        }

		#endregion

		#region Protected Members

		protected override void AfterCreate(ProjectItemBoundObject storedItem)
		{
			base.AfterCreate (storedItem);
            // Runs after base.AfterCreate. For a non-folder this creates empty tables unless the
            // private Create already copied them from a source node.
            EnsureDataAccessShouldBeCreated();
		}

        protected override TaggedObjectHolderTreeNode RecursiveConvertNode(TaggedObjectHolderTreeNode targetNode)
		{
            TaggedObject clonedObject=null;
            if (!targetNode.IsFolder)
            {
                clonedObject = (TaggedObject)((TaggedObject)targetNode.StoredObject).Clone();
            }

            // The "as" cast yields null when the source is not a library node, so only
            // library-to-library conversions carry over the default values and conditions.
            TaggedObjectHolderTreeNode newNode = TaggedObjectLibraryTreeNode.Create(targetNode.Name, clonedObject, targetNode.DataAccess as TaggedObjectLibraryTreeNodeDataAccess);
			newNode.SecurityObjects = (SecurityObjectCollection)targetNode.SecurityObjects.Clone();
			foreach(ObjectTreeNode childNode in targetNode.Nodes)
			{
				// Children are converted depth-first and attached before this node's own object is
				// converted below.
				newNode.Nodes.Add(RecursiveConvertNode ((TaggedObjectHolderTreeNode)childNode));
			}
            
            if (clonedObject != null)
			{
                // Uses this receiving node's ProjectItem, not the source node's.
                clonedObject.ConvertToLibraryObject((TaggedObject)targetNode.StoredObject, ProjectItem);
			}

			return newNode;
		}
      
        public KeyValuePair<StringPair, AttributeValue>[] GetCustomAttributeDefaultValues()
        {
            // Returns null for folders and for any node whose data access was never created; the
            // method does not create it.
            if(_dataAccess == null)
            {
                return null;
            }
            return _dataAccess.GetValuesTableAsArray();
        }
		
		#endregion

        #region Private Members

        /// <summary>
        /// Private overload used only during conversion. It rejects a null name but not an empty
        /// one, and passes the source tables on to the copying constructor.
        /// </summary>
        private static TaggedObjectLibraryTreeNode Create(string name, ProjectItemBoundObject storedItem, TaggedObjectLibraryTreeNodeDataAccess dataAccess)
        {
            Constraints.CheckNotNull(name, "name");
            TaggedObjectLibraryTreeNode node = new TaggedObjectLibraryTreeNode(name, dataAccess);
            node.AfterCreate(storedItem);
            return node;
        }

        private void EnsureDataAccessShouldBeCreated()
        {
            // Folders never receive a data-access object.
            if((! IsFolder) && _dataAccess == null)
                _dataAccess = new TaggedObjectLibraryTreeNodeDataAccess(this);
        }

        #endregion
    } 
}
