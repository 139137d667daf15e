using System;
using System.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Contains the list of available event handlers for the specified event.
	/// </summary>
	[Serializable]
	sealed class EventHandlerItemCollection : ICollection, ICustomSerializable, ICloneable
	{
		/// <summary>
		/// Holds only EventHandlerItem objects; every accessor casts each entry, so anything else
		/// added here would fail on the next lookup.
		/// </summary>
		IList _eventHandlers;

		public EventHandlerItemCollection()
		{
			_eventHandlers = new ArrayList();
		}

		/// <summary>
		/// Gets the <see cref="EventHandlerItem"/> with the specified index.
		/// </summary>
		/// <value>The <see cref="EventHandlerItem"/>.</value>
		public EventHandlerItem this[int index] { get { return (EventHandlerItem)_eventHandlers[index]; } }

		/// <summary>
		/// Adds an event handler to this collection.
		/// </summary>
		/// <param name="name">The event handler name.</param>
		/// <returns><b>True</b> if the event handler is added, otherwise <b>false</b>.</returns>
		public bool Add(string name)
		{
			// Handler names are unique within one event; a duplicate is refused with false rather
			// than an exception.
			Constraints.CheckNotNullOrEmpty(name, "name");

			if (Contains(name))
			{
				return false;
			}
			_eventHandlers.Add(new EventHandlerItem(name, string.Empty));
			return true;
		}

		/// <summary>
		/// Sets the customized event handler code.
		/// </summary>
		/// <param name="name">The name of the event handler.</param>
		/// <param name="script">Customized event handler code.</param>
		/// <returns><b>True</b> if the event handler code is modified, otherwise <b>false</b>.</returns>
		public bool SetScript(string name, string script)
		{
			// SetScript does not check the name itself; a null or unknown name simply finds no
			// match and returns false.
			Constraints.CheckNotNull(script, "script");

			int index = IndexOf(name);
			if (index == -1)
			{
				return false;
			}
			// Replaces the item at the same index, keeping the handler's position in the list.
			_eventHandlers[index] = new EventHandlerItem(name, script);
			return true;
		}

		/// <summary>
		/// Removes the event handler from the collection.
		/// </summary>
		/// <param name="name">The event handler name.</param>
		public void Remove(string name)
		{
			// Removing a name that is not present does nothing and raises no error.
			EventHandlerItem handler = Find(name);
			if (handler != null)
			{
				_eventHandlers.Remove(handler);
			}
		}

		/// <summary>
		/// Removes all event handlers from the collection.
		/// </summary>
		public void Clear()
		{
			_eventHandlers.Clear();
		}

		/// <summary>
		/// Determines whether the event handler is in the collection.
		/// </summary>
		/// <param name="name">The event handler name.</param>
		/// <returns><b>True</b> if the collection contains the specified event hander otherwise <b>false</b>.</returns>
		public bool Contains(string name)
		{
			for (int i = 0; i < Count; ++i)
			{
				// Comparison is ordinal and case-sensitive, so "Click" and "click" count as
				// different handlers.
				if (((EventHandlerItem)_eventHandlers[i]).Name.Equals(name))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Retrieves the <see cref="EventHandlerItem"/> with the given name.
		/// </summary>
		/// <param name="name">The event handler name.</param>
		/// <returns>The <see cref="EventHandlerItem"/> with the given name. The value is null if the item is not found.</returns>
		public EventHandlerItem Find(string name)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (((EventHandlerItem)_eventHandlers[i]).Name.Equals(name))
				{
					return (EventHandlerItem)_eventHandlers[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Retrieves the <see cref="EventHandlerItem"/> for the given name.
		/// </summary>
		/// <param name="name">The event handler name.</param>
		/// <returns>The index of the asked event handler, -1 if the item is not found.</returns>
		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (((EventHandlerItem)_eventHandlers[i]).Name == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Create a new copy of this collection.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The new list holds the same item references, which is enough here because
			// EventHandlerItem cannot be changed after creation.
			EventHandlerItemCollection collection = (EventHandlerItemCollection)MemberwiseClone();
			collection._eventHandlers = new ArrayList(_eventHandlers);
			return collection;
		}

		#region ICollection Members
		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>A IEnumerator for the entire collection.</returns>
		public IEnumerator GetEnumerator() { return _eventHandlers.GetEnumerator(); }

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional Array, 
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The destination Array.</param>
		/// <param name="index">The offset.</param>
		public void CopyTo(Array array, int index) { _eventHandlers.CopyTo(array, index); }

		/// <summary>
		/// Gets the number of <see cref="EventHandlerItem"/> objects actually contained in the collection.
		/// </summary>
		/// <value>The number of event handlers in the collection.</value>
		public int Count { get { return _eventHandlers.Count; } }

		///<summary>
		///Gets an object that can be used to synchronize access to the collection.
		///</summary>
		///<value>An object that can be used to synchronize access to the collection.</value>
		public object SyncRoot { get { return _eventHandlers.SyncRoot; } }

		///<summary>
		///Gets a value indicating whether access to the collection is synchronized (thread-safe).
		///</summary>
		///<value><b>true</b> if access to the collection is synchronized (thread-safe); otherwise, false.</value>
		public bool IsSynchronized { get { return _eventHandlers.IsSynchronized; } }
		#endregion

		#region ICustomSerializable Members
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// Format version 1 is written as: version, count, then a name and a script for each
			// handler, in list order.
			serializer.Write(1);
			serializer.Write(Count);

			foreach (EventHandlerItem item in _eventHandlers)
			{
				serializer.Write(item.Name);
				serializer.Write(item.Script);
			}
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				int count = deserializer.ReadInt32();
				// Any existing handlers are dropped before reading, so deserializing into a used
				// collection replaces its contents.
				_eventHandlers.Clear();
				for (int i = 0; i < count; i++)
				{
					string name = deserializer.ReadString();
					string script = deserializer.ReadString();

					EventHandlerItem eventHanlder = new EventHandlerItem(name, script);
					_eventHandlers.Add(eventHanlder);
				}
			}
			else
			{
				// Any version other than 1 is rejected before anything else is read or cleared.
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
			}
		}
		#endregion
	}
}
