/*
 * Event data carrying one CodePosition, the current position in script code.
 */
using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    public class CurrentCodePosEventArgs: EventArgs
    {
        public CodePosition Position { get; set; }
    }
}
