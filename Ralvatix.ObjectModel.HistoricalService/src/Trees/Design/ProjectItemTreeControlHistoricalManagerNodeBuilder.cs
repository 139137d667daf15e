/*
 * Adds and removes the project item's historical manager in a project tree view. Both methods look
 * up the IHistoricalManager service and cast it to the concrete HistoricalManager. When the
 * service is missing, nothing happens; when it is an IHistoricalManager of another type, the cast
 * throws InvalidCastException.
 */
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.HistoricalService.Trees.Design
{
    internal class ProjectItemTreeControlHistoricalManagerNodeBuilder : IProjectItemTreeControlRootNodeBuilder
    {
        #region Methods
        public void AddNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            HistoricalManager historicalManager = (HistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            if (historicalManager != null)
            {
                treeViewHelper.AddObjectToTreeView(projectItem, historicalManager, false, true);
            }
        }

        public void RemoveNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            HistoricalManager historicalManager = (HistoricalManager)projectItem.GetService(typeof(IHistoricalManager));
            if (historicalManager != null)
            {
                // The removal scope is opened and disposed at once, with no work inside it.
                using (treeViewHelper.BeginRemoveObjectFromTreeView(historicalManager))
                {
                }
            }
        }
        #endregion
    }
}
