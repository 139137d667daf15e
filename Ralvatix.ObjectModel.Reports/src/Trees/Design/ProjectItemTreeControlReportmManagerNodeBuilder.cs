/*
 * Adds and removes the report-manager node for a project item in a tree view. Each method asks the
 * project item for its IReportManager service and does nothing when the item has none.
 */
namespace Ralvatix.ObjectModel.Reports.Trees.Design
{
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Trees.Design;
    using Ralvatix.Tools.ViewControllers.Trees;

    class ProjectItemTreeControlReportmManagerNodeBuilder : IProjectItemTreeControlRootNodeBuilder
    {
        public void AddNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            IReportManager reportManager = projectItem.GetService(typeof(IReportManager)) as IReportManager;
            if (reportManager != null)
            {
                treeViewHelper.AddObjectToTreeView(projectItem, reportManager, false, true);
            }
        }

        public void RemoveNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            IReportManager reportManager = projectItem.GetService(typeof(IReportManager)) as IReportManager;
            if (reportManager != null)
            {
                // Only the begin call and the disposal of the object it returns run here; nothing
                // is done inside the scope.
                using (treeViewHelper.BeginRemoveObjectFromTreeView(reportManager))
                {
                }
            }
        }
    }
}
