/*
 * Exposes an asynchronous operation contract for a web-service endpoint. Initialize first calls
 * InitializeChannel and then builds a contract whose operations are each wrapped in an
 * asynchronous operation bound to this endpoint. Contract returns that contract and stays null
 * until Initialize has run.
 */
#region

using System.ComponentModel;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using WebSvcRuntimeOperationAsync = Ralvatix.ObjectModel.WebServiceBase.Runtime.WebSvcRuntimeOperationAsync;

#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
    internal class WtWebSvcRuntimeEndpointAsync : WtWebSvcRuntimeEndpoint, IWebSvcRuntimeEndpointAsync
    {
        #region Constructors

        internal WtWebSvcRuntimeEndpointAsync(WebSvcRuntimeService service, IWebSvcEndpoint descriptor,
            IWebSvcClientChannelFactory factory,
            IWebSvcRuntimeAsyncCallback callback, ISynchronizeInvoke synchronize) :
            base(service, descriptor, factory, callback, synchronize) { }

        #endregion

        #region Private Fields

        /// <summary>
        /// Set only by Initialize; Contract reads it directly, so it is null before that call.
        /// </summary>
        private WebSvcRuntimeContract<IWebSvcRuntimeOperationAsync> m_WtRuntimeContractAsync;

        #endregion

        #region Protected Internal Methods

        protected internal override void Initialize()
        {
            InitializeChannel();
            // The factory lambda receives each operation descriptor of Descriptor.Contract and
            // pairs it with this endpoint.
            m_WtRuntimeContractAsync = new WebSvcRuntimeContract<IWebSvcRuntimeOperationAsync>(this,
                Descriptor.Contract, o => new WebSvcRuntimeOperationAsync(o, this));
        }

        #endregion

        #region IWebSvcRuntimeEndpoint Members

        public IWebSvcRuntimeContract<IWebSvcRuntimeOperationAsync> Contract => m_WtRuntimeContractAsync;

        #endregion
    }
}
