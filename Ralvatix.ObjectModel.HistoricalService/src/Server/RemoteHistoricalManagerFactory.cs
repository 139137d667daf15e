/*
 * Builds a new server-side historical manager for the given project server on each call; the
 * project item id is not used.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.HistoricalService.Server
{
	internal class RemoteHistoricalManagerFactory : IRemoteServiceFactory
	{
		#region IRemoteServiceFactory Members

		public virtual ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
		{
			return new RemoteHistoricalManager(server);
		}

		#endregion
	}
}
