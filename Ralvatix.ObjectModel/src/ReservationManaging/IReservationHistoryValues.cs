/*
 * Declares history-value and OPC HDA server-status queries, each in two forms. The Query form has
 * no project item id, while the Get form also takes one. The history calls take a start and end
 * time, a value count and a bounds flag, and they return a list of attribute values.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationHistoryValues
	{
		List<AttributeValue> QueryHistoryValues(HistoryTagInfo historyTagInfo, DateTime startTime,
		                                        DateTime endTime, int numberOfValues, bool bounds);

		List<AttributeValue> GetHistoryValues(Guid projectItemId, HistoryTagInfo historyTagInfo, DateTime startTime, 
                                              DateTime endTime, int numberOfValues, bool bounds);

	    bool QueryOPCHDAServerStatus(Guid serverId, string computerName);
	    bool GetOPCHDAServerStatus(Guid projItemId, Guid serverId, string computerName);
	}
}
