namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    /// <summary>
    /// WSDL runtime manager interface
    /// </summary>
    public interface IWebSvcRuntimeManager
    {
        #region Properties

        /// <summary>
        /// Services
        /// </summary>
        IWebSvcRuntimeServiceCollection Services
        {
            // These services are the runtime counterparts of the manager's configured services.
            get;
        }

        #endregion
    }
}
