/*
 * Adds and removes a project item's desktop manager node in the project tree. Both paths get the
 * manager from the item's GetService and do nothing when it returns null. Removal opens a remove
 * scope for the manager and, inside it, a scope for each of its desktops.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.SCADA.Core.Trees.Design
{
    internal class ProjectItemTreeControlDesktopManagerNodeBuilder : IProjectItemTreeControlRootNodeBuilder
    {
        public void AddNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            var item = (DesktopManager) projectItem.GetService(typeof (DesktopManager));

            if (item != null)
            {
                treeViewHelper.AddObjectToTreeView(projectItem, item, false, true);
            }
        }

        public void RemoveNode(TreeViewViewControllersSupport treeViewHelper, IProjectItem projectItem)
        {
            var item = (DesktopManager) projectItem.GetService(typeof (DesktopManager));

            if (item != null)
            {
                RemoveDesktopManager(treeViewHelper, item);
            }
        }

        private static void RemoveDesktopManager(TreeViewViewControllersSupport treeViewHelper, DesktopManager item)
        {
            // Desktop nodes are removed while the manager's scope is still open. When the
            // manager's sub-node is a temporary node, its desktops are not walked.
            using (treeViewHelper.BeginRemoveObjectFromTreeView(item))
            {
                if (!treeViewHelper.IsSubNodeIsTemporaryNode(item))
                {
                    RemoveDesktopManagerSubitems(treeViewHelper, item);
                }
            }
        }

        private static void RemoveDesktopManagerSubitems(TreeViewViewControllersSupport treeViewHelper,
                                                         DesktopManager item)
        {
            if (item.Desktops != null)
            {
                foreach (Desktop desktop in item.Desktops)
                {
                    RemoveDesktop(treeViewHelper, desktop);
                }
            }
        }

        private static void RemoveDesktop(TreeViewViewControllersSupport treeViewHelper, Desktop item)
        {
            // A null entry in the Desktops list throws here. Opening and disposing the scope does
            // all the work of removal, which is why the block is empty.
            Constraints.CheckNotNull(item, "item");

            using (treeViewHelper.BeginRemoveObjectFromTreeView(item))
            {
            }
        }
    }
}
