//VERSION: 5.00.26
using System;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScheduleService.Trees.Design
{
	/// <summary>
    /// Implements the member of the Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
    /// suitable for the Ralvatix.ObjectModel.ScheduleService.Trees.ScheduleTreeNode.
	/// </summary>
	public class ScheduleTreeNodeTreeNodeActions : TreeNodeActions
	{
		private ScheduleTreeNode ScheduleTreeNode
		{
			get{return (ScheduleTreeNode)Item;}
		}

        /// <summary>
        /// Initializes the actions and subscribes to the rename events of the node.
        /// </summary>
		protected override void Initialize()
		{
			base.Initialize ();

            // Subscribe to the rename events
            if (ScheduleTreeNode != null)
            {
                // There is no unsubscription shown here, so the node keeps a reference to these
                // actions.
                ScheduleTreeNode.NameChanged += new System.ComponentModel.PropertyChangedEventHandler(NameChanged);
            }
		}

		/// <summary>
		/// This method is called whenever action needs to add sub items for
		/// the item it's dealing with.
		/// </summary>
        protected override void AddSubItems()
        {
            // The foreach cast throws if any child is not a ScheduleTreeNode, and only folders
            // are added here.
            foreach (ScheduleTreeNode item in ScheduleTreeNode.Nodes)
            {
                if (!item.IsFolder)
                {
                    continue;
                }
                // The expand flag comes from each child's own folder count.
                Owner.TreeViewHelper.AddObjectToTreeView(ScheduleTreeNode, item, item.FoldersCount > 0, true);                    
            }
        }
    }

	/// <summary>
	/// This class implements tree node tree node actions.
	/// </summary>
    public class ScheduleTreeTreeNodeActions : Ralvatix.ObjectModel.Trees.Design.ObjectTreeTreeNodeActions
    {
        /// <summary>
        /// Adds tree node as a child of the specified parent.
        /// </summary>
        /// <param name="parent">Parent tree node.</param>
        /// <param name="node">Node that should be added.</param>
        /// <param name="isExpand">"ExpandOnCreation" flag</param>
        protected override void AddObjectTreeNode(object parent, ObjectTreeNode node, bool isExpand)
        {
            Constraints.CheckNotNull(node, "node");

            ScheduleTreeNode scheduleTreeNode = node as ScheduleTreeNode;
            if (scheduleTreeNode == null)
            {
                throw new ArgumentException(Strings.ArgumentMustBeScheduleTreeNode);
            }
            // Schedules are skipped, so only folders appear in the tree view.
            if (scheduleTreeNode.IsFolder)
            {
                Owner.TreeViewHelper.AddObjectToTreeView(parent, scheduleTreeNode, scheduleTreeNode.FoldersCount > 0, isExpand);
            }
        }
    }
}
