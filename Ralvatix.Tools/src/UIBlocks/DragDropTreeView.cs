/*
 * A tree view that drags its own nodes, tracks where they would land and shows a three-image
 * pseudo checkbox on each node. Dragging a node raises BeginDrag, which may cancel or limit the
 * drag. While a drag is over the tree, dropNode follows the node under the pointer, a scroll timer
 * reveals neighbouring nodes near the edges, and a 500 ms expand timer opens a collapsed node
 * hovered long enough. Image index 0 means no box, 1 unchecked and 2 checked; clicking the icon
 * toggles between 1 and 2 and raises UserCheckedChange. Moving or copying the nodes is left to
 * DragDrop handlers, which read DragNode and DropNode.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Tools.Resources;
    using Ralvatix.Tools.WinAPI;

    public class DragDropTreeView : TreeView
    {
        private IContainer components;
        private ImageList _imageList;
        /// <summary>
        /// Node picked up by the last item drag; it is not cleared after a drop.
        /// </summary>
        private TreeNode dragNode = null;
        /// <summary>
        /// Node under the pointer during the drag, cleared when the drag leaves; both timers act on
        /// it.
        /// </summary>
        private TreeNode dropNode = null;
        /// <summary>
        /// Its interval is never set, so it ticks at the WinForms Timer default of 100 ms while a
        /// drag is over the tree.
        /// </summary>
        private Timer scrollTimer;
        private Timer expandTimer;
        private Type m_supportedType;

        public DragDropTreeView()
        {
            components = new Container();
            AllowDrop = true;

            scrollTimer = new Timer();
            expandTimer = new Timer();
            expandTimer.Interval = 500;
            expandTimer.Tick += new EventHandler(expandTimer_Tick);
            scrollTimer.Tick += new EventHandler(scrollTimer_Tick);

            _imageList = new ImageList(components);
            _imageList.ImageSize = new Size(16, 16);
            _imageList.TransparentColor = Color.Transparent;
            // The order of adding fixes the indices 0, 1 and 2 that OnClick and SetNodeChecked
            // test.
            _imageList.Images.Add(LR.GetIcon("Tw_no_check.ico"));
            _imageList.Images.Add(LR.GetIcon("Tw_unchecked.ico"));
            _imageList.Images.Add(LR.GetIcon("Tw_checked.ico"));
            this.ImageList = _imageList;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (scrollTimer != null)
                {
                    this.scrollTimer.Tick -= new System.EventHandler(this.scrollTimer_Tick);
                    this.scrollTimer.Dispose();
                }

                if (expandTimer != null)
                {
                    this.expandTimer.Tick -= new System.EventHandler(this.expandTimer_Tick);
                    this.expandTimer.Dispose();
                }

                if (components != null) { components.Dispose(); }
            }

            base.Dispose(disposing);
        }

        public Type SupportedType
        {
            get { return m_supportedType; }
            set { m_supportedType = value; }
        } 

        [Browsable(false)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }

        [Browsable(false)]
        public TreeNode DragNode
        {
            get
            {
                return dragNode;
            }
        }
        [Browsable(false)]
        public TreeNode DropNode
        {
            get
            {
                return dropNode;
            }
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            // The dragged node becomes the selection and is itself the drag data. BeginDrag
            // handlers see all effects allowed and may set Cancel to skip DoDragDrop, or narrow
            // AllowedEffects.
            dragNode = (TreeNode)e.Item;
            SelectedNode = dragNode;
            TreeViewBeginDragEventArgs beginDragEventsArgs = new TreeViewBeginDragEventArgs(dragNode, DragDropEffects.All, false);
            OnBeginDrag(beginDragEventsArgs);

            if (!beginDragEventsArgs.Cancel)
            {
                DoDragDrop(dragNode, beginDragEventsArgs.AllowedEffects);
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Without a dragged node, the effect is None and the scroll timer is not started.
            if (dragNode == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Bit 8 of KeyState is the Ctrl key, so holding Ctrl gives a copy and anything else
            // gives a move.
            if ((e.KeyState & 8) == 8)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }

            // The scroll timer runs for the whole time the drag is over the tree; any expansion
            // still pending is cancelled.
            scrollTimer.Start();
            expandTimer.Stop();
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            Point targetPoint = PointToClient(new Point(e.X, e.Y));
            TreeNode tempDropNode = GetNodeAt(targetPoint);
            // Work is done only when the pointer reaches a different node; over empty space
            // dropNode keeps the last node.
            if (tempDropNode != dropNode && tempDropNode != null)
            {
                expandTimer.Stop();
                dropNode = tempDropNode;
                if (tempDropNode == dragNode)
                {
                    // Dropping a node on itself is refused. Any other node gets Move, which
                    // replaces a Copy chosen in OnDragEnter.
                    e.Effect = DragDropEffects.None;
                }
                else
                {
                    e.Effect = DragDropEffects.Move;
                }
                if (tempDropNode.Nodes.Count > 0 && !tempDropNode.IsExpanded)
                {
                    // Stopping first and then starting restarts the 500 ms count: hovering a
                    // collapsed node with children and leaving it within 500 ms cancels its
                    // expansion.
                    expandTimer.Start();
                }
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            scrollTimer.Stop();
            expandTimer.Stop();
            dropNode = null;
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            // Base runs first, so DragDrop handlers read DropNode as last set by OnDragOver; the
            // node under the drop point is stored only after they return.
            base.OnDragDrop(e);
            scrollTimer.Stop();
            expandTimer.Stop();
            Point targetPoint = PointToClient(new Point(e.X, e.Y));
            dropNode = GetNodeAt(targetPoint);
        }

        private void scrollTimer_Tick(object sender, EventArgs e)
        {
            Point targetPoint = PointToClient(Control.MousePosition);
            if (dropNode != null)
            {
                // Within 30 pixels of the top, the node above dropNode is scrolled into view, one
                // step per tick. Within 40 pixels of the bottom (below 160 in a 200 pixel tall
                // tree), the node below is scrolled into view instead.
                if (targetPoint.Y < 30)
                {
                    TreeNode prevNode = dropNode.PrevVisibleNode;
                    if (prevNode != null)
                    {
                        prevNode.EnsureVisible();
                        Refresh();
                        return;
                    }
                }
                if (targetPoint.Y > Size.Height - 40)
                {
                    TreeNode nextNode = dropNode.NextVisibleNode;
                    if (nextNode != null)
                    {
                        nextNode.EnsureVisible();
                        Refresh();
                        return;
                    }
                }
                // Near the left or right edge, dropNode itself is scrolled into view.
                if (targetPoint.X < 30)
                {
                    dropNode.EnsureVisible();
                    return;
                }
                if (targetPoint.X > Size.Width - 40)
                {
                    dropNode.EnsureVisible();
                    return;
                }
            }

        }

        private void expandTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires only once because the tick stops it. The conditions are checked
            // again because the node may have expanded in the meantime.
            expandTimer.Stop();
            if (dropNode != null && dropNode.Nodes.Count > 0 && !dropNode.IsExpanded)
            {
                dropNode.Expand();
            }
        }

        protected virtual void OnBeginDrag(TreeViewBeginDragEventArgs args)
        {
            if (BeginDrag != null)
            {
                BeginDrag(this, args);
            }
        }

        protected virtual void OnCancelDrag(EventArgs args)
        {
        }

        protected virtual void OnEndDrag(EventArgs args)
        {
        }

        protected virtual void OnUpdateDrag(TreeViewUpdateDragEventArgs args)
        {
            if (UpdateDrag != null)
            {
                UpdateDrag(this, args);
            }
        }

        protected override void OnClick(EventArgs e)
        {

            // A native hit test at the cursor position, in client coordinates, tells whether the
            // click landed on the node icon.
            UnsafeNativeMethods.TV_HITTESTINFO info = new UnsafeNativeMethods.TV_HITTESTINFO();
            info.pt = this.PointToClient(MousePosition);
            UnsafeNativeMethods.SendMessage(this.Handle, NativeMethods.TVM_HITTEST, 0, ref info);
            if ((info.flags & UnsafeNativeMethods.TreeViewHitTestCodes.OnItemIcon) == UnsafeNativeMethods.TreeViewHitTestCodes.OnItemIcon)
            {
                TreeNode node = GetNodeAt(info.pt);
                if (node != null)
                {
                    if (node.ImageIndex == 1)//false == uncoloured box
                    {
                        // Both indices change so the box looks the same when the node is selected.
                        // A toggle returns before base.OnClick, so Click is not raised for it.
                        node.ImageIndex = 2;
                        node.SelectedImageIndex = 2;
                        OnUserCheckedChange(node); //truecheck box
                        return;
                    }
                    else if (node.ImageIndex == 2)//true == coloured tick box
                    {
                        node.ImageIndex = 1;
                        node.SelectedImageIndex = 1;
                        OnUserCheckedChange(node); //falsecheck
                        return;
                    }
                }
            }
            // Clicks elsewhere, and clicks on icons with index 0 or any other index, go through as
            // normal clicks.
            base.OnClick(e);
        }

        /// <summary>
        /// Lets callers raise UserCheckedChange, for example after SetNodeChecked, which does not
        /// raise it.
        /// </summary>
        public void RaiseOnUserCheckedChange(TreeNode node)
        {
            OnUserCheckedChange(node);
        }

        protected virtual void OnUserCheckedChange(TreeNode node)
        {
            if (UserCheckedChange != null)
            {
                // The sender is the node, not the tree view.
                UserCheckedChange(node, EventArgs.Empty);
            }
        }

        public void SetNodeChecked(TreeNode node, Boolean isChecked)
        {
            // Nodes showing no box keep it, and any other index becomes 1 or 2. A null node throws
            // here.
            if (node.ImageIndex == 0)
            {
                return;
            }
            if (isChecked)
            {
                node.ImageIndex = 2;
                node.SelectedImageIndex = 2;
            }
            else
            {
                node.ImageIndex = 1;
                node.SelectedImageIndex = 1;
            }
        }

        public event EventHandler UserCheckedChange;
        /// <summary>
        /// Declared as EventHandler but raised with TreeViewBeginDragEventArgs, so handlers cast
        /// the args to change Cancel or AllowedEffects.
        /// </summary>
        public event EventHandler BeginDrag;
        public event EventHandler UpdateDrag;
    }

    /// <summary>
    /// Data starts as the node; OnItemDrag passes the node itself, not Data, to DoDragDrop.
    /// </summary>
    public class TreeViewBeginDragEventArgs : EventArgs
    {
        private TreeNode node;
        private DragDropEffects allowedEffects;
        private bool cancel;
        private object data;
        public TreeViewBeginDragEventArgs(TreeNode theNode, DragDropEffects theAllowedEffects, bool theCancel)
        {
            node = theNode;
            allowedEffects = theAllowedEffects;
            cancel = theCancel;
            data = theNode;
        }
        public TreeNode Node
        {
            get
            {
                return node;
            }
        }
        public DragDropEffects AllowedEffects
        {
            get
            {
                return allowedEffects;
            }
            set
            {
                allowedEffects = value;
            }
        }
        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
        public object Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
    }
}
