/*
 * Holds the constant value of a pen limit and carries it through two kinds of serialization.
 * Standard .NET serialization stores it under the "Value" key. The custom serializer writes only
 * the value's own data, which the internal constructor reads back. Clone gives the copy a
 * separately cloned value.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding
{
	/// <summary>
	/// Привязка предела пера к постоянному значению.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class BindingToConstantInfo : ISerializable, ICustomSerializable, ICloneable
	{
		#region Constructors
		public BindingToConstantInfo()
		{
			// A new binding starts at 0.0 so that Value and ToString have a value to work with.
			m_value = new AttributeValue(0.0);
		}
		protected BindingToConstantInfo(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException("info");

			m_value = (AttributeValue)info.GetValue("Value", typeof(AttributeValue));
		}
		internal BindingToConstantInfo(ICustomDeserializer deserializer)
		{
			// The custom stream holds only the value's data, as Serialize writes it, so an empty
			// value is created first and then filled from the stream.
			m_value = new AttributeValue();
			m_value.Deserialize(deserializer);
		}
		#endregion

		#region Public methods of ICloneable
		public object Clone()
		{
			BindingToConstantInfo result = (BindingToConstantInfo)MemberwiseClone();
			// The value is cloned through its own Clone rather than left as the field copy made by
			// MemberwiseClone.
			result.m_value = (AttributeValue)m_value.Clone();
			return result;
		}
		#endregion

		#region Interface ISerializable
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// The "Value" key must match the key read by the protected constructor.
			info.AddValue("Value", m_value);
		}
		#endregion

		#region Interface ICustomSerializable
		public void Serialize(ICustomSerializer serializer)
		{
			if (serializer == null)
				throw new ArgumentNullException("serializer");

			m_value.Serialize(serializer);
		}
		public void Deserialize(ICustomDeserializer deserializer)
		{
			// Custom restoring goes through the internal constructor that takes a deserializer, so
			// this entry point throws.
			throw new NotSupportedException();
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Gets or sets the constant limit value.
		/// </summary>
		public AttributeValue Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		public override string ToString()
		{
			// Formats the value with the current locale.
			return m_value.AsStringCurrentLocale;
		}
		#endregion

		#region Fields
		private AttributeValue m_value;
		#endregion
	}
}
