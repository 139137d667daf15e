namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// WSDL runtime service collection
    /// </summary>
    public interface IWebSvcRuntimeServiceCollection :
        INamedItemCollection,
        IBaseCollection<IWebSvcRuntimeService>
    {
        #region Items

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Item if found, else exception</returns>
        new IWebSvcRuntimeService this[string name]
        {
            // The name indexer throws for an unknown runtime service.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Item if found, else exception</returns>
        new IWebSvcRuntimeService this[Guid id]
        {
            // The Guid indexer throws for an unknown runtime service.
            get;
        }

        #endregion
    }
}
