/*
 * Moves a schedule node to the end of another parent's children, where the parent is a
 * ScheduleTree (meaning its root) or a ScheduleTreeNode. CheckAction throws on any other parent
 * type. It refuses folders and refuses a node whose parent already is the target. DoAction renames
 * the node in place and then calls the tree's MoveNode.
 */
using System;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScheduleService.CustomActions {
    public class MoveScheduleCustomAction : CustomActionBase {
        //----------------------------
        //  Constructor
        //----------------------------

        public MoveScheduleCustomAction() {
			ChildType = typeof(ScheduleTreeNode);
        }

        //----------------------------
        //  CustomActionBase overrides
        //----------------------------

        public override bool CheckAction(object parent, object child) {
            // The base check runs first, so a wrong parent type throws only when the base check
            // passes.
            if(!base.CheckAction(parent, child)) {
                return false;
            }
            var scheduleTree = parent as ScheduleTree;
            var parentScheduleTreeNode = parent as ScheduleTreeNode;
            if(scheduleTree == null && parentScheduleTreeNode == null) {
                throw new ArgumentException(
                    StringUtilities.Format(LR.GetString("Argument_must_be_type"),
                    typeof(ScheduleTreeNode).Name + ", " + typeof(ScheduleTree).Name),
                    "parent");
            }
            // A tree parent is turned into its root node so that the same-parent test below
            // compares nodes. For example, a schedule directly under the root, dropped on the
            // ScheduleTree itself, then fails the test.
            parentScheduleTreeNode = parentScheduleTreeNode ?? scheduleTree.RootNodeAsScheduleTreeNode;
            var scheduleTreeNode = (ScheduleTreeNode)child;
            // Moving a node to the parent it already has would change nothing, so the action is
            // refused.
            if (scheduleTreeNode.Parent == parentScheduleTreeNode){
                return false;
            }
            if (scheduleTreeNode.IsFolder) {
                return false;
            }            
            return true;
		}

		public override void DoAction(object parent, object child, string newName) {
            base.DoAction(parent, child, newName);
            var scheduleTree = parent as ScheduleTree;
            var parentScheduleTreeNode = scheduleTree != null
                                                ? scheduleTree.RootNodeAsScheduleTreeNode
                                                : (ScheduleTreeNode)parent;

            var scheduleTreeNode = (ScheduleTreeNode)child;
            // Unlike the copy action, this renames the original node, and it does so before the
            // move.
            if (scheduleTreeNode.Name != newName) {
                scheduleTreeNode.Name = newName;
            }

            // The insert index is the target's child count, which appends the node. For example,
            // with 3 existing children the node lands at index 3.
            parentScheduleTreeNode.Tree.MoveNode(
				scheduleTreeNode, parentScheduleTreeNode, parentScheduleTreeNode.Nodes.Count);			
		}

		protected override string OperationName {
			get {
				return Ralvatix.ObjectModel.ScheduleService.Resources.Strings.ScheduleMoved;
			}
		}
    }
}
