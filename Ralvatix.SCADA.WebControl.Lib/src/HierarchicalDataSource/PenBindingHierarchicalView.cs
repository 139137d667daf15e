/*
 * Returns the children of one path in the pen-binding tree rooted at
 * PenBindingHierarchicalDataSource.Node. For an empty path, Select gives the root itself.
 * Otherwise FindNode walks the tree from the root to the node with that path, and Select copies
 * that node's children into a new list. The list stays empty when the node is missing or has no
 * children. The search runs again on every Select call.
 */
using System.Collections.Generic;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    public sealed class PenBindingHierarchicalView : HierarchicalDataSourceView
    {
        /// <summary>
        /// Null or empty means the root level.
        /// </summary>
        private readonly string _viewPath;
                 private readonly PenBindingHierarchicalDataSource _penBindingHierarchicalDataSource;

        public PenBindingHierarchicalView(PenBindingHierarchicalDataSource penBindingHierarchicalDataSource, string viewPath)
        {
            _viewPath = viewPath;
            _penBindingHierarchicalDataSource = penBindingHierarchicalDataSource;
        }

        public override IHierarchicalEnumerable Select()
        {
            HierarchicalModelList list = new HierarchicalModelList();

            if (string.IsNullOrEmpty(_viewPath))
            {
                list.Add(new HierarchyData<WebPenBindingTreeNode>(_penBindingHierarchicalDataSource.Node));
                return list;
            }
            IHierarchyData data = FindNode();

            if (data == null)
            {
                return list;
            }
            if (!data.HasChildren)
            {
                return list;
            }
            // AddRange needs the children to be enumerable as IHierarchyData; the cast throws
            // InvalidCastException if GetChildren returns another kind.
            list.AddRange((IEnumerable<IHierarchyData>)data.GetChildren());
            return list;
        }

        private IHierarchyData FindNode()
        {
            HierarchicalModelList list = new HierarchicalModelList
                                             {new HierarchyData<WebPenBindingTreeNode>(_penBindingHierarchicalDataSource.Node)};
            return FindNode(list);
        }

        private IHierarchyData FindNode(IHierarchicalEnumerable enumerable)
        {
            // Every item of this level is compared before any is descended into. After that, the
            // subtrees are searched one by one in order, so a match deep in an earlier subtree
            // beats a shallower one in a later subtree.
            foreach (IHierarchyData data in enumerable)
            {
                if (data.Path == _viewPath)
                {
                    return data;
                }
            }

            foreach (IHierarchyData data in enumerable)
            {
                if (data.HasChildren)
                {
                    // Null from the recursion means that subtree has no match, so the loop moves
                    // on to the next sibling.
                    IHierarchyData resultData = FindNode(data.GetChildren());
                    if (resultData != null)
                    {

                        return resultData;
                    }
                }
            }
            return null;
        }
    }
}
