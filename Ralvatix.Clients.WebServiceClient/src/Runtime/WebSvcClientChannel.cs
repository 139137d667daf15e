using System;
using System.Reflection;
using System.Threading;
using System.ServiceModel;
using System.Linq;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
  /// <summary>
  /// Implementation of Channel to communicate with remote service
  /// </summary>
  public class WebSvcClientChannel : IWebSvcClientChannel, SharedClient.IClientChannelExecuteSync, SharedClient.IClientChannelExecuteAsync, IDisposable
  {
    #region Fields
    /// <summary>
    /// Reference to owner channel factory
    /// </summary>
    private readonly IWebSvcClientChannelFactory m_ClientChannelFactory;

    /// <summary>
    /// Native Channel to communicate with remote service
    /// </summary>
    IClientChannel m_NativeChannel;

    /// <summary>
    /// Type representation of native channel
    /// </summary>
    private readonly Type m_NativeChannelType;

    /// <summary>
    /// Inner field of channel state; for interlocked operations
    /// </summary>
    private int m_State;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the WebSvcClientChannel class
    /// </summary>
    /// <param name="factory">Owner channel factory</param>
    /// <param name="channel">Client channel for communications with service</param>
    public WebSvcClientChannel(IWebSvcClientChannelFactory factory, IClientChannel channel)
    {
      Constraints.CheckNotNull(factory, "factory");
      Constraints.CheckNotNull(channel, "channel");
      m_ClientChannelFactory = factory;
      m_NativeChannel = channel;
      // Operations are looked up on the contract the factory was made for (ChannelFactory<contract>): the channel's own
      // type under Mono can be IClientChannel, which has none of them.
      var owner = factory as WebSvcClientChannelFactory;
      m_NativeChannelType = owner != null ? owner.NativeFactoryType.GetGenericArguments()[0] : m_NativeChannel.GetType();
      // After construction, these handlers are what move State forward. Open and Close do not set
      // it themselves.
      m_NativeChannel.Opened += ChannelOpened;
      m_NativeChannel.Closed += ChannelClosed;
      m_NativeChannel.Faulted += ChannelFaulted;
      // The channel starts as Created, so Open is allowed exactly once.
      m_State = (int)WebSvcCommunicationState.Created;
    }
    #endregion

    #region Public members

    /// <summary>
    /// Wrapper channel owner
    /// </summary>
    public IWebSvcClientChannelFactory Factory { get { return m_ClientChannelFactory; } }

    /// <summary>
    /// Client channel state
    /// </summary>
    public WebSvcCommunicationState State
    {
      // The comparand and the new value are equal, so the stored value never changes. This is an
      // atomic read.
      get { return (WebSvcCommunicationState)Interlocked.CompareExchange(ref m_State, (int)WebSvcCommunicationState.Created, (int)WebSvcCommunicationState.Created); }
      set { Interlocked.Exchange(ref m_State, (int)value); }
    }

    /// <summary>
    /// Open ChannelClient for communication with remote service
    /// </summary>
    public virtual void Open()
    {
      // Repeated calls, or calls after Close or a fault, do nothing. State becomes Opened only
      // when the native Opened event fires.
      if (State != WebSvcCommunicationState.Created)
        return;
      // Blocks until the open completes, and open errors surface from EndOpen.
      m_NativeChannel.EndOpen(m_NativeChannel.BeginOpen(null, null));
    }

    /// <summary>
    /// Close ChannelClient when communication with remote service is finished
    /// </summary>
    public virtual void Close()
    {
      // A faulted channel is not closed here; only Abort releases it.
      if (State != WebSvcCommunicationState.Opened)
        return;
      m_NativeChannel.EndClose(m_NativeChannel.BeginClose(null, null));
    }

    /// <summary>
    /// Abort Client object usage. 
    /// </summary>
    /// <remarks>Abort method for Client must be applyed only when communication between Client and 
    /// Remote service is terminated, or fatal exception proceed</remarks>
    public virtual void Abort()
    {
      // Abort runs regardless of State.
      m_NativeChannel.Abort();
    }

    /// <summary>
    /// Determine is the method exists in service contract
    /// </summary>
    /// <param name="operation">Name of requested operation</param>
    /// <returns>True when specified method exists in service contract; false otherwize</returns>
    public bool IsMethodExists(string operation)
    {
      // The lookup is made on the contract type. Overloaded names make GetMethod throw
      // AmbiguousMatchException.
      return !string.IsNullOrEmpty(operation) && (null != m_NativeChannelType.GetMethod(operation, BindingFlags.Public | BindingFlags.Instance));
    }

    #endregion

    #region Private members

    /// <summary>
    /// Checks whether your class member exists in service contract 
    /// </summary>
    /// <param name="operation">Service contract member name</param>
    /// <param name="operationInfo">Desired method from service contract</param>
    private void CheckAsyncMethod(string operation, out MethodInfo operationInfo)
    {
      Constraints.CheckNotNullOrEmpty(operation, "operation");
      operationInfo = m_NativeChannelType.GetMethod(
         operation, BindingFlags.Public | BindingFlags.Instance);
      if (operationInfo == null)
      {
        throw new WebSvcException(StringUtilities.FormatString(Resources.Strings.RtInvalidAsyncMethod, operation));
      }
    }

    /// <summary>
    /// Check whether Channel and Proxy can be able to execute sync/async method
    /// </summary>
    protected void BeforeExecute()
    {
      // Faulted, Closed and not-yet-opened channels are all refused the same way.
      if (State != WebSvcCommunicationState.Opened)
      {
        throw new WebSvcException(Resources.Strings.RtErrorEndpointDisconnected);
      }
    }
    #endregion

    #region IClientChannelExecuteSync members
    /// <summary>
    /// Run Channel and Proxy to execute desired method with specified parameters
    /// </summary>
    /// <param name="nameOperation">Operation name for sync/async method execution</param>
    /// <param name="parameters">Parameters to be pass to method execution</param>
    /// <param name="result">The result produced by this sync/async method</param>
    public virtual void RunMethod(string nameOperation, ref object[] parameters, out object result)
    {
      BeforeExecute();
      // Reflection writes ref and out values back into the same array, so the caller receives them
      // through the ref parameter. Service exceptions arrive wrapped in TargetInvocationException.
      // The call blocks this thread, and Mono's HTTP transport awaits inside it: a caller's (window) context would get
      // that continuation posted back to this blocked thread and the call would never return, so it runs without one.
      SynchronizationContext context = SynchronizationContext.Current;
      SynchronizationContext.SetSynchronizationContext(null);
      try
      {
        result = m_NativeChannelType.InvokeMember(nameOperation, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, m_NativeChannel, parameters);
      }
      finally
      {
        SynchronizationContext.SetSynchronizationContext(context);
      }
    }

    /// <summary>
    /// Run Channel to create background service of desired method with specified parameters and block until it done
    /// </summary>
    /// <param name="beginOperation">Operationbackground class member execution</param>
    /// <param name="endOperation">Operation name for grab result of background class member execution</param>
    /// <param name="inputParameters">Parameters to be pass to background method execution</param>
    /// <param name="outputParameters">Results to be grab with background method execution</param>
    /// <param name="result">Result from desired method produced by this sync/async method</param>
    /// <remarks>
    /// This method is wrapper around Beginxxx and Endxxx asynchronous invocations of desired method.
    /// </remarks>
    public virtual void RunMethodBackground(string beginOperation, string endOperation, object[] inputParameters, ref object[] outputParameters, out object result)
    {
      // Passes no callback or state and blocks the caller until the End method returns.
      IAsyncResult asyncResult = BeginMethodAsync(beginOperation, inputParameters, null, null);
      result = EndMethodAsync(endOperation, ref outputParameters, asyncResult);
    }
    #endregion

    #region IClientChannelExecuteAsync members
    /// <summary>
    /// The Begin method takes the inputs followed by an AsyncCallback and a state object. Example:
    /// 2 inputs give 4 arguments, with the callback at index 2 and the state at index 3.
    /// </summary>
    public IAsyncResult BeginMethodAsync(string beginOperation, object[] inputParameters, AsyncCallback callback, object userState)
    {
      BeforeExecute();

      MethodInfo beginInfo;
      CheckAsyncMethod(beginOperation, out beginInfo);

      // make copy of the input array and add the callback arguments
      int cnt = (null != inputParameters) ? inputParameters.Length : 0;
      object[] args = new object[cnt + 2];
      int i = 0;
      while (i < cnt)
      {
        // The target index is evaluated before i++, so element i lands in slot i.
        args[i] = inputParameters[i++];
      }
      args[cnt] = callback;
      args[cnt + 1] = userState;
      return (IAsyncResult)beginInfo.Invoke(m_NativeChannel, args);
    }

    /// <summary>
    /// The End method takes the out values first and the IAsyncResult last. Example: 1 out value
    /// gives 2 arguments.
    /// </summary>
    public object EndMethodAsync(string endOperation, ref object[] outputParameters, IAsyncResult asyncResult)
    {
      MethodInfo endInfo;
      CheckAsyncMethod(endOperation, out endInfo);

      // make copy of the output array and add the callback arguments
      int cnt = (null != outputParameters) ? outputParameters.Length : 0;
      object[] args = new object[cnt + 1];
      int i = 0;
      while (i < cnt)
      {
        args[i] = outputParameters[i++];
      }
      args[cnt] = asyncResult;

      // call end method
      object outObj = endInfo.Invoke(m_NativeChannel, args);

      // copy the modified array back to the out array.
      for (int c = 0; c < cnt; c++)
      {
        // Invoke filled the out values into the copy, so they are copied back. With a null array,
        // cnt is 0 and nothing is copied.
        outputParameters[c] = args[c];
      }
      return outObj;
    }

    #endregion

    #region IDispose members

    /// <summary>
    /// Releases native channel resources and aborts the channel if it is still opened.
    /// </summary>
    public virtual void Dispose()
    {
      // A second Dispose returns here.
      if (m_NativeChannel == null)
        return;

      // The handlers are detached before the channel is closed, so its Closed event no longer
      // updates State and it keeps its last value.
      m_NativeChannel.Closed -= ChannelClosed;
      m_NativeChannel.Faulted -= ChannelFaulted;
      m_NativeChannel.Opened -= ChannelOpened;
      // An opened channel has finished its work and is closed; Abort is for a failed communication
      // (see Abort), and under Mono it also disposes the factory's transport, so the endpoint's
      // next channel could not be created.
      if (State == WebSvcCommunicationState.Opened)
      {
        try
        {
          Close();
        }
        catch (CommunicationException)
        {
          Abort();
        }
        catch (TimeoutException)
        {
          Abort();
        }
      }

      // Only the disposable extensions are disposed here; the channel itself is aborted or left as
      // is.
      foreach (IDisposable ext in m_NativeChannel.Extensions.OfType<IDisposable>())
        ext.Dispose();

      m_NativeChannel = null;
    }
    #endregion

    #region Event handlers

    /// <summary>
    /// Handles CommunicationObject.Opened event
    /// </summary>
    private void ChannelOpened(object sender, EventArgs e)
    {
      State = WebSvcCommunicationState.Opened;
    }

    /// <summary>
    /// Handles CommunicationObject.Closed event
    /// </summary>
    private void ChannelClosed(object sender, EventArgs e)
    {
      State = WebSvcCommunicationState.Closed;
    }

    /// <summary>
    /// Handles CommunicationObject.Faulted event
    /// </summary>
    private void ChannelFaulted(object sender, EventArgs e)
    {
      State = WebSvcCommunicationState.Faulted;
    }
    #endregion
  }
}
