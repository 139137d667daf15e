/*
 * Read-only list of runtime services with an extra lookup by Guid id.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Base;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{   
    public class WebRuntimeServiceCollection : ItemReadOnlyCollection<IWebSvcRuntimeService, SingleThreadSynchronizer>, IWebSvcRuntimeServiceCollection
    {
        public WebRuntimeServiceCollection(IList<IWebSvcRuntimeService> items)
            : base(items)
        {
        }

        public IWebSvcRuntimeService this[Guid id]
        {
            get
            {
                // Linear scan under the synchronizer's lock; returns the first service whose Id
                // matches, or null when none does.
                using (Lock l = new Lock(Synchronizer))
                {
                    return Items.FirstOrDefault(item => item.Id == id);
                }
            }
        }
    }
}
