using System;
using System.ComponentModel;
using System.Reflection;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Wrapper of custom event info
	/// </summary>
	public class EventDescriptorWrapper : EventDescriptor
	{
		#region Fields

		/// <summary>
		/// Null when the descriptor was built from a name only; several members then fall back to
		/// the name or to the stored handler.
		/// </summary>
		private readonly EventDescriptor m_eventInfo;
		private readonly string m_name;
		private string m_category;
		private string m_description;
		private readonly object m_owner;

		// Use Delegate here for .NET 2.0-3.0 compatibility, otherwise us EventHandler.
		private System.Delegate m_eventHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EventDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="eventInfo">EventInfo.</param>
		/// <param name="owner">Owner of event.</param>
		public EventDescriptorWrapper(EventDescriptor eventInfo, object owner) : this(eventInfo, owner, null) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="EventDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="eventInfo">EventInfo.</param>
		/// <param name="owner">Owner of event.</param>
		/// <param name="attributes">Attributes.</param>
        public EventDescriptorWrapper(EventDescriptor eventInfo, object owner, Attribute[] attributes)
			: base(eventInfo, attributes)
		{
			if (eventInfo == null)
			{
				// The base constructor runs first and receives eventInfo before this check, so a
				// null may fail there before reaching this line.
				throw new ArgumentNullException("eventInfo", Ralvatix.Tools.Resources.Strings.ArgumentNull);
			}

			m_eventInfo = eventInfo;
			m_name = eventInfo.Name;
			m_owner = owner;
		}

	    /// <summary>
	    /// Initializes a new instance of the <see cref="EventDescriptorWrapper"/> class.
	    /// </summary>
	    /// <param name="name">Name.</param>
	    /// <param name="owner">Owner of event.</param>
	    public EventDescriptorWrapper(string name, object owner) : this(name, owner, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EventDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="owner">Owner of event.</param>
		/// <param name="attributes">Attributes.</param>
		public EventDescriptorWrapper(string name, object owner, Attribute[] attributes) : base(name, attributes)
		{
            m_eventInfo = null;
            m_name = name;
			m_owner = owner;
		}

		#endregion

		#region Members

		/// <summary>
		/// Gets the component on which the property is invoked.
		/// </summary>
		public object Owner
		{
			get
			{
				return m_owner;
			}
		}

		/// <summary>
		/// Type of the object, to which event belongs.
		/// </summary>
		public override Type ComponentType
		{
			get
			{
				if (m_eventInfo != null)
				{
					return m_eventInfo.ComponentType;
				}
				// With no underlying event this dereferences the owner, so a name-only descriptor
				// needs a non-null owner.
				return m_owner.GetType();
			}
		}

		/// <summary>
		/// Event category.
		/// </summary>
		public override string Category
		{
			get
			{
				// A value set through SetCategory overrides the wrapped event's category; without
				// either, the name is used as the category.
				if (m_category != null)
				{
					return m_category;
				}

				if(m_eventInfo != null)
				{
					return m_eventInfo.Category;
				}
				return m_name;
			}
		}

		/// <summary>
		/// Event description.
		/// </summary>
		public override string Description
		{
			get
			{
				// A value set through SetDescription wins; without one or a wrapped event, the
				// name is shown as the description.
				if (m_description != null)
				{
					return m_description;
				}

				if (m_eventInfo != null)
				{
					return m_eventInfo.Description;
				}
				return m_name;
			}
		}

		/// <summary> 
		/// Returns the name that can be displayed in the user interface.
		/// </summary> 
		public override string DisplayName
		{
			get
			{
				if (m_eventInfo != null)
				{
					// Attributes passed to the constructor are merged into this collection, so a
					// DisplayNameAttribute given there can rename the event.
					var attr = this.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;
					if (attr != null && !string.IsNullOrEmpty(attr.DisplayName))
					{
						return attr.DisplayName;
					}
					return m_eventInfo.Name;
				}
				return m_name;
			}
		}

		/// <summary>
		/// Event type.
		/// </summary>
		public override Type EventType
		{
			get
			{
				if (m_eventInfo != null)
				{
					return m_eventInfo.EventType;
				}
				// Name-only descriptors have no event type; a subclass must supply one.
				throw new NotImplementedException(Ralvatix.Tools.Resources.Strings.Override_property_wrapper_to_valid_type);
			}
		}

		/// <summary>
		/// Event is multicast.
		/// </summary>
		public override bool IsMulticast
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Adds an event handler.
		/// </summary>
		/// <param name="component">Component the event is declared on.</param>
		/// <param name="value">Delegate to add as an event handler.</param>
		public override void AddEventHandler(object component, Delegate value)
		{
			// When the grid passes a wrapper as the component, the handler goes to the real owner,
			// since the wrapper does not declare the event.
			if (m_eventInfo != null)
			{
				if (component is ICustomTypeDescriptor)
				{
					m_eventInfo.AddEventHandler(m_owner, value);
				} 
				else
				{
					m_eventInfo.AddEventHandler(component, value);
				}
			}
			else
			{
				// Name-only descriptors keep handlers in a local multicast delegate that is never
				// raised by this class.
				if (m_eventHandler == null)
				{
					m_eventHandler = value;
				}
				else
				{
					m_eventHandler = System.Delegate.Combine(m_eventHandler, value);
				}
			}
		}

		/// <summary>
		/// Removes an event handler.
		/// </summary>
		/// <param name="component">Component that the event is declared on.</param>
		/// <param name="value">Delegate to remove as an event handler.</param>
		public override void RemoveEventHandler(object component, Delegate value)
		{
			if (m_eventInfo != null)
			{
				if (component is ICustomTypeDescriptor)
				{
					m_eventInfo.RemoveEventHandler(m_owner, value);
				}
				else
				{
					m_eventInfo.RemoveEventHandler(component, value);
				}
			}
			else
			{
				// Delegate.Remove with a value not in the chain leaves the chain unchanged;
				// removing the last handler sets the field to null.
				if (m_eventHandler != null)
				{
					m_eventHandler = System.Delegate.Remove(m_eventHandler, value);
				}
			}
		}

		/// <summary>
		/// Sets event category.
		/// </summary>
		/// <param name="category">New event category.</param>
		public void SetCategory(string category)
		{
			m_category = category;
		}

		/// <summary>
		/// Sets event description.
		/// </summary>
		/// <param name="description">New event description.</param>
		public void SetDescription(string description)
		{
			m_description = description;
		}

		#endregion
	}
}
