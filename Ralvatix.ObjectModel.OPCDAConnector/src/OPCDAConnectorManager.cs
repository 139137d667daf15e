/*
 * Tracks the OPC DA connectors in a project's primary tagged-object tree across design and runtime
 * transitions, and serves tag rename data for them. When a design edit reaches BeforeCreating, it
 * rebuilds a static list with one rename record per connector found in the tree. It then passes
 * that list to ChangeTagNamesDialog and subscribes to the project item's state changes. When the
 * state later turns to Runtime, it walks the tree again for connector runtimes and puts each into
 * its stop state. GetTagNamePartToChange reads the static list, so its answers come from whichever
 * manager last started an edit.
 */
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.ObjectModel.OPCDAConnector.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Design;
using System.Linq;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
    [Serializable]
    public class OPCDAConnectorManager : ProjectItemBoundObject, IOPCDAConnectorManager
    {
        /// <summary>
        /// The key under which AssemblyInitializer registers this type as a local project item
        /// service.
        /// </summary>
        public readonly static Guid Id = new Guid("{8A32FD85-A28D-4102-9100-221CB3CB98FE}");
        /// <summary>
        /// Static, so every manager instance shares one list, created by the first constructor; the
        /// data reflects only the most recent edit start.
        /// </summary>
        static private List<OPCDAConnectorTagRenameInfo> m_tagNamesInfo;

        /// <summary>
        ///  Constructor.
        /// </summary>
        public OPCDAConnectorManager()
            : base(true)
        {
            // The null-coalesce keeps the shared list, so only the first construction allocates
            // it. Later constructions, deserialized ones included, reuse the same list.
            m_tagNamesInfo = m_tagNamesInfo ?? new List<OPCDAConnectorTagRenameInfo>();
        }

		/// <summary>
		///  Constructor.
		/// </summary>
		private OPCDAConnectorManager(SerializationInfo info, StreamingContext context)
	        : base(info, context)
		{
            // The base constructor has already run with info by the time this check executes.
            Constraints.CheckNotNull(info, nameof(info));
            m_tagNamesInfo = m_tagNamesInfo ?? new List<OPCDAConnectorTagRenameInfo>();
        }

        /// <summary>
        /// Returns a service object of the specified type
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get</param>
        /// <returns></returns>
        public override object GetService(Type serviceType)
        {
            // Only IOPCDAConnectorManager is served; every other type yields null without
            // consulting the base class.
            if (serviceType == typeof(IOPCDAConnectorManager))
            {
                return this;
            }
            return null;
        }

        #region Implementation

        /// <summary>
        /// Depth-first walk: a node whose StoredObject is a connector is recorded by node Id, and
        /// its children are not searched; any other node is descended into. The foreach cast
        /// requires every child to be a TaggedObjectPrimaryTreeNode, otherwise an
        /// InvalidCastException is thrown. A repeated node Id overwrites the earlier entry.
        /// </summary>
        private static void EnumerateConnectors(IDictionary<Guid, OPCDAConnectorObject> connectorTable, ObjectTreeNode parentNode)
        {
            foreach (TaggedObjectPrimaryTreeNode child in parentNode.Nodes)
            {
                OPCDAConnectorObject connector = child.StoredObject as OPCDAConnectorObject;

                if (connector != null)
                {
                    connectorTable[child.Id] = connector;
                }
                else
                {
                    EnumerateConnectors(connectorTable, child);
                }
            }
        }
        /// <summary>
        /// Same walk as EnumerateConnectors, but it matches on DataAccess holding an
        /// OPCDAConnectorRuntime, so it collects runtimes rather than design objects.
        /// </summary>
        private static void EnumerateRuntimeConnectors(IDictionary<Guid, OPCDAConnectorRuntime> connectorTable, ObjectTreeNode parentNode)
        {
            foreach (TaggedObjectPrimaryTreeNode child in parentNode.Nodes)
            {
                OPCDAConnectorRuntime runtime = child.DataAccess as OPCDAConnectorRuntime;

                if (runtime != null)
                {
                    connectorTable[child.Id] = runtime;
                }
                else
                {
                    EnumerateRuntimeConnectors(connectorTable, child);
                }
            }
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            base.OnDesignModeChanging(state);
 
            if (state == ProjectItemState.BeforeCreating)
            {
                // Clearing first drops records from a previous edit. For example, with connectors
                // A and B in the tree, the list holds exactly two records before the dialog call,
                // each with an empty TagNames list and IsStart true.
                m_tagNamesInfo.Clear();
                Dictionary<Guid, OPCDAConnectorObject> connectorTable = new Dictionary<Guid, OPCDAConnectorObject>();
                EnumerateConnectors(connectorTable, ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode);

                foreach (KeyValuePair<Guid, OPCDAConnectorObject> connectorPair in connectorTable)
                {
                    OPCDAConnectorTagRenameInfo info = new OPCDAConnectorTagRenameInfo
                    {
                        Connector = connectorPair.Value,
                        TagNames = new List<KeyValuePair<string, string>>(),
                        IsStart = true
                    };
                    m_tagNamesInfo.Add(info);
                }
                // The dialog receives the whole shared list. GetTagNamePartToChange later returns
                // whatever TagNames and IsStart each record holds.
                ChangeTagNamesDialog.GetTagNamePartToChange(m_tagNamesInfo);
                // The handler is detached before being attached, so repeated edit sessions keep a
                // single subscription.
                ProjectItem.ProjectItemStateChanging -= new EventHandler<ProjectItemStateChangedEventArgs>(ProjectItem_ProjectItemStateChanging);
                ProjectItem.ProjectItemStateChanging += new EventHandler<ProjectItemStateChangedEventArgs>(ProjectItem_ProjectItemStateChanging);
            }
        }

        private void ProjectItem_ProjectItemStateChanging(object sender, ProjectItemStateChangedEventArgs e)
        {
            // Only a change to Runtime acts; other states are ignored. Runtimes are found by a
            // fresh walk of the tree, not taken from the design-time record list.
            if (e.State == ProjectItemState.Runtime)
            {
                Dictionary<Guid, OPCDAConnectorRuntime> connectorTable = new Dictionary<Guid, OPCDAConnectorRuntime>();
                EnumerateRuntimeConnectors(connectorTable, ProjectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode);

                foreach (KeyValuePair<Guid, OPCDAConnectorRuntime> connectorPair in connectorTable)
                {
                    connectorPair.Value.SetStopState();
                }
            }
        }

        /// <summary>
        /// Instance wrapper that delegates to the static lookup.
        /// </summary>
        public KeyValuePair<string, string>[] GetTagNamePartsToChange(TaggedObject taggedObject, out bool isStart)
        {
           return GetTagNamePartToChange(taggedObject, out isStart);
        }

        /// <summary>
        /// Returns a copy of the TagNames and the IsStart flag from the first record whose
        /// Connector equals the given object. A non-connector object, or a connector with no
        /// record, gets an empty array and isStart true. For example, a connector added after the
        /// edit started has no record and receives that default.
        /// </summary>
        public static KeyValuePair<string, string>[] GetTagNamePartToChange(TaggedObject taggedObject, out bool isStart)
        {
            OPCDAConnectorObject connector = taggedObject as OPCDAConnectorObject;
            if (connector != null)
            {
                foreach (OPCDAConnectorTagRenameInfo info in m_tagNamesInfo)
                {
                    if (info.Connector == connector)
                    {
                        isStart = info.IsStart;
                        return info.TagNames.ToArray();
                    }
                }
            }
            
            isStart = true;
            return new KeyValuePair<string, string>[]{};
        }

        /// <summary>
        /// One record per connector found when an edit starts: the connector, its pairs of tag name
        /// parts and a start flag. Records are created with IsStart true and an empty TagNames
        /// list.
        /// </summary>
        internal sealed class OPCDAConnectorTagRenameInfo
        {
            public OPCDAConnectorObject Connector { get; set; }
            public List<KeyValuePair<string,string>> TagNames {get; set;}
            public bool IsStart { get; set; }
        }

        #endregion
    }
}
