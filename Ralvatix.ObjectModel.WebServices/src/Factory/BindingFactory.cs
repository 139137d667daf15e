#region Using Directives
using System;
using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using System.ServiceModel.Channels;
using System.ServiceModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServices.Resources;
#endregion //Using Directives


namespace Ralvatix.ObjectModel.WebServices.Factory
{
    #region Class 'BindingFactory'

    /// <summary>
    /// Factory to create web bindings
    /// </summary>
    [Guid("A860CBB7-90B9-4c17-9289-95ED3E7F357B")]
    public class BindingFactory : BaseBindingFactory
    {
        #region Fields

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Protected constructor
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected internal BindingFactory()
        {
            // Registers the same three binding kinds and descriptor GUIDs as the configuration
            // factory, with this class's own creators.
            RegisterBinding(WebBinding.BasicHttp, typeof(BasicHttpSystemBindingDescriptor).GUID, typeof(BasicHttpBinding), CreateBasicHttpSystemBindingDescriptor);
            RegisterBinding(WebBinding.NetTcp, typeof(NetTcpSystemBindingDescriptor).GUID, typeof(NetTcpBinding), CreateNetTcpSystemBindingDescriptor);
            RegisterBinding(WebBinding.WsHttp, typeof(WsHttpSystemBindingDescriptor).GUID, typeof(WSHttpBinding), CreateWsHttpSystemBindingDescriptor);
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The GUID of this factory
        /// </summary>
        public override Guid Id
        {
            // The Id comes from this class's Guid attribute, distinct from the configuration
            // binding factory.
            get { return typeof(BindingFactory).GUID; }
        }

        /// <summary>
        /// The name of the factory
        /// </summary>
        public override string Name
        {
            // Display name comes from this assembly's localized resources.
            get { return Strings.BindingFactoryName; }
        }

        #region Private methods

        /// <summary>
        /// Creates an IWebSvcBinding based on a Basic Http System Binding
        /// </summary>
        /// <param name="binding">The WCF binding instance</param>
        /// <param name="owner">The owner of the binding</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBindingDescriptor CreateBasicHttpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // A name is derived by the owner from the native name only when both are present;
            // otherwise it is null.
            string name = (string.IsNullOrEmpty(nativename) || owner == null) ? null : owner.CreateChildItemName<IWebSvcBindingDescriptor>(nativename);
            // A null or non BasicHttpBinding input is replaced by a default BasicHttpBinding.
            BasicHttpBinding bd = binding as BasicHttpBinding ?? new BasicHttpBinding();
            return new BasicHttpSystemBindingDescriptor(bd, owner, name, nativename);
        }

        /// <summary>
        /// Creates an IWebSvcBinding based on a Net Tcp System Binding
        /// </summary>
        /// <param name="binding">The WCF binding instance</param>
        /// <param name="owner">The owner of the binding</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBindingDescriptor CreateNetTcpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // Empty native name or null owner leaves the name null.
            string name = (string.IsNullOrEmpty(nativename) || owner == null) ? null : owner.CreateChildItemName<IWebSvcBindingDescriptor>(nativename);
            // A null or mismatched binding falls back to a default NetTcpBinding.
            NetTcpBinding bd = binding as NetTcpBinding ?? new NetTcpBinding();
            return new NetTcpSystemBindingDescriptor(bd, owner, name, nativename);
        }

        /// <summary>
        /// Creates an IWebSvcBinding based on a WS Http System Binding
        /// </summary>
        /// <param name="binding">The WCF binding instance</param>
        /// <param name="owner">The owner of the binding</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBindingDescriptor CreateWsHttpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // Empty native name or null owner leaves the name null.
            string name = (string.IsNullOrEmpty(nativename) || owner == null) ? null : owner.CreateChildItemName<IWebSvcBindingDescriptor>(nativename);
            // A null or mismatched binding falls back to a default WSHttpBinding.
            WSHttpBinding bd = binding as WSHttpBinding ?? new WSHttpBinding();
            return new WsHttpSystemBindingDescriptor(bd, owner, name, nativename);
        }

        #endregion Private methods

        #endregion // Properties
    }

    #endregion // class 'BindingFactory'
}
