using System;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Security;

namespace Ralvatix.Reporting.Core
{
    /// <summary>
    /// NUnmanaged API functions used for importing a WindowsIdentity object from a windows logon token
    /// </summary>
    [ComVisible(false),
    SuppressUnmanagedCodeSecurity] 
    internal sealed class UnsafeNativeMethods
    {
        /// <summary>
        /// With SetLastError, the cause of a false result can be read through
        /// Marshal.GetLastWin32Error. A token that is returned must be released with CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LogonUser", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(
            String username,
            String domain,
            String password,
            Int32 logonType,
            Int32 logonProvider,
            ref IntPtr token);

        /// <summary>
        /// Closes the object handle
        /// </summary>
        /// <param name="handle">Access token to close</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern Boolean CloseHandle(IntPtr handle);
    }


}
