/*
 * Gives callers the asynchronous runtime endpoint, mirroring the browse endpoint with a runtime
 * contract. Construction only hands the service, descriptor, channel factory, callback and
 * synchronizer to the base class. Initialize sets up the channel first and then wraps the
 * descriptor's contract.
 */
#region Using directives

using System.ComponentModel;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;


using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack;

#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.IWTWebServiceRuntime
	{
	internal class WTWebServiceRuntimeEndpointAsync : WtWebSvcRuntimeEndpointAsync, IWTWebServiceRuntimeEndpointAsync
		{
		/// <summary>
		/// Unset until Initialize, so Contract yields null before then.
		/// </summary>
		WTWebServiceRuntimeContract m_WtRuntimeContractAsync;

		internal WTWebServiceRuntimeEndpointAsync(WebSvcRuntimeService service,
			IWebSvcEndpoint descriptor, Clients.WebServiceClient.Runtime.IWebSvcClientChannelFactory factory,
			IWebSvcRuntimeAsyncCallback callback,
			ISynchronizeInvoke synchronize)
			: base(service, descriptor, factory, callback, synchronize)
			{
			}


		#region Overrides

		/// <summary>
		/// The new contract receives this endpoint together with the descriptor's contract
		/// description.
		/// </summary>
		protected internal override void Initialize()
			{
			// Ask base class to initialize runtime channel...
			InitializeChannel();

			// ..and create our contract of course...
			m_WtRuntimeContractAsync	= new WTWebServiceRuntimeContract(this, Descriptor.Contract);
			}
		#endregion

		#region IWTWebServiceRuntimeEndpointAsync implementation

		public IWTWebServiceRuntimeContract Contract
			{
			// Returns the field directly, with no lazy creation or null check.
			get { return m_WtRuntimeContractAsync; }
			}
		#endregion
		}
	}
