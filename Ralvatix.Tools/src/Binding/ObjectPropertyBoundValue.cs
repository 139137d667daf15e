using System;
using System.ComponentModel;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// This class represents an object property.
	/// </summary>
	/// <remarks>
	/// Check the necessary members of the base class to get more information about all
	/// members of this class.
	/// </remarks>
	/// <seealso cref="IAttributeValue"/>
	/// <seealso cref="BoundValue"/>
	public class ObjectPropertyBoundValue : BoundValue
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectPropertyBoundValue"/> class.
		/// </summary>
		/// <param name="binder">
		/// Parent bounded value.
		/// </param>
		/// <param name="propertyName">
		/// Name of the property.
		/// </param>
		/// <param name="target">
		/// Target instance whose property will be bound.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Raised if the target is <b>null</b>.
		/// </exception>
		public ObjectPropertyBoundValue( ObjectBinder binder, string propertyName, object target )
			: base( binder )
		{
			// A null target is refused, but a property name that matches nothing is not: the
			// object is then built with no descriptor.
			if( target == null )
				throw new ArgumentNullException( "target", Strings.ArgumentNull );

			m_target				= target;
			m_propertyName			= propertyName;
			// If no type carrying the member is found, construction stops early, leaving
			// m_descriptor null so get and set do nothing and AdviseToDataSource skips the events.
			m_targetType			= TypeUtilities.GetTypeWithMember( target, propertyName );
			if( m_targetType == null )
				return;

			// When the member lives on a type other than the runtime type, properties are read
			// from that type; otherwise from the instance so per-instance descriptors are seen.
			PropertyDescriptorCollection col = m_targetType != target.GetType() ? TypeDescriptor.GetProperties( m_targetType ) : TypeDescriptor.GetProperties( target );

			foreach( PropertyDescriptor prop in col )
			{
				// Name match is ordinal and case-sensitive; the first match wins.
				if( prop.Name.Equals( propertyName ) )
				{
					m_descriptor = prop;
					break;
				}
			}
		}

		/// <summary>
		/// Gets the type of the bounded value.
		/// </summary>
		/// <value>
		/// The type of the bounded value.
		/// </value>
		public override Type ValueType
		{
			get { return PropertyType; }
		}

		/// <summary>
		/// Gets the property name.
		/// </summary>
		/// <value>
		/// The property name.
		/// </value>
		public string PropertyName
		{
			get { return m_propertyName; }
		}

		/// <summary>
		/// Sets the specified value.
		/// </summary>
		/// <param name="value">
		/// Attribute value to be set.
		/// </param>
		public override void SetValue( AttributeValue value )
		{
			// Without a descriptor the set is ignored; the value is converted to the property's
			// own type before being written.
			if( m_descriptor != null )
				m_descriptor.SetValue( m_target, value.GetValue( m_descriptor.PropertyType ) );
		}

		/// <summary>
		/// Gets the associated value.
		/// </summary>
		/// <returns>
		/// Value of the attribute.
		/// </returns>
		public override AttributeValue GetValue()
		{
			if( m_descriptor != null )
				return new AttributeValue( m_descriptor.GetValue( m_target ) );
			// Without a descriptor an empty AttributeValue comes back instead of throwing.
			return new AttributeValue();
		}

		/// <summary>
		/// Gets the target instance.
		/// </summary>
		/// <value>
		/// The target instance.
		/// </value>
		protected object Target
		{
			get { return m_target; }
		}

		/// <summary>
		/// Gets the target type.
		/// </summary>
		/// <value>
		/// The target type.
		/// </value>
		protected Type TargetType
		{
			get { return m_targetType; }
		}

		/// <summary>
		/// Gets the associated properyt descriptor.
		/// </summary>
		/// <value>
		/// Property descriptor of the associated entity.
		/// </value>
		protected PropertyDescriptor Descriptor
		{
			get { return m_descriptor; }
		}

		/// <summary>
		/// Gets the base value's type.
		/// </summary>
		/// <value>
		/// Base type of the property.
		/// </value>
		protected Type PropertyType
		{
			get
			{
				if( m_descriptor != null )
					return m_descriptor.PropertyType;
				// Falls back to object when no descriptor was found, so ValueType is never null.
				return typeof( object );
			}
		}

		/// <summary>
		/// Gets or sets the property event descriptor instance that represents
		/// an event on the associated property.
		/// </summary>
		protected EventDescriptor PropertyEventInfo
		{
			get { return m_propertyEventInfo; }
			set { m_propertyEventInfo = value; }
		}

		/// <summary>
		/// Adivises to data source.
		/// </summary>
		protected internal override void AdviseToDataSource()
		{
			if ( TargetType == null )
				return; //the loaded type not found

		  // Cleared first so a failed search leaves no stale event, and UnadviseFromDataSource
		  // removes nothing.
		  m_propertyEventInfo						= null;

			EventDescriptorCollection col			= TypeDescriptor.GetEvents( m_target );
			if( col != null )
			{
				foreach( EventDescriptor eds in col)
				{
					// Accepts either a PropertyChangedEventHandler event or an EventHandler event
					// named like "<Property>Changed"; StartsWith means a longer name with the same
					// prefix also matches, and only the first match is hooked.
					if ( ( eds.EventType == typeof(PropertyChangedEventHandler) && eds.Name.StartsWith(m_propertyName) ) ||
						 ( eds.EventType == typeof(EventHandler) && eds.Name.StartsWith(m_propertyName + "Changed") ) )
					{
						// The delegate passed matches the event's own handler type.
						eds.AddEventHandler( m_target, CreateChangedHandler( eds.EventType ) );
						m_propertyEventInfo		= eds;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Unadvises from data source.
		/// </summary>
		protected internal override void UnadviseFromDataSource()
		{
			if( m_propertyEventInfo != null )
				m_propertyEventInfo.RemoveEventHandler( m_target, CreateChangedHandler( m_propertyEventInfo.EventType ) );
		}
	
		private readonly object m_target;
		private readonly Type m_targetType;
		private readonly string m_propertyName;
		private readonly PropertyDescriptor m_descriptor;
		private EventDescriptor m_propertyEventInfo;

		private void OnPropertyChangedHandler( object sender, EventArgs e )
		{
			OnValueChanged( sender );
		}

		private Delegate CreateChangedHandler( Type eventType )
		{
			if( eventType == typeof( PropertyChangedEventHandler ) )
				return new PropertyChangedEventHandler( OnPropertyChangedHandler );
			return new EventHandler( OnPropertyChangedHandler );
		}
	}
}
