namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
    /// <summary>
    /// Перечисление возможных доступных действий в редакторе кода.
    /// </summary>
    public enum TextEditAction
    {
        /// <summary>
        /// Поиск
        /// </summary>
        Find = 0,

        /// <summary>
        /// Заменить
        /// </summary>
        Replace = 1
    }
}
