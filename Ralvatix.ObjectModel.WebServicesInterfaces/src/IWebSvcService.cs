namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;

    /// <summary>
    /// Web service service interface
    /// </summary>
    public interface IWebSvcService:
        INamed,
        IServiceProvider
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // This Guid is the serviceId passed to the runtime helper's lookups.
            get;
        }

        /// <summary>
        /// Contracts
        /// </summary>
        IWebSvcContractCollection Contracts
        {
            get;
        }

        /// <summary>
        /// Bindings
        /// </summary>
        IWebSvcBindingCollection Bindings
        {
            get;
        }

        /// <summary>
        /// Behaviors
        /// </summary>
        IWebSvcBehaviorCollection Behaviors
        {
            get;
        }

        /// <summary>
        /// Endpoints
        /// </summary>
        IWebSvcEndpointCollection Endpoints
        {
            get;
        }

        #endregion
    }
}
