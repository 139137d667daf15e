namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service operation collection interface
    /// </summary>
    public interface IWebSvcOperationCollection:
        INativeNamedCollection,
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcOperation>
    {
        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcOperation this[string name]
        {
            // The name indexer throws when no operation matches.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcOperation this[Guid id]
        {
            // The Guid indexer throws when no operation matches.
            get;
        }        

        #endregion
    }
}
