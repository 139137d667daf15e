namespace Ralvatix.Clients.OPCDAClient
{
    /// <summary>
    /// A bitmask used to select the scope of server connections enumerated by EnumClassesOfCategories.
    /// </summary>
    public enum OPCEnumScope
    {
        /// <summary>
        /// Uninitialized enumeration value.
        /// </summary>
        None = 0,

        /// <summary>
        /// Enumerate the connections that are only available to local clients.
        /// </summary>
        PrivateConnections = 1, 

        /// <summary>
        /// Enumerate the connections that are available to remote clients.
        /// </summary>
        PublicConnections = 2, 

        /// <summary>
        /// Enumerate all connections that are on the server.
        /// </summary>
        AllConnections = PrivateConnections | PublicConnections, 

        /// <summary>
        /// Enumerate the connections in the private half of the registry.
        /// </summary>
        Private = 4, 

        /// <summary>
        /// Enumerate the connections in the public half of the registry.
        /// </summary>
        Public = 5, 

        /// <summary>
        /// Enumerate all connections on the server.
        /// </summary>
        All = 6
    };
}
