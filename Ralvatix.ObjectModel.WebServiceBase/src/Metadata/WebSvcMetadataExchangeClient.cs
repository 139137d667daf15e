/*
 * Builds a metadata exchange client from a wrapped binding and an optional wrapped behavior set.
 * GetChannelFactory takes the base factory and puts each endpoint and operation behavior element
 * onto it, replacing any behavior of the same runtime type. GetWebRequest looks for a
 * ClientCredentials element and copies the first non-empty user name source onto the request. Both
 * overrides read the behavior stored by the constructor. When it is null, they return what the
 * base class built.
 */
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Metadata
{
    public class WebSvcMetadataExchangeClient : MetadataExchangeClient
    {
        private IClientBinding m_CliBinding;
        /// <summary>
        /// May be null; both overrides check for this before reading ClientElements.
        /// </summary>
        private IClientBehavior m_CliBehavior;

        public WebSvcMetadataExchangeClient(IClientBinding cliBinding, IClientBehavior cliBehavior) 
            : base(cliBinding.UnWrap())
        {
            Constraints.CheckNotNull(cliBinding, "cliBinding");
            m_CliBinding = cliBinding;
            m_CliBehavior = cliBehavior;
        }

        protected override ChannelFactory<IMetadataExchange> GetChannelFactory(EndpointAddress metadataAddress, string dialect, string identifier)
        {
            var ep = base.GetChannelFactory(metadataAddress, dialect, identifier);
            if (m_CliBehavior != null)
            {
                // клиентские элементы поведения сервиса
                // добавляем элементы конечной точки
                foreach (var _elem in m_CliBehavior.ClientElements.OfType<IEndpointClientBehaviorElement>())
                {
                    // Behavior collections are keyed by type and reject a second entry of the same
                    // type, so an existing one is removed before the unwrapped element is added.
                    if (ep.Endpoint.Behaviors.FirstOrDefault(e => e.GetType() == _elem.NativeType) != null)
                    {
                        ep.Endpoint.Behaviors.Remove(_elem.NativeType);
                    }
                    ep.Endpoint.Behaviors.Add(_elem.UnWrap(ep.Endpoint));
                }

                // и элементы операций
                foreach (var _elem in m_CliBehavior.ClientElements.OfType<IOperationClientBehaviorElement>())
                {
                    // Each operation element is unwrapped again for every operation, so each
                    // operation gets its own behavior instance.
                    foreach (var op in ep.Endpoint.Contract.Operations)
                    {
                        // заменяем одноименное поведение, если таковое присутствует
                        if (op.Behaviors.FirstOrDefault(e => e.GetType() == _elem.NativeType) != null)
                        {
                            op.Behaviors.Remove(_elem.NativeType);
                        }
                        op.Behaviors.Add(_elem.UnWrap(op));
                    }
                }
            }

            return ep;
        }

        protected override HttpWebRequest GetWebRequest(Uri location, string dialect, string identifier)
        {
            var req = base.GetWebRequest(location, dialect, identifier);
            // Only the first element whose NativeType is exactly ClientCredentials is used; any
            // later ones are ignored.
            var _crede = m_CliBehavior == null ? null :
                m_CliBehavior.ClientElements.OfType<IEndpointClientBehaviorElement>().FirstOrDefault(e => e.NativeType == typeof(ClientCredentials));
            if (_crede != null)
            {
                // The credentials element is unwrapped with no endpoint; the first source with a user name
                // wins, in order digest, Windows, then user name, so only one set is ever applied.
                var cred = (ClientCredentials)_crede.UnWrap(null);
                if (!string.IsNullOrEmpty(cred.HttpDigest.ClientCredential.UserName))
                {
                    // HttpCredentials is set on the client as well as on req, so it takes effect
                    // for this request and persists across later calls.
                    HttpCredentials = cred.HttpDigest.ClientCredential;
                    req.Credentials = HttpCredentials;
                    return req;
                }
                if (!string.IsNullOrEmpty(cred.Windows.ClientCredential.UserName))
                {
                    HttpCredentials = cred.Windows.ClientCredential;
                    req.Credentials = HttpCredentials;
                    return req;
                }
                // A plain user name and password pair is turned into a NetworkCredential here;
                // control then falls through to the final return.
                if (!string.IsNullOrEmpty(cred.UserName.UserName))
                {
                    HttpCredentials = new NetworkCredential(cred.UserName.UserName, cred.UserName.Password);
                    req.Credentials = HttpCredentials;
                }
            }
            // With no credentials element, or with all three user names empty, the request is
            // returned as the base built it and HttpCredentials is left unchanged.
            return req;
        }
    }



}
