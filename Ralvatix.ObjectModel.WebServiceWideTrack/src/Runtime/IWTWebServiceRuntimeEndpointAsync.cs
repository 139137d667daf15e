using Ralvatix.Tools;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	// =========================
	/// <summary>
	/// Интерфейс асинхронной конечной точки Runtime контракта службы сбора информации
	/// </summary>
	// =========================
	public interface IWTWebServiceRuntimeEndpointAsync : IWebSvcRuntimeEndpointAsync, IWebSvcRuntimeEndpoint, INamed
	{
		/// <summary>
		/// Runtime контракт конечной точки
		/// </summary>
		IWTWebServiceRuntimeContract Contract { get; }
	}
}
