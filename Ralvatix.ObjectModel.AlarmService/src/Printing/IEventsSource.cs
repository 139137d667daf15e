using System;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService.Printing
{
	/// <summary>
	/// A view that can hand the events it shows to the print and export dialogs.
	/// </summary>
	internal interface IEventsSource
	{
		IEventNotification[] GetEvents();

		/// <summary>
		/// The time of the last event shown and the number of events shown.
		/// </summary>
		void GetVisibleItemsInfo(out DateTime lastTime, out int lastCount);
	}
}
