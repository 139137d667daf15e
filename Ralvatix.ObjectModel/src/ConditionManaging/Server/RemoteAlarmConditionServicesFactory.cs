/*
 * Creates a RemoteAlarmConditionServices bound to the given project server, acting as its
 * IRemoteServiceFactory entry point.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using System;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
	internal sealed class RemoteAlarmConditionServicesFactory : IRemoteServiceFactory
	{
		#region IRemoteServiceFactory Members

		public ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
		{
			return new RemoteAlarmConditionServices(server);
		}

		#endregion
	}
}
