/*
 * Builds the event list for a multi-selection. When the wrapped entity is an ICollection, the same
 * filter is applied to each non-null element's events, and each event is wrapped with that element
 * as its owner. The results are concatenated and sorted by SortIndexAttribute. An entity that is
 * not a collection falls back to the base strategy, and no default event is offered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	public class EventsStrategyBaseForObjectCollecton : EventsStrategyBase
	{
		#region Methods

		public override EventDescriptor DefaultEvent
		{
			get
			{
				// Several objects cannot share a single default event, so the grid gets none.
				return null;
			}
		}

		public override EventDescriptorCollection GetFilteredEvents(Attribute[] filter)
		{
			if (m_owner.m_editingEntity == null)
			{
				return new EventDescriptorCollection(new EventDescriptor[0]);
			}

			var list = new List<EventDescriptor>(10);
			var editingEntities = m_owner.m_editingEntity as ICollection;

			if (editingEntities != null)
			{
				foreach (object obj in editingEntities)
				{
					if (obj != null)
					{
						EventDescriptorCollection collection = TypeDescriptor.GetEvents(obj, filter);
						if (collection != null)
						{
							foreach (EventDescriptor eventInfo in collection)
							{
								object owner = obj;

								// A wrapped element is replaced by what its Unwrap returns, so the
								// event wrapper routes handlers to the underlying object.
								IObjectWrapper wrapper = owner as IObjectWrapper;
								if (wrapper != null)
								{
									owner = wrapper.Unwrap;
								}

								// Events with the same name on different elements are not merged;
								// each element contributes its own entry.
								list.Add(CreateEventDescriptorWrapper(eventInfo, owner));
							}
						}
					}
				}

				list.Sort(new EventsSortComparer());
				return new EventDescriptorCollection(list.ToArray());
			}
			return base.GetFilteredEvents(filter);
		}

		#endregion
	}
}
