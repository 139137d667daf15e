/*
 * Hosts a set of sheets in a split view, with a tree on the left and the sheet controls stacked in
 * the right panel, where only the active one is visible. AddSheet records a sheet in the list it
 * shares with the ObjectSheetCollection and in a sheet-to-path map. It then tags the tree node for
 * the path with the sheet and adds the sheet's control, hidden unless it is the only sheet.
 * Selecting a node runs BeforeSelect, which may cancel through BeforeSheetChange, and then
 * AfterSelect, which swaps visibility, sets the active sheet and calls AfterSheetChange.
 * RemoveSheet undoes AddSheet and disposes the sheet; a node without a sheet shows the blank page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets {
    /// <summary>
    /// 层次化的属性单Container
    /// </summary>
    public partial class ObjectSheetContainerControl : UserControl {
        #region Private Fields

        /// <summary>
        /// 属性单集合
        /// </summary>
        private readonly ObjectSheetCollection m_SheetCollection;
        /// <summary>
        /// 当前激活的属性单
        /// </summary>
        private ISheet m_ActiveSheet;
        /// <summary>
        /// 用于SheetTree的ImageList
        /// </summary>
        private ImageList m_ImageList;

        /// <summary>
        /// 空白的PropertySheet
        /// </summary>
        private readonly Control m_blankPropertySheet = new PropertySheetBlankControl();

        /// <summary>
        /// 关联的属性单集合
        /// </summary>
        private readonly IList<ISheet> m_propertySheets = new List<ISheet>() ;
        /// <summary>
        /// 属性单对树节点路径的映射
        /// </summary>
        private readonly IDictionary<ISheet, String> m_propertySheetToNameMap = new Dictionary<ISheet, String>();
        #endregion

        /// <summary>
        /// <see cref="BeforeSelectSheetDelegate"/>
        /// </summary>
        [Browsable(false)]
        public BeforeSelectSheetDelegate BeforeSheetChange;
        /// <summary>
        /// <see cref="AfterSelectSheetDelegate"/>
        /// </summary>
        [Browsable(false)]
        public AfterSelectSheetDelegate AfterSheetChange;

        /// <summary>
        /// 创建一个<see cref="ObjectSheetContainerControl"/>的新实例
        /// </summary>
        public ObjectSheetContainerControl() {
            // Must run first, because m_split and m_SheetTree are created there and both the
            // collection setup and InitializeControls use them.
            this.InitializeComponent();

            // The collection gets this control and the very list instance that AddSheet and
            // RemoveSheet edit, so both see one set of sheets.
            m_SheetCollection = new ObjectSheetCollection(this, m_propertySheets);
            InitializeControls();
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeControls() {
            InitTreeView();

            // The blank page stays in the right panel for the control's lifetime and starts
            // hidden; AfterSelect shows it whenever the selected node carries no sheet.
            m_split.Panel2.Controls.Add(m_blankPropertySheet);
            m_blankPropertySheet.Dock = DockStyle.Fill;
            m_blankPropertySheet.Visible = false;
        }
        /// <summary>
        /// 初始化树控件
        /// </summary>
        private void InitTreeView() {
            // SearchNode splits paths from AddSheet and SelectPropertySheet on this separator, so
            // a path of A, a backslash and B means node B under top-level node A.
            m_SheetTree.PathSeparator = @"\";
            m_SheetTree.CheckBoxes = false;
            m_SheetTree.HideSelection = false;
            m_SheetTree.FullRowSelect = false;
            m_SheetTree.HotTracking = true;
            m_SheetTree.ShowPlusMinus = true;
            m_SheetTree.ShowLines = true;
            m_SheetTree.ShowRootLines = false;
            m_SheetTree.LabelEdit = false;
            // Both handlers are removed again in FinalTreeView during disposal.
            m_SheetTree.BeforeSelect += m_SheetTree_BeforeSelect;
            m_SheetTree.AfterSelect += m_SheetTree_AfterSelect;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(Boolean disposing) {
            if (disposing) {
                FinalizeControls();

                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 释放控件
        /// </summary>
        private void FinalizeControls() {
            // Only an image list this control built itself in the Icon overload of AddSheet is
            // disposed here; a list assigned through SheetTreeImageList is merely detached from
            // the tree.
            FinalTreeView();

            //释放解决方案树的图片列表
            if (m_ImageList != null) {
                m_ImageList.Images.Clear();
                m_ImageList.Dispose();
            }
        }
        /// <summary>
        /// 释放树控件
        /// </summary>
        private void FinalTreeView() {
            // Handlers come off before the nodes are cleared, so clearing cannot reach the select
            // handlers or the BeforeSheetChange and AfterSheetChange callbacks.
            m_SheetTree.AfterSelect -= m_SheetTree_AfterSelect;
            m_SheetTree.BeforeSelect -= m_SheetTree_BeforeSelect;

            m_SheetTree.Nodes.Clear();
            m_SheetTree.ImageList = null;
        }

        /// <summary>
        /// 属性单集合
        /// </summary>
        [Browsable(false)]
        public ObjectSheetCollection Sheets { get { return m_SheetCollection; } }

        /// <summary>
        /// 是属性单的树视图的图片列表,如果你需要改变他,请设置他，不能操作返回值
        /// </summary>
        /// <value>The sheet tree image list.</value>
        [Browsable(false)]
        public ImageList SheetTreeImageList {
            // Setting this replaces the tree's list; once a list is present, AddSheet(Icon)
            // appends to it instead of creating its own.
            get { return m_SheetTree.ImageList; }
            set { m_SheetTree.ImageList = value; }
        }
        /// <summary>
        /// 是当前选中的属性单
        /// </summary>
        [Browsable(false)]
        public ISheet ActiveSheet => m_ActiveSheet;

        /// <summary>
        /// 增加属性单
        /// </summary>
        /// <param name="propertySheet">Property sheet.</param>
        /// <param name="path">将属性单指定到的路径</param>
        /// <param name="iconId">图片的Id</param>
        internal void AddSheet(ISheet propertySheet, String path, Int32 iconId) {
            //加入集合
            m_propertySheets.Add(propertySheet);
            //增加关系对应
            m_propertySheetToNameMap[propertySheet] = path;

            //TreeView修改
            TreeNode node = SearchNode(path);
            // SearchNode creates any missing path nodes, so the node always exists; if a node
            // already sits at this path, its Tag and icon are replaced by this sheet.
            node.Tag = propertySheet;
            node.ImageIndex = iconId;
            node.SelectedImageIndex = iconId;
            m_split.SuspendLayout();
            // Only for the first sheet is its node selected, which runs AfterSelect and makes it
            // active and visible unless BeforeSheetChange cancels. Each later sheet is added
            // hidden and waits for its node to be selected. For example, adding A and then B
            // leaves A shown and B hidden.
            try {
                //PropertySheet修改
                
                //只有一个属性单的情况下才进行Control操作
                if (m_propertySheets.Count > 1) {
                    //隐藏
                    propertySheet.SheetControl.Visible = false;
                } else {
                    //选中
                    m_SheetTree.SelectedNode = node;
                }
                // Scrolls the right panel back to its top-left before the control is added;
                // AfterSelect later positions controls relative to this scroll position.
                m_split.Panel2.AutoScrollPosition = new Point();
                m_split.Panel2.Controls.Add(propertySheet.SheetControl);
            }
            finally {
                // Matches the SuspendLayout on m_split above and runs even if adding the control
                // throws.
                m_split.ResumeLayout();
            }
        }
        /// <summary>
        /// 增加属性单
        /// </summary>
        /// <param name="propertySheet">Property sheet.</param>
        /// <param name="path">将属性单指定到的路径</param>
        /// <param name="icon">图片</param>
        internal void AddSheet(ISheet propertySheet, String path, Icon icon) {
            // A 16x16, 24-bit list is created only when the tree has none. It is kept in
            // m_ImageList so FinalizeControls can dispose it.
            if (m_SheetTree.ImageList == null) {
                m_ImageList = new ImageList {
                    ColorDepth = ColorDepth.Depth24Bit,
                    ImageSize = new Size(16, 16),
                    TransparentColor = Color.Transparent
                };
                m_SheetTree.ImageList = m_ImageList;
            }
            //先增加到列表里
            m_SheetTree.ImageList.Images.Add(icon);
            // The icon just added is the last image, so its index is Count - 1. For example, with
            // two images already present, the new icon gets index 2.
            AddSheet(propertySheet, path, m_SheetTree.ImageList.Images.Count - 1);
        }

        /// <summary>
        /// 移除属性单
        /// </summary>
        /// <param name="index">移除属性单的位置</param>
        internal void RemoveSheet(int index) {
            // index counts positions in m_propertySheets, which is the AddSheet order less earlier
            // removals; an index out of range throws from the list before anything changes.
            ISheet propertySheet = m_propertySheets[index];
            m_propertySheets.RemoveAt(index);
            // Removing the active sheet clears m_ActiveSheet but neither selects another sheet nor
            // shows the blank page.
            if (m_ActiveSheet == propertySheet) {
                m_ActiveSheet = null;
            }
            m_propertySheetToNameMap.Remove(propertySheet);
            //PropertySheet修改
            m_split.SuspendLayout();
            try {
                m_split.Panel2.Controls.Remove(propertySheet.SheetControl);
            }
            finally {
                m_split.ResumeLayout();
            }
            //TreeView修改
            propertySheet.Dispose();

            // Only the node tagged with this sheet is removed, along with its subtree; its parent
            // path nodes stay in the tree.
            RemovePropertySheetFromTree(propertySheet, m_SheetTree.Nodes);
        }
        /// <summary>
        /// 删除树节点
        /// </summary>
        /// <param name="propertySheet">Property sheet.</param>
        private static void RemovePropertySheetFromTree(ISheet propertySheet, TreeNodeCollection nodeCollection) {
            // Depth-first walk: at each level the first node tagged with the sheet is removed and
            // the loop at that level stops, with break ending the enumeration of the collection
            // just changed. Otherwise each node's children are searched in turn.
            foreach (TreeNode node in nodeCollection) {
                if (node.Tag == propertySheet) {
                    nodeCollection.Remove(node);
                    break;
                }
                RemovePropertySheetFromTree(propertySheet, node.Nodes);
            }
        }

        /// <summary>
        /// 搜索节点，如果没有，就建立
        /// </summary>
        /// <param name="path">搜索的路径</param>
        /// <returns>对应路径的树节点</returns>
        private TreeNode SearchNode(String path) {
            TreeNode currentNode = null;
            // For example, a path of General, a backslash and Author yields two segments. With
            // StringSplitOptions.None, an empty path yields one empty segment, and two adjacent
            // separators produce an empty-named node.
            String[] nodesPath = path.Split(new[] { m_SheetTree.PathSeparator }, StringSplitOptions.None);
            TreeNodeCollection nodeCollection = m_SheetTree.Nodes;
            foreach (String name in nodesPath) {
                Boolean isFind = false;
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (TreeNode node in nodeCollection) {
                    // Names match by ordinal, case-sensitive comparison of the node text, and the
                    // first match at a level is followed.
                    if (!node.Text.Equals(name)) {
                        continue;
                    }
                    nodeCollection = node.Nodes;
                    currentNode = node;
                    isFind = true;
                    break;
                }
                if (!isFind) {
                    // A missing segment is created with the segment as both key and text,
                    // expanded, and becomes the parent of the remaining segments. For example,
                    // with only A present, A\B\C reuses A and creates B and then C.
                    currentNode = nodeCollection.Add(name, name);
                    nodeCollection = currentNode.Nodes;
                    currentNode.Expand();
                }
            }
            // This is the node of the last segment. It is never null, because Split with
            // StringSplitOptions.None yields at least one segment.
            return currentNode;
        }

        /// <summary>
        /// 让指定路径的属性单被选中
        /// </summary>
        /// <param name="path">树路径,例如:通常约定"通用\作者信息"</param>
        public void SelectPropertySheet(String path) {
            // Beyond this check, an unknown path is not rejected: its nodes are created and
            // selected, and AfterSelect then shows the blank page because they hold no sheet.
            Constraints.ParameterNotNullOrEmpty(path, "path");
            TreeNode node = SearchNode(path);
            m_SheetTree.SelectedNode = node;
        }

        #region Events Handler
        /// <summary>
        /// 在切换前触发
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void m_SheetTree_BeforeSelect(Object sender, TreeViewCancelEventArgs e) {
            // If the node's Tag equals the active sheet, the switch goes ahead without asking
            // BeforeSheetChange. This includes a sheet-less node while no sheet is active, because
            // both values are null.
            if ((e.Node != null) && (e.Node.Tag == ActiveSheet)) {
                return;
            }
            //没有委托什么都不做
            if (BeforeSheetChange == null) {
                return;
            }
            //判断是否需要取消选择
            e.Cancel = BeforeSheetChange(ActiveSheet, (e.Node == null) ? null : e.Node.Tag as ISheet);
        }
        /// <summary>
        /// 在切换后触发
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void m_SheetTree_AfterSelect(Object sender, TreeViewEventArgs e) {
            //根节点
            if (e.Node == null || e.Node.Tag == null) {
                // With no node, or a path node without a sheet, selected, the blank page is shown
                // and there is no active sheet.
                m_blankPropertySheet.Visible = true;
                // Hiding the previous control and clearing m_ActiveSheet leaves only the blank
                // page visible; AfterSheetChange is not called in this case.
                if (ActiveSheet != null) {
                    ActiveSheet.SheetControl.Visible = false;
                }

                m_ActiveSheet = null;
                return;
            }
            m_blankPropertySheet.Visible = false;
            //不是根节点
            var newSheet = (ISheet)e.Node.Tag;
            // Reselecting the active sheet's node changes no visibility and raises no
            // AfterSheetChange.
            if (newSheet == ActiveSheet) {
                return;
            }

            // AutoScrollPosition reports the negated scroll offset. With the panel scrolled down
            // 40 pixels it is (0, -40), so the control is placed at the origin of the scrolled
            // content rather than at the visible top.
            newSheet.SheetControl.Location = m_split.Panel2.AutoScrollPosition;
            newSheet.SheetControl.Visible = true;
            if (ActiveSheet != null) {
                ActiveSheet.SheetControl.Visible = false;
            }

            // Set before the callback, so AfterSheetChange and ActiveSheet both see the new sheet.
            m_ActiveSheet = newSheet;
            //没有委托什么都不做
            if (AfterSheetChange == null) {
                return;
            }
            AfterSheetChange(ActiveSheet);
        }
        #endregion
    }
}
