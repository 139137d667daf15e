/*
 * Exposes a single pen-binding node, fixed at construction, as the root of a hierarchical data
 * source. Each GetHierarchicalView call builds a new PenBindingHierarchicalView that reads this
 * root through Node.
 */
using System;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource
{
    public sealed class PenBindingHierarchicalDataSource : IHierarchicalDataSource
    {
        private readonly WebPenBindingTreeNode _node;

        public PenBindingHierarchicalDataSource(WebPenBindingTreeNode node)
        {
            // A null root is refused here, so Node is never null for the views built from this
            // source.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            _node = node;
        }

        public WebPenBindingTreeNode Node
        {
            get { return _node; }
        }

        public HierarchicalDataSourceView GetHierarchicalView(string viewPath)
        {
            return new PenBindingHierarchicalView(this, viewPath);
        }

        public event EventHandler DataSourceChanged;
    }
}
