/*
 * Carries the mouse button and the grid rows being dragged to drag event handlers; both values are
 * set only in the constructor.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Trees.Design
{
    public class ItemsDragEventArgs : EventArgs
    {
        public ItemsDragEventArgs(MouseButtons button, DataGridViewRow[] items)
        {
            this.Button = button;
            this.DraggedItems = items;
        }
        public MouseButtons Button { get; private set; }
        public DataGridViewRow[] DraggedItems { get; private set; }
    }
}
