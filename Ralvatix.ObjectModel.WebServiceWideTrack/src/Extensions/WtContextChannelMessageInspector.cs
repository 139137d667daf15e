/*
 * Forwards every outgoing request and incoming reply of a WCF client channel to the
 * IWtContextChannelExtension objects found in that channel's Extensions collection. The behavior
 * class can be applied as an endpoint or a contract behavior, and either way it installs the
 * inspector into the client runtime. BeforeSendRequest returns the channel as correlation state so
 * that AfterReceiveReply can reach the same channel's extensions when the reply arrives.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Extensions
{
	#region WtContextChannelMessageInspector

	internal class WtContextChannelMessageInspector : IClientMessageInspector
	{
		public void AfterReceiveReply (ref Message reply, object correlationState)
		{
			// The channel is known here only through the correlation state returned by
			// BeforeSendRequest; if that state is not a channel, no extension sees the reply.
			var channel = correlationState as IClientChannel;
			if (channel == null)
				return;
			// ToList copies the matching extensions into a list before any of them runs.
			var extensions = channel.Extensions.OfType<IWtContextChannelExtension> ().ToList ();
			foreach (var extension in extensions)
			{ extension.AfterReceive (reply); }
		}

		public Object BeforeSendRequest (ref Message request, IClientChannel channel)
		{
			var extensions = channel.Extensions.OfType<IWtContextChannelExtension> ().ToList ();
			foreach (var extension in extensions)
			{ extension.BeforeSend (request); }
			return (channel);
		}
	}

	#endregion // WtContextChannelMessageInspector

	#region WtContextChannelMessageInspectorBehavior

	class WtContextChannelMessageInspectorBehavior : IEndpointBehavior, IContractBehavior
	{
		#region Функции

		private void Create (ClientRuntime clientRuntime)
		{
			// A null client runtime is ignored, so applying the behavior on a side without a
			// client runtime does nothing.
			if (clientRuntime == null)
			{
				return;
			}
			// At most one inspector of this type is added per client runtime, so applying the
			// class both as endpoint and as contract behavior still calls each extension once per
			// message.
			var curInspectors = clientRuntime.MessageInspectors.OfType<WtContextChannelMessageInspector> ();
			if (curInspectors.Count () > 0)
				return;
			var inspector = new WtContextChannelMessageInspector ();
			clientRuntime.MessageInspectors.Add (inspector);
		}
		public void AddBindingParameters (ServiceEndpoint serviceEndpoint, BindingParameterCollection bindingParameters)
		{ }
		public void ApplyDispatchBehavior (ServiceEndpoint serviceEndpoint, EndpointDispatcher endpointDispatcher)
		{ }
		public void ApplyClientBehavior (ServiceEndpoint serviceEndpoint, ClientRuntime clientRuntime)
		{ Create (clientRuntime); }
		public void Validate (ServiceEndpoint endpoint)
		{ }

		public void AddBindingParameters (ContractDescription contractDescription,
			ServiceEndpoint serviceEndpoint, BindingParameterCollection bindingParameters)
		{ }
		public void ApplyDispatchBehavior (ContractDescription contractDescription,
			ServiceEndpoint serviceEndpoint, DispatchRuntime dispatchRuntime)
		{ }
		public void ApplyClientBehavior (ContractDescription contractDescription,
			ServiceEndpoint serviceEndpoint, ClientRuntime clientRuntime)
		{ Create (clientRuntime); }
		public void Validate (ContractDescription contractDescription, ServiceEndpoint endpoint)
		{ }

		#endregion //Функции
	}

	#endregion // WtContextChannelMessageInspectorBehavior
}
