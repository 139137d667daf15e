namespace DataBase.Tools.WT.Data
{
    /// <summary>
    /// Результат записи данных.
    /// </summary>
    public enum WriteResult
    {
        /// <summary>
        /// Завершено.
        /// </summary>
        Done,

        /// <summary>
        /// Ошибка подключения.
        /// </summary>
        ConnectionError,

        /// <summary>
        /// Ошибка выполнения команд.
        /// </summary>
        SQLExecuteError
    }
}
