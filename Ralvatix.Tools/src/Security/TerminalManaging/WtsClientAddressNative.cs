using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WtsClientAddressNative
    {
        public UInt32 AddressFamily; // AF_INET, AF_INET6, AF_IPX, AF_NETBIOS, AF_UNSPEC
        /// <summary>
        /// Fixed inline array of 20 bytes, so the struct marshals to 24 bytes after the 4-byte
        /// family.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U1)]
        public byte[] Address; // client network address
    } // struct WtsClientAddressNative
} // namespace Ralvatix.Tools.Security.TerminalManaging
