/*
 * Session connection states; declaration order sets each value from 0 to 9, which interop structs
 * read directly.
 */
namespace Ralvatix.Tools.Security.TerminalManaging
{
    public enum WtsConnectState
    {
        WtsActive,
        WtsConnected,
        WtsConnectQuery,
        WtsShadow,
        WtsDisconnected,
        WtsIdle,
        WtsListen,
        WtsReset,
        WtsDown,
        WtsInit
    }
}
