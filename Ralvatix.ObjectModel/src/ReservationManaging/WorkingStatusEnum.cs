/*
 * Enumerates working states with localized names. Undefined is -1, Nonoperability is 0,
 * Operability is 1 and EndWorking is 2, so stored integers map by explicit value rather than by
 * position.
 */
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public enum WorkingStatusEnum
	{
		[LDisplayName("WorkingStatus_Undefined")]
		Undefined = -1,
		[LDisplayName("WorkingStatus_Operability")]
		Operability = 1,
		[LDisplayName("WorkingStatus_Nonoperability")]
		Nonoperability = 0,
		[LDisplayName("WorkingStatus_EndWorking")]
		EndWorking = 2
	}
}
