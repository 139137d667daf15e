#region Using Directives
using System;
using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServices.Resources;
#endregion //Using Directives

namespace Ralvatix.ObjectModel.WebServices.Factory
{
    #region Class 'BehaviorFactory'

    /// <summary>
    /// Factory to create web behaviors
    /// </summary>
    [Guid("F1737333-32FF-4ce6-A4B3-00AE1899F424")]
    public class BehaviorFactory : BaseBehaviorFactory
    {
        #region Fields
		
		#endregion // Fields

        #region Constructors

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected internal BehaviorFactory()
        {
            // Only the custom behavior kind is registered; every behavior this factory builds is a
            // BehaviorDescriptor keyed by that type's GUID.
            RegisterBehavior(WebBehavior.Custom, typeof(BehaviorDescriptor).GUID, CreateCustomBehaviorDescriptor);
        }

        #endregion// Constructors

        #region Properties

        /// <summary>
        /// The GUID of this factory
        /// </summary>
        public override Guid Id
        {
            // The Id follows the Guid attribute on this class, so it stays stable across runs.
            get { return typeof(BehaviorFactory).GUID; }
        }

        /// <summary>
        /// The name of the factory
        /// </summary>
        public override string Name
        {
            get { return Strings.BehaviorFactoryName; }
        }

        #region Private methods

        /// <summary>
        /// Creates an IWebSvcBehavior for a behavior extension
        /// </summary>
        /// <param name="owner">The behavior owner</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBehaviorDescriptor CreateCustomBehaviorDescriptor(IModelItemOwner owner)
        {
            // A new descriptor is created per call for the given owner.
            return new BehaviorDescriptor(owner);
        }

        #endregion Private methods

        #endregion // Properties
    }

    #endregion // class 'BehaviorFactory'

}
