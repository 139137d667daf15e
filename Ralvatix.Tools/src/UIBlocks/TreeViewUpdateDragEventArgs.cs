using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Encapsulates the arguments passed with an UpdateDrag event.
    /// </summary>
    public class TreeViewUpdateDragEventArgs : EventArgs
    {
        /// <summary>
        /// The data that is being dragged.
        /// </summary>
        private object data;
        private TreeNode node;
        private DragDropEffects allowedEffects;
        private int keyState;
        private DragDropEffects effect;
        public TreeViewUpdateDragEventArgs
            (
            object theData, 
            TreeNode theNode, 
            DragDropEffects theAllowedEffects, 
            int theKeyState,
            DragDropEffects theEffect
            )
        {
            data = theData;
            node = theNode;
            allowedEffects = theAllowedEffects;
            keyState = theKeyState;
            effect = theEffect;
        }

        /// <summary>
        /// Get the data that is being dragged.
        /// </summary>
        public object Data
        {
            get { return data; }
        }

        /// <summary>
        /// Get the node under the currently updated mouse pointer.
        /// </summary>
        public TreeNode Node
        {
            get { return node; }
        }

        /// <summary>
        /// Get the DragDropEffect that is currently allowed.
        /// </summary>
        public DragDropEffects AllowedEffects
        {
            get { return allowedEffects; }
        }

        /// <summary>
        /// Get the KeyBoard status
        /// </summary>
        public int KeyState
        {
            get { return keyState; }
        }

		/// <summary>
		/// Get or set the DragDropEffect to take (i.e. the default behavior).
		/// </summary>
        public DragDropEffects Effect
        {
            get { return effect; }
            set { effect = value; }
        }
    }
}
