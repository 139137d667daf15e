using System.ServiceModel;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.Clients.WebServiceClient.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Расширение фабрики каналов веб-сервисов, определенное для протоколов
	/// по умолчанию, TCP и пользовательских контрактов.
	/// </summary>
    internal class WtWebSvcClientChannelFactory : WebSvcClientChannelFactory
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public WtWebSvcClientChannelFactory(FactoryEndpoint id, IClientEndpointAddress address,
            IClientBinding binding, IClientBehavior behavior, string contractTypeFullName)
            : base(id, address, binding, behavior, contractTypeFullName)
        {
        }
    }
}
