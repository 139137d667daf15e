using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.SCADA.Core.Server
{
	/// <summary>
	/// Missing from the first commit: makes the <see cref="RemoteDesktopManager"/> of each item of a remote project,
	/// which the item then serves as its <see cref="Desktops.DesktopManager"/>.
	/// </summary>
	internal class RemoteDesktopManagerFactory : IRemoteServiceFactory
	{
		public ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
		{
			return new RemoteDesktopManager(server, projectItemId);
		}
	}
}
