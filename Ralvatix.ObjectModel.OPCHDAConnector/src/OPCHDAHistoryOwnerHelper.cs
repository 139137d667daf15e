using System;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.ObjectModel.ReservationManaging;

namespace Ralvatix.ObjectModel.OPCHDAConnector
{
	/// <summary>
	/// Tells the partner of a reservation pair whether the OPC HDA server it names (id and computer)
	/// is up on this server: 019's ReservationManager asks it for the partner's ReserveOPCHDAClient,
	/// whose reserve readers read nothing until this answers true.
	/// </summary>
	internal sealed class OPCHDAHistoryOwnerHelper : IHistoryOwnerHelper
	{
		public bool GetHistoryOwnerStatus(Guid serverId, string serverName)
		{
			try
			{
				using (OPCHDAServer server = new OPCHDAServer(serverId, serverName))
				{
					OPCHDAServerStatus status;
					server.QueryStatus(out status);
					return status == OPCHDAServerStatus.Up;
				}
			}
			catch (Exception)
			{
				// A server that cannot be reached is not up.
				return false;
			}
		}
	}
}
