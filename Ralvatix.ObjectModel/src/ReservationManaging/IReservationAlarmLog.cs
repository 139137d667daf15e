/*
 * Declares the same two-step pattern for alarm log items: first get the master's last change time
 * for a project item, then fill an out list with the log.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationAlarmLog
	{
		DateTime GetLastAlarmLogChangesTimeFromMaster(Guid projItemId);
		void GetLastAlarmLogFromMaster(Guid projItemId, DateTime lastMasterChangeTime,out List<IAlarmLogItem> alarmLogValues);
	}
}
