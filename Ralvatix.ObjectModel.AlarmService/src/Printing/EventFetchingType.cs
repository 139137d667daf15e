namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// Which events a print or export dialog takes.
	/// </summary>
	internal enum EventFetchingType
	{
		/// <summary>All stored events.</summary>
		All,
		/// <summary>The events the window shows.</summary>
		VisibleInWindow,
		/// <summary>The given number of latest events.</summary>
		Last,
		/// <summary>The events of a time interval.</summary>
		OnTimeInterval,
		/// <summary>The given number of latest events up to a date.</summary>
		LastByDate
	}
}
