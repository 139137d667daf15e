using System.Collections.Generic;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
  /// <summary>
  /// Runtime endpoints opened over one channel factory.
  /// </summary>
  public interface IRuntimeEndpointCollection :
                   IBaseCollection<IWebSvcRuntimeEndpoint>,
                   IList<IWebSvcRuntimeEndpoint>
  {
  }
}
