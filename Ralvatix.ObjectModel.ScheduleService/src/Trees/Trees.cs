//VERSION: 5.00.26
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScheduleService.Resources;

namespace Ralvatix.ObjectModel.ScheduleService.Trees
{
	/// <summary>
    /// ScheduleTree represents tree of ScheduleTreeNode objects.
	/// </summary>
    [Serializable]
    [ValidChildAttribute(typeof(ScheduleTreeNode))]
    [ValidChildAttribute(typeof(ScheduleDescriptor))]
    public class ScheduleTree : ObjectTree
    {
        /// <summary>
        /// Defines the type ID of this tree.
        /// </summary>
        internal static readonly Guid TreeId = new Guid("{B44FCE32-1C91-488f-9549-411F23A5EB0B}");

        /// <summary>
        /// Creates an empty schedule tree.
        /// </summary>
        protected ScheduleTree()
        {}

        /// <summary>
        /// Creates an empty schedule tree and initializes it at
        /// deserialization process.
        /// </summary>
        /// <param name="info">SerializationInfo containing object's data.</param>
        /// <param name="context">StreamingContext that specifies source information.</param>
        protected ScheduleTree(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Gets the type of the object bound to this project tree.
        /// </summary>
        [Browsable(false)]
        public override Guid TypeId
        {
            get { return TreeId; }
        }

        /// <summary>
        /// Gets the root tree node as an instance of the ScheduleTreeNode.
        /// </summary>
        [Browsable(false)]
        public ScheduleTreeNode RootNodeAsScheduleTreeNode
        {
            // This is null if the root node is not a ScheduleTreeNode; CreateRootNode ensures it
            // is for trees created here.
            get { return RootNode as ScheduleTreeNode; }
        }

        /// <summary>
        /// Creates a new schedule tree and returns it as the return value.
        /// </summary>
        /// <returns>Schedule tree.</returns>
        public static ScheduleTree Create()
        {
            // create instance
            ScheduleTree instance = new ScheduleTree();
            // AfterCreate must run after construction, since it is what builds the root node.
            instance.AfterCreate();
            return instance;
        }

        /// <summary>
        /// Creates the instance of the node that is used as the root tree node.
        /// </summary>
        /// <returns>Root tree node.</returns>
        protected override ObjectTreeNode CreateRootNode()
        {
            // The hidden root is named "RootNode"; view controllers show a localized caption in
            // its place.
            return new ScheduleTreeNode("RootNode");
        }

    }
    /// <summary>
    /// Represents the tree node of schedule tree.
    /// </summary>
    [Serializable]
    [ValidChildAttribute(typeof(ScheduleDescriptor))]
    [ValidChildAttribute(typeof(ScheduleTreeNode))]
    [ValidParentAttribute(typeof(ScheduleTree))]
    public class ScheduleTreeNode : ObjectHolderTreeNode
    {
        /// <summary>
        /// A null descriptor means the node is a folder; a non-null one makes it a schedule.
        /// </summary>
        private ScheduleDescriptor _scheduleDescriptor;

        /// <summary>
        /// Creates a new instance of the ScheduleTreeNode object, initializing it
        /// with the values specified by the parameters.
        /// </summary>
        /// <param name="name">Node name.</param>
        public ScheduleTreeNode(string name) : base(name)
        {
        }

        /// <summary>
        /// Deserializes an instance of the ScheduleTreeNode.
        /// </summary>
        /// <param name="info">Data required to serialize or deserialize the object.</param>
        /// <param name="context">The source and destination for this serialized stream.</param>
        protected ScheduleTreeNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            // Get serialized scheduleDescriptor
            _scheduleDescriptor = (ScheduleDescriptor)info.GetValue( "ScheduleDescriptor", typeof(ScheduleDescriptor) );
        }

        /// <summary>
        /// Creates a new instance of the ScheduleTreeNode object, initializing it
        /// with the values specified by the parameters.
        /// </summary>
        /// <param name="name">Node name.</param>
        /// <param name="scheduleDescriptor">The ScheduleDescriptor that is stored in the tree node.</param>
        public ScheduleTreeNode(string name, ScheduleDescriptor scheduleDescriptor) : base(name)
        {
            _scheduleDescriptor = scheduleDescriptor;
            // IsFolder is switched off only when a descriptor is given; passing null leaves a
            // folder.
            if (_scheduleDescriptor != null)
            {
                ChangeIsFolder(false);
            }
            // The descriptor is registered as a child so that it gets this node as its owner;
            // RemoteScheduleDescriptor relies on that owner.
            Initialize();
        }

        /// <summary>
        /// Returns the ScheduleDescriptor that is stored in the tree node.
        /// </summary>
        [Browsable(false)]
        public ScheduleDescriptor StoredScheduleDescriptor
        {
            get
            {
                return _scheduleDescriptor;
            }
        }
        
