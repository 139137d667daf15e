/*
 * Declares a service that recalculates the working status and exposes the current result.
 */
namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IWorkingStatusService
	{
		void CalculateWorkingStatus();
		WorkingStatus CurrentWorkingStatus{get;}
	}
}
