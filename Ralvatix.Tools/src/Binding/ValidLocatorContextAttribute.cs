using System;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// Denotes the valid context types for the current object binder.
	/// </summary>
	/// <remarks>
	/// This attribute only determines the context types that are compatible with
	/// the current object binder. It's up the hint path provider to perform
	/// the final validation.
	/// <seealso cref="ILocator"/>
	/// <seealso cref="IHintPathProvider"/>
	/// </remarks>
	[Serializable]
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class ValidLocatorContextAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ValidLocatorContextAttribute"/> class.	
		/// </summary>
		/// <param name="contextType">
		/// Type of the context which is valid in the current context.
		/// </param>
		public ValidLocatorContextAttribute( Type contextType )
		{
			// Null is stored without a check.
			m_contextType = contextType;
		}

		/// <summary>
		/// Gets the type of the context associated with the current object binder.
		/// </summary>
		/// <value>
		/// The associated context type.
		/// </value>
		public Type ContextType
		{
			get { return m_contextType; }
		}
		
		private readonly Type m_contextType;
	}
}
