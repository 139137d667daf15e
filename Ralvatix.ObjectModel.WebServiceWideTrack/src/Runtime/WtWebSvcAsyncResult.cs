using System;
using System.Diagnostics;
using System.Threading;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Результат асинхронного вызова WideTrack веб-сервиса
	/// </summary>
	internal sealed class WtWebSvcAsyncResult
		: IWtWebSvcAsyncResult
	{
		/// <summary>
		/// Ошибка
		/// </summary>
		private Exception m_Error;

		/// <summary>
		/// Признак отмены операции
		/// </summary>
		private bool m_IsCanceled;

		/// <summary>
		/// Объект синхронизации
		/// </summary>
		private readonly object m_SyncObject;

		/// <summary>
		/// Описатель события
		/// </summary>
		private ManualResetEvent m_Event;

		/// <summary>
		/// Признак завершения операции
		/// </summary>
		private bool m_IsCompleted;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="operation">Исполняемая операция</param>
		public WtWebSvcAsyncResult(IWebSvcRuntimeOperationAsync operation)
			: this(operation, null)
		{ }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="operation">Исполняемая операция</param>
		/// <param name="context">Контекст операци</param>
		public WtWebSvcAsyncResult(
			IWebSvcRuntimeOperationAsync operation, object context)
		{
			// An operation is required because OnCancel and the completion callbacks use
			// Operation.
			Constraints.CheckNotNull(operation, "operation");

			Operation         = operation;
			OperationContext  = context;
			// m_SyncObject guards error, cancel and completion state and the lazy event creation.
			m_SyncObject      = new object();
			m_IsCompleted     = false;
			m_IsCanceled      = false;
			m_Error           = null;
		}

		/// <summary>
		/// Делегат, вызываемый при окончании выполнения асинхронного вызова.
		/// </summary>
		internal AsyncCallback UserCallback { private get; set; }

		/// <summary>
		/// Пользовательский объект состояния
		/// </summary>
		internal object UserState
		{
			set { AsyncState = value; }
		}

		/// <summary>
		/// Выполняемая операция
		/// </summary>
		internal IWebSvcRuntimeOperationAsync Operation { get; private set; }

		/// <summary>
		/// Контекст операции
		/// </summary>
		internal object OperationContext { get; private set; }

		/// <summary>
		/// Ошибка при асинхронном режиме. Если при завершении не было ошибки, то свойство возвращает null.
		/// </summary>
		public Exception Error
		{
			get
			{
				lock (m_SyncObject)
					return m_Error;
			}
		}

		/// <summary>
		/// Признак отмены операции
		/// </summary>
		public bool IsCanceled
		{
			get
			{
				lock (m_SyncObject)
					return m_IsCanceled;
			}
		}

		/// <summary>
		/// Признак завершения операции
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				lock (m_SyncObject)
					return m_IsCompleted;
			}
		}

		/// <summary>
		/// Описатель события. При чтении свойства, завершение выполнения 
		/// асинхронной операции не приводит к автоматическому сбросу события.
		/// </summary>
		public WaitHandle AsyncWaitHandle
		{
			get
			{
				// Double-checked lazy creation. The event starts signalled when the operation has
				// already completed, so a late waiter does not block.
				if (m_Event == null)
				{
					lock (m_SyncObject)
					{
						if (m_Event == null)
							m_Event = new ManualResetEvent(m_IsCompleted);
					}
				}

				return m_Event;
			}
		}

		/// <summary>
		/// Пользовательский объект состояния
		/// </summary>
		public object AsyncState { get; private set; }

		/// <summary>
		/// Возвращает признак, определяющий,
		/// выполнялась ли данная операция синхронно.
		/// При использовании асинхронного режима возвращает false.
		/// </summary>
		public bool CompletedSynchronously { get { return false; } }

		/// <summary>
		/// Вызывается при завершении операции
		/// </summary>
		/// <param name="canceled">Прекращено ли выполнение операции</param>
		/// <param name="error">Ошибка, по которой прекращено выполнение операции или null</param>
		internal void OnComplete(bool canceled, Exception error)
		{
			// State changes happen under the lock. The user callback is started afterwards,
			// outside it, through the delegate's BeginInvoke.
			lock (m_SyncObject)
			{
				// Cancellation is final: any call after a cancel is ignored. A repeated non-cancel
				// completion overwrites the error and the flags.
				if (m_IsCanceled)
					return;

				m_IsCanceled  = canceled;
				m_Error       = error;
				m_IsCompleted = true;

				// The event is set here only if someone has already requested it. Otherwise
				// AsyncWaitHandle creates it already signalled.
				if (m_Event != null)
					m_Event.Set();
			}

			// WARNING:
			// Функция закрытия не вызывается, так как по завершению метода, фреймворк
			// вызывает его автоматически (MSDN: Вызывать функцию EndInvoke следует для каждого вызова BeginInvoke).
			if (UserCallback != null)
				UserCallback.BeginInvoke(this, null, null);
		}

		/// <summary>
		/// Отменить выполнение асинхронной операции
		/// </summary>
		/// <returns></returns>
		internal bool OnCancel()
		{
			// The cancel request goes to the operation first. The result is then marked canceled
			// whatever the operation returned, so later service callbacks are dropped.
			var result = Operation.ExecuteAsyncCancel();
			OnComplete(true, null);

			// Requires Operation to implement INativeNamed for the trace message.
			WebServiceClientLog.Trace.TraceData(TraceEventType.Warning, 0, new WebSvcException(
				StringUtilities.FormatString(Strings.AbortAsyncOperation, ((INativeNamed) Operation).NativeName)));

			return result;
		}
	}

}
