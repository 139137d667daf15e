using System;
using System.ComponentModel;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

using Ralvatix.Clients.WebServiceClient.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =======================================
	// Service (метаданные):
	//
	public interface IWtWebSvcRuntimeService : IWebSvcRuntimeService, INamed
	{
        /// <summary>
		/// Запрос узла типа "конечной точки" по имени
		/// </summary>
		/// <param name="name">Имя конечной точки</param>
		/// <param name="assemblyFullName">Полное имя сборки клиента</param>
		/// <param name="extParams">Дополнительные параметры расширения клиента для обмена с сервисом</param>
		/// <returns>Запрошенная конечная точка или null - если конечная точка не найдена</returns>
		IWebSvcRuntimeEndpoint QueryEndpointByName(string name, string assemblyFullName, IDictionary<WtExtensionParam, object> extParams);

        /// <summary>
		/// Запрос узла типа "конечной точки" по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор конечной точки</param>
		/// <param name="assemblyFullName">Полное имя сборки клиента</param>
		/// <param name="extParams">Дополнительные параметры расширения клиента для обмена с сервисом</param>
		/// <returns>Запрошенная конечная точка или null - если конечная точка не найдена</returns>
		IWebSvcRuntimeEndpoint QueryEndpointById(Guid id, string assemblyFullName, IDictionary<WtExtensionParam, object> extParams);

        /// <summary>
		/// Асинхронный запрос узла типа "конечной точки" по имени
		/// </summary>
		/// <param name="name">Имя конечной точки</param>
		/// <param name="assemblyFullName">Полное имя сборки клиента</param>
		/// <param name="callback">Объект обратного вызова, вызываемый при завершении асинхронного запроса</param>
		/// <param name="synchronize">Интерфейс синхронизации объекта, который будет использоваться для вызова обратного вызова при завершении запроса</param>
		/// <param name="extParams">Дополнительные параметры расширения клиента для обмена с сервисом</param>
		/// <returns>Запрошенная конечная точка или null - если конечная точка не найдена</returns>
		IWebSvcRuntimeEndpointAsync QueryAsyncEndpointByName(string name, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams);

        /// <summary>
		/// Асинхронный запрос узла типа "конечной точки" по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор конечной точки</param>
		/// <param name="assemblyFullName">Полное имя сборки клиента</param>
		/// <param name="callback">Объект обратного вызова, вызываемый при завершении асинхронного запроса</param>
		/// <param name="synchronize">Интерфейс синхронизации объекта, который будет использоваться для вызова обратного вызова при завершении запроса</param>
		/// <param name="extParams">Дополнительные параметры расширения клиента для обмена с сервисом</param>
		/// <returns>Запрошенная конечная точка или null - если конечная точка не найдена</returns>
		IWebSvcRuntimeEndpointAsync QueryAsyncEndpointById(Guid id, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams);
        
        /// <summary>
		/// Асинхронный запрос узла типа "конечной точки" по ее Id для WTWebServiceBrowseContract
		/// </summary>
		/// <param name="id">Идентификатор конечной точки</param>
		/// <param name="assemblyFullName">Полное имя сборки клиента</param>
		/// <param name="callback">Объект обратного вызова, вызываемый при завершении асинхронного запроса</param>
		/// <param name="synchronize">Интерфейс синхронизации объекта, который будет использоваться для вызова обратного вызова при завершении запроса</param>
		/// <returns>Запрошенная конечная точка или null - если конечная точка не найдена или имя Id задан некорректно</returns>
		IWTWebServiceBrowseEndpointAsync QueryAsyncEndpointByIdOnContract_IWTWebServiceBrowse(Guid id, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize);

        /// <summary>
		/// Асинхронный запрос узла типа "конечной точки" по ее Id для WTWebServiceRuntimeContract
		/// </summary>
		/// <param name="id">Идентификатор конечной точки</param>
		/// <param name="assemblyFullName">Полное имя сборки клиента</param>
		/// <param name="callback">Объект обратного вызова, вызываемый при завершении асинхронного запроса</param>
		/// <param name="synchronize">Интерфейс синхронизации объекта, который будет использоваться для вызова обратного вызова при завершении запроса</param>
		/// <param name="extParams">Дополнительные параметры расширения клиента для обмена с сервисом</param>
		/// <returns>Запрошенная конечная точка или null - если конечная точка не найдена или имя Id задан некорректно</returns>
		IWTWebServiceRuntimeEndpointAsync QueryAsyncEndpointByIdOnContract_IWTWebServiceRuntime(Guid id, string assemblyFullName, IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize, IDictionary<WtExtensionParam, object> extParams);

		#region		Специальный режим данных (ДА, ОП, ИД):

		/// <summary>
		///  Получить данные Browse для запрашиваемого тэга
		/// </summary>
		/// <param name="browseId">Ид Browse конечной точки</param>
		/// <param name="runtimeId">Ид Runtime конечной точки</param>
		/// <returns>Интерфейс данных Browse</returns>
		IWtWebSvcRuntimeEndpointConfig QueryAsyncEndpointById_ConfigData(Guid browseId, Guid runtimeId);

        /// <summary>
		///  Получить данные Operative для запрашиваемого тэга
		/// </summary>
		/// <param name="runtimeId">Ид Runtime конечной точки</param>
		/// <param name="holdingTime">Время, в течение которого сохраняется модель данных (если 0 - модель данных существует вечно) </param>
		/// <returns>Интерфейс данных Operative</returns>
		IWtWebSvcRuntimeEndpointOperative QueryAsyncEndpointById_OperativeData(Guid runtimeId, TimeSpan holdingTime);

        /// <summary>
		///  Получить исторические данные для запрашиваемого тэга
		/// </summary>
		/// <param name="runtimeId">Ид Runtime конечной точки</param>
		/// <param name="holdingTime">Время, в течение которого сохраняется модель данных (если 0 - модель данных существует вечно) </param>
		/// <returns>Интерфейс исторических данных</returns>
		IWtWebSvcRuntimeEndpointHistorical QueryAsyncEndpointById_HistoricalData(Guid runtimeId, TimeSpan holdingTime);

		/// <summary>
		/// Запрос синхронного читателя исторических данных из конечной точки WT WebService модели.
		/// Исторические данные будут представлены для атрибута тэга, указанного в параметрах
		/// </summary>
		/// <param name="runtimeId">Ид Runtime конечной точки</param>
		/// <param name="tag">Тэг, для которого создается синхронный читатель исторических данных.</param>		
		/// <param name="attributeName">Имя атрибута тэга, для которого создается синхронный читатель исторических данных</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="holdingTime">Время, в течение которого сохраняется модель данных (если 0 - модель данных существует вечно) </param>
		/// <returns>Синхронный читатель исторических данных, которые будут представлены для указанного атрибута тэга и которые могут обновляться по запросу</returns>
		/// <exception cref="ObjectModelException">Ошибка работы с информационной моделью верхнего уровня</exception>
		IHistorySyncReader QueryEndpointHistoricalSyncReader(Guid runtimeId, WtTagItem tag, string attributeName, bool isRefresh, TimeSpan holdingTime);

		/// <summary>
		/// Запрос асинхронного читателя исторических данных из конечной точки WT WebService модели.	
		/// Исторические данные будут представлены для атрибута тэга, указанного в параметрах
		/// </summary>
		/// <param name="runtimeId">Ид Runtime конечной точки</param>
		/// <param name="tag">Тэг, для которого создается асинхронный читатель исторических данных.</param>		
		/// <param name="attributeName">Имя атрибута тэга, для которого создается асинхронный читатель исторических данных</param>
		/// <param name="isRefresh">Признак принудительного чтения непосредственно с исходного источника данных (сервер опрашивает исходный сервер напрямую)</param>
		/// <param name="holdingTime">Время, в течение которого сохраняется модель данных (если 0 - модель данных существует вечно) </param>
		/// <returns>Асинхронный читатель исторических данных, которые будут представлены для указанного атрибута тэга и которые могут обновляться по запросу</returns>
		/// <exception cref="ObjectModelException">Ошибка работы с информационной моделью верхнего уровня</exception>
		IHistoryAsyncReader QueryEndpointHistoricalAsyncReader(Guid runtimeId, WtTagItem tag, string attributeName, bool isRefresh, TimeSpan holdingTime);

		#endregion		
	}
}
