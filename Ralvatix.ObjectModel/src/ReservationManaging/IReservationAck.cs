/*
 * Declares a two-step pull of acknowledgment data from the master: first the last change time for
 * a project item, then the acknowledgment and condition lists returned through out parameters.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationAck
	{
		DateTime GetLastAckValuesChangesTimeFromMaster(Guid projItemId);

		void GetLastAckValuesFromMaster(Guid projItemId, DateTime lastMasterChangeTime,out List<AcknowledgmentValue> acknowledgmentValues,out List<AckConditionValue> ackConditionValues);
	}
}
