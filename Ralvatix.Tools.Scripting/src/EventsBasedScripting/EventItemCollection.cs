using System;
using System.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Contains the list of available event for the specified event source.
	/// </summary>
	[Serializable]
	sealed class EventItemCollection : ICollection, ICustomSerializable, ICloneable
	{
		/// <summary>
		/// Holds only EventItem objects; event names are unique within one event source.
		/// </summary>
		IList _eventItems = new ArrayList();
		#region Methods
		/// <summary>
		/// Gets the <see cref="EventItem"/> at the specified index.
		/// </summary>
		/// <value>The <see cref="EventItem"/>.</value>
		public EventItem this[int index] { get { return (EventItem)_eventItems[index]; } }

		/// <summary>
		/// Add the specified event to this collection.
		/// </summary>
		/// <param name="name">Event name.</param>
		/// <param name="type">Event type.</param>
		/// <returns>The added or matching <see cref="EventItem"/>.</returns>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>.</exception>
		/// <exception cref="ArgumentNullException">type is <b>null</b>.</exception>
		public EventItem Add(string name, Type type)
		{
			// Type here is the event source type, not the delegate type; EventItem looks up the
			// named event on it.
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(type, "type");

			// An existing event with this name is returned as is, and the type argument is then
			// ignored.
			EventItem eventItem = Find(name);
			if (eventItem != null)
			{
				return eventItem;
			}

			eventItem = new EventItem(name, type);
			_eventItems.Add(eventItem);
			return eventItem;
		}

		/// <summary>
		/// Removes the event from the collection.
		/// </summary>
		/// <param name="name">Event name.</param>
		public void Remove(string name)
		{
			EventItem eventItem = Find(name);
			if (eventItem != null)
			{
				_eventItems.Remove(eventItem);
			}
		}

		/// <summary>
		/// Removes all events from the collection.
		/// </summary>
		public void Clear()
		{
			_eventItems.Clear();
		}

		/// <summary>
		/// Determines whether the event is in the collection.
		/// </summary>
		/// <param name="name">Event name.</param>
		/// <returns><b>True</b> if the collection contains the specified event, otherwise <b>false</b>.</returns>
		public bool Contains(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (((EventItem)_eventItems[i]).Name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Retrieves the <see cref="EventItem"/> with the given name.
		/// </summary>
		/// <param name="name">Event name.</param>
		/// <returns>The <see cref="EventItem"/> with the given name. The value is null if the item is not found.</returns>
		public EventItem Find(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (((EventItem)_eventItems[i]).Name == name)
				{
					return (EventItem)_eventItems[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Create a new copy of this collection.
		/// </summary>
		/// <returns>The new copy of <see cref="EventItemCollection"/>.</returns>
		public object Clone()
		{
			EventItemCollection collection = (EventItemCollection)MemberwiseClone();
			// A deep copy, so editing handlers on the copy leaves the original events untouched.
			collection._eventItems = ArrayUtilities.DeepClone(_eventItems);
			return collection;
		}
		#endregion

		#region ICollection Members
		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>A IEnumerator for the entire collection.</returns>
		public IEnumerator GetEnumerator() { return _eventItems.GetEnumerator(); }

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional Array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The destination Array.</param>
		/// <param name="index">The offset.</param>
		public void CopyTo(Array array, int index) { _eventItems.CopyTo(array, index); }

		/// <summary>
		/// Gets the number of <see cref="EventItem"/> objects actually contained in the collection.
		/// </summary>
		/// <value>The number of events in the collection.</value>
		public int Count { get { return _eventItems.Count; } }

		///<summary>
		///Gets an object that can be used to synchronize access to the collection.
		///</summary>
		///<value>An object that can be used to synchronize access to the collection.</value>
		public object SyncRoot { get { return _eventItems.SyncRoot; } }

		///<summary>
		///Gets a value indicating whether access to the collection is synchronized (thread-safe).
		///</summary>
		///<value><b>true</b> if access to the collection is synchronized (thread-safe); otherwise, false.</value>
		public bool IsSynchronized { get { return _eventItems.IsSynchronized; } }
		#endregion

		#region ICustomSerializable Members
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// Version 1 layout: version, count, then each EventItem written through the helper.
			serializer.Write(1);
			serializer.Write(_eventItems.Count);
			for (int i = 0; i < _eventItems.Count; i++)
			{
				CustomSerializerHelper.WriteObject(serializer, _eventItems[i]);
			}
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				int count = deserializer.ReadInt32();
				// Existing events are dropped before reading, so the result holds only what the
				// stream contains.
				_eventItems.Clear();
				for (int i = 0; i < count; i++)
				{
					// Each event starts empty and is filled entirely by its own Deserialize.
					EventItem eventItem = new EventItem();
					CustomSerializerHelper.ReadObject(deserializer, eventItem);
					_eventItems.Add(eventItem);
				}
			}
			else
			{
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
			}
		}
		#endregion
	}
}
