/*
 * Builds the tree view for library projects. Only library items of the open project are added.
 * Each item gets nodes from the registered root-node builders, followed by three trees: the tagged
 * object library tree, the tag descriptor type tree and the script descriptor type tree. Root-node
 * builders and a builder type are registered through static members and are shared by every
 * instance. A filter is accepted only when its type is marked for library projects or for all
 * projects.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
   using System;
   using System.Windows.Forms;
   using System.Collections.Generic;
   using Ralvatix.Tools.Collections;
   using Ralvatix.Tools.ViewControllers.Trees;
   using Ralvatix.ObjectModel.Resources;
   using Ralvatix.Tools.ViewControllers;
   using Ralvatix.ObjectModel.ProjectManaging;

   public class LibraryTreeBuilder : ObjectModelTreeBuilder
   {
      /// <summary>
      /// Set by RegisterProjectTreeBuilderType and returned by TreeBuilderType; a later
      /// registration replaces it.
      /// </summary>
      private static Type m_treeBuilderType;
      /// <summary>
      /// Static, so one registration serves every builder. Entries are never removed here, and a
      /// control registered twice runs twice.
      /// </summary>
      private static readonly List<IProjectItemTreeControlRootNodeBuilder> s_projectItemRootNodeControls =
         new List<IProjectItemTreeControlRootNodeBuilder>();

      public LibraryTreeBuilder(TreeView treeView, TreeBuilderBase.TreeBuilderMode mode)
         : base(treeView, mode)
      {
         if (treeView == null)
         {
            throw new ArgumentNullException("treeView", Strings.ArgumentNull);
         }
      }

      #region Protected methods

   

      protected override void AddProjectItem(IProjectItem item, bool isExpand)
      {
         Project project = Project.Instance;
         // No item is added when no project is open; only library items have library trees.
         if (project != null && item.ProjectItemType == ProjectItemType.Library)
         {
            base.TreeViewHelper.AddObjectToTreeView(project, item, true, isExpand);
         }
      }

      protected override Guid TreeId
      {
         get
         {
            return TaggedObjectLibraryTree.TreeId;
         }
      }

      protected internal override void AddProjectItemSubItems(IProjectItem item)
      {
         if (item == null)
         {
            throw new ArgumentNullException("item", Strings.ArgumentNull);
         }

         // Registered builders run in registration order and add their nodes before the three
         // trees.
         foreach (IProjectItemTreeControlRootNodeBuilder projectItemRootNodeControl in s_projectItemRootNodeControls)
         {
            projectItemRootNodeControl.AddNode(TreeViewHelper, item);
         }

         ObjectTree taggedObjectLibraryTree = item.GetTreeByTreeId(TaggedObjectLibraryTree.TreeId);
         // The library tree is marked expandable when its root has any child node.
         bool existVisibleChildren =
            taggedObjectLibraryTree.RootNode.Nodes.Count != 0;
         TreeViewHelper.AddObjectToTreeView(item, taggedObjectLibraryTree, existVisibleChildren, true);

         ObjectTree tagDescriptorTypeTree = item.GetTreeByTreeId(TagDescriptorTypeTree.TreeId);
         // The tag tree's root must be a TagDescriptorTypeTreeNode, or the cast throws
         // InvalidCastException. Its HasVisibleSubfolders decides whether the tree is expandable.
         TagDescriptorTypeTreeNode rootItem = (TagDescriptorTypeTreeNode)tagDescriptorTypeTree.RootNode;
         TreeViewHelper.AddObjectToTreeView(item, tagDescriptorTypeTree, rootItem.HasVisibleSubfolders, true);

         ObjectTree scriptDescriptorTypeTree = item.GetTreeByTreeId(ScriptDescriptorTypeTree.TreeId);
         // Only folders count here: a script tree whose root has nodes but no folders is added
         // without an expand marker.
         existVisibleChildren =
            scriptDescriptorTypeTree.RootNode.Nodes.FoldersCount != 0;
         TreeViewHelper.AddObjectToTreeView(item, scriptDescriptorTypeTree, existVisibleChildren, true);
      }

      protected override void RemoveProjectItemSubItems(IProjectItem item)
      {
         // Removes what AddProjectItemSubItems added: the registered builders' nodes, the library tree,
         // then the tag-type and script-type trees.
         foreach (IProjectItemTreeControlRootNodeBuilder projectItemRootNodeControl in s_projectItemRootNodeControls)
         {
            projectItemRootNodeControl.RemoveNode(TreeViewHelper, item);
         }
         base.RemoveProjectItemSubItems(item);
         RemovePrimaryTree(item.GetTreeByTreeId(TagDescriptorTypeTree.TreeId));
         RemovePrimaryTree(item.GetTreeByTreeId(ScriptDescriptorTypeTree.TreeId));
      }

      #endregion

      #region Public properties

      public static Type TreeBuilderType
      {
         get
         {
            return m_treeBuilderType;
         }
      }

      #endregion

      #region Public methods

      public static void RegisterProjectTreeBuilderType(Type treeBuilderType)
      {
         if (treeBuilderType == null)
         {
            throw new ArgumentNullException("treeBuilderType", Strings.ArgumentNull);
         }
         m_treeBuilderType = treeBuilderType;
      }

      public static void RegisterProjectTreeBuilderProjectItemRootNodeControl(IProjectItemTreeControlRootNodeBuilder control)
      {
         // A null control is stored as it is and throws NullReferenceException when the list is
         // next walked.
         s_projectItemRootNodeControls.Add(control);
      }
      #endregion

      protected override bool CheckIfSupported(Filter filter)
      {
         // The attribute is read from the filter's runtime type. If that type lacks it, attrib is
         // null and the Value read below throws NullReferenceException.
         SupportedProjectAttribute attrib =
            (SupportedProjectAttribute)Attribute.GetCustomAttribute(filter.GetType(), 
            typeof(SupportedProjectAttribute));
         return attrib.Value == ProjectTypes.Library || attrib.Value == ProjectTypes.All;
      }
   }
}
