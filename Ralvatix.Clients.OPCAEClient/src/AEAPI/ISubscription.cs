/*
 * Contract for an event subscription: reading and changing its state and filters, choosing the
 * attributes returned per event category, and starting or cancelling a refresh.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives

	using System;

	#endregion

	#region ISubscription Interface

	public interface ISubscription : IDisposable
	{
		SubscriptionState GetState();
		SubscriptionState ModifyState(int masks, SubscriptionState state);
		SubscriptionFilter GetFilters();
		void SetFilters(SubscriptionFilter filter);
		int[] GetReturnedAttributes(int eventCategory);
		void SelectReturnedAttributes(int eventCategory, int[] attributeIDs);
		void Refresh();
		void CancelRefresh();
	}

	#endregion
}
