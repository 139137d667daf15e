namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// WSDL runtime helper interface
    /// </summary>
    public interface IWebServiceRuntimeHelper
    {
        #region Methods

        /// <summary>
        /// GetManager
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns>IWebSvcManager</returns>
        IWebSvcManager GetManager(object context);

        /// <summary>
        /// GetEndpointRuntime
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="manager">Manager</param>
        /// <param name="serviceId">Service Id</param>
        /// <param name="endpointId">Endpoint id</param>
        /// <returns>IWebSvcRuntimeEndpoint</returns>
        IWebSvcRuntimeEndpoint GetEndpointRuntime(object context, IWebSvcManager manager, Guid serviceId, Guid endpointId);

        /// <summary>
        /// GetAsyncEndpointRuntime
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="manager">Manager</param>
        /// <param name="serviceId">Service Id</param>
        /// <param name="endpointId">Endpoint Id</param>
        /// <param name="callback">Callback</param>
        /// <param name="synchronize">Synchronize if any</param>
        /// <returns>IWebSvcRuntimeEndpointAsync</returns>
        IWebSvcRuntimeEndpointAsync GetAsyncEndpointRuntime(object client, IWebSvcManager manager, Guid serviceId, Guid endpointId, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize);

        /// <summary>
        /// ExecuteOperationSequence
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="endpoint">Endpoint</param>
        /// <param name="opers">Operations</param>
        void ExecuteOperationSequence<T>(IWebSvcRuntimeEndpoint endpoint, IEnumerable<RtOperation<T>> opers);

        /// <summary>
        /// ExecuteOperation
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="endpoint">Endpoint</param>
        /// <param name="oper">Operation</param>
        void ExecuteOperation<T>(IWebSvcRuntimeEndpoint endpoint, RtOperation<T> oper);

        #endregion
    }
}
