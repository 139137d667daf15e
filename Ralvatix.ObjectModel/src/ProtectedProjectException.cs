/*
 * Exception raised on access to a protected project; it adds no members and forwards each of its
 * four constructors to ObjectModelException.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// Исключительная ситуация, возникающая при обращении к защищённому проекту.
	/// </summary>
	[Serializable()]
	public class ProtectedProjectException : ObjectModelException
	{
		public ProtectedProjectException()
		{ }

		public ProtectedProjectException(string message)
			: base(message)
		{ }

		public ProtectedProjectException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Deserialization constructor, needed for the type to round-trip under its Serializable
		/// attribute.
		/// </summary>
		protected ProtectedProjectException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
