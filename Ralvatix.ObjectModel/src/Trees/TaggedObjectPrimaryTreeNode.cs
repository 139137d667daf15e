/*
 * Project-side tree node that holds a TaggedObject and routes its data and condition access to a
 * runtime object when one exists, otherwise to a design-time data access. The runtime object is
 * created when the project item enters the Creating state and disposed when it enters Clearing.
 * Five bind managers are exposed through GetService and registered as child containers on
 * construction, on cloning and after loading. Library subtrees dropped onto the node are
 * recursively cloned into primary nodes, then linked and given attribute values inside an undo
 * transaction.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using System.ComponentModel.Design;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using System.Runtime.Remoting;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Trees
{
	/// <summary>
	/// Object holder tree node that stores a TaggedObject object.
	/// </summary>
	[Serializable]
	public class TaggedObjectPrimaryTreeNode : TaggedObjectHolderTreeNode,
            IDirectConditionsAccessTreeNode,
            IWorkingStatusAccessTreeNode,
            IReserveUpdateDataAccessTreeNode
    {
		#region Construction
		/// <exception cref="ArgumentNullException"><i>name</i> is a null reference.</exception>
		/// <exception cref="ArgumentException"><i>name</i> is an empty string.</exception>
        protected TaggedObjectPrimaryTreeNode(string name)
			: base(name)
		{
           // Initialize binding container
            Initialize();
		}

        /// <summary>
        /// Does not call Initialize; bind-manager registration is redone in OnCompleteLoading.
        /// </summary>
        protected TaggedObjectPrimaryTreeNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region Public Static members
                
        /// <exception cref="ArgumentNullException"><i>name</i> is a null reference.</exception>
        /// <exception cref="ArgumentException"><i>name</i> is an empty string.</exception>
        public static TaggedObjectPrimaryTreeNode Create(string name)
        {
            return Create(name, null);
        }

        /// <exception cref="ArgumentNullException"><i>name</i> is a null reference.</exception>
        /// <exception cref="ArgumentException"><i>name</i> is an empty string.</exception>
        public static TaggedObjectPrimaryTreeNode Create(string name, ProjectItemBoundObject storedItem)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", Strings.ArgumentNull);
            }

            // Empty names are rejected here, so RecursiveConvertNode fails on a source node with
            // an empty name.
            if (name.Length == 0)
            {
                throw new ArgumentEmptyException("name", Strings.NameEmpty);
            }

            TaggedObjectPrimaryTreeNode node = new TaggedObjectPrimaryTreeNode(name);
            node.AfterCreate(storedItem);
            return node;
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public override bool IsReadOnly
        {
            get
            {
                // Outside design mode the node is always read-only; inside it, the base decides.
                if(!IsDesignMode)
                    return true;
                
                return base.IsReadOnly;
            }
        }

        [Browsable(false)]
        public override ITaggedObjectDataAccess DataAccess
        {
            get
            {
                // The runtime object takes precedence. Without one, the design-time access is
                // returned, which is null unless OnProjectItemChanged created it.
                if (m_objectRuntime != null)
                    return m_objectRuntime;
                
                return m_designTimeDataAccess;
            }
        }

        [Browsable(false)]
        public override ITaggedObjectConditionsAccess ConditionsAccess
        {
            get
            {
                if (m_objectRuntime != null)
                    return m_objectRuntime;

                return m_designTimeDataAccess;
            }
        }

		#endregion

		#region Base Class Overrides

        public override object GetService(Type serviceType)
        {
            // Each bind service maps to its own manager field; other types go to the base.
            if (serviceType == typeof(IAttributeBindService))
                return m_attributeBindManager;

            if (serviceType == typeof(IAlarmConditionBindService))
                return m_conditionBindManager;

            if (serviceType == typeof(IAlarmConditionPropertyBindService))
                return m_conditionPropertyBindManager;
            
            if (serviceType == typeof(INotificationBindService))
                return m_notificationBindManager;

            if (serviceType == typeof(INotificationPropertyBindService))
                return m_notificationPropertyBindManager;
            
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Creates a new TaggedObjectTreeNode from object library, and add it as child node to <i>targetNode</i>.
        /// </summary>
        /// <exception cref="ArgumentNullException"><i>targetNode</i> is a null reference.</exception>
        /// <exception cref="InvalidOperationException">TaggedObjectPrimaryTreeNode instance is in read only mode.</exception>
        public override ObjectTreeNode ConvertNodeAndAddAsChild(ObjectTreeNode targetNode, DragDropEffects action, string newName)
        {
            // The read-only check runs before the argument check, so a null target on a read-only
            // node raises InvalidOperationException.
            if(IsReadOnly)
            {
                throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
            }


			
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode", Strings.ArgumentNull);
            }

            TaggedObjectHolderTreeNode node = (TaggedObjectHolderTreeNode)targetNode;

            using(new LongProcessUI(node.ChildItemsAsArrayRecursive<TaggedObjectHolderTreeNode>().Length + 5, string.Format(Strings.CreatingObjectOnLibraryObject, newName), true))
            {
                LongProcessUI.DoStep();

                TaggedObjectHolderTreeNode convertedNode = RecursiveConvertNode(node);
                convertedNode.Name = newName;
                object transaction=null;
                if (UndoPolicy.CanUndo())
                {
                    transaction = UndoPolicy.BeginTransactionSequence(Strings.AddingNewObject);
                }
                try
                {
                    LongProcessUI.DoStep();
                    this.Nodes.Add(convertedNode);

                    LongProcessUI.DoStep();
                    // Only library sources are linked and given attribute values; a node from any
                    // other tree is added as a plain copy.
                    if (targetNode is TaggedObjectLibraryTreeNode)
                    {
                        if (action == DragDropEffects.Link)
                        {
                            RecursiveSetLibraryPart(convertedNode, node);
                        }
                        LongProcessUI.DoStep();
                        RecursiveSetAttributeValues((TaggedObjectLibraryTreeNode)targetNode, convertedNode);
                    }
                }
                catch
                {
                    UndoPolicy.RollbackTransactionSequence(transaction);
                    throw;
                }

                UndoPolicy.CommitTransactionSequence(transaction);
                return convertedNode;
            }
        }

		#endregion

        #region Protected Members

        protected override TaggedObjectHolderTreeNode RecursiveConvertNode(TaggedObjectHolderTreeNode targetNode)
        {
            TaggedObject clonedObject = null;
            if (!targetNode.IsFolder)
            {
                clonedObject = (TaggedObject)((TaggedObject)targetNode.StoredObject).Clone();
            }

            // Uses the public Create, so the source node's library default tables are not carried
            // over, and an empty source name throws.
            TaggedObjectHolderTreeNode newNode = TaggedObjectPrimaryTreeNode.Create(targetNode.Name, clonedObject);
            newNode.SecurityObjects = (SecurityObjectCollection)targetNode.SecurityObjects.Clone();
            foreach (ObjectTreeNode childNode in targetNode.Nodes)
            {
                newNode.Nodes.Add(RecursiveConvertNode ((TaggedObjectHolderTreeNode)childNode));
            }
            // Unlike the library version, the cloned object is not converted; it keeps the state
            // Clone gave it.
            return newNode;
        }

        #endregion

        #region TaggedObject Runtime management

        internal TaggedObjectRuntime InitRuntimeObject()
        {
            TaggedObject taggedObject = StoredObject as TaggedObject;
            if (taggedObject != null)
            {
                // Created at most once; later calls return the existing runtime object. The result
                // is null when the stored object is not a TaggedObject.
                if (m_objectRuntime == null)
                {
                    m_objectRuntime = taggedObject.CreateRuntimeObject(this);
                }
            }
            return m_objectRuntime;
        }

        #endregion

        public override object Clone()
        {
            // New bind managers are assigned and registered, so the clone does not keep whatever
            // managers base.Clone carried over.
            TaggedObjectPrimaryTreeNode clone = (TaggedObjectPrimaryTreeNode)base.Clone();

            // Re-initialize binding container
            clone.m_attributeBindManager = new AttributeBindManager();
            clone.m_conditionBindManager = new AlarmConditionBindManager();
            clone.m_conditionPropertyBindManager = new AlarmConditionPropertyBindManager();
            clone.m_notificationBindManager = new NotificationBindManager();
            clone.m_notificationPropertyBindManager = new NotificationPropertyBindManager();
            clone.Initialize();
            
            return clone;
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // Reports one progress step per node, labelled with the project item name and the
            // node's full name.
            LongProcessUI.DoStep(ProjectItem.Name + "." + FullName);
            switch (state)
            {
                case ProjectItemState.Clearing:
                    // The runtime object is notified of Clearing before it is disposed and nulled,
                    // which also skips the general notification below.
                    if (m_objectRuntime != null)
                    {
                        m_objectRuntime.OnDesignModeChanging(state);
                        m_objectRuntime.Dispose();
                        m_objectRuntime = null;
                    }
                    break;
                case ProjectItemState.Creating:
                    // The runtime object is created first, so the notification below delivers
                    // Creating to it.
                    InitRuntimeObject();
                    break;
            }

            // For states other than Clearing, any existing runtime object is notified before the
            // base class.
            if (m_objectRuntime != null)
            {
                m_objectRuntime.OnDesignModeChanging(state);
            }
            base.OnDesignModeChanging(state);
        }

        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Re-initialize binding container
            Initialize();
            
            base.OnCompleteLoading(loadingType);
        }

        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();
            // A fresh design-time access is built on every qualifying change. For folders or
            // non-Normal project items the previous one, possibly null, is kept.
            if ((!IsFolder) && (ProjectItem != null) && (ProjectItem.ProjectItemType == ProjectItemType.Normal))
            {
                m_designTimeDataAccess = new TaggedObjectDesignTimeDataAccess(this);
            }
        }

        #region Private Members
        
        /// <summary>
        /// Called from the name constructor, from Clone and from OnCompleteLoading; it must run
        /// after the manager fields hold the instances to expose.
        /// </summary>
        private void Initialize()
        {
            // Register child bind manager containers
            RegisterChild(m_attributeBindManager);
            RegisterChild(m_conditionBindManager);
            RegisterChild(m_conditionPropertyBindManager);
            RegisterChild(m_notificationBindManager);
            RegisterChild(m_notificationPropertyBindManager);
        }

        #endregion

        #region IDirectConditionsAccessTreeNode Members

        IDirectConditionsAccess IDirectConditionsAccessTreeNode.DirectConditionsAccess
        {
            // Null until the runtime object has been created; the next two properties behave the
            // same way.
            get { return m_objectRuntime; }
        }

        #endregion

        #region IWorkingStatusAccessTreeNode Members
        [Browsable(false)]
        public IWorkingStatusAccess WorkingStatusAccess
        {
            get
			{
				return m_objectRuntime;
			}
        }

        #endregion
        #region IReserveUpdateDataAccessTreeNode Members
        [Browsable(false)]
        public IReserveUpdateDataAccess ReserveUpdateDataAccess
        {
            get { return m_objectRuntime;}
        }
        #endregion

        #region Private members

        /// <summary>
        /// Not serialized, so it is null after loading until the Creating state rebuilds it.
        /// </summary>
        [NonSerialized]
        private TaggedObjectRuntime m_objectRuntime;
        /// <summary>
        /// Not serialized; OnProjectItemChanged rebuilds it.
        /// </summary>
        [NonSerialized]
        private TaggedObjectDesignTimeDataAccess m_designTimeDataAccess;
        /// <summary>
        /// Field initializers run in every constructor, including the deserialization one, so each
        /// instance starts with its own managers; Clone replaces them again.
        /// </summary>
        private AttributeBindManager m_attributeBindManager =
            new AttributeBindManager();
        private AlarmConditionBindManager m_conditionBindManager =
            new AlarmConditionBindManager();
        private AlarmConditionPropertyBindManager m_conditionPropertyBindManager =
            new AlarmConditionPropertyBindManager();
        private NotificationBindManager m_notificationBindManager =
            new NotificationBindManager();
        private NotificationPropertyBindManager m_notificationPropertyBindManager =
            new NotificationPropertyBindManager();
        #endregion
    } 
}
