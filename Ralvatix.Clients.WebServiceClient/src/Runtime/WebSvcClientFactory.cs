using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
  /// <summary>
  /// WebSvc Client service provider factory
  /// </summary>
  public class WebSvcClientFactory : WebSvcClientChannelFactory
  {
    #region Fields
    /// <summary>
    /// Type representation of native service proxy
    /// </summary>
    private readonly Type m_NativeClientType;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ClientFactory class.
    /// </summary>
    /// <param name="id">Factory identification data</param>
    /// <param name="address">Address data (host, port, protocol, endpoint name etc.)</param>
    /// <param name="binding">Native web service bindings (host, port, protocol, endpoint name etc.)</param>
    /// <param name="behavior">Native web service behaviors (WCF message library, WCF related behaviors etc.)</param>
    /// <param name="contractTypeFullName">The full name of native service contract type (i.e. IService.IProcessService) </param>
    /// <param name="serviceTypes">Identification data of main web service [type data, WSDL data etc.]</param>
    public WebSvcClientFactory(FactoryEndpoint id, Endpoints.IClientEndpointAddress address, Bindings.IClientBinding binding, Ralvatix.Clients.WebServiceClient.Behaviors.IClientBehavior behavior, string contractTypeFullName, IEnumerable<Type> serviceTypes)
      : base(id, address, binding, behavior, contractTypeFullName)
    {
      Type contractType = Type.GetType(contractTypeFullName, true, false);
      Type clientBaseDefinition = typeof(ClientBase<>).MakeGenericType(contractType);
      if (clientBaseDefinition == null)
      {
        throw new WebSvcException(StringUtilities.FormatString(Resources.Strings.ErrorCreateType, "ClientBase", contractTypeFullName));
      }
      // The first type derived from ClientBase<T> is taken, so the order of serviceTypes decides
      // between several matches. A null sequence throws.
      m_NativeClientType = serviceTypes.FirstOrDefault(clientBaseDefinition.IsAssignableFrom);
      if (m_NativeClientType == null)
      {
        throw new WebSvcException(StringUtilities.FormatString(Resources.Strings.ErrorCreateType, "ClientBase", contractTypeFullName));
      }
    }

    #endregion

    #region Public Methods/Members

    /// <summary>
    /// Open Native Client proxy for communication with remote service
    /// </summary>
    public override void Open()
    {
      // No native factory is built; every proxy brings its own, and only State is set.
      State = WebSvcCommunicationState.Opened;
    }

    /// <summary>
    /// Close Native Client proxy when communication with remote service is finished
    /// </summary>
    public override void Close()
    {
      State = WebSvcCommunicationState.Closed;
    }

    /// <summary>
    /// Create New Channel from Native Client
    /// </summary>
    /// <returns>Generated channel object (inherited from System.ServiceModel.ClientBase type) associated with specified factory</returns>
    public override object CreateChannel()
    {
      // As in the base class, null is returned when not open.
      if (State != WebSvcCommunicationState.Opened)
        return null;
      object[] args = new object[] { SystemBinding, SystemEndpointAddress };
      // Each call builds a new proxy with the same binding and address, and the caller owns it.
      object client = Activator.CreateInstance(m_NativeClientType, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public, null, args, CultureInfo.InvariantCulture);
      object cFactory = m_NativeClientType.InvokeMember("ChannelFactory", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, client, null);
      // ClientBase<T>.ChannelFactory is a ChannelFactory<T>, which is why NativeFactoryType can
      // read its Endpoint. Behaviours are applied before the proxy opens.
      ServiceEndpoint endpoint = (ServiceEndpoint)NativeFactoryType.InvokeMember("Endpoint", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, cFactory, null);
      InitBehavior(endpoint);
      return client;
    }

    /// <summary>
    /// Release wrapped Client proxy resources and close this object
    /// </summary>
    public override void Dispose()
    {
      // Only marks the factory Closed; proxies already handed out stay open.
      Close();
    }
    #endregion
  }
}
