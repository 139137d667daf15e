using System;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Utilities;

using Strings = Ralvatix.ObjectModel.WebServiceWideTrack.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Обработчик завершения выполнения асинхронной операции WideTrack веб-сервиса
	/// </summary>
	internal class WtWebSvcAsyncCallback : IWebSvcRuntimeAsyncCallback
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		internal WtWebSvcAsyncCallback()
		{
		}

		#region IWebSvcRuntimeAsyncCallback Members

		/// <summary>
		/// Метод обратного вызова завершения операции
		/// </summary>
		/// <param name="operationId">Id операции</param>
		/// <param name="context">Контекст операции</param>
		/// <param name="canceled">Признак отмены</param>
		/// <param name="error">Ошибка</param>
		public virtual void OnComplete(Guid operationId, object context, bool canceled, Exception error)
		{
			// context must be the WtWebSvcAsyncResult passed when the call started. Any other
			// object, or a result already canceled, is dropped silently.
			var asyncResult = context as WtWebSvcAsyncResult;
			if (asyncResult == null || asyncResult.IsCanceled)
				return;

			asyncResult.OnComplete(canceled, error);
		}

		#endregion

		/// <summary>
		/// Проверить, совпадает ли имя асинхронной операции с указанным
		/// </summary>
		/// <param name="oper">Асинхронная операция времени выполнения</param>
		/// <param name="name">Имя операции</param>
		internal static bool IsOperationEquals(IWebSvcRuntimeOperationAsync oper, string name)
		{
			// The comparison is culture-invariant and case-sensitive. oper must implement
			// INativeNamed.
			return ((INativeNamed)oper).NativeName.Equals(name, StringComparison.InvariantCulture);
		}
	}

	/// <summary>
	/// Обработчик завершения выполнения асинхронной операции WideTrack.WTWebServiceRuntime веб-сервиса
	/// </summary>
	internal sealed class WtWebSvcAsyncCallbackOnContract_IWTWebServiceRuntime : WtWebSvcAsyncCallback
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		internal WtWebSvcAsyncCallbackOnContract_IWTWebServiceRuntime()
		{
		}

		/// <summary>
		/// Метод обратного вызова завершения операции
		/// </summary>
		/// <param name="operationId">Id операции</param>
		/// <param name="context">Контекст операции</param>
		/// <param name="canceled">Признак отмены</param>
		/// <param name="error">Ошибка</param>
		public override void OnComplete(Guid operationId, object context, bool canceled, Exception error)
		{
			//Обеспечение общего режима обработчика
			var asyncResult = context as WtWebSvcAsyncResult;
			if (asyncResult == null || asyncResult.IsCanceled)
				return;

			// The operation id is checked only on a successful completion. Cancellations and
			// errors pass through unchecked.
			if (!canceled && error == null)
			{
				var firedOperation = asyncResult.Operation;
				
				// A missing or mismatched operation turns the success into an error completion.
				// The base handler checks context and cancellation again.
				if (firedOperation == null || firedOperation.Id != operationId)
				{
					base.OnComplete(operationId, context, canceled, new WebSvcException(
						StringUtilities.FormatString(Strings.InvalidOperationIdOnAsyncComplete, "IWTWebServiceRuntime")));
					// Returning here keeps the result from being completed a second time.
					return;
				}
			}

			asyncResult.OnComplete(canceled, error);
		}
	}

	/// <summary>
	/// Обработчик завершения выполнения асинхронной операции WideTrack.WTWebServiceBrowse веб-сервиса
	/// </summary>
	internal sealed class WtWebSvcAsyncCallbackOnContract_IWTWebServiceBrowse : WtWebSvcAsyncCallback
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		internal WtWebSvcAsyncCallbackOnContract_IWTWebServiceBrowse()
		{
		}

		/// <summary>
		/// Метод обратного вызова завершения операции
		/// </summary>
		/// <param name="operationId">Id операции</param>
		/// <param name="context">Контекст операции</param>
		/// <param name="canceled">Признак отмены</param>
		/// <param name="error">Ошибка</param>
		public override void OnComplete(Guid operationId, object context, bool canceled, Exception error)
		{
			//Обеспечение общего режима обработчика
			var asyncResult = context as WtWebSvcAsyncResult;
            if (asyncResult == null || asyncResult.IsCanceled)
			    return;

		    // Same rule as the Runtime contract handler. Only the contract name in the error
		    // message differs.
		    if (!canceled && error == null)
		    {
		        var operation = asyncResult.Operation;

		        if (operation == null || operation.Id != operationId)
		        {
		            base.OnComplete(operationId, context, canceled, new WebSvcException(
		                StringUtilities.FormatString(Strings.InvalidOperationIdOnAsyncComplete, "IWTWebServiceBrowse")));
		            return;
		        }
		    }

		    asyncResult.OnComplete(canceled, error);
		}
	}
}
