namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service endpoint collection interface
    /// </summary>
    public interface IWebSvcEndpointCollection:
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcEndpoint>
    {
        #region Methods

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcEndpoint this[string name]
        {
            // The name indexer throws for an unknown endpoint.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcEndpoint this[Guid id]
        {
            // The Guid indexer throws for an unknown endpoint.
            get;
        }

        #endregion
    }
}
