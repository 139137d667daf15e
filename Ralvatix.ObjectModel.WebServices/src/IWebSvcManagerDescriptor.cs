using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServices
{
    /// <summary>
    /// Design-time Web Services manager: the model item that owns the services and the common
    /// bindings and behaviors.
    /// </summary>
    public interface IWebSvcManagerDescriptor : IWebSvcManager, IModelItemOwner
    {
    }
}
