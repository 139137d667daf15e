/*
 * Lets design-time code fetch a historian's status for a given server Guid and computer name.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
	public interface IGetOPCHDAServerStatusCallback
	{
		OPCHDAHistorianStatus GetServerStatus(Guid serverId, string computerName);
	}
}
