/*
 * Creates a RemoteScheduleManager for a project server and project item id. The manager contacts
 * that server only when its item reaches Binding.
 */
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.ScheduleService.Server {

	internal class RemoteScheduleManagerFactory : IRemoteServiceFactory {

		//----------------------------
		//  IRemoteServiceFactory
		//----------------------------

		public ProjectItemBoundObject Create(ProjectServer server, System.Guid projectItemId) {
			return new RemoteScheduleManager(server, projectItemId);
		}
	}
}
