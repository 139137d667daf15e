namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Интерфейс терминальной сессии на клиенте терминальных сессий.
    /// </summary>
    public interface IProcessTerminalSession : ITerminalSession
    {
        /// <summary>
        /// Process name for this session, plus a flag telling whether it was renamed.
        /// </summary>
        string ProcessName { get; }
        bool IsProcessRenamed { get; }
    }
}
