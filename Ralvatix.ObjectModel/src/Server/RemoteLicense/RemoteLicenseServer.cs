/*
 * Remoting endpoint through which clients submit registration data. It looks up the project's
 * runtime license service and has it check the data, and it always nulls the caller's buffer
 * afterwards. A missing project or a missing service ends in an exception.
 */
using System;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Server.RemoteLicense
{
    internal class RemoteLicenseServer : MarshalByRefObject
    {
        public const int Version = 1;

        /// <summary>
        /// A null lifetime service means no lease, so the remoting object is not disconnected by
        /// lease expiry.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void CheckClientLicenses(ref byte[] reginfoStream)
        {           
            HostConfiguration.Instance.ApplyLanguageToThread();
            // The service is resolved before the try, so a lookup failure leaves the caller's
            // buffer untouched.
            IRuntimeLicenseService service = GetService();
            try
            {
                service.CheckRegInfo(ref reginfoStream);
            }
            finally
            {
                // Runs whether or not the check throws, so the ref argument always comes back as
                // null and any array the service placed in it is dropped.
                reginfoStream = null;
            }
        }

        private IRuntimeLicenseService GetService()
        {
            IRuntimeLicenseService service = (IRuntimeLicenseService)Project.GetService(typeof(IRuntimeLicenseService));
            if (service == null)
            {
                // Raised as ObjectModelException, unlike the ObjectModelServerException thrown for
                // a missing project.
                throw new ObjectModelException(string.Format(Strings.ServiceNotFound, "IRemoteRuntimeLicenseService"));
            }
            return service;
        }

        public static Project Project
        {
            get
            {
                Project project = Project.Instance;
                if (project == null)
                {
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }
                return project;
            }
        }
    }
}
