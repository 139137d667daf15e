using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Chooses the events filters that apply to the user logged in at the viewer's owner.
    /// </summary>
    internal static class UserFiltrationHelper
    {
        /// <summary>
        /// In an unprotected project every filter applies. Otherwise a filter applies when none of
        /// its security objects is protected or one of them allows a role or role group of the
        /// current user; with no current user the result is null (no events are shown).
        /// </summary>
        public static List<IEventsProtocolFilterOptions> GetRolesFilters(object owner, List<IEventsProtocolFilterOptions> filters)
        {
            var serviceProvider = owner as IServiceProvider;
            ILoginUser loginUser = serviceProvider == null ? null : serviceProvider.GetService(typeof(ILoginUser)) as ILoginUser;
            if (loginUser == null || !loginUser.IsProtected)
                return filters;

            IProjectUser user = loginUser.GetCurrentUserPerClient(loginUser.ClientId) ?? loginUser.LastUser;
            if (user == null)
                return null;

            return filters.FindAll(filter => IsAllowed(filter.SecurityCollection, user));
        }

        private static bool IsAllowed(SecurityObjectCollection securityCollection, IProjectUser user)
        {
            if (securityCollection == null)
                return true;
            List<SecurityObject> protectedObjects = securityCollection.Select(name => securityCollection[name])
                .Where(securityObject => securityObject != null && securityObject.IsProtected).ToList();
            return protectedObjects.Count == 0 || protectedObjects.Any(securityObject =>
                securityObject.AllowedRolesId.Intersect(user.Roles).Any() ||
                securityObject.AllowedRolesGroupsId.Intersect(user.RoleGroups).Any());
        }
    }
}
