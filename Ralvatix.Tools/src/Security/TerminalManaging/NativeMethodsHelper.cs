/*
 * Wraps the Windows Terminal Services session calls and the kernel32 path-name conversions behind
 * static methods that turn native buffers into managed values. Session enumeration and each
 * per-session query follow one pattern: call the native function; on failure, read the last Win32
 * error, log it and throw Win32Exception; on success, copy the data out of the native buffer and
 * free it in a finally block. The per-session queries differ only in the info class and in the
 * callback that reads the buffer. The address, client and session callbacks log a marshaling error
 * and return null instead of throwing. The path conversions return an empty string on failure, and
 * return the input unchanged where kernel32 is absent.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Linq;
using Ralvatix.Tools.Logging;
using System.ComponentModel;
using System.Diagnostics;

namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Utilities native methods wrapper 
    /// </summary>
    internal static class NativeMethodsHelper
    {
        #region Limits
        public const int WINSTATIONNAME_LENGTH = 32;
        public const int CLIENTADDRESS_LENGTH = 30;
        public const int DOMAIN_LENGTH = 17;
        public const int USERNAME_LENGTH = 20;
        public const int CLIENTNAME_LENGTH = 20;
        public const int MAX_PATH_LENGTH = 260;
        #endregion

        private static readonly DateTime FILETIME_BaseTime = new DateTime(1601, 1, 1);

        /// <summary>
        /// Processes the memory returned by a session query
        /// </summary>
        private delegate T ProcessSessionCallback<T>(IntPtr mem, int returnedBytes);

        #region PtrToStruct
        /// <summary>
        /// Copies count consecutive structures out of a native array by stepping the address by
        /// Marshal.SizeOf(T). For a 24-byte struct at address 1000 and a count of 3, it reads at
        /// 1000, 1024 and 1048. A count of zero gives an empty list. Because PtrToStructure copies
        /// each element into a managed value, the list stays usable after the native buffer is
        /// freed.
        /// </summary>
        private static IList<T> PtrToStructureList<T>(IntPtr ppList, int count) where T : struct
        {
            List<T> result = new List<T>();

            // The address is held as a long so it can be advanced by byte offsets.
            long p = (long)ppList;
            int offset = Marshal.SizeOf(typeof(T));

            for (int i = 0; i < count; i++)
            {
                T si = (T)Marshal.PtrToStructure((IntPtr)p, typeof(T));
                result.Add(si);
                p += offset;
            }

            return result;
        }

        /// <summary>
        /// Treats the value as a Windows FILETIME, a count of 100-nanosecond intervals since the
        /// FILETIME epoch, and returns a UTC DateTime; zero gives the epoch itself.
        /// </summary>
        private static DateTime GetDt(long ticks)
        {
            return DateTime.FromFileTimeUtc(ticks);
        } 
        #endregion

        #region GetSessionInfos

        /// <summary>
        /// Gets the session info array
        /// </summary>
        /// <returns></returns>
        public static IList<WtsSessionInfoNative> GetSessionInfos(ITerminalServerHandle server)
        {
            IntPtr ppSessionInfo;
            int count;

            // Enumerates the sessions on the server; the reserved argument must be 0 and the
            // version 1, and a return of 0 means failure.
            if (NativeMethods.WTSEnumerateSessions(server.Handle, 0, 1, out ppSessionInfo, out count) == 0)
            {
                int error = Marshal.GetLastWin32Error();
                Log.System.TraceData(TraceEventType.Error, 0, new Exception(string.Format("Error GetSessionInfos = {0}", error)));

                // The last Win32 error is read before logging, since logging may reset it.
                throw new Win32Exception(error);
            }

            // The buffer is freed whether or not the copy succeeds; the returned list is
            // unaffected because it holds copies.
            try
            {
                return PtrToStructureList<WtsSessionInfoNative>(ppSessionInfo, count);
            }
            finally
            {
                NativeMethods.WTSFreeMemory(ppSessionInfo);
            }
        } 
        #endregion

        #region QuerySessionInformation
        /// <summary>
        /// Runs one WTSQuerySessionInformation call for the given info class and hands the returned
        /// buffer and its byte count to the callback, whose result becomes the return value. The
        /// callback runs before the buffer is freed, so it must copy what it needs and must not
        /// keep the pointer. A false return from the native call becomes a logged Win32Exception
        /// carrying the last error code.
        /// </summary>
        private static T QuerySessionInformation<T>(ITerminalServerHandle server, int sessionId, WtsInfoClass infoClass, ProcessSessionCallback<T> callback)
        {
            int bytes;
            IntPtr mem;
            if (NativeMethods.WTSQuerySessionInformation(server.Handle, sessionId, infoClass, out mem, out bytes))
            {
                try
                {
                    // The byte count is logged only when verbose tracing is enabled, though the
                    // entry itself is written at Information level.
                    if (Log.System.Switch.ShouldTrace(TraceEventType.Verbose))
                    {
                        Log.System.TraceData(TraceEventType.Information, 0, new Exception(string.Format("Returned bytes QuerySessionInformation<{0}> = {1}", typeof(T), bytes)));
                    }

                    return callback(mem, bytes);
                }
                finally
                {
                    // Frees the native buffer even when the callback throws.
                    NativeMethods.WTSFreeMemory(mem);
                }
            }
            else
            {
                // The error code is read right after the failed call, before any logging runs.
                int error = Marshal.GetLastWin32Error();
                Log.System.TraceData(TraceEventType.Error, 0, new Exception(string.Format("Error QuerySessionInformation<{0}> = {1}", typeof(T), error)));

                throw new Win32Exception(error);
            }
        } 
        #endregion

        #region SendMessage
        /// <summary>
        /// Shows a message box in the given session and returns the button result reported by the
        /// native call. A zero return is logged with the session id and message text, then thrown
        /// as Win32Exception.
        /// </summary>
        public static RemoteMessageBoxResult SendMessage(ITerminalServerHandle server, int sessionId, string title, string message, int style, int timeout, bool wait)
        {
            // A null title or message becomes empty so the byte lengths below can be computed.
            title = title ?? string.Empty;
            message = message ?? string.Empty;

            RemoteMessageBoxResult result;
            // Lengths are passed in bytes, which is characters times the system character size: a
            // five-character title with two-byte characters passes 10.
            if (NativeMethods.WTSSendMessage(server.Handle, sessionId, title, title.Length * Marshal.SystemDefaultCharSize, message, message.Length * Marshal.SystemDefaultCharSize, style, timeout, out result, wait) == 0)
            {
                int error = Marshal.GetLastWin32Error();
                Log.System.TraceData(TraceEventType.Error, 0, new Exception(string.Format("Error SendMessage = {0}, sessionId = {1}, message = {2}", error, sessionId, message)));

                throw new Win32Exception(error);
            }

            return result;
        } 
        #endregion
        
        #region Specific Session Info
        public static WtsProtocolType QuerySessionInformationForClientProtocolType(ITerminalServerHandle server, int sessionId)
        {
            // The protocol type is read as a 16-bit value at the start of the buffer.
            ProcessSessionCallback<WtsProtocolType> callback = (mem, returned) =>
            {
                return (WtsProtocolType)Marshal.ReadInt16(mem);
            };

            return QuerySessionInformation(server, sessionId, WtsInfoClass.WtsClientProtocolType, callback);
        }

        public static string QuerySessionInformationForClientComputerName(ITerminalServerHandle server, int sessionId)
        {
            ProcessSessionCallback<string> callback = (mem, returned) =>
            {
                // The buffer holds a null-terminated Unicode client name.
                return Marshal.PtrToStringUni(mem);
            };

            return QuerySessionInformation(server, sessionId, WtsInfoClass.WtsClientName, callback);
        }

        public static WtsClientAddress QuerySessionInformationForClientAddress(ITerminalServerHandle server, int sessionId)
        {
            ProcessSessionCallback<WtsClientAddress> callback = (mem, returned) =>
            {
                // Stays null if marshaling fails, so the caller receives null rather than an
                // exception for an unreadable buffer.
                WtsClientAddress result = null;
                try
                {
                    WtsClientAddressNative native = (WtsClientAddressNative)Marshal.PtrToStructure(mem, typeof(WtsClientAddressNative));
                    result = new WtsClientAddress
                    {
                        Family = (AddressFamily)(int)native.AddressFamily,
                    };
                    result.Address = native.Address != null &&
                        result.Family == AddressFamily.InterNetwork ?
                            string.Format("{0}.{1}.{2}.{3}", native.Address[2], native.Address[3], native.Address[4], native.Address[5]) :
                                "Not AF_INET family";
                }
                catch (Exception exc)
                {
                    Log.System.TraceData(TraceEventType.Error, 0, exc);
                }

                return result;
            };

            return QuerySessionInformation(server, sessionId, WtsInfoClass.WtsClientAddress, callback);
        }

        public static WtsClient QuerySessionInformationForClientInfo(ITerminalServerHandle server, int sessionId)
        {
            ProcessSessionCallback<WtsClient> callback = (mem, returned) =>
            {
                // Remains null when the native structure cannot be marshaled.
                WtsClient result = null;
                try
                {
                    WtsClientNative native = (WtsClientNative)Marshal.PtrToStructure(mem, typeof(WtsClientNative));
                    // Each 16-bit element of the native address array becomes one character of
                    // ClientAddress, so the string has as many characters as the array has
                    // elements; a null array gives the placeholder text.
                    result = new WtsClient
                    {
                        ClientName = native.ClientName,
                        Domain = native.Domain,
                        UserName = native.UserName,
                        ClientAddress = native.ClientAddress != null ?
                            new string(native.ClientAddress.Select<ushort, char>(n => Convert.ToChar(n)).ToArray()) : "Not AF_INET family",
                        ClientAddressFamily = native.ClientAddressFamily,
                    };
                }
                catch (Exception exc)
                {
                    // The exception is only logged, so a failed read makes the query return null.
                    Log.System.TraceData(TraceEventType.Error, 0, exc);
                }

                return result;
            };

            return QuerySessionInformation(server, sessionId, WtsInfoClass.WtsClientInfo, callback);
        }

        public static WtsSession QuerySessionInformationForSessionInfo(ITerminalServerHandle server, int sessionId)
        {
            ProcessSessionCallback<WtsSession> callback = (mem, returned) =>
            {
                WtsSession result = null;
                try
                {
                    WtsSessionNative native = (WtsSessionNative)Marshal.PtrToStructure(mem, typeof(WtsSessionNative));
                    // Connect and logon times are converted from FILETIME values to UTC DateTime
                    // through GetDt.
                    result = new WtsSession
                    {
                        State = native.State,
                        SessionId = native.SessionId,
                        WinStationName = native.WinStationName,
                        Domain = native.Domain,
                        UserName = native.UserName,
                        ConnectTime = GetDt(native.ConnectTime),
                        LogonTime = GetDt(native.LogonTime),
                    };
                }
                catch (Exception exc)
                {
                    // Logged and swallowed, so the query returns null for a structure it cannot
                    // read.
                    Log.System.TraceData(TraceEventType.Error, 0, exc);
                }

                return result;
            };

            return QuerySessionInformation(server, sessionId, WtsInfoClass.WtsSessionInfo, callback);
        } 
        #endregion

        #region Win File Names

        /// <summary>
        /// Convert long file name to 8.3
        /// </summary>
        /// <param name="longName">Long name</param>
        /// <returns>Retruns Short 8.3 path format name</returns>
        public static string ToShortPathFileName(string longName)
        {
            // Null or empty input returns empty without calling the native function.
            if (string.IsNullOrEmpty(longName))
            {
                return string.Empty;
            }

            // The 4096-character capacity is passed to the native call as the buffer size.
            var lpszShortPath = new System.Text.StringBuilder(4096);
            int r;
            try
            {
                // The native call returns the length of the converted path, or 0 on failure.
                r = NativeMethods.GetShortPathName(longName, lpszShortPath, lpszShortPath.Capacity);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                // No kernel32 file names (Mono on Linux): there a name has no other form.
                return longName;
            }

            // A zero result is reported as an empty string rather than as an exception.
            if (r == 0)
            {
                return string.Empty;
            }

            return lpszShortPath.ToString();
        }

        /// <summary>
        /// Convert 8.3 path format to Long name
        /// </summary>
        /// <param name="shortName">8.3 Short name</param>
        /// <returns>Retruns Long name path format</returns>
        public static string ToLongPathFileName(string shortName)
        {
            // Null or empty input returns empty without calling the native function.
            if (string.IsNullOrEmpty(shortName))
            {
                return string.Empty;
            }

            var lpszLongPath = new System.Text.StringBuilder(4096);
            int r;
            try
            {
                // As with the short form, the native call returns the converted length, or 0 on
                // failure.
                r = NativeMethods.GetLongPathName(shortName, lpszLongPath, lpszLongPath.Capacity);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                // No kernel32 file names (Mono on Linux): there a name has no other form.
                return shortName;
            }
            // A failed conversion yields an empty string rather than the input.
            if (r == 0)
            {
                return string.Empty;
            }

            return lpszLongPath.ToString();
        } 
        #endregion
    }
}
