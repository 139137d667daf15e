#region Using Directives
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Logging;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.ObjectModel.WebServices.Resources;
#endregion //Using Directives

namespace Ralvatix.ObjectModel.WebServices.Configuration
{
    #region Class 'BindingDescriptorConfigurationCollection'

    /// <summary>
    /// Represents a collection of bindings.
    /// </summary>
    internal class BindingDescriptorConfigurationCollection : BindingDescriptorCollection
    {
        #region Constructors

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="owner">The owner of the bindings</param>
        /// <param name="items">The collection containing the bindings</param>
        /// <param name="factory">The binding factory to use</param>
        internal BindingDescriptorConfigurationCollection(WebSvcManager owner, IList<IWebSvcBinding> items, IBindingDescriptorFactory factory)
            :
            base(owner, items, factory)
        {
        }

        #endregion // Constructors
    }

    #endregion // class 'BindingDescriptorConfigurationCollection'
}
