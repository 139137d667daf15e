/*
 * Wraps one alarm condition together with the tree node and tag that own it, and builds a dotted
 * display name from them. A static writer and reader form a binary round trip. The writer stores
 * the node's id, its project item's id, the tag name and the condition. The reader resolves the
 * two ids back to a live node through the current project's primary tagged-object tree.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.TagManaging;
using System.IO;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ConditionManaging.Server;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions
{
    public sealed class ActiveAlarm
    {
        public ActiveAlarm(ObjectTreeNode ownedNode, String tagName, IAlarmCondition alarm) {
            Constraints.ParameterNotNull(ownedNode, "ownedNode");
            Constraints.ParameterNotNullOrEmpty(tagName, "tagName");
            Constraints.ParameterNotNull(alarm, "alarm");

            this.OwnedNode = ownedNode;
            this.TagName = tagName;
            this.Alarm = alarm;
            // Joins the project item name, node full name, tag and condition name with dots; item
            // P, node Area.Pump, tag Flow and alarm HiHi give P.Area.Pump.Flow.HiHi.
            this.Name = String.Format("{0}.{1}.{2}.{3}", ownedNode.ProjectItem.Name, ownedNode.FullName, tagName, alarm.Name);
        }
        public String Name {
            get;
            private set;
        }
        public IAlarmCondition Alarm {
            get;
            private set;
        }
        public ObjectTreeNode OwnedNode {
            get;
            private set;
        }
        public String TagName {
            get;
            private set;
        }
        #region Static methods
        public static void Write(BinaryWriter writer, ActiveAlarm alarm) {
            StreamUtilities.Write(writer, alarm.OwnedNode.Id);
            StreamUtilities.Write(writer, alarm.OwnedNode.ProjectItem.Id);
            writer.Write(alarm.TagName);
            ClientAlarmCondition.Write(writer, alarm.Alarm);
        }
        /// <summary>
        /// Reads fields in exactly the order Write emits them, so changing either method means
        /// changing both; the ids are resolved against Project.Instance, so the project holding the
        /// node must be loaded.
        /// </summary>
        public static ActiveAlarm Read(BinaryReader reader) {
            Guid ownedTreeNodeId = StreamUtilities.ReadGuid(reader);
            Guid ownedProjectItemId = StreamUtilities.ReadGuid(reader);
            String tagName = reader.ReadString();
            ClientAlarmCondition clientAlarmCondition = ClientAlarmCondition.Read(reader);

            ObjectTree objectTree = Project.Instance.ProjectItems[ownedProjectItemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            ObjectTreeNode objectTreeNode = ((ObjectTreeNode)objectTree.NodeMap[ownedTreeNodeId]);

            return new ActiveAlarm(objectTreeNode, tagName, clientAlarmCondition);
        }
        #endregion
    }
}
