/*
 * Enumerates a server's role. Undefined is -1, Master is 1 and Slave is 0, so the numeric values
 * do not follow the order of declaration.
 */
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public enum ServerStatusEnum
	{
		[LDisplayName("ServerStatusUndefined")]
		Undefined = -1,
		[LDisplayName("ServerStatusMaster")]
		Master = 1,
		[LDisplayName("ServerStatusSlave")]
		Slave = 0		
	}
	

}
