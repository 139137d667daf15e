/*
 * Resolves nodes of an alarm tree for hierarchical ASP.NET data binding, with the
 * WebAlarmsTreeNode held in DataSource as the root. GetHierarchicalView creates an
 * AlarmHierarchicalView for each path. GetHierarchyData reuses those views: it treats a path as
 * dot-separated, asks the view of the parent path for its children and picks the child whose Path
 * matches. DataSource must be set before any view selects, because every view reads the root from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    public class AlarmHeirarchicalDataSource : IHierarchicalDataSource
    {
        public HierarchicalDataSourceView GetHierarchicalView(string viewPath)
        {
            return new AlarmHierarchicalView(this, viewPath);
        }

        /// <summary>
        /// Получение иерархического слоя данных
        /// </summary>
        /// <param name="viewPath">Путь узла</param>
        /// <returns></returns>
        public IHierarchyData GetHierarchyData(string viewPath)
        {
            IHierarchyData data = null;

            // Both null and empty paths raise ArgumentNullException, so no path here ever means
            // the root.
            if (string.IsNullOrEmpty(viewPath))
            {
                throw new ArgumentNullException("viewPath");
            }

            // A path without a dot is at root level, so it is searched among the nodes the root
            // view selects.
            if (viewPath.LastIndexOf('.') < 0)
            {
                HierarchicalDataSourceView hierarchicalView = GetHierarchicalView(string.Empty);
                if (hierarchicalView == null)
                {
                    return null;
                }
                List<IHierarchyData> list = new List<IHierarchyData>();
                foreach (object item in hierarchicalView.Select())
                {
                    // The cast throws InvalidCastException if a view yields an item that is not
                    // IHierarchyData.
                    list.Add((IHierarchyData)item);
                }

                if (list.Count <= 0)
                {
                    return null;
                }
                return list.Find(tempData => tempData.Path == viewPath);
            }

            // Cuts the path at its last dot to get the parent path: for "Root.Area.Pump" the last
            // dot is at index 9, and Remove(9, 14 - 9) leaves "Root.Area".
            string previousParentPath = viewPath.Remove(viewPath.LastIndexOf('.'),
                                                          viewPath.Length - viewPath.LastIndexOf('.'));

            HierarchicalDataSourceView previousParentView = GetHierarchicalView(previousParentPath);
            if (previousParentView == null)
            {
                return data;
            }

            List<IHierarchyData> tempList = new List<IHierarchyData>();
            foreach (object item in previousParentView.Select())
            {
                tempList.Add((IHierarchyData)item);
            }

            // List.Find gives null when no child of the parent has exactly this path, so an
            // unknown path returns null instead of throwing.
            data = tempList.Find(tempData => tempData.Path == viewPath);
            return data;
        }

        public event EventHandler DataSourceChanged;

        /// <summary>
        /// Root node that every view wraps on each Select call, so a change made here is seen by
        /// the next selection.
        /// </summary>
        public WebAlarmsTreeNode DataSource { get; set; }
    }
}
