/*
 * Declares an exchange operation and a factory that creates a project-item-bound object for a
 * given project server and project item Guid.
 */
using System.ServiceModel;
using Ralvatix.ObjectModel.ReservationManaging;

namespace Ralvatix.ObjectModel.Server
{
	public interface IRemoteService
	{
		void DoExchange();		
	}
	
	public interface IRemoteServiceFactory
	{
		Ralvatix.ObjectModel.ProjectManaging.ProjectItemBoundObject Create(ProjectServer server, System.Guid projectItemId);
	}
}
