namespace Ralvatix.Tools.Security.TerminalManaging
{
    public enum WtsInfoClass
    {
        /// <summary>
        /// Values are implicit and positional: WtsInitialProgram is 0, WtsSessionId 4,
        /// WtsClientProtocolType 16 and WtsSessionInfo 24. They must stay in native WTS_INFO_CLASS
        /// order, so never insert, remove or reorder members, or every query after that point asks
        /// for the wrong class.
        /// </summary>
        WtsInitialProgram,
        WtsApplicationName,
        WtsWorkingDirectory,
        WtsOEMId,
        WtsSessionId,
        // Name of the user associated with the session.
        WtsUserName,
        // Name of the WinStation (forms a transport name).
        // The WinStation name is the complete name of the WinStation, including the protocol type.
        // For example, "RDP-Tcp#0".
        WtsWinStationName,
        // Name of the domain to which the logged-on user belongs.
        WtsDomainName,
        // One of the following connection state constants defined in the WTS_CONNECTSTATE_CLASS enumeration type:
        WtsConnectState,
        // The build number of the client.
        WtsClientBuildNumber,
        // A null-terminated string that contains the name of the client.
        WtsClientName,
        // A null-terminated string that contains the directory in which the client is installed.
        WtsClientDirectory,
        // A unique product identifier for the client.
        WtsClientProductId,
        // The hardware identifier for the client. The WTS_CLIENT_PRODUCT_ID_INFO structure identifies the client as a Win32 ROC client.
        WtsClientHardwareId,
        // The network type and network address of the client. The WTS_CLIENT_ADDRESS structure identifies the network type. The network address
        // is encoded in a platform-independent format that is based on the network type.
        WtsClientAddress,
        // Information about the display resolution of the client. The WTS_CLIENT_DISPLAY structure specifies the horizontal and vertical resolutions
        // of the client's display, in pixels, and the client's color depth.
        WtsClientDisplay,
        /// <summary>
        /// The returned value fits WtsProtocolType, which is declared over short: 0 is the console
        /// and 2 is RDP.
        /// </summary>
        WtsClientProtocolType,
        // A LARGE_INTEGER value containing the amount of time (in milliseconds) that a session can be idle (that is, no user input of any type)
        // before it is considered inactive (disconnected).
        WtsIdleTime,
        // A LARGE_INTEGER structure representing the session's logon time as the number of 100-nanosecond intervals since January 1, 1601.
        // You can convert this value to a FILETIME type using the FileTimeToLocalFileTime function.
        WtsLogonTime,
        // A LARGE_INTEGER value containing the number of total net bytes received on the WinStation.
        WtsIncomingBytes,
        // A LARGE_INTEGER value containing the number of total net bytes sent on the WinStation.
        WtsOutgoingBytes,
        // A LARGE_INTEGER value containing the number of total net frames received on the WinStation.
        WtsIncomingFrames,
        // A LARGE_INTEGER value containing the number of total net frames sent on the WinStation.
        WtsOutgoingFrames,
        // Extended information about the client such as the session's initial program, working directory and protocol type.
        WtsClientInfo,
        // Extended information about the session such as the domain name, local user name, WinStation name, session state, connect state,
        // session identifier, and logon time.
        WtsSessionInfo
    }
}
