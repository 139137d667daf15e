using System;
using System.Runtime.InteropServices.ComTypes;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Date and time conversions.
    /// </summary>
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Local time of a Windows FILETIME (100-ns intervals since 1601-01-01 UTC).
        /// </summary>
        public static DateTime FileTimeToDateTime(FILETIME fileTime)
        {
            return DateTime.FromFileTime(((long)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime);
        }
    }
}
