namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service parameter collection
    /// </summary>
    public interface IWebSvcParameterCollection:
        INativeNamedCollection,
        INamedItemCollection,
        INamelessModelItemBaseCollection<IWebSvcParameter>
    {
        #region Properties

        /// <summary>
        /// Input parameters
        /// </summary>
        WebParameterReadonlyCollection Input
        {
            // The input view is a read-only projection of the same parameters.
            get;
        }

        /// <summary>
        /// Output parameters
        /// </summary>
        WebParameterReadonlyCollection Output
        {
            get;
        }

        /// <summary>
        /// Parameters without return
        /// </summary>
        WebParameterReadonlyCollection WithoutReturn
        {
            // This view holds every parameter except the one with Return direction.
            get;
        }

        /// <summary>
        /// Return parameter (NULL if does not exist)
        /// </summary>
        IWebSvcParameter Return
        {
            // This is null when the operation returns nothing.
            get;
        }

        #endregion

        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        IWebSvcParameter this[string name]
        {
            // The name indexer throws when no parameter matches.
            get;
        }

        #endregion
    }
}
