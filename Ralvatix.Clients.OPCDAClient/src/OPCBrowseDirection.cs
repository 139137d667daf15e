namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// Denotes the direction that we are browing.
    /// </summary>
    /// <threadsafety> This enumeration is thread safe.</threadsafety>
    public enum OPCBrowseDirection
    {
        /// <summary>
        /// Value 0, so an unset direction field defaults to no movement.
        /// </summary>
        None,
        Up,
        Down,
        To
    }
}
