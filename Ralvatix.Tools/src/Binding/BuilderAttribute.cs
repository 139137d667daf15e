using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// Allows configuring the <b>ObjectBinder</b> class in a declarative manner through
	/// the use of attributes.
	/// </summary>
	[Serializable]
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class BuilderAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BuilderAttribute"/> class.	
		/// </summary>
		/// <param name="builderType">
		/// The type of the builder to be associated with the current object binder.
		/// </param>
		public BuilderAttribute( Type builderType )
		{
			// Null is stored without a check.
			m_builderType = builderType;
		}

		/// <summary>
		/// Gets the type of the builder to be associated with the current object binder
		/// by the currently implemented property grid builder host.
		/// </summary>
		/// <value>
		/// Type of the builder associated with the current object binder.
		/// </value>
		public Type BuilderType
		{
			get { return m_builderType; }
		}
		
		private readonly Type m_builderType;
	}
}
