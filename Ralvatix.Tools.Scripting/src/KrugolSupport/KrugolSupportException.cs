namespace Ralvatix.Tools.Scripting.KrugolSupport {

	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Thrown to indicate that an error occurred during the execution of a script from Krugol.
	/// </summary>
	[Serializable()]
	public class KrugolSupportException : ScriptingException {
		/// <summary>
		/// Initializes a new instance of the <see cref="KrugolSupportException"/> class.
		/// </summary>
		public KrugolSupportException()
			: base() {
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="KrugolSupportException"/> class with a specified
		/// error message.
		/// </summary>
		/// <param name="message">Message that describes the error</param>
		public KrugolSupportException(string message)
			: base(message) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="KrugolSupportException"/> class with a specified
		/// error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">Message that describes the error</param>
		/// <param name="innerException">Inner exception</param>
		public KrugolSupportException(string message, Exception innerException)
			: base(message, innerException) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="KrugolSupportException"/> class with serialized
		/// data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object
		/// data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that contains contextual information
		/// about the source or destination.</param>
		protected KrugolSupportException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}
}
