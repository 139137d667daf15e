namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// Indicates the types of namespace supported by the server.
    /// </summary>
    public enum OPCNamespaceType
    {
        /// <summary>
        /// The browse has not been started yet.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates the OPC server can organize its point in a hierarchical namespace.
        /// </summary>
        Hierarchial = 1,
		
        /// <summary>
        /// Indicates the OPC server places all its points in the root and these points have unique string Ids.
        /// </summary>
        Flat = 2
    };
}
