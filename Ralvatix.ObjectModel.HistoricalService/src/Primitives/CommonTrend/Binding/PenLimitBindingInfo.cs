using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.Tools.CustomSerialize;

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding
{
	/// <summary>
	/// Information about binding of <see cref="Pen"/> limit.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PenLimitBindingInfoConverter))]
	public class PenLimitBindingInfo : ISerializable, ICustomSerializable, ICloneable
	{
		#region Events
		/// <summary>
		/// Occurs when bindings are changed.
		/// </summary>
		public event EventHandler BindingChanged;
		#endregion
		#region Constructors
		/// <summary>
		/// Creates <see cref="PenLimitBindingInfo"/> instance.
		/// </summary>
		public PenLimitBindingInfo()
		{
			// A new binding has no constant or attribute payload, so the matching fields stay null
			// until BindingType or a BindingTo* setter assigns one.
			m_bindingType = PenLimitBindingType.None;
		}
		/// <summary>
		/// Restores class instance from stream.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization stream context.</param>
		protected PenLimitBindingInfo(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException("info");

			m_limitType = (LimitType)info.GetValue("LimitType", typeof(LimitType));

			m_bindingType = (PenLimitBindingType)info.GetValue("PenLimitBindingType", typeof(PenLimitBindingType));
			// Only the payload matching the binding type is stored, so only that key is read; the
			// other field stays null.
			if(m_bindingType == PenLimitBindingType.Constant)
			{
				m_constant = (BindingToConstantInfo)info.GetValue("Constant", typeof(BindingToConstantInfo));
			}
			if(m_bindingType == PenLimitBindingType.Attribute)
			{
				m_attribute = (BindingToAttributeInfo)info.GetValue("Attribute", typeof(BindingToAttributeInfo));
			}
		}
		/// <summary>
		/// Restores class instance from binary stream using specified deserializer.
		/// </summary>
		/// <param name="deserializer">Deserializer to be used.</param>
		public PenLimitBindingInfo(ICustomDeserializer deserializer)
		{
			if(deserializer == null)
				throw new ArgumentNullException("deserializer");

			// The custom stream starts with a format version written by Serialize; only version 1
			// is understood and anything else throws rather than misreading the fields that
			// follow.
			int version = deserializer.ReadInt32();
			if(version != 1)
				throw new NotSupportedException();

			m_limitType = (LimitType)deserializer.ReadInt32();

			// The field order here (version, limit type, binding type, payload) must match
			// Serialize exactly.
			m_bindingType = (PenLimitBindingType)deserializer.ReadInt32();
			if(m_bindingType == PenLimitBindingType.Constant)
			{
				m_constant = new BindingToConstantInfo(deserializer);
			}
			if(m_bindingType == PenLimitBindingType.Attribute)
			{
				m_attribute = new BindingToAttributeInfo(deserializer);
			}
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Returns an string representation of the object.
		/// </summary>
		/// <returns>An string representation of the object.</returns>
		public override string ToString()
		{
			switch(m_bindingType)
			{
				case PenLimitBindingType.None:
					return Resources.Strings.PenLimitBindingType_None;
				case PenLimitBindingType.Constant:
					// For Constant and Attribute the payload field is assumed non-null; the
					// BindingTo* setters accept null, which would make these calls throw.
					return m_constant.ToString();
				case PenLimitBindingType.Attribute:
					return m_attribute.ToString();
				default:
					return Resources.Strings.toStringNone;
			}
		}

		#endregion

		#region Public methods of ICloneable
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public object Clone()
		{
			// MemberwiseClone copies the event delegate and the payload references, so payloads
			// are cloned and the event cleared to keep the copy independent of the original and
			// its subscribers.
			var result = (PenLimitBindingInfo)this.MemberwiseClone();
			if(m_constant != null)
				result.m_constant = (BindingToConstantInfo)m_constant.Clone();
			if(m_attribute != null)
				result.m_attribute = (BindingToAttributeInfo)m_attribute.Clone();

			result.BindingChanged = null;
			return result;
		}
		#endregion
		#region Private methods
		/// <summary>
		/// Drops only the payload of the current type before the type changes, so at most one of
		/// the two payload fields is set.
		/// </summary>
		private void ClearCurrentBinding()
		{
			switch(m_bindingType)
			{
				case PenLimitBindingType.Constant:
					m_constant = null;
					break;
				case PenLimitBindingType.Attribute:
					m_attribute = null;
					break;
			}
		}
		private void RaiseBindingChangedEvent()
		{
			if(this.BindingChanged != null)
				this.BindingChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Interface ICustomSerializable
		/// <summary>
		/// Writes class instance to stream using specified serializer.
		/// </summary>
		/// <param name="serializer">Serializer to be used.</param>
		public void Serialize(ICustomSerializer serializer)
		{
			if (serializer == null)
				throw new ArgumentNullException("serializer");

			// Format version; bump it together with the check in the deserializing constructor.
			serializer.Write(1);

			serializer.Write((int)m_limitType);

			serializer.Write((int)m_bindingType);
			if(m_bindingType == PenLimitBindingType.Constant)
			{
				// Assumes the constant payload is non-null whenever the type is Constant; a null
				// assigned through BindingToConstant fails here.
				m_constant.Serialize(serializer);
			}
			if(m_bindingType == PenLimitBindingType.Attribute)
			{
				m_attribute.Serialize(serializer);
			}

		}
		/// <summary>
		/// Not supported; instances are restored by the deserializing constructor.
		/// </summary>
		/// <param name="deserializer">Deserializer to be used.</param>
		public void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region Interface ISerializable
		/// <summary>
		/// Writes class instance to stream.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization stream context.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("LimitType", m_limitType);

			info.AddValue("PenLimitBindingType", m_bindingType);
			if(m_bindingType == PenLimitBindingType.Constant)
			{
				info.AddValue("Constant", m_constant);
			}
			if(m_bindingType == PenLimitBindingType.Attribute)
			{
				info.AddValue("Attribute", m_attribute);
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets limit type.
		/// </summary>
		public LimitType LimitType
		{
			get { return m_limitType; }

			set
			{
				// Rejects values outside the defined limit types; the deserializing constructors
				// assign the field directly and skip this check.
				if(!LimitTypeHelper.IsLimitTypeValid(value))
					throw new InvalidEnumArgumentException("limitType", (int)value, typeof(LimitType));

				m_limitType = value;
			}
		}
		/// <summary>
		/// Gets or sets a value that represents pen limit binding type.
		/// </summary>
		public PenLimitBindingType BindingType
		{
			get { return m_bindingType; }
			set
			{
				// Setting the same type again still clears the payload and replaces it with a
				// fresh empty one, and always raises BindingChanged.
				ClearCurrentBinding();
				m_bindingType = value;
				switch(m_bindingType)
				{
					case PenLimitBindingType.Constant:
						// None gets no payload, leaving both fields null.
						m_constant = new BindingToConstantInfo();
						break;
					case PenLimitBindingType.Attribute:
						m_attribute = new BindingToAttributeInfo();
						break;
				}
				RaiseBindingChangedEvent();
			}
		}
		/// <summary>
		/// Gets or sets a value that represents constant pen limit binding.
		/// </summary>
		public BindingToConstantInfo BindingToConstant
		{
			get
			{
				// The getter throws unless the current type is Constant, so callers check
				// BindingType first.
				if(m_bindingType != PenLimitBindingType.Constant)
					throw new InvalidOperationException();

				return m_constant;
			}
			set
			{
				// The setter switches the type to Constant as a side effect, discarding any
				// attribute binding.
				ClearCurrentBinding();
				m_bindingType = PenLimitBindingType.Constant;
				m_constant = value;
				RaiseBindingChangedEvent();
			}
		}
		/// <summary>
		/// Gets or sets a value that represents attribute pen limit binding.
		/// </summary>
		public BindingToAttributeInfo BindingToAttribute
		{
			get
			{
				if(m_bindingType != PenLimitBindingType.Attribute)
					throw new InvalidOperationException();

				return m_attribute;
			}
			set
			{
				// Switches the type to Attribute, discarding any constant binding; a null value
				// leaves an Attribute type with no payload.
				ClearCurrentBinding();
				m_bindingType = PenLimitBindingType.Attribute;
				m_attribute = value;
				RaiseBindingChangedEvent();
			}
		}
		#endregion
		#region Fields
		private LimitType m_limitType;
		private PenLimitBindingType m_bindingType;
		private BindingToConstantInfo m_constant;
		private BindingToAttributeInfo	m_attribute;
		#endregion
	}
}
