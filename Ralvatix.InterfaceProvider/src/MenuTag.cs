namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Tag of a main-menu item made by BarManager: what the item is, and its command for a
    /// MenuItem.
    /// </summary>
    public class MenuTag {
        private readonly NodeType _nodeType;
        private readonly Command _command;

        public MenuTag(NodeType nodeType, Command command) {
            _nodeType = nodeType;
            _command = command;
        }

        public NodeType NodeType { get { return _nodeType; } }

        public Command Command { get { return _command; } }
    }
}
