namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    ///     Indicates if the value is good or bad.
    /// </summary>
    public enum OPCQuality
    {
        /// <summary>
        ///     Indicates some kind of error occurred.
        /// </summary>
        Bad = 0,

        /// <summary>
        ///     Indicates the server doesn't know what the quality is.
        /// </summary>
        Uncertain = 64,

        /// <summary>
        ///     Indicates the value is good.
        /// </summary>
        Good = 192
    };
}
