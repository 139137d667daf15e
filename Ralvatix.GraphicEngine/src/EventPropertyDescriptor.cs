/*
 * Presents an event of a Primitive as a row in a property grid. The descriptor is its own value:
 * GetValue returns the descriptor and PropertyType returns its runtime type. EventTypeConverter
 * therefore receives the descriptor and can reach the event and its owner through the
 * EventDescriptor and Primitive properties. SetValue and ResetValue do nothing.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.GraphicEngine
{
	public class EventPropertyDescriptor: PropertyDescriptor
	{
		private EventDescriptor m_e;
		private Primitive m_Owner;
		private string m_DisplayName;

		public Primitive Primitive { get { return m_Owner; } }
		public EventDescriptor EventDescriptor { get { return m_e; } }
		
		
		public EventPropertyDescriptor(EventDescriptor e, Primitive owner): base(e)
		{
			m_e = e;
			m_Owner = owner;
			// Starts from the event's display name; the first DisplayNameAttribute among its
			// attributes, if there is one, replaces it.
			m_DisplayName = m_e.DisplayName;
			AttributeCollection ac = m_e.Attributes;
			foreach(Attribute a in ac) 
			{
				DisplayNameAttribute dna = a as DisplayNameAttribute;
				if(dna != null) 
				{
					m_DisplayName = dna.DisplayName;
					break;
				}
			}				
		}
		
		#region Overriden properties
		
		public override bool IsReadOnly 
		{
			get { return false; }
		}
		
		public override Type ComponentType 
		{
			get { return m_e.ComponentType; }
		}
		
		public override Type PropertyType 
		{
			get { return GetType(); }
		}
		
		#endregion

		#region Overriden methods

		public override bool CanResetValue(object component)
		{
			return true;
		}
		
		public override object GetValue(object component) 
		{
			return this;
		}
		
		public override void ResetValue(object component)
		{
		}
		
		public override void SetValue(object component, object value) 
		{
		}
		
		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}
		
		public override TypeConverter Converter 
		{
			// A new converter is created each time the grid asks for one.
			get { return new EventTypeConverter(); }
		}
		
		public override string DisplayName 
		{
			get { return m_DisplayName; }
		}

		#endregion
	}
}
