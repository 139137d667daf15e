using System.Runtime.InteropServices;

namespace Ralvatix.Tools.Security.TerminalManaging
{
/// <summary>
/// Contains information about a client session on a
/// Remote Desktop Session Host (RD Session Host) server.
/// </summary>
	public struct WtsSessionInfoNative
	{
        public uint SessionId;
        /// <summary>
        /// Marshalled as a pointer to a string, not as an inline buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string WinStationName;
        public WtsConnectState State;
	}
}
