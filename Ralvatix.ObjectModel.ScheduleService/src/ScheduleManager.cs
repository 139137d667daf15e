/*
 * A project item service that holds two trees: the project's schedule tree and a library tree of
 * schedule types. Both trees are serialized under fixed keys and registered as children after
 * construction or after loading. A non-serialized processor follows the design-mode transitions.
 * At Binding, the processor receives every schedule found by a recursive walk of the project tree.
 * Starting, Stopping and Clearing then start, stop and clear it. Advise and Unadvise pass straight
 * to the processor, and GetService answers only for IScheduleManager.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScheduleService
{
    [Serializable]
    // ReSharper disable once UnusedMember.Global
    public class ScheduleManager : ProjectItemBoundObject, IScheduleManager
    {
        /// <summary>
        /// The fixed id that the assembly initializer uses to register this service type with local
        /// project items.
        /// </summary>
        private static readonly Guid _id = new Guid("{EBCC0AD3-6D37-4b1a-B247-6B3007C4115B}");

        private readonly ScheduleTree _projectTree;
        private readonly ScheduleTypeTree _libraryTree;

        /// <summary>
        /// Not serialized. The field initializer runs in both constructors, so a deserialized
        /// manager starts with a new, empty processor until the next Binding.
        /// </summary>
        [NonSerialized]
        private readonly Tools.ScheduleManaging.ScheduleProcessor _scheduleProcessor = new Tools.ScheduleManaging.ScheduleProcessor();

        public ScheduleManager()
        {
            // Trees made here are registered as children by Initialize at the end of this
            // constructor.
            _projectTree = ScheduleTree.Create();

            _libraryTree = ScheduleTypeTree.Create();

            Initialize();
        }
        /// <summary>
        /// Unlike the public constructor, this does not call Initialize; the restored trees are
        /// registered later in OnCompleteLoading.
        /// </summary>
        protected ScheduleManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            _projectTree = (ScheduleTree)info.GetValue("ProjectTree", typeof(ScheduleTree));
            _libraryTree = (ScheduleTypeTree)info.GetValue("LibraryTree", typeof (ScheduleTypeTree));
        }

        #region IScheduleManager Members

        /// <summary>
        /// Returns whatever the processor reports; this class adds no checks.
        /// </summary>
        public bool Advise(Guid scheduleID, EventHandler callbackDelegate)
        {
            return _scheduleProcessor.Advise(scheduleID, callbackDelegate);
        }

        public void Unadvise(Guid scheduleID, EventHandler callbackDelegate)
        {
            _scheduleProcessor.Unadvise(scheduleID, callbackDelegate);
        }

        public ObjectTreeNode GetScheduleTreeNode(Guid scheduleID)
        {
            // Looks only in the project tree's node map, never in the library tree, and casts the
            // result to ObjectTreeNode.
            return (ObjectTreeNode) ProjectTree.NodeMap[scheduleID];
        }

        #endregion

        public static Guid Id
        {
            get { return _id; }
        }

        public ScheduleTree ProjectTree
        {
            get { return _projectTree; }
        }

        public ScheduleTypeTree LibraryTree
        {
            get { return _libraryTree; }
        }

        /// <summary>
        /// The finally block makes base.Dispose run even if disposing the processor throws.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                _scheduleProcessor.Dispose();
            }
            finally
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Any other service type yields null; the base GetService is not consulted.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IScheduleManager))
            {
                return this;
            }
            return null;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue("ProjectTree", _projectTree);
            info.AddValue("LibraryTree", _libraryTree);
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            // Binding collects the schedules, Starting starts them, Stopping stops them and Clearing clears
            // them. So a start only sees schedules that existed at the last Binding.
            switch(state)
            {
                case ProjectItemState.Binding:
                    CreateScheduleProcessor();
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
            // States not named in the switch fall through to the base handler without touching the
            // processor.
            base.OnDesignModeChanging(state);
        }

        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Registers the loaded trees as children, which the deserialization constructor
            // skipped.
            Initialize();
            base.OnCompleteLoading(loadingType);
        }

        private void Initialize()
        {
            RegisterChild(ProjectTree);
            RegisterChild(LibraryTree);
        }

        private void CreateScheduleProcessor()
        {
            _scheduleProcessor.Initialize(GetAllSchedulesInProjectItem());
        }
        private void StartScheduleProcessor()
        {
            _scheduleProcessor.Start();
        }


        /// <summary>
        /// Copies the collected map into an array in the dictionary's enumeration order. For
        /// example, a root with two schedule-bearing child nodes gives a two-element array, plus
        /// one more if the root itself holds a schedule.
        /// </summary>
        private IList<KeyValuePair<Guid, Tools.ScheduleManaging.Schedule>> GetAllSchedulesInProjectItem()
        {
            var schedules = new Dictionary<Guid, Tools.ScheduleManaging.Schedule>();
            GetSchedulesFromNode(schedules, ProjectTree.RootNodeAsScheduleTreeNode);

            var result = new KeyValuePair<Guid, Tools.ScheduleManaging.Schedule>[schedules.Count];
            int i = 0;
            foreach (KeyValuePair<Guid, Tools.ScheduleManaging.Schedule> pair in schedules)
            {
                result[i++] = pair;
            }

            return result;
        }

        private static void GetSchedulesFromNode(IDictionary<Guid, Tools.ScheduleManaging.Schedule> schedules, ScheduleTreeNode node)
        {
            if (node == null)
            {
                return;
            }

            // Nodes without a descriptor or schedule add nothing, but their children are still
            // visited below.
            if (node.StoredScheduleDescriptor != null && node.StoredScheduleDescriptor.Schedule != null)
            {
                // Dictionary.Add throws ArgumentException if two visited nodes share the same Id.
                schedules.Add(node.Id, node.StoredScheduleDescriptor.Schedule);
            }

            // The foreach casts each child to ScheduleTreeNode, so a child of another type would
            // throw InvalidCastException here.
            foreach (ScheduleTreeNode child in node.Nodes)
            {
                GetSchedulesFromNode(schedules, child);
            }
        }

        private void StopScheduleProcessor()
        {
            _scheduleProcessor.Stop();
        }
        private void ClearScheduleProcessor()
        {
            _scheduleProcessor.Clear();
        }
    }
}
