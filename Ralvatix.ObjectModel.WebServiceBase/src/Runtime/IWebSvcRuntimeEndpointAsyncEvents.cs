using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
  /// <summary>
  /// Asynchronous runtime endpoint whose calls run over a client with event-based completion.
  /// </summary>
  public interface IWebSvcRuntimeEndpointAsyncEvents : IWebSvcRuntimeEndpointAsync
  {
  }
}
