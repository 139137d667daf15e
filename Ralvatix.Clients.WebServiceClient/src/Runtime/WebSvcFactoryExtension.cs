using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Ralvatix.Clients.WebServiceClient.Runtime
{
  /// <summary>
  /// Basic class to implement any related extensions for underlying channel factory
  /// </summary>
  public class WebSvcFactoryExtension
  {
    /// <summary>
    /// Method dedicated to bind custom behaviors to operation description collection of specified endpoint
    /// </summary>
    /// <param name="sourceFactory">WebSvcClientChannelFactory object witch invoke Extension</param>
    /// <param name="endpoint">The endpoint of service. All operation behaviors will be associated with endpoint automatically</param>
    public virtual void InitializeBehaviors(IWebSvcClientChannelFactory sourceFactory, ServiceEndpoint endpoint)
    {
    }
  }
}
