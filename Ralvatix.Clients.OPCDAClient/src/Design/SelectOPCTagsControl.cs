/*
 * Lets the user browse an OPC server's branch tree, check tags into an editable selection grid,
 * and validate that selection against the server. Every call through m_callback runs on the
 * m_thread worker, and results come back to the UI thread through Control.BeginInvoke. While
 * branches load or tags are validated, a modal WaitAsyncOperationDialog blocks the UI until the
 * completion handler closes it. Branches load all at once on Load or on refresh, but a branch's
 * tags load only the first time that branch is shown. The tags list view and the selection grid
 * are both virtual, reading from m_currentViewItem and m_selectedTags, and one Item object can sit
 * in a branch and in the selection at once so its IsSelected flag shows in both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Clients.OPCDAClient.Resources;

namespace Ralvatix.Clients.OPCDAClient.Design
{
    /// <summary>
    /// Control for selection tags.
    /// </summary>
    public sealed class SelectOPCTagsControl : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Passed with m_serverInfo to the callback that EnsureCallback creates when none was
        /// supplied.
        /// </summary>
        private string m_computerName = String.Empty;
        private OPCServerInfo m_serverInfo;
        /// <summary>
        /// Selected tags in grid order: grid row i shows entry i, and the grid always has one more
        /// row past the end for entering a new tag.
        /// </summary>
        private readonly List<Item> m_selectedTags = new List<Item>();
        /// <summary>
        /// Unnamed root of the branch tree; RefreshBranchesCompleted replaces it and hangs the
        /// loaded top-level branches under it.
        /// </summary>
        private Branch m_rootBranch = new Branch(String.Empty);
        /// <summary>
        /// Modal dialog shown while a worker call runs; the completion handler on the UI thread
        /// closes it, which makes ShowDialog return.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;
        /// <summary>
        /// True while branches reload or the control is disposing; tree selection, item completions
        /// and validation completions are ignored then, and the RefreshItemsAsync loop checks it to
        /// stop early.
        /// </summary>
        private bool m_isStop;
        /// <summary>
        /// Every call through m_callback is made on this thread, so server round trips do not block
        /// the UI.
        /// </summary>
        private WorkerThread m_thread = new WorkerThread(typeof(SelectOPCTagsControl).FullName);
        private ISelectOPCTagsCallback m_callback;
        /// <summary>
        /// True only when EnsureCallback built m_callback itself; CloseCallback disposes only such
        /// a callback.
        /// </summary>
        private bool m_needDisposeCallback;
        /// <summary>
        /// Language id passed to VerifyTags; starts as the current UI culture, and
        /// SetSelectedOPCItems replaces it.
        /// </summary>
        private int m_langId = CultureInfo.CurrentUICulture.LCID;

        /// <summary>
        /// Mask-filtered items behind the virtual tags list: entry i is list row i.
        /// </summary>
        private readonly List<Item> m_currentViewItem = new List<Item>();
        /// <summary>
        /// Unfiltered items of the shown branch, or of its whole subtree, from which
        /// m_currentViewItem is picked.
        /// </summary>
        private readonly List<Item> m_allViewItem = new List<Item>();
        /// <summary>
        /// Wildcard mask used by CheckRegexpMask; OnMaskTextChanged keeps it in step with the mask
        /// box.
        /// </summary>
        private string m_maskString = "*";

        #endregion
        #region Nested Types

        /// <summary>
        /// One tag as shown in the list and the grid. Id is the short name in the first list column
        /// and FullId is the item id sent to the server; selection lookups compare FullId. A branch
        /// item and a selection entry can be the same object.
        /// </summary>
        private sealed class Item
        {
            public string Id;
            public string FullId;
            public OPCItemType TypeId;
            public bool IsSelected;
            /// <summary>
            /// Starts empty, matching the blank first choice of the access path column.
            /// </summary>
            public string AccessPath = String.Empty;
        }

        /// <summary>
        /// Node of the server's branch tree. ParentNames is the full path from the top, ending with
        /// this branch's own name, and is what GetBranches and GetTags receive. Items stays null
        /// until the tags are loaded, and null is how the code tells an unloaded branch from an
        /// empty one.
        /// </summary>
        private sealed class Branch
        {
            public readonly string Name;
            public List<string> ParentNames;
            public List<Item> Items;
            public List<Branch> SubBranches;

            /// <summary>
            /// Leaves Items null to mark the tags as not loaded, and starts with an empty
            /// ParentNames, which is the path the root branch keeps.
            /// </summary>
            public Branch(string name)
            {
                Name = name;
                ParentNames = new List<string>();
                SubBranches = new List<Branch>();
            }
        }

        #endregion
        #region Public Events

        /// <summary>
        /// Событие, которое инициируется, когда во время инициализаци свойств в контроле 
        /// возникает ошибка.
        /// </summary>
        public event EventHandler OnInitialRefreshCompletedWithError;

        #endregion      
        #region Public Properties

        /// <summary>
        /// Gets or sets OPC Server properties used for connection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OPCServerInfo ServerInfo
        {
            get { return m_serverInfo; }
            // Like ComputerName, read only when EnsureCallback creates a callback.
            set { m_serverInfo = value; }
        }

        /// <summary>
        /// Gets or sets computer name where server is installed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ComputerName
        {
            get { return m_computerName; }
            set { m_computerName = value; }
        }

        /// <summary>
        /// Sets callback interface.
        /// </summary>
        /// <remarks>
        /// Если Callback не задан и значение ComputerName и ServerInfo не <see langword="null"/>, 
        /// компонент создаст Callback сам.
        /// </remarks>
        [Browsable(false)]
        public ISelectOPCTagsCallback Callback
        {
            // EnsureCallback uses a callback set here instead of creating one.
            set { m_callback = value; }
        }

        /// <summary>
        /// Gets a count of selecteded tags.
        /// </summary>
        [Browsable(false)]
        public int SelectedTagsCount
        {
            get { return m_selectedTags.Count; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectOPCTagsControl"/> class.
        /// </summary>
        public SelectOPCTagsControl()
        {
            InitializeComponent();
            SetImageInButtons();
            // Type choices come from OPCItemTypeHelper.GetNames; a combo cell value missing from
            // its items raises DataError, which the empty DataError handler absorbs.
            m_dataTypeColumn.Items.AddRange(OPCItemTypeHelper.GetNames());
            // The empty entry lets the default blank access path show before CellBeginEdit loads a
            // row's real paths.
            m_accessPathColumn.Items.Add(String.Empty);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the OPC tags by specific language.
        /// </summary>
        /// <param name="items">Items.</param>
        public void SetSelectedOPCItems(OPCItem[] items)
        {
            // Uses the current UI culture's LCID as the validation language.
            SetSelectedOPCItems(items, CultureInfo.CurrentUICulture.LCID);
        }

        /// <summary>
        /// Sets the OPC tags by specific language.
        /// </summary>
        /// <param name="items">Items.</param>
        /// <param name="langId">Current language Id.</param>
        public void SetSelectedOPCItems(OPCItem[] items, int langId)
        {
            // Throws on a null array; an empty array simply clears the selection.
            Constraints.CheckNotNull(items, "items");

            // The selection is replaced, not merged.
            m_selectedTags.Clear();
            m_selectedTags.Capacity = items.Length;
            for (int i = 0; i < items.Length; i++)
            {
                Item item = new Item();
                OPCItem opcItem = items[i];
                // These entries have no short name and belong to no loaded branch;
                // RefreshItemsComplete later swaps each for the branch item with the same FullId.
                item.Id = String.Empty;
                item.FullId = opcItem.ItemId;
                item.AccessPath = opcItem.AccessPath;
                // The int data type is cast straight to OPCItemType and back in
                // GetSelectedOPCItems, so the value round-trips unchanged.
                item.TypeId = (OPCItemType)opcItem.RequestedDataType;
                item.IsSelected = true;
                m_selectedTags.Add(item);
            }
            // Resizes the grid to Count + 1 rows, the last being the new-entry row.
            UpdateSelectedTagsListViewSize();
            m_selectedTagsDataGridView.Invalidate();
            m_langId = langId;
        }

        /// <summary>
        /// Gets the selected OPC tags.
        /// </summary>
        public OPCItem[] GetSelectedOPCItems()
        {
            // Builds one active OPCItem with ClientId 0 per selection entry, in grid order; the
            // new-entry row has no entry and so produces none.
            OPCItem[] items = new OPCItem[m_selectedTags.Count];
            for (int i = 0; i < m_selectedTags.Count; i++)
            {
                OPCItem item = new OPCItem
                {
                    ItemId = m_selectedTags[i].FullId,
                    RequestedDataType = (int)m_selectedTags[i].TypeId,
                    AccessPath = m_selectedTags[i].AccessPath,
                    ClientId = 0,
                    isActive = true,
                };
                items[i] = item;
            }
            return items;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets m_isStop first so queued completions and the worker loop give up, then closes a
        /// self-created callback on the worker thread, where every callback call is made, before
        /// disposing that thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_isStop = true;
                if (m_thread != null)
                {
                    // CloseCallback must finish on the worker before the thread is disposed on the
                    // next line.
                    m_thread.Invoke(new SimpleAction(CloseCallback), null);
                    m_thread.Dispose();
                    m_thread = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        #region Win Event Handlers

        private void OnLoad(object sender, EventArgs e)
        {
            // Skips the server load in a designer; with no Site at all the control counts as
            // running and loads.
            if (Site == null || (Site != null && !Site.DesignMode))
                RefreshBranches();
        }

        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            // Commits any pending grid edit first, so the value reaches m_selectedTags through
            // CellValuePushed before the command runs.
            m_selectedTagsDataGridView.EndEdit();
            if (e.Button == m_refreshAllButton)
            {
                // RefreshBranches rebuilds every tree node, so the selected node is remembered
                // before and restored after.
                UpdateTagsTreeUtils.RememberCurrentSelectNode(m_branchesTreeView);
                RefreshBranches();
                UpdateTagsTreeUtils.SelectOldCurrentNode(m_branchesTreeView);
            }
            else if (e.Button == m_showTagsInSubbranchesButton)
                RefreshBranch();
        }

        private void OnListCommandsToolBar(object sender, ToolStripItemClickedEventArgs e)
        {
            m_selectedTagsDataGridView.EndEdit();
            if (e.ClickedItem == m_selectByMaskButton)
            {
                // Enables the mask box and checks the mask button only when the button reports
                // Pressed while the box is disabled; any other click turns both off. The list is
                // then refiltered.
                EnableControls(m_selectByMaskButton.Pressed && !m_maskEdit.Enabled);
                RefreshBranch();
                m_tagsListView.Focus();
                return;
            }
            // Reapplies m_maskString, which typing updates without refiltering.
            if (e.ClickedItem == m_selectByMaskStartButton)
            {
                RefreshBranch();
                return;
            }
            if (e.ClickedItem == m_selectAllButton)
            {
                using (new AutoWaitCursor())
                {
                    // Highlights every row of the virtual list; this changes row selection only,
                    // not IsSelected.
                    ListView.SelectedIndexCollection indexes = m_tagsListView.SelectedIndices;
                    indexes.Clear();
                    for (int i = 0; i < m_tagsListView.VirtualListSize; i++)
                    {
                        indexes.Add(i);
                    }
                }
                m_tagsListView.Focus();
                return;
            }
            if (e.ClickedItem == m_checkSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indexes = m_tagsListView.SelectedIndices;
                    // Checks the highlighted rows; items already checked are skipped so
                    // m_selectedTags gets no duplicate.
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        // Tag is null for a blank filler row, which
                        // OnTagsListViewRetrieveVirtualItem returns for an index past
                        // m_currentViewItem.
                        Item item = (Item)m_tagsListView.Items[indexes[i]].Tag;
                        if (item != null && !item.IsSelected)
                            AddToSelected(item);
                    }
                    // List and grid are redrawn once after the loop rather than per item.
                    UpdateSelectedTagsListViewSize();
                    m_tagsListView.Invalidate();
                    m_selectedTagsDataGridView.Invalidate();
                }
                m_tagsListView.Focus();
                return;
            }
            if (e.ClickedItem == m_uncheckSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indexes = m_tagsListView.SelectedIndices;
                    // Unchecks the highlighted rows; RemoveFromSelected finds each selection entry
                    // by FullId.
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        Item item = (Item)m_tagsListView.Items[indexes[i]].Tag;
                        if (item != null && item.IsSelected)
                            RemoveFromSelected(item);
                    }
                    UpdateSelectedTagsListViewSize();
                    m_tagsListView.Invalidate();
                    m_selectedTagsDataGridView.Invalidate();
                }
                m_tagsListView.Focus();
                return;
            }
            if (e.ClickedItem == m_checkAllButton)
            {
                using (new AutoWaitCursor())
                {
                    // Walks every row of the current filtered view, highlighted or not.
                    for (int i = 0; i < m_tagsListView.VirtualListSize; i++)
                    {
                        Item item = (Item)m_tagsListView.Items[i].Tag;
                        if (item != null && !item.IsSelected)
                            AddToSelected(item);
                    }
                    UpdateSelectedTagsListViewSize();
                    m_tagsListView.Invalidate();
                    m_selectedTagsDataGridView.Invalidate();
                }
                m_tagsListView.Focus();
                return;
            }
            if (e.ClickedItem == m_uncheckAllButton)
            {
                using (new AutoWaitCursor())
                {
                    for (int i = 0; i < m_tagsListView.VirtualListSize; i++)
                    {
                        Item item = (Item)m_tagsListView.Items[i].Tag;
                        if (item != null && item.IsSelected)
                            RemoveFromSelected(item);
                    }
                }
                UpdateSelectedTagsListViewSize();
                m_tagsListView.Invalidate();
                m_selectedTagsDataGridView.Invalidate();
                m_tagsListView.Focus();
            }

        }

        private void OnMaskTextChanged(object sender, EventArgs e)
        {
            // Runs of asterisks collapse to one, e.g. "a***b" becomes "a*b"; the list is
            // refiltered only by the start or toggle button.
            string maskStr = GetFormattedMask(m_maskEdit.Text);
            m_maskString = maskStr;
        }


        private void OnSelectedTagsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            m_selectedTagsDataGridView.EndEdit();
            if (e.Button == m_selectedTagsSelectByMaskButton)
            {
                using (EnterWildCardDialog dialog = new EnterWildCardDialog(true))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        using (new AutoWaitCursor())
                        {
                            string maskStr = this.GetFormattedMask(dialog.Mask);
                            // Each row's highlight is set or cleared by whether its FullId
                            // matches, so rows that no longer match lose their highlight; the
                            // new-entry row is past the loop and untouched.
                            for (int i = 0; i < m_selectedTags.Count; i++)
                            {
                                m_selectedTagsDataGridView.Rows[i].Selected =
                                    RegexUtilities.IsMatchWildCard(maskStr, m_selectedTags[i].FullId,
                                                                   RegexOptions.None);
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
            else if (e.Button == m_selectTypeButton)
            {
                // The type dialog opens only when a real row is highlighted: a single highlighted
                // row must not be the last, new-entry row. With 3 tags the grid has 4 rows, so
                // highlighting only row 3 does nothing.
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
                                OPCItemType typeId = dialog.OPCItemType;
                                // Row index lines up with m_selectedTags because the virtual grid
                                // maps rows one to one onto entries.
                                for (int i = 0; i < m_selectedTags.Count; i++)
                                {
                                    if (m_selectedTagsDataGridView.Rows[i].Selected)
                                    {
                                        m_selectedTags[i].TypeId = typeId;
                                    }
                                }
                            }
                        }
                    }
                    m_selectedTagsDataGridView.Invalidate();
                }
            }
            else if (e.Button == m_removeSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    // Acts only when rows exist besides the new-entry row; the loop stops before
                    // that last row, which has no entry.
                    if (m_selectedTagsDataGridView.Rows.Count > 1)
                    {
                        // Highlighted entries are gathered first and removed afterwards, since
                        // removing inside the loop would shift the indexes that map rows to
                        // m_selectedTags.
                        List<Item> deleteItem = new List<Item>(m_selectedTags.Count);
                        for (int i = 0; i < m_selectedTagsDataGridView.Rows.Count - 1; i++)
                        {
                            if (m_selectedTagsDataGridView.Rows[i].Selected)
                                deleteItem.Add(m_selectedTags[i]);
                        }
                        foreach (Item item in deleteItem)
                        {
                            RemoveFromSelected(item);
                        }
                    }
                }
                UpdateSelectedTagsListViewSize();
                m_tagsListView.Invalidate();
                m_selectedTagsDataGridView.Invalidate();
            }
            else if (e.Button == m_removeAllButton)
            {
                // IsSelected is cleared on every entry first so the same objects, where shared
                // with a loaded branch, show unchecked in the tags list.
                for (int i = 0; i < m_selectedTags.Count; i++)
                {
                    m_selectedTags[i].IsSelected = false;
                }
                m_selectedTags.Clear();
                UpdateSelectedTagsListViewSize();
                m_tagsListView.Invalidate();
                m_selectedTagsDataGridView.Invalidate();
            }
            else if (e.Button == m_validateButton)
            {
                // The worker validates a copy made now by GetSelectedOPCItems on the UI thread;
                // ShowDialog blocks until RefreshValidateCompleted closes the dialog.
                using (m_waitDialog = new WaitAsyncOperationDialog())
                {
                    m_waitDialog.IsCancelButtonVisible = false;
                    m_waitDialog.WaitDescription = Strings.WaitForValidateOPCItems;
                    m_thread.BeginInvoke(new Action<OPCItem[]>(ValidateItemsAsync), GetSelectedOPCItems());
                    m_waitDialog.ShowDialog();
                }
            }
        }


        private void OnTagsListViewRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Starts as a blank two-column row, which is what the list gets for an index past
            // m_currentViewItem; such a row has a null Tag.
            e.Item = new ListViewItem(new[] { String.Empty, String.Empty });
            Item item = null;
            if (e.ItemIndex < m_currentViewItem.Count)
                item = m_currentViewItem[e.ItemIndex];
            if (item != null)
            {
                // State image 1 marks a checked item and 0 an unchecked one, matching the two
                // images of m_tagsListStateImageList.
                e.Item = new ListViewItem(new[] { item.Id, item.FullId })
                {
                    Tag = item,
                    StateImageIndex = item.IsSelected ? 1 : 0,
                    Checked = item.IsSelected,
                };
            }
        }

        private void OnTagsListViewClick(object sender, EventArgs e)
        {
            // Toggles only when the click lands on a row's state image; the check values in the
            // built args do not matter, since OnTagsListViewItemCheck flips IsSelected whatever
            // they are.
            ListViewHitTestInfo hitTest = m_tagsListView.HitTest(m_tagsListView.PointToClient(Control.MousePosition));
            if (hitTest.Location == ListViewHitTestLocations.StateImage && hitTest.Item != null)
                OnTagsListViewItemCheck(sender, new ItemCheckEventArgs(hitTest.Item.Index, CheckState.Checked, CheckState.Unchecked));
        }

        /// <summary>
        /// Mono's list view raises ItemCheck, and no Click, for a click on the check image, and
        /// ItemCheck for a double click on the row.
        /// </summary>
        private void OnTagsListViewItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListViewItem listViewItem = m_tagsListView.Items[e.Index];
            Item item = (Item)listViewItem.Tag;
            // A blank filler row has no tag behind it.
            if (item == null)
                return;
            // Each call toggles; e.NewValue is not read.
            if (item.IsSelected)
                RemoveFromSelected(item);
            else
                AddToSelected(item);
            // Only this list row is redrawn, but the grid is resized because its row count
            // changed.
            m_tagsListView.Invalidate(listViewItem.Bounds);
            UpdateSelectedTagsListViewSize();
            m_selectedTagsDataGridView.Invalidate();
        }

        private void OnBranchesTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Setting SelectedNode in RefreshBranchesCompleted raises AfterSelect while m_isStop
            // is still true, so no tag load starts during a reload.
            if (m_isStop)
                return;
            Branch branch = (Branch)e.Node.Tag;
            // The subbranch toggle chooses between this branch's own tags and those of its whole
            // subtree.
            if (!m_showTagsInSubbranchesButton.Pushed)
                ShowItemsInBranch(branch);
            else
                ShowItemsInBranchThrowAllLevels(branch);
        }

        private void OnSelectedTagsDataGridViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Column 0 is the full id, 1 the type's display name, 2 the access path; the new-entry
            // row, at index Count, gets no value.
            if (e.RowIndex < m_selectedTags.Count)
            {
                if (e.ColumnIndex == 0)
                    e.Value = m_selectedTags[e.RowIndex].FullId;
                else if (e.ColumnIndex == 1)
                    e.Value = OPCItemTypeHelper.GetDisplayName(m_selectedTags[e.RowIndex].TypeId);
                else if (e.ColumnIndex == 2)
                    e.Value = m_selectedTags[e.RowIndex].AccessPath;
            }
        }

        private void OnSelectedTagsDataGridViewCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < m_selectedTags.Count)
            {
                // Edits go straight into the shared Item, so a branch item tied to this entry
                // changes too; the type column's display name is mapped back with GetTypeId.
                if (e.ColumnIndex == 0)
                    m_selectedTags[e.RowIndex].FullId = (string)e.Value;
                else if (e.ColumnIndex == 1)
                    m_selectedTags[e.RowIndex].TypeId = OPCItemTypeHelper.GetTypeId((string)e.Value);
                else if (e.ColumnIndex == 2)
                    m_selectedTags[e.RowIndex].AccessPath = (string)e.Value;

            }
        }

        private void OnSelectedTagsDataGridViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Mono raises UserAddedRow whenever the current cell enters the new-entry row (the grid's
            // creation too), so the new entry is made when editing begins in that row.
            if (e.RowIndex == m_selectedTags.Count)
                OnSelectedTagsDataGridViewUserAddedRow(sender, null);
            // Only the access path column needs extra work: its choices are rebuilt from the
            // server for this row each time editing begins.
            if (e.RowIndex < m_selectedTags.Count)
            {
                if (e.ColumnIndex == 2)
                {
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)m_selectedTagsDataGridView.Rows[e.RowIndex].Cells[2];
                    cell.Items.Clear();
                    cell.Items.Add(String.Empty);
                    // The id is read from column 0, which CellValueNeeded fills from FullId.
                    string id = (string)m_selectedTagsDataGridView.Rows[e.RowIndex].Cells[0].Value;
                    List<string> accessPaths = new List<string>();
                    // The server is asked on the worker; the loop after this call reads
                    // accessPaths at once, so it relies on Invoke returning only after the
                    // delegate has run.
                    m_thread.Invoke(new SimpleAction(delegate
                    {
                        try
                        {
                            EnsureCallback();
                            Exception exception;
                            foreach (string accessPath in m_callback.GetAccessPaths(id, out exception))
                            {
                                accessPaths.Add(accessPath);
                            }
                            // On an error reported through the out parameter the self-created
                            // callback is dropped so the next call builds a new one, and paths
                            // already gathered are still offered.
                            if (exception != null)
                            {
                                CloseCallback();
                                if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                                    OPCClientLog.Trace.TraceEvent(TraceEventType.Information, 0, "OPC DA Client - ошибка при чтении путей доступа - {0}", exception);
                            }
                        }
                        catch (Exception exception)
                        {
                            CloseCallback();
                            if (OPCClientLog.Trace.Switch.ShouldTrace(TraceEventType.Information))
                                OPCClientLog.Trace.TraceEvent(TraceEventType.Information, 0, "OPC DA Client - ошибка при чтении путей доступа - {0}", exception);
                        }
                    }));

                    foreach (string accessPath in accessPaths)
                    {
                        cell.Items.Add(accessPath);
                    }
                }
            }
        }

        private void OnSelectedTagsDataGridViewDefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // Defaults for the new-entry row: empty name, the display name of OPCItemType.Empty,
            // and empty access path.
            e.Row.Cells[0].Value = String.Empty;
            e.Row.Cells[1].Value = OPCItemTypeHelper.GetDisplayName(OPCItemType.Empty);
            e.Row.Cells[2].Value = String.Empty;
        }

        private void OnSelectedTagsDataGridViewCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Rows past the list, such as the new-entry row before its entry exists, are not
            // checked.
            if (e.RowIndex >= m_selectedTags.Count)
                return;
            if (e.ColumnIndex == 0)
            {
                string newName = (string)e.FormattedValue;
                // An empty tag name is refused with a warning, and e.Cancel keeps the edit open in
                // the cell.
                if (newName.Length == 0)
                {
                    MessageBox.Show(Strings.ErrorEnterTagName, HostConfiguration.Instance.Name,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void OnSelectedTagsDataGridViewUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // The new entry has no branch and stays unselected; RefreshItemsComplete may later
            // swap in a branch item with the same FullId.
            Item item = new Item
            {
                Id = String.Empty,
                FullId = String.Empty,
                TypeId = OPCItemType.Empty,
                AccessPath = String.Empty
            };
            m_selectedTags.Add(item);
            // Only the label is updated; the grid has already added the row itself.
            m_selectedTagsLabel.Text = StringUtilities.Format(Strings.SelectedOPCTagsCount, m_selectedTags.Count);
        }

        private void OnSelectedTagsDataGridViewUserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // A real row removes its own entry; for the new-entry row with tags before it, the
            // last entry goes instead. With 2 tags, deleting row 2 removes entry 1.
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
        /// Handled so DataGridView shows no default error dialog, for instance when a combo value
        /// is not among its items.
        /// </summary>
        private void OnSelectedTagsDataGridViewDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        #endregion
        #region Other event handlers

        private void SetImageInButtons()
        {
            // Indexes point into m_commandsToolBarImageList, whose keys are set in
            // InitializeComponent; the ToolStrip has no ImageList, so its buttons get images here.
            m_selectAllButton.Image = m_commandsToolBarImageList.Images[3];
            m_selectByMaskButton.Image = m_commandsToolBarImageList.Images[2];
            m_selectByMaskStartButton.Image = m_commandsToolBarImageList.Images[0];
            m_checkSelectedButton.Image = m_commandsToolBarImageList.Images[4];
            m_uncheckSelectedButton.Image = m_commandsToolBarImageList.Images[5];
            m_checkAllButton.Image = m_commandsToolBarImageList.Images[6];
            m_uncheckAllButton.Image = m_commandsToolBarImageList.Images[7];
        }
        #endregion
        #region Tags in Tree

        private bool CheckRegexpMask(string itemName)
        {
            // Filtering applies only when the mask box is enabled or the mask button is checked;
            // otherwise every name passes.
            if (!m_maskEdit.Enabled && !m_selectByMaskButton.Checked)
                return true;
            return RegexUtilities.IsMatchWildCard(m_maskString, itemName, RegexOptions.None);
        }

        private string GetFormattedMask(string mask)
        {
            // Matches two or more asterisks in a row.
            Regex re = new Regex(@"[*]{2,}");
            return re.Replace(mask, "*");
        }

        /// <summary>
        /// Adds the branch's loaded items and then, depth first, those of each subbranch to
        /// m_allViewItem; an unloaded branch adds nothing, but its children are still walked.
        /// </summary>
        private void FillAllTagInBranch(Branch branch)
        {
            if (branch == null)
            {
                return;
            }
            if (branch.Items != null)
            {
                foreach (Item item in branch.Items)
                    m_allViewItem.Add(item);
            }
            foreach (Branch subBranch in branch.SubBranches)
                FillAllTagInBranch(subBranch);
        }

        /// <summary>
        /// Rebuilds m_currentViewItem with up to size mask-passing items of m_allViewItem, in
        /// order. index carries the scan position between calls, so each call resumes after the
        /// last match and the whole pass reads m_allViewItem once. Zero or less leaves the list
        /// empty.
        /// </summary>
        private void FillTagViewDictionary(int size)
        {
            m_currentViewItem.Clear();
            if (size <= 0)
                return;
            using (new AutoWaitCursor())
            {
                int index = 0;
                for (int i = 0; i < size; i++)
                {
                    Item item = GetItemInBranch(ref index);
                    if (item != null)
                        m_currentViewItem.Add(item);
                }
            }
        }

        /// <summary>
        /// Обновляет теги, в зависимости от состояния кнопки "Показывать теги в подветвях".
        /// </summary>
        private void RefreshBranch()
        {
            if (m_branchesTreeView.SelectedNode != null)
            {
                Branch branch = (Branch)m_branchesTreeView.SelectedNode.Tag;
                if (!m_showTagsInSubbranchesButton.Pushed)
                    ShowItemsInBranch(branch);
                else
                    ShowItemsInBranchThrowAllLevels(branch);
            }
        }

        private void EnableControls(bool enable)
        {
            // The mask box's enabled state and the button's checked state move together;
            // CheckRegexpMask reads both.
            m_maskEdit.Enabled = enable;
            m_selectByMaskButton.Checked = enable;
        }

        private void ShowItemsInBranch(Branch branch)
        {
            // Unloaded tags are fetched on the worker and RefreshItemsComplete fills the list;
            // loaded tags are shown at once.
            if (branch.Items == null)
            {
                List<Branch> needRefresh = new List<Branch> { branch };
                m_thread.BeginInvoke(new Action<List<Branch>>(RefreshItemsAsync), needRefresh);
            }
            else
            {
                m_allViewItem.Clear();
                FillTagInBranch(branch);
                // The number of mask-passing items sizes the list, and FillTagViewDictionary then
                // takes that many in order.
                UpdateTagsListViewSize(m_allViewItem.FindAll(x => CheckRegexpMask(x.FullId)).Count);
            }
        }

        /// <summary>
        /// Unlike FillAllTagInBranch this takes only the branch's own items, not its subbranches'.
        /// </summary>
        private void FillTagInBranch(Branch branch)
        {
            if (branch == null)
            {
                return;
            }
            if (branch.Items != null)
            {
                foreach (Item item in branch.Items)
                    m_allViewItem.Add(item);
            }
        }

        private void ShowItemsInBranchThrowAllLevels(Branch branch)
        {
            // Collects every unloaded branch in the subtree so one worker call loads them all.
            List<Branch> branchesNeedRefresh = new List<Branch>();
            GetBranchesNeedRefreshRecursive(branch, branchesNeedRefresh);
            if (branchesNeedRefresh.Count > 0)
            {
                m_thread.BeginInvoke(new Action<List<Branch>>(RefreshItemsAsync), branchesNeedRefresh);
            }
            else
            {
                m_allViewItem.Clear();
                // The selected node's Tag is the branch passed in by both callers, since
                // AfterSelect fires after SelectedNode is set.
                FillAllTagInBranch((Branch)m_branchesTreeView.SelectedNode.Tag);
                // Sized by matching items across the subtree, the same number
                // FillTagViewDictionary can find in m_allViewItem.
                UpdateTagsListViewSize(GetItemsCountInBranchThrowAllLevelsRecursive(branch));
            }
        }

        private static void GetBranchesNeedRefreshRecursive(Branch branch, ICollection<Branch> needRefresh)
        {
            // A branch is added before its children, so loading runs parent first.
            if (branch.Items == null)
                needRefresh.Add(branch);
            foreach (Branch childBranch in branch.SubBranches)
            {
                GetBranchesNeedRefreshRecursive(childBranch, needRefresh);
            }
        }

        private int GetItemsCountInBranchThrowAllLevelsRecursive(Branch branch)
        {
            // Counts mask-passing items across the subtree: a branch with 3 matching tags and one
            // subbranch with 2 gives 5.
            int count = 0;
            if (branch.Items != null)
            {
                for (int i = 0; i < branch.Items.Count; i++)
                {
                    if (CheckRegexpMask(branch.Items[i].FullId))
                        count++;
                }
            }
            if (branch.SubBranches != null)
            {
                foreach (Branch subBranche in branch.SubBranches)
                {
                    count += GetItemsCountInBranchThrowAllLevelsRecursive(subBranche);
                }
            }
            return count;
        }

        /// <summary>
        /// Scans m_allViewItem from index for the next item whose FullId passes the mask, moves
        /// index past it and returns it, or returns null when none remain. With a, b, c where only
        /// b and c match, calls from 0 return b (index 2) then c (index 3).
        /// </summary>
        private Item GetItemInBranch(ref int index)
        {
            for (int i = index; i < m_allViewItem.Count; i++)
            {
                if (CheckRegexpMask(m_allViewItem[i].FullId))
                {
                    index = i + 1;
                    return m_allViewItem[i];
                }
            }
            return null;
        }

        #region Один уровень веток тегов

        /// <summary>
        /// Reloads the whole tree. m_isStop stays true while the modal dialog runs, so selection
        /// events and item completions do nothing until the new tree is built; finally clears it
        /// even if the dialog throws.
        /// </summary>
        private void RefreshBranches()
        {
            try
            {
                m_isStop = true;
                using (m_waitDialog = new WaitAsyncOperationDialog())
                {
                    m_waitDialog.IsCancelButtonVisible = false;
                    m_waitDialog.WaitDescription = Strings.WaitForUpdateOPCBranches;
                    // The worker starts before ShowDialog, and RefreshBranchesCompleted, posted
                    // back to the UI thread, closes the dialog so ShowDialog returns.
                    m_thread.BeginInvoke(new SimpleAction(RefreshBranchesAsync));
                    m_waitDialog.ShowDialog();
                }
            }
            finally
            {
                m_isStop = false;
            }
        }

        private void RefreshBranchesAsync()
        {
            // On failure whatever was gathered is still passed along with the exception.
            List<Branch> branches = new List<Branch>(10);
            try
            {
                EnsureCallback();
                // Walks the server's whole branch hierarchy at once, with one GetBranches call per
                // branch.
                RefreshBranchesAsyncRecursive(branches, new List<string>());
                // The tree must change on the UI thread, so the result is posted with
                // Control.BeginInvoke.
                this.BeginInvoke(new SimpleAction(
                    delegate
                        {
                            RefreshBranchesCompleted(branches, OPCNamespaceType.Flat, null);
                        }));
            }
            catch (Exception exception)
            {
                // A failed self-created callback is dropped so the next operation creates a new
                // one.
                CloseCallback();
                this.BeginInvoke(new SimpleAction(
                    delegate
                    {
                        RefreshBranchesCompleted(branches, OPCNamespaceType.Flat, exception);
                    }));
            }
        }

        private void RefreshBranchesAsyncRecursive(ICollection<Branch> branches, IList<string> parentNames)
        {
            // Each returned name becomes a branch whose path is parentNames plus that name, e.g.
            // [A] and B give [A, B], and its children are fetched before the next sibling.
            foreach (string item in m_callback.GetBranches(parentNames))
            {
                Branch branch = new Branch(item)
                                    {
                                        ParentNames = new List<string>(parentNames) {item},
                                    };
                branches.Add(branch);
                RefreshBranchesAsyncRecursive(branch.SubBranches, branch.ParentNames);
            }
        }

        private void RefreshBranchesCompleted(List<Branch> branches, OPCNamespaceType namespaceType, Exception e)
        {
            // On failure the error is logged, the dialog closed and
            // OnInitialRefreshCompletedWithError raised; the existing tree is left as it was.
            if (e != null)
            {
                Log.TraceWarning(OPCClientLog.Trace, new OPCException(Strings.ErrorWhenUpdateOPCBranches, e), this);
                m_waitDialog.Close();
                if (OnInitialRefreshCompletedWithError != null)
                    OnInitialRefreshCompletedWithError(this, EventArgs.Empty);
                return;
            }
            // Empties the tags list before the nodes holding the old branches are cleared.
            UpdateTagsListViewSize(0);
            m_branchesTreeView.Nodes.Clear();
            // The new root's Items stay null, so showing the root calls GetTags with an empty
            // path.
            m_rootBranch = new Branch(String.Empty) { SubBranches = branches, };
            TreeNode rootNode = new TreeNode(Strings.Root) { Tag = m_rootBranch };
            m_branchesTreeView.Nodes.Add(rootNode);
            if (branches == null)
            {
                m_branchesTreeView.SelectedNode = rootNode;
            }
            else
            {
                AddBranchesRecursive(rootNode.Nodes, m_rootBranch.SubBranches);
            }
            // Only the root is expanded; deeper nodes stay collapsed.
            rootNode.Expand();
            m_waitDialog.Close();
        }

        /// <summary>
        /// Mirrors the branch tree into tree nodes, each node's Tag holding its Branch.
        /// </summary>
        private static void AddBranchesRecursive(TreeNodeCollection nodes, IEnumerable<Branch> branches)
        {
            if (branches != null)
            {
                foreach (Branch branch in branches)
                {
                    TreeNode node = new TreeNode(branch.Name) { Tag = branch };
                    nodes.Add(node);
                    AddBranchesRecursive(node.Nodes, branch.SubBranches);
                }
            }
        }

        /// <summary>
        /// Runs on the worker: reads each branch's tags through GetTags, building one list per
        /// branch, and posts them with any errors to RefreshItemsComplete. The progress bar shows
        /// and both toolbars are disabled meanwhile; finally posts their reset on every exit,
        /// including the early returns on m_isStop, which skip the completion call.
        /// </summary>
        private void RefreshItemsAsync(List<Branch> branches)
        {
            BeginInvoke(new SimpleAction(
                delegate
                {
                    m_updateListProgressBar.Visible = true;
                    m_listCommandsToolBar.Enabled = false;
                    m_commandsToolBar.Enabled = false;
                    m_updateListProgressBar.MarqueeAnimationSpeed = 100;
                }));
            // allItems[i] belongs to branches[i]; each list is added before its tags are read so
            // the indexes stay aligned.
            List<List<Item>> allItems = new List<List<Item>>(branches.Count);
            List<Exception> exceptions = new List<Exception>(10);
            try
            {
                if (m_isStop)
                    return;
                EnsureCallback();
                if (m_isStop)
                    return;
                foreach (Branch branch in branches)
                {
                    List<Item> list = new List<Item>(10);
                    allItems.Add(list);
                    if (m_isStop)
                        return;
                    Exception[] currentExceptions;
                    foreach (OPCItem item in m_callback.GetTags(branch.ParentNames, out currentExceptions))
                    {
                        if (m_isStop)
                            return;
                        // New items start unselected with an empty type; RefreshItemsComplete
                        // copies type and access path from matching selection entries.
                        Item viewItem = new Item
                        {
                            Id = item.Id,
                            FullId = item.ItemId,
                            TypeId = OPCItemType.Empty,
                        };
                        list.Add(viewItem);
                    }
                    // Per-tag errors from the out array are collected and reported together with
                    // any others.
                    exceptions.AddRange(currentExceptions);
                }
                BeginInvoke(new SimpleAction(
                    delegate
                        {
                            RefreshItemsComplete(branches, allItems, exceptions.ToArray());
                        }));
            }
            catch (Exception exception)
            {
                exceptions.Add(exception);
                CloseCallback();
                // No completion is posted once stopping, since RefreshItemsComplete would drop it
                // anyway.
                if (!m_isStop)
                {
                    BeginInvoke(new SimpleAction(
                        delegate
                        {
                            RefreshItemsComplete(branches, allItems, exceptions.ToArray());
                        }));
                }
            }
            finally
            {
                this.BeginInvoke(
                    new SimpleAction(
                        delegate
                            {
                                m_updateListProgressBar.Visible = false;
                                m_listCommandsToolBar.Enabled = true;
                                m_commandsToolBar.Enabled = true;
                                m_updateListProgressBar.MarqueeAnimationSpeed = 0;
                            }));
            }
        }

        private void RefreshItemsComplete(IList<Branch> branches, IList<List<Item>> allItems, ICollection<Exception> e)
        {
            // Results arriving after a stop are dropped, leaving the branches unloaded.
            if (m_isStop)
                return;
            // Any error, even a single per-tag one, discards every branch's results, so those
            // branches stay unloaded and are asked for again next time.
            if (e != null && e.Count > 0)
            {
                CompoundException compoundException = new CompoundException(e);
                Log.TraceWarning(OPCClientLog.Trace, new OPCException(Strings.ErrorWhenUpdateOPCTags, compoundException), this);
                return;
            }
            // Storing the lists marks these branches as loaded.
            for (int i = 0; i < branches.Count; i++)
            {
                Branch branch = branches[i];
                List<Item> list = allItems[i];
                branch.Items = list;
            }
            using (new AutoWaitCursor())
            {
                if (m_branchesTreeView.SelectedNode != null)
                {
                    m_allViewItem.Clear();
                    FillAllTagInBranch((Branch)m_branchesTreeView.SelectedNode.Tag);
                    // In single-branch mode the list is resized only when the selected node is one
                    // of the branches just loaded, so a load for another branch does not replace
                    // the view.
                    if (!m_showTagsInSubbranchesButton.Pushed)
                    {
                        foreach (Branch branch in branches)
                        {
                            if (m_branchesTreeView.SelectedNode.Tag == branch)
                            {
                                UpdateTagsListViewSize(GetItemsCountInBranchThrowAllLevelsRecursive(branch));
                                break;
                            }
                        }
                    }
                    else
                        UpdateTagsListViewSize(GetItemsCountInBranchThrowAllLevelsRecursive((Branch)m_branchesTreeView.SelectedNode.Tag));
                }
                // Ties new items to the selection: an item whose FullId equals a selection entry
                // takes that entry's type and access path, is marked selected and replaces the
                // entry, so list and grid then share one object. Each item replaces only the first
                // equal entry.
                foreach (List<Item> allLists in allItems)
                {
                    for (int i = 0; i < allLists.Count; i++)
                    {
                        for (int j = 0; j < m_selectedTags.Count; j++)
                        {
                            if (allLists[i].FullId.Equals(m_selectedTags[j].FullId))
                            {
                                allLists[i].IsSelected = true;
                                allLists[i].AccessPath = m_selectedTags[j].AccessPath;
                                allLists[i].TypeId = m_selectedTags[j].TypeId;
                                m_selectedTags[j] = allLists[i];
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Проверка тегов
        /// <summary>
        /// Runs on the worker: checks every item in one VerifyTags call with m_langId and keeps the
        /// pairs whose ErrorCode is non-zero, reading results[i] as the outcome of items[i]. The
        /// pairs, or the exception, go to RefreshValidateCompleted on the UI thread.
        /// </summary>
        public void ValidateItemsAsync(OPCItem[] items)
        {
            List<KeyValuePair<OPCItem, OPCItemResult>> errors = new List<KeyValuePair<OPCItem, OPCItemResult>>(items.Length);
            try
            {
                EnsureCallback();
                OPCItemResult[] results;
                m_callback.VerifyTags(items, m_langId, out results);
                for (int i = 0; i < items.Length; i++)
                {
                    if (results[i].ErrorCode != 0)
                    {
                        errors.Add(new KeyValuePair<OPCItem, OPCItemResult>(items[i], results[i]));
                    }
                }
                this.BeginInvoke(new SimpleAction(
                    delegate
                    {
                        RefreshValidateCompleted(errors, null);
                    }));
            }
            catch (Exception exception)
            {
                CloseCallback();
                this.BeginInvoke(new SimpleAction(
                    delegate
                    {
                        RefreshValidateCompleted(errors, exception);
                    }));
            }
        }

        private void RefreshValidateCompleted(IList<KeyValuePair<OPCItem, OPCItemResult>> results, Exception e)
        {
            // Dropped once the control is disposing or reloading branches.
            if (m_isStop)
                return;
            if (e != null)
            {
                Log.TraceWarning(OPCClientLog.Trace, new OPCException(Strings.ErrorWhenValidateOPCTags, e), this);
                m_waitDialog.Close();
                return;
            }
            // Failing items open an error dialog and an empty list shows a success message; the
            // wait dialog closes only afterwards, so the UI stays blocked until the user dismisses
            // the result.
            if (results.Count != 0)
            {
                using (ValidateOPCItemErrorsDialog errorsDialog = new ValidateOPCItemErrorsDialog(results))
                {
                    errorsDialog.ShowDialog();
                }
            }
            else
                MessageBox.Show(Strings.ValidateItemsOK, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
            m_waitDialog.Close();
        }
        #endregion
        #endregion

        /// <summary>
        /// Builds a callback from ComputerName and ServerInfo on first use and marks it for
        /// disposal; one already set is kept. Every caller runs this on m_thread.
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
        /// Disposes and forgets only a self-created callback, so the next EnsureCallback builds a
        /// new one; a callback supplied through Callback is left in place.
        /// </summary>
        private void CloseCallback()
        {
            if (m_needDisposeCallback && m_callback != null)
            {
                ((IDisposable)m_callback).Dispose();
                m_callback = null;
                m_needDisposeCallback = false;
            }
        }

        /// <summary>
        /// Order matters: the backing list is filled first, then VirtualListSize is set to 0 and
        /// then to value, so the list view drops cached rows and asks for every row again even when
        /// the count is unchanged.
        /// </summary>
        private void UpdateTagsListViewSize(int value)
        {
            FillTagViewDictionary(value);
            m_tagsListView.VirtualListSize = 0;
            m_tagsListView.VirtualListSize = value;
            m_tagsLabel.Text = StringUtilities.Format(Strings.OPCTagsCount, value);
        }

        private void UpdateSelectedTagsListViewSize()
        {
            try
            {
                // Clearing and recreating Count + 1 rows makes the virtual grid fetch every value
                // again and keeps the new-entry row; failures are only traced.
                m_selectedTagsDataGridView.Rows.Clear();
                m_selectedTagsDataGridView.RowCount = m_selectedTags.Count + 1;
                m_selectedTagsLabel.Text = StringUtilities.Format(Strings.SelectedOPCTagsCount, m_selectedTags.Count);
            }
            catch (Exception exception)
            {
                OPCClientLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
        }

        /// <summary>
        /// Callers test IsSelected first; this adds without looking for an existing FullId.
        /// </summary>
        private void AddToSelected(Item item)
        {
            item.IsSelected = true;
            m_selectedTags.Add(item);
        }

        /// <summary>
        /// Removes the first entry with an equal FullId, which need not be the same object, and
        /// clears IsSelected on the item passed. Entries with a null FullId are skipped; with no
        /// match nothing changes, IsSelected included.
        /// </summary>
        private void RemoveFromSelected(Item item)
        {
            for (int i = 0; i < m_selectedTags.Count; i++)
            {
                if (m_selectedTags[i].FullId != null)
                {
                    if (m_selectedTags[i].FullId.Equals(item.FullId))
                    {
                        item.IsSelected = false;
                        m_selectedTags.RemoveAt(i);
                        return;
                    }
                }
            }
        }
        #endregion

        #region Designer Generated Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.GroupBox m_groupBox;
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
        private ToolBarButton m_separator3;
        private ToolBarButton m_removeSelectedButton;
        private Panel m_listCommandsToolbarPanel;
        private ProgressBar m_updateListProgressBar;
        private ToolBarButton m_selectedTagsSelectByMaskButton;
        private ImageList m_tagsListStateImageList;
        private ToolBarButton m_removeAllButton;
        private ToolBarButton m_separator4;
        private ToolBarButton m_validateButton;
        private DataGridViewTextBoxColumn m_nameColumn;
        private DataGridViewComboBoxColumn m_dataTypeColumn;
        private DataGridViewComboBoxColumn m_accessPathColumn;
        private ToolBarButton m_selectTypeButton;
        private ToolBarButton m_separator5;
        private ToolStrip m_listCommandsToolBar;
        private ToolStripTextBox m_maskEdit;
        private ToolStripButton m_selectByMaskButton;
        private ToolStripButton m_selectByMaskStartButton;
        private ToolStripSeparator m_seperator2;
        private ToolStripButton m_checkSelectedButton;
        private ToolStripButton m_uncheckSelectedButton;
        private ToolStripSeparator m_seperator4;
        private ToolStripButton m_uncheckAllButton;
        private ToolStripButton m_selectAllButton;
        private ToolStripButton m_checkAllButton;

        /// <summary>
        /// Builds the layout: the main split's first panel holds the branch tree and the tags list,
        /// its second the selection grid with its toolbar and label. Every event handler is wired
        /// here, and texts, sizes and images come from resources. The list view and the grid both
        /// run in virtual mode, so their rows come only from RetrieveVirtualItem and
        /// CellValueNeeded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOPCTagsControl));
            this.m_mainSplit = new System.Windows.Forms.SplitContainer();
            this.m_treeAndListSplit = new System.Windows.Forms.SplitContainer();
            this.m_branchesTreeView = new System.Windows.Forms.TreeView();
            this.m_commandsToolbarPanel = new System.Windows.Forms.Panel();
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_refreshAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator1 = new System.Windows.Forms.ToolBarButton();
            this.m_showTagsInSubbranchesButton = new System.Windows.Forms.ToolBarButton();
            this.m_commandsToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_banchesLabel = new System.Windows.Forms.Label();
            this.m_tagsListView = new System.Windows.Forms.ListView();
            this.m_nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_fullNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_tagsListStateImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_listCommandsToolbarPanel = new System.Windows.Forms.Panel();
            this.m_listCommandsToolBar = new System.Windows.Forms.ToolStrip();
            this.m_selectAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_maskEdit = new System.Windows.Forms.ToolStripTextBox();
            this.m_selectByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.m_selectByMaskStartButton = new System.Windows.Forms.ToolStripButton();
            this.m_seperator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_checkSelectedButton = new System.Windows.Forms.ToolStripButton();
            this.m_uncheckSelectedButton = new System.Windows.Forms.ToolStripButton();
            this.m_seperator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_checkAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_uncheckAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_updateListProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_tagsLabel = new System.Windows.Forms.Label();
            this.m_selectedTagsDataGridView = new System.Windows.Forms.DataGridView();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_dataTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_accessPathColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_selectedTagsToolbarPanel = new System.Windows.Forms.Panel();
            this.m_selectedTagsToolBar = new System.Windows.Forms.ToolBar();
            this.m_selectedTagsSelectByMaskButton = new System.Windows.Forms.ToolBarButton();
            this.m_selectedTagsSelectAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator3 = new System.Windows.Forms.ToolBarButton();
            this.m_selectTypeButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator5 = new System.Windows.Forms.ToolBarButton();
            this.m_removeSelectedButton = new System.Windows.Forms.ToolBarButton();
            this.m_removeAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator4 = new System.Windows.Forms.ToolBarButton();
            this.m_validateButton = new System.Windows.Forms.ToolBarButton();
            this.m_selectedTagsLabel = new System.Windows.Forms.Label();
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_mainSplit.Panel1.SuspendLayout();
            this.m_mainSplit.Panel2.SuspendLayout();
            this.m_mainSplit.SuspendLayout();
            this.m_treeAndListSplit.Panel1.SuspendLayout();
            this.m_treeAndListSplit.Panel2.SuspendLayout();
            this.m_treeAndListSplit.SuspendLayout();
            this.m_commandsToolbarPanel.SuspendLayout();
            this.m_listCommandsToolbarPanel.SuspendLayout();
            this.m_listCommandsToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_selectedTagsDataGridView)).BeginInit();
            this.m_selectedTagsToolbarPanel.SuspendLayout();
            this.m_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_mainSplit
            // 
            resources.ApplyResources(this.m_mainSplit, "m_mainSplit");
            this.m_mainSplit.Name = "m_mainSplit";
            // 
            // m_mainSplit.Panel1
            // 
            this.m_mainSplit.Panel1.Controls.Add(this.m_treeAndListSplit);
            // 
            // m_mainSplit.Panel2
            // 
            this.m_mainSplit.Panel2.Controls.Add(this.m_selectedTagsDataGridView);
            this.m_mainSplit.Panel2.Controls.Add(this.m_selectedTagsToolbarPanel);
            this.m_mainSplit.Panel2.Controls.Add(this.m_selectedTagsLabel);
            // 
            // m_treeAndListSplit
            // 
            resources.ApplyResources(this.m_treeAndListSplit, "m_treeAndListSplit");
            this.m_treeAndListSplit.Name = "m_treeAndListSplit";
            // 
            // m_treeAndListSplit.Panel1
            // 
            this.m_treeAndListSplit.Panel1.Controls.Add(this.m_branchesTreeView);
            this.m_treeAndListSplit.Panel1.Controls.Add(this.m_commandsToolbarPanel);
            this.m_treeAndListSplit.Panel1.Controls.Add(this.m_banchesLabel);
            // 
            // m_treeAndListSplit.Panel2
            // 
            this.m_treeAndListSplit.Panel2.Controls.Add(this.m_tagsListView);
            this.m_treeAndListSplit.Panel2.Controls.Add(this.m_listCommandsToolbarPanel);
            this.m_treeAndListSplit.Panel2.Controls.Add(this.m_tagsLabel);
            // 
            // m_branchesTreeView
            // 
            resources.ApplyResources(this.m_branchesTreeView, "m_branchesTreeView");
            this.m_branchesTreeView.HideSelection = false;
            this.m_branchesTreeView.Name = "m_branchesTreeView";
            this.m_branchesTreeView.PathSeparator = ".";
            this.m_branchesTreeView.AfterSelect += new TreeViewEventHandler(this.OnBranchesTreeViewAfterSelect);
            // 
            // m_commandsToolbarPanel
            // 
            this.m_commandsToolbarPanel.Controls.Add(this.m_commandsToolBar);
            resources.ApplyResources(this.m_commandsToolbarPanel, "m_commandsToolbarPanel");
            this.m_commandsToolbarPanel.Name = "m_commandsToolbarPanel";
            // 
            // m_commandsToolBar
            // 
            resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
            this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_refreshAllButton,
            this.m_separator1,
            this.m_showTagsInSubbranchesButton});
            this.m_commandsToolBar.Divider = false;
            this.m_commandsToolBar.ImageList = this.m_commandsToolBarImageList;
            this.m_commandsToolBar.Name = "m_commandsToolBar";
            this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBar);
            // 
            // m_refreshAllButton
            // 
            resources.ApplyResources(this.m_refreshAllButton, "m_refreshAllButton");
            this.m_refreshAllButton.Name = "m_refreshAllButton";
            // 
            // m_separator1
            // 
            this.m_separator1.Name = "m_separator1";
            this.m_separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_showTagsInSubbranchesButton
            // 
            resources.ApplyResources(this.m_showTagsInSubbranchesButton, "m_showTagsInSubbranchesButton");
            this.m_showTagsInSubbranchesButton.Name = "m_showTagsInSubbranchesButton";
            this.m_showTagsInSubbranchesButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // m_commandsToolBarImageList
            // 
            this.m_commandsToolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_commandsToolBarImageList.ImageStream")));
            this.m_commandsToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_commandsToolBarImageList.Images.SetKeyName(0, "Refresh.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(1, "ShowAsGroup.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(2, "EditMask.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(3, "SelectAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(4, "CheckOne.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(5, "UnCheck.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(6, "CheckAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(7, "UnCheckAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(8, "DeleteItem.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(9, "Delete.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(10, "check.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(11, "Type.ico");
            // 
            // m_banchesLabel
            // 
            resources.ApplyResources(this.m_banchesLabel, "m_banchesLabel");
            this.m_banchesLabel.Name = "m_banchesLabel";
            // 
            // m_tagsListView
            // 
            this.m_tagsListView.CheckBoxes = true;
            this.m_tagsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumnHeader,
            this.m_fullNameColumnHeader});
            resources.ApplyResources(this.m_tagsListView, "m_tagsListView");
            this.m_tagsListView.FullRowSelect = true;
            this.m_tagsListView.GridLines = true;
            this.m_tagsListView.HideSelection = false;
            this.m_tagsListView.Name = "m_tagsListView";
            this.m_tagsListView.ShowItemToolTips = true;
            this.m_tagsListView.StateImageList = this.m_tagsListStateImageList;
            this.m_tagsListView.UseCompatibleStateImageBehavior = false;
            this.m_tagsListView.View = System.Windows.Forms.View.Details;
            this.m_tagsListView.VirtualMode = true;
            this.m_tagsListView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnTagsListViewRetrieveVirtualItem);
            this.m_tagsListView.Click += new System.EventHandler(this.OnTagsListViewClick);
            this.m_tagsListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnTagsListViewItemCheck);
            // 
            // m_nameColumnHeader
            // 
            resources.ApplyResources(this.m_nameColumnHeader, "m_nameColumnHeader");
            // 
            // m_fullNameColumnHeader
            // 
            resources.ApplyResources(this.m_fullNameColumnHeader, "m_fullNameColumnHeader");
            // 
            // m_tagsListStateImageList
            // 
            this.m_tagsListStateImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_tagsListStateImageList.ImageStream")));
            this.m_tagsListStateImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_tagsListStateImageList.Images.SetKeyName(0, "UnCheck.ico");
            this.m_tagsListStateImageList.Images.SetKeyName(1, "CheckOne.ico");
            // 
            // m_listCommandsToolbarPanel
            // 
            this.m_listCommandsToolbarPanel.Controls.Add(this.m_listCommandsToolBar);
            this.m_listCommandsToolbarPanel.Controls.Add(this.m_updateListProgressBar);
            resources.ApplyResources(this.m_listCommandsToolbarPanel, "m_listCommandsToolbarPanel");
            this.m_listCommandsToolbarPanel.Name = "m_listCommandsToolbarPanel";
            // 
            // m_listCommandsToolBar
            // 
            resources.ApplyResources(this.m_listCommandsToolBar, "m_listCommandsToolBar");
            this.m_listCommandsToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.m_listCommandsToolBar.GripMargin = new System.Windows.Forms.Padding(0);
            this.m_listCommandsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_selectAllButton,
            this.m_maskEdit,
            this.m_selectByMaskButton,
            this.m_selectByMaskStartButton,
            this.m_seperator2,
            this.m_checkSelectedButton,
            this.m_uncheckSelectedButton,
            this.m_seperator4,
            this.m_checkAllButton,
            this.m_uncheckAllButton});
            this.m_listCommandsToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.m_listCommandsToolBar.Name = "m_listCommandsToolBar";
            this.m_listCommandsToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnListCommandsToolBar);
            // 
            // m_selectAllButton
            // 
            this.m_selectAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_selectAllButton, "m_selectAllButton");
            this.m_selectAllButton.Name = "m_selectAllButton";
            // 
            // m_maskEdit
            // 
            resources.ApplyResources(this.m_maskEdit, "m_maskEdit");
            this.m_maskEdit.Name = "m_maskEdit";
            this.m_maskEdit.TextChanged += new System.EventHandler(this.OnMaskTextChanged);
            // 
            // m_selectByMaskButton
            // 
            this.m_selectByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_selectByMaskButton, "m_selectByMaskButton");
            this.m_selectByMaskButton.Name = "m_selectByMaskButton";
            // 
            // m_selectByMaskStartButton
            // 
            this.m_selectByMaskStartButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_selectByMaskStartButton, "m_selectByMaskStartButton");
            this.m_selectByMaskStartButton.Name = "m_selectByMaskStartButton";
            // 
            // m_seperator2
            // 
            this.m_seperator2.Name = "m_seperator2";
            resources.ApplyResources(this.m_seperator2, "m_seperator2");
            // 
            // m_checkSelectedButton
            // 
            this.m_checkSelectedButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_checkSelectedButton, "m_checkSelectedButton");
            this.m_checkSelectedButton.Name = "m_checkSelectedButton";
            // 
            // m_uncheckSelectedButton
            // 
            this.m_uncheckSelectedButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_uncheckSelectedButton, "m_uncheckSelectedButton");
            this.m_uncheckSelectedButton.Name = "m_uncheckSelectedButton";
            // 
            // m_seperator4
            // 
            this.m_seperator4.Name = "m_seperator4";
            resources.ApplyResources(this.m_seperator4, "m_seperator4");
            // 
            // m_checkAllButton
            // 
            this.m_checkAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_checkAllButton, "m_checkAllButton");
            this.m_checkAllButton.Name = "m_checkAllButton";
            // 
            // m_uncheckAllButton
            // 
            this.m_uncheckAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_uncheckAllButton, "m_uncheckAllButton");
            this.m_uncheckAllButton.Name = "m_uncheckAllButton";
            // 
            // m_updateListProgressBar
            // 
            resources.ApplyResources(this.m_updateListProgressBar, "m_updateListProgressBar");
            this.m_updateListProgressBar.Name = "m_updateListProgressBar";
            this.m_updateListProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // m_tagsLabel
            // 
            resources.ApplyResources(this.m_tagsLabel, "m_tagsLabel");
            this.m_tagsLabel.Name = "m_tagsLabel";
            // 
            // m_selectedTagsDataGridView
            // 
            this.m_selectedTagsDataGridView.AllowUserToResizeRows = false;
            this.m_selectedTagsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_selectedTagsDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_selectedTagsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_selectedTagsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_nameColumn,
            this.m_dataTypeColumn,
            this.m_accessPathColumn});
            resources.ApplyResources(this.m_selectedTagsDataGridView, "m_selectedTagsDataGridView");
            this.m_selectedTagsDataGridView.Name = "m_selectedTagsDataGridView";
            this.m_selectedTagsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_selectedTagsDataGridView.VirtualMode = true;
            this.m_selectedTagsDataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnSelectedTagsDataGridViewUserDeletingRow);
            this.m_selectedTagsDataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnSelectedTagsDataGridViewCellBeginEdit);
            this.m_selectedTagsDataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnSelectedTagsDataGridViewCellValueNeeded);
            this.m_selectedTagsDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnSelectedTagsDataGridViewCellValidating);
            this.m_selectedTagsDataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnSelectedTagsDataGridViewDefaultValuesNeeded);
            this.m_selectedTagsDataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnSelectedTagsDataGridViewCellValuePushed);
            this.m_selectedTagsDataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnSelectedTagsDataGridViewDataError);
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            // 
            // m_dataTypeColumn
            // 
            resources.ApplyResources(this.m_dataTypeColumn, "m_dataTypeColumn");
            this.m_dataTypeColumn.Name = "m_dataTypeColumn";
            // 
            // m_accessPathColumn
            // 
            resources.ApplyResources(this.m_accessPathColumn, "m_accessPathColumn");
            this.m_accessPathColumn.Name = "m_accessPathColumn";
            this.m_accessPathColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // m_selectedTagsToolbarPanel
            // 
            this.m_selectedTagsToolbarPanel.Controls.Add(this.m_selectedTagsToolBar);
            resources.ApplyResources(this.m_selectedTagsToolbarPanel, "m_selectedTagsToolbarPanel");
            this.m_selectedTagsToolbarPanel.Name = "m_selectedTagsToolbarPanel";
            // 
            // m_selectedTagsToolBar
            // 
            resources.ApplyResources(this.m_selectedTagsToolBar, "m_selectedTagsToolBar");
            this.m_selectedTagsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_selectedTagsSelectByMaskButton,
            this.m_selectedTagsSelectAllButton,
            this.m_separator3,
            this.m_selectTypeButton,
            this.m_separator5,
            this.m_removeSelectedButton,
            this.m_removeAllButton,
            this.m_separator4,
            this.m_validateButton});
            this.m_selectedTagsToolBar.Divider = false;
            this.m_selectedTagsToolBar.ImageList = this.m_commandsToolBarImageList;
            this.m_selectedTagsToolBar.Name = "m_selectedTagsToolBar";
            this.m_selectedTagsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnSelectedTagsToolBar);
            // 
            // m_selectedTagsSelectByMaskButton
            // 
            resources.ApplyResources(this.m_selectedTagsSelectByMaskButton, "m_selectedTagsSelectByMaskButton");
            this.m_selectedTagsSelectByMaskButton.Name = "m_selectedTagsSelectByMaskButton";
            // 
            // m_selectedTagsSelectAllButton
            // 
            resources.ApplyResources(this.m_selectedTagsSelectAllButton, "m_selectedTagsSelectAllButton");
            this.m_selectedTagsSelectAllButton.Name = "m_selectedTagsSelectAllButton";
            // 
            // m_separator3
            // 
            this.m_separator3.Name = "m_separator3";
            this.m_separator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_selectTypeButton
            // 
            resources.ApplyResources(this.m_selectTypeButton, "m_selectTypeButton");
            this.m_selectTypeButton.Name = "m_selectTypeButton";
            // 
            // m_separator5
            // 
            this.m_separator5.Name = "m_separator5";
            this.m_separator5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_removeSelectedButton
            // 
            resources.ApplyResources(this.m_removeSelectedButton, "m_removeSelectedButton");
            this.m_removeSelectedButton.Name = "m_removeSelectedButton";
            // 
            // m_removeAllButton
            // 
            resources.ApplyResources(this.m_removeAllButton, "m_removeAllButton");
            this.m_removeAllButton.Name = "m_removeAllButton";
            // 
            // m_separator4
            // 
            this.m_separator4.Name = "m_separator4";
            this.m_separator4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_validateButton
            // 
            resources.ApplyResources(this.m_validateButton, "m_validateButton");
            this.m_validateButton.Name = "m_validateButton";
            // 
            // m_selectedTagsLabel
            // 
            resources.ApplyResources(this.m_selectedTagsLabel, "m_selectedTagsLabel");
            this.m_selectedTagsLabel.Name = "m_selectedTagsLabel";
            // 
            // m_groupBox
            // 
            this.m_groupBox.BackColor = System.Drawing.Color.Transparent;
            this.m_groupBox.Controls.Add(this.m_mainSplit);
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_groupBox);
            this.Name = "SelectOPCTagsControl";
            this.Load += new System.EventHandler(this.OnLoad);
            this.m_mainSplit.Panel1.ResumeLayout(false);
            this.m_mainSplit.Panel2.ResumeLayout(false);
            this.m_mainSplit.ResumeLayout(false);
            this.m_treeAndListSplit.Panel1.ResumeLayout(false);
            this.m_treeAndListSplit.Panel2.ResumeLayout(false);
            this.m_treeAndListSplit.ResumeLayout(false);
            this.m_commandsToolbarPanel.ResumeLayout(false);
            this.m_commandsToolbarPanel.PerformLayout();
            this.m_listCommandsToolbarPanel.ResumeLayout(false);
            this.m_listCommandsToolBar.ResumeLayout(false);
            this.m_listCommandsToolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_selectedTagsDataGridView)).EndInit();
            this.m_selectedTagsToolbarPanel.ResumeLayout(false);
            this.m_selectedTagsToolbarPanel.PerformLayout();
            this.m_groupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
