using System;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices
{
	/// <summary>
	/// A named property holding an untyped value; the name must be non-empty, while the value may
	/// be null.
	/// </summary>
	public class PropertyDescriptor
	{
		#region Fields
		private readonly PropertyType _type;
		private readonly string _name;
		private object _value;
		#endregion
		#region Constructors
		/// <summary>
		/// Constructs a new instance of the <see cref="PropertyDescriptor"/> class that represents a specific property type.
		/// </summary> 
		/// <param name="type">Property type.</param>
		/// <param name="name">Name of this descriptor.</param>
		/// <param name="initialvalue">Initial value for this property.</param>
		public PropertyDescriptor(PropertyType type, string name, object initialvalue)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");

			_type = type;
			_name = name;
			_value = initialvalue;
		}
		#endregion 
		#region Properties
		/// <summary>
		/// Gets property type of this instance.
		/// </summary>
		public PropertyType Type
		{
			get
			{
				return _type;
			}
		}

		/// <summary>
		/// Gets the name of this property descriptor.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}
		#endregion
		#region Methods and functions
		/// <summary>
		/// Sets the specified value to this property.
		/// </summary>
		/// <param name="value">Value to set.</param>
		public void SetValue(object value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets the value of this property. This value is of object type, and it is needed to be unboxed explicitly in ordeer to use it.
		/// </summary>
		/// <returns>Value of this property.</returns>
		public object GetValue()
		{
			return _value;
		}

		/// <summary>
		/// Gets the boolean value of this property. Requries explicit unboxing.
		/// </summary>
		/// <returns>Boolean value of this property.</returns>
		public bool GetBooleanValue()
		{
			// Convert.ToBoolean returns false for null and throws when the value cannot be
			// converted, such as a string other than "True" or "False".
			return Convert.ToBoolean(_value);
		}
        #endregion
    }
}
