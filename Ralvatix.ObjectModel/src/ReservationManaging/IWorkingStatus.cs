/*
 * Declares an on-demand working-status calculation and an event whose handlers receive
 * WorkingStatusEventArgs.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
	public delegate void WorkingStatusChangedEventHandler(object sender, WorkingStatusEventArgs workingStatus);

	public interface IWorkingStatus
	{
		event WorkingStatusChangedEventHandler ChangeWorkingState;

		WorkingStatus CalculateWorkingStatus();
	}
}
