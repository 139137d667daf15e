namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service behavior collection interface
    /// </summary>
    public interface IWebSvcBehaviorCollection:
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcBehavior>
    {
        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcBehavior this[string name]
        {
            // The name indexer throws when no behavior with that name exists; it does not return
            // null.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcBehavior this[Guid id]
        {
            // The Guid indexer also throws when no match is found.
            get;
        }

        #endregion
    }
}
