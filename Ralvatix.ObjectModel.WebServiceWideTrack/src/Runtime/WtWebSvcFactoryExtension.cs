/*
 * Attaches a context-channel message inspector behavior to an endpoint's contract, but only for
 * contracts whose name matches one of the listed interface names, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Description;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Extensions;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
    internal class WtWebSvcFactoryExtension : WebSvcFactoryExtension
    {
        /// <summary>
        /// Matched against the endpoint contract's Name without regard to case; any other contract
        /// gets no inspector.
        /// </summary>
        private readonly List<string> m_ExtensionContextChannelInterfaces = new List<string> {"IWideTrack11", "IWTWebServiceRuntime"};

        public override void InitializeBehaviors(IWebSvcClientChannelFactory sourceFactory, ServiceEndpoint endpoint)
        {
            var _contrDesc = endpoint.Contract;
            
			//Расширение контекстного канала
			if(!m_ExtensionContextChannelInterfaces.Exists(i => i.Equals(_contrDesc.Name, StringComparison.InvariantCultureIgnoreCase)))
				return;

			// Checks for an existing inspector first, so initializing the same contract
			// description again never adds a second one.
			if (_contrDesc.Behaviors.Find<WtContextChannelMessageInspectorBehavior>() == null)
                _contrDesc.Behaviors.Add(new WtContextChannelMessageInspectorBehavior());
        }
    }
}
