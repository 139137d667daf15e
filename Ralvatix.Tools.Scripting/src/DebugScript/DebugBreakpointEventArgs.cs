using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Информация о Breakpoint для отображения.
    /// </summary>
    public class DebugBreakpointEventArgs : EventArgs
    {
        /// <summary>
        /// Объект Breakpoint.
        /// </summary>
        public DebugBreakpoint Breakpoint { get; set; }
    }
}
