using System;
using System.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Contains a list of <see cref="EventSourceItem"/> that depicts all the data needed for
	/// 	all event source.
	/// </summary>
	[Serializable]
	sealed class EventSourceItemCollection : ICollection, ICustomSerializable, ICloneable
	{
		/// <summary>
		/// Holds only EventSourceItem objects; source names are unique in the collection.
		/// </summary>
		IList _eventSourceItems = new ArrayList();

		/// <summary>
		/// Gets the <see cref="EventSourceItem"/> with the specified index.
		/// </summary>
		/// <value>The <see cref="EventSourceItem"/>.</value>
		public EventSourceItem this[int index] { get { return (EventSourceItem)_eventSourceItems[index]; } }

		#region Methods
		/// <summary>
		/// Adds the specified event source data to the collection.
		/// </summary>
		/// <param name="name">Event source name.</param>
		/// <param name="type">Event source type.</param>
		/// <returns>The added or matching instance of <see cref="EventSourceItem"/>.</returns>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>.</exception>
		/// <exception cref="ArgumentNullException">type is <b>null</b>.</exception>
		internal EventSourceItem Add(string name, Type type)
		{
			// An existing source with this name is returned unchanged, even when a different type
			// is passed.
			EventSourceItem eventSource = Find(name);
			if (eventSource != null)
			{
				return eventSource;
			}
			// Name and type checks happen in the EventSourceItem constructor, so a null name
			// reaches Find first and simply matches nothing.
			eventSource = new EventSourceItem(name, type);
			_eventSourceItems.Add(eventSource);
			return eventSource;
		}

		/// <summary>
		/// Removes the specified event source from the collection.
		/// </summary>
		/// <param name="name">Event source name.</param>
		internal void Remove(string name)
		{
			EventSourceItem eventSource = Find(name);
			if (eventSource != null)
			{
				_eventSourceItems.Remove(eventSource);
			}
		}

		/// <summary>
		/// Removes all event sources from the collection.
		/// </summary>
		internal void Clear()
		{
			_eventSourceItems.Clear();
		}

		/// <summary>
		/// Determines whether the event source is in the collection.
		/// </summary>
		/// <param name="name">Event source name.</param>
		/// <returns><b>True</b> if the collection contains the specified event source, otherwise <b>false</b>.</returns>
		internal bool Contains(string name)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (((EventSourceItem)_eventSourceItems[i]).Name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Retrieves the <see cref="EventSourceItem"/> for the given name.
		/// </summary>
		/// <param name="name">Event source name.</param>
		/// <returns>The <see cref="EventSourceItem"/> for the given name. The value is null if the item is not found.</returns>
		internal EventSourceItem Find(string name)
		{
			for (int i = 0; i < Count; ++i)
			{
				if (((EventSourceItem)_eventSourceItems[i]).Name == name)
				{
					return (EventSourceItem)_eventSourceItems[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Add an event handler to the specified event source, e.g. button1_OnClick
		/// </summary>
		/// <param name="itemName">The event source name.</param>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <returns><b>True</b> to indicate that an event handler was added, otherwise <b>false</b>.</returns>
		internal bool AddEventHandler(string itemName, string eventName, string handlerName)
		{
			// Unlike events, sources are never created here; a source must be added first or
			// ArgumentException is thrown.
			EventSourceItem eventSource = Find(itemName);
			if (eventSource == null)
			{
				string message = StringUtilities.Format(Strings.EventSourceNameNotFound, itemName);
				throw new ArgumentException(message, "itemName");
			}
			return eventSource.AddEventHandler(eventName, handlerName);
		}

		/// <summary>
		/// Remove an event handler from the specified event source.
		/// </summary>
		/// <param name="itemName">The event source name.</param>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		internal void RemoveEventHandler(string itemName, string eventName, string handlerName)
		{
			// An unknown source throws, while an unknown event or handler inside a known source is
			// ignored.
			EventSourceItem eventSource = Find(itemName);
			if (eventSource == null)
			{
				string message = StringUtilities.Format(Strings.EventSourceNameNotFound, itemName);
				throw new ArgumentException(message, "itemName");
			}
			eventSource.RemoveEventHandler(eventName, handlerName);
		}

		/// <summary>
		/// Determines whether the event handler is in the specified event source.
		/// </summary>
		/// <param name="itemName">The event source name.</param>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <returns><b>True</b> if the collection contains the specified event hander otherwise <b>false</b>.</returns>
		internal bool ContainsEventHandler(string itemName, string eventName, string handlerName)
		{
			// A missing source, event or handler all give false; this lookup never throws for an
			// unknown name.
			EventSourceItem es = Find(itemName);
			if (es == null)
			{
				return false;
			}
			return es.ContainsEventHandler(eventName, handlerName);
		}

		/// <summary>
		/// Sets customized code of the given event handler for the specified event source and its event name.
		/// </summary>
		/// <param name="itemName">The event source name.</param>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <param name="script">The customized code.</param>
		internal void SetEventHandlerScript(string itemName, string eventName, string handlerName, string script)
		{
			// An unknown source is ignored without error, but a known source with an unknown event
			// or handler throws.
			EventSourceItem eventSource = Find(itemName);
			if (eventSource != null)
			{
				eventSource.SetEventHandlerScript(eventName, handlerName, script);
			}
		}

		/// <summary>
		/// Gets customized code of the specified event handler for the given event source and its event name.
		/// </summary>
		/// <param name="itemName">The event source name.</param>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <param name="throwError"><b>True</b> to throw a <see cref="ArgumentException"/> when itemName, eventName or handlerName is not found, otherwise <b>false</b>.</param>
		/// <returns>Customized event handler code.</returns>
		internal string GetEventHandlerScript(string itemName, string eventName, string handlerName, bool throwError)
		{
			// The same throwError flag passes down, so it controls not-found handling at every
			// level: source, event and handler.
			EventSourceItem eventHandler = Find(itemName);
			if ((eventHandler == null) && throwError)
			{
				string message = StringUtilities.Format(Strings.EventSourceNameNotFound, itemName);
				throw new ArgumentException(message, "itemName");
			}
			if (eventHandler == null)
			{
				return string.Empty;
			}
			return eventHandler.GetEventHandlerScript(eventName, handlerName, throwError);
		}

		#endregion

		#region ICloneable Members
		/// <summary>
		/// Create a new copy of this collection.
		/// </summary>
		/// <returns>The new copy of <see cref="EventSourceItemCollection"/>.</returns>
		public object Clone()
		{
			EventSourceItemCollection collection = (EventSourceItemCollection)MemberwiseClone();
			// A deep copy, so the clone can be edited without touching the original sources,
			// events or handlers.
			collection._eventSourceItems = ArrayUtilities.DeepClone(_eventSourceItems);
			return collection;
		}
		#endregion

		#region ICollection Members
		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>A IEnumerator for the entire collection.</returns>
		public IEnumerator GetEnumerator() { return _eventSourceItems.GetEnumerator(); }

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional Array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The destination Array.</param>
		/// <param name="index">The offset.</param>
		public void CopyTo(Array array, int index) { _eventSourceItems.CopyTo(array, index); }

		/// <summary>
		/// Gets the number of <see cref="EventSourceItem"/> objects actually contained in the collection.
		/// </summary>
		/// <value>The number of event sources in the collection.</value>
		public int Count { get { return _eventSourceItems.Count; } }

		///<summary>
		///Gets an object that can be used to synchronize access to the collection.
		///</summary>
		///<value>An object that can be used to synchronize access to the collection.</value>
		public object SyncRoot { get { return _eventSourceItems.SyncRoot; } }

		///<summary>
		///Gets a value indicating whether access to the collection is synchronized (thread-safe).
		///</summary>
		///<value><b>true</b> if access to the collection is synchronized (thread-safe); otherwise, false.</value>
		public bool IsSynchronized { get { return _eventSourceItems.IsSynchronized; } }
		#endregion

		#region ICustomSerializable Members
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// Version 1 layout: version, count, then each EventSourceItem written through the
			// helper, in list order.
			serializer.Write(1);
			serializer.Write(_eventSourceItems.Count);
			for (int i = 0; i < _eventSourceItems.Count; i++)
			{
				CustomSerializerHelper.WriteObject(serializer, _eventSourceItems[i]);
			}
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				// Unlike the lower-level collections, existing sources are not cleared first, so
				// loaded sources are appended to the current ones, and duplicate names can then
				// appear.
				int count = deserializer.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					// Each source starts empty; its name, type and events all come from the
					// stream.
					EventSourceItem eventSource = new EventSourceItem();
					CustomSerializerHelper.ReadObject(deserializer, eventSource);
					_eventSourceItems.Add(eventSource);
				}
			}
			else
			{
				// Any version other than 1 is rejected before the count or any source is read.
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
			}
		}
		#endregion
	}
}
