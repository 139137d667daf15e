using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time parameter of an operation.
    /// </summary>
    public interface IWebSvcParameterDescriptor : IWebSvcParameter, IModelItem, ICompositeObjectProvider
    {
    }
}
