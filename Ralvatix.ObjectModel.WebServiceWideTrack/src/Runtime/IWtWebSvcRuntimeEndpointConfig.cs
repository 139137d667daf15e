using System;

using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =======================================
	public interface IWtWebSvcRuntimeEndpointConfig : IWtWebSvcAsyncCanceled, IDisposable
	{
		/// <summary>
		/// Contract used for browsing the node and tag tree. The Begin/End browse operations below,
		/// from BeginGetRootNode to EndBrowseCheckConnection, form the asynchronous form of this
		/// contract's operations. Every one of them returns an IWtWebSvcAsyncResult, so any of them
		/// can be passed to CancelAsync, inherited from IWtWebSvcAsyncCanceled. Each End call takes
		/// the same result object that its matching Begin call returned, and it reports an outcome
		/// in one of two ways. For node and tag queries, it returns an int code and hands the data
		/// through out parameters. For tag attribute queries, it returns an array of codes, which
		/// should be read together with the tagsWithAttrs array that comes back alongside it. The
		/// interface also extends IDisposable, so the owner of an instance should dispose it once
		/// both contracts are no longer needed.
		/// </summary>
		IWTWebServiceBrowseContractConfig BrowseContractConfig { get; }

		/// <summary>
		/// Contract used for runtime configuration calls. Its only operation,
		/// RuntimeCheckConnection, returns an array of strings. The asynchronous counterpart,
		/// EndRuntimeCheckConnection, also returns string[], while EndBrowseCheckConnection on the
		/// browse side returns a single string. Code that handles both checks therefore has to deal
		/// with two different result shapes. A canceled result reports IsCanceled as true, and the
		/// wait may have stopped before the operation finished. Before reading any data from the
		/// End call, check IsCanceled and Error on the result object.
		/// </summary>
		IWTWebServiceRuntimeContractConfig RuntimeContractConfig { get; }

		// =============   Операции для конфигурационного (Browse) контракта: 	==========================

		#region Интерфейс WorkableNodesAsynchronousOperations

		/// <summary>
		/// Начало выполнения асинхронной операции получения корневого узла
		/// </summary>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginGetRootNode(AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции получения корневого узла
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <param name="rootNode">Корневой узел верхнего уровня</param>
		/// <returns>Код выполнения операции</returns>
		int EndGetRootNode(IWtWebSvcAsyncResult asyncResult, out WtNodeItem rootNode);

		/// <summary>
		/// Начало выполнения асинхронной операции получения дочерних узлов, подузлов и тэгов по идентификатору узла и состоянию фильтра
		/// </summary>
		/// <param name="nodeId">Идентификатор узла, для которого осуществляется поиск дочерних узлов, подузлов и тэгов</param>
		/// <param name="filter">Состояние фильтра</param>
		/// <param name="isDeepScanning">Признак глубокого сканирования (включая подузлы) для обнаружения тэгов: true - выполняется, false - не выполняется (только на данном уровне)</param>
		/// <param name="isIncludeTags">Признак включения тэгов в результат обнаружения: true - выполняется, false - не выполняется</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginGetNode(Guid nodeId, string filter, bool isDeepScanning, bool isIncludeTags, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции получения дочерних узлов, включая подузлы и о тэгах по идентификатору узла и состоянию фильтра
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <param name="node">Родительский узел, содержащий найденные дочерние узлы, включая подузлы и тэги</param>
		/// <returns>Код выполнения операции</returns>
		int EndGetNode(IWtWebSvcAsyncResult asyncResult, out WtNodeItem node);

		/// <summary>
		/// Начало выполнения асинхронной операции получения тэгов по идентификатору узла и состоянию фильтра
		/// </summary>
		/// <param name="nodeId">Идентификатор узла, для которого осуществляется поиск тэгов</param>
		/// <param name="filter">Состояние фильтра</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginGetNodeTags(Guid nodeId, string filter, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции получения тэгов по идентификатору узла и состоянию фильтра
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <param name="tagsWithAttrs">Массив найденных тэгов с атрибутами</param>
		/// <returns>Код выполнения операции</returns>
		int EndGetNodeTags(IWtWebSvcAsyncResult asyncResult, out WtTagItemWithAttributes[] tagsWithAttrs);

		/// <summary>
		/// Начало выполнения асинхронной операции получения атрибутов тэга по его идентификатору
		/// </summary>
		/// <param name="tags">Идентификаторы тэгов, для которых запрашиваются атрибуты</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginGetTagsAttributes(WtTagItem[] tags, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции получения атрибутов тэга по его идентификатору
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <param name="tagsWithAttrs">Массив найденных тэгов с атрибутами</param>
		/// <returns>Массив кодов выполнения операции</returns>
		int[] EndGetTagsAttributes(IWtWebSvcAsyncResult asyncResult, out WtTagItemWithAttributes[] tagsWithAttrs);

		/// <summary>
		/// Начало выполнения асинхронной операции выполнения верификации тэгов по их идентификаторам
		/// </summary>
		/// <param name="tags">Идентификаторы тэгов, для которых запрашиваются атрибуты</param>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginVerifyTags(WtTagItem[] tags, AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции выполнения верификации тэгов по их идентификаторам
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Массив объектов результата верификации тэгов (ошибки и предупреждения)</returns>
		WtTagItemVerificationResult[] EndVerifyTags(IWtWebSvcAsyncResult asyncResult);

		/// <summary>
		/// Начало выполнения асинхронной операции проверки работоспособности канала связи между Browse и сервисом
		/// </summary>
		/// <param name="callback">Обратный вызов для асинхронной операции</param>
		/// <param name="state">Состояние асинхронной операции</param>
		/// <returns>Управляющий объект асинхронной операции</returns>
		IWtWebSvcAsyncResult BeginBrowseCheckConnection(AsyncCallback callback, object state);

		/// <summary>
		/// Завершение выполнения асинхронной операции проверки работоспособности канала связи между Browse и сервисом
		/// </summary>
		/// <param name="asyncResult">Управляющий объект асинхронной операции</param>
		/// <returns>Информационное сообщение о состоянии соединения</returns>
		string EndBrowseCheckConnection(IWtWebSvcAsyncResult asyncResult);

		#endregion

		// ================================================================================


		// =========================   Операции для Runtime контракта:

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

		#endregion ================================================================================
	}
}
