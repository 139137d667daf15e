namespace Ralvatix.Clients.OPCClient.Interfaces
{
    /// <summary>
    /// Direction to browse in the server's browse space.
    /// </summary>
    public enum OPCBrowseDirection
    {
        /// <summary>
        /// None. Default value.
        /// </summary>
        None = 0,

        /// <summary>
        /// Up towards the root.
        /// </summary>
        Up = 1,

        /// <summary>
        /// Down towards the leaves.
        /// </summary>
        Down = 2,

        /// <summary>
        /// To a specific position in the tree.
        /// </summary>
        To = 3
    }
}
