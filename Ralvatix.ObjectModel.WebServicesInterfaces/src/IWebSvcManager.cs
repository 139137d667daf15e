namespace Ralvatix.ObjectModel.WebServicesInterfaces
{
    using System;
    using System.ComponentModel;
    using Ralvatix.Tools;
    using Runtime;

    /// <summary>
    /// WSDL manager interface
    /// </summary>
    public interface IWebSvcManager:
        INamed
    {
        #region Events

        /// <summary>
        /// Services collection changed event
        /// </summary>
        event CollectionChangeEventHandler ServicesCollectionChanged;

        /// <summary>
        /// Common bindings collection changed event
        /// </summary>
        event CollectionChangeEventHandler CommonBindingsCollectionChanged;

        /// <summary>
        /// Common behaviors collection changed event
        /// </summary>
        event CollectionChangeEventHandler CommonBehaviorsCollectionChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets services collection
        /// </summary>
        IWebSvcServiceCollection Services
        {
            // The services collection raises ServicesCollectionChanged when it changes.
            get;
        }
        
        /// <summary>
        /// Gets common bindings collection
        /// </summary>
        IWebSvcBindingCollection CommonBindings
        {
            // Common bindings are shared across services. Changes to them raise
            // CommonBindingsCollectionChanged.
            get;
        }

        /// <summary>
        /// Gets common behaviors collection
        /// </summary>
        IWebSvcBehaviorCollection CommonBehaviors
        {
            // Common behaviors are shared across services. Changes to them raise
            // CommonBehaviorsCollectionChanged.
            get;
        }

        /// <summary>
        /// Runtime
        /// </summary>
        IWebSvcRuntimeManager Runtime
        {
            // The runtime manager exposes the executable counterparts of the configured services.
            get;
        }

        #endregion

        /// <summary>
        /// Occurred when WebService client encounters an internet connection exception.
        /// </summary>
        event EventHandler<WebSvcIOErrorEventArgs> WebSvcIOErrorOccurred;
    }
}
