/*
 * Signature for handlers that receive a batch of event notifications together with the refresh
 * flags.
 */
namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
	#region Using Directives


	#endregion

	#region EventChangedEventHandler

	public delegate void EventChangedEventHandler(EventNotification[] notifications, bool refresh, bool lastRefresh);

	#endregion
}
