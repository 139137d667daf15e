#region Using Directives
using System.Collections.Generic;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServices.Resources;

#endregion //Using Directives

namespace Ralvatix.ObjectModel.WebServices.Configuration
{
    #region Class 'ServiceDescriptorConfigurationCollection'

    /// <summary>
    /// Represents a collection of services for configuration.
    /// </summary>
    internal class ServiceDescriptorConfigurationCollection : ServiceDescriptorCollection
    {
        #region Constructors

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="owner">The owner of the services</param>
        /// <param name="items">The collection containing the services</param>
        internal ServiceDescriptorConfigurationCollection(WebSvcManager owner, IList<IWebSvcService> items)
            :
            base(owner, items)
        {
            // Services in this configuration collection are not registered with the locator, so
            // the per item step is empty.
            ForEach((IWebSvcService item) =>
            {
            });//Don't need to add to locator. Just need to validate
        }

        #endregion // Constructors

        #region Methods

        #region Methods overriden

        /// <summary>
        /// Override Dispose.
        /// </summary>
        public override void Dispose()
        {
            // Services are not removed from the locator either, because they were never added;
            // base.Dispose handles disposal.
            ForEach((IWebSvcService item) =>
            {
            });//Don't need to remove from locator. Just need to Dispose.

            base.Dispose();
        }

        #endregion // Methods override

        #endregion //Methods
    }

    #endregion // class 'ServiceDescriptorConfigurationCollection'
}
