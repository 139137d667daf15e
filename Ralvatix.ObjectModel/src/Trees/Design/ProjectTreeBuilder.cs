/*
 * Builds the design tree for a project of the primary kind. Only Normal project items are shown.
 * When an item is filled, each registered root-node builder adds its nodes first, and then the
 * item's tagged-object primary tree is added under it. The builder list and the builder type are
 * static, so every instance shares the registrations, and a builder registered later only affects
 * items filled afterwards. Filters are accepted only when their type is marked for primary or all
 * projects.
 */
using System;
using System.Windows.Forms;


using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.ProjectManaging;


namespace Ralvatix.ObjectModel.Trees.Design
{
    public class ProjectTreeBuilder : ObjectModelTreeBuilder
    {
        #region Private static data

        /// <summary>
        /// Kept in registration order and never deduplicated: a builder registered twice adds and
        /// removes its nodes twice for each item.
        /// </summary>
        private static System.Collections.Generic.List<IProjectItemTreeControlRootNodeBuilder>
            s_projectItemRootNodeControls =
            new System.Collections.Generic.List<IProjectItemTreeControlRootNodeBuilder>();

        /// <summary>
        /// Stays null until RegisterProjectTreeBuilderType is called; this class only stores it and
        /// hands it out through TreeBuilderType.
        /// </summary>
        private static Type m_treeBuilderType = null;

        #endregion

        #region Public methods

        public ProjectTreeBuilder( TreeView treeView, TreeBuilderMode mode ) :
            base( treeView, mode )
        {
        }

        protected override void AddProjectItem(IProjectItem item, bool isExpand )
        {
            Project project = Project.Instance;

            // With no current project the item is ignored.
            if ( project != null )
            {
                // Only normal items are added here; other item types are skipped without any notice.
                switch ( item.ProjectItemType )
                {
                    case ProjectItemType.Normal:
                        this.TreeViewHelper.AddObjectToTreeView( project, item, true, isExpand );
                        break;
                }
            }
        }

        protected internal override void AddProjectItemSubItems( IProjectItem item )
        {
            if (item == null)
            {
                throw new ArgumentNullException("item", Resources.Strings.ArgumentNull);
            }
            foreach (IProjectItemTreeControlRootNodeBuilder control in s_projectItemRootNodeControls)
            {
                control.AddNode(this.TreeViewHelper, item);
            }

            ObjectTree taggedObjectsTree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            // The item's tree node gets an expand marker only when the tagged-object tree's root
            // has children.
            this.TreeViewHelper.AddObjectToTreeView(item, taggedObjectsTree, taggedObjectsTree.RootNode.Nodes.Count != 0, true);
        }

        /// <summary>
        /// Registered builders remove their nodes before the base removal runs.
        /// </summary>
        protected override void RemoveProjectItemSubItems(IProjectItem item)
        {
            foreach (IProjectItemTreeControlRootNodeBuilder control in s_projectItemRootNodeControls)
            {
                control.RemoveNode(this.TreeViewHelper, item);
            }
            base.RemoveProjectItemSubItems(item);
        }

        protected override Guid TreeId
        {
            get
            {
                return TaggedObjectPrimaryTree.TreeId;
            }
        }

        public static Type TreeBuilderType { get { return m_treeBuilderType; } }



        #endregion

        #region Public static methods

        public static void RegisterProjectTreeBuilderType(Type treeBuilderType)
        {
            if (treeBuilderType == null)
            {
                throw new ArgumentNullException("treeBuilderType", Resources.Strings.ArgumentNull);
            }
            // A later call replaces the earlier type.
            m_treeBuilderType = treeBuilderType;
        }

        public static void RegisterProjectTreeBuilderProjectItemRootNodeControl(
            IProjectItemTreeControlRootNodeBuilder control)
        {
            s_projectItemRootNodeControls.Add(control);
        }

        #endregion

        protected override bool CheckIfSupported(Filter filter)
        {
            // The filter's runtime type is expected to carry SupportedProjectAttribute; a filter
            // marked for any other project type makes this return false.
            SupportedProjectAttribute attribute = (SupportedProjectAttribute)SupportedProjectAttribute.GetCustomAttribute(
                filter.GetType(), typeof(SupportedProjectAttribute));
            return attribute.Value == ProjectTypes.Primary || attribute.Value == ProjectTypes.All;
        }
    }
}
