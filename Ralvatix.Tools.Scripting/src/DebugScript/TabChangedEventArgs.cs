using System;

namespace  Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Оповещает о том, что произошла смена вкладки
    /// </summary>
    public class TabChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Имя скрипта, который отображен на активной вкладке
        /// </summary>
        public string ScriptFullName { get; set; }
    }
}
