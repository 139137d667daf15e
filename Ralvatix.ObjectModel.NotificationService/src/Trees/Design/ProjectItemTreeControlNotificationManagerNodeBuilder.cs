/*
 * Adds and removes the project-tree node for a project item's notification manager. Both methods
 * ask the project item for INotificationManager and act only when that lookup returns something.
 */
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.NotificationService.Trees.Design
{
	internal sealed class ProjectItemTreeControlNotificationManagerNodeBuilder :
		IProjectItemTreeControlRootNodeBuilder
	{
		public void AddNode(TreeViewViewControllersSupport treeViewHelper,
		                    IProjectItem projectItem)
		{
			// The cast targets the concrete NotificationManager; a null result passes through the
			// cast. Any other INotificationManager implementation would throw
			// InvalidCastException.
			var factory = (NotificationManager)projectItem.GetService(
			                                         		typeof(
			                                         			INotificationManager));

			// A project item without the service gets no node.
			if (factory != null)
			{
				treeViewHelper.AddObjectToTreeView(projectItem, factory, false, true);
			}
		}

		public void RemoveNode(TreeViewViewControllersSupport treeViewHelper,
		                       IProjectItem projectItem)
		{
			var factory = (NotificationManager)projectItem.GetService(
			                                         		typeof(
			                                         			INotificationManager));

			if (factory != null)
			{
				// The removal scope is opened and disposed immediately, with no work inside it.
				using (treeViewHelper.BeginRemoveObjectFromTreeView(factory))
				{
				}
			}
		}
	}
}
