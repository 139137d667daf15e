using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time operation of a contract, owning its parameters.
    /// </summary>
    public interface IWebSvcOperationDescriptor : IWebSvcOperation, IModelItemOwner, ICompositeObjectProvider
    {
    }
}
