/*
 * Supplies the WideTrack binding factory. The constructor registers a WsHttp binding under the
 * WsHttpSystemBindingDescriptor GUID, with WSHttpBinding as its system type, and
 * CreateWsHttpSystemBindingDescriptor builds each descriptor. That builder fills a WSHttpBinding
 * template with UTF-8 text encoding, long timeouts, maximal quotas and no security, then wraps it
 * together with the owner and the names.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;

using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Factory
{
    [Guid("EE41F207-7D17-4b78-B2CF-247338B84144")]
    internal class WtBindingFactory : BaseBindingFactory
    {
        protected internal WtBindingFactory()
        {
            RegisterBinding(WebBinding.WsHttp, typeof(WsHttpSystemBindingDescriptor).GUID, typeof(WSHttpBinding),
                            CreateWsHttpSystemBindingDescriptor);
        }

        #region Overrides of BaseBindingFactory

        /// <summary>
        /// Id is read from the Guid attribute on this class.
        /// </summary>
        public override Guid Id
        {
            get { return typeof(WtBindingFactory).GUID; }
        }

        public override string Name
        {
            get { return Strings.WtBindingFactoryName; }
        }

        #endregion
        
        #region Non-public methods

        private IWebSvcBindingDescriptor CreateWsHttpSystemBindingDescriptor(System.ServiceModel.Channels.Binding binding, IModelItemOwner owner, string nativename)
        {
            // TimeSpan takes hours, minutes and seconds here: open 5 min, send and receive 50 min,
            // close 1 min. Message size, buffer pool and every reader quota are set to
            // Int32.MaxValue, so size checks do not cut off large messages. Security Mode None,
            // with every credential type None, sends messages without security, so the service
            // must use a matching unsecured binding.
            WSHttpBinding bindingTemplate = new WSHttpBinding
                {
                    TextEncoding = new UTF8Encoding(),
                    MessageEncoding = WSMessageEncoding.Text,

                    OpenTimeout = new TimeSpan(0, 5, 0),
                    ReceiveTimeout = new TimeSpan(0, 50, 0),
                    SendTimeout = new TimeSpan(0, 50, 0),
                    CloseTimeout = new TimeSpan(0, 1, 0),

                    MaxReceivedMessageSize = Int32.MaxValue,
                    MaxBufferPoolSize = Int32.MaxValue,
                    ReaderQuotas =
                        {
                            MaxDepth = Int32.MaxValue,
                            MaxStringContentLength = Int32.MaxValue,
                            MaxArrayLength = Int32.MaxValue,
                            MaxBytesPerRead = Int32.MaxValue,
                            MaxNameTableCharCount = Int32.MaxValue,
                        },
                    Security =
                        {
                            Mode = SecurityMode.None,
                            Transport =
                                {
                                    ClientCredentialType = HttpClientCredentialType.None,
                                    ProxyCredentialType = HttpProxyCredentialType.None,
                                },
                            Message =
                                {
                                    ClientCredentialType = MessageCredentialType.None,
                                }
                        }
                };

            // No name is created when nativename is null or empty or when there is no owner;
            // otherwise the owner derives a child item name from nativename. In both cases
            // nativename is passed on unchanged.
            string bindingName = string.IsNullOrEmpty(nativename) || owner == null
                                     ? null
                                     : owner.CreateChildItemName<IWebSvcBindingDescriptor>(nativename);

            return new WsHttpSystemBindingDescriptor(bindingTemplate, owner, bindingName, nativename);
        }

        #endregion
    }
}
