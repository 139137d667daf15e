/*
 * Shows the child items of one or more owner view controllers in a virtual-mode grid, with one tab
 * per child-item filter the owners support, and adds toolbar, context-menu, clipboard and
 * drag-and-drop editing. LoadModelItems, or the Owner setter, fills _owners and builds the tabs.
 * Selecting a tab sets Filter, which rebuilds the group-action buttons and the rebinding drag-drop
 * helper for that filter. Selection changes raise SelectedItemChanged and re-run UpdateUI, which
 * enables the add, delete and move buttons. m_clipboardData holds unpacked clipboard contents
 * across paste calls, and the sort-filter dropdown follows the global settings collection through
 * OnSettingsCollectionChanged. Paste, the New button and moving items need exactly one owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using TD.SandBar;
using TabControl = TD.SandDock.TabControl;
using TabPage = TD.SandDock.TabPage;
using ToolBar = TD.SandBar.ToolBar;

namespace Ralvatix.ObjectModel.Trees.Design
{
    internal class CollectionEditorControl : UserControl
    {
        /// <summary>
        /// Maps an owner model-item type to the filter last picked in the tab control.
        /// TabControl_SelectedPageChanged writes it, keyed by ViewController.ModelItem.GetType().
        /// LoadModelItems reads it, keyed by Item.GetType() of each tag, to pick that tab again the
        /// next time such items are loaded.
        /// </summary>
        readonly Dictionary<Type, Filter> _selectedItemTypes = new Dictionary<Type, Filter>();
        /// <summary>
        /// Controllers whose children the grid shows. _owners[0] is the target of paste, drop and
        /// the New button, and UpdateUI disables every edit button unless the count is exactly one.
        /// </summary>
        readonly List<ViewController> _owners = new List<ViewController>();

        /// <summary>
        /// Unpacked clipboard contents, filled on demand by CanPasteItems, PasteItems and
        /// PluralPasteItems and then reused by them. In this class only CopyItems and a cut set it
        /// back to null, so the next paste unpacks the clipboard again.
        /// </summary>
        IList m_clipboardData;

        Filter _filter;
        /// <summary>
        /// An empty array lets every supported filter get a tab in LoadModelItems. Otherwise only
        /// filters that Filter.CheckIfFilterRegistered accepts for these types get a tab.
        /// </summary>
        private Type[] _showTypes = new Type[0];
        MenuBarItem _contextMenu;
        /// <summary>
        /// Group id handed to ContextMenuUtilities.FillContextMenu when the grid's context menu is
        /// filled.
        /// </summary>
        static readonly Guid EditGroupId = new Guid(0x474d6710, 0xbbdc, 0x4987, 0xba, 0x38, 0xca, 0xb0, 0x33, 0x15, 0xcd, 0x47);
        /// <summary>
        /// Backing field for UndoPolicy; null here makes the getter store and return
        /// UndoPolicy.Disabled.
        /// </summary>
        UndoPolicy _undoPolicy;
        /// <summary>
        /// Clones of the selected controllers, taken when the grid's handle is destroyed. While
        /// this is non-null, SelectedItem, SelectedItems and SelectedItemsCount answer from it
        /// instead of from the grid. HandleCreated sets it back to null.
        /// </summary>
        ViewController[] _handleDestroyedcollection;
        /// <summary>
        /// Set to true around tab-page adds and clears, so the page changes those calls cause do
        /// not set Filter or touch _selectedItemTypes in TabControl_SelectedPageChanged.
        /// </summary>
        bool _noSelectNeeded;
        /// <summary>
        /// Helper registered for the current filter, set in UpdateGroupCommands. When non-null it
        /// adds toolbar items, picks drag effects the standard rules refuse, and can take over
        /// drops.
        /// </summary>
        IRebindingDragDropHelper _rebindingDragDropHelper;

        private IContainer components;
        private TabControl m_tabControl;
        private ImageList m_imageList;
        private Panel m_panel;
        private ColumnHeader m_idColumn;
        private ColumnHeader m_nameColumn;
        private ToolBar _toolBar;
        private ButtonItem m_toolBarButtonDown;
        private ButtonItem m_toolBarButtonNewItem;
        private ButtonItem m_toolBarButtonDeleteItem;
        private ButtonItem m_toolBarButtonUp;
        private CollectionEditorDataGridView _collectionEditor;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private ButtonItem m_toolbarSortFilterPropsBtn;
        private ButtonItem _sortFilterProps;
        private DropDownMenuItem _dropdownProps;
        private DataGridViewTextImageColumn NumberColumn;
        private DataGridViewTextBoxColumn NameColumn;

        /// <summary>
        /// The order matters. InitializeComponent creates the controls that Initialize styles and
        /// wires. SetConfigures fills _dropdownProps and picks the default settings. UpdateUI then
        /// runs with no owners, which disables all four edit buttons. Dispose removes the
        /// subscription to the global settings collection.
        /// </summary>
        public CollectionEditorControl()
        {
            InitializeComponent();
            Initialize();

            SetConfigures();

            SortFilterConfigurationManager.Instance.SettingsCollection.CollectionChanged += OnSettingsCollectionChanged;
            
            _collectionEditor.ItemsDrag += OnItemsDrag;
            _collectionEditor.StateChanged += OnUpdateUI;

            UpdateUI();
        }

        /// <summary>
        /// Forwards to the grid. OnItemsDrag, ContextMenuBeforePopup and UpdateUI read this value.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _collectionEditor.IsReadOnly; }
            set { _collectionEditor.IsReadOnly = value; }
        }

        public UndoPolicy UndoPolicy
        {
            // Never returns null: an unset or null policy becomes Disabled on the first read and
            // stays stored.
            get { return _undoPolicy ?? (_undoPolicy = UndoPolicy.Disabled); }
            set { _undoPolicy = value; }
        }

        public Filter Filter
        {
            get { return _filter; }
            // The old filter's group buttons and helper items are removed before the new filter is
            // stored, then rebuilt from it. Without the clear step, buttons would pile up on every
            // tab switch. For null, UpdateGroupCommands adds nothing.
            set
            {
                ClearGroupCommands();

                _filter = value;
                _collectionEditor.Filter = value;

                UpdateGroupCommands();
            }
        }

        /// <summary>
        /// Settings applied to the grid and named in the dropdown text; SetActiveSettings and
        /// ActivateConfigure replace it.
        /// </summary>
        SortFilterSettings _activeSortFilterConfigure;
        /// <summary>
        /// Guard that makes a SelectItem call made while another is running return at once.
        /// </summary>
        bool _selectedProcess;
        /// <summary>
        /// When true, UpdateUI disables all four edit buttons whatever the owner count.
        /// </summary>
        bool _showChilds;
        private ThumbnailPreview _thumbnailPreview;

        public TreeNodeViewControllerTag Owner
        {
            // Null is ignored, and so is the controller that is already the only owner, so setting
            // it again does not rebuild the tabs. Otherwise the tag is loaded as the only owner,
            // keeping the current _showChilds.
            set
            {
                if ((value == null) || ((_owners.Count == 1) && (_owners[0] == value.Controller)))
                    return;
                LoadModelItems(new[] { value }, _showChilds);
            }
        }

        private bool SingleOwner
        {
            get { return _owners.Count == 1; }
        }

        public DataGridView Grid
        {
            get { return _collectionEditor; }
        }

        public ViewController SelectedItem
        {
            // The handle-destroyed snapshot wins when it has items. An empty snapshot falls
            // through to the grid, although SelectedItemsCount then reports 0. The result is null
            // when the grid has no items collection or nothing is selected.
            get
            {
                if (_handleDestroyedcollection != null && _handleDestroyedcollection.Length != 0)
                    return _handleDestroyedcollection[0];

                if (_collectionEditor.ItemsCollection == null)
                    return null;

                if (_collectionEditor.SelectedItemsCount > 0)
                    return SelectedItems[0];
                return null;
            }
        }

        public int SelectedItemsCount
        {
            get
            {
                // A snapshot reports its own length, even 0, whenever it exists; only without one
                // is the grid asked.
                return _handleDestroyedcollection != null ? _handleDestroyedcollection.Length : _collectionEditor.SelectedItemsCount;
            }
        }

        public ViewController[] SelectedItems
        {
            get { return _handleDestroyedcollection ?? _collectionEditor.SelectedItems; }
        }

        /// <summary>
        /// The grid's items collection. The toolbar and UpdateUI check it for null before
        /// reordering or indexing.
        /// </summary>
        internal IList ItemsCollection
        {
            get { return _collectionEditor.ItemsCollection; }
        }

        bool m_isPasteOperation;

        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;

        #region DataGridViewEvent

        /// <summary>
        /// Handlers are stored on the grid's event, not on this control.
        /// </summary>
        public event EventHandler<FolderDoubleClickEventArgs> FolderDoubleClick
        {
            add { _collectionEditor.FolderDoubleClick += value; }
            remove { _collectionEditor.FolderDoubleClick -= value; }
        }

        /// <summary>
        /// Hides the inherited DoubleClick, so handlers attach to the grid's double-click and not
        /// to this control's own.
        /// </summary>
        public new event EventHandler DoubleClick
        {
            add { _collectionEditor.DoubleClick += value; }
            remove { _collectionEditor.DoubleClick -= value; }
        }

        #endregion

        /// <summary>
        /// The dropdown is rebuilt first, so FindActiveSettings searches the updated list. An added
        /// settings object becomes active. A refreshed one is applied again only if it has the
        /// active id. After a removal, the active id is looked up among what remains, with the
        /// default as fallback.
        /// </summary>
        private void OnSettingsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            RefreshDropDownSettings();

            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    SetActiveSettings(e.Element);
                    break;
                case CollectionChangeAction.Refresh:
                    RefreshSettings(e.Element);
                    break;
                case CollectionChangeAction.Remove:
                    FindActiveSettings(e.Element);
                    break;
                default:
                    break;
            }
        }

        protected virtual void OnSelectedItemChanging()
        {
            if (SelectedItemChanging != null)
                SelectedItemChanging(this, EventArgs.Empty);
        }

        protected virtual void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// UpdateGroupCommands stores the IGroupAction in the button's Tag. Grid refresh is
        /// suspended while the action runs over the selection, and finally resumes it even when the
        /// action throws.
        /// </summary>
        void OnGroupCommandActivate(object sender, EventArgs e)
        {
            var toolbarButton = sender as ButtonItem;
            if (toolbarButton == null)
                return;
            var groupAction = toolbarButton.Tag as IGroupAction;
            if (groupAction == null)
                return;

            _collectionEditor.SuspendRefresh();
            try
            {
                groupAction.DoAction(SelectedItems);
            }
            finally
            {
                _collectionEditor.ResumeRefresh();
            }
        }

        /// <summary>
        /// One handler both tells listeners and refreshes the toolbar buttons.
        /// </summary>
        void OnSelectionChanged(object sender, EventArgs e)
        {
            OnSelectedItemChanged();
            UpdateUI();
        }

        void OnSortFilterConfigureClick(object sender, EventArgs e)
        {
            // The manager gets the result of Clone on the active settings, not the object the grid
            // is using.
            SortFilterConfigurationManager.Instance.SaveCurrentConfiguration((SortFilterSettings)_activeSortFilterConfigure.Clone());
        }

        void OnGotFocusGrid(object sender, EventArgs e)
        {
            // Focusing the grid counts as a selection change, so listeners and buttons match the
            // grid's selection again.
            OnSelectionChanged(sender, e);
        }

        void OnItemsDrag(object sender, ItemsDragEventArgs e)
        {
            // Only left-button drags start, and none while the editor is read-only.
            if ((e.Button != MouseButtons.Left) || (IsReadOnly))
                return;

            // Only model items that implement IClipboardBoundObject are packed. When none do, no
            // drag starts. Move, copy and link are all offered, and OnDragOver picks one.
            var clipboard = new ClipboardBoundObjectCollection();
            if (SelectedItemsCount != 0)
            {
                foreach (var viewController in SelectedItems)
                {
                    if (viewController.ModelItem is IClipboardBoundObject)
                        clipboard.Add((IClipboardBoundObject)viewController.ModelItem);
                }
            }
            if (clipboard.Count != 0)
                DoDragDrop(ClipboardBoundObjectFactory.Pack(clipboard), DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
        }

        void OnDragOver(object sender, DragEventArgs e)
        {
            // With one owner, plain drag, Ctrl and Alt map to move, copy and link. Each is granted
            // only if some target allows it, and any other key combination gets None.
            if (SingleOwner)
            {
                var controller = new List<ViewController>();

                try
                {
                    IList children = ClipboardBoundObjectFactory.Unpack(e.Data);

                    if (children == null || children.Count == 0)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    var summaryEffect = DragDropEffects.None;
                    // Only a single dragged object is also checked against the row under the
                    // cursor; for several objects only the owner counts.
                    if (children.Count == 1)
                    {
                        var point = _collectionEditor.PointToClient(new Point(e.X, e.Y));
                        var hitInfo = _collectionEditor.HitTest(point.X, point.Y);
                        DataGridViewRow row = null;
                        // HitTest returns -1 for the row or column over headers or empty space, so
                        // no row is used there.
                        if (hitInfo.ColumnIndex != -1 && hitInfo.RowIndex != -1)
                            row = _collectionEditor.Rows[hitInfo.RowIndex];
                        if (row != null && row.Tag is ViewController)
                        {
                            var rowController = (ViewController)row.Tag;
                            summaryEffect |= DragDropActions.GetSummaryEffectsForMultipleObjects(rowController.ModelItem, children);
                        }
                    }

                    // Effects allowed by the row and by the first owner are OR-ed. For example, a
                    // row allowing Link and an owner allowing Copy give Copy|Link. A plain drag
                    // then gets None, because Move is missing.
                    summaryEffect |= DragDropActions.GetSummaryEffectsForMultipleObjects(_owners[0].ModelItem, children);
                    if (summaryEffect != DragDropEffects.None)
                    {
                        // KeyState holds the mouse-button and modifier bits of the drag event.
                        // Only exact combinations match, so left button with Ctrl and Shift gets
                        // None.
                        switch ((KeyStates)e.KeyState)
                        {
                            case KeyStates.LeftMouseButton:
                                e.Effect = ((summaryEffect & DragDropEffects.Move) == DragDropEffects.Move ? DragDropEffects.Move : DragDropEffects.None);
                                break;
                            case KeyStates.LeftMouseButton | KeyStates.CtrlKey:
                                e.Effect = ((summaryEffect & DragDropEffects.Copy) == DragDropEffects.Copy ? DragDropEffects.Copy : DragDropEffects.None);
                                break;
                            case KeyStates.LeftMouseButton | KeyStates.AltKey:
                                e.Effect = ((summaryEffect & DragDropEffects.Link) == DragDropEffects.Link ? DragDropEffects.Link : DragDropEffects.None);
                                break;
                            default:
                                e.Effect = DragDropEffects.None;
                                break;
                        }

                        // Rows are un-highlighted on every pass. Only when the standard rules give
                        // None does the helper choose the effect and run its extra action for the
                        // current point.
                        if (_rebindingDragDropHelper != null)
                        {
                            _rebindingDragDropHelper.LowlightRows();
                            if (e.Effect == DragDropEffects.None)
                            {
                                e.Effect = _rebindingDragDropHelper.GetAllowedDragDropEffects(new Point(e.X, e.Y), children);
                                _rebindingDragDropHelper.AdditionalDragDropAction(new Point(e.X, e.Y), children);
                            }
                        }
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                finally
                {
                    foreach (var viewController in controller)
                        viewController.Dispose();
                }
            }
            else
            {
                // With several owners the same checks run, still against _owners[0], but only Alt
                // with the left button can succeed, as a link.
                var controller = new List<ViewController>();

                try
                {
                    IList children = ClipboardBoundObjectFactory.Unpack(e.Data);

                    if (children == null || children.Count == 0)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }

                    var summaryEffect = DragDropEffects.None;
                    if (children.Count == 1)
                    {
                        var point = _collectionEditor.PointToClient(new Point(e.X, e.Y));
                        var hitInfo = _collectionEditor.HitTest(point.X, point.Y);
                        DataGridViewRow row = null;
                        if (hitInfo.ColumnIndex != -1 && hitInfo.RowIndex != -1)
                            row = _collectionEditor.Rows[hitInfo.RowIndex];
                        if (row != null && row.Tag is ViewController)
                        {
                            var rowController = (ViewController)row.Tag;
                            summaryEffect |= DragDropActions.GetSummaryEffectsForMultipleObjects(rowController.ModelItem, children);
                        }
                    }

                    summaryEffect |= DragDropActions.GetSummaryEffectsForMultipleObjects(_owners[0].ModelItem, children);
                    if (summaryEffect != DragDropEffects.None)
                    {
                        switch ((KeyStates)e.KeyState)
                        {
                            case KeyStates.LeftMouseButton | KeyStates.AltKey:
                                e.Effect = ((summaryEffect & DragDropEffects.Link) == DragDropEffects.Link ? DragDropEffects.Link : DragDropEffects.None);
                                break;
                            default:
                                e.Effect = DragDropEffects.None;
                                break;
                        }

                        if (e.Effect == DragDropEffects.None && _rebindingDragDropHelper != null)
                        {
                            e.Effect = _rebindingDragDropHelper.GetAllowedDragDropEffects(new Point(e.X, e.Y), children);
                            _rebindingDragDropHelper.AdditionalDragDropAction(new Point(e.X, e.Y), children);
                        }
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                finally
                {
                    foreach (var viewController in controller)
                        viewController.Dispose();
                }
            }
        }
        /// <summary>
        /// The drop handler first tries a row-level action for a single object, then an owner-level
        /// one.
        /// </summary>
        void OnDragDrop(object sender, DragEventArgs e)
        {
            IList children = ClipboardBoundObjectFactory.Unpack(e.Data);
            if (children == null || children.Count == 0)
                return;
            if (children.Count == 1)
            {
                var clientPoint = new Point(e.X, e.Y);
                var point = _collectionEditor.PointToClient(new Point(clientPoint.X, clientPoint.Y));
                var hitInfo = _collectionEditor.HitTest(point.X, point.Y);
                DataGridViewRow row = null;
                if (hitInfo.ColumnIndex != -1 && hitInfo.RowIndex != -1)
                    row = _collectionEditor.Rows[hitInfo.RowIndex];

                if (row != null && row.Tag is ViewController)
                {
                    var rowController = (ViewController)row.Tag;
                    // A single dropped object must implement INamed. Its Name is passed as the
                    // name argument of the registered action.
                    var named = (INamed)children[0];

                    // Without a helper, or when the helper's Check rejects the row's item, an
                    // action registered for the pair of types and the drop effect runs on the row.
                    // If it accepts, the drop ends there. When the helper accepts the row item, it
                    // handles that one object instead.
                    if (_rebindingDragDropHelper == null || !_rebindingDragDropHelper.Check(rowController.ModelItem))
                    {
                        CustomActionBase action = DragDropActions.GetRegisteredDragDropAction(TypeProvider.GetType(rowController.ModelItem), TypeProvider.GetType(named), e.Effect);

                        if (action != null && action.CheckAction(rowController.ModelItem, named))
                        {
                            action.DoAction(rowController.ModelItem, named, named.Name);
                            return;
                        }
                    }
                    else
                    {
                        List<object> draggedObjects = new List<object>() { named };
                        _rebindingDragDropHelper.DoAction(new Point(e.X, e.Y), draggedObjects);
                    }
                }
            }

            // Reached when no row-level registered action ran. The helper, if present, gets the
            // whole list. When it is absent or returns false, the objects are applied to the first
            // owner with the drop effect.
            if (_rebindingDragDropHelper == null || !_rebindingDragDropHelper.DoAction(new Point(e.X, e.Y), children))
            {
                DoActions(_owners[0], children, e.Effect);
            }
        }

        void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Removed rows can include the selected item, so listeners are told the selection
            // changed.
            OnSelectedItemChanged();
        }

        void OnUpdateUI(object sender, EventArgs e)
        {
            UpdateUI();
        }

        void DataGridViewHandleDestroyed(object sender, EventArgs e)
        {
            // Clones of the controllers selected at that moment. The selection properties return
            // these until DataGridViewHandleCreated clears them.
            _handleDestroyedcollection =
                _collectionEditor.SelectedItems.Select(viewController => (ViewController)viewController.Clone()).ToArray();
        }

        private void DataGridViewHandleCreated(object sender, EventArgs e)
        {
            _handleDestroyedcollection = null;
        }

        void ToolBar_ButtonClick(object sender, ToolBarItemEventArgs e)
        {
            // The sort-filter button and dropdown have their own handlers and are skipped here.
            if ((e.Item == _sortFilterProps) || (e.Item == _dropdownProps))
                return;

            var owner = _owners[0];

            try
            {
                // Each branch below tests a different button, so at most one runs per click.
                // OperationCanceledException ends the click quietly, and any other exception is
                // logged as a warning and not rethrown.
                Focus();

                if ((e.Item == m_toolBarButtonNewItem) && (OwnerAsIChildItemsProvider(owner) != null))
                {
                    _collectionEditor.SuspendRefresh();
                    try
                    {
                        // The verb id depends on the current tab's filter. Guid.Empty means this
                        // owner has no New command for it, and nothing happens.
                        var verbId = OwnerAsIChildItemsProvider(owner).GetNewCommandVerbId(_filter);
                        if (Guid.Empty != verbId)
                        {
                            owner.DoVerb(verbId);
                        }
                    }
                    finally
                    {
                        _collectionEditor.ResumeRefresh();
                    }
                }

                if (e.Item == m_toolBarButtonDeleteItem && SelectedItemsCount != 0)
                {
                    // Deleting one item runs with no grouping sequence. Two or more are grouped
                    // under one DeleteOperation sequence, committed only if every delete verb
                    // returns, and disposed either way.
                    TransactionSequence transactionSequence = null;
                    if (SelectedItemsCount > 1)
                    {
                        transactionSequence = TransactionSequence.Create(UndoPolicy, Strings.DeleteOperation);
                    }
                    _collectionEditor.SuspendRefresh();
                    try
                    {
                        // The progress UI is sized to the selection count and names each item as
                        // its delete verb runs.
                        using (new LongProcessUI(SelectedItemsCount, Strings.DeleteOperation))
                        {
                            foreach (var item in SelectedItems)
                            {
                                LongProcessUI.DoStep(Strings.DeleteItem + " " + item.Name);
                                item.DoVerb(ViewController.DeleteVerbId);
                            }
                        }
                        if(transactionSequence != null)
                        {
                            transactionSequence.Commit();
                        }
                    }
                    finally
                    {
                        if(transactionSequence != null)
                        {
                            transactionSequence.Dispose();
                        }
                        _collectionEditor.ResumeRefresh();
                    }
                }

                // Only the first selected item moves. UpdateUI enables Up and Down only for
                // exactly one selection in an IReorderingCollection that is not read-only, which
                // is what the unchecked cast relies on.
                if ((e.Item == m_toolBarButtonUp) && (ItemsCollection != null) && (_collectionEditor.SelectedItemsCount != 0))
                {
                    var item = _collectionEditor.SelectedItems[0].ModelItem;
                    var index = ItemsCollection.IndexOf(item);
                    var mixedVisibilityCollection = ItemsCollection as IMixedVisibilityCollection;
                    if (mixedVisibilityCollection == null)
                        ((IReorderingCollection)ItemsCollection).MoveUp(index);
                    else
                    {
                        // For an IMixedVisibilityCollection, the index from IndexOf is passed
                        // through GetVisibleIndexByActualIndex before MoveUp; MoveDown below does
                        // the same.
                        var actualIndex = mixedVisibilityCollection.GetVisibleIndexByActualIndex(index);
                        ((IReorderingCollection)ItemsCollection).MoveUp(actualIndex);
                    }
                }

                if ((e.Item == m_toolBarButtonDown) && (ItemsCollection != null) && (_collectionEditor.SelectedItemsCount != 0))
                {
                    var item = _collectionEditor.SelectedItems[0].ModelItem;
                    var index = ItemsCollection.IndexOf(item);
                    var mixedVisibilityCollection = ItemsCollection as IMixedVisibilityCollection;
                    if (mixedVisibilityCollection == null)
                        ((IReorderingCollection)ItemsCollection).MoveDown(index);
                    else
                    {
                        var actualIndex = mixedVisibilityCollection.GetVisibleIndexByActualIndex(index);
                        ((IReorderingCollection)ItemsCollection).MoveDown(actualIndex);
                    }
                }
                Focus();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc)
            {
                Log.TraceWarning(ObjectModelLog.Trace, exc, this);
            }
        }

        /// <summary>
        /// A cell hit whose row index is inside ItemsCollection shows that item's preview; an item
        /// that is not IThumbnailPreview passes null. Anywhere else the preview is cleared. The row
        /// index is used directly as the list index.
        /// </summary>
        void CollectionEditorOnMouseMove(object sender, MouseEventArgs e)
        {
            var hitInfo = _collectionEditor.HitTest(e.X, e.Y);

            if (hitInfo.Type == DataGridViewHitTestType.Cell && hitInfo.RowIndex > -1 && hitInfo.RowIndex < _collectionEditor.ItemsCollection.Count)
            {
                var thumbnailPreview = _collectionEditor.ItemsCollection[hitInfo.RowIndex] as IThumbnailPreview;
                _thumbnailPreview.SetPreview(_collectionEditor, thumbnailPreview);
            }
            else
            {
                _thumbnailPreview.SetPreview(_collectionEditor, null);
            }
        }

        /// <summary>
        /// Pages without a Filter tag, and changes made while _noSelectNeeded is set, are ignored.
        /// Filter is set only when it differs, which spares a rebuild of the group buttons. The
        /// chosen filter is then remembered for the model-item type of every owner.
        /// </summary>
        void TabControl_SelectedPageChanged(object sender, EventArgs e)
        {
            if (m_tabControl.SelectedPage == null)
                return;

            var filter = m_tabControl.SelectedPage.Tag as Filter;
            if (filter != null)
            {
                if (!_noSelectNeeded)
                {
                    if (Filter != filter)
                    {
                        Filter = filter;
                        m_tabControl.SelectedPage.Select();
                    }
                    foreach (ViewController viewController in _owners)
                    {
                        _selectedItemTypes[viewController.ModelItem.GetType()] = filter;
                    }
                }
            }
        }

        /// <summary>
        /// Right-clicking a row outside the selection makes that row the only selection, so the
        /// menu acts on the clicked row. Right-clicking inside a multi-selection keeps it. In
        /// read-only mode the menu items are neither cleared nor refilled. Otherwise the popup is
        /// cancelled when the grid asks for no menu. One selected item uses the single-item fill,
        /// and zero or several use the array fill.
        /// </summary>
        void ContextMenuBeforePopup(object sender, MenuPopupEventArgs e)
        {
            var cursorPoint = _collectionEditor.PointToClient(e.Position);

            var hitInfo = _collectionEditor.HitTest(cursorPoint.X, cursorPoint.Y);
            var rowIndex = hitInfo.RowIndex;

            if (rowIndex >= 0)
            {
                var itemDND = _collectionEditor.GetViewController(rowIndex);
                var contains = new List<ViewController>(_collectionEditor.SelectedItems).Contains(itemDND);
                if (itemDND != null && !contains)
                {
                    _collectionEditor.ClearSelection();
                    _collectionEditor.SelectOnlyOneItem(_collectionEditor.ItemsCollection[rowIndex]);
                }
            }

            if (!IsReadOnly)
            {
                if (!_collectionEditor.IsNeedShowContextMenu)
                {
                    e.Cancel = true;
                    return;
                }
                _contextMenu.Items.Clear();

                if (SelectedItemsCount == 1)
                {
                    if (SelectedItem != null)
                        ContextMenuUtilities.FillContextMenu(_contextMenu, SelectedItem, EditGroupId);
                }
                else
                    ContextMenuUtilities.FillContextMenu(_contextMenu, SelectedItems, EditGroupId);
            }
        }

        /// <summary>
        /// The menu item's Tag holds the settings set by AddDefaultSettings or
        /// LoadCollectionSettings. The grid gets the result of DeepClone, not the object kept in
        /// the tag.
        /// </summary>
        void ActivateConfigure(object sender, EventArgs e)
        {
            var menuButton = sender as MenuButtonItem;
            if (menuButton == null)
                return;
            var settings = (SortFilterSettings)menuButton.Tag;

            _activeSortFilterConfigure = settings.DeepClone();
            
            _collectionEditor.ActiveSortFilterConfigure = _activeSortFilterConfigure;
            _dropdownProps.Text = settings.Name;
        }

        void FiltersConfigureBeforePopup(object sender, MenuPopupEventArgs e)
        {
            // Rebuilt before every popup, so the list follows the manager's collection.
            RefreshDropDownSettings();
        }

        private static bool IsFormatSupported(IDataObject data)
        {
            // Mono gives no data object for an empty clipboard.
            return data != null && data.GetDataPresent(typeof(ClipboardBoundObjectCollection));
        }

        public bool CanCutCopyItems()
        {
            // Cut needs the copy verb and the delete verb enabled on every selected item.
            return CanCopyItems() && CanDeleteItems();
        }

        public bool CanCopyItems()
        {
            return CheckVerb(ViewController.CopyToBufferVerb);
        }

        public bool CanPasteItems()
        {
            // Paste needs exactly one owner and no paste already running.
            if (!SingleOwner)
                return false;

            if (m_isPasteOperation)
                return false;

            var owner = _owners[0];
            IDataObject dataObject;

            // Reading the clipboard can throw ExternalException when it cannot be opened, and
            // SerializationException when its data cannot be deserialized. Both mean paste is
            // unavailable.
            try
            {
                dataObject = Clipboard.GetDataObject();
            }
            catch (ExternalException)
            {
                return false;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return false;
            }
            if (!IsFormatSupported(dataObject))
                return false;

            IList clipboardData = null;

            // The cache lets repeated enablement checks skip unpacking. The unpacked list is
            // stored even when it is null or empty.
            if(m_clipboardData == null)
            {
                clipboardData = ClipboardBoundObjectFactory.Unpack(dataObject);
                m_clipboardData = clipboardData;
            }
            else
            {
                clipboardData = m_clipboardData;
            }

            if (clipboardData != null && clipboardData.Count > 0)
            {
                // Paste is offered only when the owner accepts a copy. For example, an owner
                // allowing only Move|Link gives false.
                DragDropEffects effect = DragDropActions.GetSummaryEffectsForMultipleObjects(owner.ModelItem, clipboardData);
                return ((effect & DragDropEffects.Copy) == DragDropEffects.Copy);
            }

            return false;
        }

        public bool CanDeleteItems()
        {
            return CheckVerb(ViewController.DeleteVerb);
        }

        public void CutItems()
        {
            DeleteOrCutItems(true);
        }

        public void DeleteItems()
        {
            DeleteOrCutItems(false);
        }

        public void CopyItems()
        {
            // Only selected items whose model item implements IClipboardBoundObject are copied.
            // The packed collection is put on the clipboard even when empty, and the cache is
            // cleared so the next paste unpacks this data.
            if (SelectedItemsCount > 0)
            {
                var buffer = new ClipboardBoundObjectCollection();

                foreach (var viewController in SelectedItems)
                {
                    if (viewController.ModelItem is IClipboardBoundObject)
                        buffer.Add((IClipboardBoundObject)viewController.ModelItem);
                }
                Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(buffer));
                m_clipboardData = null;
            }
        }
        /// <summary>
        /// Runs only with one owner. An empty cache is filled by unpacking the clipboard under a
        /// one-step progress UI; otherwise the cached list is pasted again. Objects are applied to
        /// the owner with the Copy effect through DoActions.
        /// </summary>
        public void PasteItems()
        {
            if (m_isPasteOperation)
                return;

            // The flag blocks re-entrant paste, for example a second shortcut while the unpack
            // progress UI pumps messages. It is reset when the paste ends, also on error.
            if (SingleOwner)
            {
                m_isPasteOperation = true;
                try
                {
                    var owner = _owners[0];
                    IList children = null;

                    if (m_clipboardData == null)
                    {
                        using (new LongProcessUI(1, Strings.UnpackingClipboard, true))
                        {
                            LongProcessUI.DoStep();
                            children = ClipboardBoundObjectFactory.Unpack(Clipboard.GetDataObject());
                            m_clipboardData = children;
                        }
                    }
                    else
                    {
                        children = m_clipboardData;
                    }

                    if (children != null && children.Count > 0)
                        DoActions(owner, children, DragDropEffects.Copy);
                }
                finally
                {
                    m_isPasteOperation = false;
                }
            }
        }

        /// <summary>
        /// A transaction sequence starts only when the policy can undo; otherwise the id stays null
        /// and is still passed to rollback and commit. Cut collects each clipboard object before
        /// its delete verb runs and puts them on the clipboard only after every delete returns. Any
        /// exception rolls back and returns, and only exceptions other than cancellation are
        /// logged.
        /// </summary>
        public void DeleteOrCutItems(bool isCut)
        {
            if ((_owners.Count > 0) && SelectedItemsCount > 0)
            {
                object transactionSequenceId = null;
                if (UndoPolicy.CanUndo())
                    transactionSequenceId = UndoPolicy.BeginTransactionSequence(Strings.DeleteOperation);

                try
                {
                    var buffer = new ClipboardBoundObjectCollection();
                    foreach (var viewController in SelectedItems)
                    {

                        if ((isCut) && (viewController.ModelItem is IClipboardBoundObject))
                            buffer.Add((IClipboardBoundObject)viewController.ModelItem);

                        viewController.DoVerb(ViewController.DeleteVerbId);
                    }

                    if (isCut)
                    {
                        Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(buffer));
                        m_clipboardData = null;
                    }
                }
                catch (OperationCanceledException)
                {
                    UndoPolicy.RollbackTransactionSequence(transactionSequenceId);
                    return;
                }
                catch (Exception exception)
                {
                    UndoPolicy.RollbackTransactionSequence(transactionSequenceId);
                    Log.TraceWarning(ObjectModelLog.Trace, exception, this);
                    return;
                }

                UndoPolicy.CommitTransactionSequence(transactionSequenceId);
            }
        }

        public void SetShowTypes(Type[] types)
        {
            // Takes effect on the next LoadModelItems, which filters the tabs with it.
            _showTypes = types;
        }

        /// <summary>
        /// For an ObjectTreeNode the filter comes from the stored object's type when the node is a
        /// TaggedObjectHolderTreeNode, else from the node's own type. When no tab matches, FindTab
        /// returns false and nothing is selected. FindTab switches the page itself, which fires
        /// TabControl_SelectedPageChanged.
        /// </summary>
        public void SelectItem(object item)
        {
            if (_selectedProcess)
                return;
            _selectedProcess = true;
            try
            {
                if (item != null)
                {
                    Filter filter;

                    if (item is ObjectTreeNode)
                    {
                        var treeNode = item as ObjectTreeNode;
                        var treeNodeType = treeNode.Owner.GetType();

                        var taggedObjectHolder = treeNode as TaggedObjectHolderTreeNode;
                        filter = Filter.GetFilter(taggedObjectHolder != null ? taggedObjectHolder.StoredObject.GetType() : item.GetType());
                    }
                    else
                    {
                        var type = item.GetType();
                        filter = Filter.GetFilter(type);
                    }

                    if (filter != null)
                    {
                        if (!FindTab(filter))
                            return;

                        if (Filter != filter)
                            Filter = filter;

                        var page = m_tabControl.SelectedPage;
                        if (page != null)
                        {
                            SelectItemInternal(item);
                        }
                    }
                }
            }
            finally
            {
                _selectedProcess = false;
            }
        }

        /// <summary>
        /// Only a refresh of the settings with the active id changes anything; the refreshed object
        /// itself then becomes active.
        /// </summary>
        private void RefreshSettings(object element)
        {
            var sortFilterSettings = element as SortFilterSettings;
            if (sortFilterSettings == null)
            {
                return;
            }

            if (_activeSortFilterConfigure != null && sortFilterSettings.Id == _activeSortFilterConfigure.Id)
            {
                SetActiveSettings(sortFilterSettings);
            }
        }

        /// <summary>
        /// Runs after the dropdown was rebuilt without the removed settings. If the active id is
        /// still listed, that entry's settings become active; otherwise the default entry does.
        /// </summary>
        private void FindActiveSettings(object element)
        {
            var sortFilterSettings = element as SortFilterSettings;
            if (sortFilterSettings == null)
            {
                return;
            }

            Guid activeId = _activeSortFilterConfigure.Id;

            foreach (MenuButtonItem settingsMenuItem in _dropdownProps.Items)
            {
                var filterSettings = settingsMenuItem.Tag as SortFilterSettings;
                if (filterSettings == null)
                {
                    continue;
                }

                if (activeId == filterSettings.Id)
                {
                    SetActiveSettings(filterSettings);
                    return;
                }
            }

            SetDefaultSettings();
        }

        private void SetDefaultSettings()
        {
            // Index 0 is the default settings, because RefreshDropDownSettings always adds it
            // first.
            SetActiveSettings(_dropdownProps.Items[0].Tag);
        }

        private void SetActiveSettings(object element)
        {
            // Anything that is not SortFilterSettings, including null, leaves the current settings
            // as they are.
            var sortFilterSettings = element as SortFilterSettings;
            if (sortFilterSettings == null)
            {
                return;
            }

            _activeSortFilterConfigure = sortFilterSettings;
            _dropdownProps.Text = _activeSortFilterConfigure.Name;
            _collectionEditor.ActiveSortFilterConfigure = _activeSortFilterConfigure;
        }
        private void ClearGroupCommands()
        {
            // ToList collects the group buttons before any removal, so the toolbar collection is
            // not changed during enumeration. Handlers are detached so removed buttons no longer
            // call OnGroupCommandActivate. Items tagged with an IRebindingDragDropHelper are
            // removed next.
            var items = _toolBar.Items.Cast<ToolbarItemBase>()
                                .Where(item => item.Tag is IGroupAction)
                                .ToList();
            items.ForEach(action => action.Activate -= OnGroupCommandActivate);
            items.ForEach(_toolBar.Items.Remove);
            items.Clear();
            items.AddRange(
                _toolBar.Items.Cast<ToolbarItemBase>().Where(item => item.Tag is IRebindingDragDropHelper));
            items.ForEach(_toolBar.Items.Remove);
        }

        /// <summary>
        /// Adds one button per registered group action, and the first opens a new toolbar group.
        /// The filter's drag-drop helper is then replaced; with none registered the field becomes
        /// null. A found helper is initialized with this control and its toolbar items are
        /// appended.
        /// </summary>
        private void UpdateGroupCommands()
        {
            if (_filter == null)
            {
                return;
            }

            var isFirst = true;
            var groupActions = GroupActionRegistrator.GetGroupActions(_filter);
            foreach (IGroupAction groupAction in groupActions)
            {
                var button = new ButtonItem
                                {
                                    Icon = groupAction.Icon,
                                    ToolTipText = groupAction.ToolTip,
                                    Tag = groupAction
                                };
                button.Activate += OnGroupCommandActivate;
                _toolBar.Items.Add(button);
                button.BeginGroup = isFirst;
                if (isFirst)
                {
                    isFirst = false;
                }
            }

            _rebindingDragDropHelper = AdditionalDragDropActionRegistrator.GetDragDropAction(_filter);
            if (_rebindingDragDropHelper == null)
            {
                return;
            }
            _rebindingDragDropHelper.Initialize(this);
            var additionalDragDropActions = _rebindingDragDropHelper.GetToolbarItems();
            foreach (ToolbarItemBase addtionalAction in additionalDragDropActions)
            {
                _toolBar.Items.Add(addtionalAction);
            }
        }

        private void UpdateSortFilterConfigureButtons()
        {
            // Both sort-filter controls stay disabled until the filter has at least one sorter,
            // filter or selector registered.
            if (_filter == null)
            {
                _dropdownProps.Enabled = false;
                _sortFilterProps.Enabled = false;
                return;
            }

            SortingAction sorter = SortFilterRegistrator.GetSorter(_filter);
            FilterAction filter = SortFilterRegistrator.GetFilter(_filter);
            FilterAction selector = SortFilterRegistrator.GetSelector(_filter);
            // The buttons are turned on when any sorter, filter or selector is registered, and
            // turned off otherwise.
            if (sorter != null || filter != null || selector != null)
            {
                _dropdownProps.Enabled = true;
                _sortFilterProps.Enabled = true;
            }
            else
            {
                _dropdownProps.Enabled = false;
                _sortFilterProps.Enabled = false;
            }
        }

        private void ClearFiltresToolBar()
        {
            m_tabControl.SuspendLayout();
            // The flag stops the page changes caused by clearing from setting Filter or touching
            // _selectedItemTypes.
            _noSelectNeeded = true;
            m_tabControl.TabPages.Clear();
            _noSelectNeeded = false;
            m_tabControl.ResumeLayout(false);
        }

        static IReadOnlyState OwnerAsIReadOnlyState(ViewController viewController)
        {
            // Read-only state comes from the owner's model item; an owner whose item lacks
            // IReadOnlyState disables every edit button in UpdateUI.
            return viewController == null ? null : viewController.ModelItem as IReadOnlyState;
        }

        static IChildItemsProvider OwnerAsIChildItemsProvider(ViewController controller)
        {
            // Unlike OwnerAsIReadOnlyState, this casts the controller itself, not its model item.
            return controller == null ? null : controller as IChildItemsProvider;
        }

        void Initialize()
        {
            // Needs the controls from InitializeComponent. The context menu and handle events
            // wired here are undone in Dispose.
            _toolBar.Renderer = Shell.Instance.BarManager.ToolBarRender;
            
            m_toolBarButtonNewItem.Icon = LR.GetIcon("NewItem.ico");
            m_toolBarButtonDeleteItem.Icon = LR.GetIcon("DeleteItem.ico");
            m_toolBarButtonDown.Icon = LR.GetIcon("DownArrow.ico");
            m_toolBarButtonUp.Icon = LR.GetIcon("UpArrow.ico");
            m_toolBarButtonNewItem.ToolTipText = Strings.AddNewItem;
            m_toolBarButtonDeleteItem.ToolTipText = Strings.DeleteItem;
            m_toolBarButtonDown.ToolTipText = Strings.MoveDown;
            m_toolBarButtonUp.ToolTipText = Strings.MoveUp;
            _dropdownProps.ToolTipText = Strings.SortingFilteringTemplatesList;
            _sortFilterProps.ToolTipText = Strings.SortingFilteringTemplatesConfiguring;
            
            _collectionEditor.HandleDestroyed += DataGridViewHandleDestroyed;
            _collectionEditor.HandleCreated += DataGridViewHandleCreated;
            _collectionEditor.MouseMove += CollectionEditorOnMouseMove;
            _collectionEditor.ShowCellToolTips = false;
            _contextMenu = Shell.Instance.BarManager.CreateContextMenu(_collectionEditor);
            _contextMenu.BeforePopup += ContextMenuBeforePopup;
            _thumbnailPreview = new ThumbnailPreview();
        }

        bool CheckVerb(Verb checkedVerb)
        {
            // False for an empty selection; otherwise the verb must be enabled on every selected
            // item.
            if (SelectedItemsCount == 0)
                return false;
            return SelectedItems.Select(item => item.IsVerbEnabled(checkedVerb)).All(commandEnabled => commandEnabled);
        }

        void ClearCollectionEditor()
        {
            // Going through the property also removes the old filter's group buttons.
            Filter = null;
        }

        void UpdateUI()
        {
            // Sort-filter buttons are refreshed first, because the early return below skips
            // everything after it.
            UpdateSortFilterConfigureButtons();

            if (_owners.Count != 1 || _showChilds)
            {
                m_toolBarButtonDown.Enabled = false;
                m_toolBarButtonUp.Enabled = false;
                m_toolBarButtonDeleteItem.Enabled = false;
                m_toolBarButtonNewItem.Enabled = false;
                return;
            }

            var owner = _owners[0];
            if (OwnerAsIReadOnlyState(owner) != null)
            {
                // With the owner or the editor read-only, New and Delete are off. Up and Down are
                // still decided below, from the editor's read-only flag only.
                if (IsReadOnly || OwnerAsIReadOnlyState(owner).IsReadOnly)
                {
                    m_toolBarButtonDeleteItem.Enabled = false;
                    m_toolBarButtonNewItem.Enabled = false;
                }
                else
                {
                    if (OwnerAsIChildItemsProvider(owner) != null)
                    {
                        // New is on when the owner has a New verb for the current filter. Delete
                        // is on when the selected item allows deletion; the check below turns it
                        // off again when nothing is selected.
                        m_toolBarButtonNewItem.Enabled = OwnerAsIChildItemsProvider(owner).GetNewCommandVerbId(_filter) != Guid.Empty;
                        m_toolBarButtonDeleteItem.Enabled = SelectedItem != null && SelectedItem.IsVerbEnabled(ViewController.DeleteVerb);
                    }
                    else
                    {
                        m_toolBarButtonNewItem.Enabled = false;
                        m_toolBarButtonDeleteItem.Enabled = false;
                    }

                    if (SelectedItemsCount == 0 || SelectedItem == null)
                    {
                        m_toolBarButtonDeleteItem.Enabled = false;
                    }
                }
                if (ItemsCollection != null && (ItemsCollection is IReorderingCollection) && !IsReadOnly)
                {
                    if (_collectionEditor.SelectedItemsCount == 1)
                    {
                        // Example: with 5 items and index 4 selected, Up is on (4 > 0) and Down is
                        // off (4 < 4 fails).
                        m_toolBarButtonUp.Enabled = (_collectionEditor.FirstSelectedIndex > 0);
                        m_toolBarButtonDown.Enabled = (_collectionEditor.LastSelectedIndex < _collectionEditor.GetItemsCount() - 1);
                    }
                    else
                    {
                        m_toolBarButtonDown.Enabled = false;
                        m_toolBarButtonUp.Enabled = false;
                    }
                }
                else
                {
                    m_toolBarButtonDown.Enabled = false;
                    m_toolBarButtonUp.Enabled = false;
                }
            }
            else
            {
                m_toolBarButtonDown.Enabled = false;
                m_toolBarButtonUp.Enabled = false;
                m_toolBarButtonDeleteItem.Enabled = false;
                m_toolBarButtonNewItem.Enabled = false;
            }
        }

        void DoActions(ViewController parentObjectController, IList children, DragDropEffects effect)
        {
            // The dragged objects are grouped by the action that handles them; each action then
            // runs on its own objects under this control's undo policy.
            var objectsData = DragDropActions.ClassifyAndResolveDraggedObjects(parentObjectController.ModelItem, children, effect);

            foreach (var objectData in objectsData)
            {
                objectData.Key.DoAction(parentObjectController.ModelItem, objectData.Value, UndoPolicy);
            }
        }

        private void SetConfigures()
        {
            RefreshDropDownSettings();
            // Default settings are picked only when none are active, so current settings survive a
            // reload.
            if (_activeSortFilterConfigure == null)
                SetDefaultSettings();
        }

        private void RefreshDropDownSettings()
        {
            // The default entry, made fresh by CreateDefaultSettings on every rebuild, always
            // comes first, followed by the manager's settings in collection order.
            _dropdownProps.Items.Clear();

            AddDefaultSettings();
            LoadCollectionSettings();
        }

        private void LoadCollectionSettings()
        {
            SortFilterSettingsCollection settingsCollection = SortFilterConfigurationManager.Instance.SettingsCollection;
            foreach (SortFilterSettings settings in settingsCollection)
            {
                int index = _dropdownProps.Items.Add(settings.Name);
                var menu = _dropdownProps.Items[index];
                menu.Activate += ActivateConfigure;
                menu.Tag = settings;
            }
        }

        private void AddDefaultSettings()
        {
            SortFilterSettings settings = SortFilterConfigureHelper.CreateDefaultSettings();

            int index = _dropdownProps.Items.Add(settings.Name);
            var menu = _dropdownProps.Items[index];
            menu.Activate += ActivateConfigure;
            menu.Tag = settings;
        }
        internal void LoadModelItems(TreeNodeViewControllerTag[] selectedItems, bool showChilds)
        {
            // Tabs, filter and owners are reset before the new set is loaded. For null or empty
            // input the grid gets no owners and the active settings and dropdown are cleared, so
            // the next load picks the default again through SetConfigures.
            _showChilds = showChilds;
            ClearFiltresToolBar();
            ClearCollectionEditor();
            _owners.Clear();
            if (selectedItems == null || selectedItems.Length < 1)
            {
                _collectionEditor.ActiveSortFilterConfigure = null;
                _collectionEditor.SetOwners(new List<ViewController>(0));
                _activeSortFilterConfigure = null;
                _dropdownProps.Items.Clear();
                return;
            }
            foreach (var selectedItem in selectedItems)
            {
                if (selectedItem != null)
                    _owners.Add(selectedItem.Controller);
            }

            var supportFilters = new List<Filter>();
            // Filters from all IChildItemsProvider owners are merged; a filter already in the list
            // is skipped.
            foreach (var tag in selectedItems)
            {
                if (tag != null)
                {
                    var provider = tag.Controller as IChildItemsProvider;
                    if (provider != null)
                    {
                        foreach (var filter in provider.GetSupportedChildItems())
                        {
                            if (!supportFilters.Contains(filter))
                                supportFilters.Add(filter);
                        }
                    }
                }
            }

            Filter selectedFilter = null;
            // If several loaded items have a remembered filter, the last one in the array wins.
            foreach (var selected in selectedItems)
            {
                if (selected != null && _selectedItemTypes.ContainsKey(selected.Item.GetType()))
                    selectedFilter = _selectedItemTypes[selected.Item.GetType()];
            }
            if (supportFilters.Count == 0)
                return;
            TabPage selectedPage = null;
            SuspendLayout();

            try
            {
                foreach (var filter in supportFilters)
                {
                    // A tab is made when no show types are set or the filter is registered for one
                    // of them.
                    if (_showTypes.Length == 0 || Filter.CheckIfFilterRegistered(_showTypes, filter))
                    {
                        var page = new TabPage
                        {
                            Text = filter.Text,
                            TabImage = filter.Icon.ToBitmap(),
                            Tag = filter
                        };
                        // The first page added is the default choice, and the page of the
                        // remembered filter replaces it. Example: for filters A, B and C with B
                        // remembered, A is chosen first and then B.
                        if (selectedFilter != null && selectedFilter == filter)
                            selectedPage = page;
                        if (selectedPage == null)
                            selectedPage = page;
                        // Adding a page can select it. The flag keeps that from setting Filter;
                        // the SelectedPage assignment at the end selects the page.
                        _noSelectNeeded = true;
                        m_tabControl.TabPages.Add(page);
                        _noSelectNeeded = false;
                    }
                }
            }
            finally
            {
                ResumeLayout(false);
            }

            if (_activeSortFilterConfigure == null)
                SetConfigures();
            // The grid gets the active settings before its owners.
            _collectionEditor.ActiveSortFilterConfigure = _activeSortFilterConfigure;
            _collectionEditor.SetOwners(_owners);
            if (selectedPage != null)
                m_tabControl.SelectedPage = selectedPage;
        }

        protected override void Dispose(bool disposing)
        {
            // Undoes the subscriptions made in the constructor and Initialize, removes the context
            // menu from the bar manager, and clears the property window.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                _contextMenu.BeforePopup -= ContextMenuBeforePopup;
                SortFilterConfigurationManager.Instance.SettingsCollection.CollectionChanged -= OnSettingsCollectionChanged;
                Shell.Instance.BarManager.RemoveContextMenu(_collectionEditor, _contextMenu);
                _contextMenu.Dispose();
                if (Shell.Instance.PropertyWindow != null)
                {
                    Shell.Instance.PropertyWindow.DisplayProperty(null, false);
                }
                _thumbnailPreview.Dispose();
            }
            base.Dispose(disposing);
        }

        private void SelectItemInternal(object item)
        {
            // Nothing happens unless the item is in the grid's collection. The tab whose filter
            // equals the filter of the item's exact type is selected and becomes Filter, then the
            // item becomes the only selection.
            if (ItemsCollection != null && ItemsCollection.Contains(item))
            {
                var filter = Filter.GetFilter(item.GetType());

                foreach (TabPage tabPage in m_tabControl.TabPages)
                {
                    if (tabPage.Tag != null && filter != null && tabPage.Tag is Filter && (Filter)tabPage.Tag == filter)
                    {
                        tabPage.Select();
                        Filter = filter;
                        break;
                    }
                }

                _collectionEditor.SelectOnlyOneItem(item);
            }
        }

        private bool FindTab(Filter filter)
        {
            // The first tab whose filter equals the given one, or whose filter type is a base
            // class of its type, is selected. Example: a tab holding a base filter type matches a
            // filter of a derived type.
            foreach (TabPage tabPage in m_tabControl.TabPages)
            {
                var filterTag = tabPage.Tag as Filter;
                if (filterTag == null)
                    continue;

                Type t = filter.GetType();
                if (t.IsSubclassOf(filterTag.GetType()) || filterTag == filter)
                {
                    m_tabControl.SelectedPage = tabPage;
                    return true;
                }
            }
            return false;
        }
        public void PluralPasteItems()
        {
            // Needs one owner and at least one selected item. The clipboard is unpacked or taken
            // from the cache as in PasteItems.
            if (SingleOwner && SelectedItemsCount > 0)
            {
                if (m_isPasteOperation)
                    return;
                try
                {
                    m_isPasteOperation = true;
                    var owner = _owners[0];
                    IList children = null;
                    if (m_clipboardData == null)
                    {
                        using (new LongProcessUI(1, Strings.UnpackingClipboard, true))
                        {
                            LongProcessUI.DoStep();
                            children = ClipboardBoundObjectFactory.Unpack(Clipboard.GetDataObject());
                            m_clipboardData = children;
                        }
                    }
                    else
                    {
                        children = m_clipboardData;
                    }

                    if (children == null || children.Count <= 0) return;

                    // The sequence commits when the loop finishes. A cancelled dialog, or a
                    // quantity below 1 or a missing template, still commits an empty sequence.
                    using (var ts = TransactionSequence.Create(UndoPolicy.Current, Strings.PluralPaste))
                    {
                        using (var form = new PluralPasteForm())
                        {
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                var quantityOfElement = form.GetQuantityOfElements();
                                Template template = form.GetNameTemplate();

                                if (quantityOfElement >= 1 && template != null)
                                {
                                    var objectsData = DragDropActions.ClassifyAndResolveDraggedObjects(owner.ModelItem, children,
                                                                                                        DragDropEffects.Copy);
                                    foreach (var objectData in objectsData)
                                    {
                                        bool isSuccess;
                                        // Each action copies its objects quantityOfElement times,
                                        // naming them with the template.
                                        objectData.Key.DoAction(owner.ModelItem, objectData.Value, UndoPolicy.Current, quantityOfElement, template, out isSuccess);
                                        // A failed action returns before Commit, so using disposes
                                        // the sequence uncommitted.
                                        if (!isSuccess)
                                            return;
                                    }
                                }
                            }
                        }

                        if (ts != null)
                        {
                            ts.Commit();
                        }
                    }
                    return;
                }
                catch (Exception exception)
                {
                    // Unlike the toolbar handler, failures here are logged at Error level; finally
                    // clears the paste flag either way.
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exception);
                    return;
                }
                finally
                {
                    m_isPasteOperation = false;
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the grid in virtual, full-row-select mode with drop allowed and its own row
        /// adding, deleting and clipboard copy turned off, so edits go through the toolbar, menu
        /// and handlers. It also wires the drag, selection, focus and row-removal events and fills
        /// the toolbar in display order.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CollectionEditorControl));
            m_imageList = new ImageList(components);
            m_tabControl = new TabControl();
            m_toolBarButtonDown = new ButtonItem();
            m_panel = new Panel();
            _collectionEditor = new CollectionEditorDataGridView();
            NumberColumn = new DataGridViewTextImageColumn();
            NameColumn = new DataGridViewTextBoxColumn();
            m_idColumn = new ColumnHeader();
            m_nameColumn = new ColumnHeader();
            _toolBar = new ToolBar();
            m_toolBarButtonNewItem = new ButtonItem();
            m_toolBarButtonDeleteItem = new ButtonItem();
            m_toolBarButtonUp = new ButtonItem();
            _sortFilterProps = new ButtonItem();
            _dropdownProps = new DropDownMenuItem();
            m_toolbarSortFilterPropsBtn = new ButtonItem();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            m_panel.SuspendLayout();
            ((ISupportInitialize)_collectionEditor).BeginInit();
            SuspendLayout();
            // 
            // m_imageList
            // 
            m_imageList.ColorDepth = ColorDepth.Depth24Bit;
            resources.ApplyResources(m_imageList, "m_imageList");
            m_imageList.TransparentColor = Color.Transparent;
            // 
            // m_tabControl
            // 
            resources.ApplyResources(m_tabControl, "m_tabControl");
            m_tabControl.Name = "m_tabControl";
            m_tabControl.Renderer = new TD.SandDock.Rendering.WhidbeyRenderer();
            m_tabControl.SelectedPageChanged += TabControl_SelectedPageChanged;
            // 
            // m_toolBarButtonDown
            // 
            m_toolBarButtonDown.Enabled = false;
            // 
            // m_panel
            // 
            m_panel.Controls.Add(_collectionEditor);
            m_panel.Controls.Add(_toolBar);
            resources.ApplyResources(m_panel, "m_panel");
            m_panel.Name = "m_panel";
            // 
            // _collectionEditor
            // 
            _collectionEditor.AllowDrop = true;
            _collectionEditor.AllowUserToAddRows = false;
            _collectionEditor.AllowUserToDeleteRows = false;
            _collectionEditor.AllowUserToOrderColumns = true;
            _collectionEditor.AllowUserToResizeRows = false;
            _collectionEditor.BackgroundColor = SystemColors.Window;
            _collectionEditor.BorderStyle = BorderStyle.Fixed3D;
            _collectionEditor.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            _collectionEditor.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            _collectionEditor.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _collectionEditor.Columns.AddRange(new DataGridViewColumn[] { NumberColumn, NameColumn });
            resources.ApplyResources(_collectionEditor, "_collectionEditor");
            _collectionEditor.Filter = null;
            _collectionEditor.IsNeedShowContextMenu = false;
            _collectionEditor.IsReadOnly = false;
            _collectionEditor.Name = "_collectionEditor";
            _collectionEditor.NeedUpdate = false;
            _collectionEditor.RowHeadersVisible = false;
            _collectionEditor.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _collectionEditor.ShowEditingIcon = false;
            _collectionEditor.VirtualMode = true;
            _collectionEditor.DragOver += OnDragOver;
            _collectionEditor.SelectionChanged += OnSelectionChanged;
            _collectionEditor.GotFocus += OnGotFocusGrid;
            _collectionEditor.DragDrop += OnDragDrop;
            _collectionEditor.RowsRemoved += OnRowsRemoved;
            _collectionEditor.ActiveSortFilterConfigure = null;
            // 
            // NumberColumn
            // 
            NumberColumn.DefaultHeaderCellType = typeof(DataGridViewSortFilterColumnHeaderCell);
            NumberColumn.EnabledSortingFiltering = false;
            NumberColumn.FillWeight = 40.60913F;
            resources.ApplyResources(NumberColumn, "NumberColumn");
            NumberColumn.Name = "NumberColumn";
            NumberColumn.ReadOnly = true;
            NumberColumn.Resizable = DataGridViewTriState.True;
            NumberColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // NameColumn
            // 
            NameColumn.FillWeight = 159.3908F;
            resources.ApplyResources(NameColumn, "NameColumn");
            NameColumn.Name = "NameColumn";
            // 
            // m_idColumn
            // 
            resources.ApplyResources(m_idColumn, "m_idColumn");
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(m_nameColumn, "m_nameColumn");
            // 
            // _toolBar
            // 
            _toolBar.Guid = new Guid("1d72cf5e-64a0-4fe3-87b3-221c9cbd26da");
            _toolBar.ImageList = m_imageList;
            resources.ApplyResources(_toolBar, "_toolBar");
            _toolBar.Items.AddRange(new ToolbarItemBase[] {
                m_toolBarButtonNewItem,
                m_toolBarButtonDeleteItem,
                m_toolBarButtonUp,
                m_toolBarButtonDown,
                _sortFilterProps,
                _dropdownProps});
            _toolBar.Name = "_toolBar";
            _toolBar.ButtonClick += ToolBar_ButtonClick;
            // 
            // m_toolBarButtonNewItem
            // 
            m_toolBarButtonNewItem.Enabled = false;
            resources.ApplyResources(m_toolBarButtonNewItem, "m_toolBarButtonNewItem");
            // 
            // m_toolBarButtonDeleteItem
            // 
            m_toolBarButtonDeleteItem.Enabled = false;
            resources.ApplyResources(m_toolBarButtonDeleteItem, "m_toolBarButtonDeleteItem");
            // 
            // m_toolBarButtonUp
            // 
            m_toolBarButtonUp.BeginGroup = true;
            m_toolBarButtonUp.Enabled = false;
            resources.ApplyResources(m_toolBarButtonUp, "m_toolBarButtonUp");
            // 
            // _sortFilterProps
            // 
            _sortFilterProps.BeginGroup = true;
            _sortFilterProps.Icon = (Icon)resources.GetObject("_sortFilterProps.Icon");
            _sortFilterProps.Activate += OnSortFilterConfigureClick;
            // 
            // _dropdownProps
            // 
            _dropdownProps.BeforePopup += FiltersConfigureBeforePopup;
            // 
            // m_toolbarSortFilterPropsBtn
            // 
            m_toolbarSortFilterPropsBtn.BeginGroup = true;
            m_toolbarSortFilterPropsBtn.Icon = (Icon)resources.GetObject("m_toolbarSortFilterPropsBtn.Icon");
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.FillWeight = 179.6954F;
            resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // CollectionEditorControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_panel);
            Controls.Add(m_tabControl);
            Name = "CollectionEditorControl";
            m_panel.ResumeLayout(false);
            ((ISupportInitialize)_collectionEditor).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
