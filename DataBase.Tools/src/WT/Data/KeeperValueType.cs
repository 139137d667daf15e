namespace DataBase.Tools.WT.Data
{
    /// <summary>
    /// Типы данных, хранимых хранилищем.
    /// </summary>
    public enum KeeperValueType
    {
        /// <summary>
        /// Тип не поддерживается хранилищем.
        /// </summary>
        NotSupported = -1,

        /// <summary>
        /// Целочисленный тип int (32).
        /// </summary>
        Int = 0,

        /// <summary>
        /// Плавающая запятая.
        /// </summary>
        Float = 1,

        /// <summary>
        /// String.
        /// </summary>
        String = 2,

        /// <summary>
        /// DateTime.
        /// </summary>
        DateTime = 3
    }
}
