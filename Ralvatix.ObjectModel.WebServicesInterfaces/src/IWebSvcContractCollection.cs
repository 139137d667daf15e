namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service contract collection interface
    /// </summary>
    public interface IWebSvcContractCollection:
        INativeNamedCollection,
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcContract>
    {
        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcContract this[string name]
        {
            // The name indexer throws when the contract is absent.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcContract this[Guid id]
        {
            // The Guid indexer throws when the contract is absent.
            get;
        }

        #endregion
    }
}
