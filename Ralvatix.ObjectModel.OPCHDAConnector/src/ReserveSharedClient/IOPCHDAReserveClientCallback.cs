using System;
using System.Collections.Generic;
using Ralvatix.Clients.OPCHDAClient.SharedClient;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient
{
	/// <summary>
	/// Callback of the reserve readers: ReserveOPCHDAClient hands them the history values it got
	/// from the partner project, in place of a server's items.
	/// </summary>
	public interface IOPCHDAReserveClientCallback
	{
		void OnItemsAdded(IEnumerable<ItemAddResult> results);

		void OnDataReceived(int transactionId, int status, List<AttributeValue> data);

		void OnCancelComplete(int cancelId);

		void OnError(Exception exception);

		bool FindTransaction(int transactionId);

		void CancelTransactions();
	}
}
