namespace DataBase.Tools.Data
{
    /// <summary>
    /// Типы условий сравниения
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// Меньше
        /// </summary>
        Smaller = 0,

        /// <summary>
        /// Больше
        /// </summary>
        Larger = 1,

        /// <summary>
        /// Меньше или равно
        /// </summary>
        SmallerOrEqual = 2,

        /// <summary>
        /// Больше или равно
        /// </summary>
        LargerOrEqual = 3,

        /// <summary>
        /// Равно
        /// </summary>
        Equal = 4,

        /// <summary>
        /// Не равно
        /// </summary>
        NotEqual = 5
    };
}
