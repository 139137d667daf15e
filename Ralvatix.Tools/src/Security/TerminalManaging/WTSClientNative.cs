using System.Runtime.InteropServices;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Field order and sizes follow the native WTSCLIENT layout one field at a time. Moving or
    /// resizing any field misaligns every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct WtsClientNative
    {
        /// <summary>
        /// ByValTStr sizes count characters including the terminator. With CharSet.Unicode, 21
        /// characters take 42 bytes, leaving 20 usable.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string ClientName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
        public string Domain;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string UserName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
        public string WorkDirectory;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
        public string InitialProgram;

        [MarshalAs(UnmanagedType.U1)]
        public byte EncryptionLevel; // encryption level
        [MarshalAs(UnmanagedType.U4)]
        public uint ClientAddressFamily; // address family of the client
        /// <summary>
        /// Holds 31 ushort values (62 bytes), unlike the 20-byte array in WtsClientAddressNative.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31, ArraySubType = UnmanagedType.U2)]
        public ushort[] ClientAddress; // client network address
        [MarshalAs(UnmanagedType.U2)]
        public ushort HRes; // horizontal resolution of the client display
        [MarshalAs(UnmanagedType.U2)]
        public ushort VRes; // vertical resolution of the client display
        [MarshalAs(UnmanagedType.U2)]
        public ushort ColorDepth; // client color depth

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
        public string ClientDirectory;
        [MarshalAs(UnmanagedType.U4)]
        public uint ClientBuildNumber; // build number of the client
        [MarshalAs(UnmanagedType.U4)]
        public uint ClientHardwareId; // hardware ID of the client
        [MarshalAs(UnmanagedType.U2)]
        public ushort ClientProductId; // product ID of the client
        [MarshalAs(UnmanagedType.U2)]
        public ushort OutBufCountHost; // ATTENTION: for output always 2, host to client
        [MarshalAs(UnmanagedType.U2)]
        public ushort OutBufCountClient; // ATTENTION: for output always 2
        [MarshalAs(UnmanagedType.U2)]
        public ushort OutBufLength; // ATTENTION: for output always 1600, client to host

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
        public string DeviceId;
    } // struct WtsClientNative
} // namespace Ralvatix.Tools.Security.TerminalManaging
