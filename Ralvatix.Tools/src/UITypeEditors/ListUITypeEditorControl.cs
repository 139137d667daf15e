/*
 * A WinForms control edits an object that it treats as an IList. A list box shows one row per list
 * entry, a PropertyGrid edits the selected entry, and a toolbar plus a right-click menu add,
 * remove, copy and paste entries. Each add, remove or paste changes the list and the list box at
 * the same index, so rows stay aligned with entries by position, then refreshes button states and
 * raises ValueChangedEvent. Entry names come from the ItemType whose Type equals the entry's exact
 * runtime type. A timer polls the clipboard to decide whether paste is offered, and the Load
 * handler fills the list box and starts that timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UITypeEditors
{
    /// <summary>
    /// UserControl for the UI editor of a list-of-data-types field.
    /// </summary>
    public class ListUITypeEditorControl : UserControl
    {
        /// <summary>
        /// Owns the context menu strip, image list and clipboard timer, which Dispose releases
        /// through it.
        /// </summary>
        private IContainer components;

        private ToolBar _tbItems;
        private ImageList _images;
        private SplitContainer _vertSplit;
        private Label _lbItems;
        private ListBox _lbxItems;
        private ToolBarButton _tbbItemsNew;
        private ToolBarButton _tbbItemsSep;
        private ToolBarButton _tbbItemsCopy;
        private ToolBarButton _tbbItemsPaste;
        private ToolBarButton _tbbItemsRemove;
        private PropertyGrid _properties;
        private ToolBarButton _tbbItemsSep2;
        private ContextMenu _menuItemTypes;
        private Timer _clipboardTimer;
        private ContextMenuStrip _mnItems;
        private ToolStripMenuItem _mniItemsNew;
        private ToolStripMenuItem _mniItemsCopy;
        private ToolStripMenuItem _mniItemsPaste;
        private ToolStripMenuItem _mniItemsRemove;

        #region private fields
        /// <summary>
        /// The edited object: entries are added to and removed from this same instance, and Value
        /// hands it back.
        /// </summary>
        private object _value;
        private bool _readOnly;
        private List<ListUITypeEditor.ItemType> _itemTypes;
        /// <summary>
        /// Index into _itemTypes used by New; it stays 0 when there is only one item type.
        /// </summary>
        private int _currentItemType;
        /// <summary>
        /// Set by the clipboard timer; _clipboardFormat holds the first item type whose format was
        /// found, and paste reads data in that format.
        /// </summary>
        private bool _canPasteFromClipboard;
        private ListUITypeEditor.ItemType _clipboardFormat;
        /// <summary>
        /// True only while the selected row maps to an entry in the list; the Copy toolbar button
        /// follows it.
        /// </summary>
        private bool _canCopyToClipboard;
        private bool _isEditButtonsEnabled = true;

        #endregion

        #region Event

        /// <summary>
        /// Called when the value is changed.
        /// </summary>
        public event EventHandler ValueChangedEvent;

        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Create the UITypeEditor control.
        /// </summary>
        public ListUITypeEditorControl(object value, bool readOnly,
            List<ListUITypeEditor.ItemType> itemTypes)
        {
            this.InitializeComponent();

            Renderer.SetContextMenuStripRenderer(_mnItems);

            this._value = value;
            this._readOnly = readOnly;
            this._itemTypes = itemTypes;
            // Only with several item types does New get a drop-down to choose the type.
            if (this._itemTypes.Count > 1)
            {
                foreach (ListUITypeEditor.ItemType itemType in this._itemTypes)
                {
                    // Menu items are added in _itemTypes order, so menu index i means item type i,
                    // which _menuItemTypes_Click relies on.
                    this._menuItemTypes.MenuItems.Add(itemType.Name,
                        new EventHandler(this._menuItemTypes_Click));
                }

                foreach (MenuItem item in this._menuItemTypes.MenuItems)
                {
                    item.DefaultItem = false;
                }

                // The default item is the type that a plain click on New creates.
                this._currentItemType = 0;
                this._menuItemTypes.MenuItems[this._currentItemType].DefaultItem = true;
                this._tbbItemsNew.DropDownMenu = this._menuItemTypes;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets whether the edit buttons are enabled.
        /// </summary>
        public bool IsEditButtonsEnabled
        {
            get { return this._isEditButtonsEnabled; }
            set { this._isEditButtonsEnabled = value; }
        }

        internal object Value
        {
            get { return this._value; }
        }

        /// <summary>
        /// A null caption is ignored, so the label keeps its resource text.
        /// </summary>
        internal string ListCaption
        {
            set
            {
                if (value != null)
                {
                    this._lbItems.Text = value;
                }
            }
        }

        #region Clean up any resources being used.

        /// <summary>
        /// Dispose used resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListUITypeEditorControl));
            this._vertSplit = new System.Windows.Forms.SplitContainer();
            this._lbxItems = new System.Windows.Forms.ListBox();
            this._mnItems = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._mniItemsNew = new System.Windows.Forms.ToolStripMenuItem();
            this._mniItemsCopy = new System.Windows.Forms.ToolStripMenuItem();
            this._mniItemsPaste = new System.Windows.Forms.ToolStripMenuItem();
            this._mniItemsRemove = new System.Windows.Forms.ToolStripMenuItem();
            this._lbItems = new System.Windows.Forms.Label();
            this._properties = new System.Windows.Forms.PropertyGrid();
            this._tbItems = new System.Windows.Forms.ToolBar();
            this._tbbItemsNew = new System.Windows.Forms.ToolBarButton();
            this._tbbItemsSep = new System.Windows.Forms.ToolBarButton();
            this._tbbItemsCopy = new System.Windows.Forms.ToolBarButton();
            this._tbbItemsPaste = new System.Windows.Forms.ToolBarButton();
            this._tbbItemsSep2 = new System.Windows.Forms.ToolBarButton();
            this._tbbItemsRemove = new System.Windows.Forms.ToolBarButton();
            this._images = new System.Windows.Forms.ImageList(this.components);
            this._menuItemTypes = new System.Windows.Forms.ContextMenu();
            this._clipboardTimer = new System.Windows.Forms.Timer(this.components);
            this._vertSplit.Panel1.SuspendLayout();
            this._vertSplit.Panel2.SuspendLayout();
            this._vertSplit.SuspendLayout();
            this._mnItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // _vertSplit
            // 
            resources.ApplyResources(this._vertSplit, "_vertSplit");
            this._vertSplit.Name = "_vertSplit";
            // 
            // _vertSplit.Panel1
            // 
            this._vertSplit.Panel1.Controls.Add(this._lbxItems);
            this._vertSplit.Panel1.Controls.Add(this._lbItems);
            // 
            // _vertSplit.Panel2
            // 
            this._vertSplit.Panel2.Controls.Add(this._properties);
            // 
            // _lbxItems
            // 
            this._lbxItems.ContextMenuStrip = this._mnItems;
            resources.ApplyResources(this._lbxItems, "_lbxItems");
            this._lbxItems.FormattingEnabled = true;
            this._lbxItems.Name = "_lbxItems";
            this._lbxItems.SelectedIndexChanged += new System.EventHandler(this._lbxItems_SelectedIndexChanged);
            this._lbxItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this._lbxItems_MouseDown);
            // 
            // _mnItems
            // 
            this._mnItems.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mniItemsNew,
            this._mniItemsCopy,
            this._mniItemsPaste,
            this._mniItemsRemove});
            this._mnItems.Name = "_mnItems";
            resources.ApplyResources(this._mnItems, "_mnItems");
            this._mnItems.Opening += new System.ComponentModel.CancelEventHandler(this._mnItems_Opening);
            // 
            // _mniItemsNew
            // 
            this._mniItemsNew.Name = "_mniItemsNew";
            resources.ApplyResources(this._mniItemsNew, "_mniItemsNew");
            this._mniItemsNew.Click += new System.EventHandler(this._mniItemsNew_Click);
            // 
            // _mniItemsCopy
            // 
            this._mniItemsCopy.Name = "_mniItemsCopy";
            resources.ApplyResources(this._mniItemsCopy, "_mniItemsCopy");
            this._mniItemsCopy.Click += new System.EventHandler(this._mniItemsCopy_Click);
            // 
            // _mniItemsPaste
            // 
            this._mniItemsPaste.Name = "_mniItemsPaste";
            resources.ApplyResources(this._mniItemsPaste, "_mniItemsPaste");
            this._mniItemsPaste.Click += new System.EventHandler(this._mniItemsPaste_Click);
            // 
            // _mniItemsRemove
            // 
            this._mniItemsRemove.Name = "_mniItemsRemove";
            resources.ApplyResources(this._mniItemsRemove, "_mniItemsRemove");
            this._mniItemsRemove.Click += new System.EventHandler(this._mniItemsRemove_Click);
            // 
            // _lbItems
            // 
            resources.ApplyResources(this._lbItems, "_lbItems");
            this._lbItems.Name = "_lbItems";
            // 
            // _properties
            // 
            resources.ApplyResources(this._properties, "_properties");
            this._properties.Name = "_properties";
            this._properties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this._properties_PropertyValueChanged);
            // 
            // _tbItems
            // 
            this._tbItems.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this._tbbItemsNew,
            this._tbbItemsSep,
            this._tbbItemsCopy,
            this._tbbItemsPaste,
            this._tbbItemsSep2,
            this._tbbItemsRemove});
            resources.ApplyResources(this._tbItems, "_tbItems");
            this._tbItems.Divider = false;
            this._tbItems.ImageList = this._images;
            this._tbItems.Name = "_tbItems";
            this._tbItems.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this._tbItems_ButtonClick);
            // 
            // _tbbItemsNew
            // 
            resources.ApplyResources(this._tbbItemsNew, "_tbbItemsNew");
            this._tbbItemsNew.Name = "_tbbItemsNew";
            // 
            // _tbbItemsSep
            // 
            this._tbbItemsSep.Name = "_tbbItemsSep";
            this._tbbItemsSep.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // _tbbItemsCopy
            // 
            resources.ApplyResources(this._tbbItemsCopy, "_tbbItemsCopy");
            this._tbbItemsCopy.Name = "_tbbItemsCopy";
            // 
            // _tbbItemsPaste
            // 
            resources.ApplyResources(this._tbbItemsPaste, "_tbbItemsPaste");
            this._tbbItemsPaste.Name = "_tbbItemsPaste";
            // 
            // _tbbItemsSep2
            // 
            this._tbbItemsSep2.Name = "_tbbItemsSep2";
            this._tbbItemsSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // _tbbItemsRemove
            // 
            resources.ApplyResources(this._tbbItemsRemove, "_tbbItemsRemove");
            this._tbbItemsRemove.Name = "_tbbItemsRemove";
            // 
            // _images
            // 
            this._images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this._images, "_images");
            this._images.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _clipboardTimer
            // 
            this._clipboardTimer.Tick += new System.EventHandler(this._clipboardTimer_Tick);
            // 
            // ListUITypeEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._vertSplit);
            this.Controls.Add(this._tbItems);
            this.Name = "ListUITypeEditorControl";
            this.Load += new System.EventHandler(this.OnLoad);
            this._vertSplit.Panel1.ResumeLayout(false);
            this._vertSplit.Panel1.PerformLayout();
            this._vertSplit.Panel2.ResumeLayout(false);
            this._vertSplit.ResumeLayout(false);
            this._mnItems.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void OnLoad(object sender, EventArgs e)
        {
            // Image order matters: 0 new, 1 delete, 2 copy, 3 paste, as the menu image assignments
            // below index them.
            this._images.Images.Add(LR.GetIcon("NewItem.ico"));
            this._images.Images.Add(LR.GetIcon("Delete.ico"));
            this._images.Images.Add(LR.GetIcon("Copy.ico"));
            this._images.Images.Add(LR.GetIcon("Paste.ico"));

            this._mniItemsNew.Image = _images.Images[0];
            this._mniItemsCopy.Image = _images.Images[2];
            this._mniItemsPaste.Image = _images.Images[3];
            this._mniItemsRemove.Image = _images.Images[1];

            IList list = this._value as IList;
            if (list != null && list.Count > 0)
            {
                // Items whose type matches no ItemType are shown by their type name, so every
                // list entry has a list box row at the same index.
                foreach (object item in list)
                {
                    // Matching uses type equality, so an entry of a derived type does not match
                    // its base ItemType and is shown by its full type name.
                    Type itemType = item.GetType();
                    string name = itemType.ToString();
                    foreach (ListUITypeEditor.ItemType type in this._itemTypes)
                    {
                        if (itemType == type.Type)
                        {
                            name = type.GetName(item);
                            break;
                        }
                    }
                    this._lbxItems.Items.Add(name);
                }

                // Selecting row 0 raises SelectedIndexChanged, which loads the first entry into
                // the property grid.
                this._lbxItems.SelectedIndex = 0;
            }

            // Polling runs for the control's lifetime; UpdateToolbar sets the initial button
            // states before the first tick.
            this._clipboardTimer.Start();
            this.UpdateToolbar();
        }

        /// <summary>
        /// Dispatches by button identity; separator clicks match nothing and are ignored.
        /// </summary>
        private void _tbItems_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == this._tbbItemsNew)
            {
                this._tbbItemsNew_Click();
            }
            else
                if (e.Button == this._tbbItemsRemove)
                {
                    this._tbbItemsRemove_Click();
                }
                else
                    if (e.Button == this._tbbItemsCopy)
                    {
                        this._tbbItemsCopy_Click();
                    }
                    else
                        if (e.Button == this._tbbItemsPaste)
                        {
                            this._tbbItemsPaste_Click();
                        }
        }

        private void _tbbItemsNew_Click()
        {
            IList list = this._value as IList;
            if (list != null)
            {
                // The new entry gets a suffixed name: for type name "Item" the candidates are
                // "Item1", "Item2" and so on. A null result adds nothing.
                object item = this._itemTypes[this._currentItemType].Create(
                    this.MakeUniqueName(this._itemTypes[this._currentItemType].Name));
                if (item != null)
                {
                    list.Add(item);
                    this._lbxItems.Items.Add(this._itemTypes[this._currentItemType].GetName(item));
                    // Selecting the appended row shows it in the property grid via
                    // SelectedIndexChanged.
                    this._lbxItems.SelectedIndex = this._lbxItems.Items.Count - 1;
                    this.UpdateToolbar();
                    this.RaiseValueChangedEvent();
                }
            }
        }

        private void _tbbItemsRemove_Click()
        {
            IList list = this._value as IList;
            if (list != null)
            {
                if (this._lbxItems.SelectedIndex != -1)
                {
                    int index = this._lbxItems.SelectedIndex;
                    // Removes only when the row index is also a valid list index, keeping list and
                    // rows aligned.
                    if (index >= 0 && index < list.Count)
                    {
                        list.RemoveAt(index);
                        this._lbxItems.Items.RemoveAt(index);
                        // Keeps a nearby selection: with 3 rows, removing index 2 leaves 2 rows
                        // and selects index 1; removing index 0 selects the new index 0. Removing
                        // the last row selects -1, which clears the grid.
                        if (index == this._lbxItems.Items.Count)
                        {
                            this._lbxItems.SelectedIndex = this._lbxItems.Items.Count - 1;
                        }
                        else
                        {
                            this._lbxItems.SelectedIndex = index;
                        }
                        this.UpdateToolbar();
                        this.RaiseValueChangedEvent();
                    }
                }
            }
        }

        private void _tbbItemsCopy_Click()
        {
            IList list = this._value as IList;
            if (list != null)
            {
                int index = this._lbxItems.SelectedIndex;
                if (index >= 0 && index < list.Count)
                {
                    try
                    {
                        // The format name is the entry's full type name, the same string the timer
                        // and paste build from ItemType.Type. Any clipboard failure is swallowed,
                        // so Copy then does nothing.
                        Clipboard.SetData(list[index].GetType().ToString(),
                            list[index]);
                    }
                    catch (Exception) { }
                }
            }
        }

        private void _tbbItemsPaste_Click()
        {
            IList list = this._value as IList;
            if (list != null)
            {
                object item = null;
                try
                {
                    // _clipboardFormat comes from the last timer tick. If the clipboard changed
                    // since, or the read throws, item stays null and paste does nothing.
                    item = Clipboard.GetData(
                        this._clipboardFormat.Type.ToString());
                }
                catch (Exception) { }
                if (item == null)
                {
                    return;
                }

                // A clashing name is replaced before Paste runs; the row shows the name computed
                // here.
                string name = this._clipboardFormat.GetName(item);
                if (!IsNameUnique(name, null))
                {
                    name = MakeUniqueName(name);
                    this._clipboardFormat.SetName(item, name);
                }

                list.Add(this._clipboardFormat.Paste(item));
                this._lbxItems.Items.Add(name);
                this._lbxItems.SelectedIndex = this._lbxItems.Items.Count - 1;
                this.UpdateToolbar();
                this.RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// Choosing a type in the drop-down makes it the default and at once adds one entry of it.
        /// </summary>
        private void _menuItemTypes_Click(object sender, EventArgs args)
        {
            for (int i = 0; i < this._menuItemTypes.MenuItems.Count; i++)
            {
                // The sender is found by reference; its index selects the item type because the
                // menu was built in _itemTypes order.
                if (sender == this._menuItemTypes.MenuItems[i])
                {
                    foreach (MenuItem item in this._menuItemTypes.MenuItems)
                    {
                        item.DefaultItem = false;
                    }
                    this._currentItemType = i;
                    this._menuItemTypes.MenuItems[this._currentItemType].DefaultItem = true;
                    this._tbbItemsNew_Click();
                    return;
                }
            }
        }

        #region Event handlers

        private void _lbxItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            IList list = this._value as IList;
            // Reset first so every path without a valid selection leaves Copy disabled.
            this._canCopyToClipboard = false;
            if (list != null)
            {
                int index = this._lbxItems.SelectedIndex;
                if (index >= 0 && index < list.Count)
                {
                    // The entry is wrapped together with the read-only flag before the grid shows
                    // it.
                    this._properties.SelectedObject =
                        new Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper(list[index], _readOnly);
                    this._canCopyToClipboard = true;
                }
                else
                {
                    this._properties.SelectedObject = null;
                }
            }
            this.UpdateToolbar();
        }

        private void _lbxItems_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                IList list = (IList)this._value;
                if (list != null)
                {
                    int index = -1;
                    // Hit-tests only rows from TopIndex down, since rows above are scrolled out of
                    // view. Right-clicking a row selects it before the menu acts on the selection;
                    // a click on empty space leaves the selection unchanged.
                    for (int i = this._lbxItems.TopIndex; i < this._lbxItems.Items.Count; i++)
                    {
                        if (this._lbxItems.GetItemRectangle(i).Contains(e.Location))
                        {
                            index = i;
                            this._lbxItems.SelectedIndex = index;
                            return;
                        }
                    }
                }
            }
        }

        private void _mnItems_Opening(object sender, CancelEventArgs e)
        {
            // Copy stays available in read-only mode whenever a row is selected; New, Paste and
            // Remove do not.
            if (!this._readOnly && this._isEditButtonsEnabled)
            {
                this._mniItemsNew.Enabled = true;
                this._mniItemsCopy.Enabled = this._lbxItems.SelectedIndex != -1;
                this._mniItemsPaste.Enabled = this._canPasteFromClipboard;
                this._mniItemsRemove.Enabled = this._lbxItems.SelectedIndex != -1;
            }
            else
            {
                this._mniItemsNew.Enabled = false;
                this._mniItemsCopy.Enabled = this._lbxItems.SelectedIndex != -1;
                this._mniItemsPaste.Enabled = false;
                this._mniItemsRemove.Enabled = false;
            }
        }

        private void _mniItemsNew_Click(object sender, EventArgs e)
        {
            this._tbbItemsNew_Click();
        }

        private void _mniItemsCopy_Click(object sender, EventArgs e)
        {
            this._tbbItemsCopy_Click();
        }

        private void _mniItemsPaste_Click(object sender, EventArgs e)
        {
            this._tbbItemsPaste_Click();
        }

        private void _mniItemsRemove_Click(object sender, EventArgs e)
        {
            this._tbbItemsRemove_Click();
        }

        /// <summary>
        /// After any grid edit the row text is refreshed from the entry's name. A name that clashes
        /// with another entry is replaced, so editing a name to "A" when another entry is "A" gives
        /// "A1" if that is free. The change event is raised even when no ItemType matches.
        /// </summary>
        private void _properties_PropertyValueChanged(object s,
            PropertyValueChangedEventArgs e)
        {
            IList list = this._value as IList;
            int index = this._lbxItems.SelectedIndex;
            if (list != null && index != -1)
            {
                object item = list[index];
                Type itemType = item.GetType();
                foreach (ListUITypeEditor.ItemType type in this._itemTypes)
                {
                    if (itemType == type.Type)
                    {
                        string name = type.GetName(item);
                        if (this.IsNameUnique(name, item))
                        {
                            this._lbxItems.Items[index] = name;
                        }
                        else
                        {
                            string newName = this.MakeUniqueName(name);
                            type.SetName(item, newName);
                            this._lbxItems.Items[index] = newName;
                        }
                    }
                }
            }
            this.UpdateToolbar();
            this.RaiseValueChangedEvent();
        }

        #endregion

        private void _clipboardTimer_Tick(object sender, EventArgs e)
        {
            // Cleared each tick; the first item type, in list order, whose format is on the
            // clipboard wins.
            this._canPasteFromClipboard = false;
            foreach (ListUITypeEditor.ItemType type in this._itemTypes)
            {
                try
                {
                    if (Clipboard.ContainsData(type.Type.ToString()))
                    {
                        this._canPasteFromClipboard = true;
                        this._clipboardFormat = type;
                        break;
                    }
                }
                catch (Exception) { }
            }
            this.UpdateToolbar();
        }

        #region Private methods

        /// <summary>
        /// Edit buttons need a list, writable mode and IsEditButtonsEnabled; Copy follows
        /// _canCopyToClipboard in both branches.
        /// </summary>
        private void UpdateToolbar()
        {
            IList list = (IList)this._value;
            if (list != null && !this._readOnly && this._isEditButtonsEnabled)
            {
                this._tbbItemsNew.Enabled = true;
                this._tbbItemsCopy.Enabled = this._canCopyToClipboard;
                this._tbbItemsPaste.Enabled = this._canPasteFromClipboard;
                this._tbbItemsRemove.Enabled = this._lbxItems.SelectedIndex != -1;
            }
            else
            {
                this._tbbItemsNew.Enabled = false;
                this._tbbItemsCopy.Enabled = this._canCopyToClipboard;
                this._tbbItemsPaste.Enabled = false;
                this._tbbItemsRemove.Enabled = false;
            }
        }

        /// <summary>
        /// Raised after new, remove, paste and property edits; copy and selection changes do not
        /// raise it.
        /// </summary>
        private void RaiseValueChangedEvent()
        {
            if (this.ValueChangedEvent != null)
            {
                this.ValueChangedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Compares against every other entry's name; exclude is matched by reference so an entry
        /// does not clash with itself. Entries whose type matches no ItemType never clash, and a
        /// non-list value counts every name as unique.
        /// </summary>
        private bool IsNameUnique(string name, object exclude)
        {
            IList list = this._value as IList;
            if (list != null)
            {
                foreach (object item in list)
                {
                    if (item != exclude)
                    {
                        Type itemType = item.GetType();
                        foreach (ListUITypeEditor.ItemType type in this._itemTypes)
                        {
                            if (itemType == type.Type)
                            {
                                string oldName = type.GetName(item);
                                if (name == oldName)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Always appends a number starting at 1, even when baseName itself is free: "Item" becomes
        /// "Item1". Each candidate is distinct, so with n entries at most n + 1 candidates are
        /// tried.
        /// </summary>
        private string MakeUniqueName(string baseName)
        {
            int number = 1;
            while (true)
            {
                string name = baseName + number;
                if (this.IsNameUnique(name, null))
                {
                    return name;
                }
                number++;
            }
        }
        #endregion
    }
}
