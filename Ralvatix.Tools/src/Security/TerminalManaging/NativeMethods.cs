/*
 * P/Invoke declarations for listing and querying terminal sessions, sending a message box to a
 * session, and converting between short and long file paths. The Unicode entries pass UTF-16
 * strings, and SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Remote Desktop Services (wtsapi32) and path (kernel32) functions used by
    /// <see cref="NativeMethodsHelper"/>.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// WTS_CURRENT_SERVER_HANDLE: the server the process runs on.
        /// </summary>
        public static readonly IntPtr LocalServerHandle = IntPtr.Zero;

        /// <summary>
        /// Returns nonzero on success and hands back an unmanaged array of count session entries,
        /// which must be released with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int WTSEnumerateSessions(IntPtr hServer, int reserved, int version, out IntPtr ppSessionInfo, out int count);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr pMemory);

        /// <summary>
        /// The returned buffer is unmanaged as well and is released with WTSFreeMemory;
        /// pBytesReturned gives its size.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WtsInfoClass wtsInfoClass, out IntPtr ppBuffer, out int pBytesReturned);

        /// <summary>
        /// With bWait true the call blocks until the user answers or the timeout passes, and the
        /// answer comes back in pResponse.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int WTSSendMessage(IntPtr hServer, int sessionId, string pTitle, int titleLength, string pMessage, int messageLength,
            int style, int timeout, out RemoteMessageBoxResult pResponse, [MarshalAs(UnmanagedType.Bool)] bool bWait);

        /// <summary>
        /// Both path calls return the length written without the terminator, a larger required size
        /// when cchBuffer is too small, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetLongPathName(string lpszShortPath, StringBuilder lpszLongPath, int cchBuffer);
    }
}
