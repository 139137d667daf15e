/*
 * Shows the active editor's selection in a property grid hosted in a dockable shell window, with
 * extra tab pages chosen per object type. When the active editor changes, the window moves its
 * selection hooks to the new editor. Each selection change restarts a 100 ms timer, and its tick
 * passes the editor's selected items to DisplayPropertyInternal. That method drops earlier
 * PropertyChanged subscriptions, then shows one object, one group of objects, or several groups,
 * picking tab pages from the registered and excluded tab tables. PropertyChanged events from shown
 * objects trigger a debounced grid refresh, a freeze counter defers display requests, and with
 * several objects selected the per-object commits are grouped into one undo sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TD.SandDock;
using TD.SandDock.Rendering;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.InterfaceProvider
{
    /// <summary>
    /// Acts as the grid's ISite and service provider, which is how the grid reaches ShellUIService,
    /// and as the grid's transaction manager for multi-object undo.
    /// </summary>
    class PropertyWindow : System.Windows.Forms.Form, IPropertyWindow, System.ComponentModel.ISite, System.IServiceProvider, ITransactionManager
    {
        #region members
        
        /// <summary>
        /// Maps an object's exact Type to an ArrayList of tab page types hidden for it; CreateTabs
        /// looks it up by the object's own type only, never by a base type.
        /// </summary>
        private readonly Hashtable _hashExcludeTabs = new Hashtable();
        /// <summary>
        /// Maps an object type to an ArrayList of tab page types; CreateTabs matches a key equal to
        /// the object's type or to any of its base types, and uses the first match the Hashtable
        /// enumeration yields.
        /// </summary>
        private readonly Hashtable _hashTabs = new Hashtable();
        /// <summary>
        /// Objects shown through a multi-selection, each possibly subscribed to; RemoveAll
        /// unsubscribes every entry and empties the list before the next display.
        /// </summary>
        private readonly ArrayList _objectList = new ArrayList();
        /// <summary>
        /// Each PropertyChanged event restarts this timer, so a burst of changes produces a single
        /// grid refresh 100 ms after the last one.
        /// </summary>
        private readonly System.Windows.Forms.Timer _refreshTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Debounces the active editor's selection changes the same way, so rapid reselection is
        /// shown once.
        /// </summary>
        private readonly System.Windows.Forms.Timer _refreshAfterSelectObjectTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Holds only the latest display request made while frozen; a newer request replaces an
        /// older one.
        /// </summary>
        private readonly FrizedDisplayProperty _frizedDisplayProperty = new FrizedDisplayProperty();
        /// <summary>
        /// Tab page instances made by ShowUsedTabs, searched before a new page is created;
        /// HideUnusedTabs drops a page from here when it takes it out of the control.
        /// </summary>
        private readonly IList<TD.SandDock.TabPage> _usedTabPages = new List<TD.SandDock.TabPage>();

        /// <summary>
        /// Cleared in Dispose, so the next Instance access builds a fresh window.
        /// </summary>
        private static PropertyWindow _istance;
        private List<System.Type> _defaultTabsList;
        /// <summary>
        /// Nesting depth of Frozen; above zero, display requests are stored instead of shown and
        /// refresh ticks do nothing.
        /// </summary>
        private int _freezedCount;

        /// <summary>
        /// Object the tabs were last built for; CreateTabs skips rebuilding when given the same
        /// reference again.
        /// </summary>
        private object _lastObject;
        /// <summary>
        /// The single object shown by DisplayObjectProperty; its PropertyChanged subscription is
        /// removed before another object takes its place and by RemoveAll.
        /// </summary>
        private object _oldOject;
        private ShellPropertyGrid _propertyGrid;
        private TD.SandDock.TabControl _tabControlOfProperties;
        /// <summary>
        /// Shell window that hosts this form, created on the first ShowWindow(true).
        /// </summary>
        private IWnd _wnd;

        private static readonly object SyncRoot = new object();

        /// <summary>
        /// DoCommit calls counted since the current undo sequence opened; reaching the number of
        /// selected objects means every object's change has been recorded.
        /// </summary>
        private int _countUndoRedoTransactions;
        /// <summary>
        /// Token from BeginTransactionSequence, handed back on commit or rollback.
        /// </summary>
        private object _undoId;

        #endregion

        public PropertyWindow()
        {            
            InitializeComponent();
            // The grid and tab control are created here, so this must run before the grid's events
            // are hooked below.
            InitControls();

            // Hands this window, as ITransactionManager, to PropertyGridTransactionManager so
            // DoCommit and DoCancel are called around grid edits.
            PropertyGridTransactionManager.TransactionManager(this);

            _propertyGrid.SelectedObjectsChanged += PropertyGrid_SelectedObjectsChanged;
            _propertyGrid.PropertyValueChanged += OnPropertyGrid_PropertyValueChanged;
            EditorManager.Instance.EditorChanging += EditorManager_BeforeEditorChange;
            EditorManager.Instance.EditorChanged += EditorManager_AfterEditorChanged;
            
            _refreshTimer.Interval = 100;
            _refreshTimer.Tick += OnRefreshTimer;
            _refreshAfterSelectObjectTimer.Interval = 100;
            _refreshAfterSelectObjectTimer.Tick += Editor_AfterSelect;
            // The window is made on first use, often after an editor became active: it takes that editor as EditorChanged would.
            EditorManager_AfterEditorChanged(this, null);
        }
        #region ITransactionManager Members

        /// <summary>
        /// Works only when more than one object is selected. The first call opens an undo sequence
        /// named after the property and later calls only count. Example: editing a property with
        /// three objects selected gives three calls and a count of 3; the following
        /// PropertyValueChanged sees 3 equal to the selection length and commits, so a single undo
        /// step reverts all three objects.
        /// </summary>
        public void DoCommit(string propertyName)
        {
            if(!CanMultiUndoRedoTransaction())
            {
                return;
            }

            if (_countUndoRedoTransactions == 0)
            {
                _undoId = Ralvatix.Tools.UndoServices.UndoPolicy.Current.BeginTransactionSequence("Измнение свойства: " + propertyName);
            }

            _countUndoRedoTransactions++;
        }

        /// <summary>
        /// Rolls back only once the count has reached the number of selected objects; with one
        /// object selected the count stays 0 and nothing is rolled back here.
        /// </summary>
        public void DoCancel()
        {
            if (_countUndoRedoTransactions == _propertyGrid.SelectedObjects.Length)
            {
                CancelTransaction();
            }
        }

        private bool CanMultiUndoRedoTransaction()
        {
            return _propertyGrid.SelectedObjects != null && _propertyGrid.SelectedObjects.Length > 1;
        }

        /// <summary>
        /// Closes the sequence opened by DoCommit once every selected object has reported its
        /// change.
        /// </summary>
        private void OnPropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (_countUndoRedoTransactions == _propertyGrid.SelectedObjects.Length)
            {
                CommitTransaction();
            }
        }

        /// <summary>
        /// Both fields are reset so the next DoCommit opens a new sequence.
        /// </summary>
        private void CancelTransaction()
        {
            Ralvatix.Tools.UndoServices.UndoPolicy.Current.RollbackTransactionSequence(_undoId);
            _undoId = null;
            _countUndoRedoTransactions = 0;
        }

        /// <summary>
        /// As in CancelTransaction, the reset lets the next edit start its own undo step.
        /// </summary>
        private void CommitTransaction()
        {
            Ralvatix.Tools.UndoServices.UndoPolicy.Current.CommitTransactionSequence(_undoId);
            _undoId = null;
            _countUndoRedoTransactions = 0;
        }

        #endregion
        #region Complex Selection
        /// <summary>
        /// Hooked and unhooked in pairs with ActiveEditor_AfterSelected; it takes no action on the
        /// changing event.
        /// </summary>
        private void ActiveEditor_BeforeSelected(object sender, EventArgs e)
        {

        }

        private void ActiveEditor_AfterSelected(object sender, EventArgs e)
        {
            // Stopping before starting makes each selection change restart the full 100 ms delay.
            if (_refreshAfterSelectObjectTimer.Enabled )
                _refreshAfterSelectObjectTimer.Stop();
            _refreshAfterSelectObjectTimer.Start();
        }

        private void Editor_AfterSelect(object sender, EventArgs e)
        {            
            // Stopping first makes the timer one-shot per burst of selection changes.
            _refreshAfterSelectObjectTimer.Stop();
            if (EditorManager.Instance.ActiveEditor == null)
            {
                return;
            }

            IEditor activeEditor = EditorManager.Instance.ActiveEditor.Editor;

            if (activeEditor == null)
            {
                return;
            }

            // Reads the selection through PropertyGridContext.Instance and shows it with
            // PropertyChanged tracking on.
            DisplayPropertyInternal(activeEditor.GetSelectedItems(PropertyGridContext.Instance), true);
        }
        #endregion
        #region Transparency Selection
        /// <summary>
        /// Unhooks the editor that is about to lose the active state;
        /// EditorManager_AfterEditorChanged then hooks the new one, so only one editor feeds this
        /// window at a time.
        /// </summary>
        private void EditorManager_BeforeEditorChange(object sender, EditorManagerEventArgs e)
        {
            if (EditorManager.Instance.ActiveEditor == null)
            {
                return;
            }

            IEditor activeEditor = EditorManager.Instance.ActiveEditor.Editor;

            if (activeEditor == null)
            {
                return;
            }

            activeEditor.SelectedItemChanging -= ActiveEditor_BeforeSelected;
            activeEditor.SelectedItemChanged -= ActiveEditor_AfterSelected;
        }

        private void EditorManager_AfterEditorChanged(object sender, EditorManagerEventArgs e)
        {
            // With no active editor, the grid is emptied and every subscription dropped.
            if (EditorManager.Instance.ActiveEditor == null || EditorManager.Instance.ActiveEditor.Editor == null)
            {
                RemoveAll();
                return;
            }

            IEditor activeEditor = EditorManager.Instance.ActiveEditor.Editor;

            activeEditor.SelectedItemChanging += ActiveEditor_BeforeSelected;
            activeEditor.SelectedItemChanged += ActiveEditor_AfterSelected;

            // Shows the new editor's selection at once, without the selection timer's delay.
            DisplayPropertyInternal(activeEditor.GetSelectedItems(PropertyGridContext.Instance), true);
        }
        #endregion
        #region IPropertyWindow Members

        /// <summary>
        /// Returns null whenever the shell is in run-time mode; otherwise builds the window once,
        /// with double-checked locking on SyncRoot.
        /// </summary>
        public static PropertyWindow Instance
        {
            get
            {
                if (Shell.Instance.RunTime)
                {
                    return null;
                }

                if (_istance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_istance == null)
                            _istance = new PropertyWindow();
                    }
                }

                return _istance;
            }
        }

        /// <summary>
        /// True only when the host window exists, is visible, belongs to a layout system and is not
        /// collapsed. The host is cast to DockControl, so the shell must create one.
        /// </summary>
        public bool Displayed
        {
            get
            {
                if (Shell.Instance.RunTime)
                {
                    return false;
                }

                if (this._wnd == null)
                {
                    return false;
                }

                if (!((Control) (DockControl)this._wnd).Visible)
                {
                    return false;
                }

                if (((DockControl)this._wnd).LayoutSystem == null)
                {
                    return false;
                }

                if (((DockControl)this._wnd).LayoutSystem.Collapsed)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Wraps the object as a one-element ComplexObject array so it takes the single-object path
        /// of DisplayPropertyInternal.
        /// </summary>
        public void DisplayProperty(object newObject, bool usePropertyChangedHandler)
        {
            DisplayPropertyInternal(new[] { new ComplexObject(new[] { newObject }) }, usePropertyChangedHandler);
        }

        /// <summary>
        /// Gets or sets whether displaying of newly selected objects is postponed.
        /// </summary>
        public bool Frozen
        {
            get { return _freezedCount > 0; }
            // Setting true increments the counter and setting false decrements it, clamped at
            // zero. When the count reaches zero, the stored request is replayed. Example: two sets
            // of true, then requests for A and B, store only B; the first false leaves the count
            // at 1 and shows nothing, and the second false brings it to 0 and shows B.
            set
            {
                if (value)
                {
                    Interlocked.Increment(ref _freezedCount);
                }
                else
                {
                    Interlocked.Decrement(ref _freezedCount);
                    if (_freezedCount < 0)
                    {
                        _freezedCount = 0;
                    }
                    if (_freezedCount == 0 && _frizedDisplayProperty.SelectedObject != null)
                    {
                        DisplayPropertyInternal(new[] {_frizedDisplayProperty.SelectedObject},
                                                _frizedDisplayProperty.ReactToPropertyChanging);
                    }
                }
            }
        }

        /// <summary>
        /// Raised after the shell has been told about the grid's new selection.
        /// </summary>
        public event EventHandler SelectedObjectChanged;

        /// <summary>
        /// Raised with the added object as sender, not with this window.
        /// </summary>
        public event EventHandler AddObjectInvoked;

        #endregion

        #region IPropertyWindow Members

        /// <summary>
        /// Gets or sets PropertyGrid to work with
        /// </summary>
        public PropertyGrid PropertyGrid {
            get { return _propertyGrid; }
            // The setter ignores its value; the grid is always the one built in InitControls.
            set { ;}
        }

        /// <summary>
        /// register type of tab for spesific object type
        /// </summary>
        /// <param name="obj">object type that tab should to be displayed with</param>
        /// <param name="tabType">type of tab which should to be register</param>
        public bool RegisterTabType(System.Type obj, System.Type tabType)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj", Strings.ArgumentNull);                
            }

            if (tabType == null)
            {
                throw new ArgumentNullException("tabType", Strings.ArgumentNull);
            }
               

            if (!_hashTabs.ContainsKey(obj))
            {
                ArrayList arr = new ArrayList {tabType};
                _hashTabs[obj] = arr;
            }
            else
            {
                ArrayList arr = _hashTabs[obj] as ArrayList;
                if (arr != null) arr.Add(tabType);
            }

            return true;
        }

        /// <summary>
        /// exclude tab type from specific object
        /// </summary>
        /// <param name="objectType">object which tab need to be excluded from</param>
        /// <param name="tabType">tab type which need to be excluded</param>
        public void ExcludeTabType(System.Type objectType, System.Type tabType)
        {
            if (objectType == null)
            {
                throw new ArgumentNullException("objectType", Strings.ArgumentNull);
            }

            if (tabType == null)
            {
                throw new ArgumentNullException("tabType", Strings.ArgumentNull);
            }

            if (!_hashExcludeTabs.ContainsKey(objectType))
            {
                ArrayList arr = new ArrayList {tabType};
                _hashExcludeTabs[objectType] = arr;
            }
            else
            {
                ArrayList arr = _hashExcludeTabs[objectType] as ArrayList;
                if (arr != null) arr.Add(tabType);
            }
        }

        /// <summary>
        /// makes all changes which are made on property grid active(permanent)
        /// </summary>
        public void Commit()
        {
            // Only pages now in the tab control are committed; hidden pages are not.
            foreach (TD.SandDock.TabPage tab in _tabControlOfProperties.TabPages)
            {
                IPropertyTabPage iface = tab as IPropertyTabPage;
                if (iface != null)
                {
                    iface.Commit();
                }
            }
        }

        /// <summary>
        /// Show\Hide window
        /// </summary>
        /// <param name="bShow">defines if window should to be shown or not</param>
        public void ShowWindow(bool bShow)
        {
            if (bShow)
            {
                if (Displayed)
                    return;

                if (_wnd == null)
                {
                    WindowInfo windowInfo = new WindowInfo()
                                                {
                                                    CloseAction = CloseAction.HideOnly,
                                                    DockState = DockState.DockRight,
                                                    Control = Instance
                                                };
                    windowInfo.Control.Dock = DockStyle.Fill;
                    windowInfo.WindowType = WindowType.Float;
                    windowInfo.Icon = LR.GetIcon("Properties.ico").ToBitmap();
                    windowInfo.Id = new Guid("{B90737C5-103D-4c97-972D-4AC17D4F9642}");
                    _wnd = Shell.Instance.CreateWnd(windowInfo);
                }
                
                _wnd.Show();
            }
            else if (_wnd != null)
            {
                _wnd.Close();
            }
        }

        #endregion

        /// <summary>
        /// The grid's Site is this window, so its IUIService request gets a new ShellUIService on
        /// every call; other service types go to the form's own GetService.
        /// </summary>
        object System.IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IUIService))
            {
                return new ShellUIService();
            }
            return base.GetService(serviceType);
        }

        IComponent System.ComponentModel.ISite.Component => this;

        IContainer System.ComponentModel.ISite.Container => Container;

        bool System.ComponentModel.ISite.DesignMode => DesignMode;

        string System.ComponentModel.ISite.Name
        {
            get => Name;
            set => Name = value;
        }

        /// <summary>
        /// KeyPreview is on, so Escape is seen here even while the grid has focus, and it hands
        /// activation back to the active document editor.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && Shell.Instance.EditorManager.ActiveDocumentEditor != null)
            {
                Shell.Instance.EditorManager.ActiveDocumentEditor.Activate();
                e.Handled = true;
            }
            base.OnKeyDown (e);
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers on the editor manager and the active editor are removed here so they stop
            // calling into the disposed window.
            if (disposing)
            {
                if (EditorManager.Instance.ActiveEditor != null)
                {
                    IEditor activeEditor = EditorManager.Instance.ActiveEditor.Editor;
                    if (activeEditor != null)
                    {
                        activeEditor.SelectedItemChanging -= ActiveEditor_BeforeSelected;
                        activeEditor.SelectedItemChanged -= ActiveEditor_AfterSelected;
                    }
                }
                _propertyGrid.SelectedObjectsChanged -= PropertyGrid_SelectedObjectsChanged;

                EditorManager.Instance.EditorChanging -= EditorManager_BeforeEditorChange;
                EditorManager.Instance.EditorChanged -= EditorManager_AfterEditorChanged;
                this._wnd = null;
                // Clearing the singleton lets Instance build a new window later.
                _istance = null;

                if (_refreshTimer != null)
                {
                    _refreshTimer.Tick -= OnRefreshTimer;
                    _refreshTimer.Dispose();
                }

                if (_refreshAfterSelectObjectTimer != null)
                {
                    _refreshAfterSelectObjectTimer.Tick -= Editor_AfterSelect;
                    _refreshAfterSelectObjectTimer.Dispose();
                }
            }

            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        #region Event Handling

        /// <summary>
        /// Raised by any shown object; only restarts the refresh timer, so the grid is not rebuilt
        /// for every change.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            RefreshPropertyGrid();
        }


        private void RefreshPropertyGrid()
        {
            if (_refreshTimer.Enabled)
                _refreshTimer.Stop();
            _refreshTimer.Start();
        }

        /// <summary>
        /// Skips the refresh while frozen, when nothing is selected, or when the selection is a
        /// wrapper or object that reports itself read-only.
        /// </summary>
        private void OnRefreshTimer(object sender, EventArgs e)
        {
            _refreshTimer.Stop();
            if (_freezedCount > 0)
            {
                return;
            }
            if (_propertyGrid.SelectedObject == null)
            {
                return;
            }

            CustomTypeDescriptorWrapper typeDescriptor = _propertyGrid.SelectedObject as CustomTypeDescriptorWrapper;

            if (typeDescriptor != null && typeDescriptor.IsReadOnly)
            {
                return;
            }

            IReadOnlyState readOnlyState = _propertyGrid.SelectedObject as IReadOnlyState;

            if (readOnlyState != null && readOnlyState.IsReadOnly)
            {
                return;
            }
            
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// The shell is notified before this window's own listeners.
        /// </summary>
        private void PropertyGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            ShellImp.Instance.RaiseOnDisplayProperty(_propertyGrid.SelectedObject);
            if (SelectedObjectChanged != null)
                SelectedObjectChanged(this, System.EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Remembers the active editor and activates it again if it changed during the update.
        /// RemoveAll runs first so earlier subscriptions are gone. One ComplexObject takes the
        /// single path; zero or several go to DisplayArrayObjectsProperty, and with zero the grid
        /// gets an empty selection and the tracked objects are reset.
        /// </summary>
        private void DisplayPropertyInternal(ComplexObject[] newObjects, bool usePropertyChangedHandler)
        {
            IWnd old = ShellImp.Instance.ActiveEditor;
            RemoveAll();

            if (newObjects.Length == 1)
            {
                DisplayObjectProperty(newObjects[0], usePropertyChangedHandler);
            }
            else
            {
                DisplayArrayObjectsProperty(newObjects);
            }

            if (newObjects.Length == 0)
            {
                _oldOject = null;
                _lastObject = null;
            }
            if(old != ShellImp.Instance.ActiveEditor)
                old.Activate();
        }

        /// <summary>
        /// An empty group leaves the grid as RemoveAll cleared it. While frozen the request is only
        /// stored. Otherwise a stale stored request is discarded and groups of several objects go
        /// to DisplayPropertyArray.
        /// </summary>
        private void DisplayObjectProperty(ComplexObject newObject, bool usePropertyChangedHandler)
        {
            if (newObject.Objects.Count == 0)
            {
                return;
            }

            if (_freezedCount > 0)
            {
                _frizedDisplayProperty.SelectedObject = newObject;
                _frizedDisplayProperty.ReactToPropertyChanging = usePropertyChangedHandler;
                return;
            }

            _frizedDisplayProperty.Clear();

            // If there is more than one object in array, then call DisplayPropertyArray and return
            if (newObject.Objects.Count > 1)
            {
                DisplayPropertyArray(newObject.Objects);
                return;
            }

            object currentObject = newObject.Objects[0];

            // Create tabs
            CreateTabs(currentObject);

            // Objects that already describe their own properties are given to the grid as they
            // are; others are wrapped. The grid and the tab pages each receive their own wrapper
            // instance.
            if (currentObject == null)
            {
                _propertyGrid.SelectedObject = currentObject;
                SetSelectedObject(currentObject);
            }
            else if (currentObject is ICustomTypeDescriptor)
            {
                _propertyGrid.SelectedObject = currentObject;
                SetSelectedObject(currentObject);
            }
            else
            {
                _propertyGrid.SelectedObject = new CustomTypeDescriptorWrapper(currentObject);
                SetSelectedObject(new CustomTypeDescriptorWrapper(currentObject));
            }

            // Only one object is subscribed through this path, so the previous one is released
            // before the new one is hooked.
            if (_oldOject != null)
                UnAdvisePropertyChangedHandler(_oldOject);
            if (usePropertyChangedHandler && currentObject != null)
                AdvisePropertyChangedHandler(currentObject);
            _oldOject = currentObject;
            RaiseAddObjectInvoked(currentObject);
        }

        /// <summary>
        /// Walks the objects from last to first; each AddObject appends to _objectList and gives
        /// the grid a fresh wrapper over the whole list. Example: for A, B, C the list ends as C,
        /// B, A, and the tabs and tab pages end up on A, the first item.
        /// </summary>
        private void DisplayPropertyArray(ICollection array)
        {
            ArrayList arrayList = new ArrayList(array);

            for (int i = arrayList.Count - 1; i > -1; i--)
            {
                AddObject(arrayList[i], true);
                SetSelectedObject(arrayList[i]);

            }
            CreateTabs(arrayList[0]);
        }

        /// <summary>
        /// Each ComplexObject becomes one collection wrapper over its objects, and the grid shows
        /// these wrappers side by side. Every non-null object is subscribed and kept in _objectList
        /// so RemoveAll can release it. The tab pages receive the wrapper array itself.
        /// </summary>
        private void DisplayArrayObjectsProperty(ComplexObject[] objects)
        {
            object[] complexProps = new object[objects.Length];
            for (int j = 0; j < objects.Length; j++)
            {
                ArrayList objectList = objects[j].Objects;
                foreach (object obj in objectList)
                {
                    if (obj != null)
                    {
                        AdvisePropertyChangedHandler(obj);
                        _objectList.Add(obj);
                    }
                }
                complexProps[j] = new CustomTypeDescriptorWrapperForObjectCollection(objectList, false, new ExcludeUniquePropertiesStrategyForObjectCollecton() );    
            }
            _propertyGrid.SelectedObjects = complexProps;
            SetSelectedObject(complexProps);
        }

        /// <summary>
        /// A null object leaves only the default tabs and forgets the last object. An object whose
        /// ToString equals that host design name leaves the tabs as they are, and the same
        /// reference as last time is skipped. Otherwise the first registered type that matches
        /// supplies its tabs, minus those excluded for the exact type. The grid's document-scope
        /// property tabs are cleared and the defaults used when nothing matches or every registered
        /// tab is excluded.
        /// </summary>
        private void CreateTabs(object currentObject)
        {
            if (currentObject == null)
            {
                HideUnusedTabs(DefaultTabsList);
                _lastObject = null;
                return;

            }

            if (currentObject.ToString() == "Ralvatix.GraphicEngine.HostDesign")
            {
                return;

            }

            if (currentObject == _lastObject)
            {
                return;
            }

            _lastObject = currentObject;
            bool bUseDefaultTabs = false;

            if (_hashTabs != null)
            {
                System.Type currentObjectType = currentObject.GetType();
                foreach (System.Type objType in _hashTabs.Keys)
                {
                    // IsSubclassOf is true only for strict base types, so a key equal to the
                    // object's own type is matched separately.
                    if (currentObjectType == objType || currentObjectType.IsSubclassOf(objType))
                    {
                        List<System.Type> listTabsForObject = new List<System.Type>();

                        ArrayList listTabs = (ArrayList)_hashTabs[objType];
                        foreach (System.Type tabType in listTabs)
                        {
                            // if no exclude tabs for this object type or the tab was not in exclusion list
                            if (!_hashExcludeTabs.ContainsKey(currentObjectType) || 
                                            !((ArrayList) _hashExcludeTabs[currentObjectType]).Contains(tabType))
                            {
                                // Despite its name, this flag is set when a registered tab
                                // survives exclusion, and it stops the fallback to the default
                                // tabs.
                                bUseDefaultTabs = true;
                                listTabsForObject.Add(tabType);
                            }
                        }
                        // Tabs not in this list are removed, including PrimaryPropertyTabPage,
                        // which holds the grid, unless it was registered for the type.
                        SetTabs(listTabsForObject);
                        break;
                    }
                }
            }
            if (!bUseDefaultTabs)
            {
                _propertyGrid.PropertyTabs.Clear(PropertyTabScope.Document);
                SetTabs(DefaultTabsList);
            }
        }

        #endregion

        #region Liitle helpers

        /// <summary>
        /// Accepts null, unlike AdvisePropertyChangedHandler. A new delegate over the same target
        /// and method compares equal, so it removes the one added earlier.
        /// </summary>
        private void UnAdvisePropertyChangedHandler(Object currentObject)
        {
            if (currentObject == null)
            {
                return;
            }

            // Wrapped objects are unwrapped, so the handler is removed from the same object
            // AdvisePropertyChangedHandler hooked.
            IObjectWrapper objWrap = currentObject as IObjectWrapper;
            if (objWrap != null)
                currentObject = objWrap.Unwrap;

            System.Type cType = currentObject.GetType();
            EventInfo[] currentEvents = cType.GetEvents();
            foreach (EventInfo currentEvent in currentEvents)
            {
                // Find EventHandlers and remove them
                if (currentEvent.EventHandlerType == typeof (PropertyChangedEventHandler))
                {
                    currentEvent.RemoveEventHandler(currentObject,
                                                    new PropertyChangedEventHandler(OnPropertyChangedHandler));
                }
            }
        }

        /// <summary>
        /// Hooks every public event of the object's type whose handler type is
        /// PropertyChangedEventHandler, found by reflection. Callers must pass a non-null object.
        /// </summary>
        private void AdvisePropertyChangedHandler(Object currentObject)
        {
            IObjectWrapper objWrap = currentObject as IObjectWrapper;
            if (objWrap != null)
                currentObject = objWrap.Unwrap;

            System.Type cType = currentObject.GetType();
            EventInfo[] currentEvents = cType.GetEvents();
            foreach (EventInfo currentEvent in currentEvents)
            {
                // Find EventHandlers and add them
                if (currentEvent.EventHandlerType == typeof (PropertyChangedEventHandler))
                {
                    currentEvent.AddEventHandler(currentObject, new PropertyChangedEventHandler(OnPropertyChangedHandler));
                }
            }
        }

        /// <summary>
        /// Releases the multi-selection objects and the single object, then clears the grid, so no
        /// earlier object can still restart the refresh timer.
        /// </summary>
        private void RemoveAll()
        {
            foreach (object obj in _objectList)
            {
                UnAdvisePropertyChangedHandler(obj);
            }

            _objectList.Clear();
            _propertyGrid.SelectedObject = null;

            if (_oldOject != null)
            {
                UnAdvisePropertyChangedHandler(_oldOject);
                _oldOject = null;
            }
        }

        /// <summary>
        /// The grid always shows the whole accumulated list, not just the object being added.
        /// </summary>
        private void AddObject(object obj, bool usePropertyChangedHandler)
        {
            if (obj == null)
            {
                return;
            }

            this._objectList.Add(obj);
            _propertyGrid.SelectedObject = new CustomTypeDescriptorWrapperForObjectCollection(this._objectList);
            
            if(usePropertyChangedHandler)
                AdvisePropertyChangedHandler(obj);
            CreateTabs(obj);
            SetSelectedObject(obj);
            RaiseAddObjectInvoked(obj);
        }

        private void RaiseAddObjectInvoked(object obj)
        {
            if (AddObjectInvoked != null)
                AddObjectInvoked(obj, EventArgs.Empty);
        }

        #endregion

        #region Tab functions
        /// <summary>
        /// Hides and deletes all unused tabs (which are not in tab list)
        /// </summary>
        /// <param name="tabsList">list of tabs which should be shown</param>
        private void SetTabs(IEnumerable<System.Type> tabsList)
        {
            // New pages are added before unused ones are removed, so the pages that stay are never
            // taken out and put back.
            ShowUsedTabs(tabsList);
            HideUnusedTabs(tabsList);
        }

        /// <summary>
        /// The type needs a public parameterless constructor; a type that is not a TabPage gives
        /// null.
        /// </summary>
        private static TD.SandDock.TabPage CreatTabPage(System.Type tabType)
        {
            return Activator.CreateInstance(tabType) as TD.SandDock.TabPage;
        }

        /// <summary>
        /// Matches the exact page type only; a subclass page is not found.
        /// </summary>
        private TD.SandDock.TabPage GetTab(System.Type tabType)
        {
            foreach (TD.SandDock.TabPage page in _tabControlOfProperties.TabPages)
            {
                if (page.GetType() == tabType)
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>
        /// Built once and holds only PrimaryPropertyTabPage, the page that contains the grid.
        /// </summary>
        private IList<System.Type> DefaultTabsList
        {
            get
            {
                if (_defaultTabsList == null)
                {
                    _defaultTabsList = new List<System.Type>();

                    System.Type primTabPageType = typeof(PrimaryPropertyTabPage);
                    _defaultTabsList.Add(primTabPageType);
                }
                return _defaultTabsList;
            }
        }

        /// <summary>
        /// Adds and sets a tab page as active 
        /// </summary>
        /// <param name="tabsList">A list of tabs</param>
        private void ShowUsedTabs(IEnumerable<System.Type> tabsList)
        {
            // Types are sorted by EditorSortIndexComparer, and those not implementing
            // IPropertyTabPage are skipped. Pages already in the control stay where they are, and
            // missing ones are appended in sorted order.
            _tabControlOfProperties.SuspendLayout();
            List<System.Type> tabs = new List<System.Type>(tabsList);
            tabs.Sort(new EditorSortIndexComparer<System.Type>());

            foreach (System.Type tabType in tabs)
            {
                
                if (typeof(IPropertyTabPage).IsAssignableFrom(tabType))
                {
                    TD.SandDock.TabPage tab = GetTab(tabType);
                    if (tab == null)
                    {
                        foreach (TD.SandDock.TabPage tmptab in _usedTabPages)
                        {
                            if (tmptab.GetType() == tabType)
                            {
                                tab = tmptab;
                                break;
                            }
                        }

                        if(tab == null)
                        {
                            tab = CreatTabPage(tabType);
                            if (!this._usedTabPages.Contains(tab))
                            {
                                this._usedTabPages.Add(tab);
                            }
                        }

                        _tabControlOfProperties.TabPages.Add(tab);
                    }
                }

            }
            _tabControlOfProperties.ResumeLayout(false);
        }

        /// <summary>
        /// hides and deletes all unused tabs (which are not in visible tab's list)
        /// <param name="tabsList">a list of visible tabs</param>
        /// </summary>
        private void HideUnusedTabs(IEnumerable<System.Type> tabsList)
        {
            // For each page the inner loop leaves tabUsed true only if a type matches; with an
            // empty list it stays false, so every page is removed.
            bool tabUsed = false;

            // A copy: pages are removed on the way (Mono's page collection does not enumerate a copy as .NET's does).
            foreach (TD.SandDock.TabPage page in new ArrayList(_tabControlOfProperties.TabPages))
            {
                System.Type pageType = page.GetType();
                foreach (System.Type tabType in tabsList)
                {
                    if (pageType == tabType)
                    {
                        tabUsed = true;
                        break;
                    }
                    tabUsed = false;
                }

                if (!tabUsed)
                {
                    if (this._usedTabPages.Contains(page))
                    {
                        _usedTabPages.Remove(page);
                    }
                    _tabControlOfProperties.SuspendLayout();
                    _tabControlOfProperties.TabPages.Remove(page);
                    IPropertyTabPage tab = page as IPropertyTabPage;
                    if (tab != null)
                    {
                        // A removed page's selection is cleared so it holds no reference to the
                        // shown object.
                        tab.SelectedObject = null;
                    }
                    _tabControlOfProperties.ResumeLayout(false);
                }
            }
        }

        /// <summary>
        /// Only pages now in the control are updated; removed pages keep the null they were given.
        /// </summary>
        private void SetSelectedObject(Object obj)
        {
            foreach (TD.SandDock.TabPage page in _tabControlOfProperties.TabPages)
            {
                IPropertyTabPage propPage = page as IPropertyTabPage;
                if (propPage != null)
                {
                    propPage.SelectedObject = obj;
                }
            }
        }

        #endregion
        #region UI inits

        private void InitControls()
        {
            // The grid's Site is this window, so it gets services through
            // System.IServiceProvider.GetService above.
            ClientSize = new Size(280, 394);
            DockPadding.Bottom = 3;
            DockPadding.Top = 3;
            this.Icon = (Icon)LR.GetObject("icoProperty");
            this.Name = "DummyPropertyWindow";
            KeyPreview = true;
            AutoScaleBaseSize = new Size(5, 13);

            
            _propertyGrid = new ShellPropertyGrid
                               {
                                   Dock = DockStyle.Fill,
                                   PropertySort = PropertySort.Categorized,
                                   Site = this
                               };


            // The grid lives on the one initial page, so hiding PrimaryPropertyTabPage hides the
            // grid too.
            PrimaryPropertyTabPage page = new PrimaryPropertyTabPage { Dock = DockStyle.Fill };
            page.Controls.Add(_propertyGrid);
            _tabControlOfProperties = new TD.SandDock.TabControl
                                          {
                                              Renderer = new WhidbeyRenderer(),
                                              Dock = DockStyle.Fill
                                          };

            _tabControlOfProperties.TabPages.Add(page);
            Controls.Add(_tabControlOfProperties);
        }

        /// <summary>
        /// Applies the form's stored resources, then makes it a sizable tool window.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyWindow));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            Name = "PropertyWindow";
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Holds the display request replayed when Frozen returns to false: the group to show and
        /// whether to track its PropertyChanged events.
        /// </summary>
        private class FrizedDisplayProperty
        {
            public ComplexObject SelectedObject { get; set; }

            public void Clear()
            {
                SelectedObject = null;
            }

            public bool ReactToPropertyChanging { get; set; }
        }

    }
}
