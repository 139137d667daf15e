/*
 * Event data carrying a single text message from the debugger.
 */
using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    public class DebuggerSendMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
