namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
    /// <summary>
    /// Типы модификации исторических данных
    /// </summary>
    public enum HDAEditType : int
    {
        /// <summary>
        /// Вставка данных
        /// </summary>
        Insert = 1,
        /// <summary>
        /// Перезапись данных
        /// </summary>
        Replace = 2,
        /// <summary>
        /// Вставка или перезапись данных
        /// </summary>
        InsertReplace = 1 | 2,
        /// <summary>
        /// Удаление данных
        /// </summary>
        Delete = 4,
    }
}
