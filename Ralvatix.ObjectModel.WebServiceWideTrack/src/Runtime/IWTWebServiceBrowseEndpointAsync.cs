using Ralvatix.Tools;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Async endpoint of the browse contract of the WideTrack service.
	/// </summary>
	public interface IWTWebServiceBrowseEndpointAsync : IWebSvcRuntimeEndpointAsync, IWebSvcRuntimeEndpoint, INamed
	{
		/// <summary>
		/// Browse contract of the endpoint.
		/// </summary>
		IWTWebServiceBrowseContract Contract { get; }
	}
}
