using System;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.SQLConnector
{
	/// <summary>
	/// SQLConnector exception type.
	/// </summary>
	[Serializable]
	public class SQLConnectorException : Exception
	{
		/// <summary>
		/// Create a new instance of the <see cref="SQLConnectorException"/> class.
		/// </summary>
		public SQLConnectorException() { }

		/// <summary>
		/// Create a new instance of the <see cref="SQLConnectorException"/> class with the specified message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public SQLConnectorException(string message) : base(message) { }

		/// <summary>
		/// Create a new instance of the <see cref="SQLConnectorException"/> class with the specified
		/// message and inner exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The inner exception.</param>
		public SQLConnectorException(string message, Exception innerException) : base(message, innerException) { }

		#region Serialization

		/// <summary>
		/// Create a new instance of the <see cref="SQLConnectorException"/> class with specified serialization
		/// information and streaming context.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected SQLConnectorException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		#endregion
	}
}
