#region Using Directives
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Logging;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServices.Resources;
#endregion //Using Directives

namespace Ralvatix.ObjectModel.WebServices.Configuration
{
    #region Class 'BehaviorDescriptorConfigurationCollection'

    /// <summary>
    /// Represents a collection of behaviors for configuration.
    /// </summary>
    internal class BehaviorDescriptorConfigurationCollection : BehaviorDescriptorCollection
    {
        #region Constructors

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="owner">The owner of the behaviors</param>
        /// <param name="items">The collection containing the behaviors</param>
        /// <param name="factory">The behavior factory to use</param>
        internal BehaviorDescriptorConfigurationCollection(WebSvcManager owner, IList<IWebSvcBehavior> items, IBehaviorDescriptorFactory factory)
            :
            base(owner, items, factory)
        {
        }

        #endregion // Constructors
    }

    #endregion // class 'BehaviorDescriptorConfigurationCollection'
}
