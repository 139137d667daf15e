using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Tools;
using TD.SandBar;
using ToolBar = TD.SandBar.ToolBar;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Менеджер панелей инструментов: the main menu and toolbars of the main frame, the context
    /// menus of controls, and the state of every item that carries a command. Without a
    /// customization file the bars are built from the registered groups: one root menu per group
    /// with its IsMenuItem commands, one toolbar per group with its commands that have an icon.
    /// </summary>
    public class BarManager {
        /// <summary>
        /// Fixed identifier of the main menu bar, so saved settings find it again.
        /// </summary>
        static readonly Guid _mainMenuId = new Guid("{5B0C9E2A-6C3F-4B71-9E0D-2A8F1C7B4D36}");

        public static readonly BarManager Instance = new BarManager();

        private readonly List<ToolBar> _toolBars = new List<ToolBar>();
        private readonly Dictionary<Control, MenuBarItem> _contextMenus = new Dictionary<Control, MenuBarItem>();
        private readonly Dictionary<Command, bool[]> _shownStates = new Dictionary<Command, bool[]>();
        private readonly ToolStripRenderer _toolBarRender = new WhidbeyRenderer();
        private readonly SandBarManager _sandBarManager = new SandBarManager();
        private readonly ToolBarContainer _topContainer = new ToolBarContainer();
        private readonly MenuBar _mainMenu = new MenuBar();

        private bool _isHiddenMenu = false;
        private bool _isHiddenToolbars = false;

        private BarManager() {
            _sandBarManager.Renderer = _toolBarRender;
            _topContainer.Dock = DockStyle.Top;
            _topContainer.Manager = _sandBarManager;

            _mainMenu.Guid = _mainMenuId;
            _mainMenu.Name = "MainMenu";
            _mainMenu.Text = "MainMenu";
            AddBar(_mainMenu);
        }

        #region properties

        public MenuBar MainMenu { get { return _mainMenu; } }

        /// <summary>
        /// Renderer shared by the shell's toolbars; other toolbars of the application take it too.
        /// </summary>
        public ToolStripRenderer ToolBarRender { get { return _toolBarRender; } }

        public bool IsHiddenMenu { get { return _isHiddenMenu; } }

        public bool IsHiddenToolbars { get { return _isHiddenToolbars; } }

        public bool Visible {
            get { return _topContainer.Visible; }
            set { _topContainer.Visible = value; }
        }

        /// <summary>
        /// Order and visibility of the bars, one "Guid,Visible" line per bar.
        /// </summary>
        public string BarSettings {
            get {
                StringBuilder settings = new StringBuilder();
                foreach (ToolBar bar in _toolBars)
                    settings.AppendLine(bar.Guid + "," + bar.IsOpen);
                return settings.ToString();
            }
        }

        #endregion

        #region main frame

        public void Create(MainForm mainFrame) {
            _sandBarManager.OwnerForm = mainFrame;
            mainFrame.Controls.Add(_topContainer);

            // The default bars; a customization file loaded later replaces them.
            if (_mainMenu.Items.Count == 0 && _toolBars.Count == 1) {
                foreach (GroupCommand group in Shared.CommandGroups.Values) {
                    // Groups of one name (the program's View and the scheme editor's zoom group) share one menu.
                    MenuBarItem root = FindRootMenu(group.Name)
                        ?? (MenuBarItem)AddMenuItem(_mainMenu, NodeType.RootMenu, group.Name, Guid.Empty);
                    ToolBar bar = null;
                    foreach (Command command in group) {
                        if (command.IsMenuItem)
                            AddMenuItem(root, command);
                        if (command.Icon != null) {
                            if (bar == null)
                                bar = CreateToolBar(group.Name, group.GUID);
                            AddButtonToBar(bar.Guid, command, false);
                        }
                    }
                    if (root.Items.Count == 0)
                        _mainMenu.Items.Remove(root);
                }
            }
        }

        public void SuspendLayout() {
            _topContainer.SuspendLayout();
        }

        public void ResumeLayout() {
            _topContainer.ResumeLayout();
        }

        public void BarsSuspendLayout() {
            foreach (ToolBar bar in _toolBars)
                bar.SuspendLayout();
        }

        public void BarsResumeLayout() {
            foreach (ToolBar bar in _toolBars)
                bar.ResumeLayout();
        }

        public void HideMenu() {
            _mainMenu.Visible = false;
            _isHiddenMenu = true;
        }

        public void RestoreMenu() {
            _mainMenu.Visible = true;
            _isHiddenMenu = false;
        }

        public void HideToolbars() {
            foreach (ToolBar bar in _toolBars) {
                if (bar != _mainMenu)
                    bar.Visible = false;
            }
            _isHiddenToolbars = true;
        }

        public void RestoreToolbars() {
            foreach (ToolBar bar in _toolBars) {
                if (bar != _mainMenu)
                    bar.Visible = true;
            }
            _isHiddenToolbars = false;
        }

        /// <summary>
        /// Applies <see cref="BarSettings"/>: bars named there take that order and visibility.
        /// </summary>
        public void SetSettings(string settings) {
            int index = 0;
            foreach (string line in settings.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] parts = line.Split(',');
                if (parts.Length != 2)
                    continue;
                ToolBar bar = FindBar(new Guid(parts[0]));
                if (bar == null)
                    continue;
                bar.Visible = bool.Parse(parts[1]);
                _toolBars.Remove(bar);
                _toolBars.Insert(index++, bar);
                _topContainer.Controls.SetChildIndex(bar, _topContainer.Controls.Count - index);
            }
        }

        #endregion

        #region toolbars

        /// <summary>
        /// All bars, the main menu first.
        /// </summary>
        public ToolBar[] GetToolBars() {
            return _toolBars.ToArray();
        }

        /// <summary>
        /// Creates a toolbar; a bar that already has the id (such as the main menu) is returned.
        /// </summary>
        public ToolBar CreateToolBar(string text, Guid id) {
            ToolBar bar = FindBar(id);
            if (bar != null)
                return bar;

            bar = new ToolBar();
            bar.Guid = id;
            bar.Name = text;
            bar.Text = text;
            bar.ImageScalingSize = new Size(16, 16);
            bar.Tag = new BarTag(BarType.User);
            AddBar(bar);
            return bar;
        }

        /// <summary>
        /// Removes every toolbar but the main menu.
        /// </summary>
        public void RemoveAllBars() {
            foreach (ToolBar bar in _toolBars.ToArray()) {
                if (bar != _mainMenu)
                    RemoveToolBar(bar);
            }
        }

        public static void RemoveToolBar(ToolBar toolBar) {
            Instance._toolBars.Remove(toolBar);
            toolBar.ButtonClick -= Instance.OnButtonClick;
            toolBar.ItemAdded -= OnBarItemAdded;
            if (toolBar.Parent != null)
                toolBar.Parent.Controls.Remove(toolBar);
            toolBar.Dispose();
        }

        public void RemoveAllButtonFromAllBars() {
            foreach (ToolBar bar in _toolBars) {
                if (bar != _mainMenu)
                    bar.Items.Clear();
            }
        }

        public static void RemoveButtonFromBar(ButtonItemBase button) {
            if (button.ToolBar != null)
                button.ToolBar.Items.Remove(button);
        }

        public void AddButtonToBar(Guid barId, ButtonItemBase button) {
            ToolBar bar = FindBar(barId);
            if (bar != null)
                bar.Items.Add(button);
        }

        public void AddButtonToBar(Guid barId, Command command, bool beginGroup) {
            ButtonItemBase button = CreateButton(command);
            button.BeginGroup = beginGroup;
            AddButtonToBar(barId, button);
        }

        /// <summary>
        /// A toolbar button of the command: a drop-down button for the DropDownButton style.
        /// </summary>
        public static ButtonItemBase CreateButton(Command command) {
            ButtonItemBase button = command.Style == ToolBarButtonStyle.DropDownButton
                ? (ButtonItemBase)new DropDownMenuItem()
                : new ButtonItem();
            if (command.Icon != null)
                button.Image = command.Icon.ToBitmap();
            else
                button.Text = command.Text;
            button.ItemImportance = ItemImportance.Always;
            button.ToolTipText = command.ToolTipText ?? "";
            button.Tag = command;
            return button;
        }

        #endregion

        #region menus

        /// <summary>
        /// Adds a main-menu item of the given type under parent (the menu bar or a menu item);
        /// a MenuItem whose command is not registered gives null.
        /// </summary>
        public object AddMenuItem(object parent, NodeType type, string text, Guid commandId) {
            IItemContainer container = parent as IItemContainer;
            if (container == null)
                return null;

            MenuItemBase item;
            switch (type) {
                case NodeType.RootMenu:
                    item = new MenuBarItem();
                    item.Text = text;
                    item.Tag = new MenuTag(NodeType.RootMenu, null);
                    break;
                case NodeType.SubMenu:
                    item = new MenuButtonItem(text);
                    item.Tag = new MenuTag(NodeType.SubMenu, null);
                    break;
                case NodeType.MenuItem:
                    Command command;
                    if (!Shared.Commands.TryGetValue(commandId, out command))
                        return null;
                    return AddMenuItem(container, command);
                default:
                    return null;
            }
            container.Items.Add(item);
            return item;
        }

        public MenuItemBase AddMenuBarItem(string text, int index) {
            MenuBarItem item = new MenuBarItem();
            item.Text = text;
            item.Tag = new MenuTag(NodeType.RootMenu, null);
            Insert(_mainMenu, item, index);
            return item;
        }

        public static MenuItemBase AddSubMenuItem(MenuItemBase parent, string text, int index) {
            MenuButtonItem item = new MenuButtonItem(text);
            item.Tag = new MenuTag(NodeType.SubMenu, null);
            Insert(parent, item, index);
            return item;
        }

        public static MenuItemBase AddMenuItem(IItemContainer parent, Command command) {
            return AddMenuItem(parent, command, -1);
        }

        /// <summary>
        /// Adds a menu item that runs the command; index -1 appends.
        /// </summary>
        public static MenuItemBase AddMenuItem(IItemContainer parent, Command command, int index) {
            MenuButtonItem item = new MenuButtonItem(command.Text);
            item.Icon = command.Icon;
            item.ToolTipText = command.ToolTipText;
            item.Tag = new MenuTag(NodeType.MenuItem, command);
            item.Activate += delegate { Instance.OnItemCommand(command); };
            UpdateItem(item, command);
            Insert(parent, item, index);
            return item;
        }

        /// <summary>
        /// Adds a menu item that runs the verb on the current view controller.
        /// </summary>
        public static MenuItemBase AddMenuItem(IItemContainer parent, Verb verb) {
            MenuButtonItem item = new MenuButtonItem(verb.Name);
            item.Icon = verb.Icon;
            item.ToolTipText = verb.Description;
            item.Activate += delegate { ShellImp.Instance.OnVerb(verb); };
            parent.Items.Add(item);
            return item;
        }

        public void RemoveMenuItem(MenuItemBase item) {
            if (item.Parent != null)
                item.Parent.Items.Remove(item);
        }

        /// <summary>
        /// A context menu shown on a right click in the control; its owner fills it in BeforePopup.
        /// </summary>
        public MenuBarItem CreateContextMenu(Control control) {
            MenuBarItem menu = new MenuBarItem();
            menu.Tag = new MenuTag(NodeType.ContextMenu, null);
            _contextMenus[control] = menu;
            HookContextMenuMouseUp(control);
            return menu;
        }

        /// <summary>
        /// A right click in a control inside the menu's control opens the menu too (as Windows hands an unhandled
        /// context menu request on to the parent), so the control and the controls put into it are hooked.
        /// </summary>
        private void HookContextMenuMouseUp(Control control) {
            control.MouseUp -= OnContextMenuControlMouseUp;
            control.MouseUp += OnContextMenuControlMouseUp;
            control.ControlAdded -= OnContextMenuControlAdded;
            control.ControlAdded += OnContextMenuControlAdded;
            foreach (Control child in control.Controls)
                HookContextMenuMouseUp(child);
        }

        private void OnContextMenuControlAdded(object sender, ControlEventArgs e) {
            HookContextMenuMouseUp(e.Control);
        }

        public void RemoveContextMenu(Control control, MenuBarItem menu) {
            MenuBarItem registered;
            if (_contextMenus.TryGetValue(control, out registered) && registered == menu) {
                _contextMenus.Remove(control);
                control.MouseUp -= OnContextMenuControlMouseUp;
            }
        }

        #endregion

        #region command state

        /// <summary>
        /// Brings every bar and menu item of the command to its Enabled and Pushed state.
        /// </summary>
        public void OnCommandStateChange(Command command) {
            if (command == null)
                return;
            // The shell reports every command on each idle pass, changed or not: the bars are walked only when the
            // command's state differs from the one they were last given (an item added later takes it when added).
            bool[] shown;
            if (_shownStates.TryGetValue(command, out shown) && shown[0] == command.Enabled && shown[1] == command.Pushed)
                return;
            _shownStates[command] = new[] { command.Enabled, command.Pushed };
            foreach (ToolBar bar in _toolBars)
                UpdateItems(bar.Items, command);
        }

        #endregion

        #region private

        private void AddBar(ToolBar bar) {
            _toolBars.Add(bar);
            bar.ButtonClick += OnButtonClick;
            bar.ItemAdded += OnBarItemAdded;
            _topContainer.Controls.Add(bar);
        }

        private ToolBar FindBar(Guid id) {
            foreach (ToolBar bar in _toolBars) {
                if (bar.Guid == id)
                    return bar;
            }
            return null;
        }

        private MenuBarItem FindRootMenu(string text) {
            foreach (ToolbarItemBase item in _mainMenu.Items) {
                if (item is MenuBarItem && item.Text == text)
                    return (MenuBarItem)item;
            }
            return null;
        }

        private static void Insert(IItemContainer parent, ToolbarItemBase item, int index) {
            if (index < 0 || index > parent.Items.Count)
                parent.Items.Add(item);
            else
                parent.Items.Insert(index, item);
        }

        private static void UpdateItems(ToolbarItemBaseCollection items, Command command) {
            foreach (ToolbarItemBase item in items) {
                MenuTag tag = item.Tag as MenuTag;
                if (item.Tag == command || (tag != null && tag.Command == command))
                    UpdateItem(item, command);
                IItemContainer container = item as IItemContainer;
                if (container != null)
                    UpdateItems(container.Items, command);
            }
        }

        private static void UpdateItem(ToolbarItemBase item, Command command) {
            item.Enabled = command.Enabled;
            ButtonItemBase button = item as ButtonItemBase;
            if (button != null)
                button.Checked = command.Pushed;
            MenuButtonItem menuItem = item as MenuButtonItem;
            if (menuItem != null)
                menuItem.Checked = command.Pushed;
        }

        /// <summary>
        /// An item put on a bar takes its command's state there, as a menu item does when added: the settings page
        /// adds its buttons straight to the bar, and the bars are walked only when a command's state changes.
        /// </summary>
        private static void OnBarItemAdded(object sender, ToolStripItemEventArgs e) {
            ToolbarItemBase item = e.Item.Tag as ToolbarItemBase;
            Command command = item == null ? null : item.Tag as Command;
            if (command != null)
                UpdateItem(item, command);
        }

        private void OnButtonClick(object sender, ToolBarItemEventArgs e) {
            Command command = e.Item.Tag as Command;
            if (command != null)
                OnItemCommand(command);
        }

        /// <summary>
        /// A click flips a toggle command before it is sent, as a hot key does.
        /// </summary>
        private void OnItemCommand(Command command) {
            ShellImp.Instance.OnHotKeyCommand(command);
        }

        private void OnContextMenuControlMouseUp(object sender, MouseEventArgs e) {
            Control clicked = (Control)sender;
            if (e.Button != MouseButtons.Right || clicked.ContextMenuStrip != null || clicked.ContextMenu != null)
                return;
            // The nearest control with a menu of its own, from the clicked one up.
            MenuBarItem menu;
            for (Control control = clicked; control != null; control = control.Parent)
                if (_contextMenus.TryGetValue(control, out menu)) {
                    menu.Show(clicked, e.Location);
                    return;
                }
        }

        #endregion
    }
}
