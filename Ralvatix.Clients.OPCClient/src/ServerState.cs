namespace Ralvatix.Clients.OPCClient
{
    /// <summary>
    /// Состояния OPC-сервера OPC Foundation.
    /// </summary>
    public enum ServerState
    {
        /// <summary>
        /// Неизвестно.
        /// </summary>
        Unknown,

        /// <summary>
        /// Сервер работает.
        /// </summary>
        Running,

        /// <summary>
        /// Сбой сервера.
        /// </summary>
        Failed,

        /// <summary>
        /// Сервер запущен, конфигурации нет.
        /// </summary>
        NoConfig,

        /// <summary>
        /// Сервер временно прервал свою работу.
        /// </summary>
        Suspended,

        /// <summary>
        /// Тестирование.
        /// </summary>
        Test,

        /// <summary>
        /// Ошибка связи.
        /// </summary>
        CommFault
    }
}
