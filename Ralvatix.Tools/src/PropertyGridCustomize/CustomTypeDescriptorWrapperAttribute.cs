using System;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// Use this attribute, that show that class should be wrapped into ES.Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper
	/// to be shown in Tools.UI.PropertyGrid correctly
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Class)]
	public sealed class CustomTypeDescriptorWrapperAttribute : Attribute
	{
		#region Fields

		/// <summary>
		/// The type that should wrap the marked class; it is stored as given, and null is not
		/// rejected.
		/// </summary>
		private readonly Type m_descriptorType;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTypeDescriptorWrapperAttribute"/> class.
		/// </summary>
		/// <param name="descriptorType">Specify custom descriptor wrapper class type.</param>
		public CustomTypeDescriptorWrapperAttribute(Type descriptorType)
		{
			m_descriptorType = descriptorType;
		}

		#endregion

		#region Members

		/// <summary>
		/// Gets descriptor type.
		/// </summary>
		public Type DescriptorType
		{
			get
			{
				return m_descriptorType; 
			}
		}

		#endregion
	}
}
