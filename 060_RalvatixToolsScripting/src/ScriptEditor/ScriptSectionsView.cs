namespace Ralvatix.Tools.Scripting.ScriptEditor
{
    using System;

    /// <summary>
    /// Что отображать в редакторе
    /// </summary>
    [Flags]
    public enum ScriptSectionsView
    {
        /// <summary>
        /// Только скрипт
        /// </summary>
        Script = 1,

        /// <summary>
        /// Только локальный код
        /// </summary>
        LocalCode = 2,

        /// <summary>
        /// Скрипт запуска
        /// </summary>
        Start = 4,

        /// <summary>
        /// Скрипт останова
        /// </summary>
        Stop = 8,

        /// <summary>
        /// Все секции
        /// </summary>
        All = 0xF
    }
}
