using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Коллекция глобальных переменных и их тип
    /// </summary>
    public class VariablesValueEventArgs : EventArgs
    {
        /// <summary>
        /// Current values of variables as sent by the debugger.
        /// </summary>
        public List<DebugVariable> Vars { get; set; }
    }
}
