using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using TD.SandBar;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Handed to <see cref="Interfaces.ICommandSink.OnInitContextMenu"/> and to the menu builders:
    /// adds commands, verbs, submenus and separators to one context menu.
    /// </summary>
    public class ContextMenuInfo {
        private static ViewController s_currentViewController;

        private readonly MenuItemBase _menu;
        private bool _beginGroup;

        public ContextMenuInfo(MenuItemBase menu) {
            _menu = menu;
        }

        /// <summary>
        /// Controller that runs the verbs added after it is set.
        /// </summary>
        public static ViewController CurrentViewController {
            get { return s_currentViewController; }
            set { s_currentViewController = value; }
        }

        /// <summary>
        /// Adds a submenu; the returned object is the parent for the AddCommand overloads.
        /// </summary>
        public object AddSubmenu(string text) {
            MenuButtonItem item = new MenuButtonItem(text);
            Add(_menu, item);
            return item;
        }

        public void AddCommand(Command command) {
            AddCommand(_menu, command);
        }

        public void AddCommand(string guid) {
            AddCommand(_menu, Shell.Instance.GetCommand(guid));
        }

        public void AddCommand(object submenu, Command command) {
            if (command == null)
                return;
            MenuItemBase item = BarManager.AddMenuItem((IItemContainer)submenu, command);
            ApplyGroup(item);
        }

        public void AddCommand(Verb verb) {
            AddCommand(_menu, verb);
        }

        public void AddCommand(object submenu, Verb verb) {
            ViewController controller = s_currentViewController;
            MenuButtonItem item = new MenuButtonItem(verb.Name);
            item.Icon = verb.Icon;
            item.ToolTipText = verb.Description;
            if (controller != null)
                item.Enabled = controller.IsVerbEnabled(verb);
            item.Activate += delegate {
                if (controller != null)
                    controller.DoVerb(verb.Id);
                else
                    ShellImp.Instance.OnVerb(verb);
            };
            Add((IItemContainer)submenu, item);
        }

        /// <summary>
        /// Adds every command of the group.
        /// </summary>
        public void AddGroupCommand(GroupCommand groupCommand) {
            foreach (Command command in groupCommand)
                AddCommand(command);
        }

        /// <summary>
        /// The next item added begins a new group.
        /// </summary>
        public void AddSeparator() {
            _beginGroup = true;
        }

        private void Add(IItemContainer parent, ToolbarItemBase item) {
            parent.Items.Add(item);
            ApplyGroup(item);
        }

        private void ApplyGroup(ToolbarItemBase item) {
            if (_beginGroup) {
                item.BeginGroup = true;
                _beginGroup = false;
            }
        }
    }
}
