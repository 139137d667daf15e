namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using Ralvatix.Tools;

    /// <summary>
    /// WSDL runtime asynchronous endpoint interface
    /// </summary>
    public interface IWebSvcRuntimeEndpointAsync :
        IWebSvcRuntimeEndpoint,
        INamed
    {
        #region Properties

        /// <summary>
        /// Contract (linked)
        /// </summary>
        new IWebSvcRuntimeContract<IWebSvcRuntimeOperationAsync> Contract
        {
            // This hides the base Contract so callers get asynchronous operations.
            get;
        }

        #endregion
    }
}
