namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// Web service contract interface
    /// </summary>
    public interface IWebSvcContract:
        INamed,
        INativeNamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // Endpoints link to a contract, and this identifier keys that contract.
            get;
        }

        /// <summary>
        /// Operations
        /// </summary>
        IWebSvcOperationCollection Operations
        {
            // The operations here are metadata only. Execution happens through the runtime
            // contract.
            get;
        }

        #endregion
    }
}
