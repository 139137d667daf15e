/*
 * Creates a RemoteAlarmManager for the given project server; the project item id argument is not
 * passed on.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    internal class AlarmManagerFactory : IRemoteServiceFactory
    {
        public virtual ProjectItemBoundObject Create(ProjectServer server, Guid projectItemId)
        {
            return new RemoteAlarmManager(server);
        }
    }
}
