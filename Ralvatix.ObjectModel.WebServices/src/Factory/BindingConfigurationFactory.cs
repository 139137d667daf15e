#region Using Directives
using System;
using System.ServiceModel.Channels;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.ObjectModel.WebServices.Resources;
#endregion //Using Directives

namespace Ralvatix.ObjectModel.WebServices.Factory
{
    #region Class 'BindingFactory'

    /// <summary>
    /// Factory to create web bindings configurations
    /// </summary>
    [Guid("1E6B1098-43E6-40d3-B3F7-67647EC47D43")]
    public class BindingConfigurationFactory : BaseBindingFactory
    {
        #region Fields

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Protected constructor
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected internal BindingConfigurationFactory()
        {
            // Each registration pairs a binding kind with the descriptor GUID, the WCF binding
            // type it wraps and its creator; the three kinds share one creator pattern.
            RegisterBinding(WebBinding.BasicHttp, typeof(BasicHttpSystemBindingDescriptor).GUID, typeof(BasicHttpBinding), CreateConfigBasicHttpSystemBindingDescriptor);
            RegisterBinding(WebBinding.NetTcp, typeof(NetTcpSystemBindingDescriptor).GUID, typeof(NetTcpBinding), CreateConfigNetTcpSystemBindingDescriptor);
            RegisterBinding(WebBinding.WsHttp, typeof(WsHttpSystemBindingDescriptor).GUID, typeof(WSHttpBinding), CreateConfigWsHttpSystemBindingDescriptor);
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The GUID of this factory
        /// </summary>
        public override Guid Id
        {
            // The Id follows the Guid attribute on this class, which differs from the one on
            // BindingFactory so both can be told apart.
            get { return typeof(BindingConfigurationFactory).GUID; }
        }

        /// <summary>
        /// The name of the factory
        /// </summary>
        public override string Name
        {
            // The name is read from the base library resources rather than this assembly's
            // resources.
            get { return Ralvatix.ObjectModel.WebServiceBase.Resources.Strings.BindingConfigurationFactoryName; }
        }

        #region Private methods

        /// <summary>
        /// Creates an IWebSvcBinding based on a Basic Http System Binding
        /// </summary>
        /// <param name="binding">The WCF binding instance</param>
        /// <param name="owner">The owner of the binding</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBindingDescriptor CreateConfigBasicHttpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // A display name is made only when both a native name and an owner exist; otherwise
            // the descriptor gets a null name while keeping the native name as given.
            string name = (string.IsNullOrEmpty(nativename) || owner == null) ? null : owner.CreateChildItemName<IWebSvcBindingDescriptor>(nativename);
            // A binding of another type, or null, is replaced by a default BasicHttpBinding, so
            // the descriptor always wraps a binding of the matching type.
            BasicHttpBinding bd = binding as BasicHttpBinding ?? new BasicHttpBinding();
            return new BasicHttpSystemBindingDescriptor(bd, owner, name, nativename);
        }

        /// <summary>
        /// Creates an IWebSvcBinding based on a Net Tcp System Binding
        /// </summary>
        /// <param name="binding">The WCF binding instance</param>
        /// <param name="owner">The owner of the binding</param>
        /// <returns>Returns the created instance.</returns>
        private IWebSvcBindingDescriptor CreateConfigNetTcpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // Same naming rule: an empty native name or a missing owner gives a null name.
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
        private IWebSvcBindingDescriptor CreateConfigWsHttpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // Same naming rule: an empty native name or a missing owner gives a null name.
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
