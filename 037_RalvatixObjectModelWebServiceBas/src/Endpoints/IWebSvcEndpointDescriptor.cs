using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase.Endpoints
{
    /// <summary>
    /// Design-time endpoint of a web service.
    /// </summary>
    public interface IWebSvcEndpointDescriptor : IWebSvcEndpoint, IModelItem, ICompositeObjectProvider
    {
    }
}
