namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Команды, которые можно выполнять с отладчиком БП
    /// </summary>
    public enum ComandsEnum
    {
        /// <summary>
        /// Неопределенное состояние
        /// </summary>
        Undefined,

        /// <summary>
        /// Прицепиться отладчиком к БП
        /// </summary>
        Attach,

        /// <summary>
        /// Отцепиться 
        /// </summary>
        Detach,

        /// <summary>
        /// Загрузка кода
        /// </summary>
        LoadCode,

        /// <summary>
        /// Запуск отладки
        /// </summary>
        StartDebug,

        /// <summary>
        /// Конец состояния отладки
        /// </summary>
        StopDebug,

        /// <summary>
        /// Шаг с обходом методов
        /// </summary>
        StepOver,

        /// <summary>
        /// Шаг с заходом внутрь методов
        /// </summary>
        StepInto,

        /// <summary>
        /// Шаг с выходом из метода
        /// </summary>
        StepOut,

        /// <summary>
        /// поставить брейкпоинт
        /// </summary>
        SetBreakpoint,

        /// <summary>
        /// Снять брейкпоинт
        /// </summary>
        ResetBreakpoint,

        /// <summary>
        /// Получить переменные
        /// </summary>
        GetVariables,

        /// <summary>
        /// Получить призвавший стек
        /// </summary>
        GetCallStack,

        /// <summary>
        /// Удалить все точки останова
        /// </summary>
        DelAllBeakpoints
    }
}
