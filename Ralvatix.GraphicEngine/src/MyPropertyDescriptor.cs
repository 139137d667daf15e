/*
 * Wraps another property descriptor and forwards every member to it, except the read-only flag,
 * which it keeps locally. The flag starts as the wrapped descriptor's value, and ReadOnly can
 * override it, so a property can be shown read-only without changing the underlying descriptor.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.GraphicEngine
{
	public class MyPropertyDescriptor : PropertyDescriptor
	{
		private PropertyDescriptor m_member;
		private bool m_IsReadOnly;

		public MyPropertyDescriptor(PropertyDescriptor pi): base(pi)
		{
			this.m_member = pi;
			this.m_IsReadOnly = m_member.IsReadOnly;
		}
		public override string DisplayName
		{
			get
			{
				return m_member.DisplayName;
			}
		}

		public override Type ComponentType
		{
			get
			{
				return m_member.ComponentType;
			}
		}
		public override bool IsReadOnly
		{
			get
			{
				return m_IsReadOnly;
			}
		}
		public override Type PropertyType
		{
			get
			{
				return m_member.PropertyType;
			}
		}
		public override bool CanResetValue(object component)
		{
			return m_member.CanResetValue(component);
		}
		public override Object GetValue(object component)
		{
			return m_member.GetValue(component);
		}
		public override void ResetValue(object component)
		{
			m_member.ResetValue(component);
		}

		public override void SetValue(object component, object value)
		{
			m_member.SetValue(component, value);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return m_member.ShouldSerializeValue(component);
		}
		/// <summary>
		/// This changes only what IsReadOnly reports to the grid. SetValue still forwards to the
		/// wrapped descriptor regardless of the flag.
		/// </summary>
		public void ReadOnly(bool isReadOnly)
		{
			m_IsReadOnly = isReadOnly;
		}
	}
}
