using System;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Интерфейс терминального сервера.
    /// </summary>
    public interface ITerminalServerHandle
    {
        /// <summary>
        /// Raw native handle to the terminal server, held as IntPtr for interop.
        /// </summary>
        IntPtr Handle { get; }
    }
}
