namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service behavior element collection interface
    /// </summary>
    public interface IWebSvcBehaviorElementCollection:
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcBehaviorElement>
    {
        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcBehaviorElement this[string name]
        {
            // Lookup by name throws when the element is missing, unlike the runtime collections,
            // which return null.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcBehaviorElement this[Guid id]
        {
            // Lookup by Guid throws on a miss.
            get;
        }

        #endregion
    }
}
