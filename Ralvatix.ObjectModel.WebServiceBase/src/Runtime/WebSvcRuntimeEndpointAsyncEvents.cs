/*
 * Endpoint variant that builds its channel as a WebSvcClient and exposes it through Client; all
 * execution and callback behavior is inherited.
 */
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Clients.WebServiceClient.Runtime;
using System.ComponentModel;
using Ralvatix.Clients.WebServiceClient;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	internal class WebSvcRuntimeEndpointAsyncEvents : WebSvcRuntimeEndpointAsync, IWebSvcRuntimeEndpointAsyncEvents
	{
		internal WebSvcRuntimeEndpointAsyncEvents(
			WebSvcRuntimeService service,
			IWebSvcEndpoint descriptor,
			IWebSvcClientChannelFactory factory,
			IWebSvcRuntimeAsyncCallback callback,
			ISynchronizeInvoke synchronize)
			: base(service, descriptor, factory, callback, synchronize)
		{
		}

		protected override void InitializeChannel()
		{
			// Opens the WebSvcClient and assigns it through the ClientChannel setter; an exception
			// from Open propagates and leaves the field as it was.
			var channel = Factory.CreateChannel();
			var channel2 = WebSvcClient.GetChannel(channel);
			var client = new WebSvcClient(Factory, channel2, channel);
			client.Open();
			ClientChannel = client;
		}

		protected WebSvcClient Client
		{
			get
			{
				// Null once disposal has begun, because ClientChannel hides the channel then.
				return (WebSvcClient)ClientChannel;
			}
		}
	}
}
