namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service binding collection interface
    /// </summary>
    public interface IWebSvcBindingCollection:
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcBinding>
    {
        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcBinding this[string name]
        {
            // The name indexer throws for an unknown binding.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcBinding this[Guid id]
        {
            // The Guid indexer throws for an unknown binding.
            get;
        }

        #endregion
    }
}
