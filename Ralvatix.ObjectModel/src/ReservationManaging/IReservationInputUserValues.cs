/*
 * Declares how user-entered values are fetched from the master for a project item: first the last
 * change time, then the list of values, which is returned directly instead of through an out
 * parameter.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationInputUserValues
	{
		DateTime GetLastInputUserValuesChangesFromMaster(Guid projItemId);

		List<InputUserValue> GetLastInputUserValuesFromMaster(Guid projItemId, DateTime lastMasterChangeTime);
	}
}
