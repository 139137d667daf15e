namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// результат разбора секции Запуск или Останов
    /// </summary>
    public enum SectionParseResult
    {
        /// <summary>
        /// Секция найдена и разобрана
        /// </summary>
        Found = 0,

        /// <summary>
        /// Не найдена секция такого типа в скрипте
        /// </summary>
        NotFound,

        /// <summary>
        /// секция вообще не нужна в данном языке в данном скрипте
        /// </summary>
        NotNeeds
    }
}
