/*
 * Translates between project security principals (users, roles and role groups) and their ids and
 * names, reading `Project.Instance.SecuritySettings` on each call. Each lookup searches users,
 * then roles, then role groups, and returns the first match. `Guid.Empty` stands for nobody and is
 * shown as `Strings.No_braces`. `ListUsers` supplies the choices for `UserTypeConverter`, leaving
 * out principals that some desktop already names in `AllowUserId`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core.Desktops
{
	public static class UserUtilities
	{
		public static string[] ListUsers
		{
			get
			{
				List<Desktop> desktops = Desktops;
				List<string> result = new List<string>();
				// The "none" entry comes first and is the same text `SomebodyName` returns for
				// `Guid.Empty`.
				result.Add(Strings.No_braces);
				ProjectSecuritySettings securitySettings = Project.Instance.SecuritySettings;
				foreach (ProjectUser prUser in securitySettings.Users)
				{
					// A principal is listed only if no desktop's `AllowUserId` equals its id.
					// Users, roles and role groups each run the same test.
					if (desktops.Find(item => item.AllowUserId == prUser.Id) == null)
						result.Add(prUser.Name);
				}
				foreach (ProjectRole prRole in securitySettings.Roles)
				{
					if (desktops.Find(item => item.AllowUserId == prRole.Id) == null)
						result.Add(prRole.Name);
				}
				foreach (ProjectRolesGroup prRoleGroup in securitySettings.RolesGroups)
				{
					if (desktops.Find(item => item.AllowUserId == prRoleGroup.Id) == null)
						result.Add(prRoleGroup.Name);
				}
				return result.ToArray();
			}
		}

		public static bool IsUserExist(Guid somebodyId)
		{
			// An empty id counts as existing, so "nobody" is always a valid value.
			if (somebodyId == Guid.Empty)
				return true;
			ProjectSecuritySettings securitySettings = Project.Instance.SecuritySettings;
			ProjectUser foundUser = securitySettings.Users.Find(
				delegate(ProjectUser user)
				{
					return user.Id == somebodyId;
				}
			);
			if (foundUser != null)
				return true;
			ProjectRole foundRole = securitySettings.Roles.Find(
				delegate(ProjectRole role)
				{
					return role.Id == somebodyId;
				}
			);
			if (foundRole != null)
				return true;
			ProjectRolesGroup rolesgroup = securitySettings.RolesGroups.Find(
				delegate(ProjectRolesGroup rolegroup)
				{
					return rolegroup.Id == somebodyId;
				}
			);
			if (rolesgroup != null)
				return true;
			return false;
		}

		public static string SomebodyName(Guid somebodyId)
		{
			if (somebodyId == Guid.Empty)
				return Strings.No_braces;
			Project project = Project.Instance;
			// Unlike the other lookups, this one tolerates a missing or disposing project and
			// returns the "none" text in those cases.
			if (project == null)
				return Strings.No_braces;
			if (project.Disposing)
				return Strings.No_braces;
			ProjectSecuritySettings securitySettings = project.SecuritySettings;
			ProjectUser foundUser = securitySettings.Users.Find(
				delegate(ProjectUser user)
				{
					return user.Id == somebodyId;
				}
			);
			if (foundUser != null)
				return foundUser.Name;
			ProjectRole foundRole = securitySettings.Roles.Find(
				delegate(ProjectRole role)
				{
					return role.Id == somebodyId;
				}
			);
			if (foundRole != null)
				return foundRole.Name;
			ProjectRolesGroup rolesgroup = securitySettings.RolesGroups.Find(
				delegate(ProjectRolesGroup rolegroup)
				{
					return rolegroup.Id == somebodyId;
				}
			);
			if (rolesgroup != null)
				return rolesgroup.Name;
			return Strings.No_braces;
		}

		public static Guid SomebodyId(string somebodyName)
		{
			// A null or empty name maps to `Guid.Empty`, the same value an unmatched name yields
			// at the end.
			if (String.IsNullOrEmpty(somebodyName))
				return Guid.Empty;
			ProjectSecuritySettings securitySettings = Project.Instance.SecuritySettings;
			ProjectUser foundUser = securitySettings.Users.Find(
				delegate(ProjectUser user)
				{
					// The comparison is ordinal and case-sensitive. If a user and a role share a
					// name, the user's id wins because users are searched first.
					return String.Equals(user.Name, somebodyName);
				}
			);
			if (foundUser != null)
				return foundUser.Id;
			ProjectRole foundRole = securitySettings.Roles.Find(
				delegate(ProjectRole role)
				{
					return String.Equals(role.Name, somebodyName);
				}
			);
			if (foundRole != null)
				return foundRole.Id;
			ProjectRolesGroup rolesgroup = securitySettings.RolesGroups.Find(
				delegate(ProjectRolesGroup rolegroup)
				{
					return String.Equals(rolegroup.Name, somebodyName);
				}
			);
			if (rolesgroup != null)
				return rolesgroup.Id;
			return Guid.Empty;
		}

		private static List<Desktop> Desktops
		{
			get
			{
				List<Desktop> desktops = new List<Desktop>();
				foreach (IProjectItem item in Project.Instance.ProjectItems)
				{
					DesktopManager manager = (DesktopManager)item.GetService(typeof(DesktopManager));
					// Only items of type `Normal` that provide a `DesktopManager` service
					// contribute desktops.
					if (manager != null && item.ProjectItemType == ProjectItemType.Normal)
						desktops.AddRange(manager.Desktops.ToArray());
				}
				return desktops;
			}
		}
	}
}
