/*
 * Declares one query that returns a boolean history-owner status for a server, which the caller
 * identifies by both its Guid and its name.
 */
using System;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IHistoryOwnerHelper
	{
		bool GetHistoryOwnerStatus(Guid serverId, string serverName);

	}
}
