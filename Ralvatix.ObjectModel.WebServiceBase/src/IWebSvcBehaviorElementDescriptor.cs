using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time element of a behavior.
    /// </summary>
    public interface IWebSvcBehaviorElementDescriptor : IWebSvcBehaviorElement, IModelItem, ICompositeObjectProvider
    {
    }
}
