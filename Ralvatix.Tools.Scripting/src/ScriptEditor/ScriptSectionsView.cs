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
        All = 0xF,

        // Further sections and layouts that the editors of the object model set.
        Events = 0x10,

        Other = 0x20,

        Properties = 0x40,

        DataSourcesAndParameters = 0x80,

        SourceTabs = 0x100,

        SeveralTabs = 0x200,

        Server = 0x400,

        OnlyUserCode = 0x800,

        TabSeparated = 0x1000,

        AllineTabsWithoutTitles = 0x2000
    }
}
