/*
 * Shows a history settings page's groups in a list view and lets the user add, edit, copy, paste
 * and delete them, and copy or move their sources to another group. Edits go only to two
 * replication objects built from the manager's collections, and each list item's Tag holds its
 * group builder. The control marks itself dirty, and the host applies the edits through
 * ApplyChanges, which syncs sources (only when flagged) before groups. The first list item is
 * kept: it can't be renamed or deleted. In read-only mode the toolbar and context menu disable
 * editing commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.IO;

using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    /// <summary>
    /// Property-sheet page for the groups, also passed to the group dialog as its callback for name
    /// checks, path resolution and storage checks.
    /// </summary>
    [CLSCompliant(false)]
    internal class HistorySettingsGroupsControl : UserControl, IPropertySheet, IHistorySettingsGroupDialogCallback
    {
        /// <summary>
        /// Progress window for ApplyChanges; non-null only while sources are being synchronized
        /// there, and the replication event handler reports steps only then.
        /// </summary>
        private LongProcessUI m_longProcessUI;

        /// <summary>
        /// Edits go to these replication copies, not to the manager, until ApplyChanges calls their
        /// Synchronize methods.
        /// </summary>
        readonly HistoricalManager _manager;
        readonly HistorySettingsGroupReplication _replication;
        readonly HistorySourceReplication _sourceReplication;
        /// <summary>
        /// Set by every editing operation and read by the host through IsDirty; nothing in this
        /// control clears it.
        /// </summary>
        bool _isDirty;
        /// <summary>
        /// Set when source builders were added, moved or removed; ApplyChanges synchronizes sources
        /// only when it is true.
        /// </summary>
        bool _needSynchronizeSources;

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private ToolBar m_toolBar;
        private ToolBarButton m_deleteItemButton;
        private ToolBarButton m_deleteAllButton;
        private ToolBarButton m_separator;
        private ToolBarButton m_addButton;
        private ToolBarButton m_copyItemButton;
        private ToolBarButton m_pasteItemButton;
        private ImageList m_imageList;
        private ListView m_listView;
        private Panel m_toolBarPanel;
        private ColumnHeader m_settingsGroupColumn;
        private ToolBarButton m_showSettingsButton;
        private ToolBarButton m_separator2;
        private ContextMenuStrip m_contextMenuStrip;
        private ToolStripMenuItem m_copySettingsGroupToolStripMenuItem;
        private ToolStripMenuItem m_pasteSettingsGroupToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem m_deleteSelectedGroupsToolStripMenuItem;
        private ToolStripMenuItem m_deleteAllToolStripMenuItem;
        private ToolBarButton m_copyMoveHistorySourcesButton;
        private GroupBox m_groupBox;

        private ToolStripMenuItem m_copyMoveHistorySourcesToolStripMenuItem;
        #endregion

        /// <summary>
        /// Private in-control clipboard of cloned builders, filled by copy and read by paste; the
        /// system clipboard is not used.
        /// </summary>
        List<HistorySettingsGroupBuilder> m_clipboardBuilders = new List<HistorySettingsGroupBuilder>();

        /// <summary>
        /// The list is filled in _replication.Builders order, so the first builder becomes the
        /// protected item at index 0.
        /// </summary>
        public HistorySettingsGroupsControl(HistoricalManager manager)
        {
            Constraints.CheckNotNull(manager, "manager");
            _manager = manager;
            _replication = new HistorySettingsGroupReplication(manager.HistorySettingsGroups);
            _sourceReplication = new HistorySourceReplication(manager.HistorySources);
            InitializeComponent();

            foreach (HistorySettingsGroupBuilder builder in _replication.Builders)
            {
                ListViewItem item = new ListViewItem(builder.Name, 7);
                item.Tag = builder;
                m_listView.Items.Add(item);
            }
            // Starts false: sources need syncing only after an edit in this session.
            _needSynchronizeSources = false;
            UpdateUI();
            // События.
            _sourceReplication.SynchronizeOperationHistorySources += SourceReplicationOnSynchronizeOperationHistorySources;
            // Both replications report progress through one handler, which forwards to the shared
            // progress UI.
            _replication.SynchronizeOperationHistorySources += SourceReplicationOnSynchronizeOperationHistorySources;
        }

        /// <summary>
        /// Steps go to LongProcessUI's static DoStep; a group sync shows progress only if a source
        /// sync earlier in the same ApplyChanges created the window.
        /// </summary>
        private void SourceReplicationOnSynchronizeOperationHistorySources(object sender, EventArgs eventArgs)
        {
            var e = (SynchronizeOperationEventArgs)eventArgs;
            if (m_longProcessUI != null)
            {
                LongProcessUI.DoStep(e.OperationName, false, true);
            }
        }

        #region IPropertySheet members

        /// <summary>
        /// Always valid: names are checked in the group dialog through CheckName, not when the page
        /// is applied.
        /// </summary>
        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Sources must be synchronized before groups; the progress window spans both steps and is
        /// disposed after the group sync.
        /// </summary>
        public void ApplyChanges()
        {
            // Сначала синхронизируется состав архивируемых параметров, и только потом
            // остальные параметры.
            if (_needSynchronizeSources)
            {
                // Step budget is three times the number of source builders.
                m_longProcessUI = new LongProcessUI(_sourceReplication.Builders.Count*3, Strings.ApplyChanges);
                IList<Exception> errors = _sourceReplication.Synchronize(_manager);
                // Source errors don't stop the apply: they are shown in a dialog and the group
                // sync still runs.
                if (errors.Count > 0)
                {
                    using (AddPenErrorsDialog errorsForm = new AddPenErrorsDialog(errors))
                    {
                        errorsForm.ShowDialog(this);
                    }
                }
            }
            _replication.Synchronize(_manager);
            if (m_longProcessUI != null)
            {
                m_longProcessUI.Dispose();
                m_longProcessUI = null;
            }
        }

        /// <summary>
        /// Read by the host to know whether ApplyChanges is needed; the host may also reset it.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public bool IsHelpAvailable
        {
            get { return true; }
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, "HistorySettingsGroupEditing");
        }

        #endregion

        #region IHistorySettingsGroupDialogCallback members

        /// <summary>
        /// Возвращает путь в виде абсолютного пути, если заданный путь был относительным,
        /// например в виде макровыражения: $(BasePath)\\SUBDOCUMENT.XML.
        /// </summary>
        /// <param name="relativeOrAbsolutePath"></param>
        /// <returns>Абсолютный путь.</returns>
        public string GetAbsolutePath(string relativeOrAbsolutePath)
        {
            // Rooted paths are returned as given; others are resolved against the folder of the
            // project file after macro expansion, e.g. project "C:\P\proj.xml" and "data\h.db"
            // give "C:\P\data\h.db".
            if (Path.IsPathRooted(relativeOrAbsolutePath))
            {
                return relativeOrAbsolutePath;
            }
            else
            {
                return Path.Combine(Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(_manager.ProjectItem.FileName)), relativeOrAbsolutePath);
            }
        }

        /// <summary>
        /// An empty name fails first; then the name is compared, case-sensitively with ==, against
        /// every other group in the list.
        /// </summary>
        public bool CheckName(HistorySettingsGroupBuilder builder, string name, out string error)
        {
            if (name.Length == 0)
            {
                error = Strings.SettingsGroupNameIsEmpty;
                return false;
            }
            
            // The builder being edited is left out, so keeping its own name is not a duplicate.
            foreach (var otherBuilder in GetSettingsGroupBuilders(builder))
            {                
                if (otherBuilder.Name == name)
                {
                    error = Strings.SettingsGroupNameNotUnique;
                    return false;
                }
            }
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Reads builders from the list view Tags, so unapplied additions and deletions are taken
        /// into account.
        /// </summary>
        public IEnumerable<HistorySettingsGroupBuilder> GetSettingsGroupBuilders(HistorySettingsGroupBuilder builderToExclude)
        {
            foreach (var item in m_listView.Items)
            {
                var builder = (HistorySettingsGroupBuilder)((ListViewItem)item).Tag;
                if (builderToExclude != null && !builder.Equals(builderToExclude))
                {
                    yield return builder;
                }
            }
        }

        /// <summary>
        /// The check runs only when a group with this id exists in the manager; otherwise error
        /// stays empty and the success message is shown.
        /// </summary>
        public bool CheckHistoryTrendStorage(HistorySettingsGroupBuilder builder)
        {
            string error = string.Empty;
            var id = builder.Id;
            foreach (IHistorySettingsGroup historySettingsGroup in _manager.HistorySettingsGroups)
            {
                if (historySettingsGroup.Id.Equals(id))
                {
                    _manager.CheckHistorySettingsGroup(id, out error);
                    break;
                }
            }

            // An empty error string is treated as success.
            if (error.Equals(string.Empty))
            {
                MessageBox.Show(
                    string.Format(Strings.CheckHistoryTrendStorageSuccess, builder.Name),
                    builder.Name,
                    MessageBoxButtons.OK
                    );
                return true;
            }
            else
            {
                MessageBox.Show(error, builder.Name);
                return false;
            }
        }
        #endregion

        #region Events handlers

        /// <summary>
        /// Routes each toolbar button to its operation by reference; separators and other buttons
        /// do nothing.
        /// </summary>
        void OnToolBarButton(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_addButton)
            {
                AddSettingsGroup();
            }
            else if (e.Button == m_showSettingsButton)
            {
                ShowSettingsGroupSettings();
            }
            else if (e.Button == m_deleteItemButton)
            {
                DeleteSelectedSettingsGroups();
            }
            else if (e.Button == m_deleteAllButton)
            {
                DeleteAllSettingsGroups();
            }
            else if (e.Button == m_copyItemButton)
            {
                CopySelectedSettingsGroups();
            }
            else if (e.Button == m_pasteItemButton)
            {
                PasteSelectedSettingsGroups();
            }
            else if (e.Button == m_copyMoveHistorySourcesButton)
            {
                CopyMoveHistorySources();
            }
        }

        /// <summary>
        /// Uses only the first selected group; its sources are looked up in _sourceReplication, so
        /// unapplied source edits count.
        /// </summary>
        private void CopyMoveHistorySources()
        {
            if (m_listView.SelectedItems.Count == 0)
            {
                return;
            }

            var settingsGroup = (HistorySettingsGroupBuilder) m_listView.SelectedItems[0].Tag;

            var selectedItems = new List<HistorySourceBuilder>();
            // Sources are gathered into a separate list first, so the replication list can be
            // changed while they are copied or moved.
            for (int i = 0; i < _sourceReplication.Builders.Count; i++)
            {
                if (_sourceReplication.Builders[i].SettingsGroupId == settingsGroup.Id)
                {
                    selectedItems.Add(_sourceReplication.Builders[i]);
                }
            }
            if (selectedItems.Count > 0)
            {
                // Targets come from the manager's applied groups, so a group added in this session
                // is not offered; Dictionary.Add throws if two groups share a name.
                var groups = new Dictionary<string, Guid>();
                foreach (IHistorySettingsGroup item in _manager.HistorySettingsGroups)
                {
                    if (item.Id != settingsGroup.Id)
                    {
                        groups.Add(item.Name, item.Id);
                    }
                }
                using (var dlg = new CopyMoveHistoruSourcesDialogBox(groups))
                { 
                    dlg.ShowDialog();
                    // Guid.Empty means no target was chosen, and then neither branch runs.
                    Guid idGroup = dlg.TaggetGroupId;
                    if (dlg.IsMovePens && idGroup != Guid.Empty)
                    {
                        // Moving replaces each source with a new builder for the same node, tag
                        // and attribute under the target group, then removes the old one.
                        LongProcessUI processUI = new LongProcessUI(selectedItems.Count, Strings.MovingPens);
                        try
                        {
                            foreach (var builder in selectedItems)
                            {
                                LongProcessUI.DoStep(builder.AttributeHintPath, false, true);
                                var newBilder = new HistorySourceBuilder(builder.Node, builder.Tag, builder.Attribute, idGroup);
                                _sourceReplication.Builders.Add(newBilder);
                                _sourceReplication.Builders.Remove(builder);
                            }
                            _needSynchronizeSources = true;
                            _isDirty = true;
                        }
                        finally
                        {
                            if (processUI != null)
                            {
                                processUI.Dispose();
                            }
                        }
                    }

                    // Copying adds new builders under the target group and keeps the originals.
                    if (dlg.IsCopyPens && idGroup != Guid.Empty)
                    {
                        LongProcessUI processUI = new LongProcessUI(selectedItems.Count, Strings.CopyingPens);
                        try
                        {
                            foreach (var builder in selectedItems)
                            {
                                LongProcessUI.DoStep(builder.AttributeHintPath, false, true);
                                var newBilder = new HistorySourceBuilder(builder.Node, builder.Tag, builder.Attribute, idGroup);
                                _sourceReplication.Builders.Add(newBilder);
                            }
                            _needSynchronizeSources = true;
                            _isDirty = true;
                        }
                        finally
                        {
                            if (processUI != null)
                            {
                                processUI.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each clipboard builder becomes a new group with a fresh unique name; the list view grows
        /// with each paste, so later names avoid earlier ones.
        /// </summary>
        private void PasteSelectedSettingsGroups()
        {
            if (CanPaste())
            {
                foreach (var item in m_clipboardBuilders)
                {
                    var name = item.Name;
                    // GetNames(null) excludes no builder, so the new name differs from every name
                    // now in the list.
                    var builder = new HistorySettingsGroupBuilder(ArrayUtilities.CreateUniqueName(GetNames(null), Strings.OneSettingsGroup));
                    // The storage is rebuilt by the factory registered for the copied storage's
                    // TypeId, from a group created from the clipboard builder.
                    var settingGroupStorageFactory = Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage.HistorySettingsGroupStorageManager.FindFactory(item.SettingsGroupStorage.TypeId);
                    builder.SettingsGroupStorage = settingGroupStorageFactory.Create(item.CreateSettingsGroup());
                    // Sources are looked up in the manager by the copied group's name. A group not
                    // yet applied has no sources there, so none are copied.
                    IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup)((INamedItemCollection)_manager.HistorySettingsGroups)[name];
                    List<IHistorySource> sources = settingsGroup != null ? _manager.GetHistorySourcesByGroupId(settingsGroup.Id) : new List<IHistorySource>();
                    if (sources.Count > 0)
                    {
                        foreach (var source in sources)
                        {
                            // Copied sources are bound to the new builder's Id, not to the source
                            // group's.
                            var newSource = new HistorySourceBuilder(source.Node, source.Tag, source.Attribute, builder.Id);
                            _sourceReplication.Builders.Add(newSource);
                        }
                        _needSynchronizeSources = true;
                    }
                    // The new group goes to both the replication and the list view so later name
                    // checks see it.
                    _replication.Builders.Add(builder);

                    ListViewItem listViewItem = new ListViewItem(builder.Name, 3);
                    listViewItem.Tag = builder;
                    m_listView.Items.Add(listViewItem);
                    _isDirty = true;
                }
            }
        }

        /// <summary>
        /// With nothing selected the clipboard keeps its previous contents.
        /// </summary>
        private void CopySelectedSettingsGroups()
        {
            if (m_listView.SelectedItems.Count == 0)
            {
                return;
            }
            m_clipboardBuilders.Clear();
			if(m_listView.SelectedItems.Count > 0)
			{
				for(int i=0 ; i < m_listView.SelectedItems.Count ; ++i)
				{
                    var builder = (HistorySettingsGroupBuilder)m_listView.SelectedItems[i].Tag;
                    if (builder != null)
                    {
                        // The clipboard stores Clone() results, not the builders shown in the
                        // list.
                        var newBuilder = builder.Clone();
                        m_clipboardBuilders.Add(newBuilder);
                    }
				}
			}
        }

        /// <summary>
        /// Toolbar state follows the selection; it is recomputed here and in the constructor.
        /// </summary>
        void OnListViewItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateUI();
        }

        void OnListViewDoubleClick(object sender, EventArgs e)
        {
            ShowSettingsGroupSettings();
        }

        #endregion

        #region Operations

        /// <summary>
        /// The group is added only when the dialog returns OK; cancelling leaves the list and
        /// replication unchanged.
        /// </summary>
        void AddSettingsGroup()
        {
            HistorySettingsGroupBuilder builder = new HistorySettingsGroupBuilder(ArrayUtilities.CreateUniqueName(GetNames(null), Strings.OneSettingsGroup));
            // True lets the user edit the name of a new group.
            using (HistorySettingsGroupDialog dlg = new HistorySettingsGroupDialog(builder, this, true, _manager.IsReadOnly))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _replication.Builders.Add(builder);

                    ListViewItem item = new ListViewItem(builder.Name, 3);
                    item.Tag = builder;
                    m_listView.Items.Add(item);
                    _isDirty = true;
                }
            }
        }

        /// <summary>
        /// Edits the first selected group; the dialog changes the builder itself, so only the list
        /// text needs refreshing on OK.
        /// </summary>
        void ShowSettingsGroupSettings()
        {
            if (m_listView.SelectedItems.Count == 0)
            {
                return;
            }

            HistorySettingsGroupBuilder builder = (HistorySettingsGroupBuilder)m_listView.SelectedItems[0].Tag;
            // The group at index 0 is protected and its name can't be edited.
            bool enableSettingsGroupName = !object.Equals(builder, m_listView.Items[0].Tag);

            using (HistorySettingsGroupDialog dlg = new HistorySettingsGroupDialog(builder, this, enableSettingsGroupName, _manager.IsReadOnly))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    m_listView.SelectedItems[0].Text = builder.Name;
                    _isDirty = true;
                }
            }
        }

        /// <summary>
        /// Deletes every selected group except the one at index 0, after one confirmation.
        /// </summary>
        void DeleteSelectedSettingsGroups()
        {
            if (m_listView.SelectedItems.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(Strings.DeleteSelectedSettingsGroupQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The selection is copied first because each deletion removes an item from the
                // list view and changes SelectedItems.
                ListViewItem[] selectedItems = new ListViewItem[m_listView.SelectedItems.Count];
                m_listView.SelectedItems.CopyTo(selectedItems, 0);

                foreach (ListViewItem item in selectedItems)
                {
                    // Tags are compared by reference; index 0 is never deleted, so Items[0] stays
                    // the same item during the loop.
                    if (item.Tag  != m_listView.Items[0].Tag)
                    {
                        DeleteSettingsGroup(item);
                    }
                }
                _isDirty = true;
            }
        }

        /// <summary>
        /// Removes one group from the replication and the list view; its sources are removed only
        /// if the user chooses so in the dialog, otherwise they stay bound to the deleted group's
        /// id.
        /// </summary>
        void DeleteSettingsGroup(ListViewItem item)
        {
            var builder = (HistorySettingsGroupBuilder)item.Tag;
            var selectedItems = new List<HistorySourceBuilder>();
            for (int i = 0; i < _sourceReplication.Builders.Count; i++)
            {
                if (_sourceReplication.Builders[i].SettingsGroupId == builder.Id)
                {
                    selectedItems.Add(_sourceReplication.Builders[i]);
                }
            }
            // An earlier request is kept, and a deletion with sources also sets the flag.
            _needSynchronizeSources |= selectedItems.Count > 0;
            if (selectedItems.Count > 0)
            {
                // The dialog appears only when the group has sources.
                using (var dlg = new RemoveSettingsGroupDialogBox())
                {
                    
                    dlg.ShowDialog();
                    if (dlg.IsPenRemove)
                    {
                        using (LongProcessUI processUI = new LongProcessUI(selectedItems.Count, Strings.RemovingPens))
                        {
                            foreach (var builderToRemove in selectedItems)
                            {
                                LongProcessUI.DoStep(builderToRemove.AttributeHintPath, false, true);
                                _sourceReplication.Builders.Remove(builderToRemove);
                            }
                        }
                    }
                }
            }
            // The group itself is removed whatever was chosen for its sources.
            _replication.Builders.Remove(builder);
            m_listView.Items.Remove(item);
        }

        void DeleteAllSettingsGroups()
        {
            // Nothing happens when only the protected group remains.
            if (m_listView.Items.Count <= 1)
            {
                return;
            }

            if (MessageBox.Show(Strings.DeleteAllSettingsGroupQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Deletes from the end toward index 1, so the first group stays; each group with
                // sources shows its own dialog.
                while (m_listView.Items.Count > 1)
                {
                    DeleteSettingsGroup(m_listView.Items[m_listView.Items.Count - 1]);
                }
                _isDirty = true;
            }
        }

        /// <summary>
        /// Collects names from the list view Tags, skipping null Tags and the excluded builder;
        /// null excludes nothing.
        /// </summary>
        string[] GetNames(HistorySettingsGroupBuilder builderToExclude)
        {
            List<string> names = new List<string>(m_listView.Items.Count);
            foreach (ListViewItem item in m_listView.Items)
            {
                HistorySettingsGroupBuilder builder = (HistorySettingsGroupBuilder)item.Tag;
                if (builder != null && !builder.Equals(builderToExclude))
                {
                    names.Add(builder.Name);
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// True when the in-control clipboard holds at least one builder.
        /// </summary>
        public bool CanPaste()
        {
            if (m_clipboardBuilders != null && m_clipboardBuilders.Count > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region UI

        /// <summary>
        /// Sets toolbar buttons from selection, clipboard and read-only state; the read-only block
        /// runs last and overrides earlier choices.
        /// </summary>
        void UpdateUI()
        {            
            m_pasteItemButton.Enabled = CanPaste();

            if (m_listView.SelectedIndices.Count != 0)
            {
                m_showSettingsButton.Enabled = true;
                m_copyItemButton.Enabled = true;
                m_copyMoveHistorySourcesButton.Enabled = true;
                if (m_listView.SelectedIndices.Count == 1)
                {
                    // A single selection of index 0 can't be deleted; with several selected,
                    // delete stays enabled and the deletion itself skips index 0.
                    m_deleteItemButton.Enabled = (m_listView.SelectedIndices[0] != 0);
                }
                else
                {
                    m_deleteItemButton.Enabled = true;
                }
            }
            else
            {
                m_showSettingsButton.Enabled = false;
                m_deleteItemButton.Enabled = false;
                m_copyItemButton.Enabled = false;
                m_copyMoveHistorySourcesButton.Enabled = false;
            }
            // Delete-all is disabled when only the first group remains.
            m_deleteAllButton.Enabled = (m_listView.Items.Count != 1);
            // Блокировка панели управления, если режим "только чтение".
            if (_manager.IsReadOnly)
            {
                // Show-settings stays enabled so groups can be viewed; the dialog receives the
                // read-only flag.
                m_addButton.Enabled = false;
                m_deleteItemButton.Enabled = false;
                m_deleteAllButton.Enabled = false;
                m_copyItemButton.Enabled = false;
                m_pasteItemButton.Enabled = false;
                m_copyMoveHistorySourcesButton.Enabled = false;
            }
        }
        #endregion

        #region Context menu
        /// <summary>
        /// Recomputed on each opening with the same rules as the toolbar, so the menu never depends
        /// on UpdateUI having run.
        /// </summary>
        private void m_contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            m_pasteSettingsGroupToolStripMenuItem.Enabled = CanPaste();
            if (m_listView.SelectedIndices.Count != 0)
            {
                m_copySettingsGroupToolStripMenuItem.Enabled = true;
                m_copyMoveHistorySourcesToolStripMenuItem.Enabled = true;
                
                if (m_listView.SelectedIndices.Count == 1)
                {
                    m_deleteSelectedGroupsToolStripMenuItem.Enabled = (m_listView.SelectedIndices[0] != 0);
                }
                else
                {
                    m_deleteSelectedGroupsToolStripMenuItem.Enabled = true;
                }
            }
            else
            {
                m_deleteSelectedGroupsToolStripMenuItem.Enabled = false;
                m_copySettingsGroupToolStripMenuItem.Enabled = false;
                m_copyMoveHistorySourcesToolStripMenuItem.Enabled = false;
            }
            // Delete-all needs more than the first group in the list.
            m_deleteAllToolStripMenuItem.Enabled = (m_listView.Items.Count != 1);
            // Блокировка панели управления, если режим "только чтение".
            if (_manager.IsReadOnly)
            {
                m_deleteSelectedGroupsToolStripMenuItem.Enabled = false;
                m_deleteAllToolStripMenuItem.Enabled = false;
                m_copySettingsGroupToolStripMenuItem.Enabled = false;
                m_pasteSettingsGroupToolStripMenuItem.Enabled = false;
                m_copyMoveHistorySourcesToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Menu items call the same operations as the toolbar buttons.
        /// </summary>
        private void copySettingsGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopySelectedSettingsGroups();
        }

        private void pasteSettingsGroupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteSelectedSettingsGroups();
        }

        private void deleteSelectedGroupsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedSettingsGroups();
        }

        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteAllSettingsGroups();
        }

        private void m_copyMoveHistorySourcesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyMoveHistorySources();
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the image list and context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySettingsGroupsControl));
            m_toolBarPanel = new System.Windows.Forms.Panel();
            m_toolBar = new System.Windows.Forms.ToolBar();
            m_addButton = new System.Windows.Forms.ToolBarButton();
            m_showSettingsButton = new System.Windows.Forms.ToolBarButton();
            m_separator = new System.Windows.Forms.ToolBarButton();
            m_copyItemButton = new System.Windows.Forms.ToolBarButton();
            m_pasteItemButton = new System.Windows.Forms.ToolBarButton();
            m_copyMoveHistorySourcesButton = new System.Windows.Forms.ToolBarButton();
            m_separator2 = new System.Windows.Forms.ToolBarButton();
            m_deleteItemButton = new System.Windows.Forms.ToolBarButton();
            m_deleteAllButton = new System.Windows.Forms.ToolBarButton();
            m_imageList = new System.Windows.Forms.ImageList(this.components);
            m_listView = new System.Windows.Forms.ListView();
            m_settingsGroupColumn = new System.Windows.Forms.ColumnHeader();
            m_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            m_copySettingsGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_pasteSettingsGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_copyMoveHistorySourcesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            m_deleteSelectedGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_groupBox = new System.Windows.Forms.GroupBox();
            m_toolBarPanel.SuspendLayout();
            m_contextMenuStrip.SuspendLayout();
            m_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_toolBarPanel
            // 
            resources.ApplyResources(m_toolBarPanel, "m_toolBarPanel");
            m_toolBarPanel.Controls.Add(m_toolBar);
            m_toolBarPanel.Name = "m_toolBarPanel";
            // 
            // m_toolBar
            // 
            resources.ApplyResources(m_toolBar, "m_toolBar");
            m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            m_addButton,
            m_showSettingsButton,
            m_separator,
            m_copyItemButton,
            m_pasteItemButton,
            m_copyMoveHistorySourcesButton,
            m_separator2,
            m_deleteItemButton,
            m_deleteAllButton});
            m_toolBar.Divider = false;
            m_toolBar.ImageList = m_imageList;
            m_toolBar.Name = "m_toolBar";
            m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(OnToolBarButton);
            // 
            // m_addButton
            // 
            resources.ApplyResources(m_addButton, "m_addButton");
            m_addButton.Name = "m_addButton";
            // 
            // m_showSettingsButton
            // 
            resources.ApplyResources(m_showSettingsButton, "m_showSettingsButton");
            m_showSettingsButton.Name = "m_showSettingsButton";
            // 
            // m_separator
            // 
            resources.ApplyResources(m_separator, "m_separator");
            m_separator.Name = "m_separator";
            m_separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_copyItemButton
            // 
            resources.ApplyResources(m_copyItemButton, "m_copyItemButton");
            m_copyItemButton.Name = "m_copyItemButton";
            // 
            // m_pasteItemButton
            // 
            resources.ApplyResources(m_pasteItemButton, "m_pasteItemButton");
            m_pasteItemButton.Name = "m_pasteItemButton";
            // 
            // m_copyMoveHistorySourcesButton
            // 
            resources.ApplyResources(m_copyMoveHistorySourcesButton, "m_copyMoveHistorySourcesButton");
            m_copyMoveHistorySourcesButton.Name = "m_copyMoveHistorySourcesButton";
            // 
            // m_separator2
            // 
            resources.ApplyResources(m_separator2, "m_separator2");
            m_separator2.Name = "m_separator2";
            m_separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_deleteItemButton
            // 
            resources.ApplyResources(m_deleteItemButton, "m_deleteItemButton");
            m_deleteItemButton.Name = "m_deleteItemButton";
            // 
            // m_deleteAllButton
            // 
            resources.ApplyResources(m_deleteAllButton, "m_deleteAllButton");
            m_deleteAllButton.Name = "m_deleteAllButton";
            // 
            // m_imageList
            // 
            m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            m_imageList.Images.SetKeyName(0, "DeleteItem.ico");
            m_imageList.Images.SetKeyName(1, "Delete.ico");
            m_imageList.Images.SetKeyName(2, "NewItem.ico");
            m_imageList.Images.SetKeyName(3, "Properties.ico");
            m_imageList.Images.SetKeyName(4, "Copy.ico");
            m_imageList.Images.SetKeyName(5, "Paste.ico");
            m_imageList.Images.SetKeyName(6, "CopyPens.ico");
            m_imageList.Images.SetKeyName(7, "HistoryGroup.ico");
            // 
            // m_listView
            // 
            resources.ApplyResources(m_listView, "m_listView");
            m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            m_settingsGroupColumn});
            m_listView.ContextMenuStrip = m_contextMenuStrip;
            m_listView.FullRowSelect = true;
            m_listView.GridLines = true;
            m_listView.HideSelection = false;
            m_listView.Name = "m_listView";
            m_listView.SmallImageList = m_imageList;
            m_listView.UseCompatibleStateImageBehavior = false;
            m_listView.View = System.Windows.Forms.View.Details;
            m_listView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(OnListViewItemSelectionChanged);
            m_listView.DoubleClick += new System.EventHandler(OnListViewDoubleClick);
            // 
            // m_settingsGroupColumn
            // 
            resources.ApplyResources(m_settingsGroupColumn, "m_settingsGroupColumn");
            // 
            // m_contextMenuStrip
            // 
            resources.ApplyResources(m_contextMenuStrip, "m_contextMenuStrip");
            m_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            m_copySettingsGroupToolStripMenuItem,
            m_pasteSettingsGroupToolStripMenuItem,
            m_copyMoveHistorySourcesToolStripMenuItem,
            toolStripSeparator1,
            m_deleteSelectedGroupsToolStripMenuItem,
            m_deleteAllToolStripMenuItem});
            m_contextMenuStrip.Name = "m_contextMenuStrip";
            m_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(m_contextMenuStrip_Opening);
            // 
            // m_copySettingsGroupToolStripMenuItem
            // 
            resources.ApplyResources(m_copySettingsGroupToolStripMenuItem, "m_copySettingsGroupToolStripMenuItem");
            m_copySettingsGroupToolStripMenuItem.Name = "m_copySettingsGroupToolStripMenuItem";
            m_copySettingsGroupToolStripMenuItem.Click += new System.EventHandler(copySettingsGroupToolStripMenuItem_Click);
            // 
            // m_pasteSettingsGroupToolStripMenuItem
            // 
            resources.ApplyResources(m_pasteSettingsGroupToolStripMenuItem, "m_pasteSettingsGroupToolStripMenuItem");
            m_pasteSettingsGroupToolStripMenuItem.Name = "m_pasteSettingsGroupToolStripMenuItem";
            m_pasteSettingsGroupToolStripMenuItem.Click += new System.EventHandler(pasteSettingsGroupToolStripMenuItem_Click);
            // 
            // m_copyMoveHistorySourcesToolStripMenuItem
            // 
            resources.ApplyResources(m_copyMoveHistorySourcesToolStripMenuItem, "m_copyMoveHistorySourcesToolStripMenuItem");
            m_copyMoveHistorySourcesToolStripMenuItem.Name = "m_copyMoveHistorySourcesToolStripMenuItem";
            m_copyMoveHistorySourcesToolStripMenuItem.Click += new System.EventHandler(m_copyMoveHistorySourcesToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // m_deleteSelectedGroupsToolStripMenuItem
            // 
            resources.ApplyResources(m_deleteSelectedGroupsToolStripMenuItem, "m_deleteSelectedGroupsToolStripMenuItem");
            m_deleteSelectedGroupsToolStripMenuItem.Name = "m_deleteSelectedGroupsToolStripMenuItem";
            m_deleteSelectedGroupsToolStripMenuItem.Click += new System.EventHandler(deleteSelectedGroupsToolStripMenuItem_Click);
            // 
            // m_deleteAllToolStripMenuItem
            // 
            resources.ApplyResources(m_deleteAllToolStripMenuItem, "m_deleteAllToolStripMenuItem");
            m_deleteAllToolStripMenuItem.Name = "m_deleteAllToolStripMenuItem";
            m_deleteAllToolStripMenuItem.Click += new System.EventHandler(deleteAllToolStripMenuItem_Click);
            // 
            // m_groupBox
            // 
            resources.ApplyResources(m_groupBox, "m_groupBox");
            m_groupBox.Controls.Add(m_toolBarPanel);
            m_groupBox.Controls.Add(m_listView);
            m_groupBox.Name = "m_groupBox";
            m_groupBox.TabStop = false;
            // 
            // HistorySettingsGroupsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(m_groupBox);
            this.Name = "HistorySettingsGroupsControl";
            m_toolBarPanel.ResumeLayout(false);
            m_contextMenuStrip.ResumeLayout(false);
            m_groupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
