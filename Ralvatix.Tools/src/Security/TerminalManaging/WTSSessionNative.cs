/*
 * Managed layout of a native session record for interop. Sequential layout with Unicode strings
 * keeps field order and character width fixed, so the struct can be marshaled field by field.
 */
using System.Runtime.InteropServices;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct WtsSessionNative
    {
        public WtsConnectState State;
        public uint SessionId;
        public uint IncomingBytes;
        public uint OutgoingBytes;
        public uint IncomingFrames;
        public uint OutgoingFrames;
        public uint IncomingCompressedBytes;
        public uint OutgoingCompressedBytes;
        /// <summary>
        /// ByValTStr embeds a fixed buffer of 32 characters inline, including the terminator, so at
        /// most 31 characters survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string WinStationName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string Domain;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string UserName;
        /// <summary>
        /// Each time is marshaled as an 8-byte signed integer.
        /// </summary>
        [MarshalAs(UnmanagedType.I8)]
        public long ConnectTime;
        [MarshalAs(UnmanagedType.I8)]
        public long DisconnectTime;
        [MarshalAs(UnmanagedType.I8)]
        public long LastInputTime;
        [MarshalAs(UnmanagedType.I8)]
        public long LogonTime;
        [MarshalAs(UnmanagedType.I8)]
        public long CurrentTime;
    }
}
