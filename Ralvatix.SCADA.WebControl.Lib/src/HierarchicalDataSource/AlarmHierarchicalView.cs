/*
 * Produces the child nodes for one path of the alarm tree wrapped by AlarmHeirarchicalDataSource.
 * For an empty path, Select returns the root itself. For any other path, it finds the node by
 * searching the whole tree from the root and returns that node's children. It returns an empty
 * list when the node is absent or is a leaf. Each Select call repeats the search from the root, so
 * nothing is cached between calls.
 */
using System.Collections.Generic;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    public class AlarmHierarchicalView : HierarchicalDataSourceView
    {
        /// <summary>
        /// Path whose children Select returns; null or empty selects the root level.
        /// </summary>
        private readonly string _viewPath;
        private readonly AlarmHeirarchicalDataSource _dataSource;

        /// <summary>
        /// Загрузка дочерних для данного узла данных
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="view"></param>
        public AlarmHierarchicalView(AlarmHeirarchicalDataSource dataSource, string view)
        {
            _dataSource = dataSource;
            _viewPath = view;
        }

        /// <summary>
        /// Создание узлов, которые будут дочерними для данного узла
        /// </summary>
        /// <returns></returns>
        public override IHierarchicalEnumerable Select()
        {
            HierarchicalModelList list = new HierarchicalModelList();

            // The root level is a one-item list wrapping the data source's root node, so a tree
            // control sees a single top node.
            if (string.IsNullOrEmpty(_viewPath))
            {
                return new HierarchicalModelList(
                    new List<IHierarchyData> { new HierarchyData<WebAlarmsTreeNode>(_dataSource.DataSource)});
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
            // The cast needs GetChildren to return something that is also
            // IEnumerable<IHierarchyData>, such as a HierarchicalModelList; otherwise it throws
            // InvalidCastException.
            list = new HierarchicalModelList((IEnumerable<IHierarchyData>)data.GetChildren());
            return list;
        }

        /// <summary>
        /// Поиск узла по пути узла
        /// </summary>
        /// <returns></returns>
        private IHierarchyData FindNode()
        {
            // Seeds the search with the root wrapped the same way Select wraps it, so the paths
            // compared in FindNode come from the same kind of wrapper.
            List<IHierarchyData> list = new List<IHierarchyData>();
            list.Add(new HierarchyData<WebAlarmsTreeNode>(_dataSource.DataSource));
            return FindNode(new HierarchicalModelList(list));
        }

        /// <summary>
        /// Поиск узла по пути узла в иерархической модели данных
        /// </summary>
        /// <param name="enumerable"></param>
        /// <returns></returns>
        private IHierarchyData FindNode(IHierarchicalEnumerable enumerable)
        {
            // Every item of this level is compared before any of them is descended into, so a
            // match among siblings wins over a deeper node.
            foreach (IHierarchyData data in enumerable)
            {
                if (data.Path == _viewPath)
                {
                    return data;
                }
            }

            // Then each subtree is searched in order, depth first. The first hit is returned, so a
            // match deep in an earlier subtree beats a shallower one in a later subtree. Null
            // means the path is nowhere below this level.
            foreach (IHierarchyData data in enumerable)
            {
                if (data.HasChildren)
                {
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
