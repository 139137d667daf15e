using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =======================================
	public interface IWtWebSvcRuntimeEndpointHistorical : IWtWebSvcAsyncCanceled, IDisposable
	{
		/// <summary>
		/// Channel state of this endpoint, made visible so the caller can check it before issuing a
		/// Begin call. Cancellation comes from IWtWebSvcAsyncCanceled: CancelAsync returns false if
		/// the read has already finished. The interface also extends IDisposable, which makes the
		/// owner of an instance responsible for disposing it.
		/// </summary>
		WebSvcChannelState State { get; }

		/// <summary>
		/// Contract used to read archived values over a time range; the region below holds its
		/// asynchronous counterparts. Every interval read takes a start and an end, and
		/// isIncludeBounds decides whether values that fall exactly on either bound are returned. A
		/// countItems of zero leaves the number of values to the server, while a positive count
		/// asks for that many values. The tags-to-attributes overloads take a dictionary keyed by
		/// WtTagItem, so each tag can appear only once, with all of its attribute names listed
		/// together in one array. Each End call must receive the result object returned by the
		/// Begin call it belongs to.
		/// </summary>
		IWTWebServiceRuntimeContractHistorical HistoricalContract { get; }

		#region Интерфейс IWTWebServiceRuntimeContractHistorical

		/// <summary>
		/// Начало выполнения асинхронной операции чтения исторических данных по интервалу времени для массива тэгов
		/// </summary>
		/// <param name="tags">Тэги, для которых выполняется чтение</param>
		/// <param name="start">Дата начала интервала чтения</param>
		/// <param name="end">Дата окончания интервала чтения</param>
		/// <param name="isIncludeBounds">Признак включения данных строго на границах диапахона: true - включить, false - не включать</param>
		/// <param name="countItems">Желаемое количество читаемых значений. В случае значения равного нулю определяется сервером</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginReadSourceDataByInterval(WtTagItem[] tags, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции чтения исторических данных по интервалу времени для массива тэгов
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Массив прочитанных данных</returns>
		WtTagValue[] EndReadSourceDataByInterval(IWtWebSvcAsyncResult asyncResult);

		/// <summary>
		/// Начало выполнения асинхронной операции чтения исторических данных с атрибутами по интервалу времени для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="tagsToAttrs">Тэги, для которых выполняется чтение</param>
		/// <param name="start">Дата начала интервала чтения</param>
		/// <param name="end">Дата окончания интервала чтения</param>
		/// <param name="isIncludeBounds">Признак включения данных строго на границах диапахона: true - включить, false - не включать</param>
		/// <param name="countItems">Желаемое количество читаемых значений. В случае значения равного нулю определяется сервером</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginReadSourceDataWithAttributesByInterval(IDictionary<WtTagItem, string[]> tagsToAttrs, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции чтения исторических данных с атрибутами по интервалу времени для словаря тэгов, где ключ - тэг, значение - массив атрибутов
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Массив прочитанных данных</returns>	
		WtTagValues[] EndReadSourceDataWithAttributesByInterval(IWtWebSvcAsyncResult asyncResult);

		/// <summary>
		/// Начало выполнения асинхронной операции чтения исторических данных с атрибутом по интервалу времени для тэга
		/// </summary>
		/// <param name="tag">Тэг, к которому принадлежит атрибут</param>
		/// <param name="attribute">Имя атрибута тэга, для которого осуществляется чтение</param>
		/// <param name="start">Дата начала интервала чтения</param>
		/// <param name="end">Дата окончания интервала чтения</param>
		/// <param name="isIncludeBounds">Признак включения данных строго на границах диапахона: true - включить, false - не включать</param>
		/// <param name="countItems">Желаемое количество читаемых значений. В случае значения равного нулю определяется сервером</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginReadSourceDataWithAttributeByInterval(WtTagItem tag, string attribute, DateTime start, DateTime end, bool isIncludeBounds, int countItems, bool isRefresh, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции чтения исторических данных с атрибутом по интервалу времени для тэга
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Прочитанные данные</returns>
		WtTagValue EndReadSourceDataWithAttributeByInterval(IWtWebSvcAsyncResult asyncResult);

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
