using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Read-only view of the nodes selected in a <see cref="TreeViewMultiSelection"/>, in the order
    /// of their selection.
    /// </summary>
    public class SelectedTreeNodeCollection : ReadOnlyCollection<TreeNode>
    {
        public SelectedTreeNodeCollection(IList<TreeNode> nodes)
            : base(nodes)
        {
        }
    }
}
