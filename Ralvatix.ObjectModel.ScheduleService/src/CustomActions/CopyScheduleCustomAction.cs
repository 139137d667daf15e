/*
 * Copies a schedule node under a ScheduleTree or a ScheduleTreeNode. CheckAction lets a non-folder
 * child through and throws on any other parent type. DoAction clones the child, gives the clone
 * the requested name and appends it to the parent's children.
 */
using System;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.ScheduleService.CustomActions {
	public class CopyScheduleCustomAction : CustomActionBase {
		//----------------------------
		//  Constructor
		//----------------------------

		public CopyScheduleCustomAction() {
			ChildType = typeof(ScheduleTreeNode);
		}

		//----------------------------
		//  CustomActionBase overrides
		//----------------------------

		public override bool CheckAction(object parent, object child) {
			// The base check runs first, so a wrong parent type throws only when the base check
			// passes.
			if (!base.CheckAction(parent, child)) {
				return false;
			}
			ScheduleTree scheduleTree = parent as ScheduleTree;
			ScheduleTreeNode parentNode = parent as ScheduleTreeNode;
            if (scheduleTree == null && parentNode == null) {
				throw new ArgumentException(
					StringUtilities.Format(LR.GetString("Argument_must_be_type"),
					typeof(ScheduleTreeNode).Name + ", " + typeof(ScheduleTree).Name), 
					"parent");
			}
			// A child that is not a ScheduleTreeNode throws InvalidCastException here.
			var scheduleTreeNode = (ScheduleTreeNode) child;
            
			if (scheduleTreeNode.IsFolder) {
				return false;
			}
			return true;
		}

		public override void DoAction(object parent, object child, string newName) {
			base.DoAction(parent, child, newName);
			var parentScheduleTree = parent as ScheduleTree;
			// A ScheduleTree parent stands for its root node; any other parent is cast directly.
			ScheduleTreeNode parentNode = parentScheduleTree != null
			                              	? parentScheduleTree.RootNodeAsScheduleTreeNode
			                              	: (ScheduleTreeNode) parent;

			var childNode = (ScheduleTreeNode) child;
			// The clone, not the source, is renamed and added, so the original node keeps its name
			// and place.
			childNode = (ScheduleTreeNode)childNode.Clone();
			if (childNode.Name != newName) {
				childNode.Name = newName;
			}
            // The copy goes after the parent's existing children.
            parentNode.Nodes.Add(childNode);			
		}

		protected override string OperationName {
			get {
				return Strings.ScheduleAdded;
			}
		}
	}
}
