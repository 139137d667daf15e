using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
  /// <summary>
  /// Implementation of ClientChannelFactory class
  /// </summary>
  public class WebSvcClientChannelFactory : IWebSvcClientChannelFactory, IDisposable
  {
    #region Fields
    /// <summary>
    /// Collection of extensions compare to factory type
    /// </summary>
    private static readonly IDictionary m_FactoryTypeToExtensionMap = new Hashtable();

    /// <summary>
    /// Native ChannelFactory class to wrap
    /// </summary>
    IChannelFactory m_NativeFactory;

    /// <summary>
    /// Type representation of native factory
    /// </summary>
    private readonly Type m_NativeFactoryType;

    /// <summary>
    /// Identifier of this service provider
    /// </summary>
    private readonly FactoryEndpoint m_Id;

    /// <summary>
    /// Inner field of channel state; for interlocked operations
    /// </summary>
    private int m_State;

    /// <summary>
    /// Endpoint address of native service
    /// </summary>
    private readonly Endpoints.IClientEndpointAddress m_EndpointAddress;

    /// <summary>
    /// Bindings to be used by Endpoint of native service
    /// </summary>
    private readonly Bindings.IClientBinding m_Binding;

    /// <summary>
    /// Behaviors for native service endpoints
    /// </summary>
    private readonly Behaviors.IClientBehavior m_Behavior;

    /// <summary>
    /// Collection of extensions compare to factory and endpoint
    /// </summary>
    private List<WebSvcFactoryExtension> m_FactoryExtensions = new List<WebSvcFactoryExtension>();
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the WebSvcClientChannelFactory class.
    /// </summary>
    /// <param name="id">Factory identification data</param>
    /// <param name="address">Address data (host, port, protocol, endpoint name etc.)</param>
    /// <param name="binding">Native web service bindings (host, port, protocol, endpoint name etc.)</param>
    /// <param name="behavior">Native web service behaviors (WCF message library, WCF related behaviors etc.)</param>
    /// <param name="contractTypeFullName">The full name of native service contract type (i.e. IService.IProcessService) </param>
    public WebSvcClientChannelFactory(FactoryEndpoint id, Endpoints.IClientEndpointAddress address, Bindings.IClientBinding binding, Ralvatix.Clients.WebServiceClient.Behaviors.IClientBehavior behavior, string contractTypeFullName)
    {
      // Id and behavior are not checked; a null behavior just means no configured behaviours are
      // applied.
      Constraints.CheckNotNull(address, "address");
      Constraints.CheckNotNull(binding, "binding");
      Constraints.CheckNotNullOrEmpty(contractTypeFullName, "contractTypeFullName");
      m_Id = id;
      m_EndpointAddress = address;
      m_Binding = binding;
      m_Behavior = behavior;
      // Throws if the type cannot be loaded. The match is case-sensitive, and the name must be
      // assembly-qualified unless the type lives in the calling assembly or mscorlib.
      Type contractType = Type.GetType(contractTypeFullName, true, false);
      Type channelFactoryDefinition = typeof(ChannelFactory<>);
      m_NativeFactoryType = channelFactoryDefinition.MakeGenericType(contractType);
      if (m_NativeFactoryType == null)
      {
        throw new WebSvcException(StringUtilities.FormatString(Resources.Strings.ErrorCreateType, "ChannelFactory", contractTypeFullName));
      }
      // Extensions are looked up by the runtime type, so a subclass gets only those registered for
      // its own type. The list is copied now, so later registrations do not reach this instance.
      foreach (WebSvcFactoryExtension ext in m_FactoryTypeToExtensionMap[GetType()] as IList ?? new ArrayList())
      {
        m_FactoryExtensions.Add(ext);
      }
      m_State = (int)WebSvcCommunicationState.Created;
    }

    #endregion

    #region Public Methods/Members
    /// <summary>
    /// Get service provider identifier
    /// </summary>
    public virtual FactoryEndpoint Id { get { return m_Id; } }

    /// <summary>
    /// Helper factory object state
    /// </summary>
    public WebSvcCommunicationState State
    {
      // The comparand equals the new value, so this only reads the state atomically.
      get { return (WebSvcCommunicationState)Interlocked.CompareExchange(ref m_State, (int)WebSvcCommunicationState.Created, (int)WebSvcCommunicationState.Created); }
      protected internal set { Interlocked.Exchange(ref m_State, (int)value); }
    }

    /// <summary>
    /// Get Native ChannelFactory Type representation
    /// </summary>
    protected internal Type NativeFactoryType { get { return m_NativeFactoryType; } }

    /// <summary>
    /// Factory endpoint address
    /// </summary>
    protected EndpointAddress SystemEndpointAddress
    {
      get { return m_EndpointAddress.UnWrap(); }
    }

    /// <summary>
    /// Factory binding
    /// </summary>
    protected Binding SystemBinding
    {
      get { return m_Binding.UnWrap(); }
    }

    /// <summary>
    /// Open Native ChannelFactory for communication with remote service
    /// </summary>
    public virtual void Open()
    {
      // Only a Created factory opens, and a closed or faulted one is never reopened.
      if (State != WebSvcCommunicationState.Created)
        return;
      // Selects the ChannelFactory<T>(Binding, EndpointAddress) constructor by these argument
      // types.
      object[] args = new object[] { SystemBinding, SystemEndpointAddress };
      m_NativeFactory = (IChannelFactory)Activator.CreateInstance(
                            m_NativeFactoryType, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public, null, args, CultureInfo.InvariantCulture);
      // Behaviours must be added to the endpoint description before the factory opens, because WCF
      // builds its runtime from the description at open.
      ServiceEndpoint endpoint = (ServiceEndpoint)m_NativeFactoryType.InvokeMember("Endpoint", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, m_NativeFactory, null);
      InitBehavior(endpoint);
      // Handlers are attached before BeginOpen so the Opened event is caught and State becomes
      // Opened.
      m_NativeFactory.Opened += FactoryOpened;
      m_NativeFactory.Closed += FactoryClosed;
      m_NativeFactory.Faulted += FactoryFaulted;
      m_NativeFactory.Open();
    }

    /// <summary>
    /// Close Channel Client when communication with remote service is finished
    /// </summary>
    public virtual void Close()
    {
      if (State != WebSvcCommunicationState.Opened)
        return;
      m_NativeFactory.EndClose(m_NativeFactory.BeginClose(null, null));
    }

    /// <summary>
    /// Modify Native ChannelFactory endpoint behaviors
    /// </summary>
    /// <param name="endpoint">The endpoint prevides additional bahavior(s) for native channel factory object.</param>
    protected virtual void InitBehavior(ServiceEndpoint endpoint)
    {
      if (endpoint == null || m_Behavior == null)
        return;
      //Add endpoint behaviors
      foreach (Behaviors.IEndpointClientBehaviorElement _elem in m_Behavior.ClientElements.OfType<Behaviors.IEndpointClientBehaviorElement>())
      {
        // Behaviour collections are keyed by type and reject a second entry of the same type, so
        // an existing one is replaced.
        if (endpoint.Behaviors.FirstOrDefault(e => e.GetType() == _elem.NativeType) != null)
          endpoint.Behaviors.Remove(_elem.NativeType);
        endpoint.Behaviors.Add(_elem.UnWrap(endpoint));
      }
      foreach (Behaviors.IOperationClientBehaviorElement _elem in m_Behavior.ClientElements.OfType<Behaviors.IOperationClientBehaviorElement>())
      {
        // Each configured operation behaviour is applied to every operation of the contract.
        foreach (OperationDescription opDesc in endpoint.Contract.Operations)
        {
          if (opDesc.Behaviors.FirstOrDefault(e => e.GetType() == _elem.NativeType) != null)
            opDesc.Behaviors.Remove(_elem.NativeType);
          opDesc.Behaviors.Add(_elem.UnWrap(opDesc));
        }
      }
      // Registered extensions run after the configured behaviours, so they see and can replace
      // them.
      foreach (WebSvcFactoryExtension Ext in m_FactoryExtensions)
      {
        Ext.InitializeBehaviors(this, endpoint);
      }
    }

    /// <summary>
    /// Create New Channel from Native ChannelFactory
    /// </summary>
    /// <returns>Generated channel object associated with this factory</returns>
    public virtual object CreateChannel()
    {
      // Returns null rather than throwing when the factory is not open.
      if (State != WebSvcCommunicationState.Opened)
        return null;
      // The proxy from ChannelFactory<T> also implements IClientChannel, so the cast holds.
      return (IClientChannel)m_NativeFactoryType.InvokeMember("CreateChannel", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, m_NativeFactory, null);
    }

    /// <summary>
    /// Release wrapped ChannelFactory resources and close this object
    /// </summary>
    public virtual void Dispose()
    {
      if (m_NativeFactory == null)
        return;

      // Close acts only from Opened; a factory left in any other state is aborted, then detached.
      try
      {
        Close();
        if (State != WebSvcCommunicationState.Closed)
          m_NativeFactory.Abort();
      }
      catch (CommunicationException)
      {
        m_NativeFactory.Abort();
      }
      catch (TimeoutException)
      {
        m_NativeFactory.Abort();
      }
      m_NativeFactory.Closed -= FactoryClosed;
      m_NativeFactory.Faulted -= FactoryFaulted;
      m_NativeFactory.Opened -= FactoryOpened;
      m_NativeFactory = null;
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// Handles CommunicationObject.Opened event
    /// </summary>
    private void FactoryOpened(object sender, EventArgs e)
    {
      State = WebSvcCommunicationState.Opened;
    }

    /// <summary>
    /// Handles CommunicationObject.Closed event
    /// </summary>
    private void FactoryClosed(object sender, EventArgs e)
    {
      State = WebSvcCommunicationState.Closed;
    }

    /// <summary>
    /// Handles CommunicationObject.Faulted event
    /// </summary>
    private void FactoryFaulted(object sender, EventArgs e)
    {
      State = WebSvcCommunicationState.Faulted;
    }

    #endregion

    #region Static members

    /// <summary>
    /// Registers extension data for specified class of factory
    /// </summary>
    /// <param name="factoryType">Type of factory. It must be inherited <b>WebSvcClientChannelFactory</b> type.</param>
    /// <param name="extension">Extension factory, to be used with target factory type.</param>
    public static void RegisterExtension(Type factoryType, WebSvcFactoryExtension extension)
    {
      // A first registration creates the list. The same extension may be added more than once and
      // then runs once per entry.
      IList ext = m_FactoryTypeToExtensionMap[factoryType] as IList ?? new ArrayList(1);
      ext.Add(extension);
      m_FactoryTypeToExtensionMap[factoryType] = ext;
    }

    #endregion
  }
}
