namespace Ralvatix.Tools.Security.TerminalManaging
{
    /// <summary>
    /// Specifies a WinStation protocol type.
    /// </summary>
    public enum WtsProtocolType : short
    {
        /// <summary>
        /// The console WinStation.
        /// </summary>
        WtsConsole = 0,
        /// <summary>
        /// Reserved for future use.
        /// </summary>
        WtsReserved = 1,
        /// <summary>
        /// The Microsoft RDP WinStation.
        /// </summary>
        WtsRDP = 2
    }
}
