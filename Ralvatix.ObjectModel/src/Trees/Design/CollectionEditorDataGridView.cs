/*
 * Shows the child items that one or more owner view controllers supply for the current Filter as
 * grid rows: a numbered, iconed first column, then one column per descriptor property, each
 * property column wrapped with sort, filter and selector actions. Rows are created by count and
 * filled cell by cell on request, through UpdateSourceCollection (fetch from owners),
 * ProcessSourceCollection (copy, filter, sort), LoadItems (set RowCount) and OnCellValueNeeded
 * (value per cell through cached view controllers). Selection is kept apart from the grid's own:
 * mouse, keyboard and SelectItem choices and selector matches each live in a row-index map, and
 * both feed one combined map behind SelectedItems. BeginSelectionChanged/EndSelectionChanged
 * bracket every change so SelectionChanged is raised only when the combined set moved. Owner
 * change events are coalesced by a short timer into one reload, and column visibility and widths
 * are stored per user in a configuration section chosen by the filter's type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design.Settings;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings;
using System.Configuration;
using System.Drawing;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.Trees.Design
{
    /// <summary>
    /// The _sync lock guards only the selected-items snapshot, its dirty flag and the refresh flag;
    /// every other field is read and written without it.
    /// </summary>
    public sealed class CollectionEditorDataGridView : DataGridView
    {
        #region Fields

        /// <summary>
        /// Key passed to OpenAssemblyConfiguration, so every grid of this type shares one
        /// configuration; each supported filter kind gets its own section in it.
        /// </summary>
        private const string AssemblyName = "Ralvatix.ObjectModel.CollectionEditors";

        /// <summary>
        /// Decides which child items the owners return, which descriptor builds the columns, which
        /// sort/filter/selector configuration applies and which configuration section holds column
        /// settings; when null, LoadItems sets RowCount to 0.
        /// </summary>
        private Filter _filter;
        /// <summary>
        /// The list rows map onto: either _sourceCollection itself or a filtered and sorted copy of
        /// it; a row index maps to it directly or, for an IMixedVisibilityCollection, through its
        /// visible-index mapping.
        /// </summary>
        private IList _collection;
        /// <summary>
        /// Raw items as fetched from the owners; replaced only when UpdateSourceCollection gets a
        /// list that is not Equals to it, and each replacement also resets the controller cache.
        /// </summary>
        private IList _sourceCollection;
        /// <summary>
        /// Builds the property columns and loads their cell values; set from the registry for the
        /// filter, with DefaultDescriptorType when none is registered.
        /// </summary>
        private DescriptorType _descriptorType;
        /// <summary>
        /// Created once and added back as column 0 each time the columns are rebuilt; it shows the
        /// 1-based row number and the item icon and has sorting and filtering turned off.
        /// </summary>
        private readonly DataGridViewTextImageColumn _numberColumn;
        /// <summary>
        /// The controllers whose child items are listed; each is subscribed to in
        /// AdviseCollectionOwners and unsubscribed before the list is replaced or an owner is
        /// removed.
        /// </summary>
        private readonly List<ViewController> _owners = new List<ViewController>();
        /// <summary>
        /// Cache of item to view controller, filled lazily by GetViewController(object); each
        /// cached controller carries NameChanged and SmallIconIndexChanged handlers, and
        /// ResetViewControllersMap unsubscribes and disposes all of them before starting a new map.
        /// </summary>
        private Dictionary<Object, ViewController> _viewControllers;
        /// <summary>
        /// Supplies the sorter, filter and selector actions for each filter type; the setter pushes
        /// new actions into every column wrapper and re-derives the rows.
        /// </summary>
        private SortFilterSettings _activeSortFilterConfigure;

        /// <summary>
        /// Dirty flag for the SelectedItems array; set whenever the combined selection map changes,
        /// cleared when the array is rebuilt.
        /// </summary>
        private bool _needUpdate = true;
        /// <summary>
        /// While false, owner change notifications are dropped rather than queued; ResumeRefresh
        /// sets it back and starts one reload.
        /// </summary>
        private bool _enableRefresh = true;
        /// <summary>
        /// Re-entry guard for OnSortingChanged: resetting the other columns' sorting raises
        /// SortingChanged again, and those nested calls return at once while this is set.
        /// </summary>
        private bool _multiOperation;
        private readonly object _sync = new object();
        /// <summary>
        /// Debounce timer: change events only start it, and its tick does a single full reload, so
        /// a burst of events inside one interval costs one reload.
        /// </summary>
        private readonly Timer _timer;

        /// <summary>
        /// Snapshot returned by SelectedItems; the same instance is returned until the selection
        /// changes.
        /// </summary>
        private ViewController[] _arraySelectedItems = new ViewController[0];

        /// <summary>
        /// Lists the columns after the number column with check marks for visibility; shown on a
        /// right click on a column header.
        /// </summary>
        private readonly ContextMenuStrip _columnsContextMenu = new ContextMenuStrip();

        /// <summary>
        /// While false, OnSelectionChanged swallows the event; BeginSelectionChanged clears it so
        /// the many small changes of one user action do not each raise SelectionChanged.
        /// </summary>
        private bool CanSelectoChangedRise = true;
        /// <summary>
        /// Copy of the combined selection taken by BeginSelectionChanged, compared against the
        /// current one in EndSelectionChanged.
        /// </summary>
        private SortedDictionary<int, ViewController> _oldSelectedItems = new SortedDictionary<int, ViewController>();
        /// <summary>
        /// Row pressed with the left button while it was already selected, or -1; OnMouseUp then
        /// narrows the mouse selection to that one row.
        /// </summary>
        private int _selectedIndexMouseDown = -1;        
        /// <summary>
        /// Pointer position at the last press; StartDragDrop measures movement from here.
        /// </summary>
        private Point _dragEnterPoint = Point.Empty;
        /// <summary>
        /// Combined selection, row index to controller, built from _bySelector and
        /// _byMouseSelected; sorted by index, so values come out in row order for SelectedItems and
        /// the first and last keys give FirstSelectedIndex and LastSelectedIndex.
        /// </summary>
        private readonly SortedDictionary<int, ViewController> _dictSelectedItems = new SortedDictionary<int, ViewController>();
        /// <summary>
        /// Rows selected because the column selector action matched their item.
        /// </summary>
        private readonly SortedDictionary<int, ViewController> _bySelector = new SortedDictionary<int, ViewController>();
        /// <summary>
        /// Rows chosen by mouse, keyboard or SelectItem; after a reload UpdateMouseSelectedRows
        /// moves each entry to the new row of its model item.
        /// </summary>
        private readonly SortedDictionary<int, ViewController> _byMouseSelected = new SortedDictionary<int, ViewController>();

        #endregion

        #region CollectionEditorDataGridView Construction

        /// <summary>
        /// Builds only the number column, the menu and the timer; no columns or rows exist until
        /// Filter or SetOwners is called.
        /// </summary>
        public CollectionEditorDataGridView()
        {
            // EnabledSortingFiltering is false so the number column gets no sort or filter
            // actions; no wrapper is set in its Tag here, and every loop over column wrappers
            // skips it.
            _numberColumn = new DataGridViewTextImageColumn { DefaultHeaderCellType = typeof(DataGridViewSortFilterColumnHeaderCell), EnabledSortingFiltering = false, FillWeight = 40.60913f, MinimumWidth = 40, Width = 71, Name = Ralvatix.ObjectModel.Resources.Strings.NumberSymbol, ReadOnly = true, Resizable = DataGridViewTriState.True, SortMode = DataGridViewColumnSortMode.Automatic };
            
            _columnsContextMenu.ItemClicked += OnColumnsContextMenuItemClicked;

            // Calling Start on the running timer does not restart the interval, so events within
            // 100 ms of the first one fold into the same tick.
            _timer = new Timer { Interval = 100 };
            _timer.Tick += OnLoadItemsTimerTick;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Row count as shown: VisibleItemsCount for a mixed-visibility collection, Count
        /// otherwise; callers check ItemsCollection for null first.
        /// </summary>
        private int ItemsCount { get { return ItemsCollection is IMixedVisibilityCollection ? (ItemsCollection as IMixedVisibilityCollection).VisibleItemsCount : ItemsCollection.Count; } }

        /// <summary>
        /// Returns the selected controller with the lowest row index, because SelectedItems is
        /// copied from the index-sorted combined map; null with no collection, an empty collection
        /// or no selection.
        /// </summary>
        public ViewController SelectedItem
        {
            get
            {
                if (ItemsCollection == null)
                    return null;
                if (ItemsCollection.Count == 0)
                    return null;

                if (_dictSelectedItems.Values.Count > 0)
                    return SelectedItems[0];

                return null;
            }
        }

        /// <summary>
        /// The array is rebuilt under the lock only when NeedUpdate is set, so repeated reads
        /// between changes return the same array instance without copying.
        /// </summary>
        public ViewController[] SelectedItems
        {
            get
            {
                lock (_sync)
                {
                    if (NeedUpdate)
                    {
                        _arraySelectedItems = new ViewController[_dictSelectedItems.Values.Count];
                        _dictSelectedItems.Values.CopyTo(_arraySelectedItems, 0);
                        NeedUpdate = false;
                    }
                    return _arraySelectedItems;
                }
            }
        }

	    internal IList ItemsCollection { get { return _collection; } }

	    /// <summary>
	    /// Raised by NotifyUpdate after reloads, icon and read-only changes and selection changes
	    /// that get past the suppression flag.
	    /// </summary>
	    public event EventHandler StateChanged;

        public event EventHandler<FolderDoubleClickEventArgs> FolderDoubleClick;

        /// <summary>
        /// Raises FolderDoubleClick when an ObjectHolderTreeNode row whose IsFolder is true is
        /// double-clicked.
        /// </summary>
        private void OnFolderDoubleClick(FolderDoubleClickEventArgs e)
        {
            if (FolderDoubleClick != null)
            {
                FolderDoubleClick(this, e);
            }
        }

        /// <summary>
        /// Set on each right click: true unless the click hit a column header, so column-header
        /// right clicks can be told apart from row right clicks.
        /// </summary>
        public bool IsNeedShowContextMenu { get; set; }

        /// <summary>
        /// The order matters: settings are saved while the old filter still picks the section,
        /// owners are unsubscribed while _filter still names the subscription they were made with,
        /// then the new filter gets subscriptions, columns, rows and a first-row selection;
        /// settings load only once the columns exist, and the menu is filled last so its check
        /// marks show the loaded visibility.
        /// </summary>
        public Filter Filter
        {
            get { return _filter; }
            set
            {
                SaveColumnsSettingsToXml();
                UnAdviseCollectionOwners();
                ClearColumns();
                _filter = value;
                ClearMouseSelection();
                AdviseCollectionOwners();
                InitializeColumns();

                UpdateGridView();

                SelectFirstRowIfNoSelected();

                LoadColumnsSettingsFromXml();
                FillColumnsContextMenu();
            }
        }

        public SortFilterSettings ActiveSortFilterConfigure
        {
            get { return _activeSortFilterConfigure; }
            // Re-derives rows from the already fetched _sourceCollection without asking the owners
            // again; the three selection maps are not cleared here, only re-matched by
            // ApplySelector.
            set
            {
                _activeSortFilterConfigure = value;
                ReloadSortFilterActions();
                Rows.Clear();
                ProcessSourceCollection();
                LoadItems();
                ApplySelector();
                Invalidate();
                NotifyUpdate();
            }
        }

        public int SelectedItemsCount { get { return SelectedItems.Length; } }

        /// <summary>
        /// The getter reads without the lock; the setter and SelectedItems take it.
        /// </summary>
        public bool NeedUpdate
        {
            get { return _needUpdate; }
            set { lock (_sync) _needUpdate = value; }
        }

        private bool RefreshEnable
        {
            get { lock (_sync) return _enableRefresh; }
            set { lock (_sync) _enableRefresh = value; }
        }

        /// <summary>
        /// Only blocks running the default verb on double click; folder double clicks and selection
        /// still work.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// When true, SelectFirstRowIfNoSelected leaves an empty selection as it is.
        /// </summary>
        [Browsable(false)]
        public bool NoSelectFirst { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The item's check is flipped first and then copied to the column named by its Tag; items
        /// without a string Tag or whose column is gone only change their check mark.
        /// </summary>
        private void OnColumnsContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var item = e.ClickedItem as ToolStripMenuItem;
            if (item == null)
                return;

            item.Checked = !item.Checked;
            var columnName = item.Tag as string;
            if (columnName == null)
                return;
            var columnVisible = Columns[columnName];

            if (columnVisible == null)
                return;

            columnVisible.Visible = item.Checked;
        }

        /// <summary>
        /// A name change is handled like a collection change, so the timer reloads the rows and
        /// sorting or filtering by name is applied again.
        /// </summary>
        private void OnCollectionItemNameChanged(object sender, PropertyChangedEventArgs e)
        {
            OnModelItemCollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// An icon change only needs a repaint; OnCellValueNeeded reads the icon index again.
        /// </summary>
        private void OnCollectionItemIconChanged(object sender, EventArgs e)
        {
            Invalidate();
            NotifyUpdate();
        }

        private void ModelItemIsReadOnlyChanged(object sender, EventArgs e)
        {
            NotifyUpdate();
        }

        private void OnModelItemCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Changes arriving while refresh is suspended are dropped, not remembered;
            // ResumeRefresh covers them with one reload.
            if (!RefreshEnable)
                return;
            _timer.Start();
        }

        /// <summary>
        /// The owner is found by its ModelItem being the sender; it is removed, unsubscribed and
        /// disposed, and the grid is rebuilt from the remaining owners even when no owner matched.
        /// </summary>
        private void OnOwnerUnregistered(object sender, EventArgs e)
        {
            var controller = _owners.Find(owner => owner.ModelItem == sender);
            if (controller != null)
            {
                _owners.Remove(controller);
                UnAdviseCollectionOwner(controller);
                controller.Dispose();
                if (_owners.Count == 0)
                    Clear();
            }
            UpdateGridView();
            SelectFirstRowIfNoSelected();
        }

        /// <summary>
        /// All three selection maps are cleared, so a selector change also drops the mouse
        /// selection; Update paints at once, and StateChanged is not raised here.
        /// </summary>
        private void OnSelectorChanged(object sender, ActionEventArgs e)
        {
            ClearMouseSelection();
            ClearSelectorSelection();
            ClearDictSelectedRows();

            ApplySelector();
            Invalidate();
            Update();
        }

        /// <summary>
        /// Re-derives rows from the fetched source with the new filter action; every selection is
        /// dropped, since row indices no longer point to the same items.
        /// </summary>
        private void OnFilterChanged(object sender, ActionEventArgs e)
        {
            ClearMouseSelection();
            ClearDictSelectedRows();
            ClearSelectorSelection();

            Rows.Clear();
            ProcessSourceCollection();
            LoadItems();
            ApplySelector();
            Invalidate();
            NotifyUpdate();
        }

        /// <summary>
        /// Keeps one sorted column at a time: when a column turns sorting on, every other column
        /// that sorts is reset, and their own SortingChanged calls return at once because of the
        /// flag.
        /// </summary>
        private void OnSortingChanged(object sender, ActionEventArgs e)
        {
            if (_multiOperation)
                return;
            _multiOperation = true;

            try
            {
                if (e.ActionState)
                    ResetActionStateForSorting(sender);
            }
            finally
            {
                _multiOperation = false;
            }
            // Rows are not cleared because the count stays the same; only the order changes.
            // Mouse-selected items follow their items: one at row 2 that sorts to row 5 is
            // selected again at row 5 by UpdateMouseSelectedRows.
            ClearDictSelectedRows();
            ClearSelectorSelection();

            ProcessSourceCollection();
            ApplySelector();
            UpdateMouseSelectedRows();

            Invalidate();
            NotifyUpdate();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes the current column layout into the section of the active filter kind; filter
        /// types outside the five handled here, and a null filter, save nothing.
        /// </summary>
        private void SaveColumnsSettingsToXml()
        {
            // The named FileSync is held around open, fill and save; LoadColumnsSettingsFromXml
            // takes the same name, so the two never interleave on the file.
            using (var fileLock = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                // Reads the per-user roaming and local configuration of the shared assembly key,
                // so settings follow the user, not the project.
                var config = HostConfiguration.Instance.OpenAssemblyConfiguration(AssemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);
                var saveConfig = false;

                if (Filter is PresentationFilter)
                {
                    var section = new PresentationsTabPageConfigurationSection();
                    // An existing section is reused so entries of columns not present now keep
                    // their values; a fresh one is added when none is stored yet.
                    var presentationSection = (PresentationsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (presentationSection == null)
                    {
                        presentationSection = section;
                        config.Sections.Add(section.SectionName, presentationSection);
                    }

                    FillConfigurationSectionWithColumns(presentationSection);
                    saveConfig = true;
                }
                else if (Filter is TagDescriptorFilter)
                {
                    var section = new TagsTabPageConfigurationSection();
                    var tagSection = (TagsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (tagSection == null)
                    {
                        tagSection = section;
                        config.Sections.Add(section.SectionName, tagSection);
                    }

                    FillConfigurationSectionWithColumns(tagSection);
                    saveConfig = true;
                }
                else if (Filter is ScriptDescriptorFilter)
                {
                    var section = new ScriptsTabPageConfigurationSection();
                    var scriptSection = (ScriptsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (scriptSection == null)
                    {
                        scriptSection = section;
                        config.Sections.Add(section.SectionName, scriptSection);
                    }

                    FillConfigurationSectionWithColumns(scriptSection);
                    saveConfig = true;
                }
                else if (Filter is NotificationFilter)
                {
                    var section = new NotificationsTabPageConfigurationSection();
                    var notificationSection = (NotificationsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (notificationSection == null)
                    {
                        notificationSection = section;
                        config.Sections.Add(section.SectionName, notificationSection);
                    }

                    FillConfigurationSectionWithColumns(notificationSection);
                    saveConfig = true;
                }
                else if (Filter is TaggedObjectFilter)
                {
                    var section = new TaggedObjectsTabPageConfigurationSection();
                    var taggedObjectSection = (TaggedObjectsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (taggedObjectSection == null)
                    {
                        taggedObjectSection = section;
                        config.Sections.Add(section.SectionName, taggedObjectSection);
                    }

                    FillConfigurationSectionWithColumns(taggedObjectSection);
                    saveConfig = true;
                }

                // Only a handled filter kind marks the configuration dirty, so other filters never
                // cause a write.
                if (!saveConfig)
                    return;
                try
                {
                    // A failed save is logged and ignored so closing or switching a tab never
                    // throws. The section is written whole: Mono drops an entry's key that equals
                    // the parent level's (the same file when both user levels map to it), and the
                    // next save then meets two key-less entries ("Duplicate element in collection").
                    config.Save(ConfigurationSaveMode.Full);
                }
                catch (Exception e)
                {
                    Log.TraceError(ObjectModelLog.Trace, e, null);
                }
            }
        }

        /// <summary>
        /// Applies stored visibility and width to the current columns for the active filter kind;
        /// with no stored section the built columns stay as they are.
        /// </summary>
        public void LoadColumnsSettingsFromXml()
        {
            using (var fileLock = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                var config = HostConfiguration.Instance.OpenAssemblyConfiguration(AssemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);

                if (Filter is PresentationFilter)
                {
                    var section = new PresentationsTabPageConfigurationSection();
                    var presentationSection = (PresentationsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (presentationSection == null)
                        return;
                    SetColumnsSettingsFromConfigurationSection(presentationSection);
                }
                else if (Filter is TagDescriptorFilter)
                {
                    var section = new TagsTabPageConfigurationSection();
                    var tagSection = (TagsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (tagSection == null)
                        return;
                    SetColumnsSettingsFromConfigurationSection(tagSection);
                }
                else if (Filter is ScriptDescriptorFilter)
                {
                    var section = new ScriptsTabPageConfigurationSection();
                    var scriptSection = (ScriptsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (scriptSection == null)
                        return;
                    SetColumnsSettingsFromConfigurationSection(scriptSection);
                }
                else if (Filter is NotificationFilter)
                {
                    var section = new NotificationsTabPageConfigurationSection();
                    var notificationSection = (NotificationsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (notificationSection == null)
                        return;
                    SetColumnsSettingsFromConfigurationSection(notificationSection);
                }
                else if (Filter is TaggedObjectFilter)
                {
                    var section = new TaggedObjectsTabPageConfigurationSection();
                    var taggedObjectSection = (TaggedObjectsTabPageConfigurationSection)config.GetSection(section.SectionName);
                    if (taggedObjectSection == null)
                        return;
                    SetColumnsSettingsFromConfigurationSection(taggedObjectSection);
                }
            }
        }

    

        /// <summary>
        /// Same count as ItemsCount, exposed publicly: visible items for a mixed-visibility
        /// collection, all items otherwise.
        /// </summary>
        public int GetItemsCount()
        {
            return ItemsCollection is IMixedVisibilityCollection ? (ItemsCollection as IMixedVisibilityCollection).VisibleItemsCount : ItemsCollection.Count;
        }

	    /// <summary>
	    /// Old owners are unsubscribed before the list is replaced, since their subscriptions are
	    /// undone through the same list; then columns are rebuilt and items fetched from the new
	    /// owners. Unlike the Filter setter, column settings are neither saved nor loaded here.
	    /// </summary>
	    public void SetOwners(List<ViewController> owners)
	    {
	        Constraints.ParameterNotNull(owners, "owners");
			UnAdviseCollectionOwners();
			_owners.Clear();
			_owners.AddRange(owners);
			AdviseCollectionOwners();
			Rows.Clear();
			ClearColumns();
			InitializeColumns();
			UpdateGridView();

			SelectFirstRowIfNoSelected();
		}

		/// <summary>
		/// Pair with ResumeRefresh; while suspended, owner change events start no reload at all.
		/// </summary>
		public void SuspendRefresh()
		{
			RefreshEnable = false;
		}

		public void ResumeRefresh()
		{
			RefreshEnable = true;
			// One reload through the timer covers whatever changed while refresh was off.
			OnModelItemCollectionChanged(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
		}

		/// <summary>
		/// Adds the item to the mouse selection without clearing what is selected; items not in the
		/// current (filtered) collection are ignored, and Begin/EndSelectionChanged make the whole
		/// call raise SelectionChanged at most through one comparison.
		/// </summary>
		public void SelectItem(Object item)
		{
            Constraints.ParameterNotNull(item, "item");
            if (!_collection.Contains(item))
				return;

		    // As in ToSetMouseSelectionRow, the controller stays cached until the map is reset.
		    var selectedController = GetViewController(item);
		    if (selectedController == (ViewController)null)
		        return;
		    BeginSelectionChanged();
		    // The row index comes from IndexOf on the current collection, so it follows the active
		    // sort order.
		    var index = _collection.IndexOf(item);

			if (!_dictSelectedItems.ContainsValue(selectedController))
				SetMouseSelectionRow(index, selectedController);
		    EndSelectionChanged();
		}

		/// <summary>
		/// Clears only the mouse selection first; rows the selector chose stay selected.
		/// </summary>
		public void SelectOnlyOneItem(Object item)
		{
            Constraints.ParameterNotNull(item, "item");
            ClearMouseSelection();			
			SelectItem(item);
		}

		/// <summary>
		/// Selects the first item when nothing is selected, unless NoSelectFirst is set or a
		/// selector is enabled for the filter, in which case the selector decides the selection.
		/// </summary>
		private void SelectFirstRowIfNoSelected()
		{
			if (NoSelectFirst)
				return;
			// not select on show if already selected
			if (SelectedItemsCount > 0)
				return;

			if (_filter == null)
				return;
			var action = _activeSortFilterConfigure.GetConfigure(_filter).Selector;
			if (action == null)
				return;
			if (action.Enabled)
				return;
			if (_collection != null && _collection.Count > 0)
				SelectItem(_collection[0]);
		}


        #region Columns helpers
	    /// <summary>
	    /// Stored entries are matched by column name; the loop returns at the first column with no
	    /// stored entry, so that column and all after it keep their built settings. A stored width
	    /// below MinimumWidth is raised to it: stored 10 with minimum 40 gives 40.
	    /// </summary>
	    private void SetColumnsSettingsFromConfigurationSection(CollectionsTabPageConfigurationSection section)
        {
            foreach (DataGridViewColumn column in Columns)
            {
                var confColumn = section.Columns[column.Name];
                if (confColumn == null)
                    return;
                column.Visible = confColumn.VisibleColumn;
                column.Width = Math.Max(confColumn.ColumnWidth, column.MinimumWidth);
            }
        }

        /// <summary>
        /// Missing entries are created by column name, and each column's visibility, header text,
        /// index and width are written over the stored values.
        /// </summary>
        private void FillConfigurationSectionWithColumns(CollectionsTabPageConfigurationSection section)
        {
            foreach (DataGridViewColumn column in Columns)
            {
                var confColumn = (ColumnsConfigurationElement)section.Columns[column.Name];
                if (confColumn == null)
                {
                    confColumn = new ColumnsConfigurationElement { ColumnName = column.Name };
                    section.Columns.Add(confColumn);
                }

                confColumn.VisibleColumn = column.Visible;
                confColumn.ColumnHeaderText = column.HeaderText;
                confColumn.IndexColumn = column.Index;
                confColumn.ColumnWidth = column.Width;
            }
        }

        /// <summary>
        /// Column 0 (the number column) is left out; column 1 is listed but disabled so the first
        /// property column can never be hidden. Check marks copy current visibility, so this runs
        /// after settings are loaded.
        /// </summary>
        private void FillColumnsContextMenu()
        {
            _columnsContextMenu.Items.Clear();
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.Index == 0)
                    continue;
                var menuItem = new ToolStripMenuItem(column.HeaderText) { Checked = column.Visible, Tag = column.Name, Enabled = column.Index != 1 };
                _columnsContextMenu.Items.Add(menuItem);
            }
        }
        #endregion

        #region Timer
        /// <summary>
        /// A tick does a full reload including a fresh fetch from the owners; the timer is stopped
        /// only after the reload, so change events raised while it runs do not schedule another
        /// tick.
        /// </summary>
        private void OnLoadItemsTimerTick(object sender, EventArgs e)
        {
                UpdateGridView();
                SelectFirstRowIfNoSelected();
            _timer.Stop();
        }
        #endregion

        /// <summary>
        /// Looks up the sort, filter and selector actions by the column's name, which is the
        /// property name, in the configuration for the filter's type; the owner tree node, when
        /// there is one, is passed as the service provider.
        /// </summary>
        private void LoadSortFilterActions(DataGridViewSortFilterColumnWrapper wrapper)
        {
            if (_filter == null)
                return;
            if (_activeSortFilterConfigure == null)
                return;
            var config = _activeSortFilterConfigure.GetConfigure(_filter.GetType());
            var sortingAction = config.Sorter;
            var filterAction = config.Filter;
            var selectorAction = config.Selector;

            var serviceProvider = GetServiceProvider();
            if (sortingAction != null)
                wrapper.SetSortingAction(sortingAction.GetActionByPropertyName(wrapper.Column.Name), serviceProvider);
            if (filterAction != null)
                wrapper.SetFilterAction(filterAction.GetActionByPropertyName(wrapper.Column.Name), serviceProvider);
            if (selectorAction != null)
                wrapper.SetSelectorAction(selectorAction.GetActionByPropertyName(wrapper.Column.Name), serviceProvider);
        }

        /// <summary>
        /// The service provider is the first owner tree node, or null when no owner holds one.
        /// </summary>
        private IServiceProvider GetServiceProvider()
        {
            return GetObjectTreeNode();
        }

        /// <summary>
        /// Scans owners in list order and returns the first ModelItem that is an
        /// ObjectHolderTreeNode.
        /// </summary>
        private ObjectTreeNode GetObjectTreeNode()
        {
            foreach (var controller in _owners)
            {
                var objectTreeNode = controller.ModelItem as ObjectHolderTreeNode;
                if (objectTreeNode != null)
                    return objectTreeNode;
            }
            return null;
        }

        /// <summary>
        /// Turns a shown row index into its item; indices outside 0..count-1 give null, including
        /// -1 from header clicks. With a mixed-visibility collection of 3 visible items, index 3
        /// gives null and index 1 is mapped to its actual position before indexing.
        /// </summary>
        private object GetItemByRowIndex(int index)
        {
            var count = _collection.Count;
            var visibleCollection = _collection as IMixedVisibilityCollection;
            if (visibleCollection != null)
                count = visibleCollection.VisibleItemsCount;

            if (index < 0 || index >= count)
                return null;

            if (visibleCollection != null)
            {
                return _collection[visibleCollection.GetActualIndexByVisibleIndex(index)];
            }

            return _collection[index];
        }

        /// <summary>
        /// Returns the cached controller or creates one, subscribes to its name and icon changes
        /// and caches it; a null item gives null.
        /// </summary>
        private ViewController GetViewController(object item)
        {
            if (item == null)
                return null;
            ViewController controller;
            if (!_viewControllers.ContainsKey(item))
            {
                controller = ViewController.GetViewController(item);
                AdviseCollectionItem(controller);
                _viewControllers[item] = controller;
            }
            else
                controller = _viewControllers[item];
            return controller;
        }

        /// <summary>
        /// Maps the shown row index to the actual index first, then reads the item; out-of-range
        /// indices are logged at information level and give null.
        /// </summary>
        public ViewController GetViewController(int itemIndex)
        {
            ViewController controller;

            var actualItemIndex = GetActualItemIndex(itemIndex);
            if (actualItemIndex < 0 || actualItemIndex >= ItemsCollection.Count && _viewControllers.Count != 0)
            {
                ObjectModelLog.Trace.TraceInformation(string.Format("The actualItemIndex{0}less then ItemsCollection.Count-{1}; m_listView.SelectedIndices.Count-{2} in CollectionEditorControl.GetViewController", actualItemIndex, ItemsCollection.Count, SelectedRows.Count));
                return null;
            }
            if (ItemsCollection.Count > actualItemIndex)
            {                
                var item = ItemsCollection[actualItemIndex];
                controller = GetViewController(item);
            }
            else
                return null;
            return controller;
        }

        private static void Clear()
        {

        }

        /// <summary>
        /// Must be matched by UnAdviseCollectionItem, which ResetViewControllersMap calls for every
        /// cached controller.
        /// </summary>
        private void AdviseCollectionItem(ViewController item)
        {
            item.NameChanged += OnCollectionItemNameChanged;
            item.SmallIconIndexChanged += OnCollectionItemIconChanged;
        }

        /// <summary>
        /// Shown-to-actual index mapping; for plain lists the two are the same.
        /// </summary>
        private int GetActualItemIndex(int visibleItemIndex)
        {
            if (ItemsCollection is IMixedVisibilityCollection)
                return (ItemsCollection as IMixedVisibilityCollection).GetActualIndexByVisibleIndex(visibleItemIndex);

            return visibleItemIndex;
        }

        /// <summary>
        /// The controller itself is cast to IChildItemsProvider, while OwnerAsIReadOnlyState casts
        /// the controller's ModelItem; null controllers give null in both.
        /// </summary>
        private static IChildItemsProvider OwnerAsIChildItemsProvider(ViewController controller)
        {
            return controller != (ViewController)null ? (Object)controller as IChildItemsProvider : null;
        }

        private static IReadOnlyState OwnerAsIReadOnlyState(ViewController viewController)
        {
            return viewController != (ViewController)null ? viewController.ModelItem as IReadOnlyState : null;
        }

        /// <summary>
        /// Three subscriptions per owner: read-only changes, child collection changes for the
        /// current filter (registered through ChildItemsCollectionChanged with Add) and
        /// unregistration. The collection subscription is keyed by _filter, so it must be removed
        /// before _filter changes.
        /// </summary>
        private void AdviseCollectionOwners()
        {
            foreach (var owner in _owners)
            {
                if (OwnerAsIReadOnlyState(owner) != null)
                    OwnerAsIReadOnlyState(owner).IsReadOnlyChanged += ModelItemIsReadOnlyChanged;
                if (_filter != null && OwnerAsIChildItemsProvider(owner) != null)
                    OwnerAsIChildItemsProvider(owner).ChildItemsCollectionChanged(_filter, CollectionChangeAction.Add, OnModelItemCollectionChanged);
                if (owner.ModelItem is ProjectItemBoundObject)
                    ((ProjectItemBoundObject)owner.ModelItem).Unregistered += OnOwnerUnregistered;
            }
        }

        private void UnAdviseCollectionOwners()
        {
            foreach (var owner in _owners)
            {
                UnAdviseCollectionOwner(owner);
            }
        }

        /// <summary>
        /// Mirrors AdviseCollectionOwners with the Remove action and the same _filter, so it only
        /// matches while _filter is the value it was advised with.
        /// </summary>
        private void UnAdviseCollectionOwner(ViewController viewController)
        {
            if (OwnerAsIReadOnlyState(viewController) != null)
                OwnerAsIReadOnlyState(viewController).IsReadOnlyChanged -= ModelItemIsReadOnlyChanged;
            if (_filter != null && OwnerAsIChildItemsProvider(viewController) != null)
                OwnerAsIChildItemsProvider(viewController).ChildItemsCollectionChanged(_filter, CollectionChangeAction.Remove, OnModelItemCollectionChanged);
            if (viewController.ModelItem is ProjectItemBoundObject)
                ((ProjectItemBoundObject)viewController.ModelItem).Unregistered -= OnOwnerUnregistered;
        }

        /// <summary>
        /// Full reload in pipeline order: fetch, copy/filter/sort, set RowCount, apply selector,
        /// then move mouse-selected items to their new rows. The mouse selection map is kept across
        /// the reload while the selector and combined maps start empty.
        /// </summary>
        private void UpdateGridView()
        {
            Rows.Clear();
            ClearSelectorSelection();
            ClearDictSelectedRows();

            UpdateSourceCollection();
            ProcessSourceCollection();
            LoadItems();
            ApplySelector();
            UpdateMouseSelectedRows();
            Invalidate();
            NotifyUpdate();
        }

        /// <summary>
        /// Filtering and sorting work on an ArrayList copy so the owner's list is never changed;
        /// when neither changes anything, _collection points back to the source itself. Example: 10
        /// source items with 3 failing the filter leave a 7-item copy.
        /// </summary>
        private void ProcessSourceCollection()
        {
            var count = 0;
            if (_sourceCollection != null)
            {
                var array = new object[_sourceCollection.Count];
                _sourceCollection.CopyTo(array, 0);
                _collection = new System.Collections.ArrayList(array);
                var filted = ApplyFilter();
                var sorted = ApplySorting();
                if (!sorted && !filted)
                    _collection = _sourceCollection;
                count = _collection.Count;
            }
            // With no rows, a pending press on a selected row is forgotten so OnMouseUp does not
            // try to select a missing row.
            if (count == 0)
                _selectedIndexMouseDown = -1;
        }

        /// <summary>
        /// Misses are gathered first and removed afterwards, since removing from a list while
        /// enumerating it throws; returns true only when at least one item was removed.
        /// </summary>
        private bool ApplyFilter()
        {
            if (_filter == null)
                return false;
            var filterAction = _activeSortFilterConfigure.GetConfigure(_filter).Filter;
            if (filterAction == null)
                return false;

            var removed = new System.Collections.ArrayList();
            foreach (var item in _collection)
            {
                if (!filterAction.Match(item))
                    removed.Add(item);
            }
            var filtered = removed.Count > 0;
            foreach (var item in removed)
            {
                _collection.Remove(item);
            }
            return filtered;
        }
        /// <summary>
        /// Sorts a copy with the active column's action as the comparer, then writes it back into
        /// _collection in place; returns false when no column sorts or its action is not active,
        /// leaving the order unchanged.
        /// </summary>
        private bool ApplySorting()
        {
            if (_filter == null)
                return false;

            var newCollection = new System.Collections.ArrayList(_collection);
            var sortingAction = _activeSortFilterConfigure.GetConfigure(_filter).Sorter;
            if (sortingAction == null)
                return false;

            var propName = GetPropertyNameForSorting();
            if (string.IsNullOrEmpty(propName))
                return false;
            var action = sortingAction.GetActionByPropertyName(propName);

            if (!action.Active)
                return false;
            newCollection.Sort(action);
            _collection.Clear();
            foreach (var item in newCollection)
            {
                _collection.Add(item);
            }
            return true;
        }

        /// <summary>
        /// Columns carry their wrapper in Tag; the first column whose wrapper reports active
        /// sorting wins, and an empty string means no sorting.
        /// </summary>
        private string GetPropertyNameForSorting()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                var wrapperActive = column.Tag as DataGridViewSortFilterColumnWrapper;
                if (wrapperActive != null && wrapperActive.SortingActive())
                {
                    return column.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// RowCount drives how many rows exist and thus which cells are requested; a null filter or
        /// collection gives 0 rows.
        /// </summary>
        private void LoadItems()
        {
            if (_filter == null)
            {
                RowCount = 0;
                return;
            }
            RowCount = ItemsCollection != null ? ItemsCount > 0 ? ItemsCount : 0 : 0;
        }

        /// <summary>
        /// A single owner is asked directly; zero or several owners go through GetMultiChildItems.
        /// A null result becomes an empty list.
        /// </summary>
        private void UpdateSourceCollection()
        {
            var sourceCollection = _owners.Count == 1 ? OwnerAsIChildItemsProvider(_owners[0]).GetChildItems(_filter) : GetMultiChildItems();
            if (sourceCollection == null)
                sourceCollection = new List<object>();
            var newCollection = sourceCollection;
            // The controller cache survives only when the same list comes back, as Equals on list
            // types such as ArrayList is identity; GetMultiChildItems builds a new list every
            // time, so with several owners each reload resets the cache.
            if (!Equals(_sourceCollection, newCollection))
            {
                ResetViewControllersMap();
                _sourceCollection = newCollection;
            }
        }

        /// <summary>
        /// Every cached controller is unsubscribed and disposed before the new empty map is made;
        /// also called from Dispose.
        /// </summary>
        private void ResetViewControllersMap()
        {
            if (_viewControllers != null)
            {
                foreach (var controller in _viewControllers.Values)
                {
                    UnAdviseCollectionItem(controller);
                }
            }
            _viewControllers = new Dictionary<object, ViewController>();
        }

        private void UnAdviseCollectionItem(ViewController item)
        {
            item.NameChanged -= OnCollectionItemNameChanged;
            item.SmallIconIndexChanged -= OnCollectionItemIconChanged;
            item.Dispose();
        }

        /// <summary>
        /// Concatenates the owners' items in owner order; an owner returning an
        /// IMixedVisibilityCollection contributes only through LoadMixedVisibilityCollection.
        /// </summary>
        private IList GetMultiChildItems()
        {
            IList collection = new System.Collections.ArrayList();
            foreach (var controller in _owners)
            {
                if (OwnerAsIChildItemsProvider(controller) != null && OwnerAsIChildItemsProvider(controller).GetChildItems(_filter) != null)
                {
                    var mixedCollection = OwnerAsIChildItemsProvider(controller).GetChildItems(_filter) as IMixedVisibilityCollection;
                    if (mixedCollection == null)
                        LoadCollection(controller, collection);
                    else
                        LoadMixedVisibilityCollection(mixedCollection, collection);
                }
            }
            return collection;
        }

        private void LoadCollection(ViewController controller, IList collection)
        {
            foreach (var item in OwnerAsIChildItemsProvider(controller).GetChildItems(_filter))
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Walks positions 0..VisibleItemsCount-1 and adds the entry at each position for which
        /// GetVisibleIndexByActualIndex does not return a negative value.
        /// </summary>
        private static void LoadMixedVisibilityCollection(IMixedVisibilityCollection mixedCollection, IList collection)
        {
            for (var i = 0; i < mixedCollection.VisibleItemsCount; i++)
            {
                var index = mixedCollection.GetVisibleIndexByActualIndex(i);
                if (index < 0)
                    continue;
                collection.Add(((IList)mixedCollection)[i]);
            }
        }
        #endregion

        #region Columns
        /// <summary>
        /// The number column is always index 0 and property columns follow in descriptor order; the
        /// context menu, header click and OnCellValueNeeded all rely on index 0 being the number
        /// column.
        /// </summary>
        private void InitializeColumns()
        {
            _descriptorType = SortFilterRegistrator.GetDescriptor(_filter) ?? new DefaultDescriptorType();
            AddNumberColumn();

            foreach (var propName in _descriptorType.GetPropertiesNames())
            {
                AddColumn(propName);
            }
        }

        /// <summary>
        /// The column name is set to the property name because settings, the menu Tag, sort-action
        /// lookup and LoadPropertyValue all find columns by name. Grid sorting is off; ordering
        /// comes only from the wrapper's sorting action.
        /// </summary>
        private void AddColumn(string propName)
        {
            var column = _descriptorType.CreateColumn(propName);
            var wrapper = new DataGridViewSortFilterColumnWrapper(column);
            Columns.Add(wrapper.Column);
            column.ReadOnly = true;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Name = propName;
            column.HeaderText = _descriptorType.GetLocalizedName(propName);

            LoadSortFilterActions(wrapper);
            AdviseForColumnWrapper(wrapper);
        }

        /// <summary>
        /// Wrapper events are unsubscribed before the columns are removed; the number column has no
        /// wrapper and is just removed.
        /// </summary>
        private void ClearColumns()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                var wrapper = column.Tag as DataGridViewSortFilterColumnWrapper;
                if (wrapper != null)
                {
                    UnAdviseForColumnWrapper(wrapper);
                }
            }
            Columns.Clear();
        }

        private void AddNumberColumn()
        {
            Columns.Add(_numberColumn);
        }

        private void AdviseForColumnWrapper(DataGridViewSortFilterColumnWrapper wrapper)
        {
            Constraints.CheckNotNull(wrapper, "wrapper");

            wrapper.SortingChanged += OnSortingChanged;
            wrapper.FilterChanged += OnFilterChanged;
            wrapper.SelectorChanged += OnSelectorChanged;
        }

        private void UnAdviseForColumnWrapper(DataGridViewSortFilterColumnWrapper wrapper)
        {
            wrapper.SortingChanged -= OnSortingChanged;
            wrapper.FilterChanged -= OnFilterChanged;
            wrapper.SelectorChanged -= OnSelectorChanged;
        }
        #endregion

        #region Selector
        /// <summary>
        /// Each selector row is also removed from the combined map, including a row that the mouse
        /// had selected as well.
        /// </summary>
        private void ClearSelectorSelection()
        {
            foreach (var e in _bySelector)
                SetSelectedRow(e.Key, false);
            _bySelector.Clear();
        }

        /// <summary>
        /// With the selector disabled only _bySelector is emptied; otherwise each row's item is
        /// matched and the row is added to or removed from both the selector map and the combined
        /// map.
        /// </summary>
        private void ApplySelector()
        {
            if (_filter == null)
                return;
            var act = _activeSortFilterConfigure.GetConfigure(_filter).Selector;
            if (act == null)
                return;

            if (!act.Enabled)
            {
                _bySelector.Clear();
                return;
            }

            foreach (DataGridViewRow row in Rows)
            {
                if (_filter == null)
                    return;
                var item = _collection[row.Index];
                var selected = act.Match(item);
                SetSelectorRow(selected, row.Index);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Rows are filled on request: the controller is taken per row, column 0 gets number and
        /// icon, other columns get their property through the descriptor. Because rows are
        /// recreated from RowCount, each request also copies the combined selection map onto the
        /// row's Selected flag.
        /// </summary>
        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (ItemsCollection == null || e.RowIndex >= ItemsCount)
                return;
            ViewController controller;
            if (_collection is IMixedVisibilityCollection)
            {
                controller = GetViewController(e.RowIndex);
            }
            else
            {
                var item = ItemsCollection[e.RowIndex];
                controller = GetViewController(item);
            }

            // The descriptor is re-read on every cell request; without one registered the columns' one
            // (InitializeColumns' DefaultDescriptorType) stays.
            _descriptorType = SortFilterRegistrator.GetDescriptor(_filter) ?? _descriptorType;
            if (e.ColumnIndex == 0)
            {
                // DisplayedRowCount(true) counts partly shown rows, so with first shown row 10 and
                // 20 shown rows, rows 10 to 29 get an icon and others only a number.
                var lastRowIndex = FirstDisplayedScrollingRowIndex + DisplayedRowCount(true);
                var isImage = FirstDisplayedScrollingRowIndex <= e.RowIndex && lastRowIndex > e.RowIndex;

                e.Value = GetNumberCellRow(e, controller, isImage);
            }
            else
                _descriptorType.LoadPropertyValue(e, Columns[e.ColumnIndex].Name, controller);

            // The row's Tag holds its controller for code that reads rows, such as ItemsDrag
            // handlers.
            Rows[e.RowIndex].Tag = controller;
            if (controller == (ViewController)null)
                throw new NullReferenceException();

            // Setting Selected returns at once so the rest is skipped for newly selected rows;
            // rows outside the combined map are deselected.
            if (_dictSelectedItems.ContainsKey(e.RowIndex) && !Rows[e.RowIndex].Selected)
            {
                Rows[e.RowIndex].Selected = true;
                return;
            }
            if (!_dictSelectedItems.ContainsKey(e.RowIndex) && Rows[e.RowIndex].Selected)
                Rows[e.RowIndex].Selected = false;
        }

        /// <summary>
        /// The action registered for the filter receives the item of the clicked row and the column
        /// name; a click outside the item range passes a null item.
        /// </summary>
        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            base.OnCellContentClick(e);
            if (_filter == null)
                return;
            var action = PropertyEditorsRegistrator.GetAction(_filter);
            if (action == null)
                return;
            action.DoAction(GetItemByRowIndex(e.RowIndex), Columns[e.ColumnIndex].Name);
        }
        
        /// <summary>
		/// Raises the <see cref="DataGridView.ColumnHeaderMouseClick"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // The base call runs first so the header's own handling happens for every click; only
            // right clicks go on to the menu.
            base.OnColumnHeaderMouseClick(e);
			if( e.Button != MouseButtons.Right )
				return;
			//skip if mouse is in column header button
			if (e.ColumnIndex > 0)
            {
				// A click inside the wrapper button at the header's right edge is left to the
				// button: with a 120 px column and, say, a 16 px button, clicks with X above 104
				// return here.
				var headerCellHandler = new DataGridViewHeaderCellHandler();
				var buttonWidthValue = headerCellHandler.Width;
				var columnWidthValue = Columns[e.ColumnIndex].Width;
                if (e.X > columnWidthValue - buttonWidthValue)
                    return;
			}
            // Only the five filter kinds that have a settings section get the column menu,
            // matching what SaveColumnsSettingsToXml and LoadColumnsSettingsFromXml handle.
            if (Filter is PresentationFilter || Filter is TagDescriptorFilter || Filter is ScriptDescriptorFilter
                || Filter is NotificationFilter || Filter is TaggedObjectFilter)
            { 
                _columnsContextMenu.Show(Parent.PointToScreen(e.Location));
            }
		}
        #endregion

        #region NotifyUpdate
        /// <summary>
        /// Single place that raises StateChanged.
        /// </summary>
        private void NotifyUpdate()
        {
            if( StateChanged != null )
                StateChanged(this, EventArgs.Empty);
        }
        #endregion


        /// <summary>
        /// Pushes the actions of the current sort/filter configuration into every wrapped column,
        /// used when ActiveSortFilterConfigure changes.
        /// </summary>
        private void ReloadSortFilterActions()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                var wrapperTagged = column.Tag as DataGridViewSortFilterColumnWrapper;
                if (wrapperTagged != null)
                {
                    LoadSortFilterActions(wrapperTagged);
                }

            }
        }

        /// <summary>
        /// Wrappers are compared by reference, so only the column that raised the event keeps its
        /// sorting.
        /// </summary>
        private void ResetActionStateForSorting(object sender)
        {
            var senderWrapper = sender as DataGridViewSortFilterColumnWrapper;
            foreach (DataGridViewColumn column in Columns)
            {
                var wrapper = column.Tag as DataGridViewSortFilterColumnWrapper;
                if (wrapper != null)
                {
                    if (wrapper.SortingActive() && wrapper != senderWrapper)
                    {
                        wrapper.ResetSorting();
                    }
                }
            }
        }

        /// <summary>
        /// Numbers are 1-based (row 0 shows "1") in the current UI culture; the icon comes from the
        /// shared small image list at the controller's SmallIconIndex, and rows off screen get no
        /// image.
        /// </summary>
        private static object GetNumberCellRow(DataGridViewCellValueEventArgs currentCell, ViewController controller, bool isLoadImage)
        {
            if (isLoadImage)
            {
                return new DataGridViewTextImageCellInfo
                {
                    Text = (currentCell.RowIndex + 1).ToString(CultureInfo.CurrentUICulture),
                    Image = ViewController.SmallImageList.Images[controller.SmallIconIndex]
                };
            }
            return new DataGridViewTextImageCellInfo
            {
                Text = (currentCell.RowIndex + 1).ToString(CultureInfo.CurrentUICulture),
                Image = null
            };
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="CollectionEditorDataGridView"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Column wrappers are unsubscribed first so none of their events reaches a grid being
            // torn down.
            foreach (DataGridViewColumn column in Columns)
            {
                var wrapper = column.Tag as DataGridViewSortFilterColumnWrapper;
                if (wrapper != null)
                {
                    UnAdviseForColumnWrapper(wrapper);
                }
            }
            _columnsContextMenu.Dispose();

            // Owner subscriptions are dropped and all cached controllers disposed, so owners and
            // controllers no longer call back into this grid.
            UnAdviseCollectionOwners();
            ResetViewControllersMap();

            // The timer is disabled and unhooked before disposal so a pending tick cannot start a
            // reload.
            _timer.Enabled = false;
            _timer.Tick -= OnLoadItemsTimerTick;
            _timer.Dispose();
        }

        #region Double Click
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // DoubleClick is raised for every double click, before the header test.
            OnDoubleClick(e);
            var hi = HitTest(e.X, e.Y);
            // skip double click over header
            if (hi.ColumnIndex == -1 || hi.RowIndex == -1)
            {
                base.OnMouseDoubleClick(e);
                return;
            }

            // Acts on SelectedItem, the selected controller with the lowest row index, which a
            // double click has already selected through the mouse-down handling.
            if (SelectedItem == (ViewController)null)
                return;

            try
            {
                // Folders raise FolderDoubleClick; other items run their default verb unless the
                // grid is read-only. Failures are logged as warnings and not rethrown.
                var treeNode = SelectedItem.ModelItem as ObjectHolderTreeNode;
                if (treeNode != null && treeNode.IsFolder)
                    OnFolderDoubleClick(new FolderDoubleClickEventArgs(treeNode));
                else
                {
                    if (!IsReadOnly)
                        SelectedItem.DoVerb(SelectedItem.DefaultVerb);
                }
            }
            catch (Exception ex)
            {
                Log.TraceWarning(ObjectModelLog.Trace, ex, this);
            }
        }
        #endregion

        #region DragDrop operations - select on drag

        /// <summary>
        /// Raised from OnMouseMove with the grid's selected rows once the left-button pointer has
        /// moved more than 5 px from the press point.
        /// </summary>
        public event EventHandler<ItemsDragEventArgs> ItemsDrag;

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Decides whether a right-click context menu should appear: only when the click was
            // not on a column header.
            if (e.Button == MouseButtons.Right)
            {
                var hi = HitTest(e.X, e.Y);
                IsNeedShowContextMenu = hi.Type != DataGridViewHitTestType.ColumnHeader;
            }
            // The base click is bracketed so any selection change it causes raises
            // SelectionChanged through one comparison.
            BeginSelectionChanged();
            base.OnMouseClick(e);
            EndSelectionChanged();
        }

        /// <summary>
        /// The name is only used in the logged message; when no controller is found the failure is
        /// logged with index, collection size and item type, and the row is skipped.
        /// </summary>
        private void ToSetMouseSelectionRow(string functionName, int index)
        {
            var item = GetItemByRowIndex(index);
            // The controller stays cached in _viewControllers and is disposed when the map is reset.
            var controller = GetViewController(item);
            if (controller == (ViewController)null)
            {
                Log.TraceError(ObjectModelLog.Trace, new Exception(string.Format(
                    Ralvatix.ObjectModel.Resources.Strings.ExceptionOnSetMouseSelectionRow,
                        "\r\n", functionName, index,
                        _collection == null ? "null" : _collection.Count.ToString(),
                        item == null ? "null" : item.GetType().ToString())), this, false);
                return;
            }            
            SetMouseSelectionRow(index, controller);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Base handling runs inside the bracket; without a pending press on a selected row
            // nothing else happens.
            BeginSelectionChanged();
            base.OnMouseUp(e);
            if (_selectedIndexMouseDown == -1)
            {
                EndSelectionChanged();
                return;
            }

            // Narrows the mouse selection to the row pressed earlier, unless the selector owns
            // that row.
            ClearMouseSelection();

            if (!_bySelector.ContainsKey(_selectedIndexMouseDown))
                ToSetMouseSelectionRow("OnMouseUp", _selectedIndexMouseDown);
            Invalidate();
            Update();
            EndSelectionChanged();
        }

        /// <summary>
        /// Left presses on a row follow three paths: with Ctrl, Shift or Alt the grid applies its
        /// own rule and the mouse map is rebuilt from its selected rows; on an unselected row the
        /// map is cleared and rebuilt likewise; on a selected row the base is skipped so a
        /// multi-row selection survives for dragging.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused)
                Focus();

            // Every press resets the pending row and records the press point, whatever the button.
            _selectedIndexMouseDown = -1;
            _dragEnterPoint = new Point(e.X, e.Y);
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            var hi = HitTest(e.X, e.Y);

            // skip click over header
            if (hi.ColumnIndex == -1 || hi.RowIndex == -1)
            {
                base.OnMouseDown(e);
                return;
            }

            BeginSelectionChanged();

            if (
                (ModifierKeys & Keys.Control) == Keys.Control 
                || (ModifierKeys & Keys.Shift) == Keys.Shift
                || (ModifierKeys & Keys.Alt) == Keys.Alt
               )
            {
                base.OnMouseDown(e);
                ClearMouseSelection();

                // for correct showing
                foreach (DataGridViewRow row in SelectedRows)
                {
                    var index = row.Index;
                    if (!_bySelector.ContainsKey(index))
                        ToSetMouseSelectionRow("OnMouseDown1", index);
                }                
            }
            else if (!Rows[hi.RowIndex].Selected)
            {
                ClearMouseSelection();
                // for correct showing
                base.OnMouseDown(e);
                foreach (DataGridViewRow row in SelectedRows)
                {
                    if (!_bySelector.ContainsKey(row.Index))
                        ToSetMouseSelectionRow("OnMouseDown2", row.Index);
                }                
            }
            else
            {
                // Remembering the row lets OnMouseUp narrow the selection to it when the button is
                // released.
                _dragEnterPoint = new Point(e.X, e.Y);
                _selectedIndexMouseDown = hi.RowIndex;
            }
            EndSelectionChanged();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // With the left button held over a row the base is not called, so the grid's own drag
            // selection does not run; each move past the threshold raises ItemsDrag again.
            if (e.Button == MouseButtons.Left)
            {
                var hi = HitTest(e.X, e.Y);

                // skip move over header
                if (hi.ColumnIndex == -1 || hi.RowIndex == -1)
                {
                    base.OnMouseMove(e);
                    return;
                }
                var point = new Point(e.X, e.Y);
                if (StartDragDrop(point))
                {
                    var list = new List<DataGridViewRow>();
                    foreach (DataGridViewRow row in SelectedRows)
                    {
                        list.Add(row);
                    }
                    InvokeItemsDrag(new ItemsDragEventArgs(e.Button, list.ToArray()));
                }
            }
            else
                base.OnMouseMove(e);
        }

        /// <summary>
        /// Suppressed while a Begin/End bracket is open; otherwise the base event is followed by
        /// StateChanged.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!CanSelectoChangedRise)
                return;
            base.OnSelectionChanged(e);
            NotifyUpdate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+A puts every shown row into the mouse selection, each with its controller,
            // before the base key handling.
            if (e.Control && e.KeyCode == Keys.A)
            {
                BeginSelectionChanged();
                ClearMouseSelection();
                var count = _collection.Count;
                var visibleCollection = _collection as IMixedVisibilityCollection;
                if (visibleCollection != null)
                    count = visibleCollection.VisibleItemsCount;
                for (var index = 0; index < count; index++)
                {
                    SetMouseSelectionRow(index, GetViewController(GetItemByRowIndex(index)));
                }
                base.OnKeyDown(e);
                EndSelectionChanged();
                return;
            }

            // Ctrl+Delete only clears the mouse selection before the base handling; selector rows
            // stay.
            if (e.Control && e.KeyCode == Keys.Delete)
            {
                BeginSelectionChanged();
                ClearMouseSelection();
                base.OnKeyDown(e);
                EndSelectionChanged();
                return;
            }

            // Other keys let the grid move its selection first, then the mouse map is rebuilt from
            // the grid's selected rows, skipping rows the selector owns.
            BeginSelectionChanged();
            base.OnKeyDown(e);
            ClearMouseSelection();

            foreach (DataGridViewRow row in SelectedRows)
            {
                var index = row.Index;
                if (!_bySelector.ContainsKey(index))
                    ToSetMouseSelectionRow("OnKeyDown", index);
            }
            EndSelectionChanged();
        }

        /// <summary>
        /// Starts a drag once either axis moves more than 5 px: a press at (100,50) and a pointer
        /// at (103,56) give a height of 6, so the result is true.
        /// </summary>
        private bool StartDragDrop(Point point)
        {
            var dragSize = new Size(Math.Abs(_dragEnterPoint.X - point.X), Math.Abs(_dragEnterPoint.Y - point.Y));
            if (dragSize.Width > 5 || dragSize.Height > 5)
                return true;
            return false;
        }

        private void InvokeItemsDrag(ItemsDragEventArgs e)
        {
            if (ItemsDrag != null)
                ItemsDrag(this, e);
        }

        /// <summary>
        /// Keys come out in ascending order, so with selected rows {2,7,9} this gives 2 and
        /// LastSelectedIndex gives 9; both give -1 with no selection.
        /// </summary>
        public int FirstSelectedIndex
        {
            get
            {
                if (_dictSelectedItems.Keys.Count == 0)
                    return -1;
                var a = new int[_dictSelectedItems.Keys.Count];
                _dictSelectedItems.Keys.CopyTo(a, 0);
                return a[0];
            }
        }

        public int LastSelectedIndex
        {
            get
            {
                if (_dictSelectedItems.Keys.Count == 0)
                    return -1;
                var a = new int[_dictSelectedItems.Keys.Count];
                _dictSelectedItems.Keys.CopyTo(a, 0);
                return a[_dictSelectedItems.Keys.Count - 1];
            }
        }

        /// <summary>
        /// Changes only the combined map and the dirty flag; grid rows pick up the change when
        /// their cells are requested again, which is why callers invalidate afterwards.
        /// </summary>
        private void SetSelectedRow(int rowIndex, bool selected)
        {
            if (selected)
            {
                if (!_dictSelectedItems.ContainsKey(rowIndex))
                {
                    var item = GetItemByRowIndex(rowIndex);
                    _dictSelectedItems.Add(rowIndex, GetViewController(item));
                    NeedUpdate = true;   
                }
            }
            else
            {
                if (_dictSelectedItems.ContainsKey(rowIndex))
                {
                    _dictSelectedItems.Remove(rowIndex);
                    NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Keeps the selector map and the combined map in step; a non-matching row is also removed
        /// from the combined map even if the mouse selected it.
        /// </summary>
        private void SetSelectorRow(bool selected, int rowIndex)
        {
            if (selected)
            {
                if (!_bySelector.ContainsKey(rowIndex))
                    _bySelector.Add(rowIndex, GetViewController(GetItemByRowIndex(rowIndex)));
            }
            else
            {
                if (_bySelector.ContainsKey(rowIndex))
                    _bySelector.Remove(rowIndex);
            }
            SetSelectedRow(rowIndex, selected);
        }

        /// <summary>
        /// Empties only the combined map; the mouse and selector maps keep their entries.
        /// </summary>
        private void ClearDictSelectedRows()
        {
            _dictSelectedItems.Clear();
            NeedUpdate = true;
        }

        /// <summary>
        /// Snapshot is a copy, so later changes to the combined map do not touch it.
        /// </summary>
        private void BeginSelectionChanged()
        {
            CanSelectoChangedRise = false;
            _oldSelectedItems = new SortedDictionary<int, ViewController>(_dictSelectedItems);
        }

        /// <summary>
        /// Raises SelectionChanged when the count differs and again when any current index is
        /// missing from the snapshot: old {1,2} to new {1,3} raises once; old {1} to new {1,2}
        /// raises twice.
        /// </summary>
        private void EndSelectionChanged()
        {
            CanSelectoChangedRise = true;

            if (_oldSelectedItems.Count != _dictSelectedItems.Count)
                OnSelectionChanged(EventArgs.Empty);

            var diffs = false;
            foreach (var item in _dictSelectedItems)
            {
                if (!_oldSelectedItems.ContainsKey(item.Key))
                {
                    diffs = true;
                    break;
                }
            }
            if (diffs)
                OnSelectionChanged(EventArgs.Empty);
            CanSelectoChangedRise = false;
        }
        /// <summary>
        /// Each mouse-selected controller is found again by its ModelItem in the reloaded
        /// collection, converted to a shown index for mixed-visibility lists, and items no longer
        /// present are dropped. Example: an item at row 4 that now sits at row 1 is selected at row
        /// 1.
        /// </summary>
        private void UpdateMouseSelectedRows()
        {
            var newMouseSelecteds = new SortedDictionary<int, ViewController>();
            foreach (var entry in _byMouseSelected)
            {
                var newIndex = _collection.IndexOf(entry.Value.ModelItem);
                var visibleCollection = _collection as IMixedVisibilityCollection;
                if (visibleCollection != null)
                    newIndex = visibleCollection.GetVisibleIndexByActualIndex(newIndex);
                if (newIndex != -1)
                    newMouseSelecteds.Add(newIndex, entry.Value);
            }
            _byMouseSelected.Clear();

            foreach (var entry in newMouseSelecteds)
            {
                SetMouseSelectionRow(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// When the index is already in the mouse map its first controller is kept; the row is
        /// added to the combined map either way.
        /// </summary>
        private void SetMouseSelectionRow(int index, ViewController vc)
        {
            if (!_byMouseSelected.ContainsKey(index))
                _byMouseSelected.Add(index, vc);
            SetSelectedRow(index, true);
        }

        /// <summary>
        /// Each mouse row is removed from the combined map, including a row the selector had
        /// selected as well.
        /// </summary>
        private void ClearMouseSelection()
        {
            foreach (var e in _byMouseSelected)
                SetSelectedRow(e.Key, false);
            _byMouseSelected.Clear();
        }
        #endregion


    }
}
