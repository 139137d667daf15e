namespace Ralvatix.Clients.OPCClient.Design
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The class for managing the selection of OPC-server.
    /// </summary>
    public interface ISelectOPCServerCallback
    {
        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <returns>List of server names.</returns>
        List<OPCServerInfo> GetServerNames(string computerName, params Guid[] categories);
    }
}
