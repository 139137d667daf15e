using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time contract of a web service, owning its operations.
    /// </summary>
    public interface IWebSvcContractDescriptor : IWebSvcContract, IModelItemOwner, ICompositeObjectProvider
    {
    }
}
