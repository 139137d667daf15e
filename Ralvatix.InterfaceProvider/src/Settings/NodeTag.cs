namespace Ralvatix.InterfaceProvider.Settings {
    /// <summary>
    /// Tag of a node in the trees of <see cref="ShellSettingsControl"/>: the node's type and the
    /// object it stands for (a group, command, toolbar, button or menu item).
    /// </summary>
    internal class NodeTag {
        private readonly NodeType _type;
        private readonly object _storedObject;

        public NodeTag(NodeType type, object storedObject) {
            _type = type;
            _storedObject = storedObject;
        }

        public NodeType Type { get { return _type; } }

        public object StoredObject { get { return _storedObject; } }
    }
}
