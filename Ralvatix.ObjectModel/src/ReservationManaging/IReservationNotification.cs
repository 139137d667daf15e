/*
 * Declares a callback that receives the project server that changed.
 */
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationNotification
	{
		void ServerChanged(ProjectServer server);
	}
}
