/*
 * Read-only, single-thread-synchronized list of runtime operations that adds lookup by Guid id on
 * top of the base collection.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Base;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    public class WebRuntimeOperationCollection<T> : NativeItemReadOnlyCollection<T, SingleThreadSynchronizer>, IWebSvcRuntimeOperationCollection<T>
        where T : IWebSvcRuntimeOperation
    {
        public WebRuntimeOperationCollection(IList<T> items)
            : base(items)
        {
        }

        public T this [Guid id]
        {
            get
            {
                // Scans linearly under the synchronizer's lock and returns the first operation
                // with a matching Id, or default(T) when none matches.
                using (Lock l = new Lock(Synchronizer))
                {
                    return Items.FirstOrDefault(item => item.Id == id);
                }
            }
        }
    }
}
