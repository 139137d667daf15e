namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// WSDL configuration interface
    /// </summary>
    public interface IWebSvcConfiguration:
        IDisposable
    {
        #region Properties

        /// <summary>
        /// Service descriptor
        /// </summary>
        IWebSvcService Descriptor
        {
            // The descriptor should not be used after Dispose.
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// DoVerifyTags
        /// </summary>
        /// <param name="endpointId">Endpoint ID</param>
        /// <param name="items">Tag items</param>
        /// <returns>Errors if any</returns>
        IDictionary<WebSvcTagItem, WebSvcTagItemVerificationResult> DoVerifyTags(Guid endpointId, WebSvcTagItem[] items);
        
        /// <summary>
        /// DoCheckConnection
        /// </summary>
        /// <param name="endpointId">Endpoint ID</param>
        /// <param name="operationId">Operation ID</param>
        /// <returns>Endpoint check info structure</returns>
        WebSvcEndpointCheckInfo DoCheckConnection(Guid endpointId, Guid operationId);

        #endregion
    }
}
