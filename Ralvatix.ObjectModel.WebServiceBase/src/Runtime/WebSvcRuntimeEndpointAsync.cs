/*
 * Extends the endpoint with transaction-tracked execution. ExecuteSync, ExecuteSyncAsAsync and
 * ExecuteAsync each reject a busy operation, take a new id from an interlocked counter and
 * register a WebSvcTransaction in Transactions. The sync path runs on the caller's thread and
 * removes its transaction at once. The async paths hand the work to a ClientChannelExecutor with
 * EndExecute as the completion callback, so the transaction lives until EndExecute traces it,
 * removes it and queues OnAsyncCompleted. The completion reaches the optional
 * IWebSvcRuntimeAsyncCallback, marshalled through ISynchronizeInvoke when required; these three
 * entry points report errors through an out parameter and a false result.
 */
namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using Ralvatix.Clients.WebServiceClient;
	using Ralvatix.Clients.WebServiceClient.Runtime;
	using Ralvatix.ObjectModel.WebServiceBase.Resources;
	using Ralvatix.ObjectModel.WebServiceBase.Runtime.Transaction;
	using Ralvatix.ObjectModel.WebServicesInterfaces;
	using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
	using Ralvatix.Tools;
	using Ralvatix.Tools.HostFramework;
	using Ralvatix.Tools.Utilities;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Reflection;

	internal partial class WebSvcRuntimeEndpointAsync : WebSvcRuntimeEndpoint, IWebSvcRuntimeEndpointAsync
	{
		#region Fields

		private readonly ClientChannelExecutor m_Executor;
		private WebSvcRuntimeContract<IWebSvcRuntimeOperationAsync> m_RuntimeContractAsync;
		private readonly IWebSvcRuntimeAsyncCallback m_Callback;
		private readonly ISynchronizeInvoke m_SynchronizeInvoke;
		/// <summary>
		/// Last issued transaction id; it starts at 0, so the first id handed out is 1.
		/// </summary>
		private int m_TransactionId;
		#endregion

		#region Props

		protected int GetNextTransactionId()
		{
			// Atomic, so concurrent callers never get the same id; past int.MaxValue it wraps to
			// int.MinValue.
			return Interlocked.Increment(ref m_TransactionId);
		}

		#endregion

		#region Constructors

		internal WebSvcRuntimeEndpointAsync(
			WebSvcRuntimeService service,
			IWebSvcEndpoint descriptor,
			IWebSvcClientChannelFactory factory,
			IWebSvcRuntimeAsyncCallback callback,
			ISynchronizeInvoke synchronize)
			: base(service, descriptor, factory)
		{
			// Both may be null: a null callback makes completion notification a no-op, and a null
			// synchronizer calls it on whatever thread runs OnAsyncCompleted.
			m_Callback = callback;
			m_SynchronizeInvoke = synchronize;
			m_Executor = new ClientChannelExecutor();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Инициализация.
		/// </summary>
		protected internal override void Initialize()
		{
			InitializeChannel();
			// Only the async contract is built here, and the base contract field stays null, so
			// base code reading the base Contract (such as the disposed-endpoint message in
			// EnsureChannel) sees null.
			m_RuntimeContractAsync = new WebSvcRuntimeContract<IWebSvcRuntimeOperationAsync>(
				this, Descriptor.Contract, o => new WebSvcRuntimeOperationAsync(o, this));
		}

		/// <summary>
		/// Hides the base Contract when accessed through this type or the async interface; through
		/// the base type the base property is used.
		/// </summary>
		public IWebSvcRuntimeContract<IWebSvcRuntimeOperationAsync> Contract
		{
			get { return m_RuntimeContractAsync; }
		}

		#endregion
	}

	internal partial class WebSvcRuntimeEndpointAsync
	{		
		#region Fields
		private readonly RuntimeTransactionCollection m_Transactions = new RuntimeTransactionCollection();
		#endregion

		#region Properties
		protected RuntimeTransactionCollection Transactions
		{
			get { return m_Transactions; }
		}
		#endregion

		#region Methods
		#region Execution

		/// <summary>
		/// Выполнение операции.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <param name="error">Ошибка.</param>
		/// <param name="transactionId">Идентификатор транзакции.</param>
		protected internal virtual bool ExecuteSync(IWebSvcRuntimeOperation operation, out Exception error, ref int transactionId)
		{
			error = null;
			WebSvcTransaction tr = null;
			try
			{
				// A busy operation fails fast with a WebSvcException, which the catch turns into
				// error and a false result before any transaction is created.
				if (operation.IsBusy)
				{
					throw new WebSvcException(StringUtilities.FormatString(Strings.OperationIsBusy, operation.Name));
				}

				tr = new WebSvcTransaction(operation, GetNextTransactionId(), null, true);
				Transactions.Add(tr);

				WebSvcTraceDataHelper.StartTraceData(tr, MethodBase.GetCurrentMethod().Name);

				Exception exception = null;
				// ExecuteInThread captures the exception instead of throwing, so the trace can
				// close with errors before it is rethrown into the outer catch.
				ExecuteInThread(operation, out exception);

				if (exception != null)
				{
					WebSvcTraceDataHelper.EndTraceDataWithErrors(tr);
					throw exception;
				}

				WebSvcTraceDataHelper.EndTraceData(tr);
				// transactionId is written only on success; on failure the caller's value stays as
				// passed.
				transactionId = tr.TransactionId;
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				// Removed on success and failure alike, since nothing completes this transaction
				// later on the sync path.
				if (tr != null)
					Transactions.Remove(tr);
			}
			return error == null;
		}

		/// <summary>
		/// Выполнение операции синхронного метода через асинхронную транзакцию.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <param name="context">Контекст.</param>
		/// <param name="error">Ошибка.</param>
		/// <param name="transactionId">Идентификатор транзакции.</param>
		protected internal virtual bool ExecuteSyncAsAsync(IWebSvcRuntimeOperation operation, object context, out Exception error, ref int transactionId)
		{
			error = null;
			WebSvcTransaction tr = null;
			try
			{
				if (operation.IsBusy)
				{
					throw new WebSvcException(StringUtilities.FormatString(Strings.OperationIsBusy, operation.Name));
				}

				tr = new WebSvcTransaction(operation, GetNextTransactionId(), context, true);
				Transactions.Add(tr);

				WebSvcTraceDataHelper.StartTraceData(tr, MethodBase.GetCurrentMethod().Name);

				// The id is written before the work is queued, so the caller has it even though
				// completion comes later through the callback.
				transactionId = tr.TransactionId;
				// The worker stores any error on the transaction instead of throwing; EndExecute
				// expects the transaction back as IAsyncResult.AsyncState.
				m_Executor.Begin(
					() =>
					{
						HostConfiguration.Instance.ApplyLanguageToThread();
						Exception exception;
						ExecuteInThread(operation, out exception);
						tr.Error = exception;
					},
					EndExecute,
					tr);
			}
			catch (Exception ex)
			{
				// Removal happens here only when starting fails; a started transaction is removed
				// by EndExecute.
				error = ex;
				if (tr != null)
					Transactions.Remove(tr);
			}
			return error == null;
		}

		/// <summary>
		/// Выполнение операции асинхронного метода через асинхронную транзакцию.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <param name="context">Контекст.</param>
		/// <param name="error">Ошибка.</param>
		/// <param name="transactionId">Идентификатор транзакции.</param>
		protected internal virtual bool ExecuteAsync(IWebSvcRuntimeOperation operation, object context, out Exception error, ref int transactionId)
		{
			error = null;
			WebSvcTransaction tr = null;
			try
			{
				if (operation.IsBusy)
				{
					throw new WebSvcException(StringUtilities.FormatString(Strings.OperationIsBusy, operation.Name));
				}

				tr = new WebSvcTransaction(operation, GetNextTransactionId(), context, false);
				Transactions.Add(tr);

				WebSvcTraceDataHelper.StartTraceData(tr, MethodBase.GetCurrentMethod().Name);
				transactionId = tr.TransactionId;
				m_Executor.Begin(
					() =>
					{
						HostConfiguration.Instance.ApplyLanguageToThread();
						Exception exception;
						// Same choice as ExecuteBackground: a synchronous call when the contract
						// has no async form, otherwise the Begin/End pair through
						// ExecuteAsDeledate.
						if (!IsOperationAsyncSupported(operation))
						{
							ExecuteInThread(operation, out exception);
						}
						else
						{
							ExecuteBackgroundInThread(operation, out exception);
						}
						tr.Error = exception;
					},
					EndExecute,
					tr);
			}
			catch (Exception ex)
			{
				error = ex;
				if (tr != null)
					Transactions.Remove(tr);
			}
			return error == null;
		}

		protected internal virtual bool CancelAsync(IWebSvcRuntimeOperation operation)
		{
			if (!operation.IsBusy)
				return false;

			// This only flags every tracked transaction of the operation as canceled; the remote
			// call keeps running, and the flag reaches the callback on completion.
			Transactions.ForEachByOperationId(operation.Id, tr => tr.Canceled = true);
			return true;
		}
		#endregion

		#region Callback
		protected void EndExecute(IAsyncResult ar)
		{
			var tr = ar.AsyncState as WebSvcTransaction;
			// Without a transaction there is nothing to trace, remove or report, so no client
			// callback is made.
			if (tr == null)
			{
				WebSvcTraceDataHelper.TraceMethodMessage(
					TraceEventType.Error, StringUtilities.Format("Завершение асинхронной операции. Ошибка: IAsyncResult null."), 
					MethodBase.GetCurrentMethod().Name);
				return;
			}
			if (tr.Error != null)
			{
				WebSvcTraceDataHelper.EndTraceDataWithErrors(tr);
			}
			else
			{
				WebSvcTraceDataHelper.EndTraceData(tr);
			}
			// The transaction leaves the collection before the client is notified; the
			// notification is queued on the executor with no completion callback.
			Transactions.Remove(tr);
			// Обратный вызов клиенту
			m_Executor.Begin(
				() => OnAsyncCompleted(tr), null, null);
		}

		/// <summary>
		/// Вызывается при завершении асинхронной операции.
		/// </summary>
		/// <param name="transaction">Транзакция.</param>
		private void OnAsyncCompleted(WebSvcTransaction transaction)
		{
			try
			{
				// Exceptions from client callback code are traced and swallowed so they do not
				// escape into the executor.
				OnCompletedCallback(transaction);
			}
			catch (Exception ex)
			{
				WebSvcTraceDataHelper.TraceException(new WebSvcException(StringUtilities.Format(
					"Транзакция {0} (оповещение). Ошибка при вызове callback интерфейса.", transaction.TransactionId), ex));
			}
		}

		/// <summary>
		/// Вызов callback.
		/// </summary>
		/// <param name="transaction">Описатель транзакции.</param>
		private void OnCompletedCallback(WebSvcTransaction transaction)
		{
			if (m_Callback == null)
			{
				return;
			}
			if (m_SynchronizeInvoke != null)
			{
				// When a synchronizing object is given and InvokeRequired is false, the callback is
				// raised directly on the current thread.
				if (m_SynchronizeInvoke.InvokeRequired)
				{
					// Invoke runs the callback on the synchronizing object's thread and waits for
					// it to return.
					m_SynchronizeInvoke.Invoke(
						new SimpleAction(() => GenerateCompletedCallback(transaction)), null);
				}
				else
				{
					GenerateCompletedCallback(transaction);
				}
			}
			else
			{
				GenerateCompletedCallback(transaction);
			}
		}
		/// <summary>
		/// Вызов callback.
		/// </summary>
		/// <param name="transaction">Описатель транзакции.</param>
		private void GenerateCompletedCallback(WebSvcTransaction transaction)
		{
			// Passes the operation id, the transaction's cookie, the cancel flag and the error,
			// which is null on success.
			var callback = m_Callback;
			if (callback != null)
				callback.OnComplete(
					transaction.Operation.Id, transaction.Cookie, transaction.Canceled, transaction.Error);
		}
		#endregion
	

		public override void Dispose()
		{
			m_Transactions.Clear();
			base.Dispose();
		}

		#region Utils
		/// <summary>
		/// Выполнение операции синхронного веб-метода.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <param name="ex">Ошибка.</param>
		protected void ExecuteInThread(IWebSvcRuntimeOperation operation, out Exception ex)
		{
			ex = null;
			try
			{
				// Calls base.Execute to skip this class's override and its busy check, which the
				// callers have already made before creating the transaction.
				base.Execute(operation);
			}
			catch (Exception e)
			{
				ex = e;
			}
		}

		/// <summary>
		/// Выполнение операции асинхронного веб-метода.
        /// Используется процедура асинхронного делегата.
		/// </summary>
		/// <param name="operation">Операция.</param>
		/// <param name="ex">Ошибка.</param>
		protected void ExecuteBackgroundInThread(IWebSvcRuntimeOperation operation, out Exception ex)
		{
			ex = null;
			try
			{
				// Goes straight to ExecuteAsDeledate without the async-support test; ExecuteAsync
				// makes that test before choosing this method.
				ExecuteAsDeledate(operation);
			}
			catch (Exception e)
			{
				ex = e;
			}
		}
		#endregion
		#endregion

		#region Methodes overloading
		protected internal override void Execute(IWebSvcRuntimeOperation operation)
		{
			// Direct calls are rejected while the operation is busy; the transaction paths bypass
			// this check through ExecuteInThread.
			if (operation.IsBusy)
			{
				throw new WebSvcException(
					StringUtilities.FormatString(Strings.OperationIsBusy, operation.Name));
			}
			base.Execute(operation);
		}

		protected internal override void ExecuteBackground(IWebSvcRuntimeOperation operation)
		{
			if (!IsOperationAsyncSupported(operation))
			{
				// Falls back to the overridden Execute, which makes its own busy check, so the
				// check below guards only the async branch.
				Execute(operation);
				return;
			}
			if (operation.IsBusy)
			{
				throw new WebSvcException(
					StringUtilities.FormatString(Strings.OperationIsBusy, operation.Name));
			}
			ExecuteAsDeledate(operation);
		}
		#endregion
	}
}
