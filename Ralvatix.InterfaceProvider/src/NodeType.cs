/*
 * The Type attribute of saved menu items stores these names as text, so renaming a member stops
 * older files from loading.
 */
namespace Ralvatix.InterfaceProvider {
    public enum NodeType {
        Null,
        MainMenu,
        RootMenu,
        SubMenu,
        MenuItem,
        ToolBars,
        ToolBar,
        ToolBarButton,
        SeparatorMenu,
        SeparatorBar,
        GroupCommand,
        Command,
        ContextMenu
    }
}
