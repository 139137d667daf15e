namespace DataBase.Tools.WT.Data
{
    /// <summary>
    /// Режим работы хранителя
    /// </summary>
    public enum KeeperWorkMode
    {
        /// <summary>
        /// Все данные записываются в одну БД
        /// </summary>
        OneDBMode = 1,

        /// <summary>
        /// Данные записываются в разные БД, события - в одну, значения - в другую
        /// </summary>
        TwoDBMode = 2
    }
}
