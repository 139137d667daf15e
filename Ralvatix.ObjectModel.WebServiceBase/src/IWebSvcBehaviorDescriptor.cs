using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time behavior of a web service or of the common behaviors.
    /// </summary>
    public interface IWebSvcBehaviorDescriptor : IWebSvcBehavior, IModelItem, IClientBehavior, ICompositeObjectProvider
    {
    }
}
