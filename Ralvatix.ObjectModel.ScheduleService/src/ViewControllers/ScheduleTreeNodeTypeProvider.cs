//VERSION: 5.00.22
using System;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ScheduleService.Trees;

namespace Ralvatix.ObjectModel.ScheduleService.ViewControllers
{
	///<summary>
	///Predefined instance of Ralvatix.Tools.ViewControllers.TypeProvider
	///which returns appropriate view controller type for 
	///Ralvatix.ObjectModel.ScheduleService.Trees.ScheduleTreeNode model items.
	///</summary>
	public class ScheduleTreeNodeTypeProvider : TypeProvider
	{
        /// <summary>
        /// Returns the type of the node itself for folders and the type
        /// of the stored schedule descriptor for schedules.
        /// </summary>
        /// <param name="item">The model item.</param>
		public override Type GetModelItemType(object item)
		{
            Constraints.CheckNotNull(item, "item");
			// The cast uses "as", so an item that is not a ScheduleTreeNode passes the null check
			// and then fails with a NullReferenceException on IsFolder.
			ScheduleTreeNode scheduleTreeNode = item as ScheduleTreeNode;
			if(scheduleTreeNode.IsFolder)
			{
				return item.GetType();
			}
			else
			{
				// A schedule node is resolved by its descriptor's type, so controllers can be
				// registered per descriptor type rather than per node type.
				return scheduleTreeNode.StoredScheduleDescriptor.GetType();
			}
		}
	}
}
