namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service service collection interface
    /// </summary>
    public interface IWebSvcServiceCollection:
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcService>
    {
        #region Items

        /// <summary>
        /// Gets the indexed item 
        /// </summary>
        /// <param name="name">Indexed item name</param>
        /// <returns>Indexed item</returns>
        IWebSvcService this[string name]
        {
            // The name indexer looks up the service by name.
            get;
        }

        /// <summary>
        /// Gets the indexed item 
        /// </summary>
        /// <param name="id">Indexed item id</param>
        /// <returns>Indexed item</returns>
        IWebSvcService this[Guid id]
        {
            // The Guid indexer looks up the service by its Id.
            get;
        }

        #endregion
    }
}
