using System;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Terminal Handle
    /// </summary>
    public class LocalServerHandle : ITerminalServerHandle
    {
        /// <summary>
        /// Server handle
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Always returns the local server handle, so queries through this object address
                // the local machine.
                return NativeMethods.LocalServerHandle;
            }
        }
    }
}
