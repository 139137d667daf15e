/*
 * A Windows Forms control for picking tags from a server: the user browses a branch tree, lists
 * the tags of one branch or of a branch and all its sub branches, checks tags into an editable
 * grid of selected tags, sets their data types and validates them. Every server call goes through
 * an ISelectOPCTagsCallback and runs on the worker thread m_thread, and results return to the UI
 * thread through BeginInvoke into the completion handlers. A branch's tags load only when first
 * needed; a null Branch.Items means "not loaded yet". m_selectedTags backs the virtual grid, and
 * after a tag load it holds the same Item objects as the branch lists, so IsSelected drives the
 * check images in both views. m_isStop makes event handlers and background loads do nothing while
 * the tree is being replaced and after disposal begins.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;

#endregion

namespace Ralvatix.Clients.OPCHDAClient.Design
{
    /// <summary>
    /// Represents a control for selecting tags from an OPC server.
    /// </summary>
    public class SelectOPCTagsControl: UserControl
    {
        #region Private Fields

        /// <summary>
        /// Read only by EnsureCallback, and only when no callback was supplied, to build the
        /// default SelectOPCTagsCallback.
        /// </summary>
        private string m_computerName = string.Empty;
        private OPCServerInfo m_serverInfo;
        /// <summary>
        /// Stays an empty placeholder until a branch refresh succeeds. RefreshBranchesCompleted
        /// then replaces it with a root whose Items is an empty list and whose SubBranches is the
        /// loaded tree.
        /// </summary>
        private Branch m_rootBranch = new Branch(string.Empty);
        /// <summary>
        /// Shared by the code that opens a wait dialog and the completion handler that closes it.
        /// Each refresh or validation assigns a new dialog here, so the handler closes whichever
        /// dialog was opened last.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;
        /// <summary>
        /// True while RefreshBranches has its modal dialog up, and from Dispose onward. The tree
        /// selection handler, RefreshItemsAsync and the completion handlers check it and return
        /// early.
        /// </summary>
        private bool m_isStop = false;

        /// <summary>
        /// Row i of the virtual grid shows m_selectedTags[i]. The grid always has one more row than
        /// this list, the new-entry row. Entries matched by FullId during a tag load become the
        /// same objects as in the branch lists.
        /// </summary>
        private readonly List<Item> m_selectedTags = new List<Item>();
        /// <summary>
        /// Either assigned through Callback or created on the worker thread by EnsureCallback the
        /// first time the server is used.
        /// </summary>
        private ISelectOPCTagsCallback m_callback;
        /// <summary>
        /// Set only when EnsureCallback created the callback itself. CloseCallback disposes it only
        /// in that case, so a callback passed in through Callback is left to whoever supplied it.
        /// </summary>
        private bool m_needDisposeCallback = false;
        /// <summary>
        /// Runs every server call (branch load, tag load, validation) off the UI thread through
        /// BeginInvoke. Dispose also runs CloseCallback on it.
        /// </summary>
        private WorkerThread m_thread = new WorkerThread("Ralvatix.Clients.OPCHDAClient.Design.SelectOPCTagsControl");
        #endregion

        #region Designer Fields

        private IContainer components;
        private GroupBox m_groupBox;
        private ToolBar m_commandsToolBar;
        private ToolBar m_selectedTagsToolBar;
        private SplitContainer m_mainSplit;
        private SplitContainer m_treeAndListSplit;
        private TreeView m_branchesTreeView;
        private DataGridView m_selectedTagsDataGridView;
        private Label m_banchesLabel;
        private Label m_tagsLabel;
        private Label m_selectedTagsLabel;
        private ListView m_tagsListView;
        private ColumnHeader m_nameColumnHeader;
        private ColumnHeader m_fullNameColumnHeader;
        private ToolBarButton m_refreshAllButton;
        private ToolBarButton m_showTagsInSubbranchesButton;
        private ToolBarButton m_separator1;
        private Panel m_commandsToolbarPanel;
        private ImageList m_commandsToolBarImageList;
        private Panel m_selectedTagsToolbarPanel;
        private ToolBarButton m_selectedTagsSelectAllButton;
        private ToolBarButton m_removeSelectedButton;
        private Panel m_listCommandsToolbarPanel;
        private ToolBar m_listCommandsToolBar;
        private ToolBarButton m_selectByMaskButton;
        private ToolBarButton m_checkSelectedButton;
        private ToolBarButton m_selectAllButton;
        private ToolBarButton m_uncheckSelectedButton;
        private ToolBarButton m_seperator2;
        private ProgressBar m_updateListProgressBar;
        private ToolBarButton m_selectedTagsSelectByMaskButton;
        private ToolBarButton m_checkAllButton;
        private ToolBarButton m_uncheckAllButton;
        private ToolBarButton m_seperator4;
        private ImageList m_tagsListStateImageList;
        private ToolBarButton m_removeAllButton;
        private ToolBarButton m_separator4;
        private ToolBarButton m_validateButton;
        private ToolBarButton m_separator5;
        private ToolBarButton m_separator6;
        private ToolBarButton m_selectTypeButton;
        private DataGridViewTextBoxColumn m_nameColumn;
        private DataGridViewComboBoxColumn m_dataTypeColumn;

        #endregion

        /// <summary>
        /// Raised on the UI thread whenever loading the branch tree throws, after the wait dialog
        /// closes. This includes refreshes started from the toolbar, not just the first load on
        /// Load.
        /// </summary>
        public event EventHandler OnInitialRefreshCompletedWithError;
        #region Constructors

        /// <summary>
        /// Initializes control instance.
        /// </summary>
        public SelectOPCTagsControl()
        {
            // The data type combo column takes its list from OPCItemTypeHelper.GetNames. Cells
            // show GetDisplayName of an item's type, and edits are mapped back with GetTypeId in
            // CellValuePushed.
            InitializeComponent();

            m_dataTypeColumn.Items.AddRange(OPCItemTypeHelper.GetNames());
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Server information.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OPCServerInfo ServerInfo
        {
            // Passed to SelectOPCTagsCallback only if EnsureCallback has to create one. Changing
            // it later has no effect once a callback exists.
            get { return m_serverInfo; }
            set { m_serverInfo = value; }
        }

        /// <summary>
        /// Compuer name.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ComputerName
        {
            get { return m_computerName; }
            set { m_computerName = value; }
        }

        /// <summary>
        /// Callback instance.if set , the ComputerName and ServerInfo become invalid 
        /// </summary>
        public ISelectOPCTagsCallback Callback
        {
            // Write-only. Once set, EnsureCallback never builds its own callback, so ComputerName
            // and ServerInfo are ignored. It must be assigned before the first server call to take
            // effect.
            set { m_callback = value; }
        }

        /// <summary>
        /// Selected tags count.
        /// </summary>
        [Browsable(false)]
        public int SelectedTagsCount
        {
            // Counts every row in the grid except the new-entry row, including rows the user typed
            // in that may still lack a name.
            get { return m_selectedTags.Count; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets selected items.
        /// </summary>
        /// <param name="items">Selected items.</param>
        public void SetSelectedOPCItems(OPCHDATagItem[] items)
        {
            // Replaces the whole selection. These new Items are not linked to any branch; a later
            // tag load links each one to the branch item whose FullId is equal.
            m_selectedTags.Clear();
            m_selectedTags.Capacity = items.Length;

            for (int ii = 0; ii < items.Length; ii++)
            {
                Item item = new Item();
                OPCHDATagItem temp = items[ii];
                temp.FullId = items[ii].FullId;

                // The short name is not known here, so Id takes the full id as well.
                item.Id = temp.FullId;
                item.FullId = temp.FullId;
                // The requested data type arrives as an int and is cast directly to OPCItemType;
                // GetSelectedOPCItems casts it back the same way.
                item.TypeId = (OPCItemType)temp.RequestedDataType;
                item.IsSelected = true;

                m_selectedTags.Add(item);
            }

            // Resizes the grid to Count + 1 rows and updates the count label, then the repaint
            // pulls cell values through CellValueNeeded.
            UpdateSelectedTagsListViewSize();
            m_selectedTagsDataGridView.Invalidate();
        }

        /// <summary>
        /// Gets selected items.
        /// </summary>
        public OPCHDATagItem[] GetSelectedOPCItems()
        {
            // Builds a new OPCHDATagItem for each entry in grid order. Rows the user added by hand
            // are included with whatever name and type they currently hold.
            OPCHDATagItem[] items = new OPCHDATagItem[m_selectedTags.Count];

            for (int ii = 0; ii < m_selectedTags.Count; ii++)
            {
                OPCHDATagItem temp = new OPCHDATagItem();

                temp.FullId = m_selectedTags[ii].FullId;
                temp.RequestedDataType = (int)m_selectedTags[ii].TypeId;
                temp.Id = m_selectedTags[ii].Id;
                
                items[ii] = temp;
            }

            return items;
        }

        #endregion

        #region UI Event Handlers

        private void OnLoad(object sender, EventArgs e)
        {
            // Determine if control is being rendered within VS designer
            bool inDesigner =
                (
                    (Site != null) && 
                    (Site.DesignMode == true)
                );

            // In the designer no server access happens. At run time the branch tree loads here,
            // blocking behind a modal wait dialog.
            if (inDesigner == false)
            {
                RefreshBranches();
            }
        }

        /// <summary>
        /// Handles ButtonClick events for command toolbar.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            // Commits any cell being edited first, so CellValuePushed writes it into
            // m_selectedTags before the command runs.
            m_selectedTagsDataGridView.EndEdit();

            if (e.Button == m_refreshAllButton)
            {
                // A refresh rebuilds every tree node, so the current node is remembered before
                // RefreshBranches and selected again afterwards through UpdateTagsTreeUtils.
                UpdateTagsTreeUtils.RememberCurrentSelectNode(m_branchesTreeView);
                RefreshBranches();
                UpdateTagsTreeUtils.SelectOldCurrentNode(m_branchesTreeView);
            }
            else if (e.Button == m_showTagsInSubbranchesButton)
            {
                if (m_branchesTreeView.SelectedNode != null)
                {
                    Branch branch = (Branch)m_branchesTreeView.SelectedNode.Tag;

                    // The toggle button's Pushed state picks between listing only this branch's
                    // own tags and listing the whole subtree.
                    if (m_showTagsInSubbranchesButton.Pushed == false)
                    {
                        ShowItemsInBranch(branch);
                    }
                    else
                    {
                        ShowItemsInBranchThrowAllLevels(branch);
                    }
                }
            }
        }

        /// <summary>
        /// Handles ButtonClick events for tags list toolbar.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnListCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            m_selectedTagsDataGridView.EndEdit();
            if (e.Button == m_selectByMaskButton)
            {
                using (EnterWildCardDialog dialog = new EnterWildCardDialog())
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        using (new AutoWaitCursor())
                        {
                            // The tags list runs in virtual mode, so selection is managed through
                            // SelectedIndices rather than through item objects.
                            ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;

                            indices.Clear();

                            for (int ii = 0; ii < m_tagsListView.VirtualListSize; ii++)
                            {
                                int index = 0;

                                // Subitem 0 holds the tag's Id and subitem 1 its FullId, as filled
                                // in by OnTagsListViewRetrieveVirtualItem.
                                if (dialog.IsSelectByName == false)
                                {
                                    index = 1;
                                }

                                // Reading Items[ii] raises RetrieveVirtualItem for every row. In
                                // subtree mode each of those calls walks the branch tree from the
                                // start.
                                if (RegexUtilities.IsMatchWildCard(dialog.Mask, m_tagsListView.Items[ii].SubItems[index].Text, RegexOptions.None))
                                {
                                    indices.Add(ii);
                                }
                            }
                        }
                    }
                }

                m_tagsListView.Focus();
            }
            else if (e.Button == m_selectAllButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;

                    indices.Clear();

                    for (int ii = 0; ii < m_tagsListView.VirtualListSize; ii++)
                    {
                        indices.Add(ii);
                    }
                }

                m_tagsListView.Focus();
            }
            else if (e.Button == m_checkSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;

                    // Only unchecked items are added, so pressing the button twice does not put an
                    // Item into m_selectedTags twice.
                    for (int ii = 0; ii < indices.Count; ii++)
                    {
                        Item item = (Item)m_tagsListView.Items[indices[ii]].Tag;

                        if (item.IsSelected == false)
                        {
                            AddToSelected(item);
                        }
                    }

                    // The repaint makes the list fetch its rows again so the state images reflect
                    // the new IsSelected values. The grid is then resized to the new count.
                    m_tagsListView.Invalidate();
                    UpdateSelectedTagsListViewSize();
                    m_selectedTagsDataGridView.Invalidate();
                }

                m_tagsListView.Focus();
            }
            else if (e.Button == m_uncheckSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;

                    for (int ii = 0; ii < indices.Count; ii++)
                    {
                        Item item = (Item)m_tagsListView.Items[indices[ii]].Tag;

                        if (item.IsSelected == true)
                        {
                            RemoveFromSelected(item);
                        }
                    }

                    m_tagsListView.Invalidate();
                    UpdateSelectedTagsListViewSize();
                    m_selectedTagsDataGridView.Invalidate();
                }

                m_tagsListView.Focus();
            }
            else if (e.Button == m_checkAllButton)
            {
                using (new AutoWaitCursor())
                {
                    // Walks every row currently listed, which means the whole subtree when subtree
                    // mode is on. Each row's Tag is the Item that RetrieveVirtualItem attached to
                    // it.
                    for (int ii = 0; ii < m_tagsListView.VirtualListSize; ii++)
                    {
                        Item item = (Item)m_tagsListView.Items[ii].Tag;

                        if (item.IsSelected == false)
                        {
                            AddToSelected(item);
                        }
                    }

                    m_tagsListView.Invalidate();
                    UpdateSelectedTagsListViewSize();
                    m_selectedTagsDataGridView.Invalidate();
                }

                m_tagsListView.Focus();
            }
            else if (e.Button == m_uncheckAllButton)
            {
                using (new AutoWaitCursor())
                {
                    for (int ii = 0; ii < m_tagsListView.VirtualListSize; ii++)
                    {
                        Item item = (Item)m_tagsListView.Items[ii].Tag;

                        if (item.IsSelected == true)
                        {
                            // RemoveFromSelected matches by FullId and clears IsSelected on the
                            // list's item.
                            RemoveFromSelected(item);
                        }
                    }
                }

                UpdateSelectedTagsListViewSize();
                m_selectedTagsDataGridView.Invalidate();
                m_tagsListView.Invalidate();
                m_tagsListView.Focus();
            }
        }

        /// <summary>
        /// Handles ButtonClick events for selected tags toolbar.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            // Write pending edit changes to source before doing anything else
            m_selectedTagsDataGridView.EndEdit();

            // The mask is matched against each selected tag's FullId. Rows that don't match are
            // deselected, so the result replaces the previous selection instead of adding to it.
            if (e.Button == m_selectedTagsSelectByMaskButton)
            {
                using (EnterWildCardDialog dialog = new EnterWildCardDialog(true))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        using (new AutoWaitCursor())
                        {
                            for (int ii = 0; ii < m_selectedTags.Count; ii++)
                            {
                                if (RegexUtilities.IsMatchWildCard(dialog.Mask, m_selectedTags[ii].FullId, RegexOptions.None))
                                {
                                    m_selectedTagsDataGridView.Rows[ii].Selected = true;
                                }
                                else
                                {
                                    m_selectedTagsDataGridView.Rows[ii].Selected = false;
                                }
                            }
                        }
                    }
                }
            }
            else if (e.Button == m_selectedTagsSelectAllButton)
            {
                using (new AutoWaitCursor())
                {
                    m_selectedTagsDataGridView.SelectAll();
                }
            }
            else if (e.Button == m_removeSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    // A grid with only the new-entry row has nothing to remove. The loop below
                    // also stops before that last row.
                    if (m_selectedTagsDataGridView.Rows.Count > 1)
                    {
                        // Items are gathered first and removed afterwards, because removing inside
                        // the loop would shift the row-to-index mapping. Example: rows 0 and 1
                        // selected; removing row 0 first would make row 1's tag become index 0.
                        List<Item> indices = new List<Item>(m_selectedTags.Count);

                        for (int ii = 0; ii < m_selectedTagsDataGridView.Rows.Count - 1; ii++)
                        {
                            if (m_selectedTagsDataGridView.Rows[ii].Selected == true)
                            {
                                indices.Add(m_selectedTags[ii]);
                            }
                        }

                        foreach (Item item in indices)
                        {
                            RemoveFromSelected(item);
                        }
                    }
                }

                UpdateSelectedTagsListViewSize();
                m_tagsListView.Invalidate();
                m_selectedTagsDataGridView.Invalidate();
            }
            else if (e.Button == m_selectTypeButton)
            {
                // The type dialog opens only if some real tag row is selected. Example: 3 tags
                // give 4 rows; if only row 3, the new-entry row, is selected, nothing happens.
                if (m_selectedTagsDataGridView.SelectedRows.Count != 0 &&
                    (m_selectedTagsDataGridView.SelectedRows.Count != 1 ||
                    m_selectedTagsDataGridView.SelectedRows[0].Index != m_selectedTagsDataGridView.Rows.Count - 1))
                {
                    using (SelectOPCItemTypeDialog dialog = new SelectOPCItemTypeDialog())
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            using (new AutoWaitCursor())
                            {
                                OPCItemType type = dialog.OPCItemType;

                                // The chosen type goes to every selected row that has an entry;
                                // the new-entry row is past the list and is never reached.
                                for (int ii = 0; ii < m_selectedTags.Count; ii++)
                                {
                                    if (m_selectedTagsDataGridView.Rows[ii].Selected == true)
                                    {
                                        m_selectedTags[ii].TypeId = type;
                                    }
                                }
                            }
                        }
                    }

                    m_selectedTagsDataGridView.Invalidate();
                }
            }
            else if (e.Button == m_removeAllButton)
            {
                // IsSelected is cleared before the list is emptied. The tags list shares these
                // Item objects, so its check images turn off after the Invalidate below.
                for (int ii = 0; ii < m_selectedTags.Count; ii++)
                {
                    m_selectedTags[ii].IsSelected = false;
                }

                m_selectedTags.Clear();
                UpdateSelectedTagsListViewSize();
                m_tagsListView.Invalidate();
                m_selectedTagsDataGridView.Invalidate();
            }
            else if (e.Button == m_validateButton)
            {
                // The items to check are copied on the UI thread before going to the worker.
                // ShowDialog blocks here until ValidateItemsCompleted closes the dialog.
                using (m_waitDialog = new WaitAsyncOperationDialog())
                {
                    m_waitDialog.IsCancelButtonVisible = false;
                    m_waitDialog.WaitDescription = Resources.Strings.WaitForValidateOPCItems;

                    m_thread.BeginInvoke(new Action<OPCHDATagItem[]>(ValidateItemsAsync), GetSelectedOPCItems());
                    m_waitDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Handles RetrieveVirtualItem events for tags list view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnTagsListViewRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Must create empty item first to support auto sizing
            e.Item = new ListViewItem(new string[] { "", "" });

            // With no branch selected, or before its tags are loaded, the placeholder row with two
            // empty cells is shown.
            if (m_branchesTreeView.SelectedNode == null)
            {
                return;
            }

            Branch branch = (Branch)m_branchesTreeView.SelectedNode.Tag;

            if (branch.Items == null)
            {
                return;
            }

            Item item = null;

            // Own-tags mode indexes straight into branch.Items. Subtree mode finds the row by its
            // position in the flattened order, which takes time linear in that position.
            if (m_showTagsInSubbranchesButton.Pushed == false)
            {
                if (e.ItemIndex < branch.Items.Count)
                {
                    item = branch.Items[e.ItemIndex];
                }
            }
            else
            {
                if (FindItemByIndexInBranchThrowAllLevels(branch, e.ItemIndex, out item) == false)
                {
                    item = null;
                }
            }

            if (item != null)
            {
                e.Item = new ListViewItem(new string[] { item.Id, item.FullId });
                e.Item.Tag = item;
                // State image 0 is the unchecked icon and 1 is the checked icon, in the order of
                // m_tagsListStateImageList.
                e.Item.StateImageIndex = item.IsSelected == false ? 0 : 1;
            }
        }

        /// <summary>
        /// Handles Click events for tags list view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnTagsListViewClick(object sender, EventArgs e)
        {
            // The hit test uses the current mouse position. Only clicks on the state image toggle
            // the tag, so clicking a row's text only selects it.
            ListViewHitTestInfo info = m_tagsListView.HitTest(m_tagsListView.PointToClient(Control.MousePosition));

            if (info.Location == ListViewHitTestLocations.StateImage && info.Item != null)
            {
                ListViewItem item = info.Item;
                Item tag = (Item)item.Tag;

                // Toggling follows the Item's own flag: a checked tag is removed from the
                // selection by FullId, an unchecked one is appended.
                if (tag.IsSelected == true)
                {
                    RemoveFromSelected(tag);
                }
                else
                {
                    AddToSelected(tag);

                }

                // Only the clicked row is repainted, but the whole grid is resized because its row
                // count changed.
                m_tagsListView.Invalidate(item.Bounds);
                UpdateSelectedTagsListViewSize();
                m_selectedTagsDataGridView.Invalidate();
            }
        }

        /// <summary>
        /// Handles AfterSelect events for branches tree view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnBranchesTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selection changes while RefreshBranches replaces the tree are ignored, so no tag
            // loads start against branches that are about to be thrown away.
            if (m_isStop == true)
            {
                return;
            }

            // Each tree node's Tag is the Branch it was built from in RefreshBranchesCompleted.
            Branch branch = (Branch)e.Node.Tag;

            if (m_showTagsInSubbranchesButton.Pushed == false)
            {
                ShowItemsInBranch(branch);
            }
            else
            {
                ShowItemsInBranchThrowAllLevels(branch);
            }
        }

        /// <summary>
        /// Handles ValueNeeded events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The new-entry row has index Count and gets no value here; it shows what
            // DefaultValuesNeeded put in.
            if (e.RowIndex < m_selectedTags.Count)
            {
                if (e.ColumnIndex == 0)
                {
                    e.Value = m_selectedTags[e.RowIndex].FullId;
                }
                else if (e.ColumnIndex == 1)
                {
                    e.Value = OPCItemTypeHelper.GetDisplayName(m_selectedTags[e.RowIndex].TypeId);
                }
            }
        }
        
        /// <summary>
        /// Handles ValuePushed events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < m_selectedTags.Count)
            {
                if (e.ColumnIndex == 0)
                {
                    // Editing the name changes only FullId. Id keeps its old value, so the tags
                    // list and the grid can then show different names for the same object.
                    m_selectedTags[e.RowIndex].FullId = (string)e.Value;
                }
                else if (e.ColumnIndex == 1)
                {
                    // The combo cell hands back the display text, which GetTypeId turns into the
                    // enum value stored on the Item.
                    m_selectedTags[e.RowIndex].TypeId = OPCItemTypeHelper.GetTypeId((string)e.Value);
                }
            }
        }

        /// <summary>
        /// Handles BeginEdit events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
        }

        /// <summary>
        /// Handles DefaultValuesNeeded events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewDefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // A new row starts with an empty name and the Empty type. UserAddedRow creates the
            // matching Item with the same values.
            e.Row.Cells[0].Value = string.Empty;
            e.Row.Cells[1].Value = OPCItemTypeHelper.GetDisplayName(OPCItemType.Empty);
        }

        /// <summary>
        /// Handles Validating events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Rows that have no entry in m_selectedTags are not checked.
            if (e.RowIndex >= m_selectedTags.Count)
            {
                return;
            }

            if (e.ColumnIndex == 0)
            {
                // An empty name is refused with a warning. Setting Cancel keeps the user in the
                // cell until a name is typed.
                if (((string)e.FormattedValue).Length == 0)
                {
                    MessageBox.Show(
                        Resources.Strings.ErrorEnterTagName,
                        HostConfiguration.Instance.Name,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1,
                        UIUtilities.CreateMessageBoxOptions(this));

                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Handles UserAddedRow events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Raised when the user starts typing in the new-entry row. Appending an Item keeps
            // m_selectedTags in step with the grid rows, so CellValuePushed has an entry to write
            // into.
            Item item = new Item();

            item.Id = string.Empty;
            item.FullId = string.Empty;
            item.TypeId = OPCItemType.Empty;

            m_selectedTags.Add(item);
        }

        /// <summary>
        /// Handles UserDeletingRow events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewUserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // A regular row removes its own entry, matched by FullId through RemoveFromSelected.
            if (e.Row.Index < m_selectedTags.Count)
            {
                RemoveFromSelected(m_selectedTags[e.Row.Index]);
            }
            else if (e.Row.Index == m_selectedTags.Count && e.Row.Index != 0)
            {
                RemoveFromSelected(m_selectedTags[e.Row.Index - 1]);
            }
        }

        /// <summary>
        /// Handles DataError events for selected tags data grid view.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnSelectedTagsDataGridViewDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the items in branch.
        /// </summary>
        /// <param name="branch">The branch.</param>
        private void ShowItemsInBranchThrowAllLevels(Branch branch)
        {
            // Gathers every branch in the subtree whose tags are still unloaded. If there are any,
            // the worker loads them, and RefreshItemsComplete calls this method again to show the
            // final count.
            List<Branch> needRefresh = new List<Branch>();
            GetBranchesNeedRefreshRecursive(branch, needRefresh);

            if (needRefresh.Count > 0)
            {
                m_thread.BeginInvoke(new Action<List<Branch>>(RefreshItemsAsync), needRefresh);
            }
            else
            {
                // Everything is loaded, so the list size is the total tag count over the subtree.
                UpdateTagsListViewSize(GetItemsCountInBranchThrowAllLevelsRecursive(branch));
            }
        }

        /// <summary>
        /// Updates the tags list view.
        /// </summary>
        /// <param name="branch">The branch.</param>
        private void ShowItemsInBranch(Branch branch)
        {
            // Loads lazily: an unloaded branch is fetched on the worker, and RefreshItemsComplete
            // comes back here once its Items are set.
            if (branch.Items == null)
            {
                List<Branch> needRefresh = new List<Branch>();
                needRefresh.Add(branch);

                m_thread.BeginInvoke(new Action<List<Branch>>(RefreshItemsAsync), needRefresh);

            }
            else
            {
                UpdateTagsListViewSize(branch.Items.Count);
            }
        }

        /// <summary>
        /// Gets the branches need refresh recursive.
        /// </summary>
        /// <param name="branch">The branch.</param>
        /// <param name="needRefresh">The need refresh.</param>
        private static void GetBranchesNeedRefreshRecursive(Branch branch, List<Branch> needRefresh)
        {
            // Depth first, parents before children, so the first entry in needRefresh is the
            // branch itself when it is unloaded.
            if (branch.Items == null)
            {
                needRefresh.Add(branch);
            }

            foreach (Branch item in branch.SubBranches)
            {
                GetBranchesNeedRefreshRecursive(item, needRefresh);
            }
        }

        /// <summary>
        /// Gets the items count in branch throw all levels recursive.
        /// </summary>
        /// <param name="branch">The branch.</param>
        private static int GetItemsCountInBranchThrowAllLevelsRecursive(Branch branch)
        {
            // Unloaded branches count as 0. The sum matches the flattened order used by
            // FindItemByIndexInBranchThrowAllLevelsRecursive.
            int count = branch.Items == null ? 0 : branch.Items.Count;

            foreach (Branch item in branch.SubBranches)
            {
                count += GetItemsCountInBranchThrowAllLevelsRecursive(item);
            }

            return count;
        }

        /// <summary>
        /// Finds an item by its index among the items of the branch and all its sub branches.
        /// </summary>
        /// <param name="branch">The branch.</param>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        private static bool FindItemByIndexInBranchThrowAllLevels(Branch branch, int index, out Item item)
        {
            // The running position starts at 0 and is passed by ref, so it keeps counting across
            // sibling and child branches.
            int currentIndex = 0;
            return FindItemByIndexInBranchThrowAllLevelsRecursive(branch, index, ref currentIndex, out item);
        }

        /// <summary>
        /// Find item by index recursive.
        /// </summary>
        /// <param name="branch">The branch.</param>
        /// <param name="index">The index.</param>
        /// <param name="currentIndex">The current index.</param>
        /// <param name="item">The item.</param>
        private static bool FindItemByIndexInBranchThrowAllLevelsRecursive(Branch branch, int index, ref int currentIndex, out Item item)
        {
            // Flat order: this branch's own tags first, then each sub branch in turn. Example:
            // root with 2 tags, sub A with 3, sub B with 1 gives indices 0–1 root, 2–4 A, 5 B.
            // Branches not loaded yet contribute no tags.
            for (int ii = 0; branch.Items != null && ii < branch.Items.Count; ii++)
            {
                if (currentIndex == index)
                {
                    item = branch.Items[ii];
                    return true;
                }
                currentIndex++;
            }

            foreach (Branch subBranch in branch.SubBranches)
            {
                if (FindItemByIndexInBranchThrowAllLevelsRecursive(subBranch, index, ref currentIndex, out item) == true)
                {
                    return true;
                }
            }

            // The out parameter must be assigned, so a miss returns a blank Item together with
            // false; the caller sets it back to null.
            item = new Item();
            return false;
        }

        /// <summary>
        /// Refreshes the branches.
        /// </summary>
        private void RefreshBranches()
        {
            try
            {
                // Raised for as long as the modal dialog is open, so selection events fired while
                // the nodes are rebuilt are ignored.
                m_isStop = true;

                using (m_waitDialog = new WaitAsyncOperationDialog())
                {
                    m_waitDialog.IsCancelButtonVisible = false;
                    m_waitDialog.WaitDescription = Resources.Strings.WaitForUpdateOPCBranches;

                    // ShowDialog runs a modal message loop. The worker's BeginInvoke to
                    // RefreshBranchesCompleted runs inside that loop and closes the dialog, which
                    // ends ShowDialog.
                    m_thread.BeginInvoke(new SimpleAction(RefreshBranchesAsync));
                    m_waitDialog.ShowDialog();
                }
            }
            finally
            {
                // Cleared even if showing the dialog throws, otherwise the tree would stay
                // unresponsive to selection.
                m_isStop = false;
            }

            if (m_branchesTreeView.SelectedNode == null)
            {
                // Selecting the first node raises AfterSelect now that m_isStop is false, which
                // starts loading the root's tags.
                if (m_branchesTreeView.Nodes.Count > 0)
                {
                    m_branchesTreeView.SelectedNode = m_branchesTreeView.Nodes[0];
                }
            }
            else
            {
                // When a node is still selected, the list is refreshed for m_rootBranch, the new
                // root, whatever node is selected.
                if (m_showTagsInSubbranchesButton.Pushed == false)
                {
                    ShowItemsInBranch(m_rootBranch);
                }
                else
                {
                    ShowItemsInBranchThrowAllLevels(m_rootBranch);
                }
            }
        }

        /// <summary>
        /// Loads the branches from the server.
        /// </summary>
        private void RefreshBranchesAsync()
        {
            // The same list goes to the completion handler on failure; the handler then ignores
            // it.
            List<Branch> branches = new List<Branch>(10);

            try
            {
                // The callback is created here on the worker thread when none was supplied.
                EnsureCallback();
                RefreshBranchesAsyncRecursive(branches, new List<string>());
                BeginInvoke(new UpdateBranchesCompleteHandler(RefreshBranchesCompleted), new object[] { branches, null });
            }
            catch (Exception e)
            {
                BeginInvoke(new UpdateBranchesCompleteHandler(RefreshBranchesCompleted), new object[] { branches, e });
            }
        }

        /// <summary>
        /// Asks the callback for the children of each path, depth first, and builds the Branch
        /// tree. Each Branch's ParentNames is its full path including its own name. Example: under
        /// [] a branch "A" gets ["A"], and its child "B" gets ["A", "B"]. RefreshItemsAsync passes
        /// that path to GetTags.
        /// </summary>
        private void RefreshBranchesAsyncRecursive(ICollection<Branch> branches, IEnumerable<string> parentNames)
        {
            foreach (string item in m_callback.GetBranches(parentNames))
            {
                Branch childBranch = new Branch(item);

                childBranch.ParentNames = new List<string>(parentNames);
                childBranch.ParentNames.Add(item);

                branches.Add(childBranch);

                RefreshBranchesAsyncRecursive(childBranch.SubBranches, childBranch.ParentNames);
            }
        }

        /// <summary>
        /// Handles update branches complete.
        /// </summary>
        /// <param name="branches">The branches.</param>
        /// <param name="e">The exception while updating branches list.</param>
        private void RefreshBranchesCompleted(List<Branch> branches, Exception e)
        {
            // On failure the existing tree and root stay as they were. The error is logged, the
            // dialog is closed and OnInitialRefreshCompletedWithError is raised.
            if (e != null)
            {
                Log.TraceWarning(
                    OPCHDAClientLog.Trace,
                    new OPCException(Resources.Strings.ErrorWhenUpdateOPCBranches, e));

                m_waitDialog.Close();
                EventHandler handler = OnInitialRefreshCompletedWithError;
                if (handler != null)
                {
                    handler.Invoke(this, EventArgs.Empty);
                }
                return;
            }

            // The list is emptied first, since its rows point at items in the tree being replaced.
            UpdateTagsListViewSize(0);
            m_branchesTreeView.Nodes.Clear();

            m_rootBranch = new Branch(string.Empty);
            // The root gets an empty, non-null Items list, so it counts as loaded with no tags of
            // its own and is never sent to GetTags.
            m_rootBranch.Items = new List<Item>();
            m_rootBranch.SubBranches = branches;

            TreeNode rootNode = new TreeNode(Resources.Strings.Root);
            rootNode.Tag = m_rootBranch;
            m_branchesTreeView.Nodes.Add(rootNode);

            // Tree nodes mirror the Branch tree, with each node's Tag set to its Branch.
            AddBranchesRecursive(rootNode.Nodes, m_rootBranch.SubBranches);
            rootNode.Expand();

            m_waitDialog.Close();
        }

        /// <summary>
        /// Adds the branches recursive.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="branches">The branches.</param>
        private static void AddBranchesRecursive(TreeNodeCollection nodes, IEnumerable<Branch> branches)
        {
            foreach (Branch branch in branches)
            {
                TreeNode node = new TreeNode(branch.Name);
                node.Tag = branch;
                nodes.Add(node);

                AddBranchesRecursive(node.Nodes, branch.SubBranches);
            }
        }

        /// <summary>
        /// Loads the tags of the specified branches.
        /// </summary>
        /// <param name="needRefresh">The branches to refresh.</param>
        private void RefreshItemsAsync(List<Branch> needRefresh)
        {
            SimpleAction allDoneAciton = null;
            // Queued to the UI thread: shows the marquee and disables the branch and list toolbars
            // while tags load. The finally block below turns them back on.
            BeginInvoke(new SimpleAction(
                delegate()
                {
                    m_updateListProgressBar.Visible = true;
                    m_listCommandsToolBar.Enabled = false;
                    m_commandsToolBar.Enabled = false;
                    m_updateListProgressBar.MarqueeAnimationSpeed = 100;
                }));

            try
            {
                List<Exception> exceptions = new List<Exception>(10);

                List<List<Item>> results = new List<List<Item>>(needRefresh.Count);

                try
                {
                    // m_isStop is checked between every step, so a branch refresh or disposal cuts
                    // the load short. An early return skips the completion handler, but the
                    // finally block still restores the toolbars.
                    if (m_isStop == true)
                    {
                        return;
                    }

                    EnsureCallback();

                    if (m_isStop == true)
                    {
                        return;
                    }

                    foreach (Branch branch in needRefresh)
                    {
                        if (m_isStop == true)
                        {
                            return;
                        }

                        // results lines up with needRefresh by index, one list per branch, in
                        // request order.
                        List<Item> items = new List<Item>(10);
                        results.Add(items);

                        foreach (OPCHDATagItem info in m_callback.GetTags(branch.ParentNames))
                        {
                            if (m_isStop == true)
                            {
                                return;
                            }

                            Item item = new Item();
                            item.Id = info.Id;
                            item.FullId = info.FullId;
                            // The type starts as Empty. RefreshItemsComplete copies the type from
                            // a matching selected tag, if there is one.
                            item.TypeId = OPCItemType.Empty;

                            items.Add(item);
                        }
                    }

                    BeginInvoke(
                        new RefreshItemsCompleteHandler(RefreshItemsComplete),
                        needRefresh, results, exceptions.ToArray());
                }
                catch (Exception e)
                {
                    // The partly filled results go along with the error; RefreshItemsComplete
                    // discards them because the exception array is not empty.
                    exceptions.Add(e);

                    if (m_isStop == false)
                    {
                        BeginInvoke(
                        new RefreshItemsCompleteHandler(RefreshItemsComplete),
                        needRefresh, results, exceptions.ToArray());
                    }
                }
            }
            finally
            {
                // Queued whether the load finished, failed or stopped early, so the progress bar
                // is hidden and the toolbars re-enabled every time.
                BeginInvoke(allDoneAciton ?? (allDoneAciton = delegate()
                {
                    m_updateListProgressBar.Visible = false;
                    m_listCommandsToolBar.Enabled = true;
                    m_commandsToolBar.Enabled = true;
                    m_updateListProgressBar.MarqueeAnimationSpeed = 0;
                }));
            }
        }

        /// <summary>
        /// Handles load tags complete.
        /// </summary>
        /// <param name="needRefresh">The need refresh.</param>
        /// <param name="allItems">The loaded items of each branch.</param>
        /// <param name="e">The exceptions while updating tags list.</param>
        private void RefreshItemsComplete(List<Branch> needRefresh, List<List<Item>> allItems, Exception[] e)
        {
            if (m_isStop == true)
            {
                return;
            }

            // On any error nothing is stored, so the branches keep null Items and selecting them
            // later tries the load again.
            if (e != null && e.Length > 0)
            {
                Log.TraceWarning(
                    OPCHDAClientLog.Trace,
                    new OPCException(
                        Resources.Strings.ErrorWhenUpdateOPCTags,
                        new CompoundException(e)));
                return;
            }
            
            for (int ii = 0; ii < needRefresh.Count; ii++)
            {
                Branch branch = needRefresh[ii];
                List<Item> items = allItems[ii];

                // Each loaded list is assigned to the branch at the same position in needRefresh.
                branch.Items = items;
            }

            using (new AutoWaitCursor())
            {
                // For each loaded item, the first selected entry with an equal FullId is replaced
                // by the loaded Item, which takes over IsSelected and TypeId. From then on the
                // check state in the list and the row in the grid are the same object. This costs
                // loaded items × selected tags comparisons.
                foreach (List<Item> items in allItems)
                {
                    for (int jj = 0; jj < items.Count; jj++)
                    {
                        for (int ii = 0; ii < m_selectedTags.Count; ii++)
                        {
                            if (items[jj].FullId.Equals(m_selectedTags[ii].FullId))
                            {
                                items[jj].IsSelected = true;
                                items[jj].TypeId = m_selectedTags[ii].TypeId;
                                m_selectedTags[ii] = items[jj];
                                break;
                            }
                        }
                    }
                }

                if (m_showTagsInSubbranchesButton.Pushed == false)
                {
                    if (m_branchesTreeView.SelectedNode != null)
                    {
                        // In own-tags mode the list is redrawn only if the selected node is still
                        // the branch that was requested, so a load finishing late does not
                        // overwrite another branch's list.
                        if (needRefresh.Count > 0)
                        {
                            if (m_branchesTreeView.SelectedNode.Tag == needRefresh[0])
                            {
                                ShowItemsInBranch((Branch)m_branchesTreeView.SelectedNode.Tag);
                            }
                        }
                    }
                }
                else
                {
                    // In subtree mode the selected subtree is shown again. If it still has
                    // unloaded branches, that starts another load.
                    if (m_branchesTreeView.SelectedNode != null)
                    {
                        ShowItemsInBranchThrowAllLevels((Branch)m_branchesTreeView.SelectedNode.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the items async.
        /// </summary>
        /// <param name="items">The items.</param>
        public void ValidateItemsAsync(OPCHDATagItem[] items)
        {
            // Collects (FullId, error code) pairs only for tags whose code is not 0.
            List<KeyValuePair<string, int>> results = new List<KeyValuePair<string, int>>(items.Length);
            // The names are copied before the call so the results can be reported by name whatever
            // VerifyTags does to the items.
            string[] texts = new string[items.Length];

            for (int ii = 0; ii < items.Length; ii++)
            {
                texts[ii] = items[ii].FullId;
            }

            try
            {
                EnsureCallback();

                Int32[] errors = null;
                // errors is read for every index up to items.Length, so it must have at least that
                // many entries.
                m_callback.VerifyTags(items, out errors);

                for (int ii = 0; ii < items.Length; ii++)
                {
                    if (errors[ii] != 0)
                    {
                        results.Add(new KeyValuePair<string, int>(texts[ii], errors[ii]));
                    }
                }

                BeginInvoke(new ValidateItemsCompleteHandler(ValidateItemsCompleted), results, null);
            }
            catch (Exception e)
            {
                // On an exception, results may hold the failures found so far; the completion
                // handler ignores them and reports only the exception.
                BeginInvoke(new ValidateItemsCompleteHandler(ValidateItemsCompleted), results, e);
            }
        }

        /// <summary>
        /// Handles validate items complete.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="e">The exception while validating items.</param>
        private void ValidateItemsCompleted(List<KeyValuePair<string, int>> results, Exception e)
        {
            // When the control is being disposed the result is dropped, and the wait dialog is
            // left for its own using block in OnSelectedTagsToolBar.
            if (m_isStop == true)
            {
                return;
            }

            // A failed call is only logged, to Log.System rather than the client trace used for
            // branch and tag errors, and the dialog is closed.
            if (e != null)
            {
                Log.TraceWarning(
                    Log.System,
                    new OPCException(
                        Resources.Strings.ErrorWhenValidateOPCTags,
                        e));

                m_waitDialog.Close();
                return;
            }

            // Failures are listed in a dialog; if none failed, a success message box is shown
            // instead. The wait dialog is closed after either one.
            if (results.Count > 0)
            {
                using (ValidateOPCItemErrorsDialog dialog = new ValidateOPCItemErrorsDialog(results))
                {
                    dialog.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show(
                    Resources.Strings.ValidateItemsOK,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(this));
            }

            m_waitDialog.Close();
        }

        /// <summary>
        /// Called on the worker thread before each server use. It creates the callback once and
        /// records that this control owns it.
        /// </summary>
        private void EnsureCallback()
        {
            if (m_callback == null)
            {
                m_callback = new SelectOPCTagsCallback(m_computerName, m_serverInfo);
                m_needDisposeCallback = true;
            }
        }
        /// <summary>
        /// NOT call in UI Thread
        /// </summary>
        private void CloseCallback()
        {
            // Runs on the worker thread, called from Dispose through m_thread.Invoke. The cast
            // holds because the flag is set only when EnsureCallback created a
            // SelectOPCTagsCallback.
            if (m_needDisposeCallback == false)
                return;

            if (m_callback != null)
            {
                ((SelectOPCTagsCallback)m_callback).Dispose();
                m_callback = null;
                m_needDisposeCallback = false;
            }
        }

        /// <summary>
        /// Updates the tags list view.
        /// </summary>
        private void UpdateTagsListViewSize(int value)
        {
            // Setting 0 first makes the list drop its cached rows, so a list of the same size is
            // still fetched again from the new branch data.
            m_tagsListView.VirtualListSize = 0;
            m_tagsListView.VirtualListSize = value;
            m_tagsLabel.Text = StringUtilities.Format(Resources.Strings.OPCTagsCount, value);
        }

        private void UpdateSelectedTagsListViewSize()
        {
            try
            {
                // One row per entry plus the new-entry row, so RowCount is Count + 1. Exceptions
                // here are traced at error level and not rethrown.
                m_selectedTagsDataGridView.Rows.Clear();
                m_selectedTagsDataGridView.RowCount = m_selectedTags.Count + 1;
                m_selectedTagsLabel.Text = StringUtilities.Format(Resources.Strings.SelectedOPCTagsCount, m_selectedTags.Count);
            }
            catch (Exception e)
            {
                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, e);
            }
        }
        
        /// <summary>
        /// Adds the specified item to selected items.
        /// </summary>
        /// <param name="item">The item.</param>
        private void AddToSelected(Item item)
        {
            // No duplicate check; the callers look at IsSelected before calling this.
            item.IsSelected = true;
            m_selectedTags.Add(item);
        }

        /// <summary>
        /// Removes specied item from selected items.
        /// </summary>
        /// <param name="item">The item.</param>
        private void RemoveFromSelected(Item item)
        {
            // Matches by FullId, not by reference, so an entry made by SetSelectedOPCItems is
            // found from its tree item. Only the first match is removed, entries with a null
            // FullId are skipped, and IsSelected is cleared on the item that was passed in.
            for (int ii = 0; ii < m_selectedTags.Count; ii++)
            {
                if (m_selectedTags[ii].FullId != null && m_selectedTags[ii].FullId.Equals(item.FullId))
                {
                    item.IsSelected = false;
                    m_selectedTags.RemoveAt(ii);
                    break;
                }
            }
        }

        #endregion

        #region Overriden Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Set first so background loops and any completion handlers still queued do
                // nothing while the control shuts down.
                m_isStop = true;

                if (m_thread != null)
                {
                    // The callback is closed on the worker thread, as CloseCallback requires,
                    // before that thread is disposed.
                    m_thread.Invoke(new SimpleAction(CloseCallback), null);
                    m_thread.Dispose();
                    m_thread = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout and wires every handler. It also turns on virtual mode for both the
        /// tags list and the selected-tags grid, which is why the rows come from
        /// RetrieveVirtualItem and CellValueNeeded.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectOPCTagsControl));
            m_mainSplit = new SplitContainer();
            m_treeAndListSplit = new SplitContainer();
            m_branchesTreeView = new TreeView();
            m_commandsToolbarPanel = new Panel();
            m_commandsToolBar = new ToolBar();
            m_refreshAllButton = new ToolBarButton();
            m_separator1 = new ToolBarButton();
            m_showTagsInSubbranchesButton = new ToolBarButton();
            m_commandsToolBarImageList = new ImageList(components);
            m_banchesLabel = new Label();
            m_tagsListView = new ListView();
            m_nameColumnHeader = new ColumnHeader();
            m_fullNameColumnHeader = new ColumnHeader();
            m_tagsListStateImageList = new ImageList(components);
            m_listCommandsToolbarPanel = new Panel();
            m_updateListProgressBar = new ProgressBar();
            m_listCommandsToolBar = new ToolBar();
            m_selectByMaskButton = new ToolBarButton();
            m_selectAllButton = new ToolBarButton();
            m_seperator2 = new ToolBarButton();
            m_checkSelectedButton = new ToolBarButton();
            m_uncheckSelectedButton = new ToolBarButton();
            m_seperator4 = new ToolBarButton();
            m_checkAllButton = new ToolBarButton();
            m_uncheckAllButton = new ToolBarButton();
            m_tagsLabel = new Label();
            m_selectedTagsDataGridView = new DataGridView();
            m_selectedTagsToolbarPanel = new Panel();
            m_selectedTagsToolBar = new ToolBar();
            m_selectedTagsSelectByMaskButton = new ToolBarButton();
            m_selectedTagsSelectAllButton = new ToolBarButton();
            m_separator5 = new ToolBarButton();
            m_selectTypeButton = new ToolBarButton();
            m_separator6 = new ToolBarButton();
            m_removeSelectedButton = new ToolBarButton();
            m_removeAllButton = new ToolBarButton();
            m_separator4 = new ToolBarButton();
            m_validateButton = new ToolBarButton();
            m_selectedTagsLabel = new Label();
            m_groupBox = new GroupBox();
            m_nameColumn = new DataGridViewTextBoxColumn();
            m_dataTypeColumn = new DataGridViewComboBoxColumn();
            m_mainSplit.Panel1.SuspendLayout();
            m_mainSplit.Panel2.SuspendLayout();
            m_mainSplit.SuspendLayout();
            m_treeAndListSplit.Panel1.SuspendLayout();
            m_treeAndListSplit.Panel2.SuspendLayout();
            m_treeAndListSplit.SuspendLayout();
            m_commandsToolbarPanel.SuspendLayout();
            m_listCommandsToolbarPanel.SuspendLayout();
            ((ISupportInitialize)m_selectedTagsDataGridView).BeginInit();
            m_selectedTagsToolbarPanel.SuspendLayout();
            m_groupBox.SuspendLayout();
            SuspendLayout();
            // 
            // m_mainSplit
            // 
            resources.ApplyResources(m_mainSplit, "m_mainSplit");
            m_mainSplit.Name = "m_mainSplit";
            m_mainSplit.Panel1.Controls.Add(m_treeAndListSplit);
            m_mainSplit.Panel2.Controls.Add(m_selectedTagsDataGridView);
            m_mainSplit.Panel2.Controls.Add(m_selectedTagsToolbarPanel);
            m_mainSplit.Panel2.Controls.Add(m_selectedTagsLabel);
            // 
            // m_treeAndListSplit
            // 
            resources.ApplyResources(m_treeAndListSplit, "m_treeAndListSplit");
            m_treeAndListSplit.Name = "m_treeAndListSplit";
            m_treeAndListSplit.Panel1.Controls.Add(m_branchesTreeView);
            m_treeAndListSplit.Panel1.Controls.Add(m_commandsToolbarPanel);
            m_treeAndListSplit.Panel1.Controls.Add(m_banchesLabel);
            m_treeAndListSplit.Panel2.Controls.Add(m_tagsListView);
            m_treeAndListSplit.Panel2.Controls.Add(m_listCommandsToolbarPanel);
            m_treeAndListSplit.Panel2.Controls.Add(m_tagsLabel);
            // 
            // m_branchesTreeView
            // 
            resources.ApplyResources(m_branchesTreeView, "m_branchesTreeView");
            m_branchesTreeView.HideSelection = false;
            m_branchesTreeView.Name = "m_branchesTreeView";
            m_branchesTreeView.PathSeparator = ".";
            m_branchesTreeView.AfterSelect += new TreeViewEventHandler(OnBranchesTreeViewAfterSelect);
            // 
            // m_commandsToolbarPanel
            // 
            m_commandsToolbarPanel.Controls.Add(m_commandsToolBar);
            resources.ApplyResources(m_commandsToolbarPanel, "m_commandsToolbarPanel");
            m_commandsToolbarPanel.Name = "m_commandsToolbarPanel";
            // 
            // m_commandsToolBar
            // 
            resources.ApplyResources(m_commandsToolBar, "m_commandsToolBar");
            m_commandsToolBar.Buttons.AddRange(new ToolBarButton[] {
                m_refreshAllButton,
                m_separator1,
                m_showTagsInSubbranchesButton});
            m_commandsToolBar.Divider = false;
            m_commandsToolBar.ImageList = m_commandsToolBarImageList;
            m_commandsToolBar.Name = "m_commandsToolBar";
            m_commandsToolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnCommandsToolBar);
            // 
            // m_refreshAllButton
            // 
            resources.ApplyResources(m_refreshAllButton, "m_refreshAllButton");
            m_refreshAllButton.Name = "m_refreshAllButton";
            // 
            // m_separator1
            // 
            m_separator1.Name = "m_separator1";
            m_separator1.Style = ToolBarButtonStyle.Separator;
            // 
            // m_showTagsInSubbranchesButton
            // 
            resources.ApplyResources(m_showTagsInSubbranchesButton, "m_showTagsInSubbranchesButton");
            m_showTagsInSubbranchesButton.Name = "m_showTagsInSubbranchesButton";
            m_showTagsInSubbranchesButton.Style = ToolBarButtonStyle.ToggleButton;
            // 
            // m_commandsToolBarImageList
            // 
            m_commandsToolBarImageList.ImageStream = (ImageListStreamer)resources.GetObject("m_commandsToolBarImageList.ImageStream");
            m_commandsToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
            m_commandsToolBarImageList.Images.SetKeyName(0, "Refresh.ico");
            m_commandsToolBarImageList.Images.SetKeyName(1, "ShowAsGroup.ico");
            m_commandsToolBarImageList.Images.SetKeyName(2, "EditMask.ico");
            m_commandsToolBarImageList.Images.SetKeyName(3, "SelectAll.ico");
            m_commandsToolBarImageList.Images.SetKeyName(4, "CheckOne.ico");
            m_commandsToolBarImageList.Images.SetKeyName(5, "UnCheck.ico");
            m_commandsToolBarImageList.Images.SetKeyName(6, "CheckAll.ico");
            m_commandsToolBarImageList.Images.SetKeyName(7, "UnCheckAll.ico");
            m_commandsToolBarImageList.Images.SetKeyName(8, "DeleteItem.ico");
            m_commandsToolBarImageList.Images.SetKeyName(9, "Delete.ico");
            m_commandsToolBarImageList.Images.SetKeyName(10, "check.ico");
            m_commandsToolBarImageList.Images.SetKeyName(11, "Type.ico");
            // 
            // m_banchesLabel
            // 
            resources.ApplyResources(m_banchesLabel, "m_banchesLabel");
            m_banchesLabel.Name = "m_banchesLabel";
            // 
            // m_tagsListView
            // 
            m_tagsListView.CheckBoxes = true;
            m_tagsListView.Columns.AddRange(new ColumnHeader[] {
                m_nameColumnHeader,
                m_fullNameColumnHeader});
            resources.ApplyResources(m_tagsListView, "m_tagsListView");
            m_tagsListView.FullRowSelect = true;
            m_tagsListView.GridLines = true;
            m_tagsListView.HideSelection = false;
            m_tagsListView.Name = "m_tagsListView";
            m_tagsListView.ShowItemToolTips = true;
            m_tagsListView.StateImageList = m_tagsListStateImageList;
            m_tagsListView.UseCompatibleStateImageBehavior = false;
            m_tagsListView.View = View.Details;
            m_tagsListView.VirtualMode = true;
            m_tagsListView.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(OnTagsListViewRetrieveVirtualItem);
            m_tagsListView.Click += new EventHandler(OnTagsListViewClick);
            // 
            // m_nameColumnHeader
            // 
            resources.ApplyResources(m_nameColumnHeader, "m_nameColumnHeader");
            // 
            // m_fullNameColumnHeader
            // 
            resources.ApplyResources(m_fullNameColumnHeader, "m_fullNameColumnHeader");
            // 
            // m_tagsListStateImageList
            // 
            m_tagsListStateImageList.ImageStream = (ImageListStreamer)resources.GetObject("m_tagsListStateImageList.ImageStream");
            m_tagsListStateImageList.TransparentColor = System.Drawing.Color.Transparent;
            m_tagsListStateImageList.Images.SetKeyName(0, "UnCheck.ico");
            m_tagsListStateImageList.Images.SetKeyName(1, "CheckOne.ico");
            // 
            // m_listCommandsToolbarPanel
            // 
            m_listCommandsToolbarPanel.Controls.Add(m_updateListProgressBar);
            m_listCommandsToolbarPanel.Controls.Add(m_listCommandsToolBar);
            resources.ApplyResources(m_listCommandsToolbarPanel, "m_listCommandsToolbarPanel");
            m_listCommandsToolbarPanel.Name = "m_listCommandsToolbarPanel";
            // 
            // m_updateListProgressBar
            // 
            resources.ApplyResources(m_updateListProgressBar, "m_updateListProgressBar");
            m_updateListProgressBar.Name = "m_updateListProgressBar";
            m_updateListProgressBar.Style = ProgressBarStyle.Marquee;
            // 
            // m_listCommandsToolBar
            // 
            resources.ApplyResources(m_listCommandsToolBar, "m_listCommandsToolBar");
            m_listCommandsToolBar.Buttons.AddRange(new ToolBarButton[] {
                m_selectByMaskButton,
                m_selectAllButton,
                m_seperator2,
                m_checkSelectedButton,
                m_uncheckSelectedButton,
                m_seperator4,
                m_checkAllButton,
                m_uncheckAllButton});
            m_listCommandsToolBar.Divider = false;
            m_listCommandsToolBar.ImageList = m_commandsToolBarImageList;
            m_listCommandsToolBar.Name = "m_listCommandsToolBar";
            m_listCommandsToolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnListCommandsToolBar);
            // 
            // m_selectByMaskButton
            // 
            resources.ApplyResources(m_selectByMaskButton, "m_selectByMaskButton");
            m_selectByMaskButton.Name = "m_selectByMaskButton";
            // 
            // m_selectAllButton
            // 
            resources.ApplyResources(m_selectAllButton, "m_selectAllButton");
            m_selectAllButton.Name = "m_selectAllButton";
            // 
            // m_seperator2
            // 
            m_seperator2.Name = "m_seperator2";
            m_seperator2.Style = ToolBarButtonStyle.Separator;
            // 
            // m_checkSelectedButton
            // 
            resources.ApplyResources(m_checkSelectedButton, "m_checkSelectedButton");
            m_checkSelectedButton.Name = "m_checkSelectedButton";
            // 
            // m_uncheckSelectedButton
            // 
            resources.ApplyResources(m_uncheckSelectedButton, "m_uncheckSelectedButton");
            m_uncheckSelectedButton.Name = "m_uncheckSelectedButton";
            // 
            // m_seperator4
            // 
            m_seperator4.Name = "m_seperator4";
            m_seperator4.Style = ToolBarButtonStyle.Separator;
            // 
            // m_checkAllButton
            // 
            resources.ApplyResources(m_checkAllButton, "m_checkAllButton");
            m_checkAllButton.Name = "m_checkAllButton";
            // 
            // m_uncheckAllButton
            // 
            resources.ApplyResources(m_uncheckAllButton, "m_uncheckAllButton");
            m_uncheckAllButton.Name = "m_uncheckAllButton";
            // 
            // m_tagsLabel
            // 
            resources.ApplyResources(m_tagsLabel, "m_tagsLabel");
            m_tagsLabel.Name = "m_tagsLabel";
            // 
            // m_selectedTagsDataGridView
            // 
            m_selectedTagsDataGridView.AllowUserToResizeRows = false;
            m_selectedTagsDataGridView.BorderStyle = BorderStyle.Fixed3D;
            m_selectedTagsDataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            m_selectedTagsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_selectedTagsDataGridView.Columns.AddRange(new DataGridViewColumn[] {
                m_nameColumn,
                m_dataTypeColumn});
            resources.ApplyResources(m_selectedTagsDataGridView, "m_selectedTagsDataGridView");
            m_selectedTagsDataGridView.Name = "m_selectedTagsDataGridView";
            m_selectedTagsDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_selectedTagsDataGridView.VirtualMode = true;
            m_selectedTagsDataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(OnSelectedTagsDataGridViewUserDeletingRow);
            m_selectedTagsDataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(OnSelectedTagsDataGridViewCellBeginEdit);
            m_selectedTagsDataGridView.UserAddedRow += new DataGridViewRowEventHandler(OnSelectedTagsDataGridViewUserAddedRow);
            m_selectedTagsDataGridView.CellValueNeeded += new DataGridViewCellValueEventHandler(OnSelectedTagsDataGridViewCellValueNeeded);
            m_selectedTagsDataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(OnSelectedTagsDataGridViewCellValidating);
            m_selectedTagsDataGridView.DefaultValuesNeeded += new DataGridViewRowEventHandler(OnSelectedTagsDataGridViewDefaultValuesNeeded);
            m_selectedTagsDataGridView.CellValuePushed += new DataGridViewCellValueEventHandler(OnSelectedTagsDataGridViewCellValuePushed);
            m_selectedTagsDataGridView.DataError += new DataGridViewDataErrorEventHandler(OnSelectedTagsDataGridViewDataError);
            // 
            // m_selectedTagsToolbarPanel
            // 
            m_selectedTagsToolbarPanel.Controls.Add(m_selectedTagsToolBar);
            resources.ApplyResources(m_selectedTagsToolbarPanel, "m_selectedTagsToolbarPanel");
            m_selectedTagsToolbarPanel.Name = "m_selectedTagsToolbarPanel";
            // 
            // m_selectedTagsToolBar
            // 
            resources.ApplyResources(m_selectedTagsToolBar, "m_selectedTagsToolBar");
            m_selectedTagsToolBar.Buttons.AddRange(new ToolBarButton[] {
                m_selectedTagsSelectByMaskButton,
                m_selectedTagsSelectAllButton,
                m_separator5,
                m_selectTypeButton,
                m_separator6,
                m_removeSelectedButton,
                m_removeAllButton,
                m_separator4,
                m_validateButton});
            m_selectedTagsToolBar.Divider = false;
            m_selectedTagsToolBar.ImageList = m_commandsToolBarImageList;
            m_selectedTagsToolBar.Name = "m_selectedTagsToolBar";
            m_selectedTagsToolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnSelectedTagsToolBar);
            // 
            // m_selectedTagsSelectByMaskButton
            // 
            resources.ApplyResources(m_selectedTagsSelectByMaskButton, "m_selectedTagsSelectByMaskButton");
            m_selectedTagsSelectByMaskButton.Name = "m_selectedTagsSelectByMaskButton";
            // 
            // m_selectedTagsSelectAllButton
            // 
            resources.ApplyResources(m_selectedTagsSelectAllButton, "m_selectedTagsSelectAllButton");
            m_selectedTagsSelectAllButton.Name = "m_selectedTagsSelectAllButton";
            // 
            // m_separator5
            // 
            m_separator5.Name = "m_separator5";
            m_separator5.Style = ToolBarButtonStyle.Separator;
            // 
            // m_selectTypeButton
            // 
            resources.ApplyResources(m_selectTypeButton, "m_selectTypeButton");
            m_selectTypeButton.Name = "m_selectTypeButton";
            // 
            // m_separator6
            // 
            m_separator6.Name = "m_separator6";
            m_separator6.Style = ToolBarButtonStyle.Separator;
            // 
            // m_removeSelectedButton
            // 
            resources.ApplyResources(m_removeSelectedButton, "m_removeSelectedButton");
            m_removeSelectedButton.Name = "m_removeSelectedButton";
            // 
            // m_removeAllButton
            // 
            resources.ApplyResources(m_removeAllButton, "m_removeAllButton");
            m_removeAllButton.Name = "m_removeAllButton";
            // 
            // m_separator4
            // 
            m_separator4.Name = "m_separator4";
            m_separator4.Style = ToolBarButtonStyle.Separator;
            // 
            // m_validateButton
            // 
            resources.ApplyResources(m_validateButton, "m_validateButton");
            m_validateButton.Name = "m_validateButton";
            // 
            // m_selectedTagsLabel
            // 
            resources.ApplyResources(m_selectedTagsLabel, "m_selectedTagsLabel");
            m_selectedTagsLabel.Name = "m_selectedTagsLabel";
            // 
            // m_groupBox
            // 
            m_groupBox.BackColor = System.Drawing.Color.Transparent;
            m_groupBox.Controls.Add(m_mainSplit);
            resources.ApplyResources(m_groupBox, "m_groupBox");
            m_groupBox.Name = "m_groupBox";
            m_groupBox.TabStop = false;
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(m_nameColumn, "m_nameColumn");
            m_nameColumn.Name = "m_nameColumn";
            // 
            // m_dataTypeColumn
            // 
            resources.ApplyResources(m_dataTypeColumn, "m_dataTypeColumn");
            m_dataTypeColumn.Name = "m_dataTypeColumn";
            // 
            // SelectOPCTagsControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_groupBox);
            Name = "SelectOPCTagsControl";
            Load += new EventHandler(OnLoad);
            m_mainSplit.Panel1.ResumeLayout(false);
            m_mainSplit.Panel2.ResumeLayout(false);
            m_mainSplit.ResumeLayout(false);
            m_treeAndListSplit.Panel1.ResumeLayout(false);
            m_treeAndListSplit.Panel2.ResumeLayout(false);
            m_treeAndListSplit.ResumeLayout(false);
            m_commandsToolbarPanel.ResumeLayout(false);
            m_commandsToolbarPanel.PerformLayout();
            m_listCommandsToolbarPanel.ResumeLayout(false);
            m_listCommandsToolbarPanel.PerformLayout();
            ((ISupportInitialize)m_selectedTagsDataGridView).EndInit();
            m_selectedTagsToolbarPanel.ResumeLayout(false);
            m_selectedTagsToolbarPanel.PerformLayout();
            m_groupBox.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Signatures used with BeginInvoke to pass worker results and any exception to the
        /// completion handlers on the UI thread.
        /// </summary>
        private delegate void RefreshItemsCompleteHandler(List<Branch> needRefresh, List<List<Item>> allItems, Exception[] e);
        private delegate void UpdateBranchesCompleteHandler(List<Branch> branches, Exception e);
        private delegate void ValidateItemsCompleteHandler(List<KeyValuePair<string, int>> results, Exception e);

        #endregion

        #region Private Classes

        /// <summary>
        /// One tag. After a tag load, the same instance can sit both in a Branch's Items and in
        /// m_selectedTags. IsSelected picks the check image in the tags list.
        /// </summary>
        private class Item
        {
            public string Id;
            public string FullId;
            public OPCItemType TypeId;
            public bool IsSelected;
        }

        /// <summary>
        /// One node of the branch tree. Items is null until the tags are loaded, and an empty list
        /// means loaded with no tags. ParentNames is the full path passed to GetTags.
        /// </summary>
        private class Branch
        {
            public readonly string             Name;
            public List<string>                ParentNames;
            public List<Item>                  Items;
            public List<Branch>                SubBranches;
            
            public Branch(string name)
            {
                Name          = name;
                ParentNames   = new List<string>();
                // Items is left null, so every new branch counts as unloaded until
                // RefreshItemsComplete assigns its list.
                SubBranches   = new List<Branch>();
            }
        }

        #endregion
    }
}
