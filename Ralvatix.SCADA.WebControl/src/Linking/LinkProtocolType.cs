namespace Ralvatix.SCADA.WebControl.Linking
{
    /// <summary>
    /// Тип протокола подключения.
    /// </summary>
    public enum LinkProtocolType : int
    {
        /// <summary>
        /// Explicit values keep each member's number stable if members are reordered.
        /// </summary>
        TCP = 0,
        HTTP = 1,
        HTTPS = 2,
    }
}
