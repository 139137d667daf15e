using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Класс, содержит текущий стек вызова.
    /// </summary>
    public class  CallStackEventArgs: EventArgs
    {
        /// <summary>
        /// Свойство хранит стек вызова.
        /// </summary>
        public List<string> CallStack{ get; set; }
    }
}
