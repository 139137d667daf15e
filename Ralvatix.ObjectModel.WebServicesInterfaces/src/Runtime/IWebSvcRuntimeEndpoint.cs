namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using Ralvatix.Tools;

    /// <summary>
    /// WSDL runtime endpoint interface
    /// </summary>
    public interface IWebSvcRuntimeEndpoint :
        INamed
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // This is the same Guid used by QueryEndpointById.
            get;
        }

        /// <summary>
        /// Address
        /// </summary>
        IWebSvcEndpointAddress Address
        {
            get;
        }

        /// <summary>
        /// Contract (linked)
        /// </summary>
        IWebSvcRuntimeContract<IWebSvcRuntimeOperation> Contract
        {
            get;
        }

        /// <summary>
        /// State of proxy or channel object
        /// </summary>
        WebSvcChannelState State
        {
            // The state reflects the underlying proxy or channel. Disposed follows Release.
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        void Release();

        #endregion
    }
}
