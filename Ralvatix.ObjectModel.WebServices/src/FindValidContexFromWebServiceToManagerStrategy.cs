using System;
using Ralvatix.Tools;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Services;

namespace Ralvatix.ObjectModel.WebServices
{
    ///<summary> Provides a valid context from a <see cref="ServiceDescriptor"/> and subordinate items. </summary>
    internal sealed class FindValidContexFromWebServiceToManagerStrategy : IObjectProvider
    {
        ///<summary> Obtains the valid manager from a <see cref="ServiceDescriptor"/> or its subordinate items. </summary>
        ///<returns> The <see cref="IWebSvcManager"/> if successfull, <see langword="null"/> otherwise. </returns>
        ///<remarks> A providable valid context of a <see cref="ServiceDescriptor"/> is an <see cref="IWebSvcManager"/>. </remarks>
        public object GetObject(object locatorOwner)
        {
            // Any other owner type yields null, meaning no context is provided.
            var serviceDescriptor = locatorOwner as ServiceDescriptor;
            if (serviceDescriptor == null)
                return null;
            // The manager is reached through the descriptor's Owner acting as a service provider;
            // an owner that is not one yields null.
            var serviceProvider = serviceDescriptor.Owner as System.IServiceProvider;
            if (serviceProvider == null)
                return null;
            // The result may still be null if the owner offers no IWebSvcManager service.
            return serviceProvider.GetService(typeof(IWebSvcManager));
        }
    }
}
