namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Интерфейс терминальной сессии.
    /// </summary>
    public interface ITerminalSession
    {
        /// <summary>
        /// Numeric identifier of this session. It is a plain int.
        /// </summary>
        int IdSession { get; }
        bool InTerminalSession { get; }

        /// <summary>
        /// Получает количество сессий сервера для идентификации
        /// текущей сессии (если изменилось количество, следовательно изменился идентификатор сессии)
        /// </summary>
        /// <returns>количество сессий сервера</returns>
        int GetSessionsCount();
    }
}
