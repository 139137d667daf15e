/*
 * Shows a project item's alarm manager as a tree node and removes it again; both methods get the
 * manager through the item's service lookup and do nothing when the item has none.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;


namespace Ralvatix.ObjectModel.AlarmService.Trees.Design
{
	class ProjectItemTreeControlAlarmManagerNodeBuilder : IProjectItemTreeControlRootNodeBuilder
	{
		public void AddNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
		{
			// A missing service gives null, which passes the cast and is skipped below; a service
			// that is not an AlarmManager throws InvalidCastException here.
			AlarmManager alarmManager = (AlarmManager)projectItem.GetService(typeof (IAlarmManager));
			if (alarmManager != null)
			{
				treeViewHelper.AddObjectToTreeView(projectItem, alarmManager, false, true);
			}
		}

		public void RemoveNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
		{
			AlarmManager alarmManager = (AlarmManager)projectItem.GetService(typeof(IAlarmManager));
			if (alarmManager != null)
			{
				// The block is empty, so the only effects are the Begin call and disposing the
				// object it returns.
				using (treeViewHelper.BeginRemoveObjectFromTreeView(alarmManager))
				{
				}
			}
		}
	}
}
