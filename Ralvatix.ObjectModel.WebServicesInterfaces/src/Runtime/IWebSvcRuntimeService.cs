namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using System.ComponentModel;
    using Ralvatix.Tools;

    /// <summary>
    /// WSDL runtime service interface
    /// </summary>
    public interface IWebSvcRuntimeService :
        INamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Query endpoint by name
        /// </summary>
        /// <param name="name">Name (case sensitive)</param>
        /// <param name="assemblyFullName">Assembly full name</param>
        /// <returns>IWebSvcRuntimeEndpoint</returns>
        IWebSvcRuntimeEndpoint QueryEndpointByName(string name, string assemblyFullName);

        /// <summary>
        /// Query endpoint by id 
        /// </summary>
        /// <param name="id">Endpoint id </param>
        /// <param name="assemblyFullName">Assembly full name</param>
        /// <returns>IWebSvcRuntimeEndpoint</returns>
        IWebSvcRuntimeEndpoint QueryEndpointById(Guid id, string assemblyFullName);

        /// <summary>
        /// Query asynchronous endpoint by name
        /// </summary>
        /// <param name="name">Name (case sensitive)</param>
        /// <param name="assemblyFullName">Assembly full name</param>
        /// <param name="callback">Callback</param>
        /// <param name="synchronize">Synchronize if any</param>
        /// <returns>IWebSvcRuntimeEndpointAsync</returns>
        IWebSvcRuntimeEndpointAsync QueryAsyncEndpointByName(
            string name,
            string assemblyFullName,
            IWebSvcRuntimeAsyncCallback callback,
            ISynchronizeInvoke synchronize);

        /// <summary>
        /// Query asynchronous endpoint by id 
        /// </summary>
        /// <param name="id">Endpoint id </param>
        /// <param name="assemblyFullName">Assembly full name</param>
        /// <param name="callback">Callback</param>
        /// <param name="synchronize">Synchronize if any</param>
        /// <returns>IWebSvcRuntimeEndpointAsync</returns>
        IWebSvcRuntimeEndpointAsync QueryAsyncEndpointById(
            Guid id,
            string assemblyFullName,
            IWebSvcRuntimeAsyncCallback callback,
            ISynchronizeInvoke synchronize);

        #endregion
    }
}