        /// <summary>
        /// Retrieves the count of folders in this tree node,
        /// which is necessary to build a tree structure.
        /// </summary>
        [Browsable(false)]
        public int FoldersCount
        {
            get
            {
                int result = 0;
                // Only direct children count. The result decides whether the tree shows an expand
                // mark, for example 2 subfolders and 5 schedules give 2, which is more than 0.
                foreach(ObjectTreeNode node in Nodes)
                {
                    if (node.IsFolder)
                    {
                        result++;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Serializes this instance of the tree node.
        /// Stores all required data members.
        /// </summary>
        /// <param name="info">Data required to serialize or deserialize the object.</param>
        /// <param name="context">The source and destination for this serialized stream.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            Constraints.CheckNotNull(info, "info");

            // Serialize data that are necessary for deriving classes
            base.GetObjectData(info, context);

            // serialize data
            info.AddValue( "ScheduleDescriptor", _scheduleDescriptor );
        }

        /// <summary>
        /// Creates a copy of the ScheduleTreeNode. Nested
        /// nodes and underlying object are also cloned.
        /// </summary>
        /// <returns>A copy of the ScheduleTreeNode.</returns>
        public override object Clone()
        {
            ScheduleTreeNode clone = (ScheduleTreeNode) base.Clone();
            if (_scheduleDescriptor != null)
            {
                // The descriptor is cloned and registered on the clone, so the clone does not
                // share it with, or register it under, the original node.
                clone._scheduleDescriptor = (ScheduleDescriptor) _scheduleDescriptor.Clone();
                clone.RegisterChild(clone._scheduleDescriptor);
            }
            return clone;
        }

        /// <summary>
        /// Completes the loading of the object.
        /// </summary>
        /// <param name="loadingType">Describes data type being loaded.</param>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Registering before the base completes loading ensures the descriptor is owned by the
            // time loading finishes.
            Initialize();
            base.OnCompleteLoading(loadingType);
        }

        private void Initialize()
        {
            if (_scheduleDescriptor != null)
            {
                RegisterChild(_scheduleDescriptor);
            }

        }
    }

    /// <summary>
    /// Represents the tree that is required for the ScheduleTypeManager component.
    /// Defines acceptable means of the hierarchy of the schedule type tree.
    /// </summary>
    [Serializable]
    [ValidChildAttribute(typeof(ScheduleTypeTreeNode))]
    public class ScheduleTypeTree : ObjectTree
    {
        private static readonly Guid typeId = new Guid("{594CEC2F-B0E1-4939-A4CB-DD903879FBF6}");

        /// <summary>
        /// Creates an empty schedule type tree at design time.
        /// </summary>
        protected ScheduleTypeTree() {}

        /// <summary>
        /// Creates an empty schedule type tree, and then initializes
        /// the schedule type tree at deserialization process.
        /// </summary>
        /// <param name="info">SerializationInfo instance that contains the object data.</param>
        /// <param name="context">StreamingContext instance that specifies source information.</param>
        protected ScheduleTypeTree(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the type of the object bound to this project tree.
        /// </summary>
        public override Guid TypeId
        {
            get {return typeId;}
        }

        /// <summary>
        /// Creates a new instance of the schedule type tree and returns it
        /// as the return value.
        /// </summary>
        /// <returns>Schedule type tree.</returns>
        public static ScheduleTypeTree Create()
        {
            ScheduleTypeTree tree = new ScheduleTypeTree();
            tree.AfterCreate();
            return tree;
        }

        /// <summary>
        /// Override this function to create an instance of a tree node
        /// that is used as the root tree node.
        /// </summary>
        /// <returns>Root tree node.</returns>
        protected override ObjectTreeNode CreateRootNode()
        {
            return new ScheduleTypeTreeNode("RootNode");
        }
    }
    /// <summary>
    /// Represents the tree node that can be added to/can be held in the
    /// ScheduleTypeTree.
    /// </summary>
    [Serializable]
    [ValidChildAttribute(typeof(Ralvatix.Tools.ScheduleManaging.Schedule))]
    [ValidParentAttribute(typeof(ScheduleTypeTree))]
    public class ScheduleTypeTreeNode : ObjectHolderTreeNode
    {
        private ScheduleDescriptorType _sheduleDescriptorType;

        /// <summary>
        /// Creates a new instance of the ScheduleTypeTreeNode object, initializing it
        /// with the values specified by the name parameter.
        /// </summary>
        /// <param name="name">Node name.</param>
        public ScheduleTypeTreeNode(string name) : base(name)
        {}

        /// <summary>
        /// Creates a new instance of the ScheduleTypeTreeNode object, initializing it
        /// with the values specified by the parameters.
        /// </summary>
        /// <param name="name">Node name.</param>
        /// <param name="scheduleDescrType">The schedule descriptor type object that is stored
        /// in the tree node.</param>
        public ScheduleTypeTreeNode(string name, ScheduleDescriptorType scheduleDescrType) : base(name)
        {
            // The descriptor type is not serialized, so it is null on deserialized nodes.
            _sheduleDescriptorType = scheduleDescrType;
        }

        /// <summary>
        /// Creates a new instance of the ScheduleTypeTreeNode from the serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data.</param>
        /// <param name="context">The StreamingContext that contains the source and destination
        /// of the serialized stream associated with the ScheduleTreeNode.</param>
        public ScheduleTypeTreeNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {}

        /// <summary>
        /// The schedule descriptor type object that is stored in the tree node.
        /// </summary>
        public ScheduleDescriptorType StoredScheduleDescriptorType
        {
            get{return _sheduleDescriptorType;}
        }
    }
}
