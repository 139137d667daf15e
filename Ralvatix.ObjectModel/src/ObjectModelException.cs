/*
 * Exception for object-model errors; each constructor passes its arguments to Exception, and the
 * protected constructor rebuilds a serialized instance.
 */
using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// Исключительная ситуация, возникающая при работе с объектной моделью.
	/// </summary>
	[Serializable()]
	public class ObjectModelException : Exception
	{
		public ObjectModelException()
		{ }

		public ObjectModelException(string message)
			: base(message)
		{ }

		public ObjectModelException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		protected ObjectModelException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
