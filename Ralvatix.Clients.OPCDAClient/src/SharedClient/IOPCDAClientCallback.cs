using System;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Ralvatix.Clients.OPCDAClient.Internal;


namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
	/// <summary>
	/// Callback interface, so that the core library can send events back to the containing UI client, while remaining completely decoupled.
	/// </summary>
	public interface IOPCDAClientCallback
	{
		void OnItemsAdded(IEnumerable<ItemAddResult> results);

		/// <summary>
		/// Quality, error code and exception apply to the whole batch, not to each item.
		/// </summary>
		void OnItemsChanged(IEnumerable<ItemData> data,
							int quality, 
							int errorCode, 
							Exception exception);

		void OnAttributesChanged(IEnumerable<AttributesData> data,
								 Exception exception);

		/// <summary>
		/// Receives failures that are not tied to an item or attribute batch.
		/// </summary>
		void OnError(Exception exception);

		
	}
}
