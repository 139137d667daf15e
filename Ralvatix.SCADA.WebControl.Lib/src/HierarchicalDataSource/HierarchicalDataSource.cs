/*
 * Serves a tree of model nodes to ASP.NET hierarchical controls. Each view request builds a view
 * bound to a path. Select wraps the current root in HierarchyData, then returns either the root
 * alone or the children of the node whose dot-joined path matches the view path.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    /// <summary>
    /// Источник данных TreeView над деревом узлов <typeparamref name="T"/>; пути узлов - имена через точку.
    /// </summary>
    public class HierarchicalDataSource<T> : IHierarchicalDataSource where T : class, IHierarchyModelItem<T>
    {
        /// <summary>
        /// Read on every Select, so replacing the root takes effect on the next view request.
        /// </summary>
        public T DataSource { get; set; }

        public HierarchicalDataSourceView GetHierarchicalView(string viewPath)
        {
            return new HierarchicalView(this, viewPath);
        }

        /// <summary>
        /// Never raised here.
        /// </summary>
        public event EventHandler DataSourceChanged;

        private sealed class HierarchicalView : HierarchicalDataSourceView
        {
            private readonly HierarchicalDataSource<T> _dataSource;
            private readonly string _viewPath;

            public HierarchicalView(HierarchicalDataSource<T> dataSource, string viewPath)
            {
                _dataSource = dataSource;
                _viewPath = viewPath;
            }

            public override IHierarchicalEnumerable Select()
            {
                var root = new HierarchyData<T>(_dataSource.DataSource);
                if (string.IsNullOrEmpty(_viewPath))
                {
                    return new HierarchicalModelList(new List<IHierarchyData> { root });
                }

                // For root "Plant" with child "Pump", a view path of "Plant.Pump" matches that
                // child and yields its children; an unknown path yields an empty list, never null.
                IHierarchyData data = Find(root);
                return data == null ? new HierarchicalModelList() : (IHierarchicalEnumerable)data.GetChildren();
            }

            /// <summary>
            /// Pre-order search that returns the first node whose whole path equals the view path,
            /// so among siblings with equal names only the first one can be reached.
            /// </summary>
            private IHierarchyData Find(IHierarchyData data)
            {
                if (data.Path == _viewPath)
                {
                    return data;
                }

                foreach (IHierarchyData child in data.GetChildren())
                {
                    IHierarchyData result = Find(child);
                    if (result != null)
                    {
                        return result;
                    }
                }
                return null;
            }
        }
    }
}
