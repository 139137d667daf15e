/*
 * Wraps one endpoint descriptor and a live client channel made by a channel factory, and runs
 * contract operations over that channel. Initialize must be called first: it opens the channel and
 * builds the runtime contract, passing this endpoint to each operation it creates. Every execution
 * first goes through BeforeExecute, which reconnects unless State is Opened or Closed. It then
 * copies parameter values into an argument array, invokes the remote method and copies values
 * back. A failure is logged, drops the current channel through ReleaseChannel and is rethrown as a
 * WebSvcException, so the next call builds a fresh channel.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	using System;
	using Ralvatix.Clients.WebServiceClient;
	using Ralvatix.Clients.WebServiceClient.Runtime;
	using Ralvatix.ObjectModel.WebServiceBase.Resources;
	using Ralvatix.ObjectModel.WebServicesInterfaces;
	using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
	using Ralvatix.Tools;
	using Ralvatix.Tools.Utilities;
	using System.Diagnostics;
	using System.ServiceModel;

	internal class WebSvcRuntimeEndpoint : IWebSvcRuntimeEndpoint
	{
		#region Fields
		private readonly IWebSvcClientChannelFactory m_Factory;
		/// <summary>
		/// Volatile because State, Dispose, ReleaseChannel and InitializeChannel all read or swap
		/// it; it is null after a failure or Dispose, and State reports that as Faulted.
		/// </summary>
		private volatile IWebSvcClientChannel m_ClientChannel;
		private readonly IWebSvcEndpoint m_Descriptor;
		private readonly WebSvcRuntimeService m_RuntimeService;
		private WebSvcRuntimeContract<IWebSvcRuntimeOperation> m_RuntimeContract;
		/// <summary>
		/// UTC time of the last BeforeExecute call; it starts at tick 0 with UTC kind until the
		/// first execution.
		/// </summary>
		private DateTime m_LastDt;
		/// <summary>
		/// Set by Dispose and never cleared; it makes State report Closed, hides ClientChannel and
		/// stops ReleaseChannel.
		/// </summary>
		private volatile bool m_IsDisposing;
		#endregion

		#region Constructors

		internal WebSvcRuntimeEndpoint(
			WebSvcRuntimeService service,
			IWebSvcEndpoint descriptor,
			IWebSvcClientChannelFactory factory)
		{
			Constraints.CheckNotNull(service, "service");
			Constraints.CheckNotNull(descriptor, "descriptor");
			Constraints.CheckNotNull(factory, "factory");
			m_RuntimeService = service;
			m_Descriptor = descriptor;
			m_Factory = factory;
			m_LastDt = new DateTime(0, DateTimeKind.Utc);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Инициализация.
		/// </summary>
		protected internal virtual void Initialize()
		{
			InitializeChannel();
			// The lambda turns each item the contract supplies into a WebSvcRuntimeOperation bound
			// to this endpoint.
			m_RuntimeContract = new WebSvcRuntimeContract<IWebSvcRuntimeOperation>(this, m_Descriptor.Contract, o => new WebSvcRuntimeOperation(o, this));
		}

		protected virtual void InitializeChannel()
		{
			// The new channel is opened before the field is touched; if Open throws, only the new
			// client is aborted and disposed, and the existing m_ClientChannel stays in place.
			IClientChannel channel = (IClientChannel)m_Factory.CreateChannel();
			WebSvcClientChannel client = new WebSvcClientChannel(m_Factory, channel);
			try
			{
				client.Open();
			}
			catch
			{
				((IWebSvcClientChannel)client).Abort();
				((IWebSvcClientChannel)client).Dispose();
				throw;
			}
			// The new client is published before the old one is aborted and disposed, so the field
			// is not left null during a reconnect.
			var previous = m_ClientChannel;
			m_ClientChannel = client;
			if (previous != null)
			{
				previous.Abort();
				previous.Dispose();
			}
		}

		#endregion

		#region Properties

		protected internal WebSvcRuntimeService RuntimeService
		{
			get { return m_RuntimeService; }
		}

		protected IWebSvcClientChannel ClientChannel
		{
			get
			{
				// Returns null once disposal has begun, even if the field still holds a channel.
				return m_IsDisposing ? null : m_ClientChannel;
			}
			set
			{
				m_ClientChannel = value;
			}
		}

		protected IWebSvcEndpoint Descriptor
		{
			get { return m_Descriptor; }
		}

		protected internal IWebSvcClientChannelFactory Factory
		{
			get { return m_Factory; }
		}

		#endregion

		#region IWebSvcRuntimeEndpoint Members

		public Guid Id
		{
			get { return m_Descriptor.Id; }
		}

		public IWebSvcEndpointAddress Address
		{
			get { return m_Descriptor.Address; }
		}

		public IWebSvcRuntimeContract<IWebSvcRuntimeOperation> Contract
		{
			get { return m_RuntimeContract; }
		}

		public WebSvcChannelState State
		{
			get
			{
				if (m_IsDisposing)
				{
					return WebSvcChannelState.Closed;
				}

				var channel = m_ClientChannel;
				// A null channel (after ReleaseChannel or before Initialize) reads as Faulted,
				// which EnsureChannel treats as a reason to reconnect; otherwise the channel's own
				// state is cast to WebSvcChannelState.
				return channel != null ? (WebSvcChannelState)channel.State : WebSvcChannelState.Faulted;
			}
		}

		protected internal virtual string ExtendedInfo
		{
			get { return string.Empty; }
		}

		#endregion

		#region INamed Members

		public string Name
		{
			get { return m_Descriptor.Name; }
			set {/* Nothing to do */}
		}

		public string FullName
		{
			get { return m_Descriptor.FullName; }
		}

		public bool IsVisibleName
		{
			get { return m_Descriptor.IsVisibleName; }
		}

		#endregion

		#region Methods

		#region Base Methods

		public virtual void Dispose()
		{
			// The flag is set before the channel is disposed, so State reports Closed at once; the
			// channel is disposed without Abort, unlike in ReleaseChannel.
			m_IsDisposing = true;
			var channel = m_ClientChannel;
			if (channel == null)
			{
				return;
			}
			channel.Dispose();
			m_ClientChannel = null;
		}

		/// <summary>
		/// Освобождение отработавшего канала (в случае возникновения любого рода ошибок).
		/// </summary>
		protected void ReleaseChannel()
		{
			// Nothing is left to abort when disposal is under way or the field is already null.
			var channel = m_ClientChannel;
			if (m_IsDisposing || channel == null)
			{
				return;
			}

			channel.Abort();
			channel.Dispose();
			m_ClientChannel = null;
		}

		protected void EnsureChannel()
		{
			// Example: after a failed call ReleaseChannel nulls the field, State gives Faulted,
			// and this method opens a new channel. A disposed endpoint, or a channel whose own
			// state is Closed, gives Closed and throws ObjectDisposedException.
			var state = State;
			if (state == WebSvcChannelState.Closed)
			{
				throw new ObjectDisposedException(
					StringUtilities.FormatString(
						Strings.EndpointDisposed,
						FullName,
						Address.MessageAddress,
						Contract != null ? Contract.Name : string.Empty,
						Contract != null ? Contract.NativeName : string.Empty));
			}
			if (state == WebSvcChannelState.Opened)
			{
				return;
			}
			InitializeChannel();
		}

		protected internal virtual bool IsOperationAsyncSupported(IWebSvcRuntimeOperation operation)
		{
			return ((WebSvcRuntimeOperation)operation).IsContractAsyncSupported;
		}

		#endregion
		/// <summary>
		/// Обновление времени.
		/// </summary>
		protected void UpdateDt()
		{
			m_LastDt = DateTime.UtcNow;
		}

		/// <summary>
		/// Действие перед выполнением операции.
		/// </summary>
		protected void BeforeExecute()
		{
			EnsureChannel();
			UpdateDt();
		}

		protected internal virtual void Execute(IWebSvcRuntimeOperation operation)
		{
			// Reconnects if needed and stamps m_LastDt before the try, so a failure here
			// propagates unwrapped and IsBusy is never set.
			BeforeExecute();

			string methodName = operation.NativeName;

			try
			{
				((WebSvcRuntimeOperation)operation).IsBusy = true;

				var parameters = operation.Parameters.WithoutReturn;
				// Ref and out values travel through this array: RunMethod gets it by ref, and the
				// possibly changed values are copied back into the parameters afterwards.
				object[] arguments = ((WebRuntimeParameterReadonlyCollectionImpl)parameters).ToArrayFromInnerValues();
				object result;
				m_ClientChannel.RunMethod(methodName, ref arguments, out result);
				((WebRuntimeParameterReadonlyCollectionImpl)parameters).FromArrayToInnerValues(arguments);

				((WebSvcRuntimeParameter)operation.Parameters.Return).InnerValue = result;
			}
			catch (FaultException ex)
			{
				// This clause comes before the CommunicationException one because WCF's
				// FaultException derives from CommunicationException. Each handler logs, releases
				// the channel and throws a WebSvcException, and the finally block still clears
				// IsBusy.
				ProcessFaultException(ex, methodName);
			}
			catch (CommunicationException ex)
			{
				ProcessCommunicationException(ex, methodName);
			}
			catch (TimeoutException ex)
			{
				ProcessTimeoutException(ex, methodName);
			}
			catch (Exception ex)
			{
				// Any other exception, including a failed cast of the operation or its parameter
				// collections, ends here and is wrapped the same way.
				ProcessCommonException(ex, methodName);
			}
			finally
			{
				((WebSvcRuntimeOperation)operation).IsBusy = false;
			}
		}

		protected void ExecuteAsDeledate(IWebSvcRuntimeOperation operation)
		{
			BeforeExecute();

			string methodName = operation.NativeName;

			try
			{
				((WebSvcRuntimeOperation)operation).IsBusy = true;

				var collection = operation.Parameters;
				var input = collection.Input;
				var output = collection.Output;

				// Only input values are sent; output values go by ref so the begin/end pair can
				// fill them, and they are then written back to the output parameters.
				var inValues = ((WebRuntimeParameterReadonlyCollectionImpl)input).ToArrayFromInnerValues();
				var outValues = ((WebRuntimeParameterReadonlyCollectionImpl)output).ToArrayFromInnerValues();

				object result;
				m_ClientChannel.RunMethodBackground(
					((WebSvcRuntimeOperation)operation).BeginMethod,
					((WebSvcRuntimeOperation)operation).EndMethod,
					inValues,
					ref outValues,
					out result);

				((WebRuntimeParameterReadonlyCollectionImpl)output).FromArrayToInnerValues(outValues);

				((WebSvcRuntimeParameter)collection.Return).InnerValue = result;
			}
			catch (FaultException ex)
			{
				ProcessFaultException(ex, methodName);
			}
			catch (CommunicationException ex)
			{
				ProcessCommunicationException(ex, methodName);
			}
			catch (TimeoutException ex)
			{
				ProcessTimeoutException(ex, methodName);
			}
			catch (Exception ex)
			{
				ProcessCommonException(ex, methodName);
			}
			finally
			{
				((WebSvcRuntimeOperation)operation).IsBusy = false;
			}
		}

		protected internal virtual void ExecuteBackground(IWebSvcRuntimeOperation operation)
		{
			// Operations whose contract has no async form fall back to the plain synchronous
			// Execute.
			if (!IsOperationAsyncSupported(operation))
			{
				Execute(operation);
				return;
			}
			ExecuteAsDeledate(operation);
		}

		public void Release()
		{
			// Hands the endpoint back to its runtime service instead of disposing it here.
			m_RuntimeService.RemoveEndpoint(this);
		}

		protected internal virtual void ProcessFaultException(FaultException ex, string operationName)
		{
			// Unlike the other handlers, this message includes the fault code; releasing the
			// channel before throwing makes the next BeforeExecute open a new one.
			var wrappedException = new WebSvcException(
				StringUtilities.FormatString(Strings.RtErrorFaultException, operationName, FullName, ex.Code, ex.Message), ex);
			WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, wrappedException);
			ReleaseChannel();
			throw wrappedException;
		}

		protected internal void ProcessCommunicationException(CommunicationException ex, string operationName)
		{
			var wrappedException = new WebSvcException(
				StringUtilities.FormatString(Strings.RtErrorCommunicationException, operationName, FullName, ex.Message), ex);
			WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, wrappedException);
			ReleaseChannel();
			throw wrappedException;
		}

		protected internal void ProcessTimeoutException(TimeoutException ex, string operationName)
		{
			var wrappedException = new WebSvcException(
				StringUtilities.FormatString(Strings.RtErrorTimeoutException, operationName, FullName, ex.Message), ex);
			WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, wrappedException);
			ReleaseChannel();
			throw wrappedException;
		}

		protected internal void ProcessCommonException(Exception ex, string operationName)
		{
			var wrappedException = new WebSvcException(
				StringUtilities.FormatString(Strings.RtErrorCommonException, operationName, FullName, ex.Message), ex);
			WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, wrappedException);
			ReleaseChannel();
			throw wrappedException;
		}

		#endregion
	}
}
