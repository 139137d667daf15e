namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// WSDL runtime parameter collection
    /// </summary>
    public interface IWebSvcRuntimeParameterCollection :
        INativeNamedCollection,
        INamedItemCollection,
        IBaseCollection<IWebSvcRuntimeParameter>,
        System.Collections.Generic.IEnumerable<IWebSvcRuntimeParameter>
    {
        #region Properties

        /// <summary>
        /// Input parameters
        /// </summary>
        new WebRuntimeParameterReadonlyCollection Input
        {
            // This hides the metadata view with runtime parameters.
            get;
        }

        /// <summary>
        /// Output parameters
        /// </summary>
        new WebRuntimeParameterReadonlyCollection Output
        {
            get;
        }

        /// <summary>
        /// Parameters without return
        /// </summary>
        new WebRuntimeParameterReadonlyCollection WithoutReturn
        {
            // This view holds every parameter except the return one.
            get;
        }

        /// <summary>
        /// Return parameter (NULL if does not exist)
        /// </summary>
        new IWebSvcRuntimeParameter Return
        {
            // This is null when the operation has no return value.
            get;
        }

        #endregion

        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        new IWebSvcRuntimeParameter this[string name]
        {
            // The runtime name indexer throws on a miss.
            get;
        }

        #endregion
    }
}
