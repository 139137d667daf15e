/*
 * Lets a user browse an OPC HDA server's branch tree, list the tags of one branch or of a whole
 * subtree, filter them by a wildcard mask, and build an editable list of chosen tags with
 * requested data types. Within this class every server call goes through an ISelectOPCTagsCallback
 * on a worker thread, and the results are posted back with the control's BeginInvoke to completion
 * methods that update the tree, the lists and the wait dialog on the UI thread. The tag list and
 * the chosen-tags grid both run in virtual mode: the list draws from m_currentViewItem and the
 * grid from m_selectedTags, and one Item object can sit in a branch and in m_selectedTags at once,
 * so its IsSelected flag drives both views. A branch's Items stays null until its tags are
 * fetched, and that null is how the code decides what still has to be requested. The m_isStop flag
 * is raised while the tree is rebuilt and on disposal, so selection events, pending fetches and
 * late completions are ignored during those windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using WaitAsyncOperationDialog = Ralvatix.Tools.UIBlocks.WaitAsyncOperationDialog;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
    /// <summary>
    /// Компонент, позволяет выбрать OPC переменные для чтения
    /// </summary>   
    public class SelectOPCTagsControl : UserControl
    {
        #region private fields

        /// <summary>
        /// Server description that EnsureCallback uses, together with m_computerName, to build its
        /// own callback when none was supplied through Callback.
        /// </summary>
        private OPCServerInfo m_serverInfo;
        private string m_computerName = string.Empty;

        /// <summary>
        /// Root of the cached branch tree. RefreshBranchesCompleted replaces it with a root whose
        /// Items is an empty list, so the root itself is never queued for a tag fetch.
        /// </summary>
        private Branch m_rootBranch = new Branch(string.Empty);

        /// <summary>
        /// Backing store of the virtual chosen-tags grid: row i shows entry i, and the grid always
        /// has one extra trailing row for new entries. After a tag fetch, entries are replaced by
        /// the matching branch Item objects, so a flag change on either side shows in both views.
        /// </summary>
        private readonly List<Item> m_selectedTags = new List<Item>();

        /// <summary>
        /// Runs server work off the UI thread. Every method in this class that calls EnsureCallback
        /// is queued here, and Dispose closes the callback through it before disposing it.
        /// </summary>
        private WorkerThread m_thread = new WorkerThread("Ralvatix.Clients.OPCHDAClient.Design.SelectOPCTagsControl");
        /// <summary>
        /// Rows of the virtual tag list in display order, already filtered by the mask;
        /// RetrieveVirtualItem reads row i from entry i.
        /// </summary>
        private readonly List<Item> m_currentViewItem = new List<Item>();
        /// <summary>
        /// Candidate tags of the current branch or subtree before mask filtering;
        /// FillTagViewDictionary picks the displayed rows from it.
        /// </summary>
        private readonly List<Item> m_allViewItem = new List<Item>();
        /// <summary>
        /// Modal wait dialog shown while branches load or tags are verified. The completion methods
        /// close it, which returns control from ShowDialog to the code that opened it.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;
        /// <summary>
        /// Raised for the duration of RefreshBranches and from Dispose. While it is set, tree
        /// selection changes do nothing, RefreshItemsAsync stops between server calls, and the item
        /// and validation completions return early.
        /// </summary>
        private bool m_isStop;
        private ISelectOPCTagsCallback m_callback;
        /// <summary>
        /// True only when EnsureCallback created the callback, so that CloseCallback disposes that
        /// one alone.
        /// </summary>
        private bool m_needDisposeCallback;
        /// <summary>
        /// Wildcard mask applied by CheckRegexpMask when mask mode is on. The default "*" is
        /// replaced on every edit of the mask field, with runs of asterisks collapsed.
        /// </summary>
        private string m_maskString = "*";

        /// <summary>
        /// Создается при возникновении ошибки при первоначальном обновлении
        /// </summary>
        public event EventHandler OnInitialRefreshCompletedWithError;

        #endregion
        #region constructor

        /// <summary>
        /// Инициализация компонента
        /// </summary>
        public SelectOPCTagsControl()
        {
            // The controls must exist before the button images are assigned and before the type
            // column is filled.
            InitializeComponent();
            SetImageInButtons();
            // The type combo column offers OPCItemTypeHelper's names; CellValuePushed maps the
            // chosen string back to a type with GetTypeId.
            m_dataTypeColumn.Items.AddRange(OPCItemTypeHelper.GetNames());
        }

        #endregion
        #region public properties
        /// <summary>
        /// Информация об OPC-сервере.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OPCServerInfo ServerInfo
        {
            get { return m_serverInfo; }
            set { m_serverInfo = value; }
        }

        /// <summary>
        /// Компьютер, который был указан пользователем, на запущенном,
        /// возможно, удаленном, OPC-сервере.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ComputerName
        {
            get { return m_computerName; }
            set { m_computerName = value; }
        }

        /// <summary>
        /// Callback для коммуникации с OPC-сервером
        /// </summary>
        public ISelectOPCTagsCallback Callback
        {
            // Write-only. Setting a callback here does not mark it for disposal; only
            // EnsureCallback sets m_needDisposeCallback.
            set { m_callback = value; }
        }

        /// <summary>
        /// Количество выбранных тегов
        /// </summary>
        [Browsable(false)]
        public int SelectedTagsCount
        {
            // Counts every entry, including blank entries started in the grid's new-entry row.
            get { return m_selectedTags.Count; }
        }

        #endregion
        #region public methods

        /// <summary>
        /// Задает выбранные OPC-переменные
        /// </summary>
        /// <param name="items">Выбранные OPC-переменные</param>
        public void SetSelectedOPCItems(OPCHDATagItem[] items)
        {
            // Replaces the whole selection. The new Item objects are not yet tied to branch items;
            // RefreshItemsComplete swaps them for fetched items with the same FullId later.
            m_selectedTags.Clear();
            m_selectedTags.Capacity = items.Length;
            for (int i = 0; i < items.Length; i++)
            {
                Item item = new Item();
                OPCHDATagItem tempItem = items[i];
                tempItem.FullId = items[i].FullId;
                // Id is filled from FullId, so GetSelectedOPCItems returns the full identifier as
                // Id until the entry is replaced by a fetched branch item.
                item.Id = tempItem.FullId;
                item.FullId = tempItem.FullId;
                // The int RequestedDataType is cast straight to OPCItemType; GetSelectedOPCItems
                // casts it back.
                item.TypeId = (OPCItemType)tempItem.RequestedDataType;
                item.IsSelected = true;
                m_selectedTags.Add(item);
            }

            // Resizes the virtual grid to Count + 1 rows, then repaints so that CellValueNeeded
            // reads the new entries.
            UpdateSelectedTagsListViewSize();
            m_selectedTagsDataGridView.Invalidate();
        }

        /// <summary>
        /// Получает выбранные OPC-переменные
        /// </summary>
        /// <returns>Выбранные OPC-переменные</returns>
        public OPCHDATagItem[] GetSelectedOPCItems()
        {
            // Builds a fresh array of new OPCHDATagItem objects on each call, so
            // ValidateItemsAsync on the worker thread works on a copy that later edits of
            // m_selectedTags do not reach.
            OPCHDATagItem[] items = new OPCHDATagItem[m_selectedTags.Count];
            for (int i = 0; i < m_selectedTags.Count; i++)
            {               
                OPCHDATagItem item;
                item = new OPCHDATagItem();
                item.FullId = m_selectedTags[i].FullId;
                // The enum goes back into the int field, mirroring the cast in
                // SetSelectedOPCItems.
                item.RequestedDataType = (int)m_selectedTags[i].TypeId;
                item.Id = m_selectedTags[i].Id;
                items[i] = item;
            }

            return items;
        }
        #endregion

        #region #UI event handlers

        /// <summary>
        /// Когда компонент инициализирован, заполняем ветви
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // Проверям что контрол не в режиме дизайне, иначе вылетает исключение.	
            if (Site == null || (Site != null && !Site.DesignMode))
            {
                // Loading the tree blocks here in a modal wait dialog until the worker has listed
                // every branch level.
                RefreshBranches();
            }
        }

        /// <summary>
        /// UI-обработчик панели инструментов с управляющими кнопками
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            // Commits any pending cell edit first, so CellValuePushed writes it into
            // m_selectedTags before the commands rebuild or read the grid.
            m_selectedTagsDataGridView.EndEdit();
            if (e.Button == m_refreshAllButton)
            {
                // RefreshBranches replaces every tree node, so the current node is remembered
                // beforehand and selected again afterwards through UpdateTagsTreeUtils.
                UpdateTagsTreeUtils.RememberCurrentSelectNode(m_branchesTreeView);
                RefreshBranches();
                UpdateTagsTreeUtils.SelectOldCurrentNode(m_branchesTreeView);
            }
            else if (e.Button == m_showTagsInSubbranchesButton)
            {
                // The toggle's Pushed state has already changed, so redisplaying the selected
                // branch switches between single-branch and subtree listing.
                RefreshBranch();
            }
        }

        /// <summary>
        /// UI-обработчик панели инструментов для списка переменных
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnListCommandsToolBar(object sender, ToolStripItemClickedEventArgs e)
        {
            m_selectedTagsDataGridView.EndEdit();
            if (e.ClickedItem == m_selectByMaskButton)
            {
                // Enables the mask field and checks the button only if the button reports Pressed
                // while the field is still disabled; any other click turns mask mode off. Either
                // way, the list is filtered again at once.
                EnableControls(m_selectByMaskButton.Pressed && !m_maskEdit.Enabled);
                RefreshBranch();
                m_tagsListView.Focus();
            }
            else if (e.ClickedItem == m_selectByMaskStartButton)
            {
                // заполняем текущую ветвь
                RefreshBranch();
            }
            else if (e.ClickedItem == m_selectAllButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;

                    // Clears first, then adds every virtual row index, including blank rows past
                    // the end of m_currentViewItem.
                    indices.Clear();
                    for (int i = 0; i < m_tagsListView.VirtualListSize; i++)
                    {
                        indices.Add(i);
                    }
                }

                m_tagsListView.Focus();
            }
            else if (e.ClickedItem == m_checkSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;
                    for (int i = 0; i < indices.Count; i++)
                    {
                        // Reading Items on a virtual list raises RetrieveVirtualItem, whose Tag is
                        // either the Item or null for a blank row; hence the null check.
                        Item item = (Item)m_tagsListView.Items[indices[i]].Tag;
                        if (item != null)
                        {
                            // Skipping tags that are already chosen keeps AddToSelected from
                            // appending a second entry for the same Item.
                            if (!item.IsSelected)
                            {
                                AddToSelected(item);
                            }
                        }
                    }
                    // SelectedIndices возвращает только видимые записи. Перерисовываем в случае, если появилась полоса прокрутки
                    m_tagsListView.Invalidate();
                    // The grid's row count depends on m_selectedTags.Count, so it is resized
                    // before being repainted.
                    UpdateSelectedTagsListViewSize();
                    m_selectedTagsDataGridView.Invalidate();
                }

                m_tagsListView.Focus();
            }
            else if (e.ClickedItem == m_uncheckSelectedButton)
            {
                using (new AutoWaitCursor())
                {
                    ListView.SelectedIndexCollection indices = m_tagsListView.SelectedIndices;
                    for (int i = 0; i < indices.Count; i++)
                    {
                        Item item = (Item)m_tagsListView.Items[indices[i]].Tag;
                        if (item != null)
                        {
                            if (item.IsSelected)
                            {
                                RemoveFromSelected(item);
                            }
                        }
                    }
                    // SelectedIndices возвращает только видимые записи. Перерисовываем в случае, если появилась полоса прокрутки
                    m_tagsListView.Invalidate();
                    UpdateSelectedTagsListViewSize();
                    m_selectedTagsDataGridView.Invalidate();
                }

                m_tagsListView.Focus();
            }
            else if (e.ClickedItem == m_checkAllButton)
            {
                using (new AutoWaitCursor())
                {
                    // Walks every virtual row, not just the visible ones, so the whole filtered
                    // branch or subtree is added.
                    for (int i = 0; i < m_tagsListView.VirtualListSize; i++)
                    {
                        Item item = (Item)m_tagsListView.Items[i].Tag;
                        if (item != null)
                        {
                            if (!item.IsSelected)
                            {
                                AddToSelected(item);
                            }
                        }
                    }
                    // SelectedIndices возвращает только видимые записи. Перерисовываем в случае, если появилась полоса прокрутки
                    m_tagsListView.Invalidate();
                    UpdateSelectedTagsListViewSize();
                    m_selectedTagsDataGridView.Invalidate();
                }

                m_tagsListView.Focus();
            }
            else if (e.ClickedItem == m_uncheckAllButton)
            {
                using (new AutoWaitCursor())
                {
                    // Removal goes through RemoveFromSelected by FullId, so tags chosen in other
                    // branches stay in the grid.
                    for (int i = 0; i < m_tagsListView.VirtualListSize; i++)
                    {
                        Item item = (Item)m_tagsListView.Items[i].Tag;
                        if (item != null)
                        {
                            if (item.IsSelected)
                            {
                                RemoveFromSelected(item);
                            }
                        }
                    }
                }

                UpdateSelectedTagsListViewSize();
                m_selectedTagsDataGridView.Invalidate();
                // SelectedIndices возвращает только видимые записи. Перерисовываем в случае, если появилась полоса прокрутки
                m_tagsListView.Invalidate();
                m_tagsListView.Focus();
            }
        }

        /// <summary>
        /// Сохраняет маску, введенную в текстовое поле.
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnMaskTextChanged(object sender, EventArgs e)
        {
            // Only stores the collapsed mask; the list is filtered with it the next time
            // RefreshBranch or a branch change builds the rows. Typing "Line**T***" stores
            // "Line*T*".
            string mask = GetFormattedMask(m_maskEdit.Text);
            m_maskString = mask;
        }

        /// <summary>
        /// UI-обработчик панели инструментов для выбранных переменных
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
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
                            // The dialog's mask is collapsed the same way as the list's mask.
                            string mask = GetFormattedMask(dialog.Mask);
                            // Loops over real entries only, so the trailing new-entry row keeps
                            // its selection state.
                            for (int i = 0; i < m_selectedTags.Count; i++)
                            {
                                // Each row's selection is overwritten, so rows that no longer
                                // match are deselected.
                                m_selectedTagsDataGridView.Rows[i].Selected = RegexUtilities.IsMatchWildCard(mask, m_selectedTags[i].FullId, RegexOptions.None);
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
                    // More than one row means at least one real entry exists besides the trailing
                    // new-entry row.
                    if (m_selectedTagsDataGridView.Rows.Count > 1)
                    {
                        // Entries are collected first and removed afterwards, because removing
                        // while scanning would shift later indices away from their grid rows.
                        List<Item> deleteItems = new List<Item>(m_selectedTags.Count);
                        // Stops before the last row, the new-entry row, which has no entry in
                        // m_selectedTags.
                        for (int i = 0; i < m_selectedTagsDataGridView.Rows.Count - 1; i++)
                        {
                            if (m_selectedTagsDataGridView.Rows[i].Selected)
                            {
                                deleteItems.Add(m_selectedTags[i]);
                            }
                        }
                        foreach (Item item in deleteItems)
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
                // Opens the type dialog only when something other than the lone new-entry row is
                // selected. For example, with 3 entries (4 rows), a selection of row 3 alone is
                // ignored.
                if ((m_selectedTagsDataGridView.SelectedRows.Count != 0) &&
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
                                for (int i = 0; i < m_selectedTags.Count; i++)
                                {
                                    // Grid row i and m_selectedTags[i] line up, so the type goes
                                    // to exactly the selected entries.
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
            else if (e.Button == m_removeAllButton)
            {
                // Flags are cleared before the list is emptied, because the same Item objects may
                // also be shown in the tag list, whose check images read IsSelected.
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
                using (m_waitDialog = new WaitAsyncOperationDialog())
                {
                    m_waitDialog.IsCancelButtonVisible = false;
                    m_waitDialog.WaitDescription = Strings.WaitForValidateOPCItems;
                    // Passes a copy from GetSelectedOPCItems to the worker. The call is queued
                    // before ShowDialog, and ValidateItemsCompleted closes the dialog from inside
                    // the modal message loop.
                    m_thread.BeginInvoke(new Action<OPCHDATagItem[]>(ValidateItemsAsync), GetSelectedOPCItems());
                    m_waitDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// UI-обработчик запроса перерисовать ListView
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTagsListViewRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Starts with a blank two-column row, so an index past m_currentViewItem still gets an
            // item, with a null Tag that callers check for.
            e.Item = new ListViewItem(new[] { "", "" });
            Item item = null;
            // Guards indices past the end of m_currentViewItem.
            if (e.ItemIndex < m_currentViewItem.Count)
            {
                item = m_currentViewItem[e.ItemIndex];
            }
            if (item != null)
            {
                e.Item = new ListViewItem(new[] { item.Id, item.FullId });
                e.Item.Tag = item;
                // In m_tagsListStateImageList, state image 1 is the checked icon and 0 the
                // unchecked one; Checked mirrors the same flag.
                e.Item.StateImageIndex = item.IsSelected ? 1 : 0;
                e.Item.Checked = item.IsSelected;
            }
        }

        /// <summary>
        /// обработчик запроса анализа нажатия левой кнопки мыши
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTagsListViewClick(object sender, EventArgs e)
        {
            // MousePosition is in screen coordinates, so it is converted to list coordinates
            // before hit testing. Only a hit on the state image toggles the row, and the check
            // states passed along are not read by the handler.
            ListViewHitTestInfo info = m_tagsListView.HitTest(m_tagsListView.PointToClient(MousePosition));
            if ((info.Location == ListViewHitTestLocations.StateImage) && (info.Item != null))
                OnTagsListViewItemCheck(sender, new ItemCheckEventArgs(info.Item.Index, CheckState.Checked, CheckState.Unchecked));
        }

        /// <summary>
        /// Mono's list view raises ItemCheck, and no Click, for a click on the check image, and
        /// ItemCheck for a double click on the row.
        /// </summary>
        private void OnTagsListViewItemCheck(object sender, ItemCheckEventArgs e)
        {
            // The new check value in e is not used. The row Item's flag decides whether it is
            // added or removed, so the row flips whichever event delivered the click.
            ListViewItem lvi = m_tagsListView.Items[e.Index];
            Item item = (Item)lvi.Tag;
            if (item.IsSelected)
            {
                RemoveFromSelected(item);
            }
            else
            {
                AddToSelected(item);
            }
            // Only this row's rectangle is repainted, while the grid is resized and repainted in
            // full.
            m_tagsListView.Invalidate(lvi.Bounds);
            UpdateSelectedTagsListViewSize();
            m_selectedTagsDataGridView.Invalidate();
        }

        /// <summary>
        /// Действия при выборе ветви
        /// </summary>
        /// <param name="sender">Объект, создавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnBranchesTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selection changes while RefreshBranches runs are ignored; the branch to show is
            // chosen after the flag drops.
            if (m_isStop)
            {
                return;
            }
            Branch branch = (Branch)e.Node.Tag;
            // Single-branch or whole-subtree listing follows the toggle on the commands toolbar.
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
        /// Возвращает значение ячейки из источника данных
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The trailing new-entry row has no entry, so it gets no value here and keeps the
            // defaults set in DefaultValuesNeeded.
            if (e.RowIndex < m_selectedTags.Count)
            {
                if (e.ColumnIndex == 0) // name
                {
                        e.Value = m_selectedTags[e.RowIndex].FullId;
                }
                else if (e.ColumnIndex == 1) // Type
                {
                    // Column 1 is the combo column and receives the type's display name.
                    e.Value = OPCItemTypeHelper.GetDisplayName(m_selectedTags[e.RowIndex].TypeId);
                }
            }
        }

        /// <summary>
        /// Помещает измененные значения ячеек обратно в источник данных
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < m_selectedTags.Count)
            {
                if (e.ColumnIndex == 0) // name
                {
                    // Only FullId changes; Id keeps its old value, which GetSelectedOPCItems still
                    // returns.
                    m_selectedTags[e.RowIndex].FullId = (string)e.Value;
                }
                else if (e.ColumnIndex == 1) // Type
                {
                    // Maps the combo's display string back to the enum through OPCItemTypeHelper.
                    m_selectedTags[e.RowIndex].TypeId = OPCItemTypeHelper.GetTypeId((string)e.Value);
                }
            }
        }

        /// <summary>
        /// Обработчик начала редактирования ячейки
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Mono raises UserAddedRow whenever the current cell enters the new-entry row (the grid's
            // creation too), so the new entry is made when editing begins in that row.
            if (e.RowIndex == m_selectedTags.Count)
                OnSelectedTagsDataGridViewUserAddedRow(sender, null);
        }

        /// <summary>
        /// Задает значения по умолчанию для новой строки.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewDefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // The name starts empty and the type as OPCItemType.Empty, matching the Item that
            // UserAddedRow appends.
            e.Row.Cells[0].Value = string.Empty;
            e.Row.Cells[1].Value = OPCItemTypeHelper.GetDisplayName(OPCItemType.Empty);
        }

        /// <summary>
        /// Вызывается после редактирования для проверки правильности значения ячейки
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Rows past the last entry have nothing to validate.
            if (e.RowIndex >= m_selectedTags.Count)
            {
                return;
            }
            // An empty name in column 0 is rejected after a warning; e.Cancel keeps the focus in
            // the cell until a name is entered.
            if (e.ColumnIndex == 0 && ((string)e.FormattedValue).Length == 0)
            {
                MessageBox.Show(Strings.ErrorEnterTagName, HostConfiguration.Instance.Name,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                e.Cancel = true;
            }
        }

        /// <summary>
        /// При добавлении добавляет выбранное значение в итоговый обьект.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            // IsSelected stays false, and Id and FullId start empty; CellValuePushed fills FullId
            // once the typed name is committed.
            Item item = new Item();
            item.Id = string.Empty;
            item.FullId = string.Empty;
            item.TypeId = OPCItemType.Empty;
            m_selectedTags.Add(item);
        }

        /// <summary>
        /// При удалении строки удаляет из  список выбранных
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewUserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Deleting a real row removes its entry, matched by FullId.
            if (e.Row.Index < m_selectedTags.Count)
            {
                RemoveFromSelected(m_selectedTags[e.Row.Index]);
            }
            else if (e.Row.Index == m_selectedTags.Count && e.Row.Index != 0)
            {
                // When the deleted row is the trailing new-entry row and entries exist, the last
                // entry is removed instead. e.Cancel is never set, so the grid drops the row as
                // well.
                RemoveFromSelected(m_selectedTags[e.Row.Index - 1]);
            }
        }

        /// <summary>
        /// При возникновении внутренней ошибке пропускает без отображения.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Аругменты</param>
        private void OnSelectedTagsDataGridViewDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        #endregion
        
        #region private methods

        /// <summary>
        /// Устанавливает изображения в кнопках
        /// </summary>
        private void SetImageInButtons()
        {
            // The indices follow the key order set in InitializeComponent (0 Refresh, 2 EditMask,
            // 3 SelectAll, 4 CheckOne, 5 UnCheck, 6 CheckAll, 7 UnCheckAll), so reordering that
            // image list changes these buttons' icons.
            m_selectAllButton.Image = m_commandsToolBarImageList.Images[3];
            m_selectByMaskButton.Image = m_commandsToolBarImageList.Images[2];
            m_selectByMaskStartButton.Image = m_commandsToolBarImageList.Images[0];
            m_checkSelectedButton.Image = m_commandsToolBarImageList.Images[4];
            m_uncheckSelectedButton.Image = m_commandsToolBarImageList.Images[5];
            m_checkAllButton.Image = m_commandsToolBarImageList.Images[6];
            m_uncheckAllButton.Image = m_commandsToolBarImageList.Images[7];
        }
        
        /// <summary>
        /// Проверяет имя тега на соответствие маске
        /// </summary>
        /// <param name="itemName">Имя тега</param>
        /// <returns>Соответствует тег маске или нет</returns>
        private bool CheckRegexpMask(string itemName)
        {
            // Mask mode is off only when the field is disabled and the button is unchecked; in
            // that case every tag passes.
            if (!m_maskEdit.Enabled && !m_selectByMaskButton.Checked)
            {
                return true;
            }
            // RegexOptions.None means no IgnoreCase flag is added to the wildcard match.
            return RegexUtilities.IsMatchWildCard(m_maskString, itemName, RegexOptions.None);
        }

        /// <summary>
        /// Заменяет в маске идущие друг за другом звездочки на одну
        /// </summary>
        /// <param name="mask">Вводимая маска</param>
        /// <returns>Новая маска</returns>
        private string GetFormattedMask(string mask)
        {
            // A new Regex is built on each call. "[*]{2,}" finds each run of two or more
            // asterisks, and each run becomes one, so "A***B**" becomes "A*B*".
            Regex reg = new Regex("[*]{2,}");
            return reg.Replace(mask, "*");
        }

        /// <summary>
        /// Составляет список всех тэгов в ветви
        /// </summary>
        /// <param name="branch">Ветвь, в которой ищутся тэги</param>
        private void FillAllTagInBranch(Branch branch)
        {
            if (branch == null)
            {
                return;
            }

            // Items is null for a branch not yet fetched. Such a branch adds nothing, but its
            // sub-branches are still walked.
            if (branch.Items != null)
            {
                foreach (Item item in branch.Items)
                {
                    // Appends unfiltered tags without clearing; the caller empties m_allViewItem
                    // first.
                    m_allViewItem.Add(item);
                }
            }

            foreach (Branch subBranch in branch.SubBranches)
            {
                FillAllTagInBranch(subBranch);
            }
        }

        /// <summary>
        /// Вносит соответствующие динамически выведенные теги в список видимых.
        /// </summary>
        /// <param name="size">Количество видимых тегов</param>
        private void FillTagViewDictionary(int size)
        {
            // Cleared even for a size of 0 or less, which leaves the list with no rows.
            m_currentViewItem.Clear();
            if (size <= 0)
            {
                return;
            }

            using (new AutoWaitCursor())
            {
                // index carries the scan position across calls, so each call continues after the
                // previous match instead of restarting.
                int index = 0;

                for (int i = 0; i < size; i++)
                {
                    // Example: m_allViewItem holds [A1, B1, A2] and the mask is "A*". With a size
                    // of 2, the first call returns A1 and sets index to 1; the second skips B1,
                    // returns A2 and sets index to 3.
                    Item item = GetItemInBranch(ref index);
                    // When fewer tags match than size asks for, the scan returns null, and
                    // m_currentViewItem ends up shorter than the row count.
                    if (item != null)
                        m_currentViewItem.Add(item);
                }
            }
        }

        /// <summary>
        /// Если ветвь выбрана, она обновляется
        /// </summary>
        private void RefreshBranch()
        {
            // Nothing happens until a tree node is selected.
            if (m_branchesTreeView.SelectedNode != null)
            {
                Branch branch = (Branch)m_branchesTreeView.SelectedNode.Tag;
                if (m_showTagsInSubbranchesButton.Pushed == false)
                {
                    // Single-branch mode only re-counts with the current mask and refills the rows
                    // from m_allViewItem, without fetching again.
                    UpdateTagsListViewSize(GetItemsCountInBranch(branch));
                }
                else
                {
                    // Subtree mode rebuilds m_allViewItem from the whole subtree, or starts a
                    // fetch when parts of it are still unloaded.
                    ShowItemsInBranchThrowAllLevels(branch);
                }
            }
        }

        /// <summary>
        /// Делает доступными или нет поле ввода маски и кнопку применения
        /// </summary>
        /// <param name="enable">Состояние поля ввода и кнопки</param>
        private void EnableControls(bool enable)
        {
            // The field's Enabled state, together with the button's Checked state, acts as the
            // mask-mode flag read by CheckRegexpMask.
            m_maskEdit.Enabled = enable;
            m_selectByMaskButton.Checked = enable;
        }

        /// <summary>
        /// Отображает теги в ветви и во всех ветвях слоями ниже
        /// </summary>
        /// <param name="branch">Ветвь</param>
        private void ShowItemsInBranchThrowAllLevels(Branch branch)
        {
            List<Branch> needRefresh = new List<Branch>();
            // Collects the branch and every descendant whose tags were never fetched.
            GetBranchesNeedRefreshRecursive(branch, needRefresh);
            if (needRefresh.Count > 0)
            {
                // Fetching is asynchronous; RefreshItemsComplete calls this method again for the
                // selected branch once the tags are in.
                m_thread.BeginInvoke(new Action<List<Branch>>(RefreshItemsAsync), needRefresh);
            }
            else
            {
                // Clearing must come first, because the count call below appends the matching
                // subtree tags to m_allViewItem before UpdateTagsListViewSize reads it.
                UpdateTagsListView_IsExistThrowAllLevels(branch);
                // At this point m_allViewItem holds only matching tags, so FillTagViewDictionary
                // takes them all, in order.
                UpdateTagsListViewSize(GetItemsCountInBranchThrowAllLevels(branch, m_allViewItem));
            }
        }

        /// <summary>
        /// Отображает теги только в данной ветви
        /// </summary>
        /// <param name="branch">Ветвь</param>
        private void ShowItemsInBranch(Branch branch)
        {
            // A null Items means the tags were never fetched, so only this branch is queued.
            if (branch.Items == null)
            {
                List<Branch> needRefresh = new List<Branch>();
                needRefresh.Add(branch);
                m_thread.BeginInvoke(new Action<List<Branch>>(RefreshItemsAsync), needRefresh);
            }
            else
            {
                // m_allViewItem gets all of the branch's tags unfiltered; the count and
                // FillTagViewDictionary apply the mask.
                UpdateTagsListView_IsExist(branch);
                UpdateTagsListViewSize(GetItemsCountInBranch(branch));   
            }
        }

        /// <summary>
        /// Обновляет теги, если они уже отображены
        /// </summary>
        /// <param name="branch">Ветвь</param>
        private void UpdateTagsListView_IsExist(Branch branch)
        {
            m_allViewItem.Clear();
            m_currentViewItem.Clear();

            foreach (Item item in branch.Items)
            {
                m_allViewItem.Add(item);
            }
        }

        /// <summary>
        /// Очищает списки отображаемых тегов перед заполнением из ветви и всех последующих
        /// </summary>
        /// <param name="branch">Ветвь</param>
        private void UpdateTagsListView_IsExistThrowAllLevels(Branch branch)
        {
            // Only empties both lists; GetItemsCountInBranchThrowAllLevels refills m_allViewItem
            // during the subtree walk.
            m_allViewItem.Clear();
            m_currentViewItem.Clear();
        }

        /// <summary>
        /// Составляет список ветвей, теги которых еще не отображались
        /// </summary>
        /// <param name="branch">Ветвь</param>
        /// <param name="needRefresh">Список ветвей</param>
        private static void GetBranchesNeedRefreshRecursive(Branch branch, List<Branch> needRefresh)
        {
            // Pre-order: the branch goes in before its descendants, so an unfetched selected
            // branch becomes needRefresh[0], which RefreshItemsComplete compares with the selected
            // node.
            if (branch.Items == null)
            {
                needRefresh.Add(branch);
            }
            foreach (Branch subBranch in branch.SubBranches)
            {
                GetBranchesNeedRefreshRecursive(subBranch, needRefresh);
            }
        }

        /// <summary>
        /// Возвращает количество видимых тегов в данной ветви и всех последующих. Составляет их список.
        /// </summary>
        /// <param name="branch">Ветвь</param>
        /// <param name="needItems">Список тегов</param>
        /// <returns>Количество отображаемых тегов</returns>
        private int GetItemsCountInBranchThrowAllLevels(Branch branch, List<Item> needItems)
        {
            int count = 0;
            if (branch.Items != null)
            {
                // Each matching tag is appended to needItems and counted, then the sub-branches
                // are walked depth-first. The list comes out in tree order, and the returned count
                // equals the number of tags this call added.
                for (int i = 0; i < branch.Items.Count; i++)
                {
                    if (CheckRegexpMask(branch.Items[i].FullId))
                    {
                        needItems.Add(branch.Items[i]);
                        count++;
                    }
                }
            }

            if (branch.SubBranches != null)
            {
                foreach (Branch subBranch in branch.SubBranches)
                {
                    count += GetItemsCountInBranchThrowAllLevels(subBranch, needItems);
                }
            }

            return count;
        }

        /// <summary>
        /// Получает количество видимых тегов в данной ветви
        /// </summary>
        /// <param name="branch">Ветвь, откуда берутся теги</param>
        /// <returns>Количество видимых тегов</returns>
        private int GetItemsCountInBranch(Branch branch)
        {
            // Counts the matching tags of this branch only; an unfetched branch counts 0.
            int count = 0;
            if (branch.Items != null)
            {
                for (int i = 0; i < branch.Items.Count; i++)
                {
                    if (CheckRegexpMask(branch.Items[i].FullId))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Получает тег, отображаемый под определенным индексом
        /// </summary>
        /// <param name="index">Индекс, с которого начинаем поиск</param>
        /// <returns>Тег, который надо отобразить под этим индексом</returns>
        private Item GetItemInBranch(ref int index)
        {
            // Starts at index and stops at the first tag that passes the mask; index then points
            // just past it.
            for (int i = index; i < m_allViewItem.Count; i++)
            {
                if (CheckRegexpMask(m_allViewItem[i].FullId))
                {
                    index = (i + 1);
                    return  m_allViewItem[i];
                }
            }
            // Returned when no later tag matches.
            return null;
        }

        #region Асинхронный запрос информации об ветвях

        /// <summary>
        /// Обновляет ветви многопоточно
        /// </summary>
        private void RefreshBranches()
        {
            try
            {
                // Set before the dialog opens, so tree selection changes and running tag fetches
                // are ignored while branches are reloaded.
                m_isStop = true;
                using (m_waitDialog = new WaitAsyncOperationDialog())
                {
                    m_waitDialog.IsCancelButtonVisible = false;
                    m_waitDialog.WaitDescription = Strings.WaitForUpdateOPCBranches;
                    // Queued before ShowDialog. The worker's result is posted to the UI message
                    // queue and handled inside the dialog's modal loop, where
                    // RefreshBranchesCompleted closes the dialog.
                    m_thread.BeginInvoke(new SimpleAction(RefreshBranchesAsync));
                    m_waitDialog.ShowDialog();
                }
            }
            finally
            {
                // Cleared in finally, so a failed reload does not leave selection handling
                // switched off.
                m_isStop = false;
            }

            // When nothing is selected, selecting the first node raises AfterSelect, now that
            // m_isStop is false, which lists that node's tags.
            if (m_branchesTreeView.SelectedNode == null)
            {
                if (m_branchesTreeView.Nodes.Count > 0)
                {
                    m_branchesTreeView.SelectedNode = m_branchesTreeView.Nodes[0];
                }
            }
            else
            {
                // When a node is still selected, the root branch's tags are shown in the current
                // listing mode.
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
        /// Асинхронно обновляет ветви сервера
        /// </summary>
        private void RefreshBranchesAsync()
        {
            List<Branch> branches = new List<Branch>(10);
            try
            {
                // Creates the callback lazily, here on the worker thread.
                EnsureCallback();

                // Starts from an empty path, so the first call lists the top-level branches.
                RefreshBranchesAsyncRecursive(branches, new List<string>());

                // Results go to the UI thread through the control's BeginInvoke, because tree
                // nodes are touched only there.
                BeginInvoke(new UpdateBranchesCompleteHandler(RefreshBranchesCompleted), branches, null);
            }
            catch (Exception e)
            {
                // On failure, the partly built list goes along with the exception, and
                // RefreshBranchesCompleted ignores the list.
                BeginInvoke(new UpdateBranchesCompleteHandler(RefreshBranchesCompleted), branches, e);
            }
        }

        /// <summary>
        /// Асинхронно обновляет ветви предыдущего уровня
        /// </summary>
        /// <param name="branches">Список ветвей, которые нужно обновить</param>
        /// <param name="parentNames">Полное имя ветви</param>
        private void RefreshBranchesAsyncRecursive(ICollection<Branch> branches, IEnumerable<string> parentNames)
        {
            // The whole tree is listed eagerly and depth-first: each branch's full subtree is
            // fetched before its next sibling.
            foreach (string branchName in m_callback.GetBranches(parentNames))
            {
                Branch subBranch = new Branch(branchName);
                // Each branch gets its own copy of the parent path plus its own name. For example,
                // "Plant" under the root gets ["Plant"], and its child "Line1" gets ["Plant",
                // "Line1"]; GetTags later receives this path.
                subBranch.ParentNames = new List<string>(parentNames);
                subBranch.ParentNames.Add(branchName);
                branches.Add(subBranch);
                RefreshBranchesAsyncRecursive(subBranch.SubBranches, subBranch.ParentNames);
            }
        }

        /// <summary>
        /// Завершает асинхронное обновление ветвей
        /// </summary>
        /// <param name="branches">Список ветвей</param>
        /// <param name="e">Исключение, произошедшее в процессе обновления</param>
        private void RefreshBranchesCompleted(List<Branch> branches, Exception e)
        {
            if (e != null)
            {
                // The error goes to the trace log, not to a message box, and the existing tree and
                // lists stay unchanged.
                Log.TraceWarning(OPCHDAClientLog.Trace,
                    new OPCException(Strings.ErrorWhenUpdateOPCBranches, e));
                m_waitDialog.Close();

                // Subscribers learn of the failure after the wait dialog has been closed.
                if (OnInitialRefreshCompletedWithError != null)
                {
                    OnInitialRefreshCompletedWithError.Invoke(this, EventArgs.Empty);
                }

                return;
            }

            // The tag list is emptied before the old branches are dropped, so no row still shows
            // an Item from the replaced tree.
            UpdateTagsListViewSize(0);
            m_branchesTreeView.Nodes.Clear();
            m_rootBranch = new Branch(string.Empty);
            // The root gets an empty Items list, so it counts as fetched, with no tags of its own.
            m_rootBranch.Items = new List<Item>();
            m_rootBranch.SubBranches = branches;

            TreeNode node = new TreeNode(Strings.Root);
            // The root node carries m_rootBranch in Tag like every other node, so AfterSelect can
            // cast any node's Tag to Branch.
            node.Tag = m_rootBranch;
            m_branchesTreeView.Nodes.Add(node);

            AddBranchesRecursive(node.Nodes, m_rootBranch.SubBranches);
            // Only the root is expanded, showing the first level.
            node.Expand();
            // Closing the dialog returns ShowDialog in RefreshBranches.
            m_waitDialog.Close();
        }

        /// <summary>
        /// Рекурсивно добавляет ветви на следующей уровень
        /// </summary>
        /// <param name="nodes">Родительские ветви</param>
        /// <param name="branches">Ветви на заполнение</param>
        private static void AddBranchesRecursive(TreeNodeCollection nodes, IEnumerable<Branch> branches)
        {
            // Mirrors the Branch tree into tree nodes in the same order, with each node's Tag set
            // to its Branch.
            foreach (Branch branch in branches)
            {
                TreeNode node = new TreeNode(branch.Name);
                node.Tag = branch;
                nodes.Add(node);
                AddBranchesRecursive(node.Nodes, branch.SubBranches);
            }
        }
        #endregion

        #region Асинхронный запрос информации об OPC переменных

        /// <summary>
        /// Асинхронно заполняет теги многопоточно.
        /// </summary>
        /// <param name="needRefresh">Ветви, теги которых требуют  заполнения.</param>
        private void RefreshItemsAsync(List<Branch> needRefresh)
        {
            // Posted to the UI thread first: shows the marquee and disables both branch and list
            // toolbars while tags load.
            BeginInvoke(new SimpleAction(delegate
                {
                    m_updateListProgressBar.Visible = true;
                    m_listCommandsToolBar.Enabled = false;
                    m_commandsToolBar.Enabled = false;
                    m_updateListProgressBar.MarqueeAnimationSpeed = 100;
                }));

            List<Exception> exceptions = new List<Exception>(10);
            // allItems[i] belongs to needRefresh[i], and RefreshItemsComplete relies on that
            // pairing.
            List<List<Item>> allItems = new List<List<Item>>(needRefresh.Count);
            try
            {
                // m_isStop is checked before and between server calls, so a tree reload or
                // disposal stops the loop. Returning posts no completion, but the finally block
                // still restores the toolbars.
                if (m_isStop)
                {
                    return;
                }

                EnsureCallback();

                if (m_isStop)
                {
                    return;
                }

                foreach (Branch branch in needRefresh)
                {
                    if (m_isStop)
                    {
                        return;
                    }

                    List<Item> items = new List<Item>(10);
                    // The list is added before it is filled, so the pairing holds even when an
                    // exception stops the loop partway.
                    allItems.Add(items);

                    // The branch's path from RefreshBranchesAsyncRecursive selects which tags the
                    // server lists.
                    foreach (OPCHDATagItem tagInfo in m_callback.GetTags(branch.ParentNames))
                    {
                        if (m_isStop)
                        {
                            return;
                        }

                        Item item = new Item();
                        item.Id = tagInfo.Id;
                        item.FullId = tagInfo.FullId;
                        // Fetched tags start with the Empty type; RefreshItemsComplete copies the
                        // type over from a matching chosen tag.
                        item.TypeId = OPCItemType.Empty;
                        items.Add(item);
                    }
                }
                
                // On success, an empty exception array is passed.
                BeginInvoke(new RefreshItemsCompleteHandler(RefreshItemsComplete), needRefresh, allItems, exceptions.ToArray());
            }
            catch (Exception e)
            {
                // The only exception collected is the one caught here.
                exceptions.Add(e);
                // No completion is posted once stopping has begun.
                if (!m_isStop)
                {
                    BeginInvoke(new RefreshItemsCompleteHandler(RefreshItemsComplete), needRefresh, allItems, exceptions.ToArray());
                }
            }
            finally
            {
                // Restoring the toolbars is posted in every case, including the early returns.
                BeginInvoke(new SimpleAction(delegate
                {
                    m_updateListProgressBar.Visible = false;
                    m_listCommandsToolBar.Enabled = true;
                    m_commandsToolBar.Enabled = true;
                    m_updateListProgressBar.MarqueeAnimationSpeed = 0;
                }));
            }
        }

        /// <summary>
        /// Завершает асинхронное обновление тегов
        /// </summary>
        /// <param name="needRefresh">Список ветвей, теги которых необходимо отобразить</param>
        /// <param name="allItems">Список тегов для ветвей из needRefresh</param>
        /// <param name="e">Массив исключений, произошедших при обновлении</param>
        private void RefreshItemsComplete(List<Branch> needRefresh, List<List<Item>> allItems, Exception[] e)
        {
            // Results that arrive during a tree reload or after disposal are dropped.
            if (m_isStop)
            {
                return;
            }

            // Any exception discards the whole batch. No branch gets Items, so they stay null and
            // are requested again the next time they are displayed.
            if (e != null && e.Length > 0)
            {
                Log.TraceWarning(OPCHDAClientLog.Trace,
                    new OPCException(Strings.ErrorWhenUpdateOPCTags, new CompoundException(e)));
                return;
            }

            for (int i = 0; i < needRefresh.Count; i++)
            {
                Branch branch = needRefresh[i];
                List<Item> items = allItems[i];
                // Assigning Items marks each branch as fetched.
                branch.Items = items;
            }

            using (new AutoWaitCursor())
            {
                if (m_branchesTreeView.SelectedNode != null)
                {
                    // m_allViewItem is rebuilt from the selected branch's whole subtree, new tags
                    // included.
                    m_allViewItem.Clear();
                    FillAllTagInBranch((Branch)m_branchesTreeView.SelectedNode.Tag);
                }

                foreach (List<Item> items in allItems)
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        for (int k = 0; k < m_selectedTags.Count; k++)
                        {
                            // Reconciles fetched tags with the chosen list by FullId. The first
                            // chosen entry with the same FullId gives its type and selected flag
                            // to the fetched Item, which then replaces that entry, so the list and
                            // the grid share one object. For example, a chosen "Plant.T1" of type
                            // Float becomes the fetched "Plant.T1" Item, now checked and typed
                            // Float.
                            if (items[j].FullId.Equals(m_selectedTags[k].FullId))
                            {
                                items[j].IsSelected = true;
                                items[j].TypeId = m_selectedTags[k].TypeId;
                                m_selectedTags[k] = items[j];
                                // Only the first chosen entry with that FullId is replaced.
                                break;
                            }
                        }
                    }
                }

                if (m_showTagsInSubbranchesButton.Pushed == false)
                {
                    // In single-branch mode, the list is redrawn only if the selected node still
                    // holds the first fetched branch. If another branch was selected meanwhile,
                    // that selection handles its own display.
                    if (m_branchesTreeView.SelectedNode != null
                        && needRefresh.Count > 0
                        && m_branchesTreeView.SelectedNode.Tag == needRefresh[0])
                    {
                        ShowItemsInBranch((Branch)m_branchesTreeView.SelectedNode.Tag);
                    }
                }
                else
                {
                    if (m_branchesTreeView.SelectedNode != null)
                    {
                        // Subtree mode redisplays the selected branch; if parts of its subtree are
                        // still unfetched, this queues another fetch.
                        ShowItemsInBranchThrowAllLevels((Branch)m_branchesTreeView.SelectedNode.Tag);
                    }
                }
            }
        }

        #endregion
        #region Асинхронная проверка тегов
            
        /// <summary>
        /// Асинхронная проверка доступности тегов
        /// </summary>
        /// <param name="items">Итоговый обьект выбранных тегов.</param>
        public void ValidateItemsAsync(OPCHDATagItem[] items)
        {
            // Runs on the worker thread, queued from the validate button with a copy of the chosen
            // tags.
            List<KeyValuePair<string, int>> invalidItems = new List<KeyValuePair<string, int>>(items.Length);
            string[] names = new string[items.Length];
            // Names are copied before the server call, so each error is paired with the name that
            // was sent.
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = items[i].FullId;
            }
            try
            {
                EnsureCallback();
                int[] errorCodes;
                // errorCodes holds one code per item, matched by index, and any nonzero code marks
                // that tag invalid.
                m_callback.VerifyTags(items, out errorCodes);

                for (int i = 0; i < items.Length; i++)
                {
                    if (errorCodes[i] != 0)
                    {
                        // Example: items [A, B, C] with codes [0, 7, 0] yield a single pair, (B,
                        // 7).
                        invalidItems.Add(new KeyValuePair<string, int>(names[i], errorCodes[i]));
                    }
                }
                
                BeginInvoke(new ValidateItemsCompleteHandler(ValidateItemsCompleted), invalidItems, null);
            }
            catch (Exception e)
            {
                // On failure, the pairs gathered so far are passed along with the exception.
                BeginInvoke(new ValidateItemsCompleteHandler(ValidateItemsCompleted), invalidItems, e);
            }
        }

        /// <summary>
        /// Завершает проверку OPCItems на корректность адресов
        /// </summary>
        /// <param name="results">Список результатов</param>
        /// <param name="e">Исключение, произошедшее при проверке</param>
        private void ValidateItemsCompleted(List<KeyValuePair<string, int>> results, Exception e)
        {
            // Ignored while stopping.
            if (m_isStop)
            {
                return;
            }

            if (e != null)
            {
                // This error goes to Log.System rather than the OPC HDA client trace used by the
                // other completions, and the user sees no message.
                Log.TraceWarning(Log.System, new OPCException(Strings.ErrorWhenValidateOPCTags, e));
                m_waitDialog.Close();
                return;
            }

            // Failing tags are listed in a dialog with their codes; otherwise, a message box
            // reports success. Either one appears over the wait dialog, which is closed
            // afterwards.
            if (results.Count > 0)
            {
                using (ValidateOPCItemErrorsDialog dialog = new ValidateOPCItemErrorsDialog(results))
                {
                    dialog.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show(Strings.ValidateItemsOK, HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
            }

            // Closing the wait dialog returns ShowDialog in the validate handler.
            m_waitDialog.Close();
        }
        #endregion

        #endregion

        #region private method

        /// <summary>
        /// Создается обращение
        /// </summary>
        private void EnsureCallback()
        {
            // Every caller in this class runs on the worker thread, so that is where the callback
            // is created when none was supplied.
            if (m_callback == null)
            {
                // Built from ComputerName and ServerInfo as they stand at the first server call;
                // later changes to them do not replace an existing callback.
                m_callback = new SelectOPCTagsCallback(m_computerName, m_serverInfo);
                m_needDisposeCallback = true;
            }
        }

        /// <summary>
        /// удаляется обращение
        /// </summary>
        private void CloseCallback()
        {
            // Only a self-created callback is disposed. Clearing the field lets a later
            // EnsureCallback create a new one.
            if (m_needDisposeCallback && m_callback != null)
            {
                ((SelectOPCTagsCallback)m_callback).Dispose();
                m_callback = null;
                m_needDisposeCallback = false;
            }
        }

        /// <summary>
        /// Обновляет размер ListView.
        /// </summary>
        /// <param name="value">Размер ListView</param>
        private void UpdateTagsListViewSize(int value)
        {
            // The rows are prepared before the size is set, so the RetrieveVirtualItem calls that
            // follow find them.
            FillTagViewDictionary(value);
            // Dropping to zero first makes the list discard its cached rows, even when the new
            // size equals the old one.
            m_tagsListView.VirtualListSize = 0;
            m_tagsListView.VirtualListSize = value;
            // The label shows the row count, which is the number of tags that passed the mask.
            m_tagsLabel.Text = StringUtilities.Format(Strings.OPCTagsCount, value);
        }

        /// <summary>
        /// Обновляет размер DataGridView для выбранных тегов.
        /// </summary>
        private void UpdateSelectedTagsListViewSize()
        {
            try
            {
                m_selectedTagsDataGridView.Rows.Clear();
                // One extra row stays for new entries, so 3 chosen tags give 4 rows.
                m_selectedTagsDataGridView.RowCount = m_selectedTags.Count + 1;
                m_selectedTagsLabel.Text = StringUtilities.Format(Strings.SelectedOPCTagsCount, m_selectedTags.Count);
            }
            catch (Exception e)
            {
                // Grid errors are traced and not rethrown, so the calling toolbar action still
                // finishes its repaint.
                OPCHDAClientLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }
        }

        /// <summary>
        /// Добавляет выбранный тег в список
        /// </summary>
        /// <param name="item">Тег</param>
        private void AddToSelected(Item item)
        {
            // There is no duplicate check; callers test IsSelected before calling.
            item.IsSelected = true;
            m_selectedTags.Add(item);
        }
                  
        /// <summary>
        /// Удаляет выбранный тег из списка
        /// </summary>
        /// <param name="item">Тег</param>
        private void RemoveFromSelected(Item item)
        {        
            for (int i = 0; i < m_selectedTags.Count; i++)
            {
                // Matching is by FullId, not by reference, so a branch Item removes the chosen
                // entry with the same name. Entries with a null FullId are skipped.
                if (m_selectedTags[i].FullId != null && m_selectedTags[i].FullId.Equals(item.FullId))
                {
                    // The flag is cleared on the Item passed in, and only the first match is
                    // removed; with no match, nothing changes.
                    item.IsSelected = false;
                    m_selectedTags.RemoveAt(i);
                    return;
                }
            }
        }
#endregion

        #region #Dispose()

        /// <summary>
        /// Удаляет созданные объекты.
        /// </summary>
        /// <param name="disposing"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods" , Justification="Compoment and Dispose(bool) must correlate. In future compoment may be initialized and nulled by methods or events.")]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Raised first, so a running tag fetch stops at its next check and pending
                // completions return early.
                m_isStop = true;
                if (m_thread != null)
                {
                    // CloseCallback goes through the worker thread, where the callback was
                    // created, before that thread is disposed.
                    m_thread.Invoke(new SimpleAction(CloseCallback));
                    m_thread.Dispose();
                    m_thread = null;
                }
                // components holds the two image lists created in InitializeComponent.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        
        #region #private

        /// <summary>
        /// Инициализирует элементы управления компонента.
        /// </summary>
        void InitializeComponent()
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
            this.m_selectedTagsToolbarPanel = new System.Windows.Forms.Panel();
            this.m_selectedTagsToolBar = new System.Windows.Forms.ToolBar();
            this.m_selectedTagsSelectByMaskButton = new System.Windows.Forms.ToolBarButton();
            this.m_selectedTagsSelectAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator5 = new System.Windows.Forms.ToolBarButton();
            this.m_selectTypeButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator6 = new System.Windows.Forms.ToolBarButton();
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
            this.m_branchesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnBranchesTreeViewAfterSelect);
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
            this.m_listCommandsToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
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
            this.m_listCommandsToolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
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
            this.m_dataTypeColumn});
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
            this.m_separator5,
            this.m_selectTypeButton,
            this.m_separator6,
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
            // m_separator5
            // 
            this.m_separator5.Name = "m_separator5";
            this.m_separator5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_selectTypeButton
            // 
            resources.ApplyResources(this.m_selectTypeButton, "m_selectTypeButton");
            this.m_selectTypeButton.Name = "m_selectTypeButton";
            // 
            // m_separator6
            // 
            this.m_separator6.Name = "m_separator6";
            this.m_separator6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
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
            // SelectOPCTagsControl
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

        #region private types

        /// <summary>
        /// Описывает отображаемую переменную
        /// </summary>
        private class Item
        {
            /// <summary>
            /// Идентификатор переменной
            /// </summary>
            public string Id;

            /// <summary>
            /// Полный идентификатор переменной
            /// </summary>
            public string FullId;

            /// <summary>
            /// Тип переменной
            /// </summary>
            public OPCItemType TypeId;
            
            /// <summary>
            /// Признак того, что переменная выбрана.
            /// </summary>
            public bool IsSelected;
        }

        /// <summary>
        /// Описывает ветвь OPC
        /// </summary>
        private class Branch
        {
            /// <summary>
            /// Имя ветви
            /// </summary>
            public readonly string Name;

            /// <summary>
            /// Полное имя ветви
            /// </summary>
            public List<string> ParentNames;

            /// <summary>
            /// Переменные ветви
            /// </summary>
            public List<Item> Items;

            /// <summary>
            /// Вложенные ветви
            /// </summary>
            public List<Branch> SubBranches;

            /// <summary>
            /// Конструктор ветви
            /// </summary>
            /// <param name="name">Имя ветви</param>
            public Branch(string name)
            {
                Name = name;
                // The root keeps an empty path, which asks the server for top-level entries.
                ParentNames = new List<string>();
                // Items is left null to mean the tags have not been fetched yet; SubBranches
                // starts empty, so the recursive walks never meet null.
                SubBranches = new List<Branch>();
            }
        }

        /// <summary>
        /// Делегат обработчика завершения обновления ветвей
        /// </summary>
        private delegate void UpdateBranchesCompleteHandler(List<Branch> branches, Exception e);

        /// <summary>
        /// Делегат обработчика завершения обновления OPC-переменных
        /// </summary>
        private delegate void RefreshItemsCompleteHandler(List<Branch> needRefresh, List<List<Item>> allItems, Exception[] e);

        /// <summary>
        /// Обработчик завершения проверки тегов
        /// </summary>
        private delegate void ValidateItemsCompleteHandler(List<KeyValuePair<string, int>> results, Exception e);

        #endregion

        /// <summary>
        /// Container of the two image lists, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox m_groupBox;
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ToolBar m_selectedTagsToolBar;
        private System.Windows.Forms.SplitContainer m_mainSplit;
        private System.Windows.Forms.SplitContainer m_treeAndListSplit;
        private System.Windows.Forms.TreeView m_branchesTreeView;
        private System.Windows.Forms.DataGridView m_selectedTagsDataGridView;
        private System.Windows.Forms.Label m_banchesLabel;
        private System.Windows.Forms.Label m_tagsLabel;
        private System.Windows.Forms.Label m_selectedTagsLabel;
        private System.Windows.Forms.ListView m_tagsListView;
        private System.Windows.Forms.ColumnHeader m_nameColumnHeader;
        private System.Windows.Forms.ColumnHeader m_fullNameColumnHeader;
        private System.Windows.Forms.ToolBarButton m_refreshAllButton;
        /// <summary>
        /// A toggle button; its Pushed state chooses between single-branch and subtree listing.
        /// </summary>
        private System.Windows.Forms.ToolBarButton m_showTagsInSubbranchesButton;
        private System.Windows.Forms.ToolBarButton m_separator1;
        private System.Windows.Forms.Panel m_commandsToolbarPanel;
        private System.Windows.Forms.ImageList m_commandsToolBarImageList;
        private System.Windows.Forms.Panel m_selectedTagsToolbarPanel;
        private System.Windows.Forms.ToolBarButton m_selectedTagsSelectAllButton;
        private System.Windows.Forms.ToolBarButton m_removeSelectedButton;
        private System.Windows.Forms.Panel m_listCommandsToolbarPanel;
        private System.Windows.Forms.ProgressBar m_updateListProgressBar;
        private System.Windows.Forms.ToolBarButton m_selectedTagsSelectByMaskButton;
        /// <summary>
        /// Index 0 is the unchecked icon and 1 the checked one, matching StateImageIndex in
        /// RetrieveVirtualItem.
        /// </summary>
        private System.Windows.Forms.ImageList m_tagsListStateImageList;
        private System.Windows.Forms.ToolBarButton m_removeAllButton;
        private System.Windows.Forms.ToolBarButton m_separator4;
        private System.Windows.Forms.ToolBarButton m_validateButton;
        private System.Windows.Forms.ToolBarButton m_separator5;
        private System.Windows.Forms.ToolBarButton m_separator6;
        private System.Windows.Forms.ToolBarButton m_selectTypeButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn m_dataTypeColumn;
        private System.Windows.Forms.ToolStrip m_listCommandsToolBar;
        private System.Windows.Forms.ToolStripButton m_selectAllButton;
        /// <summary>
        /// Its Enabled state, together with m_selectByMaskButton.Checked, decides whether
        /// CheckRegexpMask filters at all.
        /// </summary>
        private System.Windows.Forms.ToolStripTextBox m_maskEdit;
        private System.Windows.Forms.ToolStripButton m_selectByMaskButton;
        private System.Windows.Forms.ToolStripButton m_selectByMaskStartButton;
        private System.Windows.Forms.ToolStripSeparator m_seperator2;
        private System.Windows.Forms.ToolStripButton m_checkSelectedButton;
        private System.Windows.Forms.ToolStripButton m_uncheckSelectedButton;
        private System.Windows.Forms.ToolStripSeparator m_seperator4;
        private System.Windows.Forms.ToolStripButton m_checkAllButton;
        private System.Windows.Forms.ToolStripButton m_uncheckAllButton;
    }
}
