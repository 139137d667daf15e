using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using Ralvatix.Tools.Binding;

using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Facades the ILoginUser service for logging, validating user and roles
    /// </summary>
    public sealed class LoginHelper
    {

        /// <summary>
        /// Logs on current client using local machine user account
        /// </summary>
        /// <param name="client">Current client</param>
        /// <param name="userName">User name</param>
        /// <param name="password">The user's password</param>
        public static void Login(object client, string userName, string password)
        {
            // Without an address the login counts as local through the loopback address.
            string ipAddress = IPAddress.Loopback.ToString();
            Login(client, userName, ipAddress, password);
        }

        /// <summary>
        /// Logs on to a host from a client
        /// </summary>
        /// <param name="client">Current client</param>
        /// <param name="userName">User name</param>
        /// <param name="ipAddress">Ip address</param>
        /// <param name="password">The user's password</param>
        public static void Login(object client, string userName, string ipAddress, string password)
        {
            Constraints.ParameterNotNull(client, "client");
            ILoginUser service = GetLoginService(client);
            // When no service is found the login silently does nothing; the lookup has already
            // logged the error.
            if (service == null)
            {
                return;
            }
            // An empty or null password is sent as an empty byte array instead of being hashed.
            byte[] hashedPassword = string.IsNullOrEmpty(password) ? new byte[0] : SecurityHelper.HashPassword(password.ToCharArray());
            // Local means the exact loopback string, so "localhost" or an IPv6 loopback counts as
            // remote.
            bool isLocal = ipAddress == IPAddress.Loopback.ToString();
            service.LoginUser(isLocal, ipAddress, service.ClientId, userName, hashedPassword);
        }

        /// <summary>
        /// Logs off the userName from the client
        /// </summary>
        /// <param name="client">Current client</param>
        /// <param name="userName">User name</param>
        public static void Logout(object client, string userName)
        {
            Constraints.ParameterNotNull(client, "client");
            ILoginUser service = GetLoginService(client);
            if (service == null)
            {
                return;
            }
            service.LogoffUser(true, userName, service.ClientId);
        }

        /// <summary>
        /// Get list with users for current project.
        /// In some cases if mode isn't secured mode this property can return null value
        /// </summary>
        /// <param name="client">Current client</param>
        public static string[] GetProjectUsers(object client)
        {
            Constraints.ParameterNotNull(client, "client");
            ILoginUser service = GetLoginService(client);
            if (service != null)
            {
                return service.ProjectUsers;
            }
            // An empty array is returned when no service is found, though the service itself may
            // return null.
            return new string[0] { };
        }

        /// <summary>
        /// Gets list with logged-on users
        /// In some cases if mode isn't secured mode this property can return null value
        /// </summary>
        /// <param name="client">Current client</param>
        public static string[] GetLoginUsers(object client)
        {
            Constraints.ParameterNotNull(client, "client");
            ILoginUser service = GetLoginService(client);
            if (service != null)
            {
                return service.LoginUsers;
            }
            return new string[0] { };
        }

        /// <summary>
        /// Gets the user roles.
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="client">Current client</param>
        /// <returns>Array of user roles names</returns>
        public static string[] GetUserRoles(object client, string userName)
        {
            // The argument order here is the value "userName" then the name userName, the reverse
            // of the other calls.
            Constraints.CheckNotNullOrEmpty("userName", userName);
            List<string> roles = new List<string>();
            ILoginUser service = GetLoginService(client);
            if (service != null)
            {
                try
                {
                    IProjectUser user = service.GetUser(userName);
                    if (user != null)
                    {
                        foreach (Guid id in user.Roles)
                        {
                            foreach (IProjectRole projRole in service.ProjectRoles)
                            {
                                // Role ids without a matching project role are dropped, and a role
                                // listed twice by the user is added twice.
                                if (projRole.Id == id)
                                {
                                    roles.Add(projRole.Name);
                                }
                            }
                        }
                    }
                    else
                    {
                        Log.System.TraceData(TraceEventType.Information, 0,
                            string.Format(Resources.Strings.GetUserRolesFromUnregistredUser, userName));
                    }
                }
                catch (Exception ex)
                {
                    Log.System.TraceData(TraceEventType.Error, 0, ex.Message);
                    // On failure, any roles gathered before the error are still returned.
                    return roles.ToArray();
                }
            }
            else
            { Log.System.TraceData(TraceEventType.Error, 0, string.Format(Resources.Strings.ServiceNotFound, "ILoginUser")); }

            return roles.ToArray();
        }

        static ILoginUser GetLoginService(object client)
        {
            // The client is turned into a service provider by the locator; any failure along the
            // way is logged and yields null.
            IServiceProvider serviceProvider = Locator.AdjustContext(typeof(IServiceProvider), client) as IServiceProvider;
            if (serviceProvider == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, string.Format(Resources.Strings.ServiceNotFound, "IServiceProvider"));
                return null;
            }

            ILoginUser loginService = serviceProvider.GetService(typeof(ILoginUser)) as ILoginUser;
            if (loginService == null)
            {
                Log.System.TraceData(TraceEventType.Error, 0, string.Format(Resources.Strings.ServiceNotFound, "ILoginUser"));
            }
            return loginService;
        }

        /// <summary>
        /// Gets current user name
        /// </summary>
        /// <param name="client">Current client</param>
        public static string GetCurrentUserName(object client)
        {
            ILoginUser service = GetLoginService(client);
            if ((service != null) && (service.LoginUsers.Length > 0))
            {
                // The first logged-on user is taken as the current user.
                string userName = service.LoginUsers[0];
				return userName;
            }
            return string.Empty;
        }


        /// <summary>
        /// To retrieve a list of users for the corresponding role
        /// </summary>
        /// <param name="roleName">Role's name</param>
        /// <param name="client">Current client</param>
        public static Dictionary<string, string> GetUsersByRole(string roleName, object client)
        {
            Dictionary<string, string> users = new Dictionary<string, string> ();
            ILoginUser service = GetLoginService(client);
            if (service != null)
            {
                IProjectRole currentRole = null;
                foreach (IProjectRole prRole in service.ProjectRoles)
                {
                    // The role name must match exactly, case included; the first match wins.
                    if (prRole.Name.Equals(roleName))
                    {
                        currentRole = prRole;
                        break;
                    }
                }
                if (currentRole != null)
                {
                    foreach (string userName in service.ProjectUsers)
                    {

                        // The cast requires the service to return ProjectUser instances, and a
                        // user unknown to GetUser would fail here.
                        var user = (ProjectUser)service.GetUser(userName);
                        foreach (Guid roleId in user.Roles)
                        {
                            if (roleId.Equals(currentRole.Id))
                            {
                                // Add throws if the same user lists the matching role id twice, or
                                // if two users share a name.
                                users.Add(user.Name, user.Description);
                            }
                        }
                    }
                }
            }
            return users;
        }
    }
}
