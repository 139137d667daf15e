/*
 * Gives callers the asynchronous runtime-side browse endpoint. The base class is handed the
 * service, descriptor, channel factory, callback and synchronizer. Initialize then sets up the
 * channel and builds the browse contract that Contract exposes.
 */
#region Using directives

using System.ComponentModel;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;


using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack;

#endregion

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.IWTWebServiceBrowse
	{
	internal class WTWebServiceBrowseEndpointAsync : WtWebSvcRuntimeEndpointAsync, IWTWebServiceBrowseEndpointAsync
		{
		/// <summary>
		/// Holds null until Initialize runs, and each later Initialize call replaces it with a new
		/// contract.
		/// </summary>
		WTWebServiceBrowseContract m_WtBrowseContractAsync;

		/// <summary>
		/// Forwards every argument unchanged to the base and creates no contract here, so Contract
		/// stays null until Initialize.
		/// </summary>
		internal WTWebServiceBrowseEndpointAsync(WebSvcRuntimeService service,
			IWebSvcEndpoint descriptor, Clients.WebServiceClient.Runtime.IWebSvcClientChannelFactory factory,
			IWebSvcRuntimeAsyncCallback callback,
			ISynchronizeInvoke synchronize)
			: base(service, descriptor, factory, callback, synchronize)
			{
			}


		#region Overrides

		protected internal override void Initialize()
			{
			// Ask base class to initialize runtime channel...
			InitializeChannel();

			// ..and create our contract of course...
			m_WtBrowseContractAsync = new WTWebServiceBrowseContract(this, Descriptor.Contract);
			}
		#endregion

		#region IWTWebServiceBrowseEndpointAsync Members

		public IWTWebServiceBrowseContract Contract
			{
			// Returns the field as is, without creating it on demand.
			get { return m_WtBrowseContractAsync; }
			}
		#endregion
		}
	}
