/*
 * Remoting entry point that hands out registered server services by type and reports the loaded
 * project's session id. Services live in a static dictionary shared by every instance, so
 * RegisterService must run before clients ask; an unregistered type yields null rather than an
 * error. The object never expires under remoting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Server
{
    public class ProjectServer : MarshalByRefObject, IServiceProvider
    {
        public const string RemotingId = "Ralvatix.ObjectModel.ProjectServer.31rem";

        private static readonly IDictionary<Type, object> s_services = new Dictionary<Type, object>();

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService() // for infinite life
        {
            return null;
        }

        public Guid GetSessionId()
        {
            Project project = Project.Instance;
            // Guid.Empty signals that no project is loaded.
            return project != null ? project.SessionId : Guid.Empty;
        }


        public Guid ClientId { get; set; }
        public object GetService(Type serviceType)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            return GetServiceInternal(serviceType);
        }

        public object[] GetServices(Type[] types)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            // Results keep the order of types, with null for each unregistered type; a null array
            // makes Select throw ArgumentNullException.
            return types.Select(type => GetServiceInternal(type)).ToArray();
        }

        public static void RegisterService(Type serviceType, object service)
        {
            // Registering the same type again replaces the previous service.
            s_services[serviceType] = service;
        }

        private static object GetServiceInternal(Type serviceType)
        {
            object service;
            s_services.TryGetValue(serviceType, out service);
            return service;
        }
    }

}
