using System;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Defines all the necessary data for one event source.
	/// </summary>
	[Serializable]
	sealed class EventSourceItem : ICustomSerializable, ICloneable
	{
		string _name;
		Type _type;
		/// <summary>
		/// Events are created on demand when their first handler is added and removed once their
		/// last handler goes.
		/// </summary>
		EventItemCollection _events = new EventItemCollection();

		/// <summary>
		/// Creates an instance of <see cref="EventSourceItem"/>. Needed by custom serialization.
		/// </summary>
		internal EventSourceItem() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="EventSourceItem"/> with the specified
		/// 	event source name and event sources type.
		/// </summary>
		/// <param name="name">Event source name.</param>
		/// <param name="type">Event source type.</param>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>.</exception>
		/// <exception cref="ArgumentNullException">type is <b>null</b>.</exception>
		internal EventSourceItem(string name, Type type)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(type, "type");

			_name = name;
			_type = type;
		}

		/// <summary>
		/// Gets the event source name.
		/// </summary>
		/// <value>The name of the event source.</value>
		public string Name { get { return _name; } }

		/// <summary>
		/// Gets the event source type.
		/// </summary>
		/// <value>The type of the event source.</value>
		public Type Type { get { return _type; } }

		/// <summary>
		/// Gets the list of available events for this event source.
		/// </summary>
		/// <value>A instance of <see cref="EventItemCollection"/>.</value>
		internal EventItemCollection Events { get { return _events; } }

		#region Methods
		/// <summary>
		/// Sets the customized event handler script for the given eventname and handler name
		/// </summary>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <param name="script">The customized script.</param>
		/// <exception cref="ArgumentException">
		/// 	-The specified <paramref name="eventName"/> is not found. 
		/// 	-<br/>-Or-<br/>
		/// 	-The specified <paramref name="handlerName"/> name is not found.
		/// </exception>
		internal void SetEventHandlerScript(string eventName, string handlerName, string script)
		{
			EventItem ei = _events.Find(eventName);
			if (ei == null)
			{
				string message = StringUtilities.Format(Strings.EventNotFound, eventName);
				throw new ArgumentException(message, "eventName");
			}
			ei.SetEventHandlerScript(handlerName, script);
		}

		/// <summary>
		/// Gets custom script of the given event name and event handler name
		/// </summary>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <param name="throwError"><b>True</b> to throw an <see cref="ArgumentException"/> when
		/// 	eventName or handlerName is not found, otherwise <b>false</b>.</param>
		/// <returns>If found, the customized event handler script, otherwise an empty string.</returns>
		/// <exception cref="ArgumentException">eventName is not found</exception>
		internal string GetEventHandlerScript(string eventName, string handlerName, bool throwError)
		{
			EventItem ei = _events.Find(eventName);
			if ((ei == null) && throwError)
			{
				string message = StringUtilities.Format(Strings.EventNotFound, eventName);
				throw new ArgumentException(message, "eventName");
			}
			if (ei == null)
			{
				return string.Empty;
			}
			// With throwError false, a missing event or handler both yield an empty string.
			return ei.GetEventHandlerScript(handlerName, throwError);
		}

		/// <summary>
		/// Add an event handler to this event source, e.g. button1_OnClick
		/// </summary>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <returns><b>True</b> to indicate that an event handler was added,
		/// 	otherwise <b>false</b>.</returns>
		internal bool AddEventHandler(string eventName, string handlerName)
		{
			EventItem ei = _events.Find(eventName);
			if (ei == null)
			{
				// The event is created from this source's type, which throws if the type declares
				// no event of that name.
				ei = _events.Add(eventName, _type);
			}
			return ei.AddEventHandler(handlerName);
		}

		/// <summary>
		/// Remove an event handler from this event source.
		/// </summary>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		internal void RemoveEventHandler(string eventName, string handlerName)
		{
			EventItem ei = _events.Find(eventName);
			if (ei != null)
			{
				ei.RemoveEventHandler(handlerName);
				// Empty events are dropped so that only events with handlers are kept and saved.
				if (ei.Handlers.Count == 0)
				{
					_events.Remove(ei.Name);
				}
			}
		}

		/// <summary>
		/// Determines whether the event handler is in the event source.
		/// </summary>
		/// <param name="eventName">The event name.</param>
		/// <param name="handlerName">The event handler name.</param>
		/// <returns><b>True</b> if the collection contains the specified event hander otherwise <b>false</b>.</returns>
		internal bool ContainsEventHandler(string eventName, string handlerName)
		{
			EventItem ei = _events.Find(eventName);
			if (ei == null)
			{
				return false;
			}
			return ei.ContainsEventHandler(handlerName);
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Creates a new copy of <see cref="EventSourceItem"/>
		/// </summary>
		/// <returns>The new copy of <see cref="EventSourceItem"/>.</returns>
		public object Clone()
		{
			EventSourceItem eventSource = (EventSourceItem)MemberwiseClone();
			// Name and Type are shared; the event list is deep-copied.
			eventSource._events = (EventItemCollection)_events.Clone();
			return eventSource;
		}
		#endregion

		#region ICustomSerializable Members
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			serializer.Write(1);
			serializer.Write(_name);
			serializer.Write(_type);
			// Version 1 layout: version, name, source type, then the event collection.
			CustomSerializerHelper.WriteObject(serializer, _events);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				_name = deserializer.ReadString();
				_type = deserializer.ReadType();
				CustomSerializerHelper.ReadObject(deserializer, _events);
			}
			else
			{
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
			}
		}
		#endregion
	}
}
