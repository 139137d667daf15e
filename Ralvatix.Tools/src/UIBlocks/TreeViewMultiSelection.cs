/*
 * A TreeView subclass that keeps its own list of selected nodes so that Control and Shift clicks
 * can select several nodes at once. The mouse-down, mouse-up, after-select and item-drag overrides
 * read ModifierKeys and change the list through SelectNode and ClearSelectedNodes, while
 * OnShiftSelect fills the visible range between an anchor node and the clicked node. Flags set in
 * one handler are read by a later handler in the same click or selection. WndProc drops references
 * to nodes being deleted, and UpdateSelectedNodes, run by the SelectedNodes getter and the removal
 * helpers, purges entries that no longer belong to this tree.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Collections.Generic;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Linq;
    using Ralvatix.Tools.Resources;
    using Ralvatix.Tools.WinAPI;

    public class TreeViewMultiSelection: TreeView
    {
        /// <summary>
        /// Backing list of selected nodes, kept in the order they were added. SelectNode and
        /// OnAfterSelect check Contains before adding, so those paths never add a duplicate.
        /// </summary>
        private readonly IList<TreeNode> m_selectedNodesList;
        /// <summary>
        /// Exposed through SelectedNodes; it is given the list instance above when it is
        /// constructed.
        /// </summary>
        private readonly SelectedTreeNodeCollection m_selectedNodes;
        /// <summary>
        /// Anchor for Shift range selection. It is set by plain and Control selections, and set to
        /// null by ClearSelectedNodes, by deletion of its node, or when its node has left this
        /// tree.
        /// </summary>
        private TreeNode m_baseNode;    
        /// <summary>
        /// Most recent selection target. OnShiftSelect returns early when Shift targets this same
        /// node again.
        /// </summary>
        private TreeNode m_temporaryNode;    
        /// <summary>
        /// Set in OnBeforeExpand and cleared in OnMouseUp, so the mouse-up that ends an expand
        /// click does not replace the selection with the clicked node.
        /// </summary>
        private bool m_isExpandAction;
        /// <summary>
        /// Set when a plain left press clears the selection. OnItemDrag moves the selection to the
        /// dragged node only while this is set.
        /// </summary>
        private bool m_leftBtnDown;
        /// <summary>
        /// Set when a Control press selects the node on mouse-down, so the following mouse-up does
        /// not toggle that same node straight back off.
        /// </summary>
        private bool m_ctrlSelectedOnDown;

        /// <summary>
        /// Set by a Shift+right press that moves the selection. The next Shift after-select skips
        /// range selection and clears the flag, so it suppresses exactly one range.
        /// </summary>
        private bool m_notUseMultisel;

        public TreeViewMultiSelection()
        {
            this.m_selectedNodesList = new List<TreeNode>();
            this.m_selectedNodes = new SelectedTreeNodeCollection(this.m_selectedNodesList);
        }

        /// <summary>
        /// Reading this property has side effects: UpdateSelectedNodes purges stale nodes and, if
        /// the list is empty, adds the focused node.
        /// </summary>
        public SelectedTreeNodeCollection SelectedNodes
        {
            get
            {
                this.UpdateSelectedNodes();
                return this.m_selectedNodes;
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message msg)
        {
            // Messages are only inspected, never consumed, because every case falls through to
            // base.WndProc.
            switch (msg.Msg)
            {
                // WM_EXITMENULOOP is handled here only to raise ExitMenuLoop; it is still passed on to
                // the base handler below like every other message.
                case NativeMethods.WM_EXITMENULOOP:
                    this.RaiseExitMenuLoop();
                    break;
                // Before the item goes away, any reference whose handle matches LParam is dropped,
                // so the list and both anchors never keep that node. Breaking right after Remove
                // stops the foreach from continuing over a list it has just changed.
                case 4353: //TVM_DELETEITEM
                    foreach (TreeNode node in this.m_selectedNodesList)
                    {
                        if (node.Handle == msg.LParam)
                        {
                            this.m_selectedNodesList.Remove(node);
                            break;
                        }
                    }
                    if ((this.m_baseNode != null) && (this.m_baseNode.Handle == msg.LParam))
                        this.m_baseNode = null;
                    if ((this.m_temporaryNode != null) && (this.m_temporaryNode.Handle == msg.LParam))
                        this.m_temporaryNode = null;
                    break;
            }
            base.WndProc(ref msg);
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void RaiseExitMenuLoop()
        {
            if (this.ExitMenuLoop != null)
                this.ExitMenuLoop(this, EventArgs.Empty);
        }

        /// <summary>
        /// A node from another tree is not removed. In both paths UpdateSelectedNodes runs
        /// afterwards to drop entries that left the tree.
        /// </summary>
        public void Remove(TreeNode node)
        {
            if (node.TreeView != this)
            {
                this.UpdateSelectedNodes();
                return;
            }
            node.Remove();
            this.UpdateSelectedNodes();
        }

        /// <summary>
        /// Accepts any collection, such as Nodes or a node's children, then purges the selection
        /// list of the nodes just cleared.
        /// </summary>
        public void Clear(TreeNodeCollection nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes", Strings.ArgumentNull);
            nodes.Clear();
            this.UpdateSelectedNodes();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A right-click on a node that is already part of a multi-selection leaves that
            // selection intact, so a context menu can act on every selected node.
            if (e.Button == MouseButtons.Right && SelectedNodes.Count > 1 && CheckSiteNode(e))
            {
                base.OnMouseDown(e);
                Refresh();
                return;
            }


            // The finally block always runs the base handler, EndUpdate and Refresh, even after
            // the early returns.
            this.BeginUpdate();
            try
            {
                TreeNode loc_node = this.GetNode(e);
                if (loc_node == null)
                    return;

                // A right-click without Shift on a node other than SelectedNode makes that node
                // the only selection.
                if (e.Button == MouseButtons.Right && ModifierKeys != Keys.Shift && loc_node != SelectedNode)
                {
                    this.ClearSelectedNodes();
                    SelectedNode = loc_node;
                }
                // Shift+right-click does the same, but sets m_notUseMultisel so the after-select
                // raised by assigning SelectedNode does not extend a Shift range.
                if (e.Button == MouseButtons.Right && ModifierKeys == Keys.Shift && ModifierKeys != Keys.Control && loc_node != SelectedNode)
                {
                    this.m_notUseMultisel = true;
                    this.ClearSelectedNodes();
                    SelectedNode = loc_node;
                }

                if (e.Button == MouseButtons.Left)
                {
                    // A plain left press only clears the selection. Selecting the clicked node is
                    // left to OnMouseUp, or to OnItemDrag if a drag starts.
                    if (ModifierKeys != Keys.Control && ModifierKeys != Keys.Shift)
                    {
                        ClearSelectedNodes();
                        this.m_leftBtnDown = true;
                        return;
                    }
                    else if (ModifierKeys == Keys.Control && SelectedNodes.Count < 1)
                    {
                        ClearSelectedNodes();
                        SelectedNode = loc_node;
                        this.m_ctrlSelectedOnDown = true;
                    }
                }
            }
            finally
            {
                base.OnMouseDown(e);
                this.EndUpdate();
                Refresh();
            }

        }
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            this.m_isExpandAction = true;
            base.OnBeforeExpand(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // With more than one node selected, mouse-up only forwards to the base handler and
            // clears the expand flag; the selection and m_ctrlSelectedOnDown are left untouched.
            // Count comes from the purging getter.
            if(SelectedNodes.Count > 1)
            {
                base.OnMouseUp(e);
                this.m_isExpandAction = false;
                return;
            }
            this.BeginUpdate();
            try
            {
                TreeNode node = this.GetNode(e);

                if (node == null) return;

                // A plain left release that does not end an expand makes the node the only
                // selection and ends the drag-tracking state.
                if (node != null && e.Button == MouseButtons.Left
                    && !m_isExpandAction && ModifierKeys != Keys.Control && ModifierKeys != Keys.Shift)
                {
                    this.ClearSelectedNodes();
                    this.SelectNode(node, true);
                    this.m_leftBtnDown = false;
                }

                // A Control click on the focused node toggles its membership when the press did
                // not already select it. A selected node is deselected (the early return still
                // runs the finally block); otherwise it is added and stays focused.
                if (ModifierKeys == Keys.Control
                    && node == SelectedNode && !this.m_ctrlSelectedOnDown)
                {
                    if (this.m_selectedNodesList.Contains(node))
                    {
                        this.SelectNode(node, false);
                        return;
                    }
                    else
                    {
                        this.SelectNode(node, true);
                        this.SelectedNode = node;
                    }
                }
            }
            finally
            {
                base.OnMouseUp(e);
                this.m_isExpandAction = false;
                this.m_ctrlSelectedOnDown = false;
                this.EndUpdate();
                Refresh();
            }
        }

        /// <summary>
        /// Prefers the node whose bounds contain the pointer. A hit outside those bounds, such as
        /// on the indent or to the right of the label, falls back to whatever GetNodeAt reports at
        /// x = 0 on the same row, which may be null.
        /// </summary>
        private TreeNode GetNode(MouseEventArgs e)
        {
            TreeNode node = this.GetNodeAt(e.X, e.Y);
            if (node != null)
                if (!node.Bounds.Contains(e.Location))
                    node = null;
            if (node == null)
            {
                TreeNode n = this.GetNodeAt(0, e.Y);
                node = n;
            }
            return node;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            this.BeginUpdate();
            try
            {
                // Anchors that have left the tree are dropped first, so the branches below never
                // build a range from a removed node.
                if (this.m_baseNode != null && this.m_baseNode.TreeView != this)
                    this.m_baseNode = null;
                if (this.m_temporaryNode != null && this.m_temporaryNode.TreeView != this)
                    this.m_temporaryNode = null;

                if ((e.Action == TreeViewAction.Unknown)
                    || (e.Action == TreeViewAction.ByMouse))
                {

                    if (ModifierKeys == Keys.Control)
                    {
                        // The previous target is selected again if it is still in the list. The
                        // clicked node's membership is then flipped, and both anchors move to it.
                        // The return skips the unconditional add at the end.
                        if (this.m_temporaryNode != null && this.m_selectedNodesList.Contains(this.m_temporaryNode))
                            this.SelectNode(this.m_temporaryNode, true);
                        this.SelectNode(e.Node, !this.m_selectedNodesList.Contains(e.Node));
                        this.m_temporaryNode = e.Node;
                        this.m_baseNode = e.Node;
                        return;
                    }
                    else if (ModifierKeys == Keys.Shift)
                    {
                        // Shift extends from m_baseNode unless a Shift+right-click set
                        // m_notUseMultisel. The flag is cleared either way.
                        if (!m_notUseMultisel)
                        {
                            this.OnShiftSelect(e.Node);
                            this.m_temporaryNode = e.Node;
                        }
                        m_notUseMultisel = false;

                        return;
                    }
                    else if ((ModifierKeys != Keys.Shift) && (ModifierKeys != Keys.Control))
                    {
                        // A plain selection of a node that is already in the list keeps the group,
                        // so focusing one member leaves the others selected. Otherwise the list is
                        // cleared. In both cases the node becomes the anchor.
                        if (!this.m_selectedNodesList.Contains(e.Node))
                            this.ClearSelectedNodes();
                        this.m_baseNode = e.Node;
                    }
                }
                else if (e.Action == TreeViewAction.ByKeyboard)
                {
                    if (ModifierKeys == Keys.Shift)
                    {
                        // Shift with arrow keys extends the range just as the mouse path does,
                        // with the same one-shot suppression flag.
                        if (!m_notUseMultisel)
                        {
                            this.OnShiftSelect(e.Node);
                            this.m_temporaryNode = e.Node;
                        }
                        m_notUseMultisel = false;
                        return;
                    }
                    else if ((ModifierKeys != Keys.Shift) && (ModifierKeys != Keys.Control))
                    {
                        // Plain arrow-key navigation always resets the selection to the new node,
                        // unlike the mouse path, which keeps an existing group.
                        this.ClearSelectedNodes();
                        this.m_baseNode = e.Node;
                    }
                }

                // Reached by plain selections, by Control with the keyboard and by any other
                // action. In each case the node becomes the last target and is added without a
                // duplicate, without clearing the nodes already selected.
                this.m_temporaryNode = e.Node;
                if (!this.m_selectedNodesList.Contains(this.m_temporaryNode))
                    this.m_selectedNodesList.Add(this.m_temporaryNode);
            }
            finally
            {
                base.OnAfterSelect(e);
                this.EndUpdate();
            }
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // Label editing is allowed only when exactly one node is selected. The list is read
            // directly, so it is not purged first.
            if (this.m_selectedNodesList.Count != 1)
                e.CancelEdit = true;
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            // The selection moves to the dragged node only after a plain left press, and only for
            // a drag without Control or Shift. Select() then gives this control focus.
            if (this.m_leftBtnDown)
            {
                TreeNode node = (TreeNode)e.Item;

                if (node != null && ModifierKeys != Keys.Control
                    && ModifierKeys != Keys.Shift
                    && node != SelectedNode)
                {
                    ClearSelectedNodes();
                    SelectedNode = node;
                    this.Select();
                }
            }

            base.OnItemDrag(e);
        }

        /// <summary>
        /// Selects the visible range between m_baseNode and nodeToSelect, and clears every visible
        /// node outside it. Clicking the anchor itself clears the selection, and
        /// clicking the last Shift target again does nothing.
        /// </summary>
        private void OnShiftSelect(TreeNode nodeToSelect)
        {
            if (nodeToSelect != null)
            {
                if (this.m_baseNode != null && this.m_baseNode.TreeView != this)
                    this.m_baseNode = null;

                if (this.m_temporaryNode != null && this.m_temporaryNode.TreeView != this)
                    this.m_temporaryNode = null;

                if (nodeToSelect == this.m_temporaryNode)
                    return;

                if (nodeToSelect == m_baseNode)
                {
                    this.ClearSelectedNodes();
                    return;
                }

                // GetUpperNode returns whichever of the two nodes a depth-first walk reaches
                // first, which is the higher row when both are visible. When nodeToSelect is the
                // upper node, the range runs upward from the anchor. With no anchor, nothing
                // changes.
                TreeNode upperNode = GetUpperNode(this.Nodes, this.m_baseNode, nodeToSelect);
                if ((this.m_baseNode != null) && (upperNode != null))
                    if (upperNode == nodeToSelect)
                    {
                        // The walk goes up from the anchor, selecting each node until
                        // nodeToSelect, and selects that node too. It then deselects every row
                        // above it and every row below the anchor. With visible rows A to E,
                        // anchor D and a Shift-click on B, the nodes D, C and B are selected and A
                        // and E are cleared.
                        TreeNode lnode;
                        lnode = this.m_baseNode;
                        while (true)
                        {
                            if (lnode != null)
                                this.SelectNode(lnode, true);
                            lnode = lnode.PrevVisibleNode;
                            if ((lnode == null) || (lnode == nodeToSelect))
                                break;
                        }
                        if (lnode != null)
                            this.SelectNode(lnode, true);
                        while ((lnode != null) && ((lnode = lnode.PrevVisibleNode) != null))
                            this.SelectNode(lnode, false);
                        lnode = this.m_baseNode;
                        while (true)
                        {
                            lnode = lnode.NextVisibleNode;
                            if (lnode == null)
                                break;
                            this.SelectNode(lnode, false);
                        }
                    }
                    else
                    {
                        // This mirrors the upward walk: it goes down from the anchor to
                        // nodeToSelect, then deselects every row after it and every row before the
                        // anchor. With anchor B and a click on D, the nodes B, C and D are
                        // selected and A and E are cleared.
                        TreeNode lnode;
                        lnode = this.m_baseNode;
                        while (true)
                        {
                            if (lnode != null)
                                this.SelectNode(lnode, true);
                            lnode = lnode.NextVisibleNode;
                            if ((lnode == null) || (lnode == nodeToSelect))
                                break;
                        }
                        if (lnode != null)
                            this.SelectNode(lnode, true);
                        while ((lnode != null) && ((lnode = lnode.NextVisibleNode) != null))
                            this.SelectNode(lnode, false);
                        lnode = this.m_baseNode;
                        while (true)
                        {
                            lnode = lnode.PrevVisibleNode;
                            if (lnode == null)
                                break;
                            this.SelectNode(lnode, false);
                        }
                    }
            }
        }

        /// <summary>
        /// Repeats until one full pass finds no node that has left this tree. Each removal restarts
        /// the scan, so the index never skips an entry. If the list is empty, the current
        /// SelectedNode is taken in first so the list always reflects at least the focused node
        /// (while it is still in this tree: Mono's SelectedNode may name a node already removed).
        /// </summary>
        private void UpdateSelectedNodes()
        {
            bool done;
            do
            {
                done = true;
                if ((this.SelectedNode != null) && (this.SelectedNode.TreeView == this) && (this.m_selectedNodesList.Count == 0))
                    this.m_selectedNodesList.Add(this.SelectedNode);
                // Each surviving entry is passed to SetItemSelect with true, so each call
                // re-applies the list to the tree items.
                for (int i = 0; i < this.m_selectedNodesList.Count; i++)
                {
                    TreeNode node = this.m_selectedNodesList[i];
                    if (node.TreeView != this)
                    {
                        this.m_selectedNodesList.RemoveAt(i);
                        done = false;
                        break;
                    }
                    else
                        SafeNativeMethods.SetItemSelect(node.TreeView.Handle, node.Handle, true);
                }
            }
            while (!done);
        }

        /// <summary>
        /// A null node, or a node outside this tree, only triggers a purge. Otherwise the item
        /// state is set first, then the list is updated with no duplicates; deselecting a node not
        /// in the list changes only the item state.
        /// </summary>
        public void SelectNode(TreeNode node, bool isSelect)
        {
            if (node == null || node.TreeView != this)
            {
                this.UpdateSelectedNodes();
                return;
            }
            SafeNativeMethods.SetItemSelect(node.TreeView.Handle, node.Handle, isSelect);
            if (isSelect)
            {
                if (!this.m_selectedNodesList.Contains(node))
                    this.m_selectedNodesList.Add(node);
            }
            else if (this.m_selectedNodesList.Contains(node))
                this.m_selectedNodesList.Remove(node);
        }

        /// <summary>
        /// SetItemSelect is called only for nodes still in this tree. SelectedNode is left
        /// unchanged, so the next read of SelectedNodes adds the focused node back.
        /// </summary>
        public void ClearSelectedNodes()
        {
            foreach (TreeNode node in m_selectedNodesList)
                if (node.TreeView == this)
                    SafeNativeMethods.SetItemSelect(node.TreeView.Handle, node.Handle, false);
            this.m_selectedNodesList.Clear();
            this.m_temporaryNode = null;
            this.m_baseNode = null;
        }

        /// <summary>
        /// Depth-first, pre-order and recursive, walking collapsed children as well. Returns the
        /// first of node1 or node2 it meets, or null when neither is in the tree.
        /// </summary>
        private static TreeNode GetUpperNode(TreeNodeCollection nodes,
            TreeNode node1, TreeNode node2)
        {
            TreeNode result = null;
            foreach (TreeNode node in nodes)
            {
                if ((node == node1) || (node == node2))
                    return node;
                result = GetUpperNode(node.Nodes, node1, node2);
                if (result != null)
                    return result;
            }
            return result;
        }

        /// <summary>
        /// True when the row under the pointer is one of the listed selected nodes. The list is
        /// read directly, without a purge.
        /// </summary>
        private bool CheckSiteNode(MouseEventArgs e)
        {
            var clickedNode = GetNode(e);

            return clickedNode != null && m_selectedNodesList.Any(node => clickedNode == node);
            
        }

        /// <summary>
        /// Raised from WndProc when the WM_EXITMENULOOP message arrives.
        /// </summary>
        public event EventHandler ExitMenuLoop;
    }
}
