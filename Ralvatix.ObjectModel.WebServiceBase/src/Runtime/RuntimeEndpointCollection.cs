/*
 * Holds the runtime endpoints that belong to a channel factory collection, with access coordinated
 * by a multi-thread synchronizer; the owner and an empty list are handed to the base at
 * construction. ForEach and Find both work over the array from ToArray rather than enumerating the
 * collection itself while caller code runs.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
	internal class RuntimeEndpointCollection : OwnedCollection<IWebSvcRuntimeEndpoint, MultyThreadSynchronizer, IChannelFactoryCollection>, IRuntimeEndpointCollection
    {
        public RuntimeEndpointCollection(IChannelFactoryCollection owner)
            :base(owner, new List<IWebSvcRuntimeEndpoint>())
        {
        }

        public void ForEach(Action<IWebSvcRuntimeEndpoint> action)
        {
            foreach (IWebSvcRuntimeEndpoint item in this.ToArray())
            {
                action(item);
            }
        }

        public IWebSvcRuntimeEndpoint Find(Predicate<IWebSvcRuntimeEndpoint> predicate)
        {
            // Yields null when no endpoint matches the predicate.
            return this.ToArray().FirstOrDefault<IWebSvcRuntimeEndpoint>(m => predicate(m));
        }
    }    
}
