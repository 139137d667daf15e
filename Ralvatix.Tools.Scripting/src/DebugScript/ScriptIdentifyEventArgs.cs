/*
 * Event arguments carrying one ScriptNodeInfo in a settable Script property.
 */
namespace Ralvatix.Tools.Scripting.DebugScript
{
    public class ScriptIdentifyEventArgs : System.EventArgs
    {
        public ScriptNodeInfo Script { get; set; }
    }
}
