namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Системные события
    /// </summary>
    public enum SystemEvents
    {
        /// <summary>
        /// Пользователь вошёл в систему
        /// </summary>
        LoginUser = 1,
        /// <summary>
        /// Пользователь покинул систему
        /// </summary>
        LogoffUser = 2,
        /// <summary>
        /// Клиент вошёл в систему
        /// </summary>
        LoginClient = 3,
        /// <summary>
        /// Клиент покинул систему
        /// </summary>
        LogoffClient = 4,
        /// <summary>
        /// Пользователь загрузил проект
        /// </summary>
        StartProject = 5,
        /// <summary>
        /// Пользователь завершил проект
        /// </summary>
        StopProject = 6
    }
}
