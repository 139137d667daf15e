namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Перечисление типов информации отладки
    /// </summary>
    public enum DebugInfoTypeEnum
    {
        /// <summary>
        /// Информация по аргументам
        /// </summary>
        Arguments,

        /// <summary>
        /// Информация о появившемся стеке
        /// </summary>
        CallStack,

        /// <summary>
        /// Информация о добавленных переменных для отслеживания
        /// </summary>
        Watch,

        /// <summary>
        /// Информация о точках остановки
        /// </summary>
        Breakpoints,

        /// <summary>
        /// вся информация отладки
        /// </summary>
        All,

        InfoMode
    }
}
