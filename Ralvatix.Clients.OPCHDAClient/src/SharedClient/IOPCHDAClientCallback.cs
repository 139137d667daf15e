/*
 * Receives the results of shared-client HDA work: added items, data per transaction, cancellations
 * and errors. It also supports transaction lookup and bulk cancellation.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Clients.OPCHDAClient.SharedClient
{
	public interface IOPCHDAClientCallback
	{
		void OnItemsAdded(IEnumerable<ItemAddResult> results);

		void OnDataReceived(int transactionId, int status, global::Ralvatix.Clients.OPCHDAClient.SharedClient.ItemData[] data);

		void OnCancelComplete(int cancelId);

		void OnError(Exception exception);

		bool FindTransaction(int transactionId);

		void CancelTransactions();
	}
}
