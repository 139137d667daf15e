namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Информация о Breakpoint для отображения.
    /// </summary>
    public struct DebugBreakpoint
    {
        /// <summary>
        /// Полное имя скрипта, в котором установлен Breakpoint.
        /// </summary>
        public string ScriptFullName { get; set; }

        /// <summary>
        /// Номер строки, на котором установлен Breakpoint.
        /// </summary>
        public int LineNo { get; set; }

        /// <summary>
        /// Состояние.
        /// </summary>
        public bool State { get; set; }

        /// <summary>
        /// Глобальный ID скрипта.
        /// </summary>
        public System.Guid ScriptId { get; set; }

        /// <summary>
        /// Часть скрипта, к которой привязан Breakpoint.
        /// </summary>
        public ScriptCodePart CodePart { get; set; }

        /// <summary>
        /// Свойство, возвращающее пустой объект.
        /// </summary>
        public static DebugBreakpoint Empty
        {
            // A default struct with a null name, line 0, an empty Guid and the first CodePart
            // value.
            get { return new DebugBreakpoint(); }
        }
    }
}
