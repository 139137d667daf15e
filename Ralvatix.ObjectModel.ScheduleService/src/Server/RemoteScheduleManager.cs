/*
 * Acts as the client-side schedule manager for a project item whose schedules live on a project
 * server. When the item enters Binding, it asks the server's ScheduleServer service for the tree's
 * id and its flat node list, and rebuilds a local copy of the tree from them. It then hands the
 * schedules of all non-folder nodes to a ScheduleProcessor. The Starting, Stopping and Clearing
 * states start, stop and clear that processor, and Advise/Unadvise pass subscriptions straight to
 * it. The server reference can be replaced through ServerChanged, and both reading and replacing
 * it happen under one static lock.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ScheduleManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScheduleService.Server
{
    internal class RemoteScheduleManager : Ralvatix.ObjectModel.ProjectManaging.ProjectItemBoundObject, Ralvatix.ObjectModel.ScheduleServiceInterfaces.IScheduleManager, Ralvatix.ObjectModel.ReservationManaging.IReservationNotification {

        //----------------------------
        //  Classes
        //----------------------------

        private class RemoteScheduleTree : ScheduleTree {

            //----------------------------
            //  Fields
            //----------------------------

            private readonly Guid _typeId;

            //----------------------------
            //  Constructors
            //----------------------------

            public RemoteScheduleTree(Guid typeId, ObjectTreeNodeInfo[] nodes) {
                // Element 0 must be the root, so an empty array is rejected.
                if (nodes.Length == 0) {
                    throw new ObjectModelServerException(Ralvatix.ObjectModel.ScheduleService.Resources.Strings.ErrorWhenLoadRemoteTreeNodesNoNodes);
                }
                _typeId = typeId;

                // The root goes into NodeMap under its id before it becomes the root node.
                ObjectTreeNode rootNode = new RemoteScheduleTreeNode(nodes[0]);
                NodeMap[rootNode.Id] = rootNode;
                SetRootNode(rootNode);

                for (int i = 1; i < nodes.Length; i++) {
                    // Every segment of the dotted name except the last names an ancestor, looked
                    // up by name starting from the root's children. For example, "A.B.C" walks
                    // root, A, B and adds the new node under B. The node list must therefore list
                    // parents before children.
                    string[] fullName = nodes[i].FullName.Split('.'); 
                    if (fullName.Length != 0) {
                        
                        ObjectTreeNode parent = RootNode;
                        for (int j = 0; j < fullName.Length - 1; j++) {
                            ObjectTreeNode node = parent.Nodes[fullName[j]];
                            if (node != null) {
                                parent = node;
                            }
                            else {
                                // An ancestor that has not been added yet ends loading with the
                                // invalid-order error.
                                throw new ObjectModelServerException(Ralvatix.ObjectModel.ScheduleService.Resources.Strings.ErrorWhenLoadRemoteTreeNodesInvalidOrder);
                            }
                        }
                        ObjectTreeNode scheduleTreeNode = new RemoteScheduleTreeNode(nodes[i]);
                        parent.Nodes.Add(scheduleTreeNode);
                    }
                }
            }

            /// <summary>
            /// Comes from the server's tree info, not from this tree's own data.
            /// </summary>
            public override Guid TypeId {
                get {
                    return _typeId;
                }
            }

            protected override ObjectTreeNode CreateRootNode() {
                throw new NotImplementedException(Strings.NotSupportedInRemoteMode);
            }
        }

        private class RemoteScheduleTreeNode : ObjectTreeNode {

            //----------------------------
            //  Fields
            //----------------------------

            private readonly Guid _id;
            private readonly string _name;
            private readonly RemoteScheduleDescriptor _scheduleDescriptor;

            //----------------------------
            //  Constructors
            //----------------------------
            public RemoteScheduleTreeNode(ObjectTreeNodeInfo treeNodeInfo) {
                _id = treeNodeInfo.Id;
                _name = treeNodeInfo.Name;
                // The folder flag is set before it is tested. Only non-folder nodes get a
                // RemoteScheduleDescriptor, registered as a child of the node.
                ChangeIsFolder(treeNodeInfo.IsFolder);
                if (!IsFolder) {
                    _scheduleDescriptor = new RemoteScheduleDescriptor();
                    RegisterChild( _scheduleDescriptor);
                }
            }

            /// <summary>
            /// Null for folder nodes.
            /// </summary>
            public RemoteScheduleDescriptor ScheduleDescriptor {
                get {
                    return _scheduleDescriptor;
                }
            }

            #region AbstractObjectTreeNode properties
            
            public override Guid Id {
                get {
                    return _id; 
                }
            }

            /// <summary>
            /// The name is fixed from the server data, and the setter throws.
            /// </summary>
            public override string Name {
                get { 
                    return _name; 
                }

                set {
                    throw new NotImplementedException(Strings.NotSupportedInRemoteMode);
                }
            }
            #endregion AbstractObjectTreeNode properties
        }

        //----------------------------
        //  Fields
        //----------------------------
        private static object m_locker = new object();
        /// <summary>
        /// Replaced by ServerChanged and read by Server, both under the static m_locker. That lock
        /// is shared by every instance.
        /// </summary>
        private ProjectServer _server;
        private readonly Guid _projectItemId;
        /// <summary>
        /// One processor per manager. It lives as long as the manager and is disposed in Dispose.
        /// </summary>
        private readonly ScheduleProcessor _scheduleProcessor = new ScheduleProcessor();
        /// <summary>
        /// Null until Binding runs InitScheduleProcessor. GetScheduleTreeNode and
        /// GetAllSchedulesInProjectItem need it set.
        /// </summary>
        private RemoteScheduleTree _scheduleTree;

        //----------------------------
        //  Constructors
        //----------------------------
        public RemoteScheduleManager(ProjectServer server, Guid projectItemId) {
            Constraints.CheckNotNull(server, "server");            
            _server = server;
            _projectItemId = projectItemId;
        }

        public ScheduleServer Server {
            get {
                ScheduleServer server;
                lock (m_locker) {
                    // The lookup runs under the lock so that it uses the server most recently set
                    // by ServerChanged.
                    server = (ScheduleServer) _server.GetService(typeof (ScheduleServer));
                }
                // A server without a ScheduleServer service makes every server call fail with this
                // error.
                if (server == null) {
                    throw new ObjectModelServerException(StringUtilities.Format(
                        Ralvatix.ObjectModel.ScheduleService.Resources.Strings.ErrorWhenLoadRemoteDataServiceNotSupported,
                        typeof (ScheduleServer)));
                }
                return server;
            }
        }

		public bool Advise(Guid scheduleID, EventHandler callbackDelegate) {
			return _scheduleProcessor.Advise(scheduleID, callbackDelegate);
		}

		public void Unadvise(Guid scheduleID, EventHandler callbackDelegate) {
			_scheduleProcessor.Unadvise(scheduleID, callbackDelegate);
		}

		public ObjectTreeNode GetScheduleTreeNode(Guid scheduleID) {
            // The id is looked up in the local tree's NodeMap, so the tree must already have been
            // built by Binding.
            return (ObjectTreeNode)_scheduleTree.NodeMap[scheduleID];
        }
		
        public override void Dispose() {
            // The finally block runs base disposal even if disposing the processor throws.
            try {
                _scheduleProcessor.Dispose();
            }
            finally {
                base.Dispose();
            }
        }

        /// <summary>
        /// Maps each project state onto a processor step. Binding builds the tree and loads the
        /// schedules, Starting starts, Stopping stops, and Clearing clears. Any other state is passed to base
        /// without touching the processor.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state) {
            switch(state) {
                case ProjectItemState.Binding:
                    InitScheduleProcessor();
                    break;
                case ProjectItemState.Starting:
                    StartScheduleProcessor();
                    break;
                case ProjectItemState.Stopping:
                    StopScheduleProcessor();
                    break;
                case ProjectItemState.Clearing:
                    ClearScheduleProcessor();
                    break;
            }
            // The base handler runs for every state, after any processor step.
            base.OnDesignModeChanging(state);
        }

        //----------------------------
        //  Methods
        //----------------------------
       
        public void ServerChanged(ProjectServer server) {
            lock (m_locker) {
                _server = server;
            }
        }

        /// <summary>
        /// Makes two server calls: one for the tree's id and one for its nodes. The rebuilt tree is
        /// registered as a child of this manager.
        /// </summary>
        private void CreateLocalScheduleTree() {
            ScheduleServer server = Server;
            ObjectTreeInfo treeInfo = server.GetScheduleTreeInfo(_projectItemId);
            _scheduleTree = new RemoteScheduleTree(treeInfo.TreeId, server.GetScheduleTreeNodesInfo(_projectItemId));
            RegisterChild(_scheduleTree);
        }

        private void InitScheduleProcessor() {
            CreateLocalScheduleTree();
            // The tree is built first, because the schedules are collected from its NodeMap.
            _scheduleProcessor.Initialize(GetAllSchedulesInProjectItem());
        }

        private void StartScheduleProcessor() {
            _scheduleProcessor.Start();
        }

        private void StopScheduleProcessor() {
            _scheduleProcessor.Stop();
        }

        private void ClearScheduleProcessor() {
             _scheduleProcessor.Clear();
        }

        private System.Collections.Generic.IList<KeyValuePair<Guid, Schedule>> GetAllSchedulesInProjectItem() {
            // NodeMap.Count also counts folders, so the capacity is only an upper bound.
            var schedules = new Dictionary<Guid, Schedule>(_scheduleTree.NodeMap.Count);
            foreach (System.Collections.DictionaryEntry entry in _scheduleTree.NodeMap) {
                // Every NodeMap value is cast to RemoteScheduleTreeNode. Folders are skipped
                // because they have no descriptor.
                if (!((RemoteScheduleTreeNode) entry.Value).IsFolder) {
                    schedules[(Guid)entry.Key] = ((RemoteScheduleTreeNode) entry.Value).ScheduleDescriptor.Schedule;
                }
            }

            // The dictionary is copied into an array in its enumeration order. For example, a root
            // folder, one subfolder and two schedules give an array of 2.
            var list = new KeyValuePair<Guid, Schedule>[schedules.Count];
            int i = 0;
            foreach (KeyValuePair<Guid, Schedule> pair in schedules) {
                list[i++] = pair;
            }
            return list;
        }

    }
}
