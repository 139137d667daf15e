/*
 * Declares the notification target, which receives the IWorkingStatusAccess instance that raised
 * the change.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IWorkingStatusChangedCallback
	{
		void OnWorkingStatusChanged(IWorkingStatusAccess sender);
	}
}
