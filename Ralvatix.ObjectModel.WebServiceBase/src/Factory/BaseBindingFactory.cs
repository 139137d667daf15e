/*
 * Registers and creates binding descriptors, either from a type id Guid or from a live WCF Binding
 * whose runtime type was registered, and builds preconfigured default descriptors from an endpoint
 * address. RegisterBinding fills three instance maps at once: id to delegate, system binding Type
 * to the same delegate, and id to a WebBinding value used for display names.
 * CreateDefaultBindingDescriptor picks a binding kind from the address scheme and path and hands
 * off to one of three static builders. Each builder configures a NetTcpBinding, BasicHttpBinding
 * or WSHttpBinding and wraps it in a DefaultBindingDescriptor. A static Type-to-factory registry,
 * shared by all subclasses, sits alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

using Ralvatix.ObjectModel.WebServiceBase.Bindings;

using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Factory
{
    public abstract class BaseBindingFactory : IBindingDescriptorFactory
    {
        /// <summary>
        /// Process-wide and shared by every subclass; Register overwrites on a repeated Type, and
        /// GetFactory(Type) returns null for an unknown one.
        /// </summary>
        private static readonly IDictionary<Type, IBindingDescriptorFactory> Factories = new Dictionary<Type, IBindingDescriptorFactory>();
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public static void Register(Type type, IBindingDescriptorFactory factory)
        {
            Constraints.CheckNotNull(type, "type");
            Constraints.CheckNotNull(factory, "factory");

            Factories[type] = factory;
        }

        public static IBindingDescriptorFactory GetFactory(Type type)
        {
            IBindingDescriptorFactory factory;
            if(!Factories.TryGetValue(type, out factory))
                return null;
            return factory;
        }

        public static IBindingDescriptorFactory GetFactory(Guid id)
        {
            // Linear search by factory Id; null when none matches, and with duplicates the result
            // follows dictionary enumeration order.
            return Factories.Where(_pair => _pair.Value.Id == id).Select(_pair => _pair.Value).FirstOrDefault();
        }

        public delegate IWebSvcBindingDescriptor CreateBindingDelegate(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename);

        protected readonly IDictionary<Guid, CreateBindingDelegate> m_IdToDelegate = new Dictionary<Guid, CreateBindingDelegate>();
        /// <summary>
        /// Keyed by the exact runtime Type of a WCF binding, so a subclass of a registered binding
        /// type has no entry unless registered itself.
        /// </summary>
        protected readonly IDictionary<Type, CreateBindingDelegate> m_SysTypeToDelegate = new Dictionary<Type, CreateBindingDelegate>();
        protected readonly IDictionary<Guid, WebBinding> m_IdToInnerId = new Dictionary<Guid, WebBinding>();

        /// <summary>
        /// Returns a fresh list on each call: http, https and net.tcp, the three schemes
        /// CreateDefaultBindingDescriptor turns into a binding.
        /// </summary>
        public static IList<string> GetSupportedSchemes()
        {
            return new List<string> {Uri.UriSchemeHttp, Uri.UriSchemeHttps, Uri.UriSchemeNetTcp};
        }

        /// <summary>
        /// If two registrations use the same systemType, the later delegate wins for binding-based
        /// creation, while each id keeps its own delegate.
        /// </summary>
        public void RegisterBinding(WebBinding innerId, Guid typeid, Type systemType, CreateBindingDelegate createDelegate)
        {
            m_IdToDelegate[typeid] = createDelegate;
            m_SysTypeToDelegate[systemType] = createDelegate;
            m_IdToInnerId[typeid] = innerId;
        }

        public virtual bool IsSystemBindingSupported(Type sysBindingType)
        {
            // Exact type match only; a derived binding type returns false unless it was registered
            // itself.
            return m_SysTypeToDelegate.Keys.Contains(sysBindingType);
        }

        public virtual IWebSvcBindingDescriptor Create(Guid typeid, IModelItemOwner owner)
        {
            // Passes a null binding and a null native name, so each registered delegate has to
            // build its descriptor without an existing Binding. An unknown id is reported as a
            // wrapped KeyNotFoundException, and delegate exceptions are wrapped too.
            try { return m_IdToDelegate[typeid]?.Invoke(null, owner, null); }
            catch(Exception ex)
            {
                throw new Exception(string.Format("BaseBindingFactory.Create: id \"{0}\" not found", typeid), ex);
            }
        }

        /// <summary>
        /// Dispatches on binding.GetType(). A null binding gives null, and an unregistered runtime
        /// type throws the wrapped exception naming that type.
        /// </summary>
        public virtual IWebSvcBindingDescriptor Create(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            if(binding == null)
                return null;

            var type = binding.GetType();
            try { return m_SysTypeToDelegate[type]?.Invoke(binding, owner, nativename); }
            catch(Exception ex)
            {
                throw new Exception(string.Format("BaseBindingFactory.Create: system type \"{0}\" not found", type), ex);
            }
        }

        public virtual IDictionary<Guid, string> GetCreatedBindings()
        {
            // Keys come from the id-to-delegate map; m_IdToInnerId always holds the same keys
            // because RegisterBinding writes both.
            return new Dictionary<Guid, string>(m_IdToDelegate.ToDictionary(pair => pair.Key, pair => InnerTypeIdToString(m_IdToInnerId[pair.Key])));
        }

        protected string InnerTypeIdToString(WebBinding id)
        {
            return TypeUtilities.GetEnumValueDisplayName(id, typeof(WebBinding));
        }

        public virtual IWebSvcBindingDescriptor CreateDefaultBindingDescriptor(IModelItemOwner owner, string uriAddress)
        {
            // A null owner and a null or empty address both yield null rather than an exception.
            if(owner == null || String.IsNullOrEmpty(uriAddress))
                return null;

            UriBuilder uri;
            // A string UriBuilder cannot parse makes the method return null instead of throwing.
            try
            {
                uri = new UriBuilder(uriAddress);
            }
            catch // checking address for standard format
            {
                uri = null;
            }
            if(uri == null) // not standard
                return null;
            
            if(uri.Uri.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase))
            {
                return uri.Uri.Query.IndexOf("?wsdl", StringComparison.InvariantCultureIgnoreCase) <= -1 && uri.Uri.AbsoluteUri.IndexOf(".asmx", StringComparison.InvariantCultureIgnoreCase) <= -1
                           ? CreateDefaultWsHttpSystemBindingDescriptor(owner, true)
                           : CreateDefaultBasicHttpSystemBindingDescriptor(owner, true);
            }
            
            if(uri.Uri.Scheme.Equals(Uri.UriSchemeHttp, StringComparison.InvariantCultureIgnoreCase))
                return uri.Uri.Query.IndexOf("?wsdl", StringComparison.InvariantCultureIgnoreCase) <= -1 && uri.Uri.AbsoluteUri.IndexOf(".asmx", StringComparison.InvariantCultureIgnoreCase) <= -1
                           ? CreateDefaultWsHttpSystemBindingDescriptor(owner, false)
                           : CreateDefaultBasicHttpSystemBindingDescriptor(owner, false);
            
            // net.tcp ignores path and query; any other scheme, such as ftp, falls through to
            // null.
            if(uri.Uri.Scheme.Equals(Uri.UriSchemeNetTcp, StringComparison.InvariantCultureIgnoreCase))
                return CreateDefaultNetTcpSystemBindingDescriptor(owner);

            return null;
        }

        /// <summary>
        /// Three-minute open, receive, send and close timeouts, message, buffer and buffer-pool
        /// sizes of Int32.MaxValue, maximal reader quotas, and security mode None, so neither
        /// transport nor message security is applied.
        /// </summary>
        public static IWebSvcBindingDescriptor CreateDefaultNetTcpSystemBindingDescriptor(IModelItemOwner owner)
        {
            var binding = new NetTcpBinding
            {
                OpenTimeout = new TimeSpan(0, 3, 0),
                ReceiveTimeout = new TimeSpan(0, 3, 0),
                SendTimeout = new TimeSpan(0, 3, 0),
                CloseTimeout = new TimeSpan(0, 3, 0),
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferPoolSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max
            };
            binding.Security.Mode = SecurityMode.None;
            return new DefaultBindingDescriptor(new NetTcpSystemBindingDescriptor(binding, owner), owner);
        }

        /// <summary>
        /// Uses the same timeouts and size limits as the TCP builder, plus UTF-8 text encoding, the
        /// system default web proxy and cookies off. withTransportSsl selects Transport security
        /// with Windows client credentials; otherwise security is None.
        /// </summary>
        public static IWebSvcBindingDescriptor CreateDefaultBasicHttpSystemBindingDescriptor(IModelItemOwner owner, bool withTransportSsl)
        {
            var basicHttpBinding = new BasicHttpBinding
            {
                TextEncoding = new UTF8Encoding(),
                MessageEncoding = WSMessageEncoding.Text,
                OpenTimeout = new TimeSpan(0, 3, 0),
                ReceiveTimeout = new TimeSpan(0, 3, 0),
                SendTimeout = new TimeSpan(0, 3, 0),
                CloseTimeout = new TimeSpan(0, 3, 0),
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferPoolSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue,
                UseDefaultWebProxy = true,
                ProxyAddress = null,
                BypassProxyOnLocal = false,
                AllowCookies = false,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max
            };
            if(withTransportSsl)
            {
                basicHttpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            }
            else basicHttpBinding.Security.Mode = BasicHttpSecurityMode.None;
            return new DefaultBindingDescriptor(new BasicHttpSystemBindingDescriptor(basicHttpBinding, owner), owner);
        }

        /// <summary>
        /// Matches the basic builder in encoding, timeouts, quotas and proxy settings, but sets no
        /// MaxBufferSize. withTransportSsl gives Transport security with Windows client
        /// credentials; without it SecurityMode.None replaces WSHttpBinding's default message
        /// security.
        /// </summary>
        public static IWebSvcBindingDescriptor CreateDefaultWsHttpSystemBindingDescriptor(IModelItemOwner owner, bool withTransportSsl)
        {
            var wsHttpBinding = new WSHttpBinding
            {
                TextEncoding = new UTF8Encoding(),
                MessageEncoding = WSMessageEncoding.Text,
                OpenTimeout = new TimeSpan(0, 3, 0),
                ReceiveTimeout = new TimeSpan(0, 3, 0),
                SendTimeout = new TimeSpan(0, 3, 0),
                CloseTimeout = new TimeSpan(0, 3, 0),
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferPoolSize = Int32.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                UseDefaultWebProxy = true,
                ProxyAddress = null,
                BypassProxyOnLocal = false,
                AllowCookies = false,
            };
            if(withTransportSsl)
            {
                wsHttpBinding.Security.Mode = SecurityMode.Transport;
                wsHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
            }
            else wsHttpBinding.Security.Mode = SecurityMode.None;
            return new DefaultBindingDescriptor(new WsHttpSystemBindingDescriptor(wsHttpBinding, owner), owner);
        }
    }
}
