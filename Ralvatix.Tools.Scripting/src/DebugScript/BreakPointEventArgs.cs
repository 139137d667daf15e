using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Класс содержащий информацию о точке останова.
    /// </summary>
    public class BreakpointEventArgs : EventArgs
    {
        /// <summary>
        /// Свойство хранит Breakpoint.
        /// </summary>
        public Breakpoint BreakPoint { get; set; }

        /// <summary>
        /// Срабатывание или снятие точки
        /// </summary>
        public bool State { get; set; }
    }
}
