using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Strategy, describes workflow, when events are known beforehand. 
	/// </summary>
	public class MutableEventsStrategy : EventsStrategyBase
	{
		/// <summary>
		/// Takes a one-time snapshot of the base event list; the filter is ignored from then on and
		/// the list changes only through Events.
		/// </summary>
		protected internal override void InitEvents()
		{
			var initEvents = base.GetFilteredEvents(null);

			// initialize events only using base class implementation
			Events.Clear();

			foreach (EventDescriptor info in initEvents)
			{
				Events.Add(info);
			}
		}

		/// <summary>
		/// Gets a filtered events collection.
		/// </summary>
		/// <param name="filter">Filter, id of events to return.</param>
		/// <returns>Filtered events collection.</returns>
		public override EventDescriptorCollection GetFilteredEvents(Attribute[] filter)
		{
			// The same live collection is returned for every filter, so callers that edit it
			// change what the grid shows.
			return m_events;
		}

		readonly EventDescriptorCollection m_events = new EventDescriptorCollection(new EventDescriptor[0]);

		public EventDescriptorCollection Events
		{
			get
			{
				return m_events;
			}
		}
	}
}
