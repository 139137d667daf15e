/*
 * Adapts a model node to IHierarchyData. Path, children and parent are computed from the node's
 * Name, Parent and Childs on each access, with new wrappers made on every call, and a null node
 * behaves as an empty leaf.
 */
using System.Collections;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    /// <summary>
    /// Оборачивает узел модели как <see cref="IHierarchyData"/> для TreeView.
    /// Путь узла - имена от корня через точку.
    /// </summary>
    public class HierarchyData<T> : IHierarchyData where T : class, IHierarchyModelItem<T>
    {
        private readonly T _item;

        public HierarchyData(T item)
        {
            _item = item;
        }

        public bool HasChildren
        {
            get { return _item != null && _item.Childs != null && _item.Childs.Count > 0; }
        }

        public string Path
        {
            get
            {
                if (_item == null)
                {
                    return string.Empty;
                }
                // Recurses up the Parent chain, so "Pump" under "Plant" under the root "Site" gets
                // "Site.Plant.Pump"; the root's path is just its name.
                return _item.Parent == null ? _item.Name : new HierarchyData<T>(_item.Parent).Path + "." + _item.Name;
            }
        }

        public object Item
        {
            get { return _item; }
        }

        public string Type
        {
            // The generic type's short name, e.g. "WebTreeNode", and the same for every node.
            get { return typeof(T).Name; }
        }

        public IHierarchicalEnumerable GetChildren()
        {
            HierarchicalModelList list = new HierarchicalModelList();
            if (HasChildren)
            {
                foreach (T child in _item.Childs)
                {
                    list.Add(new HierarchyData<T>(child));
                }
            }
            return list;
        }

        public IHierarchyData GetParent()
        {
            // Null at the root or for a wrapper of a null node.
            return _item == null || _item.Parent == null ? null : new HierarchyData<T>(_item.Parent);
        }

        public override string ToString()
        {
            return _item == null ? string.Empty : _item.Name;
        }
    }
}
