using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =======================================
	public interface IWtWebSvcRuntimeEndpointOperative : IWtWebSvcAsyncCanceled, IDisposable
	{
		/// <summary>
		/// Channel state of this endpoint. It is exposed here so a caller can look at it before
		/// starting a Begin call. The interface inherits CancelAsync and IDisposable. A pending
		/// operation can therefore be canceled through its IWtWebSvcAsyncResult, and the owner
		/// should dispose the endpoint once it is finished with it. CancelAsync returns false when
		/// the request has already completed or cannot be canceled. In that case the End call must
		/// still be made to collect the result.
		/// </summary>
		WebSvcChannelState State { get; }

		/// <summary>
		/// Contract used to read and write live tag values; the region below holds its asynchronous
		/// counterparts. The write operations pass their value arrays by ref in both the Begin and
		/// the End call. The End call writes the outcome back into that same array. According to
		/// the existing parameter documentation, a negative MomentInMs on an entry means that the
		/// write of that entry failed. This means the whole array must be checked, and the returned
		/// count of completed writes is not enough on its own to tell which entries were written.
		/// Read calls take isRefresh: when it is true, the server queries the source server
		/// directly instead of returning values it already holds.
		/// </summary>
		IWTWebServiceRuntimeContractOperative OperativeContract { get; }

		#region Интерфейс IWTWebServiceRuntimeContractOperative

		/// <summary>
		/// Начало выполнения асинхронной операции чтения оперативных данных для массива тэгов
		/// </summary>
		/// <param name="tags">Тэги, для которых выполняется чтение</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginReadSourceData(WtTagItem[] tags, bool isRefresh, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции чтения оперативных данных для массива тэгов
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Массив прочитанных данных</returns>
		WtTagValue[] EndReadSourceData(IWtWebSvcAsyncResult asyncResult);

		/// <summary>
		/// Начало выполнения асинхронной операции чтения оперативных данных с атрибутами для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="tagsToAttrs">Тэги, для которых выполняется чтение</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginReadSourceDataWithAttributes(IDictionary<WtTagItem, string[]> tagsToAttrs, bool isRefresh, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции чтения оперативных данных с атрибутами для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Массив прочитанных данных</returns>	
		WtTagValues[] EndReadSourceDataWithAttributes(IWtWebSvcAsyncResult asyncResult);

		/// <summary>
		/// Начало выполнения асинхронной операции чтения оперативных данных с атрибутом для тэга
		/// </summary>
		/// <param name="tag">Тэг, к которому принадлежит атрибут</param>
		/// <param name="attribute">Имя атрибута тэга, для которого осуществляется чтение</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginReadSourceDataWithAttribute(WtTagItem tag, string attribute, bool isRefresh, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции чтения оперативных данных с атрибутом для тэга
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Прочитанные данные</returns>
		WtTagValue EndReadSourceDataWithAttribute(IWtWebSvcAsyncResult asyncResult);

		/// <summary>
		/// Начало выполнения асинхронной операции записи оперативных данных с атрибутами для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="tagsToAttrsValues">Тэги с атрибутами для записи</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginWriteSourceDataWithAttributes(ref WtTagValues[] tagsToAttrsValues, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции записи оперативных данных с атрибутами для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <param name="tagsToAttrsValues">Тэги с атрибутами, успешно записанными - отрицательные значения свойства <paramref name="tagsToAttrsValues"/>.<see cref="Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagValue.MomentInMs"/> на текущий момент означают неуспешные попытки записи</param>
		/// <returns>Количество выполненных операций записи</returns>
		int EndWriteSourceDataWithAttributes(IWtWebSvcAsyncResult asyncResult, ref WtTagValues[] tagsToAttrsValues);

		/// <summary>
		/// Начало выполнения асинхронной операции записи оперативных данных с атрибутом для тэга
		/// </summary>
		/// <param name="tagToAttrValue">Тэг с атрибутом для записи</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginWriteSourceDataWithAttribute(ref WtTagValue tagToAttrValue, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции записи оперативных данных с атрибутом для тэга
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <param name="tagToAttrValue">Тэг с атрибутом для записи</param>
		/// <returns>Количество выполненных операций записи</returns>
		int EndWriteSourceDataWithAttribute(IWtWebSvcAsyncResult asyncResult, ref WtTagValue tagToAttrValue);

		#endregion

		// ===============

		#region Интерфейс IWTWebServiceRuntimeContractConfig

		/// <summary>
		/// Начало выполнения асинхронной операции проверки работоспособности канала связи между Runtime и сервисом
		/// </summary>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginRuntimeCheckConnection(AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции проверки работоспособности канала связи между Runtime и сервисом
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Информационное сообщение о состоянии соединения</returns>
		string[] EndRuntimeCheckConnection(IWtWebSvcAsyncResult asyncResult);

		#endregion
	}
}
