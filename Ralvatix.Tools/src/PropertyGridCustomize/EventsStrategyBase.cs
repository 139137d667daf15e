using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Strategy of describing of visibility of custom type events.
	/// </summary>
	public class EventsStrategyBase
	{
		#region Fields

		/// <summary>
		/// Set by the wrapper constructor before InitEvents; members that read the entity fail with
		/// a null reference before that.
		/// </summary>
		internal CustomTypeDescriptorWrapper m_owner;

		#endregion

		#region Methods

		/// <summary>
		/// Initializes events.
		/// </summary>
		protected internal virtual void InitEvents()
		{
		}
		public CustomTypeDescriptorWrapper Owner
		{
			get { return m_owner; }
		}

		public virtual EventDescriptor DefaultEvent
		{
			get
			{
				// Wraps the default event so it binds to the whole entity and carries no extra
				// attributes.
				EventDescriptor eventInfo = TypeDescriptor.GetDefaultEvent(m_owner.m_editingEntity);
				if (eventInfo == null)
				{
					return null;
				}
				return CreateEventDescriptorWrapper(eventInfo);
			}
		}

		/// <summary>
		/// Gets a filtered events collection 
		/// </summary>
		/// <param name="filter">Filter, id of events to return</param>
		/// <returns>Filtered events collection</returns>
		public virtual EventDescriptorCollection GetFilteredEvents(Attribute[] filter)
		{
			// A null entity yields an empty collection instead of calling TypeDescriptor with
			// null.
			if (m_owner.m_editingEntity == null)
			{
				return new EventDescriptorCollection(new EventDescriptor[0]);
			}

			EventDescriptorCollection collection = TypeDescriptor.GetEvents(m_owner.m_editingEntity, filter);
			EventDescriptor[] eventArray = new EventDescriptor[collection.Count];

			for (int i = 0; i < eventArray.Length; i++)
			{
				eventArray[i] = CreateEventDescriptorWrapper(collection[i]);
			}

			// Sorting a copied array keeps TypeDescriptor's collection untouched.
			Array.Sort(eventArray, new EventsSortComparer());
			var result = new EventDescriptorCollection(eventArray);

			return result;
		}

		/// <summary>
		/// Creates an instance of custom event info
		/// </summary>
		/// <param name="eventInfo">EventInfo to wrap</param>		
		/// <returns>Object of the wrapper type</returns>
		public EventDescriptorWrapper CreateEventDescriptorWrapper(EventDescriptor eventInfo)
		{
			return CreateEventDescriptorWrapper(eventInfo, m_owner.m_editingEntity, null);
		}

		/// <summary>
		/// Creates an instance of custom event info
		/// </summary>
		/// <param name="eventInfo">EventInfo to wrap</param>
		/// <param name="owner"></param>
		/// <returns>Object of the wrapper type</returns>
		public EventDescriptorWrapper CreateEventDescriptorWrapper(EventDescriptor eventInfo, object owner)
		{
			return CreateEventDescriptorWrapper(eventInfo, owner, null);
		}

		/// <summary>
		/// Creates an instance of custom event info
		/// </summary>
		/// <param name="eventInfo">EventInfo to wrap</param>
		/// <param name="owner"></param>
		/// <param name="attributes">Event attributes</param>
		/// <returns>Object of the wrapper type</returns>
		public virtual EventDescriptorWrapper CreateEventDescriptorWrapper(EventDescriptor eventInfo, object owner, Attribute[] attributes)
		{
			// Override this to substitute a derived descriptor type for every event the strategy
			// creates.
			return new EventDescriptorWrapper(eventInfo, owner, attributes);
		}

		#endregion
	}
}
