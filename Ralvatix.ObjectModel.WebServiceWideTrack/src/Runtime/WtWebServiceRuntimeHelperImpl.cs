using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Реализация помощника времени выполнения WideTrack веб-сервиса
	/// </summary>
	internal class WtWebServiceRuntimeHelperImpl
		: WebServiceRuntimeHelperImpl, IWtWebServiceRuntimeHelper
	{
		/// <summary>
		/// Adds a check on top of the base one: the service under serviceId must implement
		/// IWtWebSvcService. Otherwise a WebSvcException is thrown, naming the service through
		/// INamed.
		/// </summary>
		protected override IWebSvcRuntimeManager CheckBeforeQueryEndpoint(IWebSvcManager manager, Guid serviceId, Guid endpointId)
		{
			var runtimeManager = base.CheckBeforeQueryEndpoint(manager, serviceId, endpointId);

			var service = manager.Services[serviceId];
			if (!typeof(IWtWebSvcService).IsAssignableFrom(service.GetType()))
			    throw new WebSvcException(
			        StringUtilities.FormatString(Strings.WtWebServiceIsUnknown, new object[]{((INamed) service).Name}));

		    return runtimeManager;
		}

		/// <summary>
		/// Получить исполняемую точку подключения веб-сервиса
		/// по идентификаторам веб-сервиса и точки подключения
		/// </summary>
		/// <param name="client">Клиент, обслуживающий текущую транзакцию в RT</param>
		/// <param name="manager">Используемый менеджер веб-сервисов</param>
		/// <param name="serviceId">идентификатор веб-сервиса</param>
		/// <param name="endpointId">идентификатор точки подключения</param>
		/// <param name="extParams">Словарь расширений в канале общего контекста и соответствующих им параметров</param>
		/// <returns>Исполняемая точка подключения</returns>
		public IWebSvcRuntimeEndpoint WtGetEndpointRuntime(
			object client, IWebSvcManager manager, Guid serviceId, Guid endpointId,
			IDictionary<WtExtensionParam, object> extParams)
		{
			// The script assembly name is taken only when a client is given. A null client passes
			// a null name to the endpoint query.
			var scriptAsm = client != null
				? base.GetScriptModuleClient(client).ScriptModule.ScriptAssembly.CompiledFullName
				: null;

			// The checks run before the cast below. A runtime service that is not
			// IWtWebSvcRuntimeService fails that cast with InvalidCastException.
			var runtimeManager = CheckBeforeQueryEndpoint(manager, serviceId, endpointId);
			var runtimeService = (IWtWebSvcRuntimeService) runtimeManager.Services[serviceId];
			// extParams selects the context channel extensions attached to the endpoint's channel.
			return runtimeService.QueryEndpointById(endpointId, scriptAsm, extParams);
		}

		/// <summary>
		/// Получить асинхронную исполняемую точку подключения веб-сервиса
		/// по идентификаторам веб-сервиса и точки подключения
		/// </summary>
		/// <param name="client">Клиент, обслуживающий текущую транзакцию в RT</param>
		/// <param name="manager">Используемый менеджер веб-сервисов</param>
		/// <param name="serviceId">идентификатор веб-сервиса</param>
		/// <param name="endpointId">идентификатор точки подключения</param>
		/// <param name="callback">Обработчик обратных вызовов</param>
		/// <param name="synchronize">Объект синхронизации для обратных вызовов</param>
		/// <param name="extParams">Словарь расширений в канале общего контекста и соответствующих им параметров</param>
		/// <returns>Асинхронная исполняемая точка подключения</returns>
		public IWebSvcRuntimeEndpointAsync WtGetAsyncEndpointRuntime(
			object client, IWebSvcManager manager, Guid serviceId, Guid endpointId,
			IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize,
			IDictionary<WtExtensionParam, object> extParams)
		{
			// Same steps as WtGetEndpointRuntime. The callback and synchronize object are passed
			// through to the asynchronous endpoint.
			var scriptAsm = client != null
				? base.GetScriptModuleClient(client).ScriptModule.ScriptAssembly.CompiledFullName
				: null;

			var runtimeManager = CheckBeforeQueryEndpoint(manager, serviceId, endpointId);
			var runtimeService = (IWtWebSvcRuntimeService) runtimeManager.Services[serviceId];
			return runtimeService.QueryAsyncEndpointById(endpointId, scriptAsm, callback, synchronize, extParams);
		}
	}
}
