namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    /// <summary>
    /// WSDL channel state
    /// </summary>
    public enum WebSvcChannelState
    {
        /// <summary>
        /// Created
        /// </summary>
        Created = 0,

        /// <summary>
        /// Opened
        /// </summary>
        Opened = 1,

        /// <summary>
        /// Closed
        /// </summary>
        Closed = 2,

        /// <summary>
        /// Faulted
        /// </summary>
        Faulted = 3,

        /// <summary>
        /// Aborted
        /// </summary>
        Aborted = 4,

        /// <summary>
        /// Disposed
        /// </summary>
        Disposed = 5
    }
}
