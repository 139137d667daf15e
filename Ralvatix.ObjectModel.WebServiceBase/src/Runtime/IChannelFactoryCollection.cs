/*
 * List of client channel factories that can also be indexed by FactoryEndpoint and that returns
 * the runtime endpoints belonging to a given factory.
 */
using System.Collections.Generic;
using Ralvatix.Tools.Base;

using Ralvatix.Clients.WebServiceClient.Runtime;

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
  public interface IChannelFactoryCollection :
                   IBaseCollection<IWebSvcClientChannelFactory>,
                   IList<IWebSvcClientChannelFactory>
  {
    IWebSvcClientChannelFactory this[FactoryEndpoint id] { get; }
    IRuntimeEndpointCollection GetEndpoints(IWebSvcClientChannelFactory factory);
  }
}
