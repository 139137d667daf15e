/*
 * A tree view with its own checkboxes drawn from a state image list, where each node's check state
 * is the string key of its state image. A parent's state is derived from its children: all
 * unchecked gives unchecked, all checked gives checked, and anything else gives mixed when
 * TripleState is on and unchecked otherwise. Space on the selected node or a click on its box goes
 * through TakeNode, which raises BeforeCheck and AfterCheck, pushes the new state down to every
 * descendant and recomputes the ancestors. During label editing the multi-selection is cleared and
 * restored afterwards.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using Ralvatix.Tools.Utilities;

    public class TripleStateTreeView : TreeViewMultiSelection
    {
        /// <summary>
        /// The keys are the CheckBoxState names, the same strings the constructor uses as image
        /// keys, so setting StateImageKey to one of them shows the matching box.
        /// </summary>
        private static readonly string CHECKED = CheckBoxState.CheckedNormal.ToString();
        private static readonly string UNCHECKED= CheckBoxState.UncheckedNormal.ToString();
        private static readonly string MIXED= CheckBoxState.MixedNormal.ToString();
        private bool _checkBoxes;
        private bool _tripleState;
        /// <summary>
        /// Selection saved while a label is being edited; null when no edit is pending.
        /// </summary>
        private TreeNode[] _labelEditingTreeNodes;

        #region Constructor, destructor

        public TripleStateTreeView()
        {
            CheckBoxState[] states = new CheckBoxState[] { CheckBoxState.UncheckedNormal, CheckBoxState.CheckedNormal, CheckBoxState.MixedNormal };
            var imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            foreach (CheckBoxState state in states)
            {
                imageList.Images.Add(state.ToString(), RenderStateImage(state));
            }
            StateImageList = imageList;
        }

        #endregion

        #region Protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (StateImageList != null)
                {
                    StateImageList.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // The selection is copied and cleared before base raises BeforeLabelEdit. If a handler
            // cancels, the saved nodes are selected again at once; otherwise OnAfterLabelEdit
            // restores them.
            _labelEditingTreeNodes = SelectedNodes.ToArray();
            ClearSelectedNodes();
            SelectedNode = null;
            base.OnBeforeLabelEdit(e);
            if (e.CancelEdit && _labelEditingTreeNodes != null)
            {
                foreach (TreeNode tn in _labelEditingTreeNodes)
                {
                    SelectNode(tn, true);
                }
                _labelEditingTreeNodes = null;
            }
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            if (_labelEditingTreeNodes != null)
            {
                foreach (TreeNode tn in _labelEditingTreeNodes)
                {
                    SelectNode(tn, true);
                }
                _labelEditingTreeNodes = null;
            }
            base.OnAfterLabelEdit(e);
        }
        #endregion

        #region Private methods

        private Image RenderStateImage(CheckBoxState checkBoxState)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                CheckBoxRenderer.DrawCheckBox(graphics, new Point(2, 2), checkBoxState);
                graphics.Save();
            }
            return bitmap;
        }
        #endregion

        #region Public methods

        public bool CheckBoxes
        {
            get { return _checkBoxes; }
            set
            {
                // An unchanged value returns early. A change recomputes every node, and turning
                // checkboxes off sets each key to an empty string so no box shows.
                if (_checkBoxes == value)
                {
                    return;
                }

                _checkBoxes = value;
                UpdateNodeStates();
            }
        }

        [DefaultValue(false)]
        public bool TripleState
        {
            get { return _tripleState; }
            set
            {
                if (_tripleState == value)
                {
                    return;
                }

                _tripleState = value;
                UpdateNodeStates();
            }
        }

        public bool IsNodeChecked(TreeNode node)
        {
            Constraints.ParameterNotNull(node, "node");
            // Only CHECKED counts: a mixed node reports false, and the node's Checked property is
            // not read.
            return node.StateImageKey == CHECKED;
        }

        public void CheckNode(TreeNode node, bool check)
        {
            Constraints.ParameterNotNull(node, "node");
            string state = check ? CHECKED : UNCHECKED;
            // Takes the same path as a click, with action Unknown, so descendants follow and
            // ancestors are recomputed.
            TakeNode(node, state, TreeViewAction.Unknown);
        }

        /// <summary>
        /// Hides the base property behind a private setter, so the keyed images built by the
        /// constructor cannot be replaced from outside.
        /// </summary>
        public new ImageList StateImageList
        {
            get
            {
                return base.StateImageList;
            }
            private set
            {
                base.StateImageList = value;
            }
        }
        #endregion

        protected void UpdateNodeStates()
        {
            foreach (TreeNode node in Nodes)
            {
                UpdateNodeStates(node);
            }
        }

        /// <summary>
        /// Iterative depth-first walk. Nodes are updated in reverse visiting order, so each parent
        /// reads its children's keys as updated by this pass.
        /// </summary>
        protected void UpdateNodeStates(TreeNode parent)
        {
            Stack<TreeNode> nodes = new Stack<TreeNode>();
            List<TreeNode> ordered = new List<TreeNode>();
            nodes.Push(parent);

            while (nodes.Count > 0)
            {
                TreeNode treeNode = nodes.Pop();
                ordered.Add(treeNode);

                foreach (TreeNode childNode in treeNode.Nodes.Cast<TreeNode>())
                {
                    nodes.Push(childNode);
                }
            }

            // Example: a root R with children A and B, and A1 under A, pops as R, B, A, A1.
            // Walking backwards updates A1, A, B and then R, so each node comes after all its
            // descendants.
            for (int i = ordered.Count - 1; i >= 0; i--)
            {
                UpdateNodeState(ordered[i]);
            }
        }

        protected void UpdateNodeState(TreeNode node)
        {
            if (_checkBoxes)
            {
                // A node without children keeps its own normalized key; a parent's key is then
                // replaced from its children's keys.
                node.StateImageKey = GetNodeState(node);

                if (node.Nodes.Count > 0)
                {
                    if (node.Nodes.Cast<TreeNode>().All(tn => GetNodeState(tn) == UNCHECKED))
                    {
                        node.StateImageKey = UNCHECKED;
                    }
                    else if (node.Nodes.Cast<TreeNode>().All(tn => GetNodeState(tn) == CHECKED))
                    {
                        node.StateImageKey = CHECKED;
                    }
                    else
                    {
                        // Checked and unchecked children together, or any mixed child, give MIXED
                        // with TripleState on and UNCHECKED with it off.
                        node.StateImageKey = _tripleState ? MIXED : UNCHECKED;
                    }
                }
            }
            else
            {
                node.StateImageKey = string.Empty;
            }
        }

        private string GetNodeState(TreeNode node)
        {
            // Keys other than the three states, including an empty key, read as UNCHECKED unless
            // the node's Checked property is true, in which case the key is returned as it is.
            string s = node.StateImageKey;
            return s == UNCHECKED || s == CHECKED || s == MIXED || node.Checked
                ? s
                : UNCHECKED;
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            // The expanded subtree is recomputed before AfterExpand subscribers run.
            UpdateNodeStates(node);
            base.OnAfterExpand(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            TreeNode node = SelectedNode;
            if (node == null)
            {
                return;
            }

            string nextState = GetNodeState(node);
            // Unchecked and mixed both go to checked, and checked goes to unchecked. Only Space
            // applies it, so Space on a mixed parent checks the parent and every descendant.
            nextState = (GetNodeState(node) == UNCHECKED || nextState == MIXED) ? CHECKED : UNCHECKED;

            if (e.KeyCode == Keys.Space)
            {
                TakeNode(node, nextState, TreeViewAction.ByKeyboard);
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            TreeNode node = e.Node;
            // The box sits left of the node image: w is the larger side of the first ImageList
            // image, or 0 without images. With 16 pixel images and Bounds.Left at 60, clicks at X
            // from 28 to 44 toggle the box.
            int w = ImageList == null || ImageList.Images.Count == 0 ? 0 : Math.Max(ImageList.Images[0].Height, ImageList.Images[0].Width);
            if (e.X <= node.Bounds.Left - w && e.X >= node.Bounds.Left - (w + 16))
            {
                string nextState = GetNodeState(node);
                nextState = nextState == UNCHECKED || nextState == MIXED ? CHECKED : UNCHECKED;

                TakeNode(e.Node, nextState, TreeViewAction.ByMouse);
            }
        }

        private void TakeNode(TreeNode treeNode, string state, TreeViewAction action)
        {
            TreeNode parent = treeNode.Parent;
            string oldState = GetNodeState(treeNode);

            // A node that already has the state raises no events but still cascades to its
            // children. A cancelled BeforeCheck returns before the children and ancestors are
            // touched.
            if (oldState != state)
            {
                var args = new TreeViewCancelEventArgs(treeNode, false, action);
                OnBeforeCheck(args);

                if (args.Cancel)
                {
                    return;
                }

                // With checkboxes off no key is set, yet AfterCheck is still raised.
                if (_checkBoxes)
                {
                    treeNode.StateImageKey = state;
                }

                OnAfterCheck(new TreeViewEventArgs(treeNode));
            }

            foreach (TreeNode childNode in treeNode.Nodes)
            {
                // Children get action Unknown, and each recursive call also recomputes all of its
                // own ancestors.
                TakeNode(childNode, state, TreeViewAction.Unknown);
            }

            // Walking up to the root recomputes each ancestor from its children, so checking the
            // last unchecked child turns its parent checked.
            while (parent != null)
            {
                UpdateNodeState(parent);
                parent = parent.Parent;
            }
        }
    }
}
