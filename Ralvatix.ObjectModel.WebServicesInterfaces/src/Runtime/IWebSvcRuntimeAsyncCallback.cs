namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;

    /// <summary>
    /// WSDL runtime asynchronous callback
    /// </summary>
    public interface IWebSvcRuntimeAsyncCallback
    {
        #region Methods

        /// <summary>
        /// OnComplete
        /// </summary>
        /// <param name="operationId">Operation id</param>
        /// <param name="context">Context</param>
        /// <param name="canceled">Flag indicating if operation has been canceled</param>
        /// <param name="error">Error if any</param>
        void OnComplete(Guid operationId, object context, bool canceled, Exception error);

        #endregion
    }
}
