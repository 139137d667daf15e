using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServiceBase.Endpoints
{
    /// <summary>
    /// Design-time address of an endpoint.
    /// </summary>
    public interface IWebSvcEndpointAddressDescriptor : IWebSvcEndpointAddress, INamelessModelItem
    {
    }
}
