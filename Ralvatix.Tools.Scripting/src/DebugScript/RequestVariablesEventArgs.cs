/*
 * Event data carrying a list of variable names being requested.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    public class RequestVariablesEventArgs : EventArgs
    {
        public List<string> VarNames { get; set; }
    }
}
