using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time binding of a web service or of the common bindings.
    /// </summary>
    public interface IWebSvcBindingDescriptor : IWebSvcBinding, IModelItem, IClientBinding, ICompositeObjectProvider
    {
    }
}
