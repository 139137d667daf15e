using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.Clients.WebServiceClient.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Расширение фабрики веб-сервисов, определенное для протоколов
	/// по умолчанию, TCP и пользовательских контрактов.
	/// </summary>
    internal class WtWebSvcClientFactory : WebSvcClientFactory
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public WtWebSvcClientFactory(FactoryEndpoint id, IClientEndpointAddress address,
             IClientBinding binding, IClientBehavior behavior,
             string contractTypeFullName, IEnumerable<Type> serviceTypes)
            : base(id, address, binding, behavior, contractTypeFullName, serviceTypes)
        {
        }
    }
}
