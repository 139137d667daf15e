#region Using Directives
using System;
using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;
using Ralvatix.ObjectModel.WebServices.Resources;
#endregion //Using Directives

namespace Ralvatix.ObjectModel.WebServices.Factory
{
    #region Class 'BehaviorElement'

    /// <summary>
    /// Factory to create web behavior elements
    /// </summary>
    [Guid("E685F9ED-1975-4455-B96A-2FC36F92E9E0")]
    public class BehaviorElementFactory : BaseBehaviorElementFactory
    {
        #region Fields

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Internal constructor
        /// </summary>
        internal BehaviorElementFactory()
        {
            // Each registration ties a behavior element kind to the GUID of its descriptor type
            // and to the creator that builds it; adding a new element kind needs a line here,
            // otherwise the factory cannot create it.
            RegisterBehaviorElement(WebBehaviorElement.DataContractSerializer, typeof(DataContractSerializerElement).GUID, CreateDataContractSerializerElement);
            RegisterBehaviorElement(WebBehaviorElement.ClientVia, typeof(ClientViaElement).GUID, CreateClientViaElement);
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The GUID of this factory
        /// </summary>
        public override Guid Id
        {
            // The factory identity is the GUID from the Guid attribute on this class, so changing
            // that attribute changes the Id the factory reports.
            get { return typeof(BehaviorElementFactory).GUID; }
        }

        /// <summary>
        /// The name of the factory
        /// </summary>
        public override string Name
        {
            // Display name comes from the localized resources, not from a literal.
            get { return Strings.BehaviorElementFactoryName; }
        }

        #endregion // Properties

        #region Private methods

        /// <summary>
        /// Creates an IWebSvcBehaviorElement based on Data Contract Serializer element
        /// </summary>
        /// <param name="owner">The behavior element owner</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBehaviorElementDescriptor CreateDataContractSerializerElement(INamelessModelItem owner)
        {
            // Wraps the owner in a new element each call; no instance is shared between owners.
            return new DataContractSerializerElement(owner);
        }

        /// <summary>
        /// Creates an IWebSvcBehaviorElement based on Client via element
        /// </summary>
        /// <param name="owner">The behavior element owner</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBehaviorElementDescriptor CreateClientViaElement(INamelessModelItem owner)
        {
            return new ClientViaElement(owner);
        }

        /// <summary>
        /// This creator is public and is not registered in the constructor, so callers must invoke
        /// it directly to get a client credentials element.
        /// </summary>
        public IWebSvcBehaviorElementDescriptor CreateClientCredentialsElement(INamelessModelItem owner)
        {
            return new ClientCredentialsElement(owner);
        }

        #endregion Private methods

    }

    #endregion // class 'BehaviorElementFactory'
}
