/*
 * Adds a list of variable names to SendCommandEventArgs; the constructor starts it empty.
 */
using System.Collections.Generic;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    public class SendCommandExtEventArgs : SendCommandEventArgs
    {
        public SendCommandExtEventArgs()
        {
            VarsNames = new List<string>();
        }

        public List<string> VarsNames { get; set; }
    }
}
