using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.WebServiceBase
{
    /// <summary>
    /// Design-time web service: a model item owning its contracts, bindings, behaviors and endpoints,
    /// walked by visitors (its AcceptVisitor hands on its script).
    /// </summary>
    public interface IWebSvcServiceDescriptor : IWebSvcService, IModelItemOwner, IScriptModuleClient, ICompositeObjectProvider, IVisitable
    {
    }
}
