//VERSION: 4.10.08

using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.ScheduleService.Trees.Design
{
    /// <summary>
    /// The IProjectItemTreeControlRootNodeBuilder implementer for IScheduleManager.
    /// </summary>
    class ProjectItemTreeControlScheduleManagerNodeBuilder : IProjectItemTreeControlRootNodeBuilder
    {
        #region IProjectItemTreeControlRootNodeBuilder members

        /// <summary>
        /// The schedule tree is added under the project item only when that item provides a
        /// schedule manager. The third argument is true only if the root node holds at least one
        /// folder node. For example, a root that holds two schedules and no folders passes false.
        /// </summary>
        public void AddNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            ScheduleManager scheduleManager = (ScheduleManager)projectItem.GetService(typeof(IScheduleManager));
            if (scheduleManager != null)
            {
                treeViewHelper.AddObjectToTreeView(
                    projectItem,
                    scheduleManager.ProjectTree,
                    scheduleManager.ProjectTree.RootNodeAsScheduleTreeNode.FoldersCount > 0, true);
            }
        }

        public void RemoveNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            // A project item without a schedule manager service is skipped, so there is nothing to
            // remove.
            ScheduleManager scheduleManager = (ScheduleManager)projectItem.GetService(typeof(IScheduleManager));
            if (scheduleManager != null)
            {
                // The removal is begun, and the object it returns is disposed straight away, with
                // no work in between.
                using (treeViewHelper.BeginRemoveObjectFromTreeView(scheduleManager.ProjectTree))
                {}
            }
        }
        #endregion
    }
}
