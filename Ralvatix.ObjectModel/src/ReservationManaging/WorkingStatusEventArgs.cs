/*
 * Event data carrying a WorkingStatus that handlers may also reassign.
 */
using System;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public class WorkingStatusEventArgs : EventArgs
	{
		public WorkingStatusEventArgs(WorkingStatus workingStatus)
		{
			this.Status = workingStatus;
		}
		public WorkingStatus Status { get; set; }
	}
}
