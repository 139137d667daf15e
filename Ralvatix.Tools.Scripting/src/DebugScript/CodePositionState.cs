namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Перечисление состояние позиции выполнения кода
    /// </summary>
    public enum CodePositionState
    {
        /// <summary>
        /// позиция находится внутри секции
        /// </summary>
        InsideSection,

        /// <summary>
        /// позиция за пределами секции
        /// </summary>
        OutsideSection,

        /// <summary>
        /// позиция попала мимо секций возможен за областю модуля
        /// </summary>
        OutsideModules,
        
        /// <summary>
        /// позиция не определена, возвращается при ошибках
        /// </summary>
        Undefined
    }
}
