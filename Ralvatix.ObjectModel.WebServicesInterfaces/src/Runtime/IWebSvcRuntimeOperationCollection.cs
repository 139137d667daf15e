namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// WSDL runtime operation collection
    /// </summary>
    public interface IWebSvcRuntimeOperationCollection<T>:
        INativeNamedCollection,
        INamedItemCollection,
        IBaseCollection<T>
    where
        T:IWebSvcRuntimeOperation
    {
        #region Items
        int Count
        {
            get;
        }
        T this[int index]
        {
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="name">Operation name</param>
        /// <returns>Item if found, else NULL</returns>
        new T this[string name]
        {
            // The runtime name indexer returns null when no operation matches, so callers must
            // check the result.
            get;
        }

        /// <summary>
        /// Item
        /// </summary>
        /// <param name="id">Operation id</param>
        /// <returns>Item if found, else NULL</returns>
        new T this[Guid id]
        {
            // The runtime Guid indexer returns null when no operation matches.
            get;
        }        

        #endregion
    }
}
