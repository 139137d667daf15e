using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Endpoints
{
    /// <summary>
    /// Design-time endpoint of a web service; the runtime opens its channels on it as on a client address.
    /// </summary>
    public interface IWebSvcEndpointDescriptor : IWebSvcEndpoint, IModelItem, IClientEndpointAddress, ICompositeObjectProvider
    {
    }
}
