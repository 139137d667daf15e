using System;
using System.Reflection;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
	/// <summary>
	/// Defines all the necessary data needed for one event.
	/// </summary>
	[Serializable]
	sealed class EventItem : ICustomSerializable, ICloneable
	{
		/// <summary>
		/// These fields stay null after the parameterless constructor until Deserialize fills them.
		/// </summary>
		string _name;
		Type _type;
		Type _returnType;
		[NonSerialized]
		ParameterInfo[] _handlerParams;
		EventHandlerItemCollection _eventHandlers = new EventHandlerItemCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="EventItem"/> class. Needed by custom serialization.
		/// </summary>
		public EventItem() { }

		/// <summary>
		/// Initialize a new instance of the <see cref="EventItem"/> with the specified
		/// 	event name and the handler type.
		/// </summary>
		/// <param name="name">Event name.</param>
		/// <param name="itemSourceType">Event source type.</param>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>. <b>-or-</b> itemSourceType is <b>null</b>.</exception>
		public EventItem(string name, Type itemSourceType)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(itemSourceType, "itemSourceType");

			_name = name;
			// Throws if the source type has no public event with this exact name, because GetEvent
			// returns null and EventHandlerType is then read from it.
			_type = itemSourceType.GetEvent(name).EventHandlerType;
			// Every delegate type has an Invoke method, so its signature gives the return type and
			// parameters a handler script must match.
			MethodInfo methodInfo = _type.GetMethod("Invoke");
			_returnType = methodInfo.ReturnType;
			_handlerParams = methodInfo.GetParameters();
		}

		/// <summary>
		/// Gets event name.
		/// </summary>
		/// <value>The name of the event.</value>
		public string Name { get { return _name; } }

		/// <summary>
		/// Gets event type.
		/// </summary>
		/// <value>The <see cref="Type"/> of the event.</value>
		public Type Type { get { return _type; } }

		/// <summary>
		/// Gets a list of available event handlers for the target event.
		/// </summary>
		/// <value>A <see cref="EventHandlerItemCollection"/> for the corresponding event.</value>
		public EventHandlerItemCollection Handlers { get { return _eventHandlers; } }

		public Type ReturnType { get { return _returnType; } }
		public ParameterInfo[] HandlerParams { get { return _handlerParams; } }

		/// <summary>
		/// The formatter does not store the parameters either (Mono's ParameterInfo cannot be
		/// serialized); they are rebuilt from the delegate type, as Deserialize does.
		/// </summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context)
		{
			_handlerParams = _type.GetMethod("Invoke").GetParameters();
		}

		/// <summary>
		/// Add an event handler to this event, e.g. Item1_OnClick
		/// </summary>
		/// <param name="handlerName">The event handler name.</param>
		/// <returns><b>True</b> if the event handler is added, otherwise <b>false</b>.</returns>
		public bool AddEventHandler(string handlerName)
		{
			return _eventHandlers.Add(handlerName);
		}

		/// <summary>
		/// Remove an event handler from this event.
		/// </summary>
		/// <param name="handlerName">The event handler name.</param>
		public void RemoveEventHandler(string handlerName)
		{
			_eventHandlers.Remove(handlerName);
		}

		/// <summary>
		/// Gets the customized script of the given event handler name.
		/// </summary>
		/// <param name="handlerName">The event handler name.</param>
		/// <param name="throwError"><b>True</b> to throw a <see cref="ArgumentException"/> when eventName or handlerName is not found, otherwise <b>false</b>.</param>
		/// <returns>Customized code of the event if its found, otherwise an empty string.</returns>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>.</exception>
		public string GetEventHandlerScript(string handlerName, bool throwError)
		{
			EventHandlerItem eh = _eventHandlers.Find(handlerName);
			if ((eh == null) && throwError)
			{
				string message = StringUtilities.Format(Strings.EventHandlerNameNotFound, handlerName);
				throw new ArgumentException(message, "handlerName");
			}
			if (eh == null)
			{
				return string.Empty;
			}
			return eh.Script;
		}

		/// <summary>
		/// Sets the customized event handler script.
		/// </summary>
		/// <param name="handlerName">The event handler name.</param>
		/// <param name="script">The customized script.</param>
		/// <exception cref="ArgumentException">name is <b>null</b> or <b>Empty</b>. <b>-or-</b> The specified event handler name is not found.</exception>
		public void SetEventHandlerScript(string handlerName, string script)
		{
			if (!_eventHandlers.SetScript(handlerName, script))
			{
				string message = StringUtilities.Format(Strings.EventHandlerNameNotFound, handlerName);
				throw new ArgumentException(message, "handlerName");
			}
		}

		/// <summary>
		/// Determines whether the event handler is in the event.
		/// </summary>
		/// <param name="handlerName">The event handler name.</param>
		/// <returns><b>True</b> if the collection contains the specified event hander otherwise <b>false</b>.</returns>
		public bool ContainsEventHandler(string handlerName)
		{
			return _eventHandlers.Contains(handlerName);
		}

		#region ICloneable Members
		/// <summary>
		/// Creates a new copy of <see cref="EventItem"/>
		/// </summary>
		/// <returns>The new copy of <see cref="EventItem"/></returns>
		public object Clone()
		{
			// Type and ParameterInfo references are shared with the original; only the handler
			// list is copied.
			EventItem eventItem = (EventItem)MemberwiseClone();
			eventItem._eventHandlers = (EventHandlerItemCollection)_eventHandlers.Clone();
			return eventItem;
		}
		#endregion

		#region ICustomSerializable Members
		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			serializer.Write(1);
			serializer.Write(_name);
			// Only the delegate type is stored; the return type and parameters are rebuilt from it
			// on load, which keeps the stream format smaller.
			serializer.Write(_type);
			CustomSerializerHelper.WriteObject(serializer, _eventHandlers);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				_name = deserializer.ReadString();
				_type = deserializer.ReadType();
				// This must follow ReadType, since the handler signature is derived from the
				// loaded delegate type.
				MethodInfo methodInfo = _type.GetMethod("Invoke");
				_returnType = methodInfo.ReturnType;
				_handlerParams = methodInfo.GetParameters();
				// Reads into the existing handler collection, which clears itself first.
				CustomSerializerHelper.ReadObject(deserializer, _eventHandlers);
			}
			else
			{
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
			}
		}
		#endregion
	}
}
