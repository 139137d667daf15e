namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using Ralvatix.Tools;

    /// <summary>
    /// Web service endpoint interface
    /// </summary>
    public interface IWebSvcEndpoint:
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

        /// <summary>
        /// Address
        /// </summary>
        IWebSvcEndpointAddress Address
        {
            // The dialog writes this address into the report's Endpoint element.
            get;
        }

        /// <summary>
        /// Contract (linked)
        /// </summary>
        IWebSvcContract Contract
        {
            // The contract's full name, name and native name feed the copy and send output of the
            // dialog.
            get;
        }

        /// <summary>
        /// Binding (linked)
        /// </summary>
        IWebSvcBinding Binding
        {
            get;
        }

        /// <summary>
        /// Behavior (linked)
        /// </summary>
        IWebSvcBehavior Behavior
        {
            // The behavior is linked to the endpoint, which refers to it rather than owning it.
            get;
        }

        #endregion
    }
}
