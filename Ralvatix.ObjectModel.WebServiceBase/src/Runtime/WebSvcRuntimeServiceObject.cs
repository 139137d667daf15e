/*
 * Owns one ServiceDescriptor and the WebSvcRuntimeService obtained from it. In design mode it runs
 * the descriptor's script before getting the runtime and stops scripts again in Dispose.
 * CheckConnection borrows an endpoint by id, verifies its state and an operation, and releases it
 * back to the runtime.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	using System;
	using Ralvatix.Clients.WebServiceClient;
	using Ralvatix.ObjectModel.WebServiceBase.Resources;
	using Ralvatix.ObjectModel.WebServiceBase.Services;
	using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
	using Ralvatix.Tools;
	using Ralvatix.Tools.Logging;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Класс-обертка для веб-сервиса.
	/// Пока позиционируется как комбинация от рантайма и его поведения.
	/// </summary>
	internal class WebSvcRuntimeServiceObject : IDisposable
	{
		private readonly ServiceDescriptor m_Service;
		private readonly WebSvcRuntimeService m_ServiceRuntime;

		#region Constructors

		internal WebSvcRuntimeServiceObject(
			ServiceDescriptor service)
		{
			Constraints.CheckNotNull(service, "service");
			m_Service = service;
			// In design mode, script errors and warnings are collected in a CompoundException,
			// which is thrown only when RunScript returns false; the runtime is obtained only
			// after that.
			if (m_Service.IsDesignMode)
			{
				var ex = new CompoundException(Strings.ScriptErrorAndWarnings);
				if (!m_Service.RunScript(ex))
				{
					// ошибка
					throw ex;
				}
			}
			m_ServiceRuntime = m_Service.GetRuntime();
		}
		#endregion

		#region Properties

		protected internal ServiceDescriptor Descriptor
		{
			get { return m_Service; }
		}

		protected internal WebSvcRuntimeService Runtime
		{
			get { return m_ServiceRuntime; }
		}
		#endregion

		#region Methodes

		protected internal virtual void CheckConnection(Guid endpointId, Guid operationId)
		{
			IWebSvcRuntimeEndpoint endpoint = null;
			try
			{
				endpoint = m_ServiceRuntime.QueryEndpointById(endpointId, null);
				if (endpoint.State != WebSvcChannelState.Opened)
				{
					throw new WebSvcException(Strings.WebServiceNotOpened);
				}

				if (endpoint.Contract.Operations.Count == 0)
				{
					throw new WebSvcException(Strings.NoOperationsOnWebContract);
				}

				// Guid.Empty selects the contract's first operation; for example, with operations
				// A and B and an empty id, A is checked.
				var id = operationId == Guid.Empty
					? endpoint.Contract.Operations[0].Id
					: operationId;

				var operation = endpoint.Contract.Operations[id];
				if (operation == null)
				{
					throw new WebSvcException(
						StringUtilities.FormatString(Strings.InvalidOperationId,
							operationId, endpoint.Name));
				}

				endpoint.Contract.CheckConnectionOnOperation(operation.NativeName);
			}
			finally
			{
				// Once obtained, the endpoint is released on every path, including the exceptions
				// thrown above.
				if (endpoint != null)
				{
					endpoint.Release();
				}
			}
		}

		public virtual void Dispose()
		{
			// The runtime is disposed before design-mode scripts are stopped.
			if (m_ServiceRuntime != null)
				m_ServiceRuntime.Dispose();
			if (m_Service.IsDesignMode)
				m_Service.StopScripts();
		}

		#endregion
	}
}
