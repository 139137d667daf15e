namespace Ralvatix.Tools.FindServices
{
    /// <summary>
    /// Values 0 to 4 are consecutive, and each selects the kind of element a search covers.
    /// </summary>
    public enum FindTypeGroup : int
    {
        /// <summary>
        /// Создание поиска по базовым объектам
        /// </summary>
        Objects = 0,

        /// <summary>
        /// Создание поиска по представлениям
        /// </summary>
        Views = 1,

        /// <summary>
        /// Создание поиска по тегам
        /// </summary>
        Tags = 2,

        /// <summary>
        /// Создание поиска по скриптам
        /// </summary>
        Scripts = 3,

        /// <summary>
        /// Создание поиска по уведомлениям
        /// </summary>
        Notifications = 4
    }
}
