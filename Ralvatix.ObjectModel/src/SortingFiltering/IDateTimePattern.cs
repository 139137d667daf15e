/*
 * Declares a date-time pattern with a start, an end, and a flag named for using the current time
 * as the end.
 */
using System;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	public interface IDateTimePattern
	{
		DateTime StartDateTime { get; set; }	
		DateTime EndDateTime { get; set; }
		bool UseEndDateTimeNow { get; set; }
	}
}
