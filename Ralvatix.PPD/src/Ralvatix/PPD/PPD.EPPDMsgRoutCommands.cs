namespace Ralvatix.PPD
{
    /// <summary>
    /// Команды управления маршрутизацией сообщений
    /// </summary>
    public enum EPPDMsgRoutCommands : int
    {
        /// <summary>
        /// The numeric values are part of the message format, so existing members must keep their
        /// numbers.
        /// </summary>
        None = 0,
        DeleteComponentMsg = 1,
        Load = 2,
        Start = 3,
        Stop = 4,
        Exit = 5,
        RestartComponent = 6,
    }
}
