using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Security;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Missing from the first commit: picks the desktop a logged-in user may open. A desktop is given
	/// to a user, one of the user's roles or role groups (<see cref="Desktop.AllowUserId"/>), or to
	/// everybody (empty id); the user's own desktop comes before a role's, a role's before everybody's.
	/// </summary>
	public sealed class DesktopPermissionChecker : IDisposable
	{
		public DesktopPermissionChecker()
		{
			Project project = Project.Instance;
			if (project != null)
				ClientId = project.ClientId;
		}

		/// <summary>
		/// The client (runtime or remote client) whose logged-in user counts.
		/// </summary>
		public Guid ClientId { get; set; }

		/// <summary>
		/// The project's default desktop, when the current user may open it; otherwise null.
		/// </summary>
		public Desktop DefaultDesktop
		{
			get
			{
				IProjectUser user = CurrentUser;
				foreach (DesktopManager manager in Managers)
				{
					Desktop desktop = manager.DefaultDesktop;
					if (desktop != null && IsAllowed(desktop, user))
						return desktop;
				}
				return null;
			}
		}

		/// <summary>
		/// The desktop of the user logged in on <see cref="ClientId"/>.
		/// </summary>
		public Desktop CurrentDesktop
		{
			get { return GetDesktopForUser(CurrentUser); }
		}

		public Desktop GetDesktopForUser(IProjectUser user)
		{
			List<Desktop> desktops = Managers.SelectMany(manager => manager.Desktops.ToArray()).ToList();
			if (user != null)
			{
				Desktop result = desktops.Find(item => item.AllowUserId == user.Id) ??
					desktops.Find(item => user.Roles.Contains(item.AllowUserId)) ??
					desktops.Find(item => user.RoleGroups.Contains(item.AllowUserId));
				if (result != null)
					return result;
			}
			return desktops.Find(item => item.AllowUserId == Guid.Empty);
		}

		/// <summary>
		/// Logs the user of <see cref="ClientId"/> off.
		/// </summary>
		public void LogoffUser()
		{
			ILoginUser loginUser = LoginUser;
			IProjectUser user = CurrentUser;
			if (loginUser != null && user != null)
				loginUser.LogoffUser(true, user.Name, ClientId);
		}

		public void Dispose()
		{
		}

		private static bool IsAllowed(Desktop desktop, IProjectUser user)
		{
			if (desktop.AllowUserId == Guid.Empty)
				return true;
			return user != null && (desktop.AllowUserId == user.Id || user.Roles.Contains(desktop.AllowUserId) ||
				user.RoleGroups.Contains(desktop.AllowUserId));
		}

		private static ILoginUser LoginUser
		{
			get
			{
				Project project = Project.Instance;
				return project == null ? null : project.GetService(typeof(ILoginUser)) as ILoginUser;
			}
		}

		private IProjectUser CurrentUser
		{
			get
			{
				ILoginUser loginUser = LoginUser;
				return loginUser == null ? null : loginUser.GetCurrentUserPerClient(ClientId);
			}
		}

		private static IEnumerable<DesktopManager> Managers
		{
			get
			{
				Project project = Project.Instance;
				if (project == null)
					yield break;
				foreach (IProjectItem item in project.ProjectItems)
				{
					var manager = item.GetService(typeof(DesktopManager)) as DesktopManager;
					if (manager != null)
						yield return manager;
				}
			}
		}
	}
}
